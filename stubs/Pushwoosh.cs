// Stand-in for the Pushwoosh SDK's local notifications: keeps the scheduled ones and prints them.
using System.Collections.Generic;
using UnityEngine;

public static class Pushwoosh
{
	private static readonly List<KeyValuePair<string, int>> scheduled = new List<KeyValuePair<string, int>>();

	public static void ClearLocalNotifications()
	{
		scheduled.Clear();
		Debug.Log("Pushwoosh: local notifications cleared");
	}

	public static void ScheduleLocalNotification(string text, int delaySeconds)
	{
		scheduled.Add(new KeyValuePair<string, int>(text, delaySeconds));
		Debug.Log("Pushwoosh: local notification '" + text + "' in " + delaySeconds + " s");
	}
}
