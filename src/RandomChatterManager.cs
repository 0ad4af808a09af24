/*
 * Loads NPC chatter lines from a JSON file on Awake into lists keyed by NPC type and spawns
 * dialogue panels showing a random line for a type. Each frame it destroys and stops tracking
 * panels that are gone or report CanProceed.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class RandomChatter {
    public NpcType NPC;
    public string Dialogue;
}

class RandomChatterManager : MonoBehaviour
{

    private static RandomChatterManager _instance;

    /// <summary>
    /// Chatter lines per NPC type; a type needs a list here before its lines can be added or read.
    /// </summary>
    private Dictionary<NpcType, List<RandomChatter>> _ChatterDictionary = new Dictionary<NpcType, List<RandomChatter>>();
    public IDictionary<NpcType, List<RandomChatter>> ChatterDictionary => _ChatterDictionary;

    List<DynamicDialogueUiPanel> CurrentDialogues = new List<DynamicDialogueUiPanel>();

    public static RandomChatterManager Instance {
        get {
            if (_instance == null) {
                _instance = GameObject.FindObjectOfType(typeof(RandomChatterManager)) as RandomChatterManager;
            }
            return _instance;
        }
    }
    public void Awake()
    {
        GetHouseDataFromFile();
    }


    private class RandomChatterJsonObject
    {
        public string NPC;
        public string Dialogue;
    }


    /// <summary>
    /// Cuts the file into top-level objects by brace depth, as the traits loader does; each object
    /// converts separately, and a failure logs an error and moves on.
    /// </summary>
    private void GetHouseDataFromFile()
    {

        int count = 0;
        TextReader reader = new System.IO.StreamReader(GlobalPrefabs.Instance.DATA_FOLDER + "WorldSim/randomChatter.json");

        var fileContents = reader.ReadToEnd();
        List<string> result = new List<string>();
        var sb = new System.Text.StringBuilder();
        foreach (var c in fileContents)
        {
            if (c == '{')
            {
                count += 1;
            }
            else if (c == '}')
            {
                count -= 1;
            }

            sb.Append(c);

            if ((count == 0) && (c != ' '))
            {
                result.Add(sb.ToString());
                sb = new System.Text.StringBuilder();
            }
        }

        for (int i = 0; i < 1; i++)
        {
            _ChatterDictionary[((NpcType)i)] = new List<RandomChatter>();
        }

        for (int i = 0; i < result.Count; i++)
        {
            try
            {
                RandomChatterJsonObject item = JsonConvert.DeserializeObject<RandomChatterJsonObject>(result[i]);
                if (item != null)
                {
                    RandomChatter chatter = new RandomChatter();
                    chatter.Dialogue = item.Dialogue;
                    // The JSON NPC string becomes the enum before the line is filed under it.
                    chatter.NPC = Utility.GetEnumFromString<NpcType>(item.NPC);
                    _ChatterDictionary[chatter.NPC].Add(chatter);
                }
            }
            catch (System.Exception)
            {
                Debug.LogError("Couldn't parse the randomChatter.json file properly. Double check the NPC properties");
            }

        }


    }



    public void StartDialogue(NpcType type, Transform loc) {
        GameObject dialogueUi = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Dialogue/DynamicDialogue/DialogueUi.prefab"), Vector3.zero, Quaternion.identity);
        // Passing false keeps the prefab's local placement relative to loc instead of preserving
        // its world position.
        dialogueUi.GetComponent<RectTransform>().SetParent(loc,false);
        DynamicDialogueUiPanel refComp = dialogueUi.GetComponent<DynamicDialogueUiPanel>();
        refComp.ForceCharacterTalking(loc);
        refComp.SetText(Instance.GetRandomDialogue(type), 4);
        // Tracked so that Update can destroy it later.
        CurrentDialogues.Add(refComp);
    }

    public string GetRandomDialogue(NpcType type) {
        // Integer Random.Range excludes its maximum, so the index runs from 0 to Count − 1; a type
        // with no list throws KeyNotFoundException.
        return _ChatterDictionary[type][Random.Range(0,_ChatterDictionary[type].Count)].Dialogue;
    }


    public void Update() {
        for (int i=0;i<CurrentDialogues.Count;i++) {
            if (CurrentDialogues[i] == null || CurrentDialogues[i].gameObject == null || CurrentDialogues[i].CanProceed) {
                if (CurrentDialogues[i] != null && CurrentDialogues[i].gameObject != null) {
                    Destroy(CurrentDialogues[i].gameObject);
                }
                // Decrementing i after RemoveAt makes the loop revisit the same index, which now
                // holds the next panel; a destroyed panel compares equal to null, so it is dropped
                // without a second Destroy.
                CurrentDialogues.RemoveAt(i--);
            }
        }
    }

}
