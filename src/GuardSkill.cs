/// <summary>
/// Skill that acts as soon as it is picked on the task bar. It disables all task-bar abilities,
/// records itself as the user's last skill, plays a sound, adds a one-round Guard buff to the
/// caster, and finishes the ability 0.15 seconds later.
/// </summary>
public class GuardSkill : BaseSkill
{
    /// <summary>
    /// The guarding1 perk raises the bonus from 25 to 30.
    /// </summary>
    public static string GuardSkillDescription
    {
        get 
        {
            if(GuildManager.Instance.Upgrades.HasPerkById("guarding1"))
                return "Increase Defense and Evasion by 30 for 1 Round. While Guarding, you also fully block line of sight for enemies. This will end your turn.";
            else
                return "Increase Defense and Evasion by 25 for 1 Round. While Guarding, you also fully block line of sight for enemies. This will end your turn.";

        }
    }

    public GuardSkill(BaseClass c) : base(c)
    {
        Name = "Guard";
        mResourceSkillIcon = "";
        // Evaluated when the skill is constructed, from the perks held at that time.
        Description = GuardSkillDescription;
        IdName = "Guard";
        CanTargetEmptyCell = true;
        CanBeDisabled = false;
        mDamageType = ResistType.NONE;
        mDamageStrength = 0.0f;
        mRange = 0;
        mResourceSkillAnimation = "";
        mToolTipInfo.minimalDetails = true;
        CurrentSkillTypeClassification = SkillTypeClassification.NONE;
        SkillBarInfoType = InfoBarDetailEnum.None;
    }

    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        base.OnSelectedOnTaskBar(user);

        CombatEngineTIO.Instance.DisableAllAbilitiesOnTaskBar();

        user.LastSkillWeUsed = this;

        FModSounds.Instance.PlayOneShot(FModEvents.GuardAbility);
        
        Caster.AddBuff(new BuffGuard(Caster, null, 1, Description));

        SystemsManager.Instance.StartChildCoroutine(delayEnd());

        return true;
    }

    System.Collections.IEnumerator delayEnd()
    {
        // The ability is reported finished only after this short wait.
        yield return new UnityEngine.WaitForSeconds(0.15f);
        mLastUser.AbilityFinished(this);
    }
}
