/*
 * Holds a temporary party member's character along with its quest node and unique ids, and saves
 * the character with its class name first so it can be rebuilt as the right type.
 */
using System;

public class TempPartyMember {
    public BaseClass CharacterClass;
    public string QuestNodeId = "";
    public string UniqueId = "";

    public void SaveData(ES2Writer writer) {
        writer.Write(CharacterClass.ClassName);
        CharacterClass.SaveData(writer);

        writer.Write(QuestNodeId);
        writer.Write(UniqueId);
    }

    public void LoadData(ES2Reader reader) {
        // The saved class name is turned back into a type and created by reflection, then
        // initialized before LoadData fills in its fields.
        Type t = Type.GetType(reader.Read<string>());
        BaseClass lBC = (BaseClass)Activator.CreateInstance(t);
        lBC.Init(true, "", "", -1, false);
        lBC.LoadData(reader);
        CharacterClass = lBC;

        QuestNodeId = reader.Read<string>();
        UniqueId = reader.Read<string>();
    }
}
