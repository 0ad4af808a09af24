/*
 * A combat-grid hex that colors its own sprite to show its state. Each Mark call only stores a
 * state in a field and calls Refresh, which works out one color from all stored states in a fixed
 * priority: the highlight mark first, then the turn mark, then deployment highlight, deployment,
 * attack range and movement range, and otherwise transparent white. A click goes to the parent
 * CellGrid's current state as a press and then a release. Entering or leaving a combat-area
 * trigger sets or clears ValidHexInCombat. The edge-point transforms are found by name, and
 * created as children the first time they are read.
 */
using UnityEngine;

public class MyHexagon : Hexagon
{
	public CombatGridObstacle Obstacle;

	public bool ObstructedByGround;

	/// <summary>
	/// The hex's top, left, right and bottom points, the ends of the lines that line of sight is
	/// traced along. Each is a child named after the point, made where the hex outline has it if
	/// the cell has none.
	/// </summary>
	public Transform Top { get { return EdgePoint("Top", 0f, CellGrid.HEIGHT_OF_CELL * 0.5f); } }
	public Transform Left { get { return EdgePoint("Left", -CellGrid.WIDTH_OF_CELL * 0.5f, 0f); } }
	public Transform Right { get { return EdgePoint("Right", CellGrid.WIDTH_OF_CELL * 0.5f, 0f); } }
	public Transform Bottom { get { return EdgePoint("Bottom", 0f, -CellGrid.HEIGHT_OF_CELL * 0.5f); } }

	/// <summary>
	/// The child is looked up by name first, so repeated reads return the same transform, and a
	/// child that already exists keeps its own position. A point is created only when none is
	/// found. The x and y offsets are in the hex's local space. Example: reading Left on a bare
	/// cell makes a child at (-WIDTH_OF_CELL/2, 0, 0).
	/// </summary>
	private Transform EdgePoint(string name, float x, float y)
	{
		Transform point = transform.Find(name);
		if (point == null)
		{
			point = new GameObject(name).transform;
			point.SetParent(transform, false);
			point.localPosition = new Vector3(x, y, 0f);
		}
		return point;
	}

	/// <summary>
	/// A cell holds at most one of these at a time: setting one replaces the last. Several share a
	/// color in CurrentColor.
	/// </summary>
	private enum HighlightMark
	{
		None,
		Reachable,
		ReachableWithSprint,
		SprintPath,
		SprintTarget,
		Obstructed,
		Path,
		Attackable,
		AttackableTarget,
		AttackableTargetExtra,
		Highlighted,
		MoveTarget,
		OutOfRange,
		AllyTargettable,
		AllyTargetAffected,
		AllyTarget
	}

	/// <summary>
	/// Current and CurrentGoodGuy give the same blue.
	/// </summary>
	private enum TurnMark
	{
		None,
		Current,
		CurrentGoodGuy,
		CurrentEnemy
	}

	/// <summary>
	/// These are independent pieces of state that Refresh combines. Setting a highlight mark does
	/// not clear the range or deployment flags, which show again once the mark is cleared.
	/// </summary>
	private HighlightMark mMark = HighlightMark.None;
	private TurnMark mTurn = TurnMark.None;
	private bool mInMovementRange;
	private bool mInAttackRange;
	private bool mDeployment;
	private bool mDeploymentHighlight;
	private bool mFullCellLit;

	/// <summary>
	/// These flags only show when neither a highlight mark nor a turn mark is set, because
	/// CurrentColor checks them last.
	/// </summary>
	public override void MarkAsWithinMovementRange(bool visible) { mInMovementRange = visible; Refresh(); }
	public override void MarkAsWithinAttackRange(bool visible) { mInAttackRange = visible; Refresh(); }
	public override void MarkAsDeployment(bool visible) { mDeployment = visible; Refresh(); }
	public override void MarkAsDeploymentHighlight(bool visible) { mDeploymentHighlight = visible; Refresh(); }

	public override void MarkAsReachable(bool fadeIn) { SetMark(HighlightMark.Reachable); }
	public override void MarkAsReachableWithSprint(bool fadeIn) { SetMark(HighlightMark.ReachableWithSprint); }
	public override void MarkAsSprintPath() { SetMark(HighlightMark.SprintPath); }
	public override void MarkAsSprintTarget() { SetMark(HighlightMark.SprintTarget); }
	public override void MarkAsObstructed() { SetMark(HighlightMark.Obstructed); }
	public override void MarkAsPath() { SetMark(HighlightMark.Path); }
	public override void MarkAsAttackable() { SetMark(HighlightMark.Attackable); }
	public override void MarkAsAttackableTarget() { SetMark(HighlightMark.AttackableTarget); }
	/// <summary>
	/// The full-cell flag raises the alpha of the attack and ally colors from 0.6 to 0.9. It stays
	/// set until UnMark, HideAll or another call that passes it, so any later mark in those two
	/// groups keeps that alpha.
	/// </summary>
	public override void MarkAsAttackableTargetExtra(bool showFullCellLit) { mFullCellLit = showFullCellLit; SetMark(HighlightMark.AttackableTargetExtra); }
	public override void MarkAsHighlighted() { SetMark(HighlightMark.Highlighted); }
	public override void MarkMoveTarget() { SetMark(HighlightMark.MoveTarget); }
	public override void MarkAsOutOfRange() { SetMark(HighlightMark.OutOfRange); }
	public override void MarkAsAllyTargettable() { SetMark(HighlightMark.AllyTargettable); }
	public override void MarkAsAllyTargetAffected(bool showFullCellLit) { mFullCellLit = showFullCellLit; SetMark(HighlightMark.AllyTargetAffected); }
	public override void MarkAsAllyTarget() { SetMark(HighlightMark.AllyTarget); }

