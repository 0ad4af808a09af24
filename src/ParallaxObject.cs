/*
 * Moves this object against the main camera's motion, scaled by ParallaxValue, while the static
 * UpdateParallax flag, shared by every instance, is on.
 */
using UnityEngine;

public class ParallaxObject : MonoBehaviour
{
    public float ParallaxValue = 16f;
    public static bool UpdateParallax = false;
    Vector3 previousCamPos;

    Transform cam;
    public void Awake()
    {
        cam = Camera.main.transform;
        previousCamPos = cam.position;
    }

    public void Update()
    {
        if (UpdateParallax)
        {
            float x_shift = (previousCamPos.x - cam.position.x) * ParallaxValue;
            float new_x = transform.position.x + x_shift;

            float y_shift = (previousCamPos.y - cam.position.y) * ParallaxValue * 0.75f;
            float new_y = transform.position.y + y_shift;

            transform.position = Vector3.Lerp(transform.position, new Vector3(new_x, new_y, transform.position.z), 0.8f * Time.deltaTime);
        }
        
        // Tracked even while the flag is off, so turning it on doesn't apply camera motion from
        // the paused time.
        previousCamPos = cam.position;
    }
}
