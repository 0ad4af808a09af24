/*
 * Holds one hidden secret for a dungeon tile: how hard it is to find, an optional fixed scripted
 * event and its category. DoSearch checks party perception against the difficulty and replaces a
 * random category with a concrete one once the secret is found. ActivateSecret then writes an
 * event name onto the tile, and SaveData and LoadData persist the four fields in one shared order.
 */
using System;
using TIO.Quests;
using UnityEngine;

public class TioDungeonSecrets
{
	public int DiscoveryDifficulty;

	public string ScriptedEvent = "";

	public SecretTypeEnum SecretType;

	public bool Discovered { get; set; }

	/// <summary>
	/// Once a secret is discovered it stays discovered, and later calls skip the perception check.
	/// Equal values are enough: perception 5 against difficulty 5 finds it.
	/// </summary>
	public bool DoSearch()
	{
		if (!Discovered && PartyManager.Instance.GetPartyPerception() >= DiscoveryDifficulty)
		{
			Discovered = true;
			if (SecretType == SecretTypeEnum.random)
			{
				// The integer Range excludes 5, so this picks the enum value whose underlying
				// integer is 1 to 4, and the secret no longer carries the random type.
				SecretType = (SecretTypeEnum)UnityEngine.Random.Range(1, 5);
			}
		}
		return Discovered;
	}

	public void ActivateSecret(TioDungeonTile tile)
	{
		// A non-empty scripted event takes priority and skips both the icon and the SecretManager
		// lookup.
		if (ScriptedEvent != "")
		{
			tile.TileObject.scriptedEventName = ScriptedEvent;
			return;
		}
		tile.EventIcon.ShowIcon(tile.TileObject, forcedIconShow: true);
		// Can return null when the type has no event for the current tileset, in which case no
		// event name is assigned.
		SecretEvent secretEvent = QuestAndDialogueLoader.Instance.SecretManager.GetSecretEvent(SecretType, TioDungeons.Instance.GetCurrentTileSettingsDetails().Type);
		if (secretEvent != null)
			tile.TileObject.scriptedEventName = secretEvent.ScriptedEventName;
	}

	public void SaveData(ES2Writer writer)
	{
		writer.Write(DiscoveryDifficulty);
		writer.Write(ScriptedEvent);
		writer.Write(SecretType);
		writer.Write(Discovered);
	}

	public void LoadData(ES2Reader reader)
	{
		// The reads must follow the write order in SaveData exactly, field for field.
		DiscoveryDifficulty = reader.Read<int>();
		ScriptedEvent = reader.Read<string>();
		SecretType = reader.Read<SecretTypeEnum>();
		Discovered = reader.Read<bool>();
	}
}
