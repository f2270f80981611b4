/// <summary>
/// Creates one PushwooshDummyHelper on first use and runs its Init. HasPushwooshPlugin is true only
/// when the helper reports Present.
/// </summary>
public static class PushwooshDummy
{
	public static PushwooshDummyHelper PushwooshPlugin
	{
		get;
		private set;
	}
	public static bool HasPushwooshPlugin
	{
		get
		{
			return PushwooshPlugin != null && PushwooshPlugin.Present;
		}
	}
	
	static PushwooshDummy()
	{
		PushwooshPlugin = new PushwooshDummyHelper();
		PushwooshPlugin.Init();
	}
}
