using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class EngineJobTests
{
	static string Screen()
	{
		StringWriter screen = new StringWriter();
		Program.Do("screen", screen);
		return screen.ToString();
	}

	[Fact]
	public void TypeFillsTheNewCompanysName()
	{
		EngineHost.Reset();
		Program.Start(true);
		Program.Do("click Mainmenu/NewBtn", TextWriter.Null);
		Program.Do("type Canvas/DifficultyOptionsScreen(Clone)/CompanyName Iron Wolves", TextWriter.Null);
		string screen = Screen();
		Assert.Contains("Canvas/DifficultyOptionsScreen(Clone)/CompanyName/InputField/Text: Iron Wolves", screen);
		Assert.Contains("Canvas/DifficultyOptionsScreen(Clone)/CompanyNameHeader: Iron Wolves", screen);
	}
}
