using TMPro;
using UnityEngine;

/// <summary>
/// One line of the recruit list: the character's name, and its class and level beneath.
/// </summary>
public class GuildMemberInfoTxt : MonoBehaviour
{
	[SerializeField]
	public TextMeshProUGUI NameText;
	[SerializeField]
	public TextMeshProUGUI DetailsText;

	/// <summary>
	/// Shows the character; a company member's line also says so.
	/// </summary>
	public void SetCharacter(BaseClass character, bool isGuildMember)
	{
		NameText.SetText(character.CharacterInfo.FirstLastName);
		string details = character.ClassNameDisplay + " - Lv " + character.CurrentCharacterLevel;
		if (isGuildMember)
		{
			details += " (Company)";
		}
		DetailsText.SetText(details);
	}
}
