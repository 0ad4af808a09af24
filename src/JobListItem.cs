/*
 * Represents one row in the job list of an AssignJobPopup. SetJob shows the job name and how many
 * roster members currently hold that job. Selecting the row reports the job back to Screen.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class JobListItem : GridListItem
{
	public CharacterJobs Job;

	[SerializeField]
	private TextMeshProUGUI Name;

	[SerializeField]
	private TextMeshProUGUI Number;

	[SerializeField]
	private GameObject BG;

	[SerializeField]
	private GameObject LockIcon;

	[SerializeField]
	public GameObject SelectedObjectFrame;

	public AssignJobPopup Screen;

	public void SetBGVisibility(bool active)
	{
		BG.SetActive(active);
	}

	public void SetLocked()
	{
		LockIcon.SetActive(true);
	}

	public void SetJob(CharacterJobs j)
	{
		Job = j;
		Name.SetText(Job.Name);
		int holders = 0;
		// Each roster member whose Job equals this JobEnum adds one to the count, so three holders
		// show as "3 " followed by RosterIcon.
		foreach (BaseClass member in GuildManager.Instance.GetRoster())
		{
			if (member.Job == Job.JobEnum)
			{
				holders++;
			}
		}
		Number.SetText(holders + " " + Utility.RosterIcon);
	}

	/// <summary>
	/// The base selection handling runs first, and then Screen is told about the job, so Screen
	/// must be assigned before the row can be selected.
	/// </summary>
	public override void OnSelect(PointerEventData eventData)
	{
		base.OnSelect(eventData);
		Screen.SelectJob(Job);
	}
}
