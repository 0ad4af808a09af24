/*
 * Displays one history entry as a title and a body text, both set through SetDetails.
 */
using TMPro;
using UnityEngine;

public class GuildMemberHistoryListItem : MonoBehaviour
{
	private RectTransform RT;

	[SerializeField]
	private TextMeshProUGUI Title;

	[SerializeField]
	private TextMeshProUGUI Text;

	public virtual void Awake()
	{
		RT = GetComponent<RectTransform>();
	}

	public void SetDetails(string title, string text)
	{
		Title.SetText(title);
		Text.SetText(text);
	}
}
