/// <summary>
/// Creates and initialises one MoPubDummyHelper on first use. HasMoPubPlugin reports the helper's
/// Present flag.
/// </summary>
public static class MoPubDummy
{
	public static MoPubDummyHelper MoPubPlugin
	{
		get;
		private set;
	}
	public static bool HasMoPubPlugin
	{
		get
		{
			return MoPubPlugin != null && MoPubPlugin.Present;
		}
	}
	
	static MoPubDummy()
	{
		MoPubPlugin = new MoPubDummyHelper();
		MoPubPlugin.Init();
	}
}
