/// <summary>
/// The screen an ability icon reports to: it supplies the current character and takes hover,
/// selection, upgrade, paging and refresh calls for a skill.
/// </summary>
public interface AbilityIconHelper
{
    PlayerBaseClass GetCurrentCharacter();
    void MouseOver(PlayerSkill skill);
    void MouseExit(PlayerSkill skill);
    void OnAbilitySelected(PlayerSkill skill);
    void AbilityUpgraded(PlayerSkill skill);
    void NextAbility(PlayerSkill skill);
    void PrevAbility(PlayerSkill skill);
    void RefreshScreen();
    void SetAbility(BaseClass character, PlayerSkill skill, AbilityIconHelper screen);
}
