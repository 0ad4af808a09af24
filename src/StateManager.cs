/// <summary>
/// Holds the current game state and reports each real change, with the old and new state, to
/// EventManager when one exists; setting the current state again does nothing.
/// </summary>
public class StateManager
{
	private GameState mCurrentGameState = GameState.NONE;

	public GameState CurrentGameState
	{
		get { return mCurrentGameState; }
	}

	public void InitializeState()
	{
		ChangeGameState(GameState.NONE);
	}

	public void ChangeGameState(GameState newState)
	{
		if (newState == mCurrentGameState)
		{
			return;
		}
		GameState prev = mCurrentGameState;
		mCurrentGameState = newState;
		if (EventManager.Instance != null)
		{
			EventManager.Instance.TriggerGameStateChanged(prev, newState);
		}
	}
}
