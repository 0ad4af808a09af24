/*
 * Runs one tile of the dungeon map as a pointer-driven Unity object. On Awake it creates the
 * tileset's tile image and gives the tile's fog a random look. It reacts to hover, click and exit
 * by highlighting paths, previewing routes, scouting or moving the party. Reveal, fog clearing,
 * icon flashes and event-icon movement are TinyTween tweens run in coroutines, some on this object
 * and some on SystemsManager. State is shared through TileObject (visited, scouted, scripted event
 * name) and through TioDungeons and its MapManager. Most methods dereference TileObject, so it
 * must be assigned before they run.
 */
using System.Collections;
using TIO.Quests;
using TinyTween;
using UnityEngine;
using UnityEngine.EventSystems;

public class TioDungeonTile : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField]
	public GameObject Highlight;

	[SerializeField]
	public GameObject ScoutIcon;

	[SerializeField]
	public DungeonTileEventIcon EventIcon;

	[SerializeField]
	public GameObject FogCollision;

	[SerializeField]
	public GameObject HighlightPathUp;

	[SerializeField]
	public GameObject HighlightPathRight;

	[SerializeField]
	public GameObject HighlightPathDown;

	[SerializeField]
	public GameObject HighlightPathLeft;

	[SerializeField]
	public GameObject ScoutingIcon;

	[SerializeField]
	public GameObject ScoutingHighlightIcon;

	[SerializeField]
	public GameObject TilePathPreviewMark;

	[SerializeField]
	public Transform IconFlash;

	[SerializeField]
	public Transform FogContainer;

	private TileObject mTileObject;

	public TioTileImage Image;

	[SerializeField]
	public Animator AnimController;

	[SerializeField]
	public Transform ImageHolder;

	[SerializeField]
	public Animator FogAnimator;

	[SerializeField]
	public Animator FogAnimatorTop;

	[SerializeField]
	public ParticleSystem FogParticles;

	public bool IsVisible = true;

	/// <summary>
	/// This flag makes ClearFog animate the fog away only the first time it is called.
	/// </summary>
	private bool TopFogVisible = true;

	public GameObject TilePathPrefab;

	/// <summary>
	/// Kept as a field so each _PositionEventIcon call can stop the previous icon movement before
	/// starting its own.
	/// </summary>
	private Vector2Tween EventTween = new Vector2Tween();

	[SerializeField]
	private SpriteRenderer[] FogMats;

	public Vector3 CachedWorldPosition;

	public TileObject TileObject
	{
		get
		{
			return mTileObject;
		}
		// Assigning a non-null tile sets z to half of the current y. For example, y = 300 gives z
		// = 150.
		set
		{
			mTileObject = value;
			if (value != null)
			{
				transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.y / 2f);
			}
		}
	}

	/// <summary>
	/// Reads and writes TileObject.wasScouted directly, so it fails if no TileObject is assigned.
	/// </summary>
	public bool BeenScouted
	{
		get
		{
			return TileObject.wasScouted;
		}
		set
		{
			TileObject.wasScouted = value;
		}
	}

	public void Awake()
	{
		HighlightPathUp.SetActive(false);
		HighlightPathRight.SetActive(false);
		HighlightPathDown.SetActive(false);
		HighlightPathLeft.SetActive(false);
		TilesetDetails currentTileSettingsDetails = TioDungeons.Instance.GetCurrentTileSettingsDetails();
		// The image always comes from the first prefab of the current tileset.
		Image = Object.Instantiate(currentTileSettingsDetails.TilePrefabs[0]).GetComponent<TioTileImage>();
		Image.transform.SetParent(ImageHolder, false);
		Highlight.SetActive(false);
		ScoutIcon.SetActive(false);
		FogCollision.SetActive(false);
		FogParticles.gameObject.SetActive(false);
		ScoutingIcon.SetActive(false);
		ScoutingHighlightIcon.SetActive(false);
		SpriteRenderer[] fogMats = FogMats;
		foreach (SpriteRenderer spriteRenderer in fogMats)
		{
			// In Unity, reading .material gives this renderer its own material instance, so the
			// random wave values below apply to each renderer separately.
			Material material = spriteRenderer.material;
			// The magnitude lies between 4.5 and 6.25, and the sign is flipped about half the
			// time.
			float waveY = 6.25f - Random.Range(0f, 1.75f);
			if (Random.Range(0f, 1f) > 0.5f)
			{
				waveY *= -1f;
			}
			float waveDirection = ((!(Random.Range(0f, 1f) > 0.5f)) ? (-1) : 1);
			material.SetFloat("DistortionUV_WaveY_1", waveY);
			// The speed magnitude is 0.08 to 0.16. For example, a roll of 0.03 gives 0.13, with
			// the sign taken from waveDirection.
			material.SetFloat("DistortionUV_Speed_1", waveDirection * (0.16f - Random.Range(0f, 0.08f)));
		}
		// The integer Range gives -20 to 19 on each axis. That one offset moves the whole fog
		// cluster, and each piece then adds its own -60 to 59 jitter and a random alpha of 0.3 to
		// 0.7.
		Vector3 clusterOffset = new Vector3(Random.Range(-20, 20), Random.Range(-20, 20), 0f);
		foreach (Transform fogPiece in FogContainer.transform)
		{
			fogPiece.localPosition += clusterOffset + new Vector3(Random.Range(-60, 60), Random.Range(-60, 60));
			fogPiece.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, Random.Range(0.3f, 0.7f));
		}
	}

	/// <summary>
	/// The flash runs as a coroutine on SystemsManager, not on this tile.
	/// </summary>
	public void FlashIcon()
	{
		SystemsManager.Instance.StartChildCoroutine(_flashIcon());
	}

	public IEnumerator _flashIcon()
	{
		IconFlash.gameObject.SetActive(true);
		Vector2Tween tween = new Vector2Tween();
		SpriteRenderer sprite = IconFlash.GetComponent<SpriteRenderer>();
		// In the first phase, scale grows from 0 to 0.25 over 0.5 s, and alpha follows the x
		// scale, capped at 0.25.
		tween.Start(new Vector2(0f, 0f), new Vector2(0.25f, 0.25f), 0.5f, ScaleFuncs.SineEaseOut);
		while (tween.State == TweenState.Running)
		{
			tween.Update(Time.deltaTime);
			IconFlash.localScale = tween.CurrentValue;
			sprite.color = new Color(1f, 1f, 1f, Mathf.Min(0.25f, tween.CurrentValue.x));
			yield return null;
		}
		// Six 0.5 s fades alternate: even i goes to 0 and odd i back to 0.25. The blink lasts
		// about 3 s and ends at alpha 0.25.
		for (int i = 0; i < 6; i++)
		{
			FloatTween aTween = new FloatTween();
			aTween.Start(sprite.color.a, (i % 2 == 0) ? 0f : 0.25f, 0.5f, ScaleFuncs.SineEaseInOut);
			while (aTween.State == TweenState.Running)
			{
				aTween.Update(Time.deltaTime);
				sprite.color = new Color(1f, 1f, 1f, aTween.CurrentValue);
				yield return null;
			}
		}
		tween.Start(new Vector2(0.25f, 0.25f), new Vector2(0f, 0f), 0.5f, ScaleFuncs.Linear);
		float alpha = sprite.color.a;
		while (tween.State == TweenState.Running)
		{
			tween.Update(Time.deltaTime);
			// Alpha falls by 0.5 per second, so starting from 0.25 it reaches about 0 as the 0.5 s
			// linear shrink ends.
			alpha -= Time.deltaTime * 0.5f;
			IconFlash.localScale = tween.CurrentValue;
			sprite.color = new Color(1f, 1f, 1f, alpha);
			yield return null;
		}
		IconFlash.gameObject.SetActive(false);
	}

	/// <summary>
	/// Marks the tile scouted and, for unvisited tiles only, reveals the event icon. Hazard and
	/// Secret icons need a perception roll, and every other icon is shown outright.
	/// </summary>
	public void ScoutCheck()
	{
		BeenScouted = true;
		if (!TileObject.hasPartyVisitedHere)
		{
			TileEventIcon iconForEvent = ScriptedDialogueSceneManager.Instance.GetIconForEvent(TileObject.scriptedEventName);
			bool needsPerceptionRoll = false;
			switch (iconForEvent)
			{
			case TileEventIcon.Hazard:
			case TileEventIcon.Secret:
				needsPerceptionRoll = true;
				break;
			}
			if (needsPerceptionRoll)
			{
				float detectChance = PartyManager.Instance.GetPartyPerceptionChanceToDetect() + GuildManager.Instance.Upgrades.GetScoutingPerceptionBonus();
				// The integer Range gives 0 to 99 and the test is inclusive. A chance of 40
				// succeeds on 41 of 100 rolls, and a chance of 99 or more always succeeds.
				if (Random.Range(0, 100) <= detectChance)
				{
					EventIcon.ShowIcon(TileObject, forcedIconShow: true);
				}
			}
			else
			{
				EventIcon.ShowIcon(TileObject, forcedIconShow: true);
			}
		}
	}

	public void UpdateConnections(bool show)
	{
		UpdateConnections(show, showTilePaths: false);
	}

	/// <summary>
	/// Hands visibility to MapManager.SetTileVisible. When showing, it also enables fog collision
	/// and particles, plays the Show animation, fades the image in and marks the tile visible.
	/// </summary>
	public void UpdateConnections(bool show, bool showTilePaths)
	{
		if (!show || !IsVisible)
		{
			FogCollision.SetActive(false);
		}
		TioDungeons.Instance.MapManager.SetTileVisible(this, show, showTilePaths);
		if (show)
		{
			ScriptedDialogueSceneManager.Instance.GetIconForEvent(TileObject.scriptedEventName);
			FogCollision.SetActive(true);
			IsVisible = true;
			AnimController.SetBool("Show", true);
			Image.FadeIn();
			FogParticles.gameObject.SetActive(true);
			// Tiles the party has already entered show the visited icon as soon as they appear.
			if (TileObject.hasPartyVisitedHere)
			{
				EventIcon.ShowVisitedIcon();
			}
		}
	}

	public void FadeOut()
	{
		AnimController.SetBool("Show", false);
		Image.FadeOut();
	}

	public void FadeIn()
	{
		AnimController.SetBool("Show", true);
		Image.FadeIn();
	}

	/// <summary>
	/// Shows the scouting icon and returns true only for a tile that meets all of these: it is not
	/// the current tile, not empty, not visited, not yet scouted, its scripted event name does not
	/// parse as an integer, and it is within the guild scouting distance of the current tile. For
	/// example, with distance 2, a tile 3 steps away is rejected.
	/// </summary>
	public bool StartScoutingMode()
	{
		ScoutingHighlightIcon.SetActive(false);
		int scoutingDistance = GuildManager.Instance.Upgrades.GetScoutingDistance();
		int tileDistance = TioDungeons.Instance.MapManager.TileDistance(TioDungeons.Instance.MapManager.CurrentTile, this);
		if (this != TioDungeons.Instance.MapManager.CurrentTile && !TileObject.IsEmpty && !TileObject.hasPartyVisitedHere && !TileObject.wasScouted && tileDistance <= scoutingDistance && !int.TryParse(TileObject.scriptedEventName, out var _))
		{
			ScoutingIcon.SetActive(true);
			return true;
		}
		ScoutingIcon.SetActive(false);
		return false;
	}

	public void EndScoutingMode()
	{
		ScoutingHighlightIcon.SetActive(false);
		ScoutingIcon.SetActive(false);
	}

	public void SetAsCurrent(bool isCurrent)
	{
		if (ScoutIcon != null)
		{
			ScoutIcon.SetActive(false);
		}
		// The event icon slides to y 155 on the current tile and to y 95 on any other.
		StartCoroutine(_PositionEventIcon(isCurrent ? new Vector2(0f, 155f) : new Vector2(0f, 95f)));
		if (isCurrent)
		{
			if (!TileObject.hasPartyVisitedHere)
			{
				// NewTileExplored runs before hasPartyVisitedHere is set, so it still sees the
				// tile as unvisited.
				TioDungeons.Instance.NewTileExplored(this);
				TileObject.hasPartyVisitedHere = true;
				EventIcon.ShowVisitedIcon();
			}
			else
			{
				TioDungeons.Instance.VisitingOldTile(this);
				TioDungeons.Instance.MapManager.IsCamAnimating = false;
			}
			// Both branches leave hasPartyVisitedHere true here, so forcedIconShow is false on
			// this call.
			EventIcon.ShowIcon(TileObject, !TileObject.hasPartyVisitedHere);
			EventManager.Instance.TriggerPlayerMoveToNewTile(this);
		}
	}

	/// <summary>
	/// Waits for the end of the frame before reading the icon's local position, then eases it to
	/// endPos over 0.35 s.
	/// </summary>
	private IEnumerator _PositionEventIcon(Vector2 endPos)
	{
		EventTween.Stop(StopBehavior.AsIs);
		yield return new WaitForEndOfFrame();
		EventTween.Start(EventIcon.transform.localPosition, endPos, 0.35f, ScaleFuncs.SineEaseInOut);
		while (EventTween.State == TweenState.Running)
		{
			EventTween.Update(Time.deltaTime);
			EventIcon.transform.localPosition = EventTween.CurrentValue;
			yield return null;
		}
	}

	void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		// Only left clicks on visible tiles act. In scouting mode only tiles with an active
		// scouting icon are scouted, and outside it the move request goes to TioDungeons with no
		// tile argument.
		if (IsVisible && eventData.button == PointerEventData.InputButton.Left)
		{
			TioInputManager.Instance.SetCursor(CursorType.HAND);
			if (TioDungeons.Instance.AreWeInScoutingMode())
			{
				if (ScoutingIcon.activeSelf)
				{
					ScoutingHighlightIcon.SetActive(false);
					TioDungeons.Instance.ScoutTile(this);
				}
			}
			else
			{
				TioDungeons.Instance.IfCanMoveToTileThenDo();
			}
		}
	}

	/// <summary>
	/// Each fog piece drifts and fades on its own coroutine. The particles run at triple speed with
	/// emission off, so no new fog is spawned.
	/// </summary>
	public void ClearFog()
	{
		if (TopFogVisible)
		{
			TopFogVisible = false;
			foreach (Transform fogPiece in FogContainer.transform)
			{
				StartCoroutine(_clearFog(fogPiece));
			}
			ParticleSystem.MainModule main = FogParticles.main;
			main.simulationSpeed = 3f;
			ParticleSystem.EmissionModule emission = FogParticles.emission;
			emission.enabled = false;
		}
	}

	/// <summary>
	/// Pushes the piece 30 units away from a split at x = 50 and y = -40. For example, a piece at
	/// (20, 10) ends at (-10, 40). After 0.5 s the fade starts on SystemsManager while this
	/// coroutine eases the position over 0.5 s.
	/// </summary>
	private IEnumerator _clearFog(Transform t)
	{
		float finalX = 0f;
		float finalY = 0f;
		if (t.localPosition.x < 50f)
		{
			finalX = t.localPosition.x - 30f;
		}
		else
		{
			finalX = t.localPosition.x + 30f;
		}
		if (t.localPosition.y < -40f)
		{
			finalY = t.localPosition.y - 30f;
		}
		else
		{
			finalY = t.localPosition.y + 30f;
		}
		yield return new WaitForSeconds(0.5f);
		SystemsManager.Instance.StartChildCoroutine(_fadeOutFog(t));
		Vector3Tween tween = new Vector3Tween();
		tween.Start(t.localPosition, new Vector3(finalX, finalY, t.localPosition.z), 0.5f, ScaleFuncs.SineEaseOut);
		while (tween.State == TweenState.Running)
		{
			tween.Update(Time.deltaTime);
			t.localPosition = tween.CurrentValue;
			yield return null;
		}
	}

	private IEnumerator _fadeOutFog(Transform t)
	{
		SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
		FloatTween tween = new FloatTween();
		// The fade is linear from the current alpha to 0 over 0.5 s, and the colour is reset to
		// white on each frame.
		tween.Start(renderer.color.a, 0f, 0.5f, ScaleFuncs.Linear);
		while (tween.State == TweenState.Running)
		{
			tween.Update(Time.deltaTime);
			renderer.color = new Color(1f, 1f, 1f, tween.CurrentValue);
			yield return null;
		}
	}

	public void MoveToTile()
	{
		Highlight.SetActive(false);
		TioDungeons.Instance.SetPartyFiguresPosition(this);
		// The event icon goes to the same raised y 155 that SetAsCurrent uses for the current
		// tile.
		StartCoroutine(_PositionEventIcon(new Vector2(0f, 155f)));
		RemoveHints();
	}

	public void RemoveHints()
	{
	}

	public void RemoveScoutHint()
	{
	}

	/// <summary>
	/// Turns on one direction marker per neighbour path, then highlights the path to the current
	/// tile as blocked if that path is blocked or locked.
	/// </summary>
	private void _doHighlighting()
	{
		Highlight.SetActive(true);
		TioInputManager.Instance.SetCursor(CursorType.MOVE);
		TioDungeons.Instance.SetHighlightedTile(this);
		System.Collections.Generic.List<TilePathObject> neighborPaths = TioDungeons.Instance.MapManager.GetNeighborPaths(TileObject);
		foreach (TilePathObject neighborPath in neighborPaths)
		{
			// The neighbour is whichever end of the path is not this tile.
			TileObject otherTile = ((neighborPath.TileA != TileObject) ? neighborPath.TileA : neighborPath.TileB);
			if (TileObject.x > otherTile.x && TileObject.y == otherTile.y)
			{
				HighlightPathLeft.SetActive(true);
				continue;
			}
			if (TileObject.x < otherTile.x && TileObject.y == otherTile.y)
			{
				HighlightPathRight.SetActive(true);
				continue;
			}
			if (TileObject.x == otherTile.x && TileObject.y < otherTile.y)
			{
				HighlightPathDown.SetActive(true);
				continue;
			}
			// Any neighbour that is not left, right or below falls through to up, including one
			// with smaller y and one that differs on both axes.
			HighlightPathUp.SetActive(true);
		}
		TilePathObject tilePath = TioDungeons.Instance.MapManager.GetTilePath(TileObject, TioDungeons.Instance.MapManager.CurrentTile.TileObject);
		if (tilePath != null && (tilePath.Blocked || tilePath.Locked))
		{
			tilePath.SetHighlightBlockedPath(true);
		}
	}

	void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
	{
		// The check against the highlighted tile keeps the hover sound and highlighting from
		// running again while the pointer stays on the same tile.
		if (IsVisible && !(TioDungeons.Instance.CurHighlightedTile == this))
		{
			FModSounds.Instance.PlayOneShot(FModEvents.HoverOverTile);
			_doHighlighting();
			if (TioDungeons.Instance.AreWeInScoutingMode())
			{
				if (ScoutingIcon.activeSelf)
				{
					ScoutingHighlightIcon.SetActive(true);
				}
				TioInputManager.Instance.SetCursor(CursorType.HAND);
			}
			else
			{
				TioDungeons.Instance.MapManager.ShowPathToTilePreview(this);
			}
		}
	}

	void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
	{
		// The route preview is hidden even for invisible tiles, before the visibility check. The
		// rest undoes _doHighlighting and the scouting highlight.
		TioDungeons.Instance.MapManager.HidePathToTilePreview();
		if (!IsVisible)
		{
			return;
		}
		HighlightPathUp.SetActive(false);
		HighlightPathRight.SetActive(false);
		HighlightPathDown.SetActive(false);
		HighlightPathLeft.SetActive(false);
		ScoutingHighlightIcon.SetActive(false);
		TioDungeons.Instance.SetHighlightedTile(null);
		ScoutIcon.SetActive(false);
		Highlight.SetActive(false);
		TioInputManager.Instance.SetCursor(CursorType.HAND);
		TilePathObject tilePath = TioDungeons.Instance.MapManager.GetTilePath(TileObject, TioDungeons.Instance.MapManager.CurrentTile.TileObject);
		if (tilePath != null)
		{
			// Blocked and locked paths both get their blocked highlight cleared, matching the two
			// cases that _doHighlighting turns on.
			if (tilePath.Blocked)
			{
				tilePath.SetHighlightBlockedPath(false);
			}
			else if (tilePath.Locked)
			{
				tilePath.SetHighlightBlockedPath(false);
			}
		}
	}
}
