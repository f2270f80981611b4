/// <summary>
/// Lifecycle events that PluginsManager hands to each plugin module's HandleEvent.
/// </summary>
public enum PluginEvent
{
	Init,
	Pause,
	Resume,
	Terminate,
}
