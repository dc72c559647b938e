using Xunit;

public class MenuTests
{
	[Fact]
	public void StartShowsMainMenu() {
		var shell = Harness.Start();
		Assert.Contains("\"Play vs. AI\"", shell.Screen());
	}
}
