using UnityEngine;

/// <summary>
/// A SkillbarBase with TOTAL_SKILLS set to 7 before base.Awake runs.
/// </summary>
public class CharacterInfoSkillbarUI : SkillbarBase {

    public override void Awake()
    {
        TOTAL_SKILLS = 7;
        base.Awake();
    }

    public override void SetCurrentlySelectedCharacter(BaseClass character)
    {
        base.SetCurrentlySelectedCharacter(character);
    }


}
