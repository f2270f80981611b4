/*
 * Stores the AdServer address and application code as two text keys; on Init it starts AdServer
 * with them, and on Terminate it stops it. InitPluginKeys must run before the properties or
 * HandleEvent read the keys, because pluginKeys is null until then.
 */
using System.Collections.Generic;

namespace Velvovex
{
    /// <summary>
    /// The AdServer module: its keys are the server address and the application code there.
    /// </summary>
    [AutoGenContainer("AdServer", "Own ad server")]
    public class AdServerPM : IEventListener
    {
        [AutoGenValue("ServerAddress", "AdServer address")]
        public string ServerAddress
        {
            get { return pluginKeys[0]; }
            set { pluginKeys[0] = value; }
        }

        [AutoGenValue("ApplicationCode", "Application code on the AdServer")]
        public string ApplicationCode
        {
            get { return pluginKeys[1]; }
            set { pluginKeys[1] = value; }
        }

        public override void DrawContent()
        {
        }

        public override void HandleEvent(PluginEvent eventType, PluginsManager manager)
        {
            switch (eventType)
            {
                case PluginEvent.Init:
                    // The code is stored as text but passed as an int, so "12" becomes 12; an
                    // empty or non-numeric key makes int.Parse throw here.
                    AdServer.Init(pluginKeys[0], int.Parse(pluginKeys[1]));
                    break;
                case PluginEvent.Terminate:
                    AdServer.Stop();
                    break;
            }
        }

        public override void InitPluginKeys()
        {
            pluginKeys = new List<string>();
            pluginKeys.Add(string.Empty);
            pluginKeys.Add(string.Empty);
        }
    }
}
