using System.Collections.Generic;
using System.Globalization;
using Yarn;
using Yarn.Unity;

/// <summary>
/// Holds the dialogue variables ("$Name") that the Yarn nodes set and read, and that the game reads
/// to build quests and scripted events. A variable never set reads as its default below, else as
/// an empty string (0 as a number, false as a bool).
/// </summary>
public class TIOQuestAndDialogueVariableStorage : VariableStorageBehaviour
{
    /// <summary>
    /// Defaults that differ from empty: they match the defaults of the Quest and
    /// ScriptedEventObject fields they fill, so a node that leaves them out changes nothing. The
    /// names below are parsed as enums when a node is read, so they need a valid name.
    /// </summary>
    private static readonly Dictionary<string, Value> Defaults = new Dictionary<string, Value>()
    {
        { "$Expiration", new Value(300) },
        { "$MinDaysBeforeRepeat", new Value(300) },
        { "$MaxTimesUsed", new Value(-1) },
        { "$Difficulty", new Value(-1) },
        { "$RequiredMinDifficulty", new Value(-1) },
        { "$RandomChanceToTrigger", new Value(100) },
        { "$IsEnabled", new Value(true) },
        { "$ReactionsEnabled", new Value(true) },
        { "$DialogueAutoAdvance", new Value(4) },
        { "$EventTrigger", new Value("NONE") },
        { "$RequiredTerrain", new Value("Total") },
        { "$Tileset", new Value("none") },
        { "$Icon", new Value("None") },
        { "$OnPartyWipe", new Value("Repeatable") },
    };

    private readonly Dictionary<string, Value> mVariables = new Dictionary<string, Value>();

    private void Awake()
    {
        ResetToDefaults();
    }

    public override void SetValue(string variableName, Value value)
    {
        mVariables[variableName] = value;
    }

    public override Value GetValue(string variableName)
    {
        if (mVariables.TryGetValue(variableName, out Value value))
        {
            return value;
        }
        return new Value("");
    }

    public override void ResetToDefaults()
    {
        mVariables.Clear();
        foreach (KeyValuePair<string, Value> pair in Defaults)
        {
            mVariables[pair.Key] = pair.Value;
        }
    }

    /// <summary>
    /// Layout: count, then per variable its name, its kind (0 number, 1 bool, 2 text) and its
    /// value as text. LoadData replaces every variable with the saved ones.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
        writer.Write(mVariables.Count);
        foreach (KeyValuePair<string, Value> pair in mVariables)
        {
            writer.Write(pair.Key);
            switch (pair.Value.type)
            {
                case Value.Type.Number:
                    writer.Write(0);
                    writer.Write(pair.Value.AsNumber.ToString(CultureInfo.InvariantCulture));
                    break;
                case Value.Type.Bool:
                    writer.Write(1);
                    writer.Write(pair.Value.AsBool ? "true" : "false");
                    break;
                default:
                    writer.Write(2);
                    writer.Write(pair.Value.AsString);
                    break;
            }
        }
    }

    public void LoadData(ES2Reader reader)
    {
        mVariables.Clear();
        int count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            string name = reader.Read<string>();
            int kind = reader.Read<int>();
            string text = reader.Read<string>();
            switch (kind)
            {
                case 0:
                    mVariables[name] = new Value(float.Parse(text, CultureInfo.InvariantCulture));
                    break;
                case 1:
                    mVariables[name] = new Value(text == "true");
                    break;
                default:
                    mVariables[name] = new Value(text);
                    break;
            }
        }
    }
}
