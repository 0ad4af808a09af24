/*
 * Exercises input routing, game-state changes, options loading, the camera queue and a scroll list
 * on an empty scene. Each test gets a fresh persistent-data folder through an environment
 * variable, which is set before the game starts and removed on dispose. Recording screens show the
 * routing: the screen made later gets a key first, a screen that handles it stops it, and a
 * solo-focus screen keeps it from the rest while enabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A screen that takes one action and records what it got; HandledResult says whether it keeps
	/// the input from the screens below it.
	/// </summary>
	public class RecordingScreen : InputHandlerBase
	{
		/// <summary>
		/// Action is read once, in OnEnable, when the screen registers its handler.
		/// </summary>
		public string Action = "Confirm";
		public bool HandledResult = true;
		public List<string> Received = new List<string>();

		public override void OnEnable()
		{
			base.OnEnable();
			Inputs.Add(TioInputManager.Instance.RegisterInput(Action, Handle, this));
		}

		private bool Handle(string action, HandledInputObject value)
		{
			Received.Add(action);
			// True keeps the action from older screens; false lets it fall through to them, as the
			// routing tests check.
			return HandledResult;
		}
	}

	[Collection("Engine")]
	public class SystemsTests : IDisposable
	{
		private readonly string mPersistent;

		public SystemsTests()
		{
			mPersistent = Path.Combine(Path.GetTempPath(), "systems-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", mPersistent);
			Program.Start(false);
			// The scene load takes effect on the next frame, so one frame runs before any test
			// builds its objects.
			UnityEngine.SceneManagement.SceneManager.LoadScene("Empty");
			EngineHost.RunFrame();
			// BlockInput is static, so it is cleared for each test instead of carrying over from
			// an earlier one.
			TioInputManager.BlockInput = false;
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", null);
			if (Directory.Exists(mPersistent)) Directory.Delete(mPersistent, true);
		}

		private static RecordingScreen MakeScreen(string name, bool handled = true)
		{
			GameObject go = new GameObject(name);
			// Built inactive so that OnEnable, and with it the input registration, waits until
			// setup is done and the object is activated.
			go.SetActive(false);
			RecordingScreen s = go.AddComponent<RecordingScreen>();
			s.HandledResult = handled;
			go.SetActive(true);
			return s;
		}

		private static void Press(string key)
		{
			EngineHost.PressKey(key);
			EngineHost.RunFrame();
		}

		[Fact]
		public void KeyPressReachesTheNewestScreenAndStopsWhenHandled()
		{
			RecordingScreen older = MakeScreen("Older");
			RecordingScreen newer = MakeScreen("Newer");
			Press("Enter");
			Assert.Single(newer.Received);
			Assert.Empty(older.Received);

			// Now unhandled, the next press reaches the newer screen and then the older one:
			// counts 2 and 1.
			newer.HandledResult = false;
			Press("Enter");
			Assert.Equal(2, newer.Received.Count);
			Assert.Single(older.Received);
		}

		[Fact]
		public void SoloFocusScreenTakesAllInputUntilItIsDisabled()
		{
			RecordingScreen popup = MakeScreen("Popup", false);
			// Solo focus holds even though the popup does not handle the action, so the world
			// screen gets nothing.
			popup.HasSoloFocus = true;
			RecordingScreen world = MakeScreen("World", false);

			Press("Enter");
			Assert.Single(popup.Received);
			Assert.Empty(world.Received);

			// Disabling the popup releases its focus: the next press reaches only the world
			// screen.
			popup.gameObject.SetActive(false);
			Press("Enter");
			Assert.Single(world.Received);
			Assert.Single(popup.Received);
		}

		[Fact]
		public void BlockedOrAlreadyUsedActionsReachNoScreen()
		{
			RecordingScreen screen = MakeScreen("Screen");
			TioInputManager.BlockInput = true;
			Press("Enter");
			Assert.Empty(screen.Received);
			Assert.False(TioInputManager.Instance.HandleInput("Confirm").AsBool);
			TioInputManager.BlockInput = false;

			EngineHost.PressKey("Enter");
			// Marking Confirm as used after the key but before the frame keeps it from every
			// screen. The next plain press gets through, so the mark does not stay.
			TioInputManager.Instance.ActionsUsedThisFrame.Add("Confirm");
			EngineHost.RunFrame();
			Assert.Empty(screen.Received);

			Press("Enter");
			Assert.Single(screen.Received);
		}

		[Fact]
		public void CloseOnCancelClosesTheScreenAndReleasesItsInput()
		{
			// AddComponent on an active object runs OnEnable at once, so the screen is listening
			// before the first press.
			ClosingScreen screen = new GameObject("Closing").AddComponent<ClosingScreen>();
			Press("Escape");
			Assert.Equal(1, screen.Closed);
			Press("Escape");
			Assert.Equal(1, screen.Closed);
		}

		public class ClosingScreen : InputHandlerBase
		{
			public int Closed;
			public override void OnEnable()
			{
				base.OnEnable();
				AddCloseOnCancel();
				HasSoloFocus = true;
			}
			protected override void OnCloseButton()
			{
				Closed++;
				base.OnCloseButton();
			}
		}

		[Fact]
		public void StateChangesAreAnnouncedOnceWithThePreviousState()
		{
			StateManager sm = new StateManager();
			List<string> seen = new List<string>();
			// The handler is removed in finally because EventManager's instance outlives the test.
			EventManager.GameStateChanged cb = (prev, next) => seen.Add(prev + ">" + next);
			EventManager.Instance.OnGameStateChanged += cb;
			try
			{
				sm.ChangeGameState(GameState.Combat);
				sm.ChangeGameState(GameState.Combat);
				sm.ChangeGameState(GameState.ScriptedEvent);
				sm.InitializeState();
			}
			finally
			{
				EventManager.Instance.OnGameStateChanged -= cb;
			}
			// The repeated change to Combat is not announced, and InitializeState goes back to
			// NONE with its own announcement.
			Assert.Equal(new[] { "NONE>Combat", "Combat>ScriptedEvent", "ScriptedEvent>NONE" }, seen);
			Assert.Equal(GameState.NONE, sm.CurrentGameState);
		}

		[Fact]
		public void UnreadableOptionsFileFallsBackToDefaults()
		{
			Directory.CreateDirectory(mPersistent);
			File.WriteAllText(Path.Combine(mPersistent, GlobalPrefabs.OPTIONS_FILE_NAME), "{ not json");
			GlobalPrefabs gp = GlobalPrefabs.Instance;
			// FPS 30 is set beforehand; after the broken file is read, the options still hold it.
			gp.SystemOptions = new GameOptionsJsonObject { FPS = 30 };
			gp.LoadGlobalOptionsFile();
			Assert.Equal(30, gp.SystemOptions.FPS);
			Assert.Equal("Data", gp.WorkingDirectory);
		}

		[Fact]
		public void CameraPansToEachQueuedFocusThenFollowsWhatTheQueueNames()
		{
			GameObject cam = new GameObject("Camera");
			cam.transform.position = new Vector3(0, 0, -10);
			CameraAnimManager cm = cam.AddComponent<CameraAnimManager>();
			cm.ForceOrthoSize = false;
			GameObject target = new GameObject("Target");
			target.transform.position = new Vector3(50, 60, 0);

			cm.AddCameraFocus(new Vector3(10, 20, 0), 0.1f, 0.1f);
			cm.AddQueueEmptyFocus(target.transform);
			Assert.True(cm.IsCombatCameraAnimating);
			EngineHost.RunFrames(30);
			Assert.False(cm.IsCombatCameraAnimating);
			// The camera ends on the target's x and y but keeps its own z of -10.
			Assert.Equal(new Vector3(50, 60, -10), cam.transform.position);
		}

		[Fact]
		public void ScrollListMovesItsFocusAndSelectsOnConfirm()
		{
			GameObject root = new GameObject("List");
			TioScrollRect list = root.AddComponent<TioScrollRect>();
			GameObject content = new GameObject("Content");
			list.content = content.AddComponent<RectTransform>();
			content.transform.SetParent(root.transform, false);
			List<GridListItem> items = new List<GridListItem>();
			GridListItem chosen = null;
			for (int i = 0; i < 3; i++)
			{
				GameObject row = new GameObject("Row" + i);
				row.AddComponent<RectTransform>();
				row.transform.SetParent(content.transform, false);
				GridListItem item = row.AddComponent<GridListItem>();
				item.SelectedCallback = (element, data) => chosen = element;
				items.Add(item);
			}
			HandledInputObject down = new HandledInputObject(new Vector2(0, -1));
			// With nothing highlighted yet, the first move down lands on the first row.
			Assert.True(list.HandleInput("Move", down));
			Assert.Same(items[0], list.CurrentHighlight);
			list.HandleInput("Move", down);
			list.HandleInput("Move", down);
			// This fourth move down meets the end of the list, so the highlight stays on the row
			// at index 2.
			list.HandleInput("Move", down);
			Assert.Same(items[2], list.CurrentHighlight);
			list.HandleInput("Move", new HandledInputObject(new Vector2(0, 1)));
			Assert.True(list.HandleInput("Confirm", new HandledInputObject(true)));
			Assert.Same(items[1], chosen);
			Assert.Same(items[1], list.CurrentSelection);
			// Cancel returns false: the list leaves it unhandled.
			Assert.False(list.HandleInput("Cancel", new HandledInputObject(true)));
		}
	}
}
