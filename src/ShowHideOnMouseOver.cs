/*
 * Shows a popup while the pointer is over this object. On enter, it creates ObjectToShowHide under
 * the object tagged UiLayer, but only if the current game state is in AllowOnlyInState or that
 * list is empty. The popup is destroyed on exit, on disable, or when the game state changes to one
 * not listed. The prefab must carry a ShowHideOnMouseOverObjBase, which is told which object
 * spawned it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShowHideOnMouseOver : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
    public GameObject ObjectToShowHide;
    public GameState[] AllowOnlyInState = new GameState[0];
    protected GameObject mLoadedObject;

    protected bool SetMouseOverObjectAsChild = true;
    protected string UiLayer = "UiTop";

    private void OnEnable()
    {
        if (AllowOnlyInState.Length > 0)
        {
            // State changes are heard only when a state filter is set. The matching removal in
            // OnDisable does nothing when no handler was added.
            EventManager.Instance.OnGameStateChanged += StateChanged;
        }
    }

    private void OnDisable()
    {
        if (mLoadedObject != null)
        {
            Destroy(mLoadedObject);
        }
        EventManager.Instance.OnGameStateChanged -= StateChanged;
    }

    private void StateChanged(GameState oldState, GameState newState)
    {
        if (mLoadedObject != null && AllowOnlyInState.Length > 0)
        {
            for (int i = 0; i < AllowOnlyInState.Length; ++i)
            {
                if (AllowOnlyInState[i] == newState)
                {
                    return;
                }
            }
            Destroy(mLoadedObject);
        }
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        DoPointerEnter();
    }

    protected void DoPointerEnter()
    {
        bool goodState = false;
        if (AllowOnlyInState.Length > 0)
        {
            for (int i = 0; i < AllowOnlyInState.Length; ++i)
            {
                if (AllowOnlyInState[i] == SystemsManager.Instance.StateManager.CurrentGameState)
                {
                    goodState = true;
                    break;
                }
            }
        }
        else
        {
            goodState = true;
        }

        if (ObjectToShowHide != null & goodState)
        {
            // Any earlier popup is destroyed first, so this component keeps at most one.
            if (mLoadedObject != null)
            {
                Destroy(mLoadedObject);
            }

            mLoadedObject = Instantiate(ObjectToShowHide, Vector3.zero, Quaternion.identity) as GameObject;

            mLoadedObject.GetComponent<ShowHideOnMouseOverObjBase>().MouseOverObject = gameObject;
            // Passing false keeps the prefab's local layout rather than its world position under
            // the UI layer root.
            mLoadedObject.transform.SetParent(GameObject.FindGameObjectWithTag(UiLayer).transform, false);
            mLoadedObject.SetActive(true);
        }
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        if (mLoadedObject != null)
        {
            Destroy(mLoadedObject);
        }
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
    }
}
