using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using TIO;
using TIO.Quests;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EventTextListItem : ScriptedEventTextBase, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private TioPortraits Portrait;

    [SerializeField]
    private LinkText LinkText;
    
    [SerializeField]
    private TextMeshProUGUI ExtraText;

    float Speed = 1.0f;

    public static bool ALTERNATIVE_TEXT_DISPLAY_MODE = true;

    public void FlashText(string text)
    {
        ExtraText.SetText(Utility.TraitsIcon + " " + text);
        ExtraText.GetComponent<UiElementWithTooltip>().SetTooltip(text);
        // Runs on SystemsManager so the reset still fires if this item is disabled; the null check
        // below covers it having been destroyed.
        SystemsManager.Instance.StartChildCoroutine(_updateTraitText());
    }

    IEnumerator _updateTraitText()
    {
        yield return new WaitForSeconds(3);
        if (ExtraText != null)
        {
            ExtraText.SetText(Utility.TraitsIcon);
        }
    }
    public override void Awake()
    {
        base.Awake();

        // Stays true until the typing coroutine ends or SetText is called without animation.
        IsAnimating = true;
        UpdateFontSize();
        // change the speed based on the user's settings
        switch (GlobalPrefabs.Instance.SystemOptions.TextSpeed)
        {
            case 0:
                Speed = 0.25f;
                break;
            case 2:
                Speed = 0.8f;
                break;
            case 3:
                Speed = 1f;
                break;
            case 4:
                Speed = 1.25f;
                break;
            case 5:
                Speed = 1.5f;
                break;
            case 6:
                Speed = 2f;
                break;
            case 7:
                Speed = 3.0f;
                break;
            default:
                Speed = 0.5f;
                break;
        }


    }

    public void UpdateFontSize()
    {
        if (GlobalPrefabs.Instance.SystemOptions.UseLargeFonts == 1)
        {
            Text.fontSize = 32;
            Text.font = FontContainer.Instance.LargeFont;
        }
        else
        {
            Text.fontSize = 18;
            Text.font = FontContainer.Instance.SmallFont;
        }
    }

    public void MarkAsOld()
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        LinkText.OnPointerEnter(eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        LinkText.OnPointerExit(eventData);
    }

    public void SetData(BaseClass character, string text, bool animate)
    {
        // update the portrait for the character
        Portrait.SetCharacter(character);
        Portrait.FadeInPortrait();

        // were not displaying the sha they said quests so without this, we wont know who said what...
        SetText("<color=#"+ Globals.GlobalStyles.DarkElementColor.ToString("X")+">" + character.CharacterInfo.FirstName + ":</color> " + text, animate);
    }

    public void SetData(string portrait, string name, string text, bool animate)
    {
        Sprite npcIcon = null;
        // Unknown portrait keys fall back to a generic NPC portrait chosen from words in the name;
        // the npc_{male|female}_{friendly|hostile} keys must exist or the lookup throws.
        if (!DynamicDataManager.Instance.NpcPortraits.TryGetValue(portrait, out npcIcon))
        {
            string attitude = "friendly";
            if (name.ToLowerInvariant().Contains("bandit")
                || name.ToLowerInvariant().Contains("bountyhunter")
                || name.ToLowerInvariant().Contains("outlaw")
                || name.ToLowerInvariant().Contains("assassin"))
            {
                attitude = "hostile";
            }
            if (name.ToLowerInvariant().Contains("female")
                || name.ToLowerInvariant().Contains("girl")
                || name.ToLowerInvariant().Contains("woman")
                || name.ToLowerInvariant().Contains("lady"))
            {
                npcIcon = DynamicDataManager.Instance.NpcPortraits["npc_female_" + attitude];
            }
            else
            {
                npcIcon = DynamicDataManager.Instance.NpcPortraits["npc_male_" + attitude];
            }
        }

        // update the portrait for the character
        Portrait.SetImage(npcIcon);
        Portrait.FadeInPortrait();

        SetText("<color=#" + Globals.GlobalStyles.DarkElementColor.ToString("X") + ">" + name + ":</color> " + text, animate);
    }

    public void SetData(string text, bool animate)
    {
        Portrait.gameObject.SetActive(false);
        Utility.RectSetLeft(Text.rectTransform, 20);
        SetText(text, animate);
    }

    public void SetText(string text, bool animate)
    {
        Text.SetText(text);
        Text.UpdateVertexData();
        Text.rectTransform.sizeDelta = new Vector2(Text.rectTransform.sizeDelta.x, Text.preferredHeight);
        // The row is at least 50 high while the portrait shows, so the portrait is not clipped on
        // short lines.
        RT.sizeDelta = new Vector2(RT.sizeDelta.x, Mathf.Max(Portrait.gameObject.activeInHierarchy? 50 : 0, Text.preferredHeight));
        if (animate)
        {
            Text.maxVisibleCharacters = 0;
            StartCoroutine(_typeText(text));
        }
        else
        {
            IsAnimating = false;
        }
    }

    private bool mSkipAnimatingText = false;
    public void SkipAnimatingText()
    {
        mSkipAnimatingText = true;
    }

    IEnumerator _typeText(string text)
    {
        // skip the first frame so the max characters can be set to 0 on first frame
        yield return null;

        // grab these values once because we dont change the value...
        int totalVisibleCharacters = Text.textInfo.characterCount; // Get # of Visible Character in text object
        float counter = 0;
        
        // pause while the tutorial panel is being displayed because it could cause it to start and stop unexpectedly depending on the character size
        while (TutorialTooltip.IsShown)
        {
            yield return null;
        }

        ScriptedSceneUiPanel panel = QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel();

        // pause while things are displaying
        while (panel != null && !panel.HasFullFocusAndShown)
        {
            yield return null;
        }

        // At speed 1 this reveals 24 characters per second, so a 120-character line takes about
        // five seconds.
        var charactersPerSecond = 24 * Speed;

        // Without a scripted scene panel the text stays hidden and IsAnimating is never cleared.
        if (panel != null)
        {
            // just display the full text at once if were told to (usually when its a short text), or we're skipping the animation
            if (!panel.DisplayChunksAtATime)
            {
                while (!mSkipAnimatingText && !MainMenu.FORCE_SKIP_DIALOGUE)
                {
                    Text.maxVisibleCharacters = (int)counter;

                    if (counter >= totalVisibleCharacters)
                        break;

                    counter += charactersPerSecond * Time.deltaTime;

                    yield return null;
                }
            }

            Text.maxVisibleCharacters = totalVisibleCharacters;

            // pause a bit long so text is fully finished generating and wrapping
            if (!mSkipAnimatingText && !panel.DisplayChunksAtATime)
                yield return new WaitForSeconds(.2f);

            IsAnimating = false;
            mSkipAnimatingText = false;
        }
    }
}
