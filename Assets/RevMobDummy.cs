public static class RevMobDummy
{
	public static RevMobDummyHelper RevmobPlugin
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Plugin presence is fixed once at type initialization.
	/// </summary>
	static RevMobDummy()
	{
		RevmobPlugin = new RevMobDummyHelper();
		RevmobPlugin.Init();
	}
}
