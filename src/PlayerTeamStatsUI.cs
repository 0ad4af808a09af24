/*
 * Keeps one stats panel per party member, stacked down a parent object found by path, in the order
 * of its list. AddPlayer creates panels from a prefab, and SetPlayers replaces the whole set,
 * optionally after a delay. RemovePlayer takes out one panel, and MoveItemInList reorders them and
 * also passes the new order to PartyManager. Most queries first drop entries whose objects were
 * destroyed elsewhere. After every change, LayoutPanels recomputes each panel's slot index and
 * position from its place in the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerTeamStatsUI : MonoBehaviour
{
	/// <summary>
	/// A subclass can replace the parent path and the prefab path.
	/// </summary>
	protected string mParentTransformLocation = "Canvas/CombatUIOther/PlayerTeamStats";
	protected string mPrefabName = "Prefabs/UI/Combat/PlayerStats.prefab";

	private readonly List<PlayerStatsUI> mPanels = new List<PlayerStatsUI>();
	private Coroutine mSetPlayersRoutine;

	/// <summary>
	/// The vertical step between panels; a subclass can override it.
	/// </summary>
	public virtual float PLAYER_STAT_BOX_SIZE
	{
		get { return 100f; }
	}

	public int NumPlayers
	{
		get { return mPanels.Count; }
	}

	public virtual void Awake()
	{
	}

	public void SetPlayers(IList<BaseClass> players, float delay)
	{
		// Old panels are destroyed at once even when the new ones arrive after a delay. Any
		// earlier call still waiting is stopped, so two sets never get added.
		DestroyAllPlayerStatsObject();
		if (mSetPlayersRoutine != null)
		{
			StopCoroutine(mSetPlayersRoutine);
		}
		// The copy means later changes the caller makes to its list don't change what gets added.
		mSetPlayersRoutine = StartCoroutine(_setPlayers(new List<BaseClass>(players), delay));
	}

	private IEnumerator _setPlayers(List<BaseClass> players, float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		foreach (BaseClass player in players)
		{
			AddPlayer(player);
		}
		mSetPlayersRoutine = null;
	}

	public void AddPlayer(BaseClass character)
	{
		if (character == null)
		{
			return;
		}
		// A character who is already shown only gets their panel refreshed, so no duplicate panels
		// are made.
		PlayerStatsUI existing = GetPlayerStatsUI(character);
		if (existing != null)
		{
			existing.SetCharacter(character);
			return;
		}
		GameObject go = Instantiate(Loader.Instance.LoadAsset(mPrefabName), GetParent(), false);
		PlayerStatsUI panel = go.GetComponent<PlayerStatsUI>();
		if (panel == null)
		{
			Debug.LogError("No PlayerStatsUI on " + mPrefabName);
			Destroy(go);
			return;
		}
		mPanels.Add(panel);
		panel.SetCharacter(character);
		LayoutPanels();
	}

	public void RemovePlayer(BaseClass character)
	{
		PlayerStatsUI panel = GetPlayerStatsUI(character);
		if (panel == null)
		{
			return;
		}
		mPanels.Remove(panel);
		Destroy(panel.gameObject);
		LayoutPanels();
	}

	public PlayerStatsUI GetPlayerStatsUI(BaseClass character)
	{
		// Unity's == null is true for destroyed objects, so this drops panels that were destroyed
		// elsewhere.
		mPanels.RemoveAll(p => p == null);
		return mPanels.Find(p => p.mCharacter == character);
	}

	public void SetCurrentPlayer(BaseClass character)
	{
		mPanels.RemoveAll(p => p == null);
		foreach (PlayerStatsUI panel in mPanels)
		{
			if (panel.mCharacter == character)
			{
				panel.ShowHighlight();
			}
			else
			{
				panel.HideHighlight();
			}
		}
	}

	public void UpdatePlayerInfo(BaseClass character)
	{
		PlayerStatsUI panel = GetPlayerStatsUI(character);
		if (panel != null)
		{
			panel.UpdateBuffDebuffInfo();
		}
	}

	public void DestroyAllPlayerStatsObject()
	{
		foreach (PlayerStatsUI panel in mPanels)
		{
			if (panel != null)
			{
				Destroy(panel.gameObject);
			}
		}
		mPanels.Clear();
	}

	public void MoveItemInList(int newIndex, int oldIndex)
	{
		mPanels.RemoveAll(p => p == null);
		// Indexes out of range do nothing at all, not even a new layout.
		if (oldIndex < 0 || oldIndex >= mPanels.Count || newIndex < 0 || newIndex >= mPanels.Count)
		{
			return;
		}
		if (newIndex != oldIndex)
		{
			PlayerStatsUI moved = mPanels[oldIndex];
			mPanels.RemoveAt(oldIndex);
			mPanels.Insert(newIndex, moved);
			// The order is passed to PartyManager only when every panel belongs to a good guy.
			// Example: moving index 2 to 0 in A, B, C gives C, A, B.
			if (mPanels.TrueForAll(p => p.mCharacter != null && p.mCharacter.IsGoodGuy))
			{
				PartyManager.Instance.SetOrder(mPanels.ConvertAll(p => p.mCharacter));
			}
		}
		LayoutPanels();
	}

	public void ShowTargetInfo(BaseClass caster, BaseSkill skill, List<BaseClass> targets)
	{
		mPanels.RemoveAll(p => p == null);
		foreach (PlayerStatsUI panel in mPanels)
		{
			if (targets.Contains(panel.mCharacter))
			{
				panel.ShowTargetInfo(caster, skill, panel.mCharacter);
			}
			else
			{
				panel.HideTargetInfo();
			}
		}
	}

	public void HideTargetInfo()
	{
		mPanels.RemoveAll(p => p == null);
		foreach (PlayerStatsUI panel in mPanels)
		{
			panel.HideTargetInfo();
		}
	}

	private Transform GetParent()
	{
		GameObject parent = GameObject.Find(mParentTransformLocation);
		// If no object is found at the path, panels are parented under this object instead.
		return parent != null ? parent.transform : transform;
	}

	private void LayoutPanels()
	{
		for (int i = 0; i < mPanels.Count; i++)
		{
			PlayerStatsUI panel = mPanels[i];
			// The panel being dragged keeps its place under the pointer and its old slot index,
			// while the others move to their new ones.
			if (panel == null || panel.gameObject == PlayerStatsUI.mUiWindowBeingDragged)
			{
				continue;
			}
			panel.CurrentSlotIndex = i;
			if (panel.Rect != null)
			{
				// With the default size, panel i sits at y = -100 * i, so the third panel is at
				// -200.
				panel.Rect.anchoredPosition = new Vector2(0, -PLAYER_STAT_BOX_SIZE * i);
			}
			else
			{
				panel.transform.localPosition = new Vector3(0, -PLAYER_STAT_BOX_SIZE * i, 0);
			}
		}
	}
}
