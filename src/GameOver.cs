/*
 * Game over screen: it hides the world map if the game was on it, then after three seconds any key
 * or left click returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using TMPro;

public class GameOver : MonoBehaviour
{
    public float timeStart;
    public void OnEnable()
    {
        timeStart = Time.time;
        if(GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
            WorldInfo.Instance.WorldMap.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (Time.time - timeStart > 3f)
        {
            if (Keyboard.current.anyKey.wasPressedThisFrame || Mouse.current.leftButton.wasPressedThisFrame)
            {
                GameSceneManager.Instance.LoadMainMenu();
            }
        }
    }
}
