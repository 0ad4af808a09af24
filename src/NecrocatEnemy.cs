/// <summary>
/// Melee undead enemy, not on the player's side, that cannot bleed, stays in the turn order after
/// death, prefers the front column and attacks with a single crushing bite.
/// </summary>
public class NecrocatEnemy : BaseEnemy
{
	public override FModEvents BasicWeaponSfx => FModEvents.GenericSwing;

	public NecrocatEnemy()
	{
		mIsGoodGuy = false;
		Type = EnemyType.MELEE;
		CanBleed = false;
		RemoveFromTurnOrderOnDeath = false;
		MainDamageType = ResistType.CRUSHING;
		WeaponAttack weaponAttack = new WeaponAttack(this);
		weaponAttack.InitWeaponAttack(ResistType.CRUSHING, "Nasty Bite", "I dunno", 1f);
		mSkills.Add(weaponAttack);
		ClassName = "Necrocat";
		ClassDescription = "<elementdark>Dark</elementdark> Undead";
		PreferredCol = CombatPositionCol.FRONT;
	}
}