	public override void MarkAsCurrentTurn() { mTurn = TurnMark.Current; Refresh(); }

	/// <summary>
	/// With hideAll, every other mark and flag is cleared first, so the turn color is all that
	/// shows. Without it, a highlight mark set earlier still outranks the turn color.
	/// </summary>
	public override void MarkAsCurrentTurn(bool isGoodGuy, bool hideAll = false)
	{
		if (hideAll)
		{
			ClearAll();
		}
		mTurn = isGoodGuy ? TurnMark.CurrentGoodGuy : TurnMark.CurrentEnemy;
		Refresh();
	}

	/// <summary>
	/// Clears only the turn mark; the highlight mark and the range and deployment flags are kept.
	/// </summary>
	public override void MarkAsTurnover() { mTurn = TurnMark.None; Refresh(); }

	/// <summary>
	/// Leaves the turn mark and the range and deployment flags in place, so the cell falls back to
	/// the highest of those that is still set.
	/// </summary>
	public override void UnMark()
	{
		mFullCellLit = false;
		SetMark(HighlightMark.None);
	}

	public override void HideAll()
	{
		ClearAll();
		Refresh();
	}

	/// <summary>
	/// Nothing happens if the cell has no CellGrid above it or the grid has no state yet.
	/// </summary>
	public override void OnClick()
	{
		CellGrid grid = GetComponentInParent<CellGrid>();
		if (grid == null || grid.CellGridState == null)
		{
			return;
		}
		grid.CellGridState.OnCellClicked(this);
		grid.CellGridState.OnCellClickedReleased(this);
	}

	/// <summary>
	/// A cell inside a tile's combat area (the trigger marked with CombatAreaCollider) is part of
	/// the fight; CellGrid.Initialize clears the flag and re-activates the cells so that the area of
	/// the next fight marks them again.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other != null && other.GetComponent<CombatAreaCollider>() != null)
		{
			ValidHexInCombat = true;
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		// Leaving any combat-area trigger clears the flag, whichever trigger it is.
		if (other != null && other.GetComponent<CombatAreaCollider>() != null)
		{
			ValidHexInCombat = false;
		}
	}

	private void ClearAll()
	{
		mMark = HighlightMark.None;
		mTurn = TurnMark.None;
		mInMovementRange = false;
		mInAttackRange = false;
		mDeployment = false;
		mDeploymentHighlight = false;
		mFullCellLit = false;
	}

	private void SetMark(HighlightMark mark)
	{
		mMark = mark;
		Refresh();
	}

	private void Refresh()
	{
		// Without a SpriteRenderer the state is still stored, but nothing is drawn.
		SpriteRenderer sprite = GetComponent<SpriteRenderer>();
		if (sprite == null)
		{
			return;
		}
		sprite.color = CurrentColor();
	}

	private Color CurrentColor()
	{
		// Highlight marks are checked first. Example: a cell marked Path during the enemy's turn
		// shows the path blue (0.4, 0.8, 1, 0.6), not the turn red.
		switch (mMark)
		{
			case HighlightMark.Reachable:
			case HighlightMark.Path:
			case HighlightMark.MoveTarget:
				return new Color(0.4f, 0.8f, 1f, 0.6f);
			case HighlightMark.ReachableWithSprint:
			case HighlightMark.SprintPath:
			case HighlightMark.SprintTarget:
				return new Color(1f, 0.8f, 0.3f, 0.6f);
			case HighlightMark.Obstructed:
			case HighlightMark.OutOfRange:
				return new Color(0.3f, 0.3f, 0.3f, 0.5f);
			case HighlightMark.Attackable:
			case HighlightMark.AttackableTarget:
			case HighlightMark.AttackableTargetExtra:
				return new Color(1f, 0.25f, 0.25f, mFullCellLit ? 0.9f : 0.6f);
			case HighlightMark.AllyTargettable:
			case HighlightMark.AllyTargetAffected:
			case HighlightMark.AllyTarget:
				return new Color(0.3f, 1f, 0.4f, mFullCellLit ? 0.9f : 0.6f);
			case HighlightMark.Highlighted:
				return new Color(1f, 1f, 1f, 0.8f);
		}
		// The turn colors are reached only when the highlight mark is None.
		switch (mTurn)
		{
			case TurnMark.Current:
			case TurnMark.CurrentGoodGuy:
				return new Color(0.3f, 0.6f, 1f, 0.8f);
			case TurnMark.CurrentEnemy:
				return new Color(1f, 0.3f, 0.3f, 0.8f);
		}
		if (mDeploymentHighlight)
		{
			return new Color(0.5f, 1f, 0.5f, 0.8f);
		}
		if (mDeployment)
		{
			return new Color(0.5f, 1f, 0.5f, 0.4f);
		}
		if (mInAttackRange)
		{
			return new Color(1f, 0.4f, 0.4f, 0.3f);
		}
		if (mInMovementRange)
		{
			return new Color(0.4f, 0.8f, 1f, 0.3f);
		}
		// When no state is set the sprite is fully transparent.
		return new Color(1f, 1f, 1f, 0f);
	}
}
