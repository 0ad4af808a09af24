using UnityEngine;
using System.Collections;
using TMPro;
using System.Collections.Generic;
using UnityEngine.UI;

using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.IO;
using System;
using System.Xml.Schema;
using TIO.Quests;
using I2.Loc;

using System.Linq;

public class CodexTree
{
    public CodexCategory CodexRoot;
    public Dictionary<string, CodexEntry> AllEntriesById = new Dictionary<string, CodexEntry>();
    public List<CodexEntry> AllEntries = new List<CodexEntry>();
}

public class CodexCategory
{
    public string Name;
    public string ID;
    public CodexCategory Parent;
    public List<CodexCategory> Categories = new List<CodexCategory>();
    public List<CodexEntry> Entries = new List<CodexEntry>();
}

public class CodexEntry
{
    public CodexCategory Parent;
    public string Name;
    public string ID;
    public string Description;
    public string Image;
    public string Template = "";
    public string Region = "";
    public bool Visible;
    public List<CodexAbility> Abilities = new List<CodexAbility>();
    public List<CodexAbility> Passives = new List<CodexAbility>();
}


public class CodexAbility
{
    public string Name;
    public string ID;
    public string Description;
}
[System.Xml.Serialization.XmlRoot(ElementName = "codexCategory")]
public class XmlCodexCategory
{
    [System.Xml.Serialization.XmlElement(ElementName = "description")]
    public string Description { get; set; }
    [System.Xml.Serialization.XmlAttribute(AttributeName = "name")]
    public string Name { get; set; }
    [System.Xml.Serialization.XmlAttribute(AttributeName = "image")]
    public string Image { get; set; }
    [System.Xml.Serialization.XmlElement(ElementName = "codexCategory")]
    public List<XmlCodexCategory> CodexCategory { get; set; }
    [System.Xml.Serialization.XmlElement(ElementName = "ability")]
    public List<XmlEnemyAbility> Abilities { get; set; }
    [System.Xml.Serialization.XmlElement(ElementName = "passive")]
    public List<XmlEnemyAbility> Passives { get; set; }
    [System.Xml.Serialization.XmlAttribute(AttributeName = "id")]
    public string Id { get; set; }
    [System.Xml.Serialization.XmlAttribute(AttributeName = "traitId")]
    public string TraitId { get; set; }
    [System.Xml.Serialization.XmlAttribute(AttributeName = "template")]
    public string Template { get; set; } = "basic";
    [System.Xml.Serialization.XmlAttribute(AttributeName = "region")]
    public string Region { get; set; }
    [System.Xml.Serialization.XmlAttribute(AttributeName = "visible")]
    public string Visible { get; set; } = "true";
}
[System.Xml.Serialization.XmlRootAttribute(ElementName = "ability")]
public class XmlEnemyAbility
{
    [System.Xml.Serialization.XmlAttribute(AttributeName = "name")]
    public string Name { get; set; }
    [System.Xml.Serialization.XmlAttribute(AttributeName = "id")]
    public string ID { get; set; }
    [System.Xml.Serialization.XmlAttribute(AttributeName = "description")]
    public string Description { get; set; }
}

[System.Xml.Serialization.XmlRootAttribute(ElementName = "passive")]
public class XmlEnemyPassive
{
    [System.Xml.Serialization.XmlAttribute(AttributeName = "name")]
    public string Name { get; set; }
    [System.Xml.Serialization.XmlAttribute(AttributeName = "id")]
    public string ID { get; set; }
    [System.Xml.Serialization.XmlAttribute(AttributeName = "description")]
    public string Description { get; set; }
}

[XmlRoot(ElementName = "CodexDoc")]
public class CodexDoc
{
    [System.Xml.Serialization.XmlElement(ElementName = "codexCategory")]
    public List<XmlCodexCategory> CodexCategory { get; set; }
}

