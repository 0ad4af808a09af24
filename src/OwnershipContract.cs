/*
 * Tracks a character's share of profits: ProcessPayment takes the character's cut of each payment
 * and totals it, and the contract saves and reloads the character by id.
 */
using System;
using TIO.Quests;
using UnityEngine;

public class OwnershipContract
{
    public float CutOfProfits;
    public BaseClass Character;
    public int PaymentsReceived;

    private string _loadedCharacterId = string.Empty;

    public int ProcessPayment(int coin)
    {
        // The cut is floored, e.g. 99 coins at 0.25 gives 24, not 24.75.
        int returnCoin = Mathf.FloorToInt((float)coin * CutOfProfits);

        PaymentsReceived += returnCoin;

        return returnCoin;
    }

    //-------------------------------------------------------------------
    public void SaveData(ES2Writer writer)
    {
        // If the character was not found on load, the id read then is written back so it is kept.
        if (Character != null)
            writer.Write(Character.UNIQUE_ID.Value);
        else
            writer.Write(_loadedCharacterId);
        writer.Write(CutOfProfits);
        writer.Write(PaymentsReceived);
    }

    //-------------------------------------------------------------------
    public void LoadData(ES2Reader reader)
    {
        _loadedCharacterId = reader.Read<string>();
        Character = GuildManager.Instance.GetCharacterById(new ShortGuid(_loadedCharacterId));
        CutOfProfits = reader.Read<float>();
        PaymentsReceived = reader.Read<int>();
        // A good-guy character whose SpecialId contains mainChar0 always loads with a cut of zero.
        if (Character != null &&
            Character.IsGoodGuy &&
            (Character as PlayerBaseClass).SpecialId.Contains("mainChar0"))
            CutOfProfits = 0f;
    }
}
