// Stand-in for the MoPub banner SDK: it always has a placeholder banner, and prints when the banner
// is shown, hidden or moved. The placement of an anchor is its point on the screen.
using UnityEngine;

public enum MoPubPosType
{
	FollowGameObjectPos,
}

public static class MoPub
{
	public static bool HasAd
	{
		get { return true; }
	}

	public static void HideBanner(bool hidden)
	{
		Debug.Log(hidden ? "MoPub: banner hidden" : "MoPub: banner shown");
	}

	public static void Reposition(int index, int x, int y)
	{
		Debug.Log("MoPub: banner " + index + " at " + x + ", " + y);
	}

	public static float GetPlacementCoordX(MoPubPosType type, Transform anchor, Camera camera)
	{
		return camera.WorldToScreenPoint(anchor.position).x;
	}

	public static float GetPlacementCoordY(MoPubPosType type, Transform anchor, Camera camera)
	{
		return camera.WorldToScreenPoint(anchor.position).y;
	}
}
