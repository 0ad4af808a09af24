/// <summary>
/// A screen that shows a character's abilities as icons: the icons report hovering and
/// selection to it, and the upgrade screen reports upgrades and paging back to it.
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
