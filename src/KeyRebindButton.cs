/*
 * Holds a serialized action label and an empty public rebind-press handler for a UI button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

using Game.Input;
using TMPro;

public class KeyRebindButton : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI ActionLabel;

    public void OnRebindPressed()
    {
    }

}
