using Xunit;

public class MenuTests
{
	[Fact]
	public void MainMenuListsItsButtons()
	{
		string o = Run.Example("screen\nquit\n");
		Assert.Contains("button \"arcade-button.png\"", o);
		Assert.Contains("league-button.png", o);
		Assert.Contains("tournament-button.png", o);
	}
}
