/*
 * Rolls a character's starting stats from class config and manages its buff, debuff,
 * damage-modifier and hex-warning lists, plus dungeon entry and exit, morale, rest, relationships
 * and status text. Adding and removing conditions goes through GetHpBarOverlay: list changes that
 * feed the UI, and the UI updates, happen only while this character has a health-bar overlay in
 * the scene. Same-named conditions are merged so that only the copy with more rounds left is kept.
 * Removal always pairs the stats-UI update with Shutdown on the condition. EnterDungeon and
 * ExitDungeon reset heal, skill uses, bleed-out pips and morale at the edges of a run.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class BaseClass
{
    /// <summary>
    /// Sets every combat sub-stat's starting value from the class config entry for ClassName. Each
    /// ranged stat array holds either one fixed value or a [min, max] pair. Every array needs at
    /// least one element, or indexing [0] throws. CRIT_DAMAGE and DMG always start at 100,
    /// regardless of config.
    /// </summary>
    protected void RerollStats() {
        // Get the data
        var classData = DynamicDataManager.Instance.CharacterConfig[this.ClassName];

        this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.CRIT_DAMAGE].SetStartingValue(100);
        this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.DMG].SetStartingValue(100);

        if (classData.Speed.Length == 1) {
            this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.SPD].SetStartingValue(classData.Speed[0]);
        }
        else {
            // With integer bounds, Unity's Random.Range excludes the upper value, so the + 1 makes
            // max reachable: Speed [4, 6] yields 4, 5 or 6.
            this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.SPD].SetStartingValue(UnityEngine.Random.Range(classData.Speed[0], classData.Speed[1] + 1));
        }

        // Enemies always take the first Health value, even when a range is configured; only good
        // guys roll HP.
        if (!IsGoodGuy) {
            this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.HP].SetStartingValue(classData.Health[0]);
        }
        else {
            if (classData.Health.Length == 1) {
                this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.HP].SetStartingValue(classData.Health[0]);
            }
            else {
                this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.HP].SetStartingValue(UnityEngine.Random.Range(classData.Health[0], classData.Health[1] + 1));
            }
        }

        if (classData.Mending.Length == 1) {
            this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.MENDING].SetStartingValue(classData.Mending[0]);
        }
        else {
            this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.MENDING].SetStartingValue(UnityEngine.Random.Range(classData.Mending[0], classData.Mending[1] + 1));
        }

        if (classData.Power.Length == 1) {
            this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.ATK].SetStartingValue(classData.Power[0]);
        }
        else {
            this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.ATK].SetStartingValue(UnityEngine.Random.Range(classData.Power[0], classData.Power[1] + 1));
        }

        if (classData.Defense.Length == 1) {
            this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.DEF].SetStartingValue(classData.Defense[0]);
        }
        else {
            this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.DEF].SetStartingValue(UnityEngine.Random.Range(classData.Defense[0], classData.Defense[1] + 1));
        }

        if (classData.Evasion.Length == 1) {
            this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.EVA].SetStartingValue(classData.Evasion[0]);
        }
        else {
            this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.EVA].SetStartingValue(UnityEngine.Random.Range(classData.Evasion[0], classData.Evasion[1] + 1));
        }

        if (classData.CriticalChance.Length == 1) {
            this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.CRIT_CHANCE].SetStartingValue(classData.CriticalChance[0]);
        }
        else {
            this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.CRIT_CHANCE].SetStartingValue(UnityEngine.Random.Range(classData.CriticalChance[0], classData.CriticalChance[1] + 1));
        }

        if (classData.Accuracy.Length == 1) {
            this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.ACCURACY].SetStartingValue(classData.Accuracy[0]);
        }
        else {
            this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.ACCURACY].SetStartingValue(UnityEngine.Random.Range(classData.Accuracy[0], classData.Accuracy[1] + 1));
        }

        // Default MOVE
        this.mTioStatObjects[(int)CharacterEnums.CharacterSubStats.MOV].SetStartingValue(classData.Move);

        // Sprint
        this.GetSubStat(CharacterEnums.CharacterSubStats.SPRINT).SetStartingValue(2);
        // Morale runs from 0 to 100 (ResetMorale starts it at 50); without a cap it is clamped to 0.
        this.GetSubStat(CharacterEnums.CharacterSubStats.SPIRIT).MaxStat = 100;

    }

    /// <summary>
    /// Only non-good-guy characters get static charge. With no existing "staticCharge" debuff, it
    /// adds one lasting 999 rounds with numCharge charges. Otherwise it adds numCharge to the
    /// existing one, but only when incrementIfReadyExists is true.
    /// </summary>
    public void ApplyStaticCharge(bool incrementIfReadyExists = true, int numCharge = 1) {
        if (!this.IsGoodGuy) {
            var existing = this.CurrentDebuffs.Find(d => d.UniqueNameId == "staticCharge");
            if (existing == null) {
                // apply static
                var debuff = new DebuffStaticCharge(this, null, 999, numCharge);
                this.AddDebuff(debuff);
            }
            else if (incrementIfReadyExists) {
                var debuff = this.CurrentDebuffs.Find(d => d.UniqueNameId == "staticCharge");
                if (debuff != null) {
                    (debuff as DebuffStaticCharge).IncrementCharge(numCharge);
                }
            }
        }
    }

    /// <summary>
    /// Maps a sub-stat to its localized description key; any stat not listed, such as DMG, returns
    /// an empty string.
    /// </summary>
    public string GetAttributeDescriptionText(CharacterEnums.CharacterSubStats stat) {
        switch (stat) {
            case CharacterEnums.CharacterSubStats.ACCURACY:
                return LocalizationManager.GetTranslation("tio_accDescription");
            case CharacterEnums.CharacterSubStats.ATK:
                return LocalizationManager.GetTranslation("tio_pwrDescription");
            case CharacterEnums.CharacterSubStats.MENDING:
                return LocalizationManager.GetTranslation("tio_mendingDescription");
            case CharacterEnums.CharacterSubStats.CRIT_CHANCE:
                return LocalizationManager.GetTranslation("tio_critDescription");
            case CharacterEnums.CharacterSubStats.CRIT_DAMAGE:
                return LocalizationManager.GetTranslation("tio_critDmgDescription");
            case CharacterEnums.CharacterSubStats.DEF:
                return LocalizationManager.GetTranslation("tio_defDescription");
            case CharacterEnums.CharacterSubStats.EVA:
                return LocalizationManager.GetTranslation("tio_evaDescription");
            case CharacterEnums.CharacterSubStats.HP:
                return LocalizationManager.GetTranslation("tio_hpDescription");
            case CharacterEnums.CharacterSubStats.MOV:
                return LocalizationManager.GetTranslation("tio_movDescription");
            case CharacterEnums.CharacterSubStats.PER:
                return LocalizationManager.GetTranslation("tio_perDescription");
            case CharacterEnums.CharacterSubStats.SPD:
                return LocalizationManager.GetTranslation("tio_spdDescription");
            case CharacterEnums.CharacterSubStats.SPIRIT:
                return LocalizationManager.GetTranslation("tio_moraleDescription");
            case CharacterEnums.CharacterSubStats.SPRINT:
                return LocalizationManager.GetTranslation("tio_sprintDescription");
        }

        return "";
    }

    /// <summary>
    /// Base hook that returns value unchanged; subclasses can override it to derive a sub-stat from
    /// another value.
    /// </summary>
    public virtual float GetSubStatValBasedOn(CharacterEnums.CharacterSubStats subStat, float value = 0f) {
        return value;
    }

    public virtual void OnStageObjectSet() {

    }

    /// <summary>
    /// Advances every debuff by numRounds and drops those whose CurrentRound reaches RoundsToLast.
    /// Example: RoundsToLast 3, CurrentRound 1, numRounds 2 gives 3 &gt;= 3, so it is removed. The
    /// debuff leaves the list before Shutdown runs, and i-- re-reads the slot the next item shifted
    /// into.
    /// </summary>
    public void ReduceDebuffDuration(int numRounds) {
        for (int i = 0; i < this.mDebuffs.Count; i++) {
            this.mDebuffs[i].CurrentRound += numRounds;
            if (this.mDebuffs[i].CurrentRound >= this.mDebuffs[i].RoundsToLast) {
                DebuffBase debuff = this.mDebuffs[i];
                this.mDebuffs.Remove(debuff);
                debuff.Shutdown();
                i--;
            }
        }
    }

    /// <summary>
    /// Cleanses cleansable debuffs and/or buffs and returns how many debuffs were present
    /// beforehand, counting ones that could not be cleansed. Any exception is logged, and the count
    /// read so far is still returned.
    /// </summary>
    public int ClearConditions(bool buffs = true, bool debuffs = true, bool showCleanseEffect = false, int tempImmunity = 0) {
        // For good guys only, grants temporary immunity to each current debuff type for
        // tempImmunity. FLANKED, DOWNED, NONE, STAGGERED, WET and the "sunderedArmor" debuff are
        // skipped.
        if (IsGoodGuy && tempImmunity > 0) {
            foreach (var d in mDebuffs) {
                if (d != null && d.Type != ResistType.FLANKED && d.Type != ResistType.DOWNED && d.UniqueNameId != "sunderedArmor" && d.Type != ResistType.NONE && d.Type != ResistType.STAGGERED && d.Type != ResistType.WET) {
                    AddTempImmunity(d.Type, tempImmunity);
                }
            }
        }
        int debuffCount = 0;
        try {
            debuffCount = this.mDebuffs.Count;

            if (showCleanseEffect) {
                GameObject cleanseEffect = GameObject.Instantiate<GameObject>(Loader.Instance.LoadAsset("Prefabs/UI/Combat/CleanseEffect.prefab"), Vector3.zero, Quaternion.identity);
                cleanseEffect.transform.position = this.StageObject.GetCenterOfCharacterWorldPos();
            }
            // The UI pass uses foreach over the lists before anything is removed, since removing
            // during a foreach would throw. Each cleansed debuff also generates spirit through
            // CONDITION_REMOVED. This pass runs only when an overlay exists.
            if (this.GetHpBarOverlay() != null) {
                if (debuffs) {
                    foreach (DebuffBase debuff in this.mDebuffs) {
                        if (debuff.Type != ResistType.FLANKED && debuff.Type != ResistType.DOWNED && debuff.CanBeCleansed) {
                            CombatEngineTIO.Instance.GetPlayerStatsUI(this)?.RemoveBuffDebuff(debuff);
                            CombatEngineTIO.Instance.GenerateSpirit(this, SpiritChangeAction.CONDITION_REMOVED);
                        }
                    }
                }
                if (buffs) {
                    foreach (BuffBase buff in this.mBuffs) {
                        if (buff.CanBeCleansed) {
                            CombatEngineTIO.Instance.GetPlayerStatsUI(this)?.RemoveBuffDebuff(buff);
                        }
                    }
                }
            }
            if (debuffs) {
                for (int i = 0; i < this.mDebuffs.Count; i++) {
                    // Whenever the debuff has left the list, whether RemoveDebuff or its own Shutdown
                    // took it out, the list shrank, so the index steps back.
                    // If removal fails, the loop moves on so it cannot spin forever.
                    if (this.mDebuffs[i].Type != ResistType.FLANKED && this.mDebuffs[i].Type != ResistType.DOWNED && this.mDebuffs[i].CanBeCleansed) {
                        // Holding the reference lets the code check membership after RemoveDebuff,
                        // which may have shut the debuff down without removing it itself.
                        DebuffBase cleansed = this.mDebuffs[i];
                        this.RemoveDebuff(cleansed);
                        if (!this.mDebuffs.Contains(cleansed)) {
                            i--;
                        }
                    }
                }
            }
            if (buffs) {
                for (int j = 0; j < this.mBuffs.Count; j++) {
                    // RemoveBuff returns true only when it removed the buff itself, and only then
                    // does the index step back.
                    if (this.mBuffs[j].CanBeCleansed && this.RemoveBuff(this.mBuffs[j])) {
                        j--;
                    }
                }
            }
        }
        catch (Exception e) {
            Debug.LogError("Something went wrong with clearcondition : " + e.Message);
        }
        return debuffCount;
    }

    /// <summary>
    /// The booster always joins mDamageBoosters; the stats UI shows it only when this character has
    /// a health-bar overlay.
    /// </summary>
    public void AddDamageBooster(DamageBooster dmg) {
        this.mDamageBoosters.Add(dmg);
        if (this.GetHpBarOverlay() != null) {
            CombatEngineTIO.Instance.GetPlayerStatsUI(this)?.AddBuff(dmg);
        }
    }

    public void AddDamageMod(OnDamageMod dmgMod) {
        this.mOnDamageMods.Add(dmgMod);
    }

    /// <summary>
    /// Removes only the first entry that is the same instance as dmgMod, clearing it from the UI
    /// and shutting it down; the break ends the loop right after removal.
    /// </summary>
    public void RemoveOnDamageMod(OnDamageMod dmgMod) {
        for (int i = 0; i < this.mOnDamageMods.Count; i++) {
            if (this.mOnDamageMods[i] == dmgMod) {
                CombatEngineTIO.Instance.GetPlayerStatsUI(this)?.RemoveBuffDebuff(this.mOnDamageMods[i]);
                this.mOnDamageMods[i].Shutdown();
                this.mOnDamageMods.RemoveAt(i--);
                break;
            }
        }
    }

    /// <summary>
    /// Restarts every debuff's full duration by zeroing CurrentRound; RoundsToLast is left
    /// unchanged.
    /// </summary>
    public void RefreshDebuffs() {
        for (int i = 0; i < this.CurrentDebuffs.Count; i++) {
            if (this.CurrentDebuffs[i] != null) {
                this.CurrentDebuffs[i].CurrentRound = 0;
            }
        }
    }

    /// <summary>
    /// Scans all objects tagged "HPOverlay" and returns the one whose character has this UNIQUE_ID,
    /// or null when none matches. This runs a scene search on every call, and most add/remove
    /// methods here use the null result to skip list and UI updates.
    /// </summary>
    public PlayerHealthbarOverlay GetHpBarOverlay() {
        GameObject[] overlays = GameObject.FindGameObjectsWithTag("HPOverlay");
        for (int i = 0; i < overlays.Length; i++) {
            if (overlays[i].GetComponent<PlayerHealthbarOverlay>().GetCharacter().UNIQUE_ID.Value == this.UNIQUE_ID.Value) {
                return overlays[i].GetComponent<PlayerHealthbarOverlay>();
            }
        }
        return null;
    }


    /// <summary>
    /// Removes every removable debuff of the given type and returns how many were taken out.
    /// Shutdown is deferred to a second loop so its side effects cannot touch mDebuffs while the
    /// first loop walks it by index.
    /// </summary>
    public int RemoveDebuffByType(ResistType type) {
        int rmc = 0;
        List<DebuffBase> rmv = new List<DebuffBase>();
        for (int i = 0; i < this.mDebuffs.Count; i++) {
            DebuffBase debuffBase = this.mDebuffs[i];
            if (debuffBase.Type == type && debuffBase.CanBeRemoved) {
                rmv.Add(debuffBase);
                CombatEngineTIO.Instance.GetPlayerStatsUI(this)?.RemoveBuffDebuff(debuffBase);
                this.mDebuffs.Remove(debuffBase);
                i--;
                rmc++;
            }
        }
        for (int i = 0; i < rmv.Count; i++) {
            rmv[i].Shutdown();
        }
        CombatEngineTIO.Instance.UpdatePlayerStatsUI(this);
        return rmc;
    }

    /// <summary>
    /// The parameter is typed BuffBase, but only an instance that is also a DebuffBase and is in
    /// mDebuffs is acted on. Shutdown runs first. If Shutdown already took the debuff out of the
    /// list, this returns false; true means this method did the removal. Exceptions are logged, and
    /// the result so far is returned.
    /// </summary>
    public bool RemoveDebuff(BuffBase buff) {
        bool removed = false;
        try {
            if (buff != null) {
                for (int i = 0; i < this.mDebuffs.Count; i++) {
                    if (this.mDebuffs[i] == buff && buff as DebuffBase != null) {
                        DebuffBase debuffBase = buff as DebuffBase;
                        CombatEngineTIO.Instance?.GetPlayerStatsUI(this)?.RemoveBuffDebuff(buff);
                        debuffBase.Shutdown();
                        if (!this.mDebuffs.Contains(debuffBase)) {
                            break;
                        }
                        this.mDebuffs.Remove(debuffBase);
                        removed = true;
                        break;
                    }
                }
            }
            CombatEngineTIO.Instance.UpdatePlayerStatsUI(this);
        }
        catch (Exception e) {
            Debug.LogError("ran into an issue removing a debuff - " + e.Message);
        }
        return removed;
    }

    /// <summary>
    /// Removes the first buff whose UniqueNameId equals id; nothing happens when none matches.
    /// </summary>
    public void RemoveBuff(string id) {
        BuffBase buffBase = this.mBuffs.Find(d => d.UniqueNameId == id);
        if (buffBase != null) {
            this.RemoveBuff(buffBase);
        }
    }

    /// <summary>
    /// Works the same way as RemoveDebuff: UI removal, then Shutdown, then list removal only if
    /// Shutdown left the buff in place. It returns true only in that last case, and the stats UI is
    /// refreshed either way.
    /// </summary>
    public bool RemoveBuff(BuffBase buff) {
        bool removed = false;
        for (int i = 0; i < this.mBuffs.Count; i++) {
            if (i < this.mBuffs.Count && this.mBuffs[i] == buff) {
                CombatEngineTIO.Instance?.GetPlayerStatsUI(this)?.RemoveBuffDebuff(buff);
                buff?.Shutdown();
                if (!this.mBuffs.Contains(buff)) {
                    break;
                }
                this.mBuffs.Remove(buff);
                removed = true;
                break;
            }
        }
        CombatEngineTIO.Instance.UpdatePlayerStatsUI(this);
        return removed;
    }

    /// <summary>
    /// Removes every buff of the given type, shutting each down; i-- keeps the index on the item
    /// that slid into the freed slot.
    /// </summary>
    public void RemoveBuffByType(ResistType type) {
        for (int i = 0; i < this.mBuffs.Count; i++) {
            BuffBase buffBase = this.mBuffs[i];
            if (buffBase.Type == type) {
                CombatEngineTIO.Instance.GetPlayerStatsUI(this)?.RemoveBuffDebuff(buffBase);
                buffBase?.Shutdown();
                this.mBuffs.Remove(buffBase);
                i--;
            }
        }
        CombatEngineTIO.Instance.UpdatePlayerStatsUI(this);
    }
    public bool HasBuff(string id) {
        for (int i = 0; i < this.mBuffs.Count; i++) {
            if (this.mBuffs[i].UniqueNameId == id) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns FullShieldValue of the first OVERSHIELD buff, or 0 when there is none.
    /// </summary>
    public float GetDamageShieldMaxAmount() {
        for (int i = 0; i < this.mBuffs.Count; i++) {
            if (this.mBuffs[i].Type == ResistType.OVERSHIELD) {
                return (this.mBuffs[i] as BuffOvershield).FullShieldValue;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the current TempHp left on the first OVERSHIELD buff, or 0 without one.
    /// </summary>
    public float GetDamageShieldAmount() {
        for (int i = 0; i < this.mBuffs.Count; i++) {
            if (this.mBuffs[i].Type == ResistType.OVERSHIELD) {
                return (this.mBuffs[i] as BuffOvershield).TempHp;
            }
        }
        return 0;
    }

    /// <summary>
    /// Formats the current shield amount as the shield icon followed by the number in blue text.
    /// </summary>
    public string GetDamageShieldAmountWithIcon() {
        return Utility.DmgShieldIcon + Utility.MakeTextBlue(GetDamageShieldAmount().ToString());
    }

    public bool HasBuff(ResistType type) {
        for (int i = 0; i < this.mBuffs.Count; i++) {
            if (this.mBuffs[i].Type == type) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Null entries in mDebuffs are skipped here and in the name-based overload below.
    /// </summary>
    public bool HasDebuff(ResistType type) {
        for (int i = 0; i < this.mDebuffs.Count; i++) {
            if (this.mDebuffs[i] != null && this.mDebuffs[i].Type == type) {
                return true;
            }
        }
        return false;
    }

    public bool HasDebuff(string t) {
        for (int i = 0; i < this.mDebuffs.Count; i++) {
            if (this.mDebuffs[i] != null && this.mDebuffs[i].UniqueNameId == t) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Resistance is allowed only for good guys, so ResistAllDebuffsLock never blocks debuffs added
    /// this way to enemies.
    /// </summary>
    public void AddDebuff(DebuffBase debuff) {
        AddDebuff(debuff, this.IsGoodGuy);
    }

    /// <summary>
    /// Runs a fixed chain of rejection checks. Each rejected debuff is shut down and never enters
    /// the list. Order matters: immunity is checked first, so even DOWNED can be blocked by
    /// immunity although it can never be resisted.
    /// </summary>
    public virtual void AddDebuff(DebuffBase debuff, bool canResist) {
        if (debuff == null) {
            Debug.LogWarning("Tried adding a debuff that was null so ignoring it.");
            return;
        }
        if (AreWeImmune(debuff.Type)) {
            AddStatusText("<sprite name=\"" + debuff.ResourceIcon + "\"> Immune");
            debuff.Shutdown();
            return;
        }
        // LingeringEffects adds one round to good guys' debuffs. Durations of 50 or more, such as
        // 999-round markers, are left as they are: a 2-round debuff becomes 3, while a 999-round
        // one stays 999.
        if (IsGoodGuy && PartyManager.Instance.HasDungeonMod(DungeonModsEnum.LingeringEffects) && debuff.RoundsToLast < 50) {
            debuff.SetRoundsToLast(debuff.RoundsToLast + 1);
        }
        if (debuff.Type == ResistType.DOWNED) {// never resist knock down
            canResist = false;
        }
        if (debuff.Type == ResistType.GRIEVOUSWOUNDS && IsKnockedDown) {// can't be instakilled if you're downed.
            debuff.Shutdown();
            return;
        }
        // && binds tighter than ||, so this reads: frozen, OR (IronWill AND charm/taunt/fear), OR
        // dead. A frozen or dead character rejects every debuff; IronWill rejects only the three
        // listed types.
        if (this.HasDebuff(ResistType.FREEZE) || this.HasTrait(CharacterTrait.IronWill) && (debuff.Type == ResistType.CHARM || debuff.Type == ResistType.TAUNT || debuff.Type == ResistType.FEAR) || !IsAlive) {
            debuff.Shutdown();
            return;
        }
        if (canResist && ResistAllDebuffsLock > 0) {
            AddStatusText("<sprite name=\"" + debuff.ResourceIcon + "\"> resisted");
            debuff.Shutdown();
            return;
        }
        // Initial effects run before the same-name merge below.
        debuff.DoInitialEffects();
        for (int i = 0; i < this.mDebuffs.Count; i++) {
            DebuffBase lowerVerOfNew = this.mDebuffs[i];
            // Same-name debuffs are merged. A repeat RESTRAIN is simply rejected. For other types,
            // the new debuff takes over from the old through Replace, and the old one leaves the
            // list.
            if (lowerVerOfNew.Name == debuff.Name) {
                if (debuff.Type == ResistType.RESTRAIN) {
                    debuff.Shutdown();
                    return;
                }
                else {
                    debuff.Replace(lowerVerOfNew);
                    this.mDebuffs.Remove(lowerVerOfNew);
                }
                // The copy with more rounds remaining is kept and the other is shut down. Example:
                // old 3/2 has 1 left and new 2/0 has 2 left, so the new one is kept. On a tie the
                // old copy is kept and re-added as debuff.
                if (lowerVerOfNew.RoundsToLast - lowerVerOfNew.CurrentRound < debuff.RoundsToLast - debuff.CurrentRound) {
                    lowerVerOfNew.Shutdown();
                    break;
                }
                else {
                    debuff.Shutdown();
                    debuff = lowerVerOfNew;
                    break;
                }
            }
        }
        // The debuff is stored, shown and recorded in mAllDebuffsThisCombat only when a health-bar
        // overlay for this character is found.
        if (this.GetHpBarOverlay() != null) {
            CombatEngineTIO.Instance.GetPlayerStatsUI(this)?.AddDebuff(debuff);
            this.mDebuffs.Add(debuff);
            this.mAllDebuffsThisCombat.Add(debuff.Type);
            debuff.AddStatusText();
        }
    }
    /// <summary>
    /// A debuff passed here is only logged; execution continues.
    /// </summary>
    public void AddBuff(BuffBase buff) {
        if (buff != null && buff as DebuffBase != null) {
            Debug.LogError("Tried to add a debuff as a buff! - " + buff.UniqueNameId);
        }

        // While GRIEVOUSWOUNDS is active, every incoming buff is shut down and dropped.
        if (HasDebuff(ResistType.GRIEVOUSWOUNDS)) {
            buff.Shutdown();
            return;
        }

        for (int i = 0; i < this.mBuffs.Count; i++) {
            BuffBase newBuffInList = this.mBuffs[i];
            if (newBuffInList.Name == buff.Name) {

                buff.Replace(newBuffInList);

                this.mBuffs.Remove(newBuffInList);

                // For overshields, the new shield inherits the longer duration. If its Value is
                // higher, the old shield's duration is set to 0, so the comparison below always
                // keeps the new one. Example: old 30 for 3 rounds, new 50 for 2 rounds gives the
                // new shield at 50 for 3 rounds.
                if (buff.Type == ResistType.OVERSHIELD) {
                    if (newBuffInList.RoundsToLast > buff.RoundsToLast) {
                        buff.SetRoundsToLast(newBuffInList.RoundsToLast);
                    }
                    if (buff.Value > newBuffInList.Value) {
                        newBuffInList.SetRoundsToLast(0);
                    }
                }

                // Keeps whichever copy has more rounds left, and the old copy on a tie. The merged
                // result is added only when an overlay exists.
                if (newBuffInList.RoundsToLast - newBuffInList.CurrentRound < buff.RoundsToLast - buff.CurrentRound) {
                    newBuffInList?.Shutdown();
                    break;
                }
                else {
                    buff.Shutdown();
                    buff = newBuffInList;
                    break;
                }
            }
        }
        if (this.GetHpBarOverlay() != null) {
            this.mBuffs.Add(buff);
            CombatEngineTIO.Instance.GetPlayerStatsUI(this)?.AddBuff(buff);
            buff.AddStatusText();
        }
    }

    /// <summary>
    /// Spawns the warning graphic as a child of the hex at its local origin and tracks it so it can
    /// be destroyed later.
    /// </summary>
    public HexTileAttackWarning AddHexAttackWarning(MyHexagon hex) {
        HexTileAttackWarning hexTileAttackWarning = new HexTileAttackWarning();
        hexTileAttackWarning.Hex = hex;
        hexTileAttackWarning.Animation = GameObject.Instantiate(GlobalPrefabs.Instance.HexWarningGraphic, hex.transform, false);
        hexTileAttackWarning.Animation.transform.localPosition = Vector3.zero;
        this.HexTileAttackWarnings.Add(hexTileAttackWarning);
        return hexTileAttackWarning;
    }

    /// <summary>
    /// Destroys and removes every warning on that hex, not just the first; i-- compensates for
    /// RemoveAt shifting the list.
    /// </summary>
    public void RemoveHexAttackWarning(MyHexagon hex) {
        for (int i = 0; i < this.HexTileAttackWarnings.Count; i++) {
            if (this.HexTileAttackWarnings[i].Hex == hex) {
                GameObject.Destroy(this.HexTileAttackWarnings[i].Animation);
                this.HexTileAttackWarnings.RemoveAt(i--);
            }
        }
    }

    /// <summary>
    /// Destroys each live warning graphic, then swaps in a new empty list instead of removing
    /// entries one by one.
    /// </summary>
    public virtual void RemoveAllHexAttackWarnings() {
        for (int i = 0; i < this.HexTileAttackWarnings.Count; i++) {
            if (this.HexTileAttackWarnings[i] != null && this.HexTileAttackWarnings[i].Animation != null) {
                GameObject.Destroy(this.HexTileAttackWarnings[i].Animation);
            }
        }
        this.HexTileAttackWarnings = new List<HexTileAttackWarning>();
    }

    /// <summary>
    /// Frozen, charmed or sleeping characters count as targets the AI should ignore.
    /// </summary>
    public virtual bool ShouldAiIgnoreThisTarget() {
        bool isFreeze = this.HasDebuff(ResistType.FREEZE);
        bool isCharmed = this.HasDebuff(ResistType.CHARM);
        bool isSleeping = this.HasDebuff(ResistType.SLEEP);
        return isFreeze || isCharmed || isSleeping;
    }

    /// <summary>
    /// 50 minus the days since the most recent mission date. Example: last mission on day 100 and
    /// today day 120 gives 30. It turns zero or negative once 50 days have passed, and is 0 when
    /// the character has never gone on a mission.
    /// </summary>
    public int DaysUntilRested {
        get {
            if (this.DatesUsedOnMissions.Count > 0) {
                return 50 - (WorldInfo.Instance.CurrentDaySinceStartOfTime - this.DatesUsedOnMissions[this.DatesUsedOnMissions.Count - 1]);
            }
            return 0;
        }
    }

    /// <summary>
    /// With a non-default world state, or when forced, this recomputes rested status (no injuries
    /// and DaysUntilRested below 1) and caches it in IsInRestedState. Otherwise it returns the
    /// cached value unchanged.
    /// </summary>
    public bool AreWeRested(bool forceTheCheck = false) {
        if (GameSceneManager.Instance.CurrentWorldState != default(WorldState) || forceTheCheck) {
            if (this.GetInjuries().Count == 0 && this.DaysUntilRested < 1) {
                this.IsInRestedState = true;
                return true;
            }
            this.IsInRestedState = false;
            return false;
        }
        else {
            return this.IsInRestedState;
        }
    }

    public string GetFatiguedDebuffText() {
        return "-25% XP\n-10% Power\n-10 Morale";
    }

    /// <summary>
    /// Only skills that are PlayerSkill instances have their upgrade-data uses reset; other skills
    /// are untouched.
    /// </summary>
    public void ResetAllAbilityUses() {
        foreach (BaseSkill baseSkill in this.mSkills) {
            if (baseSkill as PlayerSkill != null) {
                (baseSkill as PlayerSkill).UpgradeData.ResetUses();
            }
        }
    }

    /// <summary>
    /// Prepares a character for a run. Mission counts rise with each other living party member,
    /// taken from a copied list; the character is fully healed and skill uses are reset. The order
    /// is significant: AreWeRested is forced before today's date is appended, because with today
    /// recorded DaysUntilRested would read 50 and the character could never count as rested.
    /// </summary>
    public void EnterDungeon() {
        List<BaseClass> party = new List<BaseClass>(PartyManager.Instance.GetCurrentAliveParty());
        foreach (BaseClass member in party) {
            if (member != this) {
                // GetRelationShip hands back an unstored placeholder for unknown ids, so this
                // increment only persists for members already in mRelationships.
                this.GetRelationShip(member.uniqueId).NumMissionsTogether++;
            }
        }
        // 99999 is passed as a heal amount far above any HP total, acting as a full heal.
        this.ModifyHP(99999, false);
        this.ResetAllAbilityUses();
        // Bandaged status is cleared only for uninjured characters; injured ones keep whatever
        // IsBandaged already was.
        if (this.mInjuries.Count == 0) {
            this.IsBandaged = false;
        }
        this.CurrentBleedOutPips = this.TotalBleedOutPips;
        // MortalReminder overrides the full bleed-out pip count with a flat 2.
        if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.MortalReminder)) {
            this.CurrentBleedOutPips = 2;
        }
        this.LastDungeonStats = new LastDungeonStats(this);
        this.IsInRestedState = this.AreWeRested(true);
        this.DatesUsedOnMissions.Add(WorldInfo.Instance.CurrentDaySinceStartOfTime);
        this.ResetMorale(true);
        CombatEngineTIO.Instance.GetPlayerStatsUI(this)?.UpdateBleedOutPips();
        CombatEngineTIO.Instance.UpdatePlayerStatsUI(this);
    }

    /// <summary>
    /// Rebuilds morale from a base of 50. A Theologian gains the job's StatBonus; otherwise, any
    /// Theologian in the party grants the job's Value. These bonuses apply only when
    /// useJobsInCalculation is true. Traits then add or subtract 15 each, and fatigue subtracts 10.
    /// Example: Headstrong and fatigued with no Theologian gives 50 + 15 - 10 = 55.
    /// </summary>
    public void ResetMorale(bool useJobsInCalculation = true) {
        this.GetSubStat(CharacterEnums.CharacterSubStats.SPIRIT).BaseValue = 50;
        if (useJobsInCalculation) {
            if (this.Job == CharacterJobEnum.Theologian) {
                this.GetSubStat(CharacterEnums.CharacterSubStats.SPIRIT).BaseValue += DynamicDataManager.Instance.CharacterJobs[CharacterJobEnum.Theologian].StatBonus;
            }
            else if (PartyManager.Instance.HasJob(CharacterJobEnum.Theologian)) {
                this.GetSubStat(CharacterEnums.CharacterSubStats.SPIRIT).BaseValue += DynamicDataManager.Instance.CharacterJobs[CharacterJobEnum.Theologian].Value;
            }
        }
        if (this.HasTrait(CharacterTrait.Overconfidence)) {
            this.GetSubStat(CharacterEnums.CharacterSubStats.SPIRIT).BaseValue += 15f;
        }
        if (this.HasTrait(CharacterTrait.Faithless)) {
            this.GetSubStat(CharacterEnums.CharacterSubStats.SPIRIT).BaseValue -= 15f;
        }
        if (this.HasTrait(CharacterTrait.Headstrong)) {
            this.GetSubStat(CharacterEnums.CharacterSubStats.SPIRIT).BaseValue += 15f;
        }
        if (this.FatigueDays > 0) {
            this.GetSubStat(CharacterEnums.CharacterSubStats.SPIRIT).BaseValue -= 10f;
        }
    }

    /// <summary>
    /// Marks the character bandaged and turns difficulty easing off for everyone. Only living
    /// characters get pips restored, skill uses reset, a full heal and a morale reset that ignores
    /// jobs.
    /// </summary>
    public void ExitDungeon() {
        this.IsBandaged = true;
        SystemsManager.Instance.DifficultyOptions.IsEasingEnabled = false;

        if (IsAlive) {
            this.CurrentBleedOutPips = this.TotalBleedOutPips;
            foreach (BaseSkill baseSkill in this.mSkills) {
                if (baseSkill as PlayerSkill != null) {
                    (baseSkill as PlayerSkill).UpgradeData.ResetUses();
                }
            }
            // Fully Heal
            this.ModifyHP(99999, false);
            // Reset stress buffs/debuffs
            this.ResetMorale(false);
        }
    }

    /// <summary>
    /// Keeps only traits whose enum appears in the static CharacterTraitObject.PersonalityTraits
    /// collection, in mTraits order.
    /// </summary>
    public List<CharacterTrait> GetPersonalityTraits() {
        List<CharacterTrait> traits = new List<CharacterTrait>();
        foreach (CharacterTraitObject cto in this.mTraits) {
            if (CharacterTraitObject.PersonalityTraits.Contains(cto.TraitEnum)) {
                traits.Add(cto.TraitEnum);
            }
        }
        return traits;
    }

    /// <summary>
    /// Returns a new list, so callers can add or remove entries without changing mTraits itself.
    /// </summary>
    public List<CharacterTraitObject> GetTraits() {
        return new List<CharacterTraitObject>(this.mTraits);
    }
    /// <summary>
    /// Creates a relationship keyed by the other character's UNIQUE_ID; an existing one is kept as
    /// is.
    /// </summary>
    public void AddRelationship(BaseClass b) {
        if (!this.mRelationships.ContainsKey(b.UNIQUE_ID)) {
            PlayerRelationship relationship = new PlayerRelationship(this, b);
            mRelationships[b.UNIQUE_ID] = relationship;
        }
    }
    /// <summary>
    /// Never returns null. An unknown id yields a new self-referencing relationship with value 0.
    /// That object is not stored in mRelationships, so changes made to it do not persist there.
    /// </summary>
    public PlayerRelationship GetRelationShip(ShortGuid id) {
        PlayerRelationship playerRelationship = null;
        this.mRelationships.TryGetValue(id, out playerRelationship);
        if (playerRelationship == null) {
            return new PlayerRelationship(this, this, 0);
        }
        return playerRelationship;
    }
    /// <summary>
    /// Because GetRelationShip never returns null, ChangeRelationship always runs, on the
    /// placeholder when the id is unknown.
    /// </summary>
    public void AlterRelationship(ShortGuid id, RelationshipAlteringEvent relationshipEvent) {
        PlayerRelationship playerRelationship = this.GetRelationShip(id);
        if (playerRelationship != null) {
            playerRelationship.ChangeRelationship(relationshipEvent);
        }
    }

    public virtual void DoBlockAnimation() {
        this.SetTriggerAnim("BlockAttack");
    }

    public virtual void OnSuccessfulBlockOrDodge(BaseClass bc) {

    }

    /// <summary>
    /// Registers an end-of-turn listener. A fresh delegate for the same instance method compares
    /// equal in C#, which is why the callback can unregister itself with a new delegate.
    /// </summary>
    public void DoCounterAttack(BaseClass character) {
        EventManager.Instance.AddEndOfTurnCombatListener(new EventManager.EndOfCombatTurn(this.CounterOnEndOfTurnCallback));
    }

    void CounterOnEndOfTurnCallback(BaseClass bc) {
        UnityEngine.Debug.LogError("If we add back in a counter attack we'll need to fix this!");
        EventManager.Instance.RemoveEndOfTurnCombatListener(new EventManager.EndOfCombatTurn(this.CounterOnEndOfTurnCallback));
    }

    public void AddStatusText(string text) {
        AddStatusText(text, StatusEffectType.NORMAL, ResistType.NONE);
    }

    /// <summary>
    /// The coroutine is started through SystemsManager's StartChildCoroutine.
    /// </summary>
    public void AddStatusText(string text, StatusEffectType type, ResistType resistType = ResistType.NONE, string data = "") {
        SystemsManager.Instance.StartChildCoroutine(this._addStatusText(text, type, resistType, data));
    }

    /// <summary>
    /// Empty text is skipped unless the type is CRIT. After the short delay, the text goes to the
    /// first overlay whose character matches this UNIQUE_ID; with no match, nothing is shown.
    /// </summary>
    IEnumerator _addStatusText(string text, StatusEffectType type, ResistType resistType, string data) {
        if (text != "" || type == StatusEffectType.CRIT) {
            yield return new WaitForSeconds(.05f);// small delay so that statuses show up in the order they were added
            GameObject[] go = GameObject.FindGameObjectsWithTag("HPOverlay");
            for (int i = 0; i < go.Length; i++) {
                if (go[i].GetComponent<PlayerHealthbarOverlay>().GetCharacter().UNIQUE_ID.Value == this.UNIQUE_ID.Value) {
                    go[i].GetComponent<PlayerHealthbarOverlay>().AddStatusText(text, type, resistType, data);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Under HighWinds, ranged estimates (range above 1) are scaled by the mod's Value. Example: a
    /// value of 0.8 turns 100 into 80, while melee range 1 is unchanged.
    /// </summary>
    public virtual float AugmentDamageEstimationBasedOnRange(BaseSkill skill, float dmg, int range) {
        if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.HighWinds) && range > 1) {
            dmg *= PartyManager.Instance.GetDungeonMod(DungeonModsEnum.HighWinds).Value;
        }
        return dmg;
    }

    /// <summary>
    /// Pushes the preview amount to the matching overlay, then flags the stats UI. Its second
    /// argument is true only when dmgAmount is positive, so the default 0 presumably clears the
    /// damage indication.
    /// </summary>
    public void UpdateDamagePreview(float dmgAmount = 0f) {
        GameObject[] go = GameObject.FindGameObjectsWithTag("HPOverlay");
        for (int i = 0; i < go.Length; i++) {
            if (go[i].GetComponent<PlayerHealthbarOverlay>().GetCharacter().UNIQUE_ID.Value == this.UNIQUE_ID.Value) {
                go[i].GetComponent<PlayerHealthbarOverlay>().UpdateDamagePreviews(dmgAmount);
                break;
            }
        }
        CombatEngineTIO.Instance.GetPlayerStatsUI(this)?.SetDamagePreview(true, dmgAmount > 0);
    }

    /// <summary>
    /// Uses the BOTH damage source and allows later focuses to replace this one.
    /// </summary>
    public void SetDamageFocusCharacter(BaseClass character, int totalRounds) {
        this.SetDamageFocusCharacter(character, totalRounds, SourceOfDamage.BOTH, true);
    }

    /// <summary>
    /// Only the first existing focus with the same type is examined. If it is locked against
    /// overriding, the new focus is not added. Otherwise that entry is removed and the new focus
    /// takes its place at the end of the list.
    /// </summary>
    public void SetDamageFocusCharacter(BaseClass character, int totalRounds, SourceOfDamage type, bool canOverrideFocusCharacter) {
        bool canAdd = true;
        for (int i = 0; i < this.mDamageFocuses.Count; i++) {
            if (this.mDamageFocuses[i].Type == type) {
                if (!this.mDamageFocuses[i].CanOverrideFocusCharacter) {
                    canAdd = false;
                    break;
                }
                else {
                    this.mDamageFocuses.RemoveAt(i--);
                    break;
                }
            }
        }
        if (canAdd) {
            DamageFocus damageFocus = new DamageFocus();
            damageFocus.Character = character;
            damageFocus.TotalRounds = totalRounds;
            damageFocus.CanOverrideFocusCharacter = canOverrideFocusCharacter;
            damageFocus.Type = type;
            this.mDamageFocuses.Add(damageFocus);
        }
        else {
            Debug.Log("We tried to override a damage focus character but were told not too. This is ok for situations like using the Conduit ability");
        }
    }

    /// <summary>
    /// Matches by UNIQUE_ID value across every focus, regardless of source type.
    /// </summary>
    public bool GetIsDamageFocuseOfCharacter(BaseClass character) {
        foreach (DamageFocus damageFocus in this.mDamageFocuses) {
            if (damageFocus.Character.UNIQUE_ID.Value == character.UNIQUE_ID.Value) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// HP's maximum is recalculated on every call before it is read; other stats return their
    /// stored MaxStat.
    /// </summary>
    public float GetMaxSubStat(CharacterEnums.CharacterSubStats stat) {
        if (stat == CharacterEnums.CharacterSubStats.HP) {
            this.RecalculateMaxHP();
            return this.mTioStatObjects[(int)stat].GetMaxHP();
        }
        return this.mTioStatObjects[(int)stat].MaxStat;
    }

    /// <summary>
    /// Returns the computed CalculatedValue rather than the base value; stats are indexed by the
    /// sub-stat enum's integer value.
    /// </summary>
    public float GetCurrentSubStat(CharacterEnums.CharacterSubStats stat) {
        return this.mTioStatObjects[(int)stat].CalculatedValue;
    }

    public float GetCurrentDef() {
        return GetCurrentSubStat(CharacterEnums.CharacterSubStats.DEF);
    }
}
