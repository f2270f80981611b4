using Xunit;

public class GameTests
{
	[Fact]
	public void ItchDragOver50PxItches()
	{
		string output = PlayerRun.Run("wait 0.5; drag 400 340 460 340; wait 2");
		Assert.Contains("Zombie state 12", output);
		Assert.Contains("Animator Zombie: idle -> itch", output);
		Assert.Contains("Zombie state 0", output.After("Zombie state 12"));
	}

	[Fact]
	public void ItchDragOf30PxStaysIdle()
	{
		string output = PlayerRun.Run("wait 0.5; drag 400 340 430 340; wait 2");
		Assert.Contains("ItchActivator", output);
		Assert.DoesNotContain("Zombie state", output);
	}
}
