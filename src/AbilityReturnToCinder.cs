/*
 * Places a fire trap on an empty hex. Casting records the cell and marks it as a turn-ending trap,
 * and the damage step spawns a pentagram object there that stores the chosen push direction. A
 * unit that enters a trapped cell sets it off through OnCellEntered, which deals damage with
 * knockback or a position swap and then removes the trap. Under upgrade (3,1) each trap also
 * becomes a timed explosion that the turn-start handler detonates on units in neighbouring cells.
 * At combat end, remaining pentagrams are destroyed and trap flags cleared, and under upgrade
 * (2,1) their charges are refunded.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityReturnToCinder : PlayerSkill
{
    /// <summary>
    /// OnCellEntered treats mTargettedCell and mPentagram as parallel by index, with entry i of one
    /// being the pentagram for cell i, so any removal must keep the two aligned.
    /// </summary>
    List<Cell> mTargettedCell = new List<Cell>();
    List<CinderContainer> mPentagram = new List<CinderContainer>();

    /// <summary>
    /// Pending timed explosions, filled only under upgrade (3,1). Entries leave by detonating, when
    /// their trap is sprung early, or when combat ends.
    /// </summary>
    List<PotentailCinderExplosion> PotentailCinderExplosion = new List<PotentailCinderExplosion>();

    public AbilityReturnToCinder(BaseClass c) : base(c)
    {
        IdName = "ReturnToCinder";

        // Traps go only on empty cells, and GetTargettableCells further drops cells that hold an
        // AvoidCell.
        mCanOnlyTargetEmptyCell = CanTargetEmptyCell = true;
        CanWeCrit = false;
        mResourceSkillAnimation = Enums.PlayerAnimations.Attack1;
		PushDirectionRequiresUnit = false;
		ChoosePushDirection = true;
		mToolTipInfo.aoeDetails = "1";
        mToolTipInfo.castTimeInfo = "Instant";
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_MELEE_DMG;
		SkillBarInfoType = InfoBarDetailEnum.SelectLocation;
    }

    public override void PostInit()
    {
        base.PostInit();

        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_SMALL);
        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1);
        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
    }
    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);

        // Unhooking first stops the handlers from being subscribed twice when another trap is cast
        // while one is still armed. A C# event would otherwise call each handler once per
        // subscription.
        RemoveListeners();
        EventManager.Instance.OnEnterCombatCellEvent += OnCellEntered;
        EventManager.Instance.OnCombatEnd += OnCombatOver;

        // The trapped cell is mLastCellTargetted, not the cell parameter. DealDamage reads the
        // last entry of this list to place the pentagram, so it depends on this append.
        mTargettedCell.Add(mLastCellTargetted);
        mLastCellTargetted.ContainsTurnEndingTrap = true;
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }

    public override List<Cell> GetTargettableCells(Unit unit)
    {
        List<Cell> cells = base.GetTargettableCells(unit);
        for (int i = 0; i < cells.Count; i++)
        {
            if (cells[i] != null && cells[i].GetComponentInChildren<AvoidCell>() != null)
            {
                // Stepping i back after RemoveAt rechecks the same index, which now holds the
                // element that shifted down, so adjacent AvoidCell cells are all removed.
                cells.RemoveAt(i--);
            }
        }
        return cells;
    }

    void OnCombatOver(EndOfCombatReason reason)
    {
        // Only unsprung traps are still in mPentagram, so the refund counts just those; two traps
        // left on the board return two uses.
        if (CheckForUpgrade(2, 1))
        {
            Debug.Log("Refunding " + mPentagram.Count + " charges of return to cinder");
            UpgradeData.GiveNumUses(mPentagram.Count);
        }
        // Reset clears trap flags, unhooks the cell-entry and combat-end handlers, and destroys
        // the remaining pentagrams. Pending timed explosions are dropped separately by
        // Instance_OnCombatEnd.
        Reset();
    }

    protected override void DealDamage(float attackStrength)
    {
		CinderContainer container = new CinderContainer();
		// The newest trap is the last entry of mTargettedCell. The pentagram is parented to that
		// cell's transform, and appending the container keeps its index equal to the cell's.
		container.Pentagram = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Pyrolancer/ReturnToCinder/ReturnToCinder.prefab"), mTargettedCell[mTargettedCell.Count - 1].transform.position, Quaternion.identity, mTargettedCell[mTargettedCell.Count - 1].transform);
		// The push direction is captured at cast time because the knockback only happens later,
		// when a unit enters the cell.
		container.PushDirection = ChosenPushDirection;
		mPentagram.Add(container);

		if (CheckForUpgrade(3, 1))
        {
            // The turn and combat-end handlers are subscribed only by the first pending explosion,
            // and are unhooked first so they are never added twice.
            if(PotentailCinderExplosion.Count == 0)
            {
                EventManager.Instance.OnStartCombatTurnEvent -= Instance_OnStartCombatTurnEvent;
                EventManager.Instance.OnCombatEnd -= Instance_OnCombatEnd;
                EventManager.Instance.OnStartCombatTurnEvent += Instance_OnStartCombatTurnEvent;
                EventManager.Instance.OnCombatEnd += Instance_OnCombatEnd;
            }
                
            // The explosion holds the same pentagram reference as the container, and the turn
            // handler uses it to find and remove the matching mPentagram entry.
            PotentailCinderExplosion _boom = new PotentailCinderExplosion();
            _boom.Cell = mTargettedCell[mTargettedCell.Count - 1];
            _boom.Pentagram = mPentagram[mPentagram.Count - 1].Pentagram;
            PotentailCinderExplosion.Add(_boom);
        }
       
        EventManager.Instance.TriggerSpellOnTile(mTargettedCell[mTargettedCell.Count - 1], this);
    }

    private void Instance_OnCombatEnd(EndOfCombatReason reason)
    {
        // The list is replaced without detonating anything, so pending explosions simply lapse
        // when combat ends.
        PotentailCinderExplosion = new List<PotentailCinderExplosion>();
        EventManager.Instance.OnStartCombatTurnEvent -= Instance_OnStartCombatTurnEvent;
        EventManager.Instance.OnCombatEnd -= Instance_OnCombatEnd;
    }

    /// <summary>
    /// Called with allowKnockback true when a unit walks into a trap, and false for timed
    /// explosions. Those pass TOTAL_DIRECTIONS, which is never read because the knockback branch is
    /// skipped.
    /// </summary>
    void DoDmgLogic(Unit unit, bool allowKnockback, HexDirection pushDir)
    {
        if (CheckForBlockOrDodge(unit.CharacterClass) == false)
        {
            //damage them
            float totalDamage = GetDamageAmount(mLastUser, mDamageStrength);
            
            // Under upgrade (2,0), each burn stack adds 20% of the base damage. Base 10 with 3
            // stacks gives 2 per stack, so the total is 10 + 6 = 16.
            if (CheckForUpgrade(2, 0) && unit.CharacterClass.HasDebuff(ResistType.BURN))
            {
                float flatBoost = totalDamage * 0.2f;
                totalDamage += flatBoost * unit.CharacterClass.GetCurrentBurnStacks();
            }

            // This burn is applied after the stack count above was read, so it does not raise this
            // hit's bonus.
            if (CheckForUpgrade(2, 2))
            {
                unit.CharacterClass.ApplyBurnToTarget(1);
            }
            bool inCinderformCheck = false;

            if (allowKnockback)
            {

                // Under upgrade (3,0) the caster and enemy trade cells instead of a knockback.
                // Occupancy, each side's Cell and both transforms are updated. The overshield is
                // 30% of the damage computed so far, before any knockback doubling.
                if (CheckForUpgrade(3, 0) && mLastUser.IsAlive)
                {
                    //swap enemy and player place
                    Cell enemyCell = unit.Cell;
                    Cell pyroCell = mLastUser.StageObject.Cell;
                    enemyCell.SetOccupiedObject(mLastUser.StageObject);
                    pyroCell.SetOccupiedObject(unit);
                    unit.Cell = pyroCell;
                    mLastUser.StageObject.Cell = enemyCell;
                    mLastUser.ApplyOvershield(3, totalDamage * 0.3f, mLastUser, false);

                    mLastUser.StageObject.transform.position = enemyCell.transform.position;
                    unit.transform.position = pyroCell.transform.position;
                    

                }
                else
                {
                    // In the forced tutorial the landing cell is a random neighbour and no push
                    // direction is chosen (see OnSelectedOnTaskBar). Otherwise the unit goes to
                    // the neighbour opposite the stored direction.
                    Cell landCell = null;
                    //find out sweet knockback cell, how far can you knock, how much damage do you add
                    if (CombatEngineTIO.Instance.IsForcedTutorialActive)
                    {
                       landCell = CombatEngineTIO.Instance.CellGrid.GetRandomAdjacentCell(unit.Cell, false, false);
                    }
                    else
                    {
                        landCell = unit.Cell.GetCelInDirection(Hexagon.GetOppositeDirection(pushDir));
                    }

                    // When there is no cell in that direction, the unit stays put and the damage
                    // is not doubled.
                    if (landCell != null)
                    {
                        if (CombatEngineTIO.Instance.IsForcedTutorialActive)
                        {
                            mLastTarget.CharacterClass.StageObject.MoveToNewLocationGradually(landCell, 0.2f, false, false, 0.05f, 0, true);
                        }
                        else
                        {
                            // Damage doubles under upgrade (2,3) only when KnockbackCharacter
                            // returns true, so 16 becomes 32.
                            if (unit.CharacterClass.StageObject.KnockbackCharacter(landCell) && CheckForUpgrade(2, 3))
                            {
                                totalDamage *= 2;
                            }
                        }
                    }
                }

            }

            unit.CharacterClass.TakeDamage(this, null, mDamageType, totalDamage, mLastUser, false, inCinderformCheck);
        }
    }

    /// <summary>
    /// Runs at every combat turn start, whoever's turn it is. ExplodeInTurns is post-decremented,
    /// so the test sees the old value: a value of 1 reads 1, does not fire and becomes 0, then
    /// fires on the next turn start.
    /// </summary>
    private void Instance_OnStartCombatTurnEvent(BaseClass user)
    {
      
        for(int i = 0; i < PotentailCinderExplosion.Count; i++)
        {
            var boom = PotentailCinderExplosion[i];
            int turnsToExplode = boom.ExplodeInTurns--;
            if (turnsToExplode <= 0)
            {
                var animator = PotentailCinderExplosion[i].Pentagram.transform.GetChild(0).GetComponent<Animator>();
                animator.SetTrigger("Exit");

				FModSounds.Instance.PlayOneShot(FModEvents.PyrolancerReturnToCinderExplosion);

				EventManager.Instance.TriggerCastElementTypeOnCell(PotentailCinderExplosion[i].Cell, ElementType.FIRE);
                // Each unit in the neighbouring cells returned here takes damage, with no
                // knockback.
                foreach (Cell cell in PotentailCinderExplosion[i].Cell.GetValidCellNeighboursWithUnits())
                {
                    var unit = cell.Unit;
                    DoDmgLogic(unit, false, HexDirection.TOTAL_DIRECTIONS);
                }
                PotentailCinderExplosion[i].Cell.ContainsTurnEndingTrap = false;
                // Removing by pentagram reference and by cell value, not by index, keeps
                // mPentagram and mTargettedCell aligned even though this list has its own order.
                mPentagram.RemoveAll(d => d != null && d.Pentagram == PotentailCinderExplosion[i].Pentagram);
                mTargettedCell.Remove(PotentailCinderExplosion[i].Cell);
                if (mTargettedCell.Count == 0)
                {
                    RemoveListeners();
                }
                // Stepping i back stops the loop from skipping the entry that shifts into this
                // index.
                PotentailCinderExplosion.RemoveAt(i);
                i--;
            }
                          
        }
        // With nothing pending, the turn and combat-end handlers are unhooked. DealDamage hooks
        // them again when the next timed trap is placed.
        if(PotentailCinderExplosion.Count == 0)
        {
            EventManager.Instance.OnStartCombatTurnEvent -= Instance_OnStartCombatTurnEvent;
            EventManager.Instance.OnCombatEnd -= Instance_OnCombatEnd;
        }
            
    }
    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        // The tutorial picks a random landing cell in DoDmgLogic, so no push direction is asked
        // for there.
        if (CombatEngineTIO.Instance.IsForcedTutorialActive)
        {
            ChoosePushDirection = false;
        }
        else
        {
            ChoosePushDirection = true;
        }

        return base.OnSelectedOnTaskBar(user);
    }
    public void OnCellEntered(Cell combatCell, BaseClass obj)
    {

        if (obj != null)
        {
            for (int i = 0; i < mTargettedCell.Count; i++)
            {
                if (combatCell == mTargettedCell[i])
                {
                    // Under upgrade (1,1), allies cross the trap without setting it off, and it
                    // stays armed.
                    if (CheckForUpgrade(1, 1) && obj.IsGoodGuy)
                    {
                        continue;
                    }
                    if (CheckForUpgrade(1, 0) && !CombatEngineTIO.Instance.IsForcedTutorialActive)
                    {
                        obj.AddDebuff(new DebuffWeaken(obj, null, 2));
                    }
                    // The entering unit's old cell is emptied and refreshed, and its Cell is
                    // pointed at the trap cell. This makes occupancy right before damage or
                    // knockback moves it on. A dead unit is not set as occupant.
                    mLastTarget = obj.StageObject.CharacterUnit;
                    mLastTarget.Cell.MarkAsTurnover();
                    mLastTarget.Cell.HideAll();
                    mLastTarget.Cell.SetOccupiedObject(null);
                    mLastTarget.Cell = combatCell;
                    if (mLastTarget.CharacterClass.IsAlive)
                    {
                        mLastTarget.Cell.SetOccupiedObject(mLastTarget.CharacterClass.StageObject);
                    }

                    Unit unit = obj.StageObject.CharacterUnit;

                    // Index i picks the pentagram paired with this cell. The Exit trigger plays
                    // its animation, and the object itself is not destroyed here.
                    var animator = mPentagram[i].Pentagram.transform.GetChild(0).GetComponent<Animator>();
                    animator.SetTrigger("Exit");

					FModSounds.Instance.PlayOneShot(FModEvents.PyrolancerReturnToCinderExplosion);

					EventManager.Instance.TriggerCastElementTypeOnCell(combatCell, ElementType.FIRE);

					CombatEngineTIO.Instance.AddEndOfRoundBlock("Cinder explosion", 0.5f);

					if (unit != null)
                    {
                        DoDmgLogic(unit, true, mPentagram[i].PushDirection);
                    }
                    else
                    {
						// Without a unit, the blast damages obstacles on the cell instead.
						DealDamageToObstacles(combatCell as MyHexagon, 1.0f);
					}

                    // A trap sprung by entry also cancels its timed explosion, so it cannot go off
                    // a second time.
                    PotentailCinderExplosion.RemoveAll(d => d.Cell == mTargettedCell[i]);
                    mTargettedCell[i].ContainsTurnEndingTrap = false;
                    mTargettedCell[i].DidTurnEndingTrapTrigger = true;
                    mPentagram.RemoveAt(i);
                    // Both parallel lists drop index i, then i steps back so the loop checks the
                    // entry that shifted down.
                    mTargettedCell.RemoveAt(i--);
                    if (mTargettedCell.Count == 0)
                    {
                        RemoveListeners();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unhooks only the cell-entry and combat-end handlers. The timed-explosion handlers are hooked
    /// and unhooked on their own.
    /// </summary>
    void RemoveListeners()
    {
        EventManager.Instance.OnEnterCombatCellEvent -= OnCellEntered;
        EventManager.Instance.OnCombatEnd -= OnCombatOver;
    }

    void Reset()
    {
        // Every remaining trap flag is cleared before the list is dropped, so no cell stays marked
        // after combat.
        for (int i = 0; i < mTargettedCell.Count; i++)
        {
            mTargettedCell[i].ContainsTurnEndingTrap = false;
        }
        mTargettedCell = new List<Cell>();

        RemoveListeners();

        for (int i = 0; i < mPentagram.Count; i++)
        {
            // Pentagrams are destroyed only here; sprung or detonated ones are just removed from
            // the list after their Exit trigger.
            GameObject.Destroy(mPentagram[i].Pentagram);
        }
        mPentagram = new List<CinderContainer>();
    }

	public override void OnPlayAudio()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.PyrolancerReturnToCinder);
	}
}
