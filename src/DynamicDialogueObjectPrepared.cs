/// <summary>
/// Makes a dated copy of a catalyst dialogue, recording the day it was prepared and an expiry day
/// of that day plus ExpireDay; day 50 plus 10 gives 60. A null source leaves both at 0. Both are
/// saved after the base data, and OnDialoguePlayed reports the use to DynamicDialogueManager.
/// </summary>
public class DynamicDialogueObjectPrepared : DynamicDialogueObject
{
    public DynamicDialogueObjectPrepared(DynamicDialogueObjectCatalyst dialogueObj)
        : base(dialogueObj)
    {
        if (dialogueObj !=null)
        {
            PreparedDay = WorldInfo.Instance.CurrentDaySinceStartOfTime;
            DateSinceStartOfTimeToExpire = PreparedDay + ExpireDay;
        }
    }

    public int DateSinceStartOfTimeToExpire { get; private set; }
    public int PreparedDay { get; private set; }
    
    public void OnDialoguePlayed()
    {
        DynamicDialogueManager.Instance.IncrementDialogueObjectUsage(this);
    }

    public override void SaveData(ES2Writer writer)
    {
        base.SaveData(writer);
        writer.Write(DateSinceStartOfTimeToExpire);
        writer.Write(PreparedDay);
    }

    public override void LoadData(ES2Reader reader)
    {
        base.LoadData(reader);
        DateSinceStartOfTimeToExpire = reader.Read<int>();
        PreparedDay = reader.Read<int>();
    }
}
