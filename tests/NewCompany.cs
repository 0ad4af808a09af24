using System.IO;
using UnityEngine;
using Xunit;

/// <summary>How the job tests begin: the game from its start, and a new company made by the lines a player types.</summary>
static class NewCompany
{
	/// <summary>The new-campaign screen's path.</summary>
	const string Screen = "Canvas/DifficultyOptionsScreen(Clone)/";

	/// <summary>Starts the game afresh and makes The Iron Company on the starting point that the Starting Point arrow
	/// reaches in that many clicks (none: the prologue; one: past the tutorial mission; two: after the prologue), through
	/// the opening's two screens; then waits that many frames more.</summary>
	public static void Start(int startingPoint, int frames)
	{
		Program.Start(true);
		Assert.Contains(Screen + "Header: New Campaign", TypedLines.Screen("click Mainmenu/NewBtn"));
		for (int i = 0; i < startingPoint; i++)
		{
			Program.Do("click " + Screen + "CompanyListTransform/SkipPrologueSelector/Right", TextWriter.Null);
		}
		foreach (string line in new[] { "type " + Screen + "CompanyListTransform/CompanyName The Iron Company", "click " + Screen + "NewGameButton", "click " + Screen + "NewGameButton", "key space", "key space" })
		{
			Program.Do(line, TextWriter.Null);
		}
		Assert.Equal("The Iron Company", GuildManager.Instance.GuildName);
		if (frames > 0)
		{
			Program.Do("wait " + frames, TextWriter.Null);
		}
	}
}
