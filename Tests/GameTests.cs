/*
 * Drives the Player through PlayerRun with semicolon-separated commands and checks the printed
 * lines, using Before and After to pin each expectation to the place in the output where it must
 * appear. Wait times bracket the animation lengths BuildScene sets: a wait just short of a state's
 * length shows the state still running, and a small extra wait shows the return to idle.
 */
using System.Text.RegularExpressions;
using Xunit;

// What the game does, run from the Player, then the rules it rests on.
public class GameTests
{
	[Fact]
	public void ItchDragOver50PxItchesForTheStateLengthAndShortDragStaysIdle()
	{
		// After 0.5 seconds, a 60-pixel upward drag on ItchActivator starts itching; 1.4 seconds
		// falls short of the 1.5-second itch length and the extra 0.2 passes it.
		string output = PlayerRun.Run("wait 0.5; drag 400 340 400 400; wait 1.4; wait 0.2");
		Assert.Contains("Animator Zombie: idle -> itch", output.After("Zombie state 12"));
		Assert.DoesNotContain("Zombie state 0", output.Before("> wait 0.2"));
		Assert.Contains("Animator Zombie: itch -> idle", output.After("Zombie state 0"));

		// A 30-pixel drag makes ItchActivator appear in the output but changes no state.
		output = PlayerRun.Run("wait 0.5; drag 400 340 400 370; wait 2");
		Assert.Contains("ItchActivator", output);
		Assert.DoesNotContain("Zombie state", output);
	}

	[Fact]
	public void ScretchActionPlaysPoch()
	{
		// The action passes through Zombie.DoAction to the idle state.
		Assert.Contains("play poch", PlayerRun.Run("wait 0.5; send Zombie DoAction scretch").After("> send"));
	}

	[Fact]
	public void SlapsPlayTheirSoundAndReturnToIdleAfterTheStateLength()
	{
		// A 25-pixel rightward drag from the left activator's centre starts state 14; its
		// 1.5-second length again falls between the 1.4 and 0.2 waits.
		string output = PlayerRun.Run("wait 0.5; drag 320 220 345 220; wait 1.4; wait 0.2");
		Assert.Contains("play ïîùå÷èíî", output.After("Zombie state 14"));
		Assert.DoesNotContain("Zombie state 0", output.Before("> wait 0.2"));
		Assert.Contains("Zombie state 0", output.After("> wait 0.2"));

		// The right slap takes the mirrored leftward drag, and 1.7 seconds covers its 1.5-second
		// length.
		output = PlayerRun.Run("wait 0.5; drag 480 220 455 220; wait 1.7");
		Assert.Contains("Animator Zombie: idle -> slap_right", output.After("Zombie state 15"));
		Assert.Contains("Animator Zombie: slap_right -> idle", output.After("Zombie state 0"));
	}

	[Theory]
	[InlineData("drag 320 220 335 220")]
	[InlineData("drag 320 220 280 220")]
	[InlineData("drag 480 220 465 220")]
	[InlineData("drag 480 220 520 220")]
	[InlineData("drag 100 100 300 100")]
	public void DragsTooShortTheWrongWayOrOffTheActivatorsStayIdle(string drag)
	{
		// The inputs are 15 pixels, too short; 40 pixels outward, the wrong way; and a drag far
		// from every activator.
		Assert.DoesNotContain("Zombie state", PlayerRun.Run("wait 0.5; " + drag + "; wait 0.1"));
	}

	[Fact]
	public void RandomActionReturnsToIdle()
	{
		string output = PlayerRun.Run("send Zombie SetState 1; wait 2");
		// The pattern accepts either random or random2.
		Assert.Matches("Animator Zombie: idle -> random2?\\n", output);
		Assert.Matches("Animator Zombie: random2? -> idle", output.After("Zombie state 0"));
	}

	[Fact]
	public void DanceStopsTheMusic()
	{
		// scretch starts poch first so that the dance has music to stop.
		string output = PlayerRun.Run("send Zombie DoAction scretch; send Zombie SetState 2; wait 5");
		Assert.Contains("stop poch", output.After("Zombie state 2"));
		Assert.Contains("Animation ZombieModel: dance", output);
		Assert.DoesNotContain("Zombie state 0", output);
	}

	[Fact]
	public void JokePlaysAClipUntilItEnds()
	{
		string output = PlayerRun.Run("send Zombie SetState 3; wait 1.9; wait 0.2");
		// The pattern accepts clip names 0 to 24 played at pitch 1.
		Assert.Matches("play ([0-9]|1[0-9]|2[0-4]) at pitch 1", output);
		Assert.Contains("Animator Zombie: idle -> talk", output);
		Assert.DoesNotContain("Zombie state 0", output.Before("> wait 0.2"));
		Assert.Contains("Zombie state 0", output.After("> wait 0.2"));
	}

	[Fact]
	public void ClickCutsAJoke()
	{
		// The click at 10, 10 is away from every activator and chest.
		string output = PlayerRun.Run("send Zombie SetState 3; wait 0.5; click 10 10");
		Assert.Contains("Zombie state 0", output.After("> click"));
	}

