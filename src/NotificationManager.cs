using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The feed of world and company notifications, oldest first.
/// </summary>
public class NotificationManager : MonoBehaviour
{
	private static NotificationManager _instance;

	/// <summary>
	/// The one on the main systems object; made on first use when there is none.
	/// </summary>
	public static NotificationManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<NotificationManager>();
				if (_instance == null)
				{
					GameObject go = new GameObject("NotificationManager");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<NotificationManager>();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Older notifications drop off the feed past this many.
	/// </summary>
	public const int MAX_NOTIFICATIONS = 100;

	public readonly List<NotificationEvent> Notifications = new List<NotificationEvent>();

	public void AddNotification(NotificationEvent notification)
	{
		Notifications.Add(notification);
		if (Notifications.Count > MAX_NOTIFICATIONS)
		{
			Notifications.RemoveAt(0);
		}
		Debug.Log("Notification (" + notification.Type + ", day " + notification.Day + "): " + notification.Text);
	}
}
