/*
 * Stores a person's house id, parent ids and heir sex preference, and writes and reads them in one
 * fixed field order.
 */
using UnityEngine;

public class FamilyData 
{


    public string FamilyHouseId;
    public ShortGuid Mother;
    public ShortGuid Father;
    public SexEnum GenderHeirPreference;


    public void SaveData(ES2Writer writer)
    {
     

        writer.Write(FamilyHouseId);
        writer.Write(Mother.Value);
        writer.Write(Father.Value);
        writer.Write(GenderHeirPreference);
    }

    /// <summary>
    /// Must read in the same order SaveData writes; each parent is rebuilt from its stored string
    /// Value.
    /// </summary>
    public void LoadData(ES2Reader reader)
    {


        FamilyHouseId=reader.Read< string>();
        Mother = new ShortGuid(reader.Read<string>());
        Father = new ShortGuid(reader.Read<string>());
        GenderHeirPreference= reader.Read<SexEnum>();


    }

}
