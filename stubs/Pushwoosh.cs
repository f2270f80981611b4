// Stand-in for the Pushwoosh SDK's local notifications: prints what is cleared and scheduled.
using UnityEngine;

public static class Pushwoosh
{
	public static void ClearLocalNotifications()
	{
		Debug.Log("Pushwoosh: local notifications cleared");
	}

	public static void ScheduleLocalNotification(string text, int delaySeconds)
	{
		Debug.Log("Pushwoosh: local notification '" + text + "' in " + delaySeconds + " s");
	}
}
