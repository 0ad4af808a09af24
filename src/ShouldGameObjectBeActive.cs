using UnityEngine;

public class ShouldGameObjectBeActive : MonoBehaviour
{
    public bool OnlyActiveInColdWeather = false;

    private void Awake()
    {
        // Children are active only on cold tiles and when the flag is false. When the flag is
        // true, they are always turned off.
        if (!OnlyActiveInColdWeather && TioDungeons.Instance.GetCurrentTileSettingsDetails().IsCold)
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
