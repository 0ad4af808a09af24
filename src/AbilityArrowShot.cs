/*
 * Fires one arrow at a unit. DoSkill resets the finish flag, starts a 2.5-second fallback
 * coroutine, runs the base skill, stores an aim point 90 units above the target and schedules
 * DoAnimation one second later. Damage, blood and the hit sound come from TargetHitByArrow,
 * reached either by a direct call or by the fallback. The AttackHasFinished flag lets only the
 * first of the two apply them.
 */
using System.Collections;
using UnityEngine;

//Skeleton Archer's ability
public class AbilityArrowShot : BaseSkill
{
	/// <summary>
	/// Reset in DoSkill and set after the first hit, so any later call in the same use does
	/// nothing.
	/// </summary>
	private bool AttackHasFinished = false;

	public Vector3 FireAtPosition = new Vector3(0, 0, 0);

	public FModEvents Sound = FModEvents.ArrowReleased;
	public AbilityArrowShot(string name, float dmgStrength, BaseClass character, int range = 5) : base(character)
	{
		IdName = "Quickdraw";
		Name = name;
		mResourceSkillIcon = "";
		Description = "Shoot an arrow dealing [dmg] Piercing damage.";
		CanTargetEmptyCell = false;

		mDamageType = ResistType.PIERCING;
		mDamageStrength = dmgStrength;
		mCooldownRounds = 0;
		mResourceSkillAnimation = "";
		CurrentSkillTypeClassification = SkillTypeClassification.RANGE_DMG;
		mRange = range;
	}

	public void TargetHitByArrow()
	{
		if (!AttackHasFinished)
		{
			PrepareDamage();
			if (LastAttackHit)
			{
				//Gonna have ArrowShot deal small blood for now
				CombatEngineTIO.Instance.CharacterHitByAttack(mLastUser, mLastTarget.CharacterClass, BLOOD_EFFECT.SMALL_AMOUNT, ResistType.PIERCING);
				FModSounds.Instance.PlayOneShot(FModEvents.HitByArrow, mLastTarget.transform.position);
			}
		}

		AttackHasFinished = true;
	}

	/// <summary>
	/// Lands the hit if nothing else has done so within 2.5 seconds of DoSkill.
	/// </summary>
	private IEnumerator AttackIfProblem()
	{
		yield return new WaitForSeconds(2.5f);
		if (!AttackHasFinished)
		{
			TargetHitByArrow();
		}
	}

	protected override void DealDamage(float attackStrength)
	{
		BaseClass target = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(mLastCellTargetted).CharacterClass;

		// On a block or dodge the targeted cell takes obstacle damage at full strength instead.
		if (!CheckForBlockOrDodge(target))
		{
			float dmgAmount = GetDamageAmount(mLastUser, mDamageStrength);

			var crit = false;

			if (_CheckForCrit(mLastUser, target))
			{
				crit = true;
				dmgAmount = GetCritDamageAmount(dmgAmount);
			}

			target.TakeDamage(this, null, mDamageType, dmgAmount, mLastUser, crit, false, true);

			LastAttackHit = true;

			//regular archers don't gaurantee decay, so only do gauranteed decay for skeleton archers
			if (mLastUser.ClassName == "SkeletonArcher")
			{
				DebuffDecay decay = new DebuffDecay(target, null, 99);
				target.AddDebuff(decay);
			}
		}
		else
		{
			DealDamageToObstacles(mLastCellTargetted as MyHexagon, 1.0f);
		}
	}

	public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
	{
		// Must be reset before the fallback starts, or the fallback would see the previous use's
		// true and skip the hit.
		AttackHasFinished = false;
		SystemsManager.Instance.StartChildCoroutine(AttackIfProblem());
		base.DoSkill(user, cell, costsSpirit, attackStrength);
		// When no target is set after the base call, FireAtPosition keeps its previous value.
		if (mLastTarget != null)
		{
			FireAtPosition = mLastTarget.CharacterClass.StageObject.transform.position + new Vector3(0, 90, 0);
		}
		else
		{
			Debug.Log("No target for the arrow to hit");
		}
		SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 1f);
	}

	public override void OnPlayAudio()
	{
		FModSounds.Instance.PlayOneShot(Sound);
	}
}
