/*
 * Mirrors the parent's current sprite onto this object's own SpriteRenderer every frame, fetching
 * both renderers on the first Update.
 */
using UnityEngine;

public class CharacterOutline : MonoBehaviour {

    private SpriteRenderer Outline;
    private SpriteRenderer ParentSprite;

	// Update is called once per frame
	void Update () {
        if (ParentSprite == null)
        {
            ParentSprite = transform.parent.GetComponent<SpriteRenderer>();
            Outline = GetComponent<SpriteRenderer>();
        }

        Outline.sprite = ParentSprite.sprite;
    }
}
