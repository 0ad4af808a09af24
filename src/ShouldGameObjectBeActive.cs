using UnityEngine;

public class ShouldGameObjectBeActive : MonoBehaviour
{
    public bool OnlyActiveInColdWeather = false;

    private void Awake()
    {
        // Children are always active when the flag is false, and only on cold tiles when it is true.
        if (!OnlyActiveInColdWeather || TioDungeons.Instance.GetCurrentTileSettingsDetails().IsCold)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
}
