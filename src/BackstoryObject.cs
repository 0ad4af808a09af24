/*
 * Runtime form of a backstory element, built from its JSON form. The category and each
 * other-prerequisite name are parsed into enums, and the rest is copied.
 */
using System;
using System.Collections.Generic;

public class BackstoryObject
{
    public string Id;
    public BackstoryCategoryEnum Category;
    public string Text;
    public bool IsUsable;
    public float ProbabilityWeight;
    public float ProbabilityOffset;
    public float probabilityRangeFrom;
    public float probabilityRangeTo;
    public List<string> StoryPrereq;
    public List<BackstoryPrerequisiteEnum> OtherPreReq = new List<BackstoryPrerequisiteEnum>();
    public string TempWarOppositionSide = "";

    /// <summary>
    /// An unknown category or prerequisite name throws.
    /// </summary>
    public BackstoryObject(BackstoryJsonObject o)
    {
        Id = o.Id;
        Category = (BackstoryCategoryEnum)Enum.Parse(typeof(BackstoryCategoryEnum), o.Category);
        Text = o.Text ?? "";
        IsUsable = o.IsUsable;
        ProbabilityWeight = o.ProbabilityWeight;
        // Null arrays from the JSON become empty lists, so neither prerequisite list is null after
        // construction.
        StoryPrereq = new List<string>(o.StoryPrereq ?? new string[0]);
        foreach (string req in o.OtherPreReq ?? new string[0])
        {
            OtherPreReq.Add((BackstoryPrerequisiteEnum)Enum.Parse(typeof(BackstoryPrerequisiteEnum), req));
        }
    }
}
