/*
 * Fills a name label and a details line for a character. The details show the class name and
 * level, plus a company marker for guild members.
 */
using TMPro;
using UnityEngine;

public class GuildMemberInfoTxt : MonoBehaviour
{
	[SerializeField]
	public TextMeshProUGUI NameText;
	[SerializeField]
	public TextMeshProUGUI DetailsText;

	public void SetCharacter(BaseClass character, bool isGuildMember)
	{
		NameText.SetText(character.CharacterInfo.FirstLastName);
		// A level 3 guild member reads as the class name, then "- Lv 3 (Company)".
		string details = character.ClassNameDisplay + " - Lv " + character.CurrentCharacterLevel;
		if (isGuildMember)
		{
			details += " (Company)";
		}
		DetailsText.SetText(details);
	}
}
