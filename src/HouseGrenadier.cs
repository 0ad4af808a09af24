/*
 * Defines a ranged enemy that throws fire or stun grenades along an animated arc. Both skill
 * callbacks start the same _throwGrenade coroutine. It picks the landing cell and flies the
 * grenade prefab while rotateGrenade spins it, then damages and ignites an occupied cell or leaves
 * a stun tile on an empty one. The rotateBomb field is the only link between the two coroutines.
 * ConsiderTargetViabilityFromCell repeats the Subdue landing-cell search, so the AI picks targets
 * where a stun tile would touch opponents.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HouseGrenadier : ShieldWallSoldier {
    public override string VariantOfSameTypeName => nameof(HouseGrenadier);

    public override FModEvents BasicWeaponSfx => FModEvents.Count;

    /// <summary>
    /// Shared with rotateGrenade: while true the grenade keeps spinning, and _throwGrenade clears
    /// it when the flight ends.
    /// </summary>
    private bool rotateBomb = true;

    protected override bool CanShowViolentDeath => false;

    public override bool CanDoAttackOfOpportunity => false;

    public HouseGrenadier() {
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        CanBleed = true;
        MainDamageType = ResistType.FIRE;

        var fireGrenade = new SimpleSkillWithCallback("FireGrenade", this);
        fireGrenade.InitWeaponAttack(ResistType.FIRE, "Fire Grenade", "", 0, FModEvents.HouseGrenadierFireGrenadeThrow, "", 4, "Attack0", OnGrenade, SkillTypeClassification.RANGE_DMG);
        mSkills.Add(fireGrenade);

        var subdueGrendae = new SimpleSkillWithCallback("Subdue", this);
        subdueGrendae.InitWeaponAttack(ResistType.STUN, "Subdue", "", 0, FModEvents.HouseGrenadierFireGrenadeThrow, "", 3, "Attack1", OnSubdue, SkillTypeClassification.RANGE_DMG);
        // Subdue can't target cells nearer than two, can't crit, and waits three rounds between
        // uses.
        subdueGrendae.MinRange = 2;
        subdueGrendae.CanWeCrit = false;
        subdueGrendae.CooldownRounds = 3;
        subdueGrendae.PanToTargetOnUse = false;
        subdueGrendae.ShowTargettingOnCell = false;
        mSkills.Add(subdueGrendae);




        ClassName = VariantOfSameTypeName;
        ClassDescription = "<elementdark></elementdark>Warrior";
        PreferredCol = CombatPositionCol.FRONT;
        BlockDodgeSoundEffect = FModEvents.DodgeSound;
        DeathCry = FModEvents.Count;
    }

    public void OnGrenade(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
        SystemsManager.Instance.StartChildCoroutine(_throwGrenade(s, caster, true));
    }

    protected override void _OnDeath() {
        // Queues the explosion sound a quarter second after death, while base._OnDeath runs
        // straight away.
        SystemsManager.Instance.StartChildCoroutine(_deathSfx());
        base._OnDeath();
    }

    IEnumerator _deathSfx() {
        yield return new WaitForSeconds(0.25f);
        FModSounds.Instance.PlayOneShot(FModEvents.MassiveExplosion);
    }

    public void OnSubdue(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
        SystemsManager.Instance.StartChildCoroutine(_throwGrenade(s, caster, false));
    }

    IEnumerator _throwGrenade(SimpleSkillWithCallback s, BaseClass caster, bool explode) {
        Cell cellToAttack = null;
        if(explode) {
            // A fire grenade lands exactly on the targeted cell.
            cellToAttack = s.LastCellTargeted;
        }
        else {

            //try to find a cell not taken or empty around targeted cell
            var mostOpponents = 0;

            // Picks the free neighbour of the targeted cell that has no effect tile and has the
            // most opponents next to it. A cell needs at least one opponent next to it to be
            // chosen, because mostOpponents starts at 0.
            foreach (var c in s.LastCellTargeted.GetValidCellNeighboursNotOccupied()) {
                // Skips any cell that already holds an effect tile, so a new stun tile is never
                // placed on top of an existing one.
                if(c.IsTaken == false && CombatEngineTIO.Instance.EffectedTiles.Find(f=>f.OurCell == c) == null) {

                    var adjacentOpponents = c.GetNeighbourOpponents(true, StageObject.Cell).Count;

                    if(adjacentOpponents > mostOpponents) {
                        cellToAttack = c;
                        mostOpponents = adjacentOpponents;
                    }
                }
            }

        }

        // When no neighbour with an adjacent opponent was found, falls back to the grid cell
        // closest to the targeted cell's position.
        if(cellToAttack == null) {
            cellToAttack = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(s.LastCellTargeted.transform.position);
        }

        TinyTween.FloatTween timeTween = new TinyTween.FloatTween();
        timeTween.Start(0, 1, 0.65f);

        var throwPosition = caster.StageObject.CharacterObject.transform.Find("thrownPosition").transform.position;
        // Control point of the arc: the midpoint between the throw point and the landing cell,
        // raised 250 units.
        var heightOfArc = throwPosition + (cellToAttack.transform.position - throwPosition) * 0.5f + new Vector3(0, 250, 0);

        // -1 mirrors the grenade through its x scale when the landing cell lies left of the
        // caster.
        var facing = cellToAttack.transform.position.x < caster.StageObject.transform.position.x ? -1 : 1;

        GameObject GrenadeObject;
        if (explode) {
            GrenadeObject = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Enemies/HouseGrenadier/Grenade.prefab"));
        }
        else {
            GrenadeObject = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Enemies/HouseGrenadier/StunGrenade.prefab"));
        }

        GrenadeObject.transform.position = throwPosition;
        GrenadeObject.transform.localScale = new Vector3(facing, 1, 1);

        // Set before starting rotateGrenade, because the previous throw leaves the flag false,
        // which would end the spin at once.
        rotateBomb = true;
        SystemsManager.Instance.StartChildCoroutine(rotateGrenade(GrenadeObject));

        while (timeTween.State == global::TinyTween.TweenState.Running) {
            timeTween.Update(Time.deltaTime);

            // The nested lerps trace a quadratic Bezier curve. At t = 0.5, posA and posB are the
            // midpoints of their segments, and the grenade sits 125 units above the midpoint of
            // the straight throw line.
            var posA = Vector3.Lerp(throwPosition, heightOfArc, timeTween.CurrentValue);
            var posB = Vector3.Lerp(heightOfArc, cellToAttack.transform.position, timeTween.CurrentValue);
            GrenadeObject.transform.position = Vector3.Lerp(posA, posB, timeTween.CurrentValue);

            yield return null;
        }

        rotateBomb = false;

        if (cellToAttack.Unit != null) {
            FModSounds.Instance.PlayOneShot(FModEvents.SmallExplosion);
            GrenadeObject.GetComponentInChildren<Animator>().SetTrigger("Exit");

            yield return null;

            // Damage comes first. Fire is then spread on the cell in the direction from the
            // grenadier's cell to the landing cell.
            s.ApplyDmgToTarget(1.0f, cellToAttack.Unit, false);
            //damage is done
            //fire is onto cell

            cellToAttack.ApplyFireToCell(Hexagon.GetHexDirection(StageObject.Cell, cellToAttack), 2);

            // Rechecked after damage and fire, so burn is only applied if a unit still occupies
            // the cell.
            if(cellToAttack.Unit != null) {
                cellToAttack.Unit.CharacterClass.ApplyBurnToTarget(99, 1, this);
            }

        }
        else {
            //summon a stun grenade
            UnityEngine.Object.Instantiate(StageObject.EffectPrefabs[0], cellToAttack.transform.position, Quaternion.identity, cellToAttack.transform).GetComponent<StunGrenadeTile>().OurCell = cellToAttack;

            UnityEngine.Object.Destroy(GrenadeObject);
        }

    }

    IEnumerator rotateGrenade(GameObject go) {
        var angle = 0f;
        // Turns the grenade a further 15 degrees each frame until rotateBomb is cleared, then
        // resets it to an unrotated pose if the object still exists.
        while(rotateBomb) {
            var newRot = Quaternion.LookRotation(Vector3.forward);
				newRot *= Quaternion.Euler(0f, 0f, angle);

				go.transform.localRotation = newRot;

				angle -= 15;

            yield return new WaitForEndOfFrame();
        }

        if(go != null) {
            var newRot = Quaternion.LookRotation(Vector3.forward);
            go.transform.localRotation = newRot;
        }

    }

    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target) {
        // Mirrors the landing-cell search of _throwGrenade around the target's cell and scores 0.6
        // per opponent next to the best free cell, so two opponents give 1.2 and none gives 0.
        if(skill.IdName == "Subdue") {

            //try to find a cell not taken or empty around targeted cell
            var mostOpponents = 0f;
            Cell cellToAttack = null;
            foreach(var c in target.StageObject.Cell.GetValidCellNeighboursNotOccupied()) {
                if(c.IsTaken == false && CombatEngineTIO.Instance.EffectedTiles.Find(f=>f.OurCell == c) == null) {

                    var adjacentOpponents = c.GetNeighbourOpponents(true, StageObject.Cell).Count;

                    if(adjacentOpponents > mostOpponents) {
                        cellToAttack = c;
                        mostOpponents = adjacentOpponents;
                    }
                }
            }

            if(cellToAttack == null || mostOpponents == 0)
                return 0f;


            return mostOpponents * 0.6f;
        }

        return 1;
    }


    public override System.Collections.Generic.List<AiCombatDesire> DoCombatAi() {

        // Both grenades get weight 1, leaving viability scoring to choose; Subdue scores 0 when no
        // stun tile could reach an opponent.
        return new List<AiCombatDesire>() {
            new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Subdue"), 1),
            new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("FireGrenade"), 1)
        };
    }

}
