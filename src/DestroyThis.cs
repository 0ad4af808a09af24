using UnityEngine;

/**
 * DestroyThis will put a timer on an object and destroy it
 */
public class DestroyThis : MonoBehaviour
{
    public float DestroyTime = 1.0f;

    private float mTimer = 0;

    public void Start()
    {
    }

    private void Update()
    {
        // This uses scaled time, so a timeScale of 0 halts the countdown. A DestroyTime of 0
        // destroys the object on its first Update.
        mTimer += Time.deltaTime;

        if (mTimer >= DestroyTime)
        {
            Destroy(gameObject);
        }
    }
}
