/*
 * Keeps a capped, rolling log of notifications on one shared component, and echoes each new entry
 * to the Unity console.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotificationManager : MonoBehaviour
{
	private static NotificationManager _instance;

	/// <summary>
	/// On first use this looks for a manager already in the scene. If there is none, it creates one
	/// on a new object that is kept across scene loads.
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

	public const int MAX_NOTIFICATIONS = 100;

	public readonly List<NotificationEvent> Notifications = new List<NotificationEvent>();

	public void AddNotification(NotificationEvent notification)
	{
		Notifications.Add(notification);
		// Once the list passes the cap the oldest entry is dropped, so the list never holds more
		// than 100: adding the 101st removes index 0.
		if (Notifications.Count > MAX_NOTIFICATIONS)
		{
			Notifications.RemoveAt(0);
		}
		Debug.Log("Notification (" + notification.Type + ", day " + notification.Day + "): " + notification.Text);
	}
}
