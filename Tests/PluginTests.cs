/*
 * Drives the player through command scripts and checks the printed log for each plugin's
 * behaviour: interstitials, banners, hotlinks, pushes, analytics, recorders and the AdServer
 * utilities. Each test passes PlayerRun.Run a script, and sometimes settings such as a data folder
 * or a cleared key, then matches lines in the returned output. Timing rests on the engine's 0.02 s
 * frame: a "wait" of N seconds runs round(N / 0.02) frames. Messages from the Java side arrive one
 * frame after they are sent. Results and callbacks show up as "= value" and "callback(...)" lines.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// What the plugins do, run from the Player, then the rules they rest on.
public class PluginTests
{
	/// <summary>
	/// Counts literal, non-overlapping occurrences, because the text is escaped first: Count("a.a",
	/// ".") is 1, not the 3 that an unescaped "." would match.
	/// </summary>
	private static int Count(string output, string text)
	{
		return Regex.Matches(output, Regex.Escape(text)).Count;
	}

	// A data folder of the test's own whose Resources hold these AdServer properties.
	private static string Data(string properties)
	{
		// A fresh temporary folder on each call, so runs never share a properties file.
		string data = Directory.CreateTempSubdirectory().FullName;
		Directory.CreateDirectory(Path.Combine(data, "Resources", "AdServer"));
		File.WriteAllText(Path.Combine(data, "Resources", "AdServer", "AdServerDefaultProps.txt"),
			"{\"app\": {\"id\": \"12\"}, \"links\": [], " + properties.Replace('\'', '"') + "}");
		// The returned string is handed to PlayerRun.Run as a setting for Application.dataPath,
		// which the engine exposes as settable.
		return "Application.dataPath=" + data;
	}

	[Fact]
	public void AdServerInitsFromTheBundledPropertiesOnTheNextFrame()
	{
		// "wait 0.02" is exactly one frame. So the first call reports not inited, and the second,
		// after the next frame, reports inited.
		string output = PlayerRun.Run("call Velvovex.AdServer.get_isInited; wait 0.02; call Velvovex.AdServer.get_isInited");
		Assert.Contains("AdServer::Load propertes from local", output);
		Assert.Contains("= False", output.Before("> wait"));
		Assert.Contains("= True", output.After("> wait"));
	}

	[Fact]
	public void StartupInterstitialAfterEnablePluginWorkAndTheStartDelay()
	{
		// The startup interstitial must not appear before the last half-second, yet must appear
		// exactly once in the run as a whole.
		string output = PlayerRun.Run("wait 3; call Velvovex.AdServer.EnablePluginWork; wait 0.9; wait 0.5");
		Assert.DoesNotContain("interstitial shown", output.Before("> wait 0.5"));
		Assert.Equal(1, Count(output, "interstitial shown"));
	}

	[Fact]
	public void CustomInterstitialOnEveryThirdCallQueuedByMaskAndOrder()
	{
		// Four calls spaced 0.2 s apart, which is 10 frames each.
		string output = PlayerRun.Run("wait 0.1; " + string.Concat(Enumerable.Repeat("call Velvovex.AdServer.ShowInterstitial menu; wait 0.2; ", 4)));
		// The results are True, False, False, True, so the first and fourth calls show.
		Assert.Equal(new[] { "True", "False", "False", "True" }, Regex.Matches(output, "= (\\w+)").Select(m => m.Groups[1].Value));
		// Everything up to the first False result belongs to the first call.
		string first = output.Before("= False");
		Assert.Contains("AdMob: interstitial shown", first.Before("Chartboost: interstitial shown"));
		Assert.Contains("callback()", first.After("Chartboost: interstitial shown"));
		Assert.DoesNotContain("AdBuddiz", output);

		// With these properties, both calls return True and both show through the same network.
		output = PlayerRun.Run("wait 0.1; call Velvovex.AdServer.ShowInterstitial menu; wait 0.2; call Velvovex.AdServer.ShowInterstitial menu; wait 0.2", Data(
			"'screen_ads': [{'name': 'menu', 'enable': '1', 'type': '8', 'q': ['8'], 'info': {'showtype': '1'}}], 'banner_ads': []"));
		Assert.Equal(2, Count(output, "= True"));
		Assert.Equal(2, Count(output, "AdMob: interstitial shown"));
	}

	[Fact]
	public void InterstitialAnchorShowsWhenEnabled()
	{
		Assert.Contains("AdMob: interstitial shown", PlayerRun.Run("wait 0.1; enable InterstitialAnchor; wait 0.2").After("> enable"));
	}

	[Fact]
	public void HarmlessMistakesShowNothing()
	{
		// Clearing these two keys leaves nothing to show. The unknown name and the "start" screen
		// both return False.
		string output = PlayerRun.Run("wait 0.1; enable InterstitialAnchor; call Velvovex.AdServer.ShowInterstitial nosuch; call Velvovex.AdServer.ShowInterstitial start; wait 0.2",
			"InterstitialAnchor.InterstitialCode=", "ChartboostPM.AndroidAppID=");
		Assert.Contains("Warning: Ключи для Chartboost не установлены", output);
		Assert.DoesNotContain("Chartboost: init", output);
		Assert.Equal(2, Count(output, "= False"));
		Assert.DoesNotContain("interstitial shown", output);
	}

	[Fact]
	public void ExitInterstitialIsShownOnce()
	{
		// The first call returns False, the second True, and the ad is shown only once between
		// them.
		string output = PlayerRun.Run("wait 0.1; call Velvovex.AdServer.OnCloseInterstitial; wait 0.2; call Velvovex.AdServer.OnCloseInterstitial; wait 0.2");
		Assert.Contains("= False", output.Before("> wait 0.2"));
		Assert.Contains("= True", output.After("> wait 0.2"));
		Assert.Equal(1, Count(output, "Chartboost: interstitial shown"));
	}

	[Fact]
	public void TimeIntervalInterstitialAfterItsInterval()
	{
		// "wait 59" runs 2950 frames. One interstitial falls in that span and one more in the
		// following 2 s.
		string output = PlayerRun.Run("call Velvovex.AdServer.EnablePluginWork; wait 59; wait 2");
		Assert.Equal(1, Count(output.Before("> wait 2"), "interstitial shown"));
		Assert.Equal(1, Count(output.After("> wait 2"), "interstitial shown"));
	}

	[Fact]
	public void TapInterstitialAfterItsCountOfTaps()
	{
		// Fifteen clicks followed by one more after a pause. Exactly one interstitial falls on
		// each side of the "wait 1" echo.
		string output = PlayerRun.Run("call Velvovex.AdServer.EnablePluginWork; wait 2; " + string.Concat(Enumerable.Repeat("click 10 10; ", 15)) + "wait 1; click 10 10; wait 0.1");
		Assert.Equal(1, Count(output.Before("> wait 1"), "interstitial shown"));
		Assert.Equal(1, Count(output.After("> wait 1"), "interstitial shown"));
	}

	[Fact]
	public void IntervalInterstitialIsPickedByWeightedChance()
	{
		// The weights are 0, 0 and 1.5, so only the network with the nonzero weight is ever
		// picked. Over 4.5 s (225 frames) at an interval of 1, it shows four times.
		string output = PlayerRun.Run("call Velvovex.AdServer.EnablePluginWork; wait 4.5", Data(
			"'screen_ads': [{'name': 'interval', 'enable': '1', 'type': '127', 'info': {'interval': '1', 'Chartboost': '0', 'AdBuddiz': '0', 'AdMob': '1.5'}}], 'banner_ads': []"));
		Assert.Equal(4, Count(output, "AdMob: interstitial shown"));
		Assert.DoesNotContain("Chartboost: interstitial shown", output);
	}

	[Fact]
	public void OneModeFailsThroughAnAbsentNetworkAndStillCloses()
	{
		string output = PlayerRun.Run("wait 0.1; call Velvovex.AdServer.ShowInterstitial menu", Data(
			"'screen_ads': [{'name': 'menu', 'enable': '1', 'type': '2', 'q': ['2'], 'info': {'showtype': '0'}}], 'banner_ads': []"));
		// The callback line comes straight before the True result even though nothing was shown.
		Assert.Contains("callback()\n= True", output);
		Assert.DoesNotContain("interstitial shown", output);
	}

	[Fact]
	public void BannerFollowsTheTopPriorityAnchor()
	{
		// The camera maps world to screen one to one, so the printed coordinates are the anchor's
		// own x and y. The bottom anchor gives (160, 412) and the top one (160, 12). Disabling the
		// top anchor returns the banner to the bottom, and disabling both hides it.
		string output = PlayerRun.Run("wait 0.5; enable BannerAnchorTop; wait 0.5; disable BannerAnchorTop; wait 0.1; disable BannerAnchorBottom");
		Assert.Contains("MoPub: banner shown\nMoPub: banner 0 at 160, 412", output.Before("> enable"));
		Assert.Contains("MoPub: banner 0 at 160, 12", output.After("> enable").Before("> disable"));
		Assert.Contains("MoPub: banner 0 at 160, 412", output.After("> disable BannerAnchorTop"));
		Assert.Contains("MoPub: banner hidden", output.After("> disable BannerAnchorBottom"));
	}

	[Fact]
	public void BannerPivotAndOffsetPlaceTheBanner()
	{
		string output = PlayerRun.Run("wait 0.5", Data("'screen_ads': [], 'banner_ads': [{'name': 'main', 'enable': '1', 'pivot': '8', 'shiftx': '5', 'shifty': '-5'}]"));
		Assert.Contains("MoPub: banner 0 at -75, 360", output);
	}

	[Fact]
	public void HotlinksSkipInstalledAppsAndOpenTheirLinks()
	{
		// The folder becomes Application.persistentDataPath. Placing a file under 12d named for
		// com.example.zombiedog gives that app a cached icon.
		string data = Directory.CreateTempSubdirectory().FullName;
		Directory.CreateDirectory(Path.Combine(data, "12d"));
		File.WriteAllBytes(Path.Combine(data, "12d", "com.example.zombiedog.png"), new byte[] { 137, 80, 78, 71 });
		// install adds the bundle to a static list that checkApplicationInstalled reads. That
		// leaves one available hotlink, and index 0 is the app that is not installed.
		string output = PlayerRun.Run("wait 0.1; call com.alvolor.adserverunity.AdServerUnityPlugin.install com.example.zombiecat; call Velvovex.AdServer.getCountAvailableHotlinks; " +
			"call Velvovex.AdServer.ExecuteHotLink 0; call Velvovex.AdServer.GetHotLinkIcon 0; wait 0.1", "Application.persistentDataPath=" + data);
		Assert.Contains("= 1", output);
		Assert.Contains("Application.OpenURL: market://details?id=com.example.zombiedog", output);
		Assert.Contains("Countly: event All Apps x1 Hotlinks=Clicked com.example.zombiedog", output);
		Assert.Contains("callback(com.example.zombiedog (UnityEngine.Texture2D))", output);
	}

	[Fact]
	public void HotlinksUseTheFullListWhenAllAreInstalledAndGiveNoIconUncached()
	{
		// With both apps installed, the count covers the whole list (2). The icon request at index
		// 1 yields a null callback exactly once.
		string output = PlayerRun.Run("wait 0.1; call com.alvolor.adserverunity.AdServerUnityPlugin.install com.example.zombiecat; call com.alvolor.adserverunity.AdServerUnityPlugin.install com.example.zombiedog; " +
			"call Velvovex.AdServer.getCountAvailableHotlinks; call Velvovex.AdServer.GetHotLinkIcon 1; wait 0.1");
		Assert.Contains("= 2", output);
		Assert.Equal(1, Count(output, "callback(null)"));
	}

	[Fact]
	public void PushesAreScheduledFromStartEveryPeriodForTheirLength()
	{
		string output = PlayerRun.Run("wait 0.1");
		// Three pushes at 7200, 36000 and 64800 s, each 28800 s after the last. The other push
		// text is scheduled eight times, the last at 1296000 s.
		Assert.Equal(new[] { "7200", "36000", "64800" }, Regex.Matches(output, "скучает без тебя!' in (\\d+)").Select(m => m.Groups[1].Value));
		string[] unlimited = Regex.Matches(output, "шутку' in (\\d+)").Select(m => m.Groups[1].Value).ToArray();
		Assert.Equal(8, unlimited.Length);
		Assert.Equal("1296000", unlimited.Last());
		// Clearing must come before the first notification is scheduled.
		Assert.Contains("Pushwoosh: local notifications cleared", output.Before("Pushwoosh: local notification '"));
	}

	[Fact]
	public void EventsArePostedToCountly()
	{
		Assert.Contains("Countly: event AdServer x1 Plugin=Init plugin", PlayerRun.Run("wait 0.1"));
	}

	[Fact]
	public void ChartboostInitPauseAndBackKey()
	{
		// pause and resume call OnApplicationPause(true/false). The first escape shows more apps,
		// and the second leads to Application.Quit, which sets QuitRequested so that Run stops
		// running frames.
		string output = PlayerRun.Run("wait 0.5; pause; resume; key escape; wait 0.1; key escape; wait 1");
		Assert.Contains("Chartboost: init 000000000000000000000001", output);
		Assert.Contains("onInitComplete", output);
		Assert.Contains("Chartboost: session stopped\n> resume\nChartboost: session started", output);
		Assert.Contains("Chartboost: more apps shown", output.After("> key escape").Before("> key escape"));
		// After the quit, the log holds two session stops.
		Assert.Equal(2, Count(output.After("> wait 0.1").After("Application.Quit"), "Chartboost: session stopped"));
	}

	[Fact]
	public void ChartboostStartupInterstitialFromTheSecondLaunch()
	{
		// Both runs share one persistent folder, and PlayerPrefs is stored there as
		// PlayerPrefs.txt. The second run therefore sees what the first one wrote.
		string data = "Application.persistentDataPath=" + Directory.CreateTempSubdirectory().FullName;
		Assert.DoesNotContain("interstitial shown", PlayerRun.Run("wait 1", data));
		Assert.Contains("Chartboost: interstitial shown", PlayerRun.Run("wait 1", data));
	}

	[Fact]
	public void MediationFallsBackToChartboostAndShowsTheStartupOnce()
	{
		string output = PlayerRun.Run("wait 0.1; call AdBuddizChartboostInterstitialDummy.ShowInterstitial; wait 0.1; " +
			"call AdBuddizChartboostInterstitialDummy.ShowStartupInterstitial; wait 0.1; call AdBuddizChartboostInterstitialDummy.ShowStartupInterstitial; wait 0.1");
		// Two shows from three calls means the second startup request shows nothing.
		Assert.Equal(2, Count(output, "Chartboost: interstitial shown"));
		Assert.Equal(2, Count(output, "callback(True, False)"));
	}

	[Fact]
	public void AdMobShowsClosesAndLoadsTheNext()
	{
		// ShowInterstitial clears the loaded flag, so a second show only succeeds if a new ad is
		// loaded after the first one closes.
		string output = PlayerRun.Run("wait 0.1; call AdMobDummy.OpenInterstitial; wait 0.1; call AdMobDummy.OpenInterstitial; wait 0.1");
		Assert.Contains("AdMob: init", output);
		Assert.Equal(2, Count(output, "AdMob: interstitial shown"));
		Assert.Equal(2, Count(output, "callback(True, False)"));
		// An empty ad unit makes Init return -1, and the later open reports failure.
		output = PlayerRun.Run("wait 0.1; call AdMobDummy.OpenInterstitial", "AdMobPM.AdUnitID=");
		Assert.Contains("Error: MoPub. Error init plugin.", output);
		Assert.Contains("callback(False, False)", output.After("> call"));
	}

	[Fact]
	public void AndroidRecorderWritesTheRecordedTimeAndReportsIt()
	{
		string data = Directory.CreateTempSubdirectory().FullName;
		// Recording 1 s, paused 1 s, then recording 1 s more gives 2 s of audio. The second
		// stopRecording finds nothing being recorded.
		string output = PlayerRun.Run("call AudioRecorderAndroid.startRecording rec.wav; wait 1; call AudioRecorderAndroid.pause; wait 1; call AudioRecorderAndroid.unPause; wait 1; " +
			"call AudioRecorderAndroid.getMaxAmplitude; call AudioRecorderAndroid.stopRecording; wait 0.02; call AudioRecorderAndroid.stopRecording; wait 0.02; " +
			"call AudioRecorderAndroid.loadAudioFileAtPath file://" + data + "/rec.wav", "Application.persistentDataPath=" + data);
		Assert.Contains("= 0", output);
		Assert.Contains("stopRecordingFinishedEvent: file://" + data + "/rec.wav", output);
		Assert.Contains("stopRecordingFailedEvent: not recording", output);
		Assert.Contains("callback(rec (UnityEngine.AudioClip))", output);
		// Stop writes a 44-byte header plus one byte per sample at 8000 per second: 2 s gives
		// 16000 bytes. The ±100 range absorbs rounding in the float clock, which adds 0.02 per
		// frame.
		Assert.InRange(new FileInfo(Path.Combine(data, "rec.wav")).Length, 44 + 15900, 44 + 16100);
	}

	[Fact]
	public void VoiceRecorderKeepsItsNoiseSettings()
	{
		string output = PlayerRun.Run("call VoiceRecorderAndroid.setNoiseLevel 0.25; call VoiceRecorderAndroid.getNoiseLevel; call VoiceRecorderAndroid.setCountNoiseSamples 7; " +
			"call VoiceRecorderAndroid.getCountNoiseSamples; call VoiceRecorderAndroid.setElapsedSamplesCount 3; call VoiceRecorderAndroid.getElapsedSamplesCount");
		Assert.Equal(new[] { "0.25", "7", "3" }, Regex.Matches(output, "= (\\S+)").Select(m => m.Groups[1].Value));
	}

	[Fact]
	public void IOSRecorderListenerLogsBothEvents()
	{
		// send delivers each message to AudioRecorderManager, which raises the matching static
		// event.
		string output = PlayerRun.Run("send AudioRecorderManager audioRecorderDidFinishRecording /tmp/a.wav; send AudioRecorderManager audioRecorderFailedRecording denied");
		Assert.Contains("audioRecorderDidFinish event: /tmp/a.wav", output);
		Assert.Contains("audioRecorderFailed event: denied", output);
	}

	[Fact]
	public void ApiUrlAndReceivedPropertiesCheck()
	{
		// The dev flag false gives dev=0&p=0, and true gives dev=1&p=2.
		string output = PlayerRun.Run("call Velvovex.AdServerUtils.GetAPIURLForApplication http://localhost 12 False; call Velvovex.AdServerUtils.GetAPIURLForApplication http://localhost 12 True; " +
			"call Velvovex.AdServerUtils.ParseReceivedPropertiesWithoutErrors {\"app\":{},\"banner_ads\":[],\"screen_ads\":[]} u; " +
			"call Velvovex.AdServerUtils.ParseReceivedPropertiesWithoutErrors {\"error\":\"denied\"} u; call Velvovex.AdServerUtils.ParseReceivedPropertiesWithoutErrors {\"app\":{}} u");
		Assert.Contains("= http://localhost/service.php?m=1&app=12&dev=0&p=0", output);
		Assert.Contains("= http://localhost/service.php?m=1&app=12&dev=1&p=2", output);
		// Only the object with app, banner_ads and screen_ads passes. The error object and the
		// object with app alone both fail, each with its own message.
		Assert.Equal(new[] { "True", "False", "False" }, Regex.Matches(output, "= (True|False)").Select(m => m.Groups[1].Value));
		Assert.Contains("Error recieve data: denied", output);
		Assert.Contains("Error receive data: unsupported format", output);
	}
}
