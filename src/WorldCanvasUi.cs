/*
 * Routes world-map hotkeys to the company screens and menus, and keeps a UI camera's zoom in step
 * with the main camera. OnEnable registers every named action with the input manager, and all of
 * them point at HandleInput. HandleInput ignores every action while the simulation runs, the
 * scourge-attack camera animates or a scripted event plays. Otherwise it opens the matching screen
 * on a press and reports whether it acted.
 */
using TIO;
using TIO.Quests;
using TMPro;
using TinyTween;
using UnityEngine;
using UnityEngine.UI;

public class WorldCanvasUi : InputHandlerBase
{
	[SerializeField]
	private Camera UiCamera;

	[SerializeField]
	private CanvasGroup Fader;

	public override void OnEnable()
	{
		base.OnEnable();
		HasSoloFocus = false;
		Inputs.Add(TioInputManager.Instance.RegisterInput("Open Company Management", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("OpenMenu", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("Open History", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("Open Reputation", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("OpenCodex", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("Open Upgrades", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("Open Inventory", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));
	}

	public void Awake()
	{
		if (Fader != null)
		{
			// The fader starts fully transparent, and the null check lets scenes without a fader
			// skip this step.
			Fader.alpha = 0f;
		}
	}

	public void Update()
	{
		if (UiCamera != null)
		{
			// This is copied every frame, so whatever this camera renders follows the main
			// camera's zoom; Camera.main must exist whenever UiCamera is assigned.
			UiCamera.orthographicSize = Camera.main.orthographicSize;
		}
	}

	public void ShowGuildManagement()
	{
		SystemsManager.Instance.ShowGuildManagement("", null);
	}

	public void HideGuildManagement()
	{
		SystemsManager.Instance.HideGuildManagement();
	}

	public bool HandleInput(string action, HandledInputObject inputValue)
	{
		bool result = false;
		// While any of these conditions holds, every action returns false and no screen opens.
		if (WorldInfo.Instance.IsSimRunning || WorldInfo.Instance.WorldMap._animatingScourgeAttackCamera || SystemsManager.Instance.StateManager.CurrentGameState == GameState.ScriptedEvent)
		{
			return false;
		}
		switch (action)
		{
		case "Open Company Management":
			// Only the pressed state (AsBool true) acts; otherwise the case falls through with
			// result still false, and the same pattern holds for every case below.
			if (inputValue.AsBool)
			{
				ShowGuildManagement();
				result = true;
			}
			break;
		case "Cancel":
			if (inputValue.AsBool)
			{
				// Cancel only hides the company management screen; it does not close the other
				// screens opened here.
				HideGuildManagement();
				result = true;
			}
			break;
		case "OpenMenu":
			if (inputValue.AsBool)
			{
				SystemsManager.Instance.ShowHideOptions();
				result = true;
			}
			break;
		case "Open History":
			if (inputValue.AsBool)
			{
				result = true;
				SystemsManager.Instance.ShowHistory();
			}
			break;
		case "Open Reputation":
			if (inputValue.AsBool)
			{
				result = true;
				SystemsManager.Instance.ShowRep();
			}
			break;
		case "OpenCodex":
			if (inputValue.AsBool)
			{
				result = true;
				CodexDatabase.Instance.ShowCodex("");
			}
			break;
		case "Open Upgrades":
			if (inputValue.AsBool)
			{
				result = true;
				SystemsManager.Instance.ShowHideGuildManagementUpgradeScreen();
			}
			break;
		case "Open Inventory":
			if (inputValue.AsBool)
			{
				result = true;
				SystemsManager.Instance.ShowStorage();
			}
			break;
		}
		return result;
	}
}
