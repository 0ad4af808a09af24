/*
 * Flee command with range 0 that can't be disabled. Selecting it on the task bar exits the dungeon
 * at once when running away is allowed and the NoEscape mod isn't active. Otherwise it shows an OK
 * popup giving the reason.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class FleeFight : BaseSkill
{

    GenPop mPopup;
    public FleeFight(BaseClass c) : base(c)
    {
        Name = "Flee";
        mResourceSkillIcon = "";
        Description = "Attempt to flee. Even if successful, you may sustain heavy damage and injury.";
        CanTargetEmptyCell = true;
        CanBeDisabled = false;
        mRange = 0;
        mResourceSkillAnimation = "";
        mToolTipInfo.minimalDetails = true;
        CurrentSkillTypeClassification = SkillTypeClassification.NONE;
        SkillBarInfoType = InfoBarDetailEnum.None;
    }

    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        base.OnSelectedOnTaskBar(user);

        // NoEscape is checked first, so its message wins even when CanWeRunAway would allow
        // escape.
        if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.NoEscape))
        {
            mPopup = PopupManager.Instance.SpawnSimpleGenPop("Unable To Run", "Cannot run away from the current encounter due to the Dungeon Modifier \"No Escape\".", true);
            mPopup.AddOkButton();
            mPopup.Show(true);
        }
        else if (PartyManager.Instance.CanWeRunAway())
        {
            SystemsManager.Instance.ExitCurrentDungeon();
        }
        else
        {
            mPopup = PopupManager.Instance.SpawnSimpleGenPop("Unable To Run", "Cannot run away from the current encounter.", true);
            mPopup.AddOkButton();
            mPopup.Show(true);
        }

        // Returns true on every branch, including the refusals.
        return true;
    }

    void Flee()
    {
        PopupManager.Instance.ShutdownCurrentPop();
        CombatEngineTIO.Instance.FleeFromCombat();
    }

    void Cancel()
    {
        CombatEngineTIO.Instance.CancelAbility();
        PopupManager.Instance.ShutdownCurrentPop();
    }
}
