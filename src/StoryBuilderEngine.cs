/*
 * Builds a character's backstory and traits from weighted backstory records loaded from
 * backstories.json. The constructor parses each JSON entry into a BackstoryObject and files it
 * under its category. CreateNewCharacter fills in birth day, origin city and names, then picks one
 * element per category in a fixed order through GetBackstoryElement. It then substitutes names
 * into the text templates and assigns good, bad, wildcard and personality traits to the character.
 * GetBackstoryElement filters candidates by prerequisites and picks one by weight; it also changes
 * each candidate's ProbabilityOffset, which persists in the shared records between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StoryBuilderEngine
{
    /// <summary>
    /// Every successfully parsed backstory record, in file order.
    /// </summary>
    private List<BackstoryObject> BackstoryElements = new List<BackstoryObject>();
    /// <summary>
    /// The same records grouped by category; the constructor creates keys for enum values 0 to 4
    /// before any record is added.
    /// </summary>
    Dictionary<BackstoryCategoryEnum, List<BackstoryObject>> Elements = new Dictionary<BackstoryCategoryEnum, List<BackstoryObject>>();

    public StoryBuilderEngine()
    {
        Debug.Log("GlobalPrefabs.Instance.BASE_FOLDER = " + GlobalPrefabs.Instance.BASE_FOLDER);

        // Each string returned here is deserialized on its own as one backstory record.
        List<string> BackstoryData = DynamicDataManager.GetDataFromFiles(GlobalPrefabs.Instance.BASE_FOLDER + "WorldSim/Characters/backstories.json");
        for (int i = 0; i < 5; i++)
        {
            Elements[(BackstoryCategoryEnum)i] = new List<BackstoryObject>();
        }
        
        for(int i = 0; i < BackstoryData.Count; i++) {
            try {
                BackstoryJsonObject o = Newtonsoft.Json.JsonConvert.DeserializeObject<BackstoryJsonObject>(BackstoryData[i]);
                if(o != null) {
                    BackstoryObject backstoryObject = new BackstoryObject(o);
                    BackstoryElements.Add(backstoryObject);
                    Elements[backstoryObject.Category].Add(backstoryObject);
                }
            } catch(Exception) {
                // Data error
                Debug.LogError("Couldn't parse the backstories.json file");
            }
        }
    }

    // Creates a new character with a generated backstory and traits
    public StoryPerson CreateNewCharacter(BaseClass character, string firstName = "", string lastName = "", int age = -1)
    {
        // Characters that are not good guys get this empty StoryPerson back with no backstory or
        // traits.
        StoryPerson person = new StoryPerson();

        // We should only generate new characters if they're good guys
        if (character.IsGoodGuy)
        {
            // Let's make sure the character is an adult
            if (age <= 15)
            {
                // The integer overload excludes its upper bound, so the replacement age is 18 to
                // 27.
                age = UnityEngine.Random.Range(18,28);
            }
            // At 120 days per year, a current day of 5000 and age 20 give 5000 - 2400 = 2600,
            // shifted by -120 to +119 days.
            person.DayBorn = WorldInfo.Instance.CurrentDaySinceStartOfTime - (age * 120) + UnityEngine.Random.Range(-120, 120);
            // 120 == 1 year

            List<BackstoryObject> characterBackstory = new List<BackstoryObject>();
            // Origin must be picked first: its Id selects the birth city, and later categories can
            // require it through StoryPrereq.
            characterBackstory.Add(GetBackstoryElement(BackstoryCategoryEnum.Origin, characterBackstory, person));
            person.PlaceOfBirth = RealmSimManager.Instance.GetRandomOriginCity(characterBackstory[0].Id);
            
            // Determine if the new person is male or female
            person.Sex = character.PreferredSex;
            // Any sex other than MALE draws from the female first-name list.
            if (person.Sex == SexEnum.MALE)
            {
                // An empty string, which is the default, means a generated name; any other value
                // is kept as given.
                person.FirstName = firstName != "" ? firstName : IronOathNameGenerator.Instance.GetHumanMaleFirstName();
                person.LastName = lastName != "" ? lastName : IronOathNameGenerator.Instance.GetHumanLastName();
            }
            else
            {
                person.FirstName = firstName != "" ? firstName : IronOathNameGenerator.Instance.GetHumanFemaleFirstName();
                person.LastName = lastName != "" ? lastName : IronOathNameGenerator.Instance.GetHumanLastName();
            }

            // The order matters because each pick can depend on earlier ones in
            // characterBackstory. ChildhoodEvent also needs DayBorn and PlaceOfBirth already set
            // for its DuringWar check.
            characterBackstory.Add(GetBackstoryElement(BackstoryCategoryEnum.Family, characterBackstory, person));
            characterBackstory.Add(GetBackstoryElement(BackstoryCategoryEnum.ChildhoodEvent, characterBackstory, person));
            characterBackstory.Add(GetBackstoryElement(BackstoryCategoryEnum.YoungAdultEvent, characterBackstory, person));

            List<BackstoryForPerson> actualBackstoryElements = new List<BackstoryForPerson>();

            CityDetails birthCity = RealmSimManager.Instance.CitiesDictionary[person.PlaceOfBirth];
            List<CharacterTraitTypeDescriptorObject> allTraitTypesApplied = new List<CharacterTraitTypeDescriptorObject>();

            int traitCount = 2;

            // Update the text of the backstory so that it has the proper names in it
            for(int i = 0; i < characterBackstory.Count; i++)
            {
                // Each element is wrapped in a BackstoryForPerson, so the placeholder replacements
                // below change the person's copy of the text rather than the shared template
                // record.
                BackstoryForPerson backstoryForPerson = new BackstoryForPerson(characterBackstory[i]);
                backstoryForPerson.Text = backstoryForPerson.Text.Replace("[className]", character.ClassNameDisplay);
                // TempWarOppositionSide lives on the shared record and is written only by the
                // DuringWar check. If it was never set it is null, and string.Replace with a null
                // value deletes the placeholder.
                backstoryForPerson.Text = backstoryForPerson.Text.Replace("[houseNameOfOppositionArmy]", (characterBackstory[i].TempWarOppositionSide));
                backstoryForPerson.Text = backstoryForPerson.Text.Replace("[birthTown]", RealmSimManager.Instance.GetCityDetails(person.PlaceOfBirth).CityNameDisplay);
                backstoryForPerson.Text = backstoryForPerson.Text.Replace("[birthKingdom]", RealmSimManager.Instance.GetCityDetails(person.PlaceOfBirth).kingdom.Name);
                backstoryForPerson.Text = backstoryForPerson.Text.Replace("[birthYear]", person.YearBorn.ToString());
                
                actualBackstoryElements.Add(backstoryForPerson);
            }

            person.BackstoryElements = actualBackstoryElements;
            List<CharacterTraitTypeDescriptor> conflictingTraitTypes = new List<CharacterTraitTypeDescriptor>();
            List<CharacterTraitTypeDescriptor> traitTypes = new List<CharacterTraitTypeDescriptor>();
            List<CharacterTrait> potentialPersonalityTraits = new List<CharacterTrait>();
            // For each applied trait type not already blocked, its inverse types are blocked for
            // later iterations. Its shuffled traits are applied while the budget in traitCount
            // lasts. Personality traits go into the tie-break pool instead of being applied.
            for(int i = 0; i < allTraitTypesApplied.Count; i++)
            {
                if (!conflictingTraitTypes.Contains(allTraitTypesApplied[i].Type))
                {
                    traitTypes.Add(allTraitTypesApplied[i].Type);
                    CharacterTraitTypeDescriptorObject traitObject = allTraitTypesApplied[i];
                    List<CharacterTrait> traits = traitObject.Traits.ToList();
                    Utility.Shuffle(traits);
                    conflictingTraitTypes.AddRange(traitObject.InverseTypes);
                    // Range(0, 100) yields 0 to 99, so a limit of 3 has 49 chances in 100 and a
                    // limit of 4 has 51.
                    int limit = UnityEngine.Random.Range(0, 100) > 50 ? 3 : 4;
                    foreach (var trait in traits) // try to apply this specific trait if not added yet
                    {
                        // If the trait is a personality trait we want to note it down since this breaks the tie
                        if (CharacterTraitObject.PersonalityTraits.Contains(trait))
                        {
                            potentialPersonalityTraits.Add(trait);
                            continue;
                        }
                        // traitCount is a shared budget, so at most two traits are added here
                        // across all trait types.
                        if (traitCount > 0)
                        {
                            traitCount--;
                            character.AddTrait(trait);
                        }

                        limit--;
                        if(limit <= 0)
                        {
                            break;
                        }
                    }
                }
            }

            // Candidate trait type descriptors; each one is resolved to its trait object through
            // PopulationManager below.
            List<CharacterTraitTypeDescriptor> goodTraitOptions = new List<CharacterTraitTypeDescriptor>
            {
                CharacterTraitTypeDescriptor.Power,
                CharacterTraitTypeDescriptor.Ninja,
                CharacterTraitTypeDescriptor.Student,
                CharacterTraitTypeDescriptor.Tactical,
                CharacterTraitTypeDescriptor.Reliable,
                CharacterTraitTypeDescriptor.NeverGiveUp
            };
            
            List<CharacterTraitTypeDescriptor> badTraitOptions = new List<CharacterTraitTypeDescriptor>
            {
                CharacterTraitTypeDescriptor.Weak,
                CharacterTraitTypeDescriptor.NotStealthy,
                CharacterTraitTypeDescriptor.TerribleLearner,
                CharacterTraitTypeDescriptor.TacticallyInept,
                CharacterTraitTypeDescriptor.Unreliable,
                CharacterTraitTypeDescriptor.QuickToGiveUp
            };
            
            // Remove the options that are no longer applicable due to a conflicting trait 
            goodTraitOptions.RemoveAll(d => conflictingTraitTypes.Contains(d) || traitTypes.Contains(d));
            // Drops any option whose type was already applied or is an inverse of an applied type.
            badTraitOptions.RemoveAll(d => conflictingTraitTypes.Contains(d) || traitTypes.Contains(d));
            
            Utility.Shuffle(goodTraitOptions);
            Utility.Shuffle(badTraitOptions);

            int goodTraitCount = 2;
            List<CharacterTrait> goodTraits = new List<CharacterTrait>();
            List<CharacterTrait> badTraits = new List<CharacterTrait>();
            // Go through the good and bad trait options and fill the traits found till traitCount is reached
            for(int i = 0; i < goodTraitCount; i++)
            {
                // If filtering left fewer options than requested, only as many as remain are used.
                if(i >= goodTraitOptions.Count)
                {
                    break;
                }
                CharacterTraitTypeDescriptorObject traitObject = PopulationManager.Instance.CharacterTraitByTypeDescriptor[goodTraitOptions[i]];
                // If this trait has some conflicting traits remove them from the bad traits we can have
                foreach (var traitType in traitObject.InverseTypes)
                {
                    // Removing the inverses of each chosen good type from the bad options keeps
                    // the bad loop below from choosing a type that conflicts with it.
                    badTraitOptions.RemoveAll(d => d == traitType);
                }
                List<CharacterTrait> choices = traitObject.Traits.ToList();
                Utility.Shuffle(choices);
                // Takes the first non-personality trait in shuffled order. Personality traits met
                // before it are added to the tie-break pool, and a type with only personality
                // traits adds nothing to goodTraits.
                foreach (var traitChoice in choices)
                {
                    // If the trait is a personality trait we want to note it down since this breaks the tie
                    if (CharacterTraitObject.PersonalityTraits.Contains(traitChoice))
                    {
                        potentialPersonalityTraits.Add(traitChoice);
                        continue;
                    }
                    goodTraits.Add(traitChoice);
                    
                    break;
                }
            }
            
            

            // Mirrors the good-trait loop, except that bad picks do not prune any other list.
            int badTraitCount = 2;
            // Set up the bad traits
            for (int i = 0; i < badTraitCount; i++)
            {
                if (i >= badTraitOptions.Count)
                {
                    break;
                }

                List<CharacterTrait> choices = (PopulationManager.Instance.CharacterTraitByTypeDescriptor[badTraitOptions[i]].Traits.ToList());
                Utility.Shuffle(choices);
                foreach (var traitChoice in choices)
                {
                    // If the trait is a personality trait we want to note it down since this breaks the tie
                    if (CharacterTraitObject.PersonalityTraits.Contains(traitChoice))
                    {
                        potentialPersonalityTraits.Add(traitChoice);
                        continue;
                    }
                    badTraits.Add(traitChoice);
                    break;
                }
            }

            // Small chance to have a pure random trait -- the ultimate wildcard
            if(UnityEngine.Random.Range(0, 100) <= 2)
            {
                List<CharacterTrait> choices = PopulationManager.Instance.CharacterTraitByTypeDescriptor[CharacterTraitTypeDescriptor.PureRandom].Traits.ToList();
                // The upper bound is exclusive, so the index is always within the list, given the
                // list is not empty.
                character.AddTrait(choices[UnityEngine.Random.Range(0, choices.Count)]);
            }

            int temp = 0;

            int goodIndex = 0;
            int badIndex = 0;

            // If the budget was fully spent, one existing trait is removed and the target total
            // lowers to 1.
            if (traitCount == 0)
            {
                character.RemoveTrait(character.GetTraits()[0]);
                traitCount = 1;
            }
            // Try to add remaining traits which is a fixed amount that we want to add 
            while (character.GetTraits().Count < traitCount)
            {
                // The loop stops as soon as either list is used up, even if the other still has
                // entries.
                if(goodIndex >= goodTraits.Count || badIndex >= badTraits.Count)
                {
                    break;
                }
                // temp starts at 0, so picks alternate good, bad, good, starting with a good
                // trait.
                if (temp++ % 2 == 0)
                {
                    character.AddTrait(goodTraits[goodIndex++]);
                    continue;
                }
                character.AddTrait(badTraits[badIndex++]);
                continue;
            }
            // Tops the pool up to at least two entries, using personality traits not already in
            // it.
            if (potentialPersonalityTraits.Count < 2)
            {
                List<CharacterTrait> personalityTraits = new List<CharacterTrait>(CharacterTraitObject.PersonalityTraits);
                personalityTraits.RemoveAll(d => potentialPersonalityTraits.Contains(d));
                Utility.Shuffle(personalityTraits);
                // This indexes into the shuffled remainder and relies on it holding enough traits
                // to reach two.
                for (int i = 0; potentialPersonalityTraits.Count < 2; i++)
                {
                    potentialPersonalityTraits.Add(personalityTraits[i]);
                }
            }

            // Exactly one personality trait from the pool is applied to each generated character.
            Utility.Shuffle(potentialPersonalityTraits);
            character.AddTrait(potentialPersonalityTraits[0]);
        }
        return person;
    }

    
    // get a backstory element from the given backstory category
    private BackstoryObject GetBackstoryElement(BackstoryCategoryEnum category, List<BackstoryObject> characterBackstory, StoryPerson person)
    {
        // FindAll returns a new list, so the removals below do not change Elements.
        List<BackstoryObject> backstoryOptions = Elements[category].FindAll(f => f.IsUsable);
        
        float totalProbability = 0f;
        float probabilityRangeFrom = 0f;

        for (int i = 0; i < backstoryOptions.Count; i++)
        {
            BackstoryObject option = backstoryOptions[i];
            // Has a story requirement
            if (option.StoryPrereq.Count > 0)
            {
                // Test if the character has a certain backstory
                bool failedStoryReqiurement = true;
                // The StoryPrereq ids are alternatives: one match with an already chosen element
                // is enough.
                foreach (string storyReq in option.StoryPrereq)
                {
                    if(characterBackstory.Find(e => e.Id == storyReq) != null)
                    {
                        failedStoryReqiurement = false;
                        break;
                    }
                }

                if (failedStoryReqiurement)
                {
                    // Decrementing i after RemoveAt keeps the next element from being skipped.
                    backstoryOptions.RemoveAt(i--);
                    continue;
                }
            }

            if(option.OtherPreReq.Count > 0)
            {
                // Entries in OtherPreReq are also alternatives: any entry that passes clears the
                // failure.
                bool failedOtherRequirement = true;
                for (int j = 0; j < option.OtherPreReq.Count; j++)
                {
                    // Test for other pre requirements
                    BackstoryPrerequisiteEnum req = option.OtherPreReq[j];
                    // Only DuringWar is checked; every other prerequisite value passes at once.
                    switch (req)
                    {
                        case BackstoryPrerequisiteEnum.DuringWar:
                            // DuringWar only restricts ChildhoodEvent picks; in other categories
                            // it passes.
                            if (category == BackstoryCategoryEnum.ChildhoodEvent)
                            {
                                int dayOfCitizenBorn = person.DayBorn;
                                // The window is 120 * 12 = 1440 days after birth, which is 12
                                // years at 120 days per year.
                                int dayOfCitizenBornPlusOneYear = person.DayBorn + (120 * 12);
                                for (int y = 0; y < RealmSimManager.Instance.PreviousWars.Count; y++)
                                {
                                    WarObject war = RealmSimManager.Instance.PreviousWars[y];
                                    // We need to ensure that the war was happening during the born of this citizen
                                    if (dayOfCitizenBorn > war.StartDayOfWar && dayOfCitizenBornPlusOneYear < war.EndDayOfWar)
                                    {
                                        // The side that holds the birth city decides which house
                                        // is stored as the opposition. Breaking on the first match
                                        // means the earliest qualifying war in PreviousWars wins.
                                        if(war.AttackerSideCities.Find(c => c.UniqueId == person.PlaceOfBirth) != null)
                                        {
                                            // Store house name of opposition team for use in the text template
                                            option.TempWarOppositionSide = war.Defender.UniqueHouseId;
                                            failedOtherRequirement = false;
                                            break;
                                        }
                                        if (war.DefenderSideCities.Find(c => c.UniqueId == person.PlaceOfBirth) != null)
                                        {
                                            // Store house name of opposition team for use in the text template
                                            option.TempWarOppositionSide =  war.Attacker.UniqueHouseId;
                                            failedOtherRequirement = false;
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                failedOtherRequirement = false;
                            }
                            break;
                        default:
                            failedOtherRequirement = false;
                            break;
                    }
                }

                if (failedOtherRequirement)
                {
                    backstoryOptions.RemoveAt(i--);
                    continue;
                }
            }

            // Gives each surviving option a consecutive range. For weights 10 and 30 with no
            // offsets, the ranges are 0 to 10 and 10 to 40, for a total of 40.
            option.probabilityRangeFrom = probabilityRangeFrom;
            probabilityRangeFrom += option.ProbabilityWeight + option.ProbabilityOffset;
            option.probabilityRangeTo = probabilityRangeFrom;
            // Each time an option is a candidate, its width grows by 1% of its weight and stays
            // grown until it is picked. A weight of 10 goes from 10 to 10.1 on the next call.
            option.ProbabilityOffset += option.ProbabilityWeight * 0.01f;
        }

        totalProbability = probabilityRangeFrom;
        // The float overload includes both ends, so rand can equal 0 or the total.
        float rand = UnityEngine.Random.Range(0, totalProbability);

        foreach(BackstoryObject option in backstoryOptions)
        {
            // The bounds are strict, so a rand exactly on a range boundary matches no option and
            // falls through to the logged fallback.
            if(rand > option.probabilityRangeFrom && rand < option.probabilityRangeTo)
            {
                // Picking an option resets its accumulated offset, so it returns to its base
                // weight on the next call.
                option.ProbabilityOffset = 0;
                return option;
            }
        }

        Debug.LogError("Couldn't find a backstory element so returning the first one in the list");

        // If no candidate survived filtering, this index throws ArgumentOutOfRangeException.
        return backstoryOptions[0];
    }
}
