public static class UpsightDummy
{
	public static UpsightDummyHelper UpsightPlugin
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Plugin presence is fixed once at type initialization.
	/// </summary>
	static UpsightDummy()
	{
		UpsightPlugin = new UpsightDummyHelper();
		UpsightPlugin.Init();
	}
}
