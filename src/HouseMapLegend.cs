/*
 * Builds the map legend text: one coloured square and house name per faction. The faction's list
 * index picks the colour from a fixed nine-colour palette. Factions beyond nine are not listed,
 * and factions with no liege are skipped but still use up their colour.
 */
using System.Text;
using TMPro;
using UnityEngine;

public class HouseMapLegend : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI Text;

	private static readonly Color[] Colors = { Color.magenta, Color.green, Color.blue, Color.yellow, Color.cyan, Color.white, Color.red, Color.gray, Color.black };

	public void UpdateText()
	{
		var sb = new StringBuilder();
		var factions = SimHouseDataManager.Instance.Factions;
		for (var i = 0; i < factions.Count && i < Colors.Length; i++)
		{
			if (factions[i].Liege == null) continue;
			sb.Append("<color=#" + Hex(Colors[i]) + ">■</color> House " + factions[i].Liege.HouseNameDisplay + "\n");
		}
		Text.SetText(sb.ToString());
	}

	private static string Hex(Color c)
	{
		// Turns each channel from 0..1 into a two-digit hex byte: magenta (1, 0, 1) gives FF00FF.
		return ((int) (c.r * 255)).ToString("X2") + ((int) (c.g * 255)).ToString("X2") + ((int) (c.b * 255)).ToString("X2");
	}
}
