// Stand-in for the AdServer Java plugin (com.alvolor.adserverunity.AdServerUnityPlugin): it answers
// whether an app is installed on the device, whose list of installed apps is empty at start.
using System.Collections.Generic;

namespace com.alvolor.adserverunity
{
	public class AdServerUnityPlugin
	{
		private static readonly List<string> installed = new List<string>();

		public static AdServerUnityPlugin instance(bool devMode)
		{
			return new AdServerUnityPlugin();
		}

		// Installs an app on the stand-in device.
		public static void install(string bundle)
		{
			installed.Add(bundle);
		}

		public bool checkApplicationInstalled(string bundle)
		{
			return installed.Contains(bundle);
		}
	}
}
