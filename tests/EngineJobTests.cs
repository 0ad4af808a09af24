using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class EngineJobTests
{
	[Fact]
	public void OnTheWorldMapTheCampKeyReachesTheScenesMap()
	{
		NewCompany.Start(2, 600);
		foreach (string line in new[] { "click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/mText", "key v" })
		{
			Program.Do(line, TextWriter.Null);
		}
		Assert.Contains("Canvas/RestingPopup(Clone)/Panel/Header: Camp", TypedLines.Screen());
	}

	[Fact]
	public void TypeFillsTheNewCompanysName()
	{
		EngineHost.Reset();
		Program.Start(true);
		Program.Do("click Mainmenu/NewBtn", TextWriter.Null);
		Program.Do("type Canvas/DifficultyOptionsScreen(Clone)/CompanyName Iron Wolves", TextWriter.Null);
		string screen = TypedLines.Screen();
		Assert.Contains("Canvas/DifficultyOptionsScreen(Clone)/CompanyName/InputField/Text: Iron Wolves", screen);
		Assert.Contains("Canvas/DifficultyOptionsScreen(Clone)/CompanyNameHeader: Iron Wolves", screen);
	}
}
