/*
 * Lets a tooltip hide itself by deactivating its own GameObject.
 */
using UnityEngine;

public class Tooltip : MonoBehaviour
{
    public void deactivateTooltip()
    {
        gameObject.SetActive(false);
    }
}
