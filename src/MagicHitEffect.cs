using UnityEngine;

/// <summary>
/// The impact effect of a magic hit. Its children are the variants, each named after the damage
/// type it shows; SetType shows the one of the given type (the first child when none matches).
/// </summary>
public class MagicHitEffect : MonoBehaviour
{
	public void SetType(ResistType type)
	{
		if (transform.childCount == 0)
		{
			return;
		}
		string name = type.ToString();
		int match = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			if (string.Equals(transform.GetChild(i).name, name, System.StringComparison.OrdinalIgnoreCase))
			{
				match = i;
				break;
			}
		}
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(i == match);
		}
	}
}
