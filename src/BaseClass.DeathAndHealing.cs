/*
 * Handles what happens to a character when it is hurt, healed, knocked down or killed, and drives
 * its animator and sounds along the way. Animator changes go through coroutines on SystemsManager
 * that hold back while this character's own ability is still animating in combat. Death runs
 * through _OnDeath: it breaks and strips gear, marks IsDead, hands off to _HpHitZero for death
 * animations and effect shutdown, removes the unit from the stage, then notifies the guild,
 * dialogue and event systems. Injuries feed both combat (random worsening, reduced heals) and town
 * upkeep (treatment cost, recovery days). Bandaging, burn stacking and interrupting a cast are
 * also handled here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.InputSystem;

public partial class BaseClass
{
    /// <summary>
    /// Makes one of the character's injuries one tier worse, or adds a new one, and returns which
    /// body part was hit. Existing injuries that are not at max tier are favoured: if the character
    /// is not bandaged, one of them is usually picked at random. Otherwise InjuriesManager picks a
    /// location for this character. force1TierIncrement is passed straight to
    /// ApplyInjuryToBodyPart.
    /// </summary>
    public RecentInjuryStatus ApplyRandomInjuryToBodyPart(bool force1TierIncrement = false)
    {
        // A copy is filtered so that removing entries leaves the character's own injury list
        // untouched.
        List<BodyPartInjuryTier> validInjuries = new List<BodyPartInjuryTier>(GetInjuries());

        for (int i = 0; i < validInjuries.Count; i++)
        {
            if (InjuriesManager.Instance.IsThisAMaxTierInjury(validInjuries[i]))
            {
                // Stepping i back after RemoveAt makes the next pass check the entry that slid
                // into this slot. Without it, two max-tier injuries in a row would let the second
                // one through.
                validInjuries.RemoveAt(i--);
            }
        }

        RecentInjuryStatus ris = new RecentInjuryStatus();
        ris.Character = this;
        if (!IsBandaged && validInjuries.Count > 0 && UnityEngine.Random.Range(0, 100) <= 75) //75% chance
        {
            BodyPartInjuryTier randInjury = validInjuries[UnityEngine.Random.Range(0, validInjuries.Count)];
            ris.Part = randInjury.TypeEnum;
            Debug.Log(randInjury.TypeEnum + " injury has been made worse!");
        }

        // TOTAL acts as the no-location value here. When the roll above did not assign a part,
        // including when the character is bandaged or every injury is at max tier, the location
        // comes from InjuriesManager instead.
        if (ris.Part == BodyPartLocationEnum.TOTAL)
        {
            ris.Part = InjuriesManager.Instance.GetRandomLocation(this);
        }

        ApplyInjuryToBodyPart(ris.Part, force1TierIncrement);

        return ris;
    }

    /// <summary>
    /// Maps a random body category to that category's laceration location and applies it without
    /// forcing a tier step. InjuriesManager picks the category for this character.
    /// </summary>
    public RecentInjuryStatus ApplyLacerationToRandomBodyPart()
    {
        RecentInjuryStatus ris = new RecentInjuryStatus();
        ris.Character = this;

        BodyPartCategoryEnum cat = InjuriesManager.Instance.GetRandomCategory(this);
        if (cat == BodyPartCategoryEnum.Head)
        {
            ris.Part = BodyPartLocationEnum.HeadLaceration;
        }
        else if (cat == BodyPartCategoryEnum.MidSection)
        {
            ris.Part = BodyPartLocationEnum.MidSectionLaceration;
        }
        else if (cat == BodyPartCategoryEnum.LeftArm)
        {
            ris.Part = BodyPartLocationEnum.LeftArmLaceration;
        }
        else if (cat == BodyPartCategoryEnum.RightArm)
        {
            ris.Part = BodyPartLocationEnum.RightArmLaceration;
        }
        else if (cat == BodyPartCategoryEnum.LeftLeg)
        {
            ris.Part = BodyPartLocationEnum.LeftLegLaceration;
        }
        else if (cat == BodyPartCategoryEnum.RightLeg)
        {
            ris.Part = BodyPartLocationEnum.RightLegLaceration;
        }

        ApplyInjuryToBodyPart(ris.Part, false);

        return ris;
    }

    public virtual void PlayTakeDamageSound()
    {
        // FModEvents.Count serves as the "no sound assigned" value, so voice packs without a
        // damage cry stay silent.
        if (VoicePack != null && VoicePack.OnTakeDamage != FModEvents.Count)
        {
            FModSounds.Instance.PlayOneShot(VoicePack.OnTakeDamage);
        }
    }

    /// <summary>
    /// Only values 0 and 1 play anything, matching the Channel0 and Channel1 animator bools. Any
    /// other number does nothing.
    /// </summary>
    public virtual void PlayChannelingAbilityAudio(int channelAnimNum)
    {
        //this will play one of the channeling voice sounds
        switch (channelAnimNum)
        {
            case 0:
                if (ChannelingAudio0 != FModEvents.Count)
                {
                    FModSounds.Instance.PlayOneShot(ChannelingAudio0);
                }
                break;
            case 1:
                if (ChannelingAudio1 != FModEvents.Count)
                {
                    FModSounds.Instance.PlayOneShot(ChannelingAudio1);
                }
                break;
        }
    }

    /// <summary>
    /// Returns null when the character has no stage object, for example outside a dungeon, so every
    /// caller checks for null before use.
    /// </summary>
    protected Animator GetAnimator()
    {
        if (StageObject != null)
        {
            return StageObject.GetAnimator();
        }
        return null;
    }

    public void SetAnimBool(string anim, bool val = true, bool ignoreCurCharacterCheck = false)
    {
        SetAnimBool(anim, val, false, ignoreCurCharacterCheck);
    }

    /// <summary>
    /// The animator change itself is deferred by the coroutine, but the DOWNED debuff bookkeeping
    /// below runs at once. A good guy's debuffs therefore reflect the knocked-down state even while
    /// the bool is still waiting to be set.
    /// </summary>
    public void SetAnimBool(string anim, bool val, bool forceBool, bool ignoreCurCharacterCheck)
    {
        SystemsManager.Instance.StartChildCoroutine(_setAnimBool(anim, val, forceBool, ignoreCurCharacterCheck));

        //special case: if setting a character down
        if (anim == "IsKnockedDown" && IsGoodGuy)
        {
            if (val)
            {
                // The HasDebuff check keeps repeated knock-down calls from stacking a second
                // DOWNED debuff.
                if (!HasDebuff(ResistType.DOWNED))
                {
                    AddDebuff(new DebuffDowned(this, null, 9999));
                }
            }
            else
            {
                RemoveDebuffByType(ResistType.DOWNED);
            }
        }
    }

    /// <summary>
    /// forceBool lets a bool be written after death. _HpHitZero relies on this to clear
    /// IsKnockedDown on a killing blow. Without the flag, a dead character's bools are left as they
    /// were.
    /// </summary>
    private IEnumerator _setAnimBool(string anim, bool val, bool forceBool, bool ignoreCurCharacterCheck)
    {
        var cur = CombatEngineTIO.Instance.GetCurrentCharactersTurnIfInCombat();
        // While this character's own ability is still animating, the change is held back so it
        // does not cut that animation short. The wait ends early on death, during an attack of
        // opportunity, or when the world state leaves the dungeon.
        while (cur == this && CombatEngineTIO.Instance.AbilityIsAnimating && !ignoreCurCharacterCheck && cur.IsAlive && !CombatEngineTIO.Instance.AttackOfOpportunityInProgress)
        {
            if (GameSceneManager.Instance.CurrentWorldState != WorldState.DUNGEON)
            {
                break;
            }
            yield return new WaitForSeconds(0.1f);
            // The current turn is re-read each pass, so the wait also ends when the turn moves on
            // to someone else.
            cur = CombatEngineTIO.Instance.GetCurrentCharactersTurnIfInCombat();
        }
        if (IsAlive || forceBool)
        {
            Animator a = GetAnimator();
            if (a != null)
            {
                a.SetBool(anim, val);
            }
        }
    }

    public void SetAnimFloat(string anim, float val)
    {
        if (IsAlive)
        {
            Animator a = GetAnimator();
            if (a != null)
            {
                a.SetFloat(anim, val);
            }
        }
    }

    public void PlayAnim(string anim)
    {
        SystemsManager.Instance.StartChildCoroutine(_playAnim(anim));
    }

    /// <summary>
    /// Works like _setAnimBool but has no bypass flag and no alive check. The animation state is
    /// played directly by name once the wait ends.
    /// </summary>
    private IEnumerator _playAnim(string anim)
    {
        var cur = CombatEngineTIO.Instance.GetCurrentCharactersTurnIfInCombat();
        while (cur == this && CombatEngineTIO.Instance.AbilityIsAnimating && cur.IsAlive && !CombatEngineTIO.Instance.AttackOfOpportunityInProgress)
        {
            if (GameSceneManager.Instance.CurrentWorldState != WorldState.DUNGEON)
            {
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }
        Animator a = GetAnimator();
        if (a != null)
        {
            a.Play(anim);
        }
    }

    /// <summary>
    /// Reads the Channel0 and Channel1 bools straight from the animator. The result therefore lags
    /// behind any SetAnimBool coroutine that has not finished waiting.
    /// </summary>
    public bool IsChanneling()
    {
        Animator a = GetAnimator();
        if (a != null)
        {
            return (a.GetBool("Channel0") || a.GetBool("Channel1"));
        }
        else
        {
            return false;
        }
    }

    public bool IsChanneling0()
    {
        Animator a = GetAnimator();
        if (a != null)
        {
            return a.GetBool("Channel0");
        }
        else
        {
            return false;
        }
    }

    public bool IsChanneling1()
    {
        Animator a = GetAnimator();
        if (a != null)
        {
            return a.GetBool("Channel1");
        }
        else
        {
            return false;
        }
    }

    public void SetTriggerAnim(string trigger)
    {
        SetTriggerAnim(trigger, false);
    }

    public void SetTriggerAnim(string trigger, bool ignoreCurCharacterCheck)
    {
        SystemsManager.Instance.StartChildCoroutine(_setTriggerAnim(trigger, ignoreCurCharacterCheck));
    }

    /// <summary>
    /// Fires an animator trigger after the same wait used by _setAnimBool. Death triggers ("IsDead"
    /// and anything starting with "ViolentDeath") still go through once the character is no longer
    /// alive.
    /// </summary>
    private IEnumerator _setTriggerAnim(string trigger, bool ignoreCurCharacterCheck)
    {
        var cur = CombatEngineTIO.Instance.GetCurrentCharactersTurnIfInCombat();
        while (cur == this && CombatEngineTIO.Instance.AbilityIsAnimating && !ignoreCurCharacterCheck && cur.IsAlive && !CombatEngineTIO.Instance.AttackOfOpportunityInProgress)
        {
            if (GameSceneManager.Instance.CurrentWorldState != WorldState.DUNGEON)
            {
                break;
            }
            yield return new WaitForSeconds(0.1f);
            cur = CombatEngineTIO.Instance.GetCurrentCharactersTurnIfInCombat();
        }
        if (IsAlive || trigger == "IsDead" || trigger.StartsWith("ViolentDeath"))
        {
            Animator a = GetAnimator();
            if (a != null)
            {
                // Enemies never receive CombatTurnOver or CombatReady.
                if (IsGoodGuy || (trigger != "CombatTurnOver" && trigger != "CombatReady"))
                {
                    // A good guy who is channeling ignores CombatReady, so the channel pose is not
                    // replaced by the ready pose.
                    if (!IsGoodGuy || trigger != "CombatReady" || (!a.GetBool("Channel0") && !a.GetBool("Channel1")))
                    {
                        // The previous trigger is reset before a new one is set. This stops a
                        // trigger that the animator never consumed from firing later on top of the
                        // new one.
                        if (mHackLastTrigger != null)
                        {
                            a.ResetTrigger(mHackLastTrigger);
                        }
                        a.SetTrigger(trigger);
                        mHackLastTrigger = trigger;
                    }
                }
            }
        }
    }

    public virtual void OnTeleport() { }

    public virtual float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
    {
        return 1f;
    }

    /// <summary>
    /// Adds hate toward attacker into this character's hate list, matched by UNIQUE_ID. Temporary
    /// and permanent hate are kept apart. If the attacker has no entry yet, nothing is recorded.
    /// Only the first matching entry is changed.
    /// </summary>
    public void AddHate(float hateToAdd, BaseClass attacker, bool isTempHate)
    {
        foreach (EnemyHateObject ehb in mEnemyHateList)
        {
            if (ehb.Character.UNIQUE_ID == attacker.UNIQUE_ID)
            {
                if (isTempHate)
                {
                    ehb.TempHate += hateToAdd;
                }
                else
                {
                    ehb.CurrentHate += hateToAdd;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Drives HP far below zero and runs the normal death path. If a legendary death save stops it,
    /// the character stays alive and the log line below reports it.
    /// </summary>
    public void DEBUG_ON_DEATH()
    {
        GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = -999f;
        _OnDeath();

        if (IsAlive)
        {
            Debug.Log("We died but arent dead what");
        }
    }

    public void ForceDeath()
    {
        _OnDeath();
    }

    /// <summary>
    /// Returns the amount of burn stacks that this entity has
    /// </summary>
    public int GetCurrentBurnStacks()
    {
        // Only the first BURN debuff is read; its Value is the stack count.
        DebuffBase burn = this.CurrentDebuffs.Find(d => d.Type == ResistType.BURN);
        if (burn != null)
        {
            return burn.Value;
        }

        return 0;
    }

    /// <summary>
    /// Shorthand that uses 99 rounds and no source character.
    /// </summary>
    public void ApplyBurnToTarget(int stacksToAdd)
    {
        ApplyBurnToTarget(99, stacksToAdd, null);
    }

    /// <summary>
    /// A WET debuff blocks burning entirely and is checked before immunity, so a wet, burn-immune
    /// target shows the wet message. Otherwise a new DebuffBurn is built whose stacks are the
    /// current stacks plus the new ones. For example, 2 existing stacks plus 2 added gives min(3,
    /// 4) = 3.
    /// </summary>
    public void ApplyBurnToTarget(int rounds, int stacksToAdd, BaseClass bc = null)
    {
        DebuffBase wet = this.CurrentDebuffs.Find(d => d.Type == ResistType.WET);
        if (wet != null)
        {
            AddStatusText("<sprite name=\"burning\"> resisted  from <sprite name=\"wet\">");
            return;
        }

        if (this.mImmunities.Contains(ResistType.BURN))
        {
            AddStatusText("<sprite name=\"burning\"> resisted");
            return;
        }

        DebuffBase burn = this.CurrentDebuffs.Find(d => d.Type == ResistType.BURN);
        int curAmount = burn == null ? 0 : burn.Value;
        DebuffBurn db = new DebuffBurn(this, bc, 99);
        db.Value = Mathf.Min(3, curAmount + stacksToAdd);//Stacking up to 3
        AddDebuff(db);
    }

    //Things should hook into this typically, but some things it can be called from
    //may be undesirable
    protected virtual void DoFinalDeathAnimAndSounds()
    {
        PlayDeathSound();
    }

    // If justKnockedDown is false, then we're down with a killing blow
    protected void _HpHitZero(bool justKnockedDown)
    {
        if (justKnockedDown)
        {
            SetAnimBool("IsKnockedDown", true, false);
        }
        else
        {
            bool playedSoulDeathSoundAndAnim = false;
            if (HasDebuff(ResistType.BURN))
            {
                // A burning character that dies sets fire to its own cell. The cell checks guard
                // against a unit that has already left the grid.
                if (StageObject != null && StageObject.Cell != null)
                {
                    StageObject.Cell.ApplyFireToCell(HexDirection.LEFT, 2);
                }
            }
            // forceBool is true because the character is already dead. Without it, _setAnimBool
            // would skip the write and leave the knocked-down pose on.
            SetAnimBool("IsKnockedDown", false, true, false);
            if (ShowViolentDeath)
            {
                // Any living party member with the Cannibal trait standing next to the corpse
                // heals 50 HP. Each ally adjacent to that cannibal then changes how it regards
                // them, through a WITNESSED_CANNIBAL relationship event.
                foreach (BaseClass bc in PartyManager.Instance.GetCurrentAliveParty(false, true))
                {
                    if (bc.HasTrait(CharacterTrait.Cannibal))
                    {
                        if (bc.StageObject.Cell.GetValidCellNeighbours().Contains(StageObject.Cell))
                        {
                            Debug.Log("Cannibal effect happened!");
                            bc.AddStatusText("Cannibal!");
                            bc.HealSelf(50, true);

                            List<BaseClass> adjacentAllies = PartyManager.Instance.GetAdjacentAllies(bc);
                            foreach (BaseClass adj in adjacentAllies)
                            {
                                adj.AlterRelationship(bc.uniqueId, RelationshipAlteringEvent.WITNESSED_CANNIBAL);
                            }
                        }
                    }
                }

                if (AllowDeathAnim)
                {
                    if (GlobalPrefabs.Instance.SystemOptions.ViolentDeaths)
                    {
                        //throw some blood
                        if (StageObject.Cell != null)
                        {
                            // Only neighbouring cells that hold a unit are used, so each nearby
                            // unit gets blood splatter effects.
                            List<Cell> cells = StageObject.Cell.GetValidCellNeighboursWithUnits();
                            foreach (Cell cell in cells)
                            {
                                cell.Unit.DoBloodSplatterEffects();
                            }
                        }

                        this.SetTriggerAnim("ViolentDeath");
                    }
                    else
                    {
                        this.SetTriggerAnim("IsDead");
                    }
                }
            }
            else if (AllowDeathAnim)
            {
                this.SetTriggerAnim("IsDead");
            }

            if (!playedSoulDeathSoundAndAnim)
            {
                DoFinalDeathAnimAndSounds();
            }
        }

        for (int i = 0; i < this.mSkills.Count; i++)
        {
            this.mSkills[i].OnCasterDeath();
        }

        // Copies are iterated so the loop is unaffected if Shutdown changes the original lists.
        // The originals are cleared afterwards in any case.
        List<DebuffBase> debuffs = new List<DebuffBase>(this.mDebuffs);
        for (int i = 0; i < debuffs.Count; i++)
        {
            debuffs[i].Shutdown();
        }

        List<DamageBooster> boosters = new List<DamageBooster>(this.mDamageBoosters);
        for (int i = 0; i < boosters.Count; i++)
        {
            boosters[i].Shutdown();
        }

        List<OnDamageMod> onDamage = new List<OnDamageMod>(this.mOnDamageMods);
        for (int i = 0; i < onDamage.Count; i++)
        {
            onDamage[i].Shutdown();
        }

        List<BaseClass> allChars = CombatEngineTIO.Instance.GetCharacters();
        foreach (BaseClass ch in allChars)
        {
            // focuses is the other character's own list, so removing from it detaches this
            // character directly. Stepping i back keeps adjacent matches from being skipped.
            List<DamageFocus> focuses = ch.GetDamageFocuses();
            for (int i = 0; i < focuses.Count; i++)
            {
                if (focuses[i].Character.UNIQUE_ID == this.UNIQUE_ID)
                {
                    focuses.RemoveAt(i--);
                }
            }
        }

        this.mDamageFocuses.Clear();
        this.mDebuffs.Clear();
        this.mDamageBoosters.Clear();
        this.mOnDamageMods.Clear();
    }    

    public virtual void PlayDeathSound()
    {
        // The splatter plays only while combat is active. The personal death cry plays whenever
        // one is assigned.
        if (CombatEngineTIO.Instance.IsCombatActive)
        {
            FModSounds.Instance.PlayOneShot(FModEvents.DeathSplatter);
        }
        if (DeathCry != FModEvents.Count)
        {
            FModSounds.Instance.PlayOneShot(DeathCry);
        }
    }

    /// <summary>
    /// Strips each of the five equipment slots in turn: accessory, armor, head, weapon, off-hand.
    /// When breakGear is true, each item's durability is forced to zero before it is unequipped.
    /// Death passes true and leaving the guild passes false. Empty slots are skipped.
    /// </summary>
    public void UnequipItems(bool breakGear)
    {
        //Unequip all items, else it will break when we 
        //reference this guy from the guild manager
        Item i = GetEquippedItem(ItemType.Accessory);
        if (i != null)
        {
            if (breakGear)
            {
                (i as Equipment).ForceZeroDurability();
            }
            UnequpItem(i);
        }
        i = GetEquippedItem(ItemType.Armor);
        if (i != null)
        {
            if (breakGear)
            {
                (i as Equipment).ForceZeroDurability();
            }
            UnequpItem(i);
        }
        i = GetEquippedItem(ItemType.Head);
        if (i != null)
        {
            if (breakGear)
            {
                (i as Equipment).ForceZeroDurability();
            }
            UnequpItem(i);
        }
        i = GetEquippedItem(ItemType.Weapon);
        if (i != null)
        {
            if (breakGear)
            {
                (i as Equipment).ForceZeroDurability();
            }
            UnequpItem(i);
        }
        i = GetEquippedItem(ItemType.OffHand);
        if (i != null)
        {
            if (breakGear)
            {
                (i as Equipment).ForceZeroDurability();
            }
            UnequpItem(i);
        }
    }

    /// <summary>
    /// Runs at most once per character, because IsDead is set partway through and checked on entry.
    /// A legendary death save can cancel the whole sequence. Gear is broken and removed before
    /// IsDead is set.
    /// </summary>
    protected virtual void _OnDeath()
    {
        if (!IsDead && !CheckForDeathSaveFromLegendary())
        {
            this.RemoveAllHexAttackWarnings();
            GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = 0f;
            Cell deathCell = null;
            UnequipItems(true);

            this.IsDead = true;
            this.CurrentBleedOutPips = 0;
            // Failures in the guild history lookup are logged and swallowed, so they cannot stop
            // the rest of the death sequence.
            try
            {
                if (IsGoodGuy)
                {
                    // Temporary party members die without a history entry.
                    if (GuildManager.Instance.GetTempPartyMembers().FirstOrDefault(d => d.CharacterClass == this) == null)
                    {
                        GuildManager.Instance.AddHistoricalEvent(CharacterInfo.FirstLastName + " died.");
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            // deathCell is captured before RemoveSelfFromStage and passed to the death event at
            // the end. Outside a dungeon, or without a stage object, it stays null.
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && this.mStageObject != null)
            {
                CombatEngineTIO.WaitingOnDeathAnim = true;
                deathCell = this.StageObject.Cell;
                this._HpHitZero(false);
                this.RemoveSelfFromStage();

                // If the character dies on its own turn, the turn is passed on right away so
                // combat does not stall on a dead actor.
                if (CombatEngineTIO.Instance.GetCurrentCharactersTurn().UNIQUE_ID == this.UNIQUE_ID)
                {
                    // If we happen to die during our dungeon turn, immediately move ot the next person
                    CombatEngineTIO.Instance.GoToNextTurn(this, 0);
                }                
            }

            if (IsGoodGuy)
            {
                GuildManager.Instance.KillCharacter(this);
                if (!SystemsManager.Instance.JustHitGameOver)
                {
                    // The ALLY_DIES dialogue fires only when AddToRecentlyMurdered returns false.
                    // Both steps are skipped once game over has been hit.
                    if (!GuildManager.Instance.AddToRecentlyMurdered(this))
                    {
                        EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.ALLY_DIES, this);
                    }
                }
            }
            else
            {
                if (GetHpBarOverlay() != null)
                {
                    GetHpBarOverlay().OnDeath();
                }
                EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.ENEMY_DIES, this);
            }

            Debug.Log("Character just died, fire event to let listeners know");

            if (!SystemsManager.Instance.JustHitGameOver)
            {
                EventManager.Instance.TriggerCharacterDiedEvent(this, deathCell);
            }
        }
    }

    /// <summary>
    /// Called during death after _HpHitZero. It expects a stage object, since the turn indicator is
    /// hidden before any null check. While the combat engine exists, the unit is destroyed and the
    /// engine is told of the death. Non-temporary allies then make the whole party gain the DEATH
    /// spirit amount and record the death day, and enemies are counted as kills.
    /// </summary>
    public void RemoveSelfFromStage()
    {
        Debug.Log("BaseClass::RemoveSelfFromStage() - Removed " + this.ClassName + " from the stage");
        this.StageObject.HideTurnIndicator();
        if (CombatEngineTIO.Instance != null)
        {
            this.StageObject.CharacterUnit.OnDestroyed();
            CombatEngineTIO.Instance.OnCharactersDeath(this);

            if (IsGoodGuy)
            {
                if (!PartyManager.Instance.IsTempAlly(this))
                {
                    PartyManager.Instance.AllGenerateSpirit(SpiritGenAmounts.Instance.GetSpiritFromAction(SpiritChangeAction.DEATH));
                }
                this.DeathDay = WorldInfo.Instance.CurrentDaySinceStartOfTime;
            }
            else
            {
                PartyManager.Instance.EnemyKilled(this as BaseEnemy);
            }
        }
    }

    /// <summary>
    /// A character counts as being in a dungeon only when it has a stage object that reports a
    /// placed stage object.
    /// </summary>
    public bool AreWeInADungeon()
    {
        if (StageObject != null && StageObject.GetStageObject() != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// IsBandaged also keeps ApplyRandomInjuryToBodyPart from worsening existing injuries. Bleed
    /// and grievous wounds are removed, which lets HealSelf work again. The bandage effect is
    /// spawned only in active combat when playAnim is true.
    /// </summary>
    public void ApplyBandage(bool playAnim = true)
    {
        this.IsBandaged = true;
        this.RemoveDebuffByType(ResistType.BLEED);
        this.RemoveDebuffByType(ResistType.GRIEVOUSWOUNDS);
        if (CombatEngineTIO.Instance.IsCombatActive && playAnim)
        {
            var e = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/GeneralEffects/Bandages/Bandages.prefab"), Vector3.zero, Quaternion.identity);
            e.transform.position = StageObject.GetCenterOfCharacterWorldPos();
        }
    }

    /// <summary>
    /// If any current debuff or buff cannot be interrupted, the whole call returns without changing
    /// anything. Otherwise hex attack warnings are cleared and both channel bools are forced off.
    /// Every skill is interrupted, the listed conditions are removed, and the combat engine is
    /// notified. With no list given, taunt, stun, charm, sleep, freeze and fear are removed.
    /// </summary>
    public virtual void InterruptCasting(List<ResistType> conditionsToRemove = null)
    {
        foreach (DebuffBase d in CurrentDebuffs)
        {
            if (!d.CanBeInterupted)
            {
                return;
            }
        }
        foreach (BuffBase d in CurrentBuffs)
        {
            if (!d.CanBeInterupted)
            {
                return;
            }
        }

        if (conditionsToRemove == null)
        {
            conditionsToRemove = new List<ResistType>() { ResistType.TAUNT, ResistType.STUN, ResistType.CHARM, ResistType.SLEEP, ResistType.FREEZE, ResistType.FEAR };
        }

        RemoveAllHexAttackWarnings();
        SetAnimBool("Channel0", false, true);
        SetAnimBool("Channel1", false, true);
        for (int i = 0; i < this.mSkills.Count; i++)
        {
            this.mSkills[i].InterruptCasting();
        }
        for (int i = 0; i < conditionsToRemove.Count; i++)
        {
            RemoveDebuffByType(conditionsToRemove[i]);
        }
        CombatEngineTIO.Instance.CharacterIsInterrupted(this);
    }

    /// <summary>
    /// The caster's side decides dampening: only good-guy casters are scaled by the HealDampening
    /// mod's Value. For example, 40 with a Value of 0.5 rounds to 20. Mending is skipped for these
    /// heals, and the amount HealSelf reports is what gets recorded in the dungeon stats.
    /// </summary>
    public int CastHeal(BaseClass bc, int amount)
    {
        if (IsGoodGuy && PartyManager.Instance.HasDungeonMod(DungeonModsEnum.HealDampening))
        {
            amount = Mathf.RoundToInt(amount * PartyManager.Instance.GetDungeonMod(DungeonModsEnum.HealDampening).Value);
        }
        int healed = bc.HealSelf(amount, true, false);
        LastDungeonStats.HealedCharacter(healed, bc);
        return healed;
    }

    public virtual bool CanBeBurnedByFireTiles()
    {
        return true;
    }

    /// <summary>
    /// Returns the amount of health that was actually healed
    /// </summary>
    public int HealSelf(int hpAmount)
    {
        return HealSelf(hpAmount, true);
    }

    /// <summary>
    /// Grievous wounds block healing outright. Injury effects then cut the amount one after
    /// another, each taking its share of what remains. For example, 100 with two 0.2 effects
    /// becomes 80 and then 64. Mending adds its value as a percent, so 64 with MENDING 25 gains 16,
    /// giving 80. The value returned is this computed amount.
    /// </summary>
    public virtual int HealSelf(int hpAmount, bool showHealEffect, bool useMending = true)
    {
        if (this.HasDebuff(ResistType.GRIEVOUSWOUNDS))
        {
            return 0;
        }

        foreach (InjuryEffectReasonObject iero in InjuriesManager.Instance.HandleLogic(new InjuryEffectEnum[] { InjuryEffectEnum.IncomingHealsReduced }, this))
        {
            int reduction = (int)(hpAmount * (iero.InjuryEffect.Amount));
            hpAmount = Mathf.Max(0, hpAmount - reduction);
        }

        float mendingAmount = 0f;
        if (useMending)
        {
            mendingAmount = hpAmount * (GetCurrentSubStat(CharacterEnums.CharacterSubStats.MENDING) * 0.01f);
        }
        hpAmount = Utility.RoundToInt(hpAmount + mendingAmount);

        float hpBefore = this.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue;
        float perc = this.GetSubStat(CharacterEnums.CharacterSubStats.HP).Percent;
        // Crossing from zero or below to above zero counts as regaining consciousness. It
        // generates spirit and clears the knocked-down bool, forced because the character may not
        // yet count as alive.
        if (hpBefore <= 0 && hpBefore + hpAmount > 0)
        {
            CombatEngineTIO.Instance.GenerateSpirit(this, SpiritChangeAction.REGAIN_CONSCIOUSNESS);
            SetAnimBool("IsKnockedDown", false, true);
        }

        ModifyHP(hpAmount, false);
        if (CombatEngineTIO.Instance.IsCombatActive && showHealEffect)
        {
            //the positive activation
            this.AddStatusText(Utility.HealIcon + hpAmount.ToString() + " hp");
            GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Combat/HealEffect.prefab"), Vector3.zero, Quaternion.identity).transform.position = StageObject.GetCenterOfCharacterWorldPos();
        }

        CombatEngineTIO.Instance.UpdatePlayerStatsUI(this);
        return hpAmount;
    }

    /// <summary>
    /// The stage object is only deactivated, not destroyed. Objects registered in
    /// DestroyWhenStageObjDestroyed are destroyed, and the list is replaced with a new one.
    /// </summary>
    public void DestroyStageObject()
    {
        if (StageObject != null)
        {
            this.StageObject.gameObject.SetActive(false);
        }
        for (int i = 0; i < DestroyWhenStageObjDestroyed.Count; i++)
        {
            GameObject.Destroy(DestroyWhenStageObjDestroyed[i].gameObject);
        }
        DestroyWhenStageObjDestroyed = new List<GameObject>();
    }

    /// <summary>
    /// Used for cleanup on stage objects before destroying them! Think particle systems, lights, that sort of thing 
    /// </summary>
    public virtual void ShutdownStageObjects()
    {

    }

    /// <summary>
    /// Every injury the character has begins treatment.
    /// </summary>
    public void BeginInjuryTreatment(BodyPartLocationEnum part)
    {
        for (int i = 0; i < mInjuryList.Count; i++)
        {
            mInjuryList[i].BeginTreatment();
        }
    }

    /// <summary>
    /// The float overload is the same total with no discount.
    /// </summary>
    public float CostToTreatInjuries()
    {
        return CostToTreatInjuries(0f);
    }

    /// <summary>
    /// Each injury's base cost comes from its tier plus 0.75 per day to heal. Warlord difficulty
    /// then scales it by 1.15, and the body location multiplier is applied after that. For example,
    /// a tier-1 head injury with 10 days gives 50 + 7.5 = 57.5, times 1.15 ≈ 66.1. The sum is
    /// reduced by the discount fraction and scaled by the regional infirmary cost effect before
    /// rounding.
    /// </summary>
    public int CostToTreatInjuries(float discount)
    {
        float totalCost = 0f;
        for (int i = 0; i < mInjuryList.Count; i++)
        {
            float locationMultiplier = 1f;
            float bpCost = 0f;

            InjuryLocationCategory category = mInjuryList[i].InjuryCategory;
            if (category == InjuryLocationCategory.thorax_abdomen)
            {
                locationMultiplier = 1.1f;
            }
            else if (category == InjuryLocationCategory.head)
            {
                locationMultiplier = 1.15f;
            }

            switch (mInjuryList[i].InjuryTier)
            {
                case 0: //1 tier
                    {
                        bpCost += 30f;
                        break;
                    }
                case 1: //2 tier
                    {
                        bpCost += 50f;
                        break;
                    }
                case 2: //3 tier
                    {
                        bpCost += 75f;
                        break;
                    }
                case 3: //4tier
                    {
                        bpCost += 100f;
                        break;
                    }
                // Tier 4 adds no base cost, leaving only the per-day part.
                case 4:
                    {
                        break;
                    }
            }
            bpCost += mInjuryList[i].DaysToHeal * 0.75f;//Cost per day
            if (SystemsManager.Instance.DifficultyOptions.DifficultyPreset == DifficultyPresetEnum.Warlord)
            {
                bpCost *= 1.15f;
            }
            bpCost *= locationMultiplier;

            totalCost += bpCost;
        }
        
        return Utility.RoundToInt(totalCost * (1f - discount) * GuildManager.Instance.GetValueMultipliedTogetherModifierFromRegionalEventEffect(WorldEventEffectsEnum.InfirmaryCostChange));
    }

    /// <summary>
    /// The TOTAL of all the injuries the character has is returned
    /// </summary>
    public int GetTotalInjuryRecoveryTime(InjuryStatus statusOfInjuriesToCount)
    {
        // Only injuries whose status matches the argument are summed. With none, the result is 0.
        int totalRecoveryTime = 0;

        for (int i = 0; i < mInjuryList.Count; i++)
        {
            if (mInjuryList[i].Status == statusOfInjuriesToCount)
            {
                totalRecoveryTime += mInjuryList[i].DaysToHeal;
            }
        }

        return totalRecoveryTime;
    }

    public void FlashColor(Color c, float length = 0.1f)
    {
        SystemsManager.Instance.StartChildCoroutine(_flashColor(c, length));
    }

    /// <summary>
    /// isFlashing makes a new flash wait until the running one ends, so prevMat is never captured
    /// while the overlay is applied. The animator is disabled for the flash and re-enabled
    /// afterwards. OverlayMaterial is one engine-wide material, so its color is whatever the latest
    /// flash set.
    /// </summary>
    private IEnumerator _flashColor(Color c, float length)
    {
        while (isFlashing)
        {
            yield return null;
        }
        isFlashing = true;
        yield return new WaitForSeconds(0.05f);
        Animator a = GetAnimator();
        a.enabled = false;
        Material prevMat = StageObject.CharacterSprite.material;
        CombatEngineTIO.Instance.OverlayMaterial.color = c;
        StageObject.CharacterSprite.material = CombatEngineTIO.Instance.OverlayMaterial;
        yield return new WaitForSeconds(length);
        a.enabled = true;
        StageObject.CharacterSprite.material = prevMat;
        isFlashing = false;
    }

    /// <summary>
    /// Clears any retired state and pays the sign-on bonus by modifying gold with its negative,
    /// booked as a salary bonus cost. The contract is stored afterwards.
    /// </summary>
    public void AcceptNewContract(CharacterContract contract)
    {
        this.RetiredState = global::RetiredState.NONE;
        GuildManager.Instance.ModifyGold(-contract.SignOnBonus, GuildManager.GoldOriginType.SalaryBonusCosts, false);
        Contract = contract;
    }

    /// <summary>
    /// Gear comes off without being broken, unlike on death. The retire date is stamped with the
    /// current day, and the world UI is refreshed.
    /// </summary>
    public void LeaveGuild(RetiredState state)
    {
        UnequipItems(false);
        this.RetiredState = state;
        RetireDate = WorldInfo.Instance.CurrentDaySinceStartOfTime;
        WorldInfo.Instance.RefreshUiInfo();
    }
}
