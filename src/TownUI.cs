/*
 * Remembers the city the town screen was last set up for and resets its town mode, with the
 * scene's single instance reached through a lazily found static accessor.
 */
using UnityEngine;

public class TownUI : MonoBehaviour
{
	private enum CurrentTownState
	{
		RECRUITING,
		STORE,
		HOSPITAL,
		GUILD,
		QUESTS,
		NONE
	}

	private Vector2 mScrollingPos = Vector2.zero;

	private static TownUI _instance;

	private CurrentTownState mCurrentTownState;

	private CityDetails mCurrentTravelDestinationObj;

	public static TownUI Instance
	{
		get
		{
			if (_instance == null)
			{
				// Found by a scene search on first use and cached; if none exists, null is
				// returned and the search runs again on the next access.
				_instance = Object.FindObjectOfType(typeof(TownUI)) as TownUI;
			}
			return _instance;
		}
	}

	public CityDetails CurrentTravelDestinationObj => mCurrentTravelDestinationObj;

	private void Start()
	{
		mCurrentTownState = CurrentTownState.NONE;
	}

	private void Update()
	{
	}

	public void InitTown(CityDetails city)
	{
		mCurrentTravelDestinationObj = city;
		mCurrentTownState = CurrentTownState.NONE;
	}
}
