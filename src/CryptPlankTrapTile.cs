/*
 * Plank-covered hex that stays walkable until something is forced onto it. Then it shatters, and
 * anyone displaced onto it falls to a nearby recovery cell. Three things force it: knockback, an
 * Air element cast on the cell, or the round countdown from the RottingWoods mod. Each marks the
 * occupant as displaced and goes through _enterCell, which rumbles, opens the hole or runs the
 * fall. While a fall plays, an end-of-round block held in guid keeps the round from advancing. The
 * fall callback releases it and activates Obstacle, whose active state tells later calls the
 * planks are gone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CryptPlankTrapTile : EffectedTile
{
	public override EffectedTileType TileType
	{
		get
		{
			return EffectedTileType.PlankTrap;
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();
		// Spells landing on this cell do not shut the trap down through the base spell handler.
		this.CanBeOverwritten = false;
		// The round countdown only runs with the RottingWoods mod, and the mod's value replaces
		// the default of 5; with a value of 3 the planks break at the third new round.
		if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.RottingWoods))
		{
			EventManager.Instance.OnStartOfNewRound += this.Instance_OnStartOfNewRound;
			this.breakInNumRounds = (int)PartyManager.Instance.GetDungeonMod(DungeonModsEnum.RottingWoods).Value;
		}
	}

	public override void OnDisable()
	{
		EventManager.Instance.OnStartOfNewRound -= this.Instance_OnStartOfNewRound;
		base.OnDisable();
	}

	private void Instance_OnStartOfNewRound()
	{
		int roundsLeft = this.breakInNumRounds - 1;
		this.breakInNumRounds = roundsLeft;
		// This keeps firing on every later round, but _enterCell returns at once after Obstacle is
		// active.
		if (roundsLeft <= 0)
		{
			if (this.OurCell.Unit != null)
			{
				// Marking the occupant displaced makes _enterCell treat it as knocked on, so it
				// falls instead of only rumbling.
				this.OurCell.Unit.IsBeingDisplaced = true;
			}
			this._enterCell((this.OurCell.Unit != null) ? this.OurCell.Unit.CharacterClass : null);
		}
	}

	public override void Awake()
	{
		base.Awake();
		this.DestroyInNumRounds = -1;
		this.OnEnterCell = new EffectedTile.OnEffectedTileCallback(this._enterCell);
		this.IsKnockbackIntoCandidate = true;
		this.TooltipName = "Pit";
		this.TooltipDesc = "Wooden planks are fine to walk on but can break if someone is knocked onto them.";
	}

	public void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.GetComponent<MyHexagon>() != null)
		{
			this.OurCell = collision.gameObject.GetComponent<MyHexagon>();
			base.transform.position = this.OurCell.transform.position;
			// Disabling the collider keeps the tile bound to the first hex it touched.
			base.GetComponent<BoxCollider2D>().enabled = false;
		}
	}

	protected override void Instance_OnCastElementTypeOnCell(global::Cell cell, ElementType element)
	{
		base.Instance_OnCastElementTypeOnCell(cell, element);
		// An Air cast on this cell breaks the planks the same way a forced move does.
		if (!this.ShuttingDown && element == ElementType.Air && this.OurCell == cell)
		{
			if (cell.Unit != null)
			{
				cell.Unit.IsBeingDisplaced = true;
				this._enterCell(cell.Unit.CharacterClass);
				return;
			}
			this._enterCell(null);
		}
	}

	private void _enterCell(BaseClass character)
	{
		// Once Obstacle is active the hole is already open and nothing else happens.
		if (!this.Obstacle.activeInHierarchy)
		{
			// A character walking on normally only gets the creak and rumble, and the planks hold.
			if (character != null && !character.StageObject.IsBeingDisplaced)
			{
				FModSounds.Instance.PlayOneShot(FModEvents.WoodCreakingSmall);
				this.Anim.SetTrigger("Rumble");
				return;
			}
			this.Anim.SetTrigger("Shatter");
			FModSounds.Instance.PlayOneShot(FModEvents.WoodStressBreak);
			// With no character, the planks just shatter and the hole opens in the else branch
			// below.
			if (character != null && character.StageObject.IsBeingDisplaced)
			{
				List<global::Cell> excludedCells = new List<global::Cell>();
				// Both the living party and the enemies are scanned, so anyone standing on the
				// cell falls, not only the displaced character.
				List<BaseClass> characters = new List<BaseClass>(PartyManager.Instance.GetCurrentAliveParty(false, true));
				foreach (BaseEnemy item in CombatEngineTIO.Instance.GetEnemies())
				{
					characters.Add(item);
				}
				if (characters.Count > 0)
				{
					// Any earlier block is released before a fresh one is taken, so this trap
					// holds at most one.
					CombatEngineTIO.Instance.RemoveEndOfRoundBlock(this.guid);
					this.guid = CombatEngineTIO.Instance.AddEndOfRoundBlock("wait for this to happen before we move on", -1f);
				}
				bool anyFell = false;
				try
				{
					foreach (BaseClass baseClass in characters)
					{
						if (baseClass == character || baseClass.StageObject.Cell == this.OurCell)
						{
							anyFell = true;
							if (CombatEngineTIO.Instance.GetCurrentCharactersTurn() == baseClass)
							{
								baseClass.EndCurrentTurnAsap = true;
							}
							global::Cell ourCell = this.OurCell;
							// Random.Range on ints excludes the upper bound, so each axis offset
							// runs from -15 to 14; the recovery cell is the one closest to that
							// jittered point.
							Vector3 offset = new Vector3((float)UnityEngine.Random.Range(-15, 15), (float)UnityEngine.Random.Range(-15, 15), 0f);
							List<global::Cell> candidateCells = new List<global::Cell>(CombatEngineTIO.Instance.CellGrid.Cells);
							// The trap cell itself is removed from the candidates so a faller
							// never recovers onto the hole.
							candidateCells.Remove(this.OurCell);
							foreach (global::Cell excluded in excludedCells)
							{
								candidateCells.Remove(excluded);
							}
							MyHexagon myHexagon = (this.ForcedRecoveryCell != null) ? this.ForcedRecoveryCell : (CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(ourCell.transform.position + offset, true, candidateCells) as MyHexagon);
							baseClass.StageObject.transform.position = this.OurCell.transform.position;
							// The character is first moved onto the trap cell and registered
							// there, so FallDownHole starts from the hole.
							baseClass.StageObject.Cell.SetOccupiedObject(null);
							baseClass.StageObject.Cell = this.OurCell;
							this.OurCell.SetOccupiedObject(baseClass.StageObject);
							// The callback releases the round block and opens the hole only when
							// the fall finishes.
							StartCoroutine(baseClass.StageObject.FallDownHole(this.OurCell, myHexagon.transform.position, delegate ()
							{
								CombatEngineTIO.Instance.RemoveEndOfRoundBlock(this.guid);
								this.guid = ShortGuid.Empty;
								this.Obstacle.SetActive(true);
							}, 0.1f, myHexagon));
						}
					}
				}
				catch (Exception ex)
				{
					Debug.LogError("Something happened with the trap " + ex.Message);
					anyFell = false;
				}
				// If nobody was on the cell, or the loop threw, the block is released and the hole
				// opened at once so the round is not held.
				if (!anyFell)
				{
					CombatEngineTIO.Instance.RemoveEndOfRoundBlock(this.guid);
					this.guid = ShortGuid.Empty;
					this.Obstacle.SetActive(true);
					return;
				}
			}
			else
			{
				this.Obstacle.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Rounds left before the RottingWoods countdown breaks the planks.
	/// </summary>
	private int breakInNumRounds = 5;

	/// <summary>
	/// Key of the end-of-round block held while a fall plays; Empty when none is held.
	/// </summary>
	private ShortGuid guid = ShortGuid.Empty;

	[SerializeField]
	private GameObject Obstacle;

	[SerializeField]
	public MyHexagon ForcedRecoveryCell;
}
