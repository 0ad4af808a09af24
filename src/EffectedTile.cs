/*
 * Base component for hex effects placed on the combat grid. Assigning OurCell registers the tile
 * with CombatEngineTIO, shuts down any tile already on that cell and raises the tile-added event,
 * which makes any other tile on the same cell shut itself down. While enabled, it routes global
 * combat events to the callback fields that subclasses fill in. These fire only for its own cell
 * unless AlwaysUseCallbacks is set. It also counts rounds and turns down toward Shutdown. Shutdown
 * runs once, fires the exit handler for the occupant, then destroys the object or plays its "Exit"
 * animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EffectedTile : MonoBehaviour
{
	public virtual EffectedTileType TileType
	{
		get
		{
			return EffectedTileType.None;
		}
	}

	public virtual Cell OurCell
	{
		get
		{
			return this._ourCell;
		}
		set
		{
			if (this._ourCell != null)
			{
				// The old cell gets attacks of opportunity back when the tile moves off it.
				this._ourCell.AllowsAoO = true;
			}
            // One tile per cell: whichever tile already holds the new cell is shut down before
            // this one registers.
            EffectedTile existingTile = CombatEngineTIO.Instance.EffectedTiles.Find((EffectedTile d) => d.OurCell == value);
            if (existingTile != null)
			{
				existingTile.Shutdown();
			}
			CombatEngineTIO.Instance.AddEffectedTile(this);
			// The cell is stored before the event is raised, so listeners compare against the new
			// cell.
			this._ourCell = value;
			EventManager.Instance.TriggerEffectTileAdded(this);
		}
	}

	public virtual void Awake()
	{
		if (this.Anim != null && this.RandomVariations != null && this.RandomVariations.Length != 0)
		{
			// Picks one override controller at random; Range on ints excludes the upper bound, so
			// every index can be chosen.
			this.Anim.runtimeAnimatorController = this.RandomVariations[UnityEngine.Random.Range(0, this.RandomVariations.Length)];
		}
	}

	public virtual void OnEnable()
	{
		EventManager.Instance.OnEnterCombatCellEvent += this.Instance_OnEnterCombatCellEvent;
		EventManager.Instance.OnExitCombatCellEvent += this.Instance_OnExitCombatCellEvent;
		EventManager.Instance.OnCombatEnd += this.Instance_OnCombatEnd;
		EventManager.Instance.OnStartCombatTurnEvent += this.Instance_OnStartCombatTurnEvent;
		EventManager.Instance.AddEndOfTurnCombatListener(new EventManager.EndOfCombatTurn(this.Instance_OnEndCombatTurnEvent));
		EventManager.Instance.OnStartOfNewRound += this.EndOfRound;
		EventManager.Instance.OnMouseOverCombatCell += this.Instance_OnMouseOverCombatCell;
		EventManager.Instance.OnMouseExitCombatCell += this.Instance_OnMouseExitCombatCell;
		EventManager.Instance.OnEffectTileAdded += this.Instance_OnEffectTileAdded;
		EventManager.Instance.OnCastElementTypeOnCell += this.Instance_OnCastElementTypeOnCell;
		EventManager.Instance.OnCharacterDiedEvent += this.Instance_OnCharacterDiedEvent;
		EventManager.Instance.OnSpellOnTile += this.Instance_OnSpellOnTile;
		// A tile enabled while an attack of opportunity is running is destroyed at once.
		if (CombatEngineTIO.Instance.AttackOfOpportunityInProgress)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void Instance_OnSpellOnTile(Cell cell, BaseSkill skill)
	{
		try
		{
			// Only tiles left overwritable are removed by a spell cast on their cell.
			if (cell == this.OurCell && cell != null && this.CanBeOverwritten)
			{
				this.Shutdown();
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("SpellOnTile Error = " + ex.Message);
		}
	}

	public virtual void OnUndoMovement(BaseClass bc, bool retest)
	{
	}

	private void Instance_OnCharacterDiedEvent(BaseClass character, Cell c)
	{
		// Death callbacks only fire for deaths on this cell unless AlwaysUseCallbacks is set.
		if (!this.ShuttingDown && this.OnCharacterDeath != null && (this.AlwaysUseCallbacks || c == this.OurCell))
		{
			this.OnCharacterDeath(character);
		}
	}

	protected virtual void Instance_OnCastElementTypeOnCell(Cell cell, ElementType element)
	{
	}

	private void Instance_OnExitCombatCellEvent(Cell cell, BaseClass exitingCharacter)
	{
		if (cell == this.OurCell && this.OnExitCell != null)
		{
			this.OnExitCell(exitingCharacter);
		}
	}

	protected virtual void Instance_OnEffectTileAdded(EffectedTile addedTile)
	{
		if (!this.ShuttingDown && addedTile != null && addedTile.OurCell != null && addedTile != this && addedTile.OurCell == this.OurCell)
		{
			this.Shutdown();
		}
	}

	private void Instance_OnMouseOverCombatCell(Cell cell)
	{
		// The tooltip is created once per hover, and only for tiles with a name.
		if (cell == this.OurCell && this.TooltipName != "" && this.CellHoverToolTip == null)
		{
			GameObject tooltipObject = UnityEngine.Object.Instantiate<GameObject>(Loader.Instance.LoadAsset("Prefabs/UI/Combat/SkillBar/CellHoverToolTip.prefab"), GameObject.FindGameObjectWithTag("UiTooltip").transform.Find("HoverTooltips"));
			this.CellHoverToolTip = tooltipObject.GetComponent<CellHoverToolTip>();
			this.CellHoverToolTip.Hex = (cell as MyHexagon);
			this.CellHoverToolTip.SetText(this.TooltipName, this.TooltipDesc);
		}
	}

	private void Instance_OnMouseExitCombatCell(Cell cell)
	{
		// Any cell exit closes the tooltip, not only an exit from this tile's cell.
		if (this.CellHoverToolTip != null)
		{
			if (this.CellHoverToolTip.gameObject != null)
			{
				UnityEngine.Object.Destroy(this.CellHoverToolTip.gameObject);
				this.CellHoverToolTip = null;
				return;
			}
			Debug.LogError("just prevented a crash probably");
		}
	}

	public virtual void OnDisable()
	{
		// Everything is skipped while the game shuts down.
		if (Boot.IsShuttingDown)
		{
			return;
		}
		if (this.CellHoverToolTip != null && this.CellHoverToolTip.gameObject != null)
		{
			UnityEngine.Object.Destroy(this.CellHoverToolTip.gameObject);
		}
		// During a scene change the tile list is left alone.
		if (!GameSceneManager.Instance.IsChangingScenes)
		{
			CombatEngineTIO.Instance?.EffectedTiles.Remove(this);
		}
		EventManager.Instance.OnEnterCombatCellEvent -= this.Instance_OnEnterCombatCellEvent;
		EventManager.Instance.OnExitCombatCellEvent -= this.Instance_OnExitCombatCellEvent;
		EventManager.Instance.OnCombatEnd -= this.Instance_OnCombatEnd;
		EventManager.Instance.OnStartCombatTurnEvent -= this.Instance_OnStartCombatTurnEvent;
		EventManager.Instance.OnStartOfNewRound -= this.EndOfRound;
		EventManager.Instance.OnMouseOverCombatCell -= this.Instance_OnMouseOverCombatCell;
		EventManager.Instance.OnMouseExitCombatCell -= this.Instance_OnMouseExitCombatCell;
		EventManager.Instance.OnEffectTileAdded -= this.Instance_OnEffectTileAdded;
		EventManager.Instance.RemoveEndOfTurnCombatListener(new EventManager.EndOfCombatTurn(this.Instance_OnEndCombatTurnEvent));
		EventManager.Instance.OnSpellOnTile -= this.Instance_OnSpellOnTile;
		EventManager.Instance.OnCastElementTypeOnCell -= this.Instance_OnCastElementTypeOnCell;
		EventManager.Instance.OnCharacterDiedEvent -= this.Instance_OnCharacterDiedEvent;
	}

	protected virtual void EndOfRound()
	{
		// Post-decrement: starting at 2, the checks see 2, 1, then 0, so the tile shuts down at
		// the third new round; a negative start only counts further down and never shuts it down
		// this way.
		if (this.DestroyInNumRounds-- == 0)
		{
			this.Shutdown();
		}
	}

	public virtual void Shutdown()
	{
		try
		{
			// ShuttingDown makes repeat calls do nothing, and no shutdown happens while there is
			// no cell grid.
			if (!this.ShuttingDown && CombatEngineTIO.Instance.CellGrid != null)
			{
				this.ShuttingDown = true;
				if (this._ourCell != null)
				{
					this.Instance_OnMouseExitCombatCell(this._ourCell);
					Unit unitOfCell = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(this._ourCell);
					if (unitOfCell != null && unitOfCell.CharacterClass != null)
					{
						// Running the exit handler lets subclasses remove their effects from the
						// unit still standing here.
						this.Instance_OnExitCombatCellEvent(this._ourCell, unitOfCell.CharacterClass);
					}
				}
				if (base.gameObject != null)
				{
					// Once combat has ended, or when there is no animator, the object is destroyed
					// at once instead of playing the exit animation.
					if (this.Anim == null || this.CombatEnded)
					{
						UnityEngine.Object.Destroy(base.gameObject);
					}
					else
					{
						this.Anim.SetTrigger("Exit");
					}
				}
				else
				{
					Debug.LogError("keep a look out for this msg. might not be an error but check what happened in the log file");
				}
			}
		}
		catch (Exception ex)
		{
			// Errors are logged rather than passed to the caller.
			Debug.LogError("EffectedTile had a problem : " + ex.Message);
		}
	}

	protected virtual void Instance_OnStartCombatTurnEvent(BaseClass user)
	{
		if (!this.ShuttingDown)
		{
			if (this.OnStartCombatTurn != null && (this.AlwaysUseCallbacks || user.StageObject.Cell == this.OurCell))
			{
				this.OnStartCombatTurn(user);
			}
			// This counts every turn start in combat, not only turns of the unit on this cell;
			// starting at 1, the tile shuts down on the second turn start.
			if (this.DestroyInNumTurns-- == 0)
			{
				this.Shutdown();
			}
		}
	}

	protected virtual void Instance_OnEndCombatTurnEvent(BaseClass user)
	{
		if (!this.ShuttingDown && this.OnEndCombatTurn != null && (this.AlwaysUseCallbacks || user.StageObject.Cell == this.OurCell))
		{
			this.OnEndCombatTurn(user);
		}
	}

	protected virtual void Instance_OnEnterCombatCellEvent(Cell cell, BaseClass user)
	{
		// Units for which CheckForLumellasWings returns true do not trigger the enter callback.
		if (!this.ShuttingDown && this.OnEnterCell != null && (this.AlwaysUseCallbacks || cell == this.OurCell) && !user.CheckForLumellasWings())
		{
			this.OnEnterCell(user);
		}
	}

	protected virtual void Instance_OnCombatEnd(EndOfCombatReason reason)
	{
		// Set before Shutdown so the tile is destroyed at once rather than animating out.
		this.CombatEnded = true;
		if (!this.ShuttingDown)
		{
			this.Shutdown();
		}
	}

	[SerializeField]
	protected AnimatorOverrideController[] RandomVariations;

	public EffectedTile.OnEffectedTileCallback OnEnterCell;

	public EffectedTile.OnEffectedTileCallback OnExitCell;

	public EffectedTile.OnEffectedTileCallback OnStartCombatTurn;

	public EffectedTile.OnEffectedTileCallback OnEndCombatTurn;

	public EffectedTile.OnEffectedTileCallback OnCharacterDeath;

	public EffectedTile.OnEffectedTileCallback OnCellMouseHover;

	public EffectedTile.OnEffectedTileCallback OnCellMouseEnd;

	/// <summary>
	/// Rounds left before shutdown, counted by EndOfRound; -1 means no limit.
	/// </summary>
	public int DestroyInNumRounds = -1;

	/// <summary>
	/// Turns left before shutdown, counted at every turn start; -1 means no limit.
	/// </summary>
	public int DestroyInNumTurns = -1;

	protected Cell _ourCell;

	public bool IsKnockbackIntoCandidate;

	public Animator Anim;

	protected bool ShuttingDown;

	/// <summary>
	/// When true, callbacks fire for events on any cell, not only this tile's.
	/// </summary>
	protected bool AlwaysUseCallbacks;

	public CellHoverToolTip CellHoverToolTip;

	public string TooltipName;

	public string TooltipDesc;

	/// <summary>
	/// Whether a spell cast on this cell removes the tile.
	/// </summary>
	public bool CanBeOverwritten = true;

	private bool CombatEnded;

	public delegate void OnEffectedTileCallback(BaseClass character);
}
