/*
 * Defines a demon melee enemy with two staggered area attacks and a self-healing channel. Terrible
 * Sickness and Blood Magic work out their affected cells, then run coroutines on SystemsManager
 * that apply damage one cell at a time, adding poison or knockback. StartChannel sets IsCharging,
 * and while it is set DoCombatAi offers only Respite. Respite's EndChannel heals 450 and clears
 * the flag, and InterruptCasting also clears it. ConsiderTargetViabilityFromCell scores candidate
 * cells using the same shapes as the two area attacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tormentor : BaseEnemy
  {
    private SimpleSkillWithCallback chargeSkill;
    private bool IsCharging;

    public override FModEvents BasicWeaponSfx
    {
      get
      {
        return FModEvents.Count;
      }
    }

    public Tormentor()
    {
      this.mIsGoodGuy = false;
      this.Type = EnemyType.MELEE;
      this.CanBleed = true;
      this.RemoveFromTurnOrderOnDeath = false;
      this.MainDamageType = ResistType.DARK;
      WeaponAttack spillingBlood = new WeaponAttack("spillingBlood", this);
      spillingBlood.InitWeaponAttack(ResistType.SLASHING, "Spilling Blood", "", 1f, 0.0f, FModEvents.TormentorSpillingBlood, "", 3, "Attack0", null, new WeaponAttack.OnHitCallback(this.OnSpillingBlood));
      spillingBlood.OnHitTakeDamageDelayTime = 0.3f;
      spillingBlood.OnHitLandedSound = FModEvents.HeavyImpact;
      spillingBlood.CurrentSkillTypeClassification = SkillTypeClassification.MELEE_DMG;
      this.mSkills.Add(spillingBlood);
      // The same skill also serves as the attack-of-opportunity response.
      this.AttackOfOpportunitySkill = spillingBlood;
      SimpleSkillWithCallback terribleSickness = new SimpleSkillWithCallback("terribleSickness", this);
      terribleSickness.InitWeaponAttack(ResistType.DARK, "Terrible Sickness", "", 0.0f, FModEvents.TormentorTerribleSickness, "", 1, "Attack1", new SimpleSkillWithCallback.OnHitCallback(this.OnTerribleSickness), SkillTypeClassification.MELEE_DMG, null, 0.0f);
      terribleSickness.CooldownRounds = 2;
      terribleSickness.ShowTargettingOnCell = false;
      this.mSkills.Add(terribleSickness);
      SimpleSkillWithCallback bloodMagic = new SimpleSkillWithCallback("bloodMagic", this);
      bloodMagic.InitWeaponAttack(ResistType.DARK, "Blood Magic", "", 0.0f, FModEvents.TormentorBloodMagic, "", 3, "Attack2", new SimpleSkillWithCallback.OnHitCallback(this.OnBloodMagic), SkillTypeClassification.MELEE_DMG, null, 0.0f);
      bloodMagic.CooldownRounds = 2;
      bloodMagic.ShowTargettingOnCell = false;
      bloodMagic.OnHitLandedSound = FModEvents.SwordImpale;
      this.mSkills.Add(bloodMagic);
      this.chargeSkill = new SimpleSkillWithCallback("channelling", this);
      // Respite's channel is a self-buff aimed at the caster, with a ChannelTurnLength of 4; its
      // callback only raises the flag.
      this.chargeSkill.InitWeaponAttack(ResistType.DARK, "Respite", "", 0.0f, FModEvents.TormentorRespiteIntro, "", 4, "Channel0", new SimpleSkillWithCallback.OnHitCallback(this.StartChannel), SkillTypeClassification.BUFF_SELF, null, 0.0f);
      this.chargeSkill.AnimationIsBool = true;
      this.chargeSkill.CooldownRounds = 3;
      this.chargeSkill.ChannelTurnLength = 4;
      this.chargeSkill.CanTargetSelf = true;
      this.chargeSkill.ShowTargettingOnCell = false;
      this.chargeSkill.CanWeCrit = false;
      this.mSkills.Add(this.chargeSkill);
      SimpleSkillWithCallback respite = new SimpleSkillWithCallback("respite", this);
      respite.InitWeaponAttack(ResistType.DARK, "Respite From Pain", "", 0.0f, FModEvents.TormentorRespiteEnd, "", 10, "Attack3", new SimpleSkillWithCallback.OnHitCallback(this.EndChannel), SkillTypeClassification.BUFF_SELF, null, 0.0f);
      respite.CanWeCrit = false;
      respite.ShowTargettingOnCell = false;
      respite.PreventMovement = true;
      respite.VoiceTrack = this.VoicePack.OnDealDamage1;
      this.mSkills.Add(respite);
      this.ClassName = nameof (Tormentor);
      this.ClassDescription = "<elementdark></elementdark>Demon";
      this.PreferredCol = CombatPositionCol.FRONT;
      this.BlockDodgeSoundEffect = FModEvents.DodgeSound;
      this.DeathCry = FModEvents.TormentorDeath;
    }

    public override void InterruptCasting(List<ResistType> conditionsToRemove)
    {
      base.InterruptCasting(conditionsToRemove);
      // Clearing the flag stops DoCombatAi from offering only Respite after the channel was cut
      // short.
      this.IsCharging = false;
    }

    public void StartChannel(
      SimpleSkillWithCallback s,
      BaseClass caster,
      BaseClass target)
    {
      this.IsCharging = true;
    }

    public void EndChannel(
      SimpleSkillWithCallback s,
      BaseClass caster,
      BaseClass target)
    {
      // Heals a flat 450, then resets the flag and the Channel0 animation bool that the channel
      // held on.
      this.HealSelf(450);
      this.IsCharging = false;
      this.SetAnimBool("Channel0", false, true);
    }

    public float OnSpillingBlood(BaseClass target, bool didWeCrit, float damageDealt)
    {
      // Spawns the second effect prefab, unparented, at the target's position and passes the
      // damage through unchanged.
      UnityEngine.Object.Instantiate<GameObject>(this.StageObject.EffectPrefabs[1]).transform.position = target.StageObject.transform.position;
      return damageDealt;
    }

    public void OnTerribleSickness(
      SimpleSkillWithCallback s,
      BaseClass caster,
      BaseClass target)
    {
      // The side is decided by the world x of the two cells; equal x counts as left.
      bool targetOnRight = caster.StageObject.Cell.transform.position.x < target.StageObject.Cell.transform.position.x;
      List<Cell> targetCells = new List<Cell>();
      List<HexDirection> directions = new List<HexDirection>();
      if (targetOnRight)
      {
        directions.Add(HexDirection.DOWN_RIGHT);
        directions.Add(HexDirection.RIGHT);
        directions.Add(HexDirection.UP_RIGHT);
      }
      else
      {
        directions.Add(HexDirection.DOWN_LEFT);
        directions.Add(HexDirection.LEFT);
        directions.Add(HexDirection.UP_LEFT);
      }
      // Keeps only existing cells that pass IsAttackableCell, so anywhere from zero to three cells
      // reach the coroutine.
      for (int index = 0; index < directions.Count; ++index)
      {
        Cell celInDirection = caster.StageObject.Cell.GetCelInDirection(directions[index]);
        if (celInDirection != null && CellGrid.IsAttackableCell(celInDirection, true, false))
          targetCells.Add(celInDirection);
      }
      SystemsManager.Instance.StartChildCoroutine(this.DoSicknessDmg(s, targetCells));
    }

    private IEnumerator DoSicknessDmg(SimpleSkillWithCallback skill, List<Cell> targets)
    {
      int index = 0;
      while (index < targets.Count)
      {
        // ApplyDmgToTarget returns the character hit or null, and poison is added only on a hit.
        // The 0.13 s wait follows every cell, so three cells take about 0.39 s.
        BaseClass hitCharacter = skill.ApplyDmgToTarget(1f, targets[index], false);
        if (hitCharacter != null)
          hitCharacter.AddDebuff(new DebuffPoison(hitCharacter, this, 99));
        yield return new WaitForSeconds(0.13f);
        index++;
      }
    }

    public void OnBloodMagic(
      SimpleSkillWithCallback s,
      BaseClass caster,
      BaseClass target)
    {
      GameObject spearEffect = UnityEngine.Object.Instantiate<GameObject>(this.StageObject.EffectPrefabs[0]);
      spearEffect.transform.position = target.StageObject.transform.position;
      // The throw goes right when the target cell lies at a greater x than the caster's.
      SystemsManager.Instance.StartChildCoroutine(this.AnimateSpear(s, spearEffect.transform, target.StageObject.Cell.transform.position.x > caster.StageObject.Cell.transform.position.x));
    }

    private IEnumerator AnimateSpear(
      SimpleSkillWithCallback skill,
      Transform spear,
      bool throwToRight)
    {
      HexDirection direction = throwToRight ? HexDirection.RIGHT : HexDirection.LEFT;
      List<Cell> effectedHexes = new List<Cell>();
      List<BaseClass> unitsToKnockBack = new List<BaseClass>();
      // Assumes three cells exist in that direction; bloodMagic scoring gives 0 to any row with a
      // missing or invalid cell.
      Cell spot = this.StageObject.Cell.GetCelInDirection(direction);
      for (int index = 0; index < 3; ++index)
      {
        effectedHexes.Add(spot);
        if (spot.Unit != null)
          unitsToKnockBack.Add(spot.Unit.CharacterClass);
        else
          unitsToKnockBack.Add(null);
        spot = spot.GetCelInDirection(direction);
      }
      // After reversing, index 0 is the farthest cell. Hits therefore run from far to near, and
      // the knockback distance 3 - index gives 3, 2 and 1 cells for the far, middle and near
      // units.
      effectedHexes.Reverse();
      unitsToKnockBack.Reverse();
      float xSign = 1f;
      if (!throwToRight)
      {
        xSign = -1f;
        // Throwing left mirrors the spear's child object; throwing right instead zeroes its local
        // x and z.
        spear.GetChild(0).localScale = new Vector3(-1f, 1f, 1f);
      }
      else
        spear.GetChild(0).localPosition = new Vector3(0.0f, spear.GetChild(0).localPosition.y, 0.0f);
      // The flight offset is (±274, -83), a distance of about 286; at 2000 units per second the
      // throw takes roughly 0.14 s.
      Vector3 destination = spear.position + new Vector3(274f * xSign, -83f, 0.0f);
      float elapsedTime = 0.0f;
      int indexOfHex = 0;
      // MoveTowards returns the exact destination once the spear is within one step of it, which
      // ends this loop.
      while (spear.transform.position != destination)
      {
        // A hit fires once more than 0.015 s has built up since the last one. At about 60 frames
        // per second, that strikes one cell per frame after the first frame.
        if (indexOfHex < effectedHexes.Count && elapsedTime > 0.014999999664723873)
        {
          elapsedTime = 0.0f;
          FModSounds.Instance.PlayOneShot(FModEvents.SwordImpale);
          if (unitsToKnockBack[indexOfHex] != null && skill.ApplyDmgToTarget(1f, unitsToKnockBack[indexOfHex].StageObject, false) != null && unitsToKnockBack[indexOfHex] != null)
            unitsToKnockBack[indexOfHex].StageObject.KnockbackCharacter(this.StageObject.Cell, 3 - indexOfHex, 0, false);
          indexOfHex++;
        }
        elapsedTime += Time.deltaTime;
        spear.transform.position = Vector3.MoveTowards(spear.transform.position, destination, Time.deltaTime * 2000f);
        yield return null;
      }
      // Cells not yet struck when the spear lands are hit here with no delay.
      while (indexOfHex < effectedHexes.Count)
      {
        if (unitsToKnockBack[indexOfHex] != null && skill.ApplyDmgToTarget(1f, unitsToKnockBack[indexOfHex].StageObject, false) != null && unitsToKnockBack[indexOfHex] != null)
          unitsToKnockBack[indexOfHex].StageObject.KnockbackCharacter(this.StageObject.Cell, 3 - indexOfHex, 0, false);
        indexOfHex++;
      }
      // Fires the Exit trigger on the spear's animator once all hits are done.
      spear.GetComponentInChildren<Animator>().SetTrigger("Exit");
    }

    public override float ConsiderTargetViabilityFromCell(
      BaseSkill skill,
      Cell cell,
      BaseClass target)
    {
      if (skill.IdName == "terribleSickness")
      {
        int netCount = 0;
        // Sums the units in the arc of the candidate cell facing the target: +1 for each unit
        // whose IsGoodGuy is true and -1 for any other.
        foreach (Cell neighbour in cell.GetValidCellNeighboursInArc(Hexagon.GetHexDirection(cell, target.StageObject.Cell)))
        {
          if (neighbour.Unit != null)
          {
            if (neighbour.Unit.CharacterClass.IsGoodGuy)
              ++netCount;
            else
              --netCount;
          }
        }
        // A net of 1 scores 0.2, 2 scores 1, 3 scores 5, and zero or a negative net scores 0. For
        // example, two good-guy units and one other unit net 1, which scores 0.2.
        switch (netCount)
        {
          case 1:
            return 0.2f;
          case 2:
            return 1f;
          case 3:
            return 5f;
          default:
            return 0.0f;
        }
      }
      else
      {
        if (!(skill.IdName == "bloodMagic"))
          return 1f;
        HexDirection hexDirection = Hexagon.GetHexDirection(cell, target.StageObject.Cell);
        // The spear flies only straight left or right, so a target on a diagonal scores 0.
        if (hexDirection != HexDirection.LEFT && hexDirection != HexDirection.RIGHT)
          return 0.0f;
        Cell nextCell = cell.GetCelInDirection(hexDirection);
        float score = 0.0f;
        // Checks the three cells a spear thrown from this cell would cross. Any missing or invalid
        // cell, or any unit whose IsGoodGuy is false, gives 0. Each good-guy unit adds 0.75, and a
        // taken cell with no unit adds 0.75 once a unit has been counted; a row of unit, empty
        // cell, unit scores 1.5.
        for (int index = 0; index < 3; ++index)
        {
          if (nextCell == null || !nextCell.ValidHexInCombat)
            return 0.0f;
          if (nextCell.Unit != null)
          {
            if (!nextCell.Unit.CharacterClass.IsGoodGuy)
              return 0.0f;
            score += 0.75f;
          }
          else if (score > 0.0 && nextCell.IsTaken)
            score += 0.75f;
          nextCell = nextCell.GetCelInDirection(hexDirection);
        }
        return score;
      }
    }

    public override List<AiCombatDesire> DoCombatAi()
    {
      List<AiCombatDesire> desires = new List<AiCombatDesire>();
      // While charging, Respite is the only desire, so the channel is finished rather than
      // dropped.
      if (this.IsCharging)
      {
        desires.Add(new AiCombatDesire(AiCombatDesireType.BuffSelf, this.GetSkillById("respite"), 1f));
      }
      else
      {
        desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, this.GetSkillById("bloodMagic"), 1f));
        desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, this.GetSkillById("terribleSickness"), 1f));
        // Once the HP stat percent is 0.65 or lower, the healing channel is added with weight 4,
        // against 1 for each attack.
        if (this.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) <= 0.649999976158142)
          desires.Add(new AiCombatDesire(AiCombatDesireType.BuffSelf, this.GetSkillById("channelling"), 4f));
        desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, this.GetSkillById("spillingBlood"), 1f));
      }
      return desires;
    }
  }