	[Fact]
	public void VoiceIsHeardThenRepeatedAtARaisedPitch()
	{
		// The final Find calls show which button is active at the end, since Find returns null for
		// an inactive object: PlayButton is back and StopButton is hidden.
		string output = PlayerRun.Run("disable PlayButton; enable StopButton; call VoiceRecorderAndroid.startRecording voice.wav; wait 1; call VoiceRecorderAndroid.stopRecording; " +
			"wait 1.5; call UnityEngine.GameObject.Find PlayButton; call UnityEngine.GameObject.Find StopButton");
		Assert.Contains("Animator Zombie: idle -> listen_in", output.After("Zombie state 4"));
		// Pitch 1.5 is the value Zombie.OnVoiceSaved sets for the replay.
		Assert.Contains("play voice at pitch 1.5", output.After("> call VoiceRecorderAndroid.stopRecording"));
		Assert.Contains("Zombie state 0", output.After("Zombie state 8"));
		Assert.Contains("= PlayButton", output.After("> call UnityEngine.GameObject.Find PlayButton"));
		Assert.Contains("= null", output.After("> call UnityEngine.GameObject.Find StopButton"));
	}

	[Fact]
	public void StopWithoutVoiceListensOutToIdle()
	{
		// Stopping is sent straight to the manager with the argument x, so no voice is saved;
		// listen_out's 1 second falls between the 0.9 and 0.2 waits.
		string output = PlayerRun.Run("call VoiceRecorderAndroid.startRecording voice.wav; wait 1; send VoiceRecorderAndroidManager OnStopRecordingVoice x; wait 0.9; wait 0.2");
		Assert.Contains("Animator Zombie: listen_loop -> listen_out", output);
		Assert.DoesNotContain("Zombie state 0", output.Before("> wait 0.2"));
		Assert.Contains("Zombie state 0", output.After("> wait 0.2"));
	}

	[Fact]
	public void MoneyActionSpawnsACopyOfTheTool()
	{
		string output = PlayerRun.Run("send Zombie SetState 5; send Zombie DoAction drop; call UnityEngine.GameObject.Find Tool(Clone)");
		Assert.Contains("Animation ZombieModel: Money", output);
		Assert.Contains("= Tool(Clone) (UnityEngine.GameObject)", output);
	}

	[Fact]
	public void SleepDreamsUntilAClickWakesIt()
	{
		string output = PlayerRun.Run("send Zombie SetState 6; wait 5");
		Assert.Contains("play sleep_start", output);
		// Exactly one Dream1 plays during five seconds of sleep.
		Assert.Single(Regex.Matches(output, "play Dream1"));
		Assert.DoesNotContain("Zombie state 0", output);

		// The click stops the dream, and sleep_out's 1.5 seconds bring idle between the 1.4 and
		// 0.2 waits.
		output = PlayerRun.Run("send Zombie SetState 6; wait 2; click 10 10; wait 1.4; wait 0.2");
		Assert.Contains("stop Dream1", output.After("> click"));
		Assert.Contains("Animator Zombie: sleep_loop -> sleep_out", output);
		Assert.DoesNotContain("Zombie state 0", output.Before("> wait 0.2"));
		Assert.Contains("Zombie state 0", output.After("> wait 0.2"));
	}

	[Fact]
	public void ChestGameOpensTheClickedChestAndReturnsToIdle()
	{
		// The click at 600, 60 picks Chest3 once sunduk_start has finished; the later click at
		// 400, 60 over Chest2 opens nothing, and the close comes only in the final wait.
		string output = PlayerRun.Run("send Zombie SetState 7; wait 2; click 600 60; wait 0.9; click 400 60; wait 3");
		Assert.Contains("Bubble: Угадай куда спрятал деньги?", output);
		Assert.Contains("Animation Chest3: open", output.After("Bubble: Не угадал"));
		Assert.DoesNotContain("close", output.Before("> wait 3"));
		Assert.DoesNotContain("Chest2", output);
		Assert.Contains("Animation ZombieModel: sunduk_end", output.After("Animation Chest3: close"));
		Assert.Contains("Zombie state 0", output.After("sunduk_end"));
	}

	[Fact]
	public void ChestPhasesWaitForTheirAnimationsAndAChestClick()
	{
		// At 1.4 seconds sunduk_start is still running, so the click at 600, 60 opens nothing, and
		// 300, 300 is off every chest.
		string output = PlayerRun.Run("send Zombie SetState 7; wait 1.4; click 600 60; wait 1; click 300 300; wait 3");
		Assert.DoesNotContain("Chest", output);
		Assert.Contains("Animation ZombieModel: sunduk_loop", output.After("> wait 1"));
	}

	[Fact]
	public void ShareButtonsAreHiddenAtStart()
	{
		Assert.Contains("= null", PlayerRun.Run("call UnityEngine.GameObject.Find ShareButtonFB"));
	}
}
