/*
 * Extends the scripted scene panel for cinematic dialogue with a left and a right speaker slot,
 * each holding a name label, a portrait and a name backing. SetSpeaker reads a portrait token that
 * names a party member or a scene NPC, fills the matching slot, hides the other slot and points
 * the Portrait member at the visible image. Choice layout is left to the base panel, using the
 * sizes set here.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CinematicDialogueUiPanel : ScriptedSceneUiPanel
{

	#region New Members

	public TextMeshProUGUI SpeakerNameLeft;
	public RectTransform SpeakerContainerLeft;
	public Image PortraitLeft;
	public RectTransform NameBackgroundLeft;

	public TextMeshProUGUI SpeakerNameRight;
	public RectTransform SpeakerContainerRight;
	public Image PortraitRight;
	public RectTransform NameBackgroundRight;

	#endregion

	/// <summary>
	/// Sizing values the base panel reads when it lays out choices.
	/// </summary>
	protected override float ChoiceWidth
	{
		get
		{
			return 900f;
		}
	}

	protected override float SizeOffsetOfChoices
	{
		get
		{
			return 110f;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		mPanelRect = transform.GetComponent<RectTransform>();

	}

	public void SetSpeaker(string portrait, string name, string side)
	{
		// Check for token
		Sprite portraitImage = null;
		bool isArc = false;
		// Tokens only apply when the name is empty, and the side argument is then replaced, so
		// party members always sit left and NPCs right. Parsing assumes the token starts the
		// string: "[player2]" loses its first seven characters to give "2]", then "2"; any text in
		// front leaves an unparsable rest, and index 0 is used.
		if (portrait.Contains("[player") && name == "")
		{
			isArc = true;
			side = "L";

			string arcToGet = portrait.Remove(0, "[player".Length).Replace("]", "");
			int arcNum = 0;
			if (!int.TryParse(arcToGet, out arcNum))
			{
				Debug.LogWarning("Tried getting someone to talk but the portrait set was in the wrong format");
				arcNum = 0;
			}

			IList<BaseClass> arcCharacters = PartyManager.Instance.GetCurrentAliveParty(false, true);
			// Indices past the party clamp to the last alive member: "[player5]" with three
			// members alive picks index 2.
			if (arcNum >= arcCharacters.Count)
			{
				arcNum = arcCharacters.Count - 1;
			}
			name = arcCharacters[arcNum].CharacterInfo.FirstLastName;
		}
		else if (portrait.Contains("[npc") && name == "")
		{
			isArc = true;
			side = "R";

			string npcNumToGet = portrait.Remove(0, "[npc".Length).Replace("]", "");
			int npcNum = 0;
			if (!int.TryParse(npcNumToGet, out npcNum))
			{
				Debug.LogWarning("Tried getting someone to talk but the portrait set was in the wrong format");
				npcNum = 0;
			}

			if (npcNum >= ScriptedDialogueSceneManager.Instance.NpcCharactersForCurrentEvent.Count)
			{
				npcNum = ScriptedDialogueSceneManager.Instance.NpcCharactersForCurrentEvent.Count - 1;
			}
			BaseUnitStageObject npc = ScriptedDialogueSceneManager.Instance.NpcCharactersForCurrentEvent[npcNum].GetComponent<BaseUnitStageObject>();
			name = npc.CharacterClass.CharacterInfo.FirstLastName;
			// Only NPCs can supply a sprite; a null sprite keeps the right portrait's current one.
			if (npc.CharacterClass.PortraitImage != null)
			{
				portraitImage = npc.CharacterClass.PortraitImage;
			}
		}

		if (isArc)
		{
			if (side == "L")
			{
				SpeakerContainerRight.gameObject.SetActive(false);
				SpeakerContainerLeft.gameObject.SetActive(true);
				SpeakerNameLeft.SetText(name);
				// The name backing is resized to the label's text width plus 60 units of padding,
				// and its height is kept.
				NameBackgroundLeft.sizeDelta = new Vector2(SpeakerNameLeft.preferredWidth + 60, NameBackgroundLeft.sizeDelta.y);
				Portrait = PortraitLeft;
			}
			else
			{
				SpeakerContainerRight.gameObject.SetActive(true);
				SpeakerContainerLeft.gameObject.SetActive(false);
				SpeakerNameRight.SetText(name);
				NameBackgroundRight.sizeDelta = new Vector2(SpeakerNameRight.preferredWidth + 60, NameBackgroundRight.sizeDelta.y);
				Portrait = PortraitRight;
				if (portraitImage != null)
				{
					PortraitRight.sprite = portraitImage;
				}
			}
		}
		else
		{
			// Any speaker that is not a resolved token, including one with an explicit name, hides
			// both slots.
			SpeakerContainerRight.gameObject.SetActive(false);
			SpeakerContainerLeft.gameObject.SetActive(false);
			SpeakerNameRight.SetText("");
		}
	}

	public override void SetChoices(Yarn.Options optionsCollection)
	{
		base.SetChoices(optionsCollection);
	}

}
