/*
 * Splash panel that takes input focus, fades itself in, and offers buttons that open external
 * pages, return to the main menu or quit.
 */
using System.Collections;
using TinyTween;
using UnityEngine;

public class DemoSplash : InputHandlerBase
{
    public GameObject WishlistButton;
    public GameObject DiscordButton;

    public GameObject RestartButton;
    public GameObject ExitButton;

    public void Awake()
    {
        // Set in Awake, which runs before OnEnable registers the inputs.
        HasSoloFocus = true;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Cancel and OpenMenu both go to HandleInput, which returns true and does nothing else.
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("OpenMenu", HandleInput, this));

        // Fade in the splash screen
        GetComponent<CanvasGroup>().alpha = 0.0f;
        // Restarts on every enable; alpha is zeroed first so the panel never shows before fading.
        StartCoroutine(FadeIn());
    }

    private bool HandleInput(string action, HandledInputObject inputValue)
    {
        return true;
    }

    private IEnumerator FadeIn()
    {
        // Invisible for 0.5 s, then alpha rises linearly 0 to 1 over 1 s, reaching 0.5 at 1.0 s.
        yield return new WaitForSeconds(0.5f);
        FloatTween t = new FloatTween();

        t.Start(0, 1.0f, 1.0f, ScaleFuncs.Linear);
        while (t.State == TweenState.Running)
        {
            t.Update(Time.deltaTime);
            GetComponent<CanvasGroup>().alpha = t.CurrentValue;
            yield return null;
        }
    }

    public void OnWishlist()
    {
        Application.OpenURL("https://store.steampowered.com/app/STEAM_APP_ID/");
    }

    public void OnDiscord()
    {
        Application.OpenURL("https://discord.gg/INVITE_CODE");
    }

    public void OnRestart()
    {
        // Deactivating restart and exit first stops a second click from repeating the load or
        // quit.
        DisableButtons();
        GameSceneManager.Instance.LoadMainMenu();
    }

    public void OnExit()
    {
        DisableButtons();
        GameSceneManager.Instance.QuitGame();
    }

    private void DisableButtons()
    {
        RestartButton.SetActive(false);
        ExitButton.SetActive(false);
    }
}
