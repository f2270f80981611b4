// Stand-in for the Countly analytics SDK: prints the events posted to it. It sends nothing over the
// network.
using System.Linq;
using UnityEngine;

public class Countly
{
	private static Countly instance;

	public static Countly Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Countly();
			}
			return instance;
		}
	}

	public void Init(string serverUrl, string appKey, string appVersion)
	{
		Debug.Log("Countly: init " + appKey + " " + appVersion);
	}

	public void PostEvent(CountlyEvent e)
	{
		Debug.Log("Countly: event " + e.Key + " x" + e.Count + " " + string.Join(", ", e.Segmentation.Select(s => s.Key + "=" + s.Value)));
	}
}
