/*
 * Holds the hovered object that spawned this popup.
 */
using UnityEngine;

public class ShowHideOnMouseOverObjBase : MonoBehaviour
{
    public GameObject MouseOverObject;
}
