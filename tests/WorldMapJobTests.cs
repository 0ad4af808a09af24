using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The world map's jobs, from the start with typed lines: the HUD and hotkeys, the company's date and coin,
/// travel, rest, dungeon sites, faction holds, the map's other parts, month end and the world's events.</summary>
public class WorldMapJobTests
{
	/// <summary>A new company that skips the tutorial mission, on the world map with no screen open over it.</summary>
	static void NewCompanyOnTheMap()
	{
		EngineHost.Reset();
		Program.Start(true);
		foreach (string line in new[] { "click Mainmenu/NewBtn", "click Canvas/DifficultyOptionsScreen(Clone)/SkipPrologueSelector/Right", "click Canvas/DifficultyOptionsScreen(Clone)/NewGameButton", "key space", "key space", "wait 1000" })
		{
			Program.Do(line, TextWriter.Null);
		}
		while (Object.FindObjectOfType<PrepareForDungeonScreen>() != null)
		{
			Program.Do("key escape", TextWriter.Null);
		}
	}

	static string[] UiBottom()
	{
		Transform bottom = GameObject.FindGameObjectWithTag("UiBottom").transform;
		return Enumerable.Range(0, bottom.childCount).Select(i => bottom.GetChild(i).name).ToArray();
	}

	/// <summary>Runs a line and tells whether it opened a screen under the canvas; what it opened is closed again.</summary>
	static bool Opens(string line)
	{
		Transform canvas = GameObject.FindGameObjectWithTag("Canvas").transform;
		var before = canvas.GetComponentsInChildren<Transform>().Select(t => t.gameObject).ToList();
		Program.Do(line, TextWriter.Null);
		var opened = canvas.GetComponentsInChildren<Transform>().Select(t => t.gameObject).Where(g => g.name.EndsWith("(Clone)") && !before.Contains(g) && before.Contains(g.transform.parent.gameObject)).ToList();
		opened.ForEach(Object.Destroy);
		EngineHost.RunFrame();
		return opened.Count > 0;
	}

	[Fact]
	public void EachHudEntryAndHotkeyOfTheMapOpensItsScreen()
	{
		NewCompanyOnTheMap();
		foreach (string entry in new[] { "CharacterSheet", "Inventory", "Storage", "GuildUpgrades", "Journal", "Reputation", "Codex", "OptionsMenu" })
		{
			Assert.True(Opens("click Canvas/SystemUi/" + entry), entry);
		}
		foreach (string key in new[] { "k", "h", "u", "p", "b", "i", "escape" })
		{
			Assert.True(Opens("key " + key), key);
		}
	}
}
