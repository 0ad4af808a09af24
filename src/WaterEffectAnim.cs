using UnityEngine;

/// <summary>
/// Scrolls the sprite material's normal map over time so the water surface appears to move.
/// </summary>
public class WaterEffectAnim : MonoBehaviour
{
    public float speedX = 1;
    public float speedY = 1;

    private Material mat;
    private float offsetX = 0;
    private float offsetY = 0;

    // Use this for initialization
    public void Start()
    {
        // Uses the renderer's instanced material, so offsets set here affect only this sprite.
        mat = GetComponent<SpriteRenderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        // The offset grows without bound; only the vertical offset is advanced each frame.
        offsetY += Time.deltaTime * speedY;
        mat.SetTextureOffset("_BumpMap", new Vector2(offsetX, offsetY));
    }
}
