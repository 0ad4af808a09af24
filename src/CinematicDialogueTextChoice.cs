/*
 * Turns a TextMeshPro label into a clickable dialogue choice: hovering swaps its color, leaving
 * restores the color read in Awake, and a click sends an option index taken from the object's name
 * to the dialogue loader.
 */
using TIO.Quests;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class CinematicDialogueTextChoice : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{

	TextMeshProUGUI mText;
	Color mDefaultColor = new Color(1f, 1f, 1f);
	Color mHighlightColor = new Color(0.30980392156862745098039215686275f, 0.58823529411764705882352941176471f, 0.75294117647058823529411764705882f);


	public void Awake()
	{
		mText = GetComponent<TextMeshProUGUI>();
		// Replaces the white initializer, so pointer exit restores the color the label was
		// authored with.
		mDefaultColor = mText.color;

	}

	public void Shutdown()
	{


	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (name.Contains("TextChoice"))
		{
			// A name such as TextChoice2 becomes "2" and selects option 2; any other leftover text
			// makes int.Parse throw, and names without the prefix select option 0.
			QuestAndDialogueLoader.Instance.SetOption(int.Parse(name.Replace("TextChoice", "")));
		}
		else
		{
			QuestAndDialogueLoader.Instance.SetOption(0);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		Debug.Log("Down");
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		Debug.Log("Up");
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		mText.color = mHighlightColor;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		mText.color = mDefaultColor;

	}

	public void SetText(string text)
	{
		mText.SetText(text);
	}
}
