/*
 * Runs the deployment-phase panel. On enable it registers Confirm Action with its hints, switches
 * the game state to Deployment and starts a half-second wait coroutine. Confirming calls
 * OnStartButton, which resets the deployment cursor to its current cell when the grid is in the
 * deployment state. It then tells the combat engine that deployment is finished.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class DeploymentPhaseUI : InputHandlerBase
{
    public bool HandleInput(string action, HandledInputObject inputValue)
    {
        if (action == "Confirm Action" && inputValue.AsBool)
        {
            OnStartButton();
            return true;
        }
        return false;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm Action", HandleInput, this));
        Hints.Add(new HintObject("Confirm", "Select Character To Move"));
        Hints.Add(new HintObject("Confirm Action", "Start Combat"));
        UpdateHints();
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        SystemsManager.Instance.StateManager.ChangeGameState(GameState.Deployment);
        StartCoroutine(FocusOnParty());
    }

    IEnumerator FocusOnParty()
    {
        yield return new WaitForSeconds(.5f);
    }

    public void OnStartButton()
    {
        if((CombatEngineTIO.Instance.CellGrid.CellGridState as CellGridStateDeploymentPhase) != null)
        {
            (CombatEngineTIO.Instance.CellGrid.CellGridState as CellGridStateDeploymentPhase).ResetToCurrentCell();
        }
        CombatEngineTIO.Instance.FinishedDeployment();
    }
}