public class CodexDatabase
{
    private Dictionary<string, TextLinkInfoDetails> Database = new Dictionary<string, TextLinkInfoDetails>();
    public CodexTree Tree;
    public List<string> recentUnlocked = new List<string>();
    private static CodexDatabase _instance;
    public static CodexDatabase Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CodexDatabase();
            }
            return _instance;
        }
    }

    public GameObject ShowCodex(string id = "")
    {
        GameObject g = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/TextInteraction/Codex.prefab"), new Vector3(0, 0), Quaternion.identity);
        g.transform.SetParent(GameObject.FindGameObjectWithTag("UiBottom").transform, false);
        if (id != "")
        {
            g.GetComponent<CodexManager>().ForceToPage(id);
        }
        return g;
    }

    public TextLinkInfoDetails GetLinkInfo(string word)
    {
        TextLinkInfoDetails linkInfo = null;
        if (!Database.TryGetValue(word.ToLowerInvariant(), out linkInfo))
        {
            return null;
        }
        return linkInfo;
    }

    public CodexEntry GetEntryFromId(string id)
    {
        CodexEntry entry = null;
        if (Tree.AllEntriesById.TryGetValue(id, out entry))
        {
            return entry;
        }
        return new CodexEntry();
    }

    public CodexDatabase()
    {

        try
        {
            CodexDoc doc = new CodexDoc();
            XmlSerializer serializer = new XmlSerializer(typeof(CodexDoc));
            FileStream fs = new FileStream(GlobalPrefabs.Instance.DATA_FOLDER + "Codex/codex.xml", FileMode.Open);
            doc = (CodexDoc)serializer.Deserialize(fs);
            fs.Close();
            ParseCodexXml(doc);
        }
        catch (Exception e)
        {
            Debug.LogError("Problem loading codex.xml : " + e.Message);
        }
    }

    private void ParseCodexXml(CodexDoc doc)
    {
        Tree = new CodexTree();
        CodexCategory c = new CodexCategory();
        c.Name = "root";
        Tree.CodexRoot = c;
        foreach (XmlCodexCategory cat in doc.CodexCategory)
        {
            AddXmlCategoryEntry(cat, Tree.CodexRoot);
        }
    }


    private void AddXmlCategoryEntry(XmlCodexCategory xmlCategory, CodexCategory parent)
    {

        if (xmlCategory.CodexCategory.Count == 0)
        {
            CodexEntry entry = new CodexEntry();
            entry.Parent = parent;
            entry.Name = xmlCategory.Name;
            entry.ID = xmlCategory.Id;
            entry.Description = xmlCategory.Description;
            entry.Image = xmlCategory.Image;
            entry.Visible = xmlCategory.Visible == "true";
            entry.Template = xmlCategory.Template;
            entry.Abilities = new List<CodexAbility>();
            entry.Region = xmlCategory.Region;
            if (entry.Template == "Journal")
            {
                entry.Visible = false;
            }
            if (xmlCategory.TraitId != "" && xmlCategory.TraitId != null)
            {
                entry.ID = "trait_" + xmlCategory.TraitId;
                entry.Name = CharacterTraitObject.GetTraitDisplayName(Utility.GetEnumFromString<CharacterTrait>(xmlCategory.TraitId));
                entry.Description = CharacterTraitObject.GetTraitDescription(Utility.GetEnumFromString<CharacterTrait>(xmlCategory.TraitId));
            }

            for (int i = 0; i < xmlCategory.Abilities.Count; i++)
            {
                CodexAbility ca = new CodexAbility();
                ca.Name = xmlCategory.Abilities[i].Name;
                ca.Description = xmlCategory.Abilities[i].Description;
                ca.ID = xmlCategory.Abilities[i].ID;
                entry.Abilities.Add(ca);
            }

            entry.Passives = new List<CodexAbility>();
            for (int i = 0; i < xmlCategory.Passives.Count; i++)
            {
                CodexAbility ca = new CodexAbility();
                ca.Name = xmlCategory.Passives[i].Name;
                ca.Description = xmlCategory.Passives[i].Description;
                ca.ID = xmlCategory.Passives[i].ID;
                entry.Passives.Add(ca);
            }

            parent.Entries.Add(entry);
            if (entry.ID != null)
            {
                Tree.AllEntries.Add(entry);
                Tree.AllEntriesById[entry.ID] = entry;
            }
        }
        else
        {
            CodexCategory cat = new CodexCategory();
            cat.Name = xmlCategory.Name;
            cat.ID = xmlCategory.Id;
            cat.Parent = parent;
            for (int i = 0; i < xmlCategory.CodexCategory.Count; i++)
            {
                AddXmlCategoryEntry(xmlCategory.CodexCategory[i], cat);
            }
            parent.Categories.Add(cat);
        }
    }

    public void UpdateCodexEntry(string phrase, string newText)
    {
        this.UpdateCodexEntry(phrase, newText, WorldInfo.Instance.GetDateStringSimple());
    }

    public void UpdateCodexEntry(string phrase, string newText, string date)
    {

        TextLinkInfoDetails linkInfo = null;
        newText = Utility.ReplaceTags(newText);
        if (!Database.TryGetValue(phrase.ToLowerInvariant(), out linkInfo))
        {
            TextLinkInfoDetails newDetail = new TextLinkInfoDetails(phrase, "", newText, date);
            newDetail.AddDynamicText(newText);
            Database[newDetail.PhraseToLink.ToLowerInvariant()] = newDetail;
            return;
        }
        else
        {
            linkInfo.AddDynamicText(newText, date);
        }
    }


    public List<TextLinkInfoDetails> GetTopics(string search)
    {
        search = search.ToLowerInvariant();
        List<TextLinkInfoDetails> topics = new List<TextLinkInfoDetails>();
        foreach (KeyValuePair<string, TextLinkInfoDetails> pair in Database)
        {
            if (pair.Key.ToLowerInvariant().Contains(search))
            {
                topics.Add(pair.Value);
            }
        }
        return topics;
    }

    public string AddLinkTagsToText(string input)
    {
        string output = input;
        List<Match> matches = new List<Match>();
        foreach (KeyValuePair<string, TextLinkInfoDetails> pair in Database)
        {
            Regex rx = new Regex(pair.Value.PhraseToLink, RegexOptions.IgnoreCase);
            foreach (Match m in rx.Matches(input))
            {
                int mIndex = m.Index;
                int mLength = m.Length;
                if (mIndex > 0)
                {
                    if ((input.Substring(mIndex - 1, 1) == " ") && ((mIndex + mLength + 1) < input.Length))
                    {
                        if (!input.Substring(mIndex + mLength, 1).All(Char.IsLetterOrDigit))
                        {
                            matches.Add(m);
                        }
                    }
                }
                
            }
        }

        for (int i = 0; i < matches.Count; i++)
        {
            for (int ii = 0; ii < matches.Count; ii++)
            {
                if (i != ii)
                {
                    if (matches[i].Value.Contains(matches[ii].Value) || matches[ii].Value.Contains(matches[i].Value))
                    {
                        if (matches[i].Index >= matches[ii].Index && (matches[i].Index + matches[i].Length <= matches[ii].Index + matches[ii].Length))
                        {
                            //i contains ii exactly. Need to choose by length which to delete, shortest loses
                            if (matches[i].Length > matches[ii].Length)
                            {
                                matches.RemoveAt(ii--);
                            }
                            else
                            {
                                matches.RemoveAt(i--);
                                break;
                            }
                        }
                    }
                }
            }
        }

        matches.Sort(Compare);

        int offSet = 0;
        for (int i = 0; i < matches.Count; i++)
        {
            string startTag = "<link=\"" + matches[i].Value + "\"><color=" + Utility.ColorToHex(Globals.GlobalStyles.CodexLinkColor) + ">";
            output = output.Insert(matches[i].Index + offSet, startTag);
            output = output.Insert(matches[i].Index + matches[i].Length + startTag.Length + offSet, "</link></color>");
            offSet += startTag.Length + 15;
        }

        return output;
    }

    private int Compare(Match a, Match b)
    {
        if (a.Index < b.Index)
        {
            return -1;
        }
        else if (a.Index > b.Index)
        {
            return 1;
        }
        return 0;
    }

    public void SaveData(ES2Writer writer)
    {

        List<string> SaveValues = new List<string>();
        foreach(CodexEntry entry in this.Tree.AllEntries)
        {
            string saveString = entry.ID;
            if(saveString != null && saveString != "")
            {
                saveString += "|";
                saveString += entry.Visible;
                SaveValues.Add(saveString);
            }

        }
        writer.Write(SaveValues);
    }

    public void SetEntryVisible(string id, bool v = true, bool showNow = true)
    {
        CodexEntry entry = null;

        if (Tree.AllEntriesById.TryGetValue(id, out entry))
        {
            if (!entry.Visible & v)
            {
                recentUnlocked.Add(entry.Name);
            }
            entry.Visible = v;
            if (showNow & v)
            {
                GameObject g = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Popup/ReadableScreen.prefab"), new Vector2(0, 0), Quaternion.identity);
                g.GetComponent<ReadableScreen>().SetText(entry);
                g.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);
            }

            if (v)
            {
                AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_UNLOCK_ALL_CODEX);
                AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_ALL_JOURNALS);
            }
        }
    }

    public static void ShowLetter(string header, string description)
    {
        SystemsManager.Instance.StartChildCoroutine(_showLetter(header, description));
    }

    static IEnumerator _showLetter(string header, string description)
    {
        QuestAndDialogueLoader.Instance.WaitOnPauseToFinish = true;
        GameObject go = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Popup/ReadableScreen.prefab"), new Vector2(0, 0), Quaternion.identity);
        ReadableScreen rs = go.GetComponent<ReadableScreen>();


        CodexEntry entry = new CodexEntry();
        entry.Description = description;
        entry.Name = header;

        rs.SetText(entry);
        go.transform.SetParent(GameObject.Find("Canvas").transform, false);

        ScriptedSceneUiPanel panel = QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel();
        if (panel != null)
        {
            panel.canvasGroup.alpha = 0;
        }

        while (go != null)
        {
            yield return null;
        }

        if (panel != null)
        {
            panel.canvasGroup.alpha = 1;
        }

        QuestAndDialogueLoader.Instance.WaitOnPauseToFinish = false;
    }

    public bool HasJournalAvailableInRegion(string regionId)
    {
        List<CodexEntry> availableEntries = new List<CodexEntry>();
        foreach(CodexEntry entry in Tree.AllEntries)
        {
            if(entry.Region == regionId)
            {
                if (!entry.Visible)
                {
                    availableEntries.Add(entry);
                }
            }
        }

        return availableEntries.Count > 0;
    }

    public CodexEntry GetNewJournalEntry(string regionId)
    {
        List<CodexEntry> availableEntries = new List<CodexEntry>();
        foreach (CodexEntry entry in Tree.AllEntries)
        {
            if (entry.Region == regionId)
            {
                if (!entry.Visible)
                {
                    availableEntries.Add(entry);
                }
            }
        }

        Utility.Shuffle(availableEntries);
        if (availableEntries.Count > 0)
        {
            CodexEntry foundEntry = availableEntries[UnityEngine.Random.Range(0, availableEntries.Count)] ;
            if (foundEntry.ID.Contains("Collection_"))
            {
                string baseId = foundEntry.ID.Split('_')[0];
                availableEntries = availableEntries.FindAll(delegate (CodexEntry p) { return p.ID.Contains(baseId); });
                int lowest = 999;
                for (int i = 0; i < availableEntries.Count; i++)
                {
                    int entryNumber;
                    int.TryParse(availableEntries[i].ID.Split('_')[1], out entryNumber);
                    if(entryNumber < lowest)
                    {
                        lowest = entryNumber;
                        foundEntry = availableEntries[i];
                    }
                }
            }
            return foundEntry;
        }
        else
        {
            return null;
        }
    }

    public void LoadData(ES2Reader reader)
    {
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate700BuildNumber)
        {
            List<string> SaveValues = reader.ReadList<string>();

            foreach (CodexEntry entry in this.Tree.AllEntries)
            {
                if (entry != null && entry.ID != null)
                {
                    string foundEntry = SaveValues.Find(delegate (string name) { return name.StartsWith(entry.ID + "|"); });
                    if (foundEntry != null && foundEntry != "")
                    {
                        if (foundEntry.ToLowerInvariant().Contains("|true"))
                        {
                            entry.Visible = true;
                        }
                        else
                        {
                            entry.Visible = false;
                        }
                    }
                }
            }
        }
#if !UNITY_EDITOR
            if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum < Boot.Update8001BuildNumber)
            {
            for (EnemyIds i = EnemyIds.NONE; i < EnemyIds.TOTAL; i++)
            {
                Instance.SetEntryVisible(i.ToString(), false, true);
            }
            }
#endif
    }
}
