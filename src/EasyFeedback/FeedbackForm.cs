using UnityEngine;

namespace EasyFeedback
{
	/// <summary>
	/// The bug report form opened from the options menu. It sits hidden under the global objects
	/// until shown.
	/// </summary>
	public class FeedbackForm : MonoBehaviour
	{
		public bool IsShown
		{
			get { return gameObject.activeSelf; }
		}

		public void Show()
		{
			gameObject.SetActive(true);
			transform.SetAsLastSibling();
		}
	}
}
