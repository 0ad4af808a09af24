/*
 * Base for every buff. It passes character, secondary character and duration to
 * TempAttributeModBase, stores a resist type, and holds flags for removal, cleansing and
 * interruption. Its Shutdown destroys any condition effect and drops the buff from the character's
 * stats panel before the base cleanup. Subclasses undo their own mods first and call it last.
 */
using UnityEngine;
using I2.Loc;

public class BuffBase : TempAttributeModBase {
    public GameObject ConditionEffectOnPlayer;

    public bool AttackDisabled { get; protected set; }
    protected string ConditionEffectOnPlayerToLoadLoc = "";

    public ResistType Type = ResistType.NONE;
    public bool CanBeRemoved = true;
    public bool CanBeCleansed = true;
    public bool CanBeInterupted = true;
    public BuffBase() {
        Debug.LogWarning("We made a buff but didn't assign a character in the constructor");
    }
    public BuffBase(BaseClass character, BaseClass secondaryCharacter, int roundsTolast, ResistType type = ResistType.NONE)
        : base(character, secondaryCharacter, roundsTolast) {
        AttackDisabled = false;
        Type = type;
    }

    /// <summary>
    /// Does nothing by default; subclasses may override it.
    /// </summary>
    public virtual void Replace(BuffBase buff) {

    }
    /// <summary>
    /// Debuff is cleared (whether start of turn or after an attack)
    /// </summary>
    public override void Shutdown() {
        if (ConditionEffectOnPlayer != null) {
            Object.Destroy(ConditionEffectOnPlayer);
        }
        if (mCharacter != null) {
            PlayerStatsUI stats = CombatEngineTIO.Instance.GetPlayerStatsUI(mCharacter);
            if (stats != null) {
                stats.RemoveBuffDebuff(this);
            }
            // The stats UI is refreshed even when no panel was found for the character.
            CombatEngineTIO.Instance.UpdatePlayerStatsUI(mCharacter);
        }
        base.Shutdown();
    }
    public virtual void AddStatusText() {
        mCharacter.AddStatusText(mName);
    }

    public static string RESOURCE_STATUS_FOLDER = "Art/UI/Combat/StatusIcons/";
}
