/*
 * Keeps the registry of every person in the world simulation, split into all, alive and dead
 * lookups plus per-house rosters of ruler ids, and holds the ruler trait and character trait
 * tables. On Awake it loads ruler traits from a JSON file, then fills the hard-coded character
 * trait categories and type descriptors. New house members come from CreateNewMemberOfHouse, which
 * relies on CreateRulerPerson to build and register the person and then adds the roster entry and
 * inherited claims. SaveData and LoadData write and read the whole registry in one fixed order
 * that must match. PortCity keeps a small random list of hireable ships.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using Random = UnityEngine.Random;

public class PopulationManager : MonoBehaviour {
    /// <summary>
    /// Cached scene instance, filled lazily by Instance.
    /// </summary>
    private static PopulationManager _instance;

    /// <summary>
    /// Finds the first PopulationManager in the scene on first use and caches it; if none exists it
    /// returns null and searches again on the next access.
    /// </summary>
    public static PopulationManager Instance {
        get {
            if (_instance == null) {
                _instance = GameObject.FindObjectOfType(typeof(PopulationManager)) as PopulationManager;
            }
            return _instance;
        }
    }

    /// <summary>
    /// Maps a house id to the unique ids of the ruler persons in that house; filled by
    /// CreateNewMemberOfHouse and LoadData.
    /// </summary>
    private Dictionary<string, List<string>> RoyalPeople = new Dictionary<string, List<string>>();

    /// <summary>
    /// Master lookup by unique id; every person created or loaded here goes in, and AlivePeople and
    /// DeadPeople hold subsets of it under the same keys.
    /// </summary>
    private Dictionary<string, PersonData> AllPeople = new Dictionary<string, PersonData>();
    private Dictionary<string, PersonData> AlivePeople = new Dictionary<string, PersonData>();
    private Dictionary<string, PersonData> DeadPeople = new Dictionary<string, PersonData>();

    /// <summary>
    /// Ruler traits keyed by their enum, filled from the traits file by GetTraitsFromFile.
    /// </summary>
    public Dictionary<RulerTraitsEnum, RulerTraits> Traits = new Dictionary<RulerTraitsEnum, RulerTraits>();

    /// <summary>
    /// Ruler traits grouped by category; GetTraitsFromFile creates the four category lists before
    /// filling them.
    /// </summary>
    private Dictionary<RulerTraitCategory, List<RulerTraits>> _TraitsByCategory = new Dictionary<RulerTraitCategory, List<RulerTraits>>();
    public IDictionary<RulerTraitCategory, List<RulerTraits>> TraitsByCategory => _TraitsByCategory;

    private Dictionary<CharacterTraitCategory, List<CharacterTrait>> _CharacterTraitByCategory = new Dictionary<CharacterTraitCategory, List<CharacterTrait>>();
    public IDictionary<CharacterTraitCategory, List<CharacterTrait>> CharacterTraitByCategory => _CharacterTraitByCategory;

    /// <summary>
    /// Maps each character trait type descriptor to its traits and opposing descriptors; rebuilt
    /// from scratch in Awake.
    /// </summary>
    private Dictionary<CharacterTraitTypeDescriptor, CharacterTraitTypeDescriptorObject> _CharacterTraitByTypeDescriptor = new Dictionary<CharacterTraitTypeDescriptor, CharacterTraitTypeDescriptorObject>();
    public IDictionary<CharacterTraitTypeDescriptor, CharacterTraitTypeDescriptorObject> CharacterTraitByTypeDescriptor => _CharacterTraitByTypeDescriptor;

    /// <summary>
    /// Searches only AllPeople, so dead people are found too; an unknown id logs a warning and
    /// returns null.
    /// </summary>
    public PersonData GetPerson(string id) {
        if (AllPeople.TryGetValue(id,out PersonData person)) {
            return person;
        }

        Debug.LogWarning("Couldn't find person with id = " + id);
        return null;
    }

    /// <summary>
    /// Find hands back the id itself when the house roster lists it, so the person is resolved
    /// through the roster; an unknown houseId throws KeyNotFoundException from the indexer, and a
    /// non-ruler person comes back as null from the as cast.
    /// </summary>
    public RulerPerson GetRoyalPerson(string houseId, string id) {
        return GetPerson(RoyalPeople[houseId].Find(d => d == id)) as RulerPerson;
    }

    /// <summary>
    /// Ruler traits load first, then the character trait tables are set up in code; anything
    /// reading these tables needs this Awake to have run.
    /// </summary>
    public void Awake() {
        GetTraitsFromFile();

        #region Personality categories 
        // Categories are written by key, so running Awake again replaces these lists rather than
        // appending to them.
        _CharacterTraitByCategory[CharacterTraitCategory.Personality] = new List<CharacterTrait>() {
            CharacterTrait.Treacherous,
            CharacterTrait.Honorable,
            CharacterTrait.OpenMinded,
            CharacterTrait.Stubborn,
            CharacterTrait.Cautious,
            CharacterTrait.Rash,
            CharacterTrait.Content,
            CharacterTrait.Brave,
            CharacterTrait.Cowardly,
            CharacterTrait.Greedy,
            CharacterTrait.Harsh,
            CharacterTrait.Merciful,
        };
        _CharacterTraitByCategory[CharacterTraitCategory.Development] = new List<CharacterTrait>() {
            CharacterTrait.Vigilant,
            CharacterTrait.FitnessFreak,
            CharacterTrait.Swift,
        };
        #endregion
        #region Type Descriptors

        // Replacing the dictionary drops any earlier descriptor entries; the writes below go
        // through the property, which returns this new field.
        _CharacterTraitByTypeDescriptor = new Dictionary<CharacterTraitTypeDescriptor, CharacterTraitTypeDescriptorObject>();

        // A new descriptor object is made for each type before the variable is reused, so every
        // dictionary entry keeps its own lists. A trait may sit under more than one type:
        // WorkHorse is in Power and NeverGiveUp, and CalculatedApproach is in Tactical and
        // Student.
        CharacterTraitTypeDescriptorObject descriptor = new CharacterTraitTypeDescriptorObject();
        descriptor.Type = CharacterTraitTypeDescriptor.Power;
        // Power and Weak name each other as inverses.
        descriptor.InverseTypes = new List<CharacterTraitTypeDescriptor>() { CharacterTraitTypeDescriptor.Weak };
        descriptor.Traits = new List<CharacterTrait>() {
            CharacterTrait.Brave,
            CharacterTrait.FitnessFreak,
            CharacterTrait.WorkHorse,
            CharacterTrait.FortifiedGuard,
            CharacterTrait.Fortitude,
            CharacterTrait.HeavyHanded,
            CharacterTrait.HealingHands
        };
        CharacterTraitByTypeDescriptor[CharacterTraitTypeDescriptor.Power] = descriptor;

        descriptor = new CharacterTraitTypeDescriptorObject();
        descriptor.Type = CharacterTraitTypeDescriptor.Tactical;
        descriptor.InverseTypes = new List<CharacterTraitTypeDescriptor>() { CharacterTraitTypeDescriptor.TacticallyInept };
        descriptor.Traits = new List<CharacterTrait>() {
            CharacterTrait.Cautious,
            CharacterTrait.Vigilant,
            CharacterTrait.Tactician,
            CharacterTrait.InspirationalLeader,
            CharacterTrait.CalculatedApproach
        };
        CharacterTraitByTypeDescriptor[CharacterTraitTypeDescriptor.Tactical] = descriptor;

        descriptor = new CharacterTraitTypeDescriptorObject();
        descriptor.Type = CharacterTraitTypeDescriptor.Ninja;
        // Ninja has three inverses, and NotStealthy, TacticallyInept and QuickToGiveUp each list
        // Ninja back.
        descriptor.InverseTypes = new List<CharacterTraitTypeDescriptor>() {
            CharacterTraitTypeDescriptor.NotStealthy,
            CharacterTraitTypeDescriptor.QuickToGiveUp,
            CharacterTraitTypeDescriptor.TacticallyInept
        };
        descriptor.Traits = new List<CharacterTrait>()
        {
            CharacterTrait.Harsh,
            CharacterTrait.Swift,
            CharacterTrait.Coordinated,
            CharacterTrait.Nimble,
            CharacterTrait.SurvivalInstinct,
            CharacterTrait.ReadyForAction,
            CharacterTrait.Evasive,
            CharacterTrait.HeightenedSenses,
            CharacterTrait.Hasty
        };
        CharacterTraitByTypeDescriptor[CharacterTraitTypeDescriptor.Ninja] = descriptor;

        descriptor = new CharacterTraitTypeDescriptorObject();
        descriptor.Type = CharacterTraitTypeDescriptor.Student;
        descriptor.InverseTypes = new List<CharacterTraitTypeDescriptor>() { CharacterTraitTypeDescriptor.TerribleLearner };
        descriptor.Traits = new List<CharacterTrait>() {
            CharacterTrait.OpenMinded,
            CharacterTrait.CalculatedApproach,
            CharacterTrait.Pacifist
        };
        CharacterTraitByTypeDescriptor[CharacterTraitTypeDescriptor.Student] = descriptor;

        descriptor = new CharacterTraitTypeDescriptorObject();
        descriptor.Type = CharacterTraitTypeDescriptor.Scout;
        descriptor.InverseTypes = new List<CharacterTraitTypeDescriptor>() { CharacterTraitTypeDescriptor.BadLookout };
        descriptor.Traits = new List<CharacterTrait>() {
            CharacterTrait.Content,
            CharacterTrait.MidasTouch,
            CharacterTrait.EagleEyes,
            CharacterTrait.KeenEye
        };
        CharacterTraitByTypeDescriptor[CharacterTraitTypeDescriptor.Scout] = descriptor;

        descriptor = new CharacterTraitTypeDescriptorObject();
        descriptor.Type = CharacterTraitTypeDescriptor.NeverGiveUp;
        descriptor.InverseTypes = new List<CharacterTraitTypeDescriptor>() {
            CharacterTraitTypeDescriptor.QuickToGiveUp,
            CharacterTraitTypeDescriptor.Weak
        };
        descriptor.Traits = new List<CharacterTrait>() {
            CharacterTrait.Stubborn,
            CharacterTrait.Miracle,
            CharacterTrait.Lifer,
            CharacterTrait.CorneredBeast,
            CharacterTrait.IronWill,
            CharacterTrait.WorkHorse,
        };
        CharacterTraitByTypeDescriptor[CharacterTraitTypeDescriptor.NeverGiveUp] = descriptor;

        descriptor = new CharacterTraitTypeDescriptorObject();
        descriptor.Type = CharacterTraitTypeDescriptor.Reliable;
        // Inverse lists are set per type and aren't kept symmetric: Reliable names QuickToGiveUp,
        // but QuickToGiveUp lists only NeverGiveUp and Ninja.
        descriptor.InverseTypes = new List<CharacterTraitTypeDescriptor>() {
            CharacterTraitTypeDescriptor.Unreliable,
            CharacterTraitTypeDescriptor.QuickToGiveUp
        };
        descriptor.Traits = new List<CharacterTrait>() {
            CharacterTrait.Merciful,
            CharacterTrait.Honorable,
            CharacterTrait.Dutiful,
            CharacterTrait.DamageControl,
            CharacterTrait.Headstrong
        };
        CharacterTraitByTypeDescriptor[CharacterTraitTypeDescriptor.Reliable] = descriptor;

        descriptor = new CharacterTraitTypeDescriptorObject();
        descriptor.Type = CharacterTraitTypeDescriptor.Weak;
        // Weak opposes Power and NeverGiveUp, the two descriptors that list Weak as an inverse.
        descriptor.InverseTypes = new List<CharacterTraitTypeDescriptor>() {
            CharacterTraitTypeDescriptor.Power,
            CharacterTraitTypeDescriptor.NeverGiveUp
        };
        descriptor.Traits = new List<CharacterTrait>() {
            CharacterTrait.Frail,
            CharacterTrait.Sickly,
            CharacterTrait.Hemopheliac,
            CharacterTrait.Anemic,
            CharacterTrait.UnhealthyLifestyle,
            CharacterTrait.FlashInThePan
        };
        CharacterTraitByTypeDescriptor[CharacterTraitTypeDescriptor.Weak] = descriptor;

        descriptor = new CharacterTraitTypeDescriptorObject();
        descriptor.Type = CharacterTraitTypeDescriptor.TacticallyInept;
        descriptor.InverseTypes = new List<CharacterTraitTypeDescriptor>() {
            CharacterTraitTypeDescriptor.Tactical,
            CharacterTraitTypeDescriptor.Ninja
        };
        descriptor.Traits = new List<CharacterTrait>() {
            CharacterTrait.Impatient,
            CharacterTrait.Antisocial,
            CharacterTrait.Hesitant
        };
        CharacterTraitByTypeDescriptor[CharacterTraitTypeDescriptor.TacticallyInept] = descriptor;

        descriptor = new CharacterTraitTypeDescriptorObject();
        descriptor.Type = CharacterTraitTypeDescriptor.NotStealthy;
        descriptor.InverseTypes = new List<CharacterTraitTypeDescriptor>() {
            CharacterTraitTypeDescriptor.Ninja
        };
        descriptor.Traits = new List<CharacterTrait>() {
            CharacterTrait.HardOfHearing,
            CharacterTrait.Clumsy,
            CharacterTrait.Sluggish,
            CharacterTrait.Reckless,
        };
        CharacterTraitByTypeDescriptor[CharacterTraitTypeDescriptor.NotStealthy] = descriptor;

        descriptor = new CharacterTraitTypeDescriptorObject();
        descriptor.Type = CharacterTraitTypeDescriptor.TerribleLearner;
        descriptor.InverseTypes = new List<CharacterTraitTypeDescriptor>() {
            CharacterTraitTypeDescriptor.Student,
        };
        descriptor.Traits = new List<CharacterTrait>() {
            CharacterTrait.Rash,
            CharacterTrait.Dullard,
            CharacterTrait.LoneWolf,
            CharacterTrait.Overconfidence
        };
        CharacterTraitByTypeDescriptor[CharacterTraitTypeDescriptor.TerribleLearner] = descriptor;

        descriptor = new CharacterTraitTypeDescriptorObject();
        descriptor.Type = CharacterTraitTypeDescriptor.BadLookout;
        descriptor.InverseTypes = new List<CharacterTraitTypeDescriptor>() {
            CharacterTraitTypeDescriptor.Scout
        };
        descriptor.Traits = new List<CharacterTrait>() {
            CharacterTrait.Greedy,
            CharacterTrait.Narcolepsy,
            CharacterTrait.TunnelVision
        };
        CharacterTraitByTypeDescriptor[CharacterTraitTypeDescriptor.BadLookout] = descriptor;

        descriptor = new CharacterTraitTypeDescriptorObject();
        descriptor.Type = CharacterTraitTypeDescriptor.QuickToGiveUp;
        descriptor.InverseTypes = new List<CharacterTraitTypeDescriptor>() {
            CharacterTraitTypeDescriptor.NeverGiveUp,
            CharacterTraitTypeDescriptor.Ninja
        };
        descriptor.Traits = new List<CharacterTrait>() {
            CharacterTrait.Cowardly,
            CharacterTrait.Asthmatic,
            CharacterTrait.Faithless
        };
        CharacterTraitByTypeDescriptor[CharacterTraitTypeDescriptor.QuickToGiveUp] = descriptor;

        descriptor = new CharacterTraitTypeDescriptorObject();
        descriptor.Type = CharacterTraitTypeDescriptor.Unreliable;
        descriptor.InverseTypes = new List<CharacterTraitTypeDescriptor>() {
            CharacterTraitTypeDescriptor.Reliable
        };
        descriptor.Traits = new List<CharacterTrait>() {
            CharacterTrait.Treacherous,
            CharacterTrait.Disloyal,
            CharacterTrait.Claustrophobic,
            CharacterTrait.Addict,
        };
        CharacterTraitByTypeDescriptor[CharacterTraitTypeDescriptor.Unreliable] = descriptor;

        descriptor = new CharacterTraitTypeDescriptorObject();
        descriptor.Type = CharacterTraitTypeDescriptor.PureRandom;
        // PureRandom's only inverse is None, which has no entry of its own in this dictionary.
        descriptor.InverseTypes = new List<CharacterTraitTypeDescriptor>() {
            CharacterTraitTypeDescriptor.None
        };
        descriptor.Traits = new List<CharacterTrait>() {
            CharacterTrait.Savage,
            CharacterTrait.Cannibal
        };
        CharacterTraitByTypeDescriptor[CharacterTraitTypeDescriptor.PureRandom] = descriptor;

        #endregion
    }

    /// <summary>
    /// Clamps the age to 0–80 years and turns it into a birthday at 120 days per year, e.g.
    /// yearsOld 30 on day 10000 gives 10000 − 3600 = 6400. It then adds the ruler to the house
    /// roster and, when both parent ids are set, copies their claims; both parents must then
    /// resolve to RulerPerson entries.
    /// </summary>
    public RulerPerson CreateNewMemberOfHouse(SimRulingHouse house, string firstName, string lastName, SexEnum sex, ShortGuid father, ShortGuid mother, int yearsOld) {
        yearsOld = Mathf.Max(0, yearsOld);
        yearsOld = Mathf.Min(yearsOld, 80);
        // A house gets its roster list the first time a member is created for it.
        if (!RoyalPeople.ContainsKey(house.UNIQUE_ID)) {
            RoyalPeople[house.UNIQUE_ID] = new List<string>();
        }
        var ruler = CreateRulerPerson(firstName, lastName, sex, WorldInfo.Instance.CurrentDaySinceStartOfTime - 120* yearsOld, house.UNIQUE_ID, father, mother);
        RoyalPeople[house.UNIQUE_ID].Add(ruler.UniqueId);
        // CreateRulerPerson has already stored the person under this key, so this writes the same
        // entry again.
        AllPeople[ruler.UniqueId] = ruler;
        if (father != ShortGuid.Empty && mother != ShortGuid.Empty) {
            //Add the new born son's dad's claim to the land. 
            List<SimClaimToLand> parentalClaims = new List<SimClaimToLand>((GetPerson(father.Value) as RulerPerson).Claims);
            parentalClaims.AddRange(new List<SimClaimToLand>((GetPerson(mother.Value) as RulerPerson).Claims));
            for (int i = 0; i < parentalClaims.Count; i++) {
                if (ruler.Claims.Find(c => c.ClaimedArea == parentalClaims[i].ClaimedArea) == null) {
                    ruler.Claims.Add(parentalClaims[i]);
                }
            }
        }

        return ruler;
    }

    /// <summary>
    /// Doesn't save the ruler person
    /// </summary>
    /// <param name="firstName"></param>
    /// <param name="lastName"></param>
    /// <param name="sex"></param>
    /// <param name="birthday"></param>
    /// <param name="father"></param>
    /// <param name="mother"></param>
    /// <returns></returns>
    private RulerPerson CreateRulerPerson(string firstName, string lastName, SexEnum sex, int birthday,string familyId, ShortGuid father, ShortGuid mother) {
        // Registers the person in AllPeople and AlivePeople but not in any house roster;
        // CreateNewMemberOfHouse adds that.
        RulerPerson person = new RulerPerson();
        person.FirstName = firstName;
        person.LastName = lastName;
        person.Birthday = birthday;
        // Lifespan is 45–79 whole years at 120 days each plus 0–119 extra days, since integer
        // Random.Range excludes its maximum; e.g. birthday 6400 with 50 years and 30 days gives
        // deathday 6400 + 6000 + 30 = 12430.
        person.Deathday = birthday + (120 * Random.Range(45, 80)) + Random.Range(0, 120);
        person.Sex = sex;
        // The religion object comes from one random pick, but its name is then replaced by the
        // father's religion or by a second random pick, so the two need not match.
        ReligionDetails details = new ReligionDetails(ReligionDataManager.Instance.GetRandomReligion());
        // Random.Range(0, 4) yields 0 to 3, cast to a devotion status.
        details.DevotionToReligion = (ReligiousDevotionStatus)Random.Range(0, 4);
        // A set father id must resolve to a RulerPerson so that his religion name can be
        // inherited.
        if (father != ShortGuid.Empty) {
            RulerPerson dad = Instance.GetPerson(father.Value) as RulerPerson;
            details.ReligionName = dad.ReligionName;
        }
        else {
            details.ReligionName = ReligionDataManager.Instance.GetRandomReligion().Name;
        }

        person.HouseId = familyId;
        person.SetReligion(details);
        person.Family = new FamilyData();
        person.Family.FamilyHouseId = familyId;
        person.Family.Father = father;
        person.Family.Mother = mother;

        // Registered as alive before the death check, so a person whose rolled deathday has passed
        // still enters as alive.
        AllPeople[person.UniqueId] = person;
        AlivePeople[person.UniqueId] = person;
        // A rolled deathday on or before today moves to 10–119 days ahead, e.g. an 80-year-old who
        // rolled a 50-year lifespan dies soon after creation instead of being created already past
        // death.
        if (person.Deathday <= WorldInfo.Instance.CurrentDaySinceStartOfTime) {
            person.Deathday = WorldInfo.Instance.CurrentDaySinceStartOfTime + Random.Range(10, 120);
        }
        return person;
    }


    /// <summary>
    /// Only a living person changes, so a second call for the same id does nothing; the person
    /// moves from AlivePeople to DeadPeople and stays in AllPeople.
    /// </summary>
    public void KillPerson(ShortGuid guid) {
        PersonData person = GetPerson(guid.Value);
        if (person.IsAlive) {
            person.IsAlive = false;
            AlivePeople.Remove(guid);
            DeadPeople[guid] = person;
        }

    }


    /// <summary>
    /// Reads the traits file from the data folder and cuts it into top-level JSON objects by
    /// counting braces, so each object is deserialized and checked on its own and one bad trait
    /// doesn't stop the rest.
    /// </summary>
    public void GetTraitsFromFile() {
        int braceDepth = 0;
        TextReader reader = new StreamReader(GlobalPrefabs.Instance.DATA_FOLDER + "WorldSim/traits.json");

        var fileContents = reader.ReadToEnd();
        List<string> chunks = new List<string>();
        var sb = new StringBuilder();
        foreach (var c in fileContents) {
            if (c == '{') {
                braceDepth += 1;
            } else if (c == '}') {
                braceDepth -= 1;
            }

            sb.Append(c);

            // A chunk ends at every non-space character seen at depth 0: {"a":{}} goes to depth 1,
            // 2, 1, 0 and is cut at its last brace. Characters between objects, such as commas,
            // brackets or line breaks, become one-character chunks, while spaces at depth 0 stay
            // and lead the next chunk.
            if ((braceDepth == 0) && (c != ' ')) {
                chunks.Add(sb.ToString());
                sb = new StringBuilder();
            }
        }

        // The four category lists exist before any trait is filed, so a trait's category has to
        // map to one of them.
        _TraitsByCategory[RulerTraitCategory.Abilities] = new List<RulerTraits>();
        _TraitsByCategory[RulerTraitCategory.Health] = new List<RulerTraits>();
        _TraitsByCategory[RulerTraitCategory.Personality] = new List<RulerTraits>();
        _TraitsByCategory[RulerTraitCategory.Other] = new List<RulerTraits>();

        // Chunks that aren't trait objects either throw here and are logged, or come back null and
        // are skipped.
        for (int i = 0; i < chunks.Count; i++) {
            RulerTraits trait = null;
            try {
                trait = JsonConvert.DeserializeObject<RulerTraits>(chunks[i]);
            } catch (Exception e) {
                Debug.Log("Couldnt parse a trait so things probably won't work correctly. " + e.Message);
            }

            if (trait != null) {
                try {
                    // The enum name is the display name with spaces and hyphens removed, e.g.
                    // "Quick-Witted Ruler" is looked up as QuickWittedRuler.
                    string typeName = trait.Name.Replace(" ", "").Replace("-", "");
                    trait.Type = Utility.GetEnumFromString<RulerTraitsEnum>(typeName);
                    trait.CategoryEnum = Utility.GetEnumFromString<RulerTraitCategory>(trait.Category);
                    // Conflicting trait names are converted as written, without the space and
                    // hyphen stripping used for the trait's own name.
                    for (int j=0;j<trait.ConflictingTraits.Length;j++) {
                        trait.ConflictingTraitEnums.Add(Utility.GetEnumFromString<RulerTraitsEnum>(trait.ConflictingTraits[j]));
                    }
                    for (int j=0; j< trait.AttributeEffect.Length;j++) {
                        AttributeMod mod = new AttributeMod();
                        string[] effectParts = trait.AttributeEffect[j].Split(':');
                        mod.Type = Utility.GetEnumFromString<RulerAttribute>(effectParts[0]);
                        mod.Value = int.Parse(effectParts[1]);
                        mod.From = new OpinionModifier(null);
                    }
                    // A later trait with the same type replaces the earlier one in Traits but is
                    // still appended to its category list. An exception anywhere in this block
                    // logs and abandons the rest of this trait, and steps already done stay in
                    // place.
                    Traits[trait.Type] = trait;
                    _TraitsByCategory[trait.CategoryEnum].Add(trait);
                } catch (Exception e) {
                    Debug.Log("Couldnt parse a trait so things probably won't work correctly. " + e.Message);
                }

            }
        }

    }

    /// <summary>
    /// Layout: person count, then for each person its key, an is-ruler flag, the person's own data
    /// and, for rulers only, the house id; LoadData reads in exactly this order.
    /// </summary>
    public void SaveData(ES2Writer writer) {
        writer.Write(AllPeople.Keys.Count);
        foreach(KeyValuePair< string, PersonData> entry in AllPeople) {
            writer.Write(entry.Key);
            // The flag comes before the person data so the loader can construct the right type
            // before reading into it.
            writer.Write((entry.Value is RulerPerson));
            entry.Value.SaveData(writer);
            if (entry.Value is RulerPerson) {
                writer.Write((entry.Value as RulerPerson).HouseId);
            }
        }
    }

    /// <summary>
    /// AllPeople is replaced by a new dictionary, while RoyalPeople, AlivePeople and DeadPeople are
    /// added to as they already stand.
    /// </summary>
    public void LoadData(ES2Reader reader) {
        int numAllPeople = reader.Read<int>();
        AllPeople = new Dictionary<string, PersonData>();
        for (int i = 0;i< numAllPeople;i++) {
            string id = reader.Read<string>();
            PersonData data;
            bool isRuler = reader.Read<bool>();
            if (isRuler) {
                data = new RulerPerson();
            }
            else {
                data = new PersonData();
            }
            data.LoadData(reader);
            AllPeople[id] = data;
            // The house id follows the person data in the stream, so it is read only after
            // data.LoadData; a roster list is created the first time a house id appears.
            if (data is RulerPerson) {
                string houseId = reader.Read<string>();
                if (!RoyalPeople.TryGetValue(houseId, out List<string> nothing)) {
                    RoyalPeople[houseId] = new List<string>();
                }
                RoyalPeople[houseId].Add(id);
            }
            // Alive or dead placement follows the IsAlive value just loaded.
            if (data.IsAlive) {
                AlivePeople[id] = data;
            }
            else {
                DeadPeople[id] = data;
            }
        }
    }
}


/// <summary>
/// The constructor fills the ship list, so SeaTravelDataManager.Instance must be available whenever
/// a PortCity is created.
/// </summary>
public class PortCity {
    public List<CityDetails> Destinations =  new List<CityDetails>();
    public List<ShipsToHire> CurrentShips = new List<ShipsToHire>();


    public PortCity() {
        UpdateShipsForHire();
    }

    public void UpdateShipsForHire() {
        // Draws three boats and skips any already in the list by default equality, so a port ends
        // up with one to three entries.
        CurrentShips = new List<ShipsToHire>();
        for (int i = 0; i<3; i++) {
            ShipsToHire ship = SeaTravelDataManager.Instance.GetRandomBoat();
            if (!CurrentShips.Contains(ship)) {
                CurrentShips.Add(ship);
            }
        }
    }
}
