/// <summary>
/// Holds the current GameState and announces each change through EventManager.
/// </summary>
public class StateManager
{
	private GameState mCurrentGameState = GameState.NONE;

	public GameState CurrentGameState
	{
		get { return mCurrentGameState; }
	}

	/// <summary>
	/// Back to the state of a fresh start, as before a new game.
	/// </summary>
	public void InitializeState()
	{
		ChangeGameState(GameState.NONE);
	}

	/// <summary>
	/// Sets the new state and tells listeners the previous and new one. Setting the state it is
	/// already in changes nothing and announces nothing.
	/// </summary>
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
