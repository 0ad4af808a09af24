/// <summary>
/// Guard stance adds flat Evasion and Defense of 25, or 30 when the guild perk guarding1 is owned,
/// attaches a guard effect to the character's head and listens for the start of combat turns. The
/// base duration is fixed at 9999 and roundsToLast is not used; instead the buff asks the character
/// to remove it when that character's own next turn starts, and both stat mods are created with a
/// one-round duration. Shutdown removes both mods and the event handler, so a dropped guard stops
/// reacting to later turns.
/// </summary>
public class BuffGuard : BuffBase
{

    public BuffGuard(BaseClass character, BaseClass secondaryCharacter, int roundsToLast, string description) : base(character, secondaryCharacter, 9999, ResistType.NONE)
    {

        UniqueNameId = "guardingBuff";
        mResourceIcon = "guarding";
        mName = "Guard";

        float bonus = 0;
        if (GuildManager.Instance.Upgrades.HasPerkById("guarding1"))
        {
            bonus += 5;
            mDescription = "Defense and Evasion increased by by 30%. Cannot be Critically hit when Guarding.";
            
        }
        else
            mDescription = "Defense and Evasion increased by by 25%. Cannot be Critically hit when Guarding.";
        ConditionEffectOnPlayerToLoadLoc = "Prefabs/Combat/SpriteEffects/ConditionEffects/Guard/Guard.prefab";
        ConditionEffectOnPlayer = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset(ConditionEffectOnPlayerToLoadLoc), UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
        ConditionEffectOnPlayer.transform.SetParent(character.StageObject.GetHeadOfCharacter(), false);
        evaMod = new StatMod(1, (int)(25 + bonus), 0f, null);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.EVA, evaMod);
        defMod = new StatMod(1, (int)(25 + bonus), 0f, null);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.DEF, defMod);
        EventManager.Instance.OnStartCombatTurnEvent += Instance_OnStartCombatTurnEvent;
    }

    private void Instance_OnStartCombatTurnEvent(BaseClass user)
    {
        if (user == mCharacter)
            mCharacter.RemoveBuff(this);
    }

    public override void Shutdown()
    {
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.EVA, evaMod);
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.DEF, defMod);
        EventManager.Instance.OnStartCombatTurnEvent -= Instance_OnStartCombatTurnEvent;
        base.Shutdown();
    }

    private StatMod defMod;
    private StatMod evaMod;
}
