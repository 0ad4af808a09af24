/*
 * Declares an empty MonoBehaviour component with no fields or behaviour of its own.
 */
using Game.Input;
using UnityEngine;
using UnityEngine.UI;

public class EditControlsUi : MonoBehaviour
{
}
