/*
 * Sets up a dark archer that extends OutlawMarksman, drops the inherited ChargeAttack skill, and
 * always asks to use the Quickdraw ranged attack in combat.
 */
using System.Collections.Generic;

public class MercArcher : OutlawMarksman
{
	public MercArcher()
	{
		mSkills.RemoveAll((BaseSkill d) => d.IdName == "ChargeAttack");
		ClassName = "MercArcher";
		ClassDescription = "<elementdark>Dark</elementdark> Archer";
	}

	public override List<AiCombatDesire> DoCombatAi()
	{
		return new List<AiCombatDesire>
		{
			new AiCombatDesire(AiCombatDesireType.RangeAttack, GetSkillById("Quickdraw"))
		};
	}
}
