/*
 * Shows a combat unit's state by tinting the sprite on its child "Render/character", and turns the
 * unit to face whoever it attacks or defends against. Friendly and unmarked units both get the
 * plain white tint.
 */
using UnityEngine;

public abstract class BaseUnit : Unit
{
	private static readonly Color PlainTint = Color.white;
	private static readonly Color SelectedTint = new Color(1f, 1f, 0.85f, 1f);
	private static readonly Color ReachableEnemyTint = new Color(1f, 0.75f, 0.75f, 1f);
	private static readonly Color FinishedTint = new Color(0.7f, 0.7f, 0.7f, 1f);
	private static readonly Color DestroyedTint = new Color(0.4f, 0.4f, 0.4f, 0.6f);

	public override void MarkAsAttacking(Unit other)
	{
		FaceTowards(other);
	}

	public override void MarkAsDefending(Unit other)
	{
		FaceTowards(other);
	}

	public override void MarkAsDestroyed()
	{
		Tint(DestroyedTint);
	}

	public override void MarkAsFriendly()
	{
		Tint(PlainTint);
	}

	public override void MarkAsReachableEnemy()
	{
		Tint(ReachableEnemyTint);
	}

	public override void MarkAsSelected()
	{
		Tint(SelectedTint);
	}

	public override void MarkAsFinished()
	{
		Tint(FinishedTint);
	}

	public override void UnMark()
	{
		Tint(PlainTint);
	}

	private void FaceTowards(Unit other)
	{
		if (other == null || other == this)
		{
			return;
		}
		Vector3 scale = transform.localScale;
		// On a tie the unit faces right. Only the sign of scale.x is set and its size is kept, so
		// repeated calls don't flip the unit back and forth.
		bool faceRight = other.transform.position.x >= transform.position.x;
		scale.x = faceRight ? Mathf.Abs(scale.x) : -Mathf.Abs(scale.x);
		transform.localScale = scale;
	}

	private void Tint(Color color)
	{
		// When the child or its SpriteRenderer is missing, no tint is applied.
		Transform sprite = transform.Find("Render/character");
		SpriteRenderer renderer = sprite != null ? sprite.GetComponent<SpriteRenderer>() : null;
		if (renderer != null)
		{
			renderer.color = color;
		}
	}
}
