/// <summary>
/// Melee skeleton enemy with one piercing weapon attack and no callbacks. It adds the skeleton
/// group classification and prefers the front column.
/// </summary>
public class SkeletonBruteEnemy : BaseEnemy
{
    public SkeletonBruteEnemy() : base()
    {
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        CanBleed = false;
        GroupClassifications.Add(EnemyGroupClassification.SKELETON);
        WeaponAttack weaponAttack = new WeaponAttack((BaseClass)this);
        weaponAttack.InitWeaponAttack(ResistType.PIERCING, "Attack", "I dunno", 1f);
        mSkills.Add(weaponAttack);

        ClassName = "SkeletonBrute";
        ClassDescription = "<elementdark>Dark</elementdark> Undead";
        PreferredCol = CombatPositionCol.FRONT;
    }
}
