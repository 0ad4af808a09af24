/*
 * Base for the guild hall screens. Awake finds the GuildUiManager on the object tagged
 * GuildHallUi. While the screen is enabled it stays subscribed to the hire event, which routes to
 * the overridable NewEmployeeHired.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseGuildHallUiScreen : MonoBehaviour
{
    protected GuildUiManager mGuildUiManager;
    public virtual void Awake()
    {
        mGuildUiManager = GameObject.FindGameObjectWithTag("GuildHallUi").GetComponent<GuildUiManager>();
    }

    public virtual void OnChangeVisibility(bool visible)
    {
    }

    public virtual void OnEnable()
    {
        EventManager.Instance.OnNewEmployeeHired += NewEmployeeHired;
    }

    public virtual void OnDisable()
    {
        EventManager.Instance.OnNewEmployeeHired -= NewEmployeeHired;
    }

    public virtual void NewEmployeeHired(ref Worker worker, JobEnum job)
    {

    }
}
