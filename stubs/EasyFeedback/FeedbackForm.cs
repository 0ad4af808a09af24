// Stand-in for the Easy Feedback form (EasyFeedback.FeedbackForm), the outside library's bug report form that the
// pause menu's Report bug shows. Written from the game's callers; nothing is sent anywhere.
using UnityEngine;

namespace EasyFeedback
{
	public class FeedbackForm : MonoBehaviour
	{
		public void Show()
		{
			gameObject.SetActive(true);
			transform.SetAsLastSibling();
		}
	}
}
