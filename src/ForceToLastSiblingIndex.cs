using UnityEngine;

/// <summary>
/// Keeps its object last among its siblings, so it draws above them, every frame while
/// PushToLastIndex is set, or once when OnlyDoItOnce is set too.
/// </summary>
public class ForceToLastSiblingIndex : MonoBehaviour
{
	public bool PushToLastIndex = false;
	public bool OnlyDoItOnce = false;

	public void LateUpdate()
	{
		if (!PushToLastIndex)
		{
			return;
		}
		transform.SetAsLastSibling();
		if (OnlyDoItOnce)
		{
			PushToLastIndex = false;
		}
	}
}
