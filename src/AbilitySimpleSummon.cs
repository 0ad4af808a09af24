/// <summary>
/// Makes a skill that summons a fixed kind of enemy instead of dealing damage. InitWeaponAttack
/// forwards the attack setup with ResistType.NONE and the SUMMON_UNIT classification. DealDamage
/// ignores attackStrength, adds the enemy as a Normal variant with no traits on the last targeted
/// cell, and records it as a summon of the last user.
/// </summary>
public class AbilitySimpleSummon : SimpleSkillWithCallback
{
    public EnemyIds EnemyId;

    public AbilitySimpleSummon(EnemyIds id, BaseClass character) : base("Summon", character) {
        EnemyId = id;     
    }

    public void InitWeaponAttack(string name, string description, float delayBeforeAnimating,
                            FModEvents soundEvent, string effectPrefab, int range, string anim,
                            OnHitCallback augmentDamageCallback)
    {
        base.InitWeaponAttack(ResistType.NONE, name, description, delayBeforeAnimating, soundEvent, effectPrefab, range, anim, augmentDamageCallback,
            SkillTypeClassification.SUMMON_UNIT);
    }

    protected override void DealDamage(float attackStrength) {

        BaseClass enemy = CombatEngineTIO.Instance.AddEnemyToCurrentEncounter(EnemyId, mLastCellTargetted, false,new System.Collections.Generic.List<CharacterTrait>(), EnemyVariantType.Normal);
        mLastUser.AddSummon(enemy);
    }
}
