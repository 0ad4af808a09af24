/*
 * Tracks whether a pointer is held down on this UI object, recording when the press began and
 * invoking PressCb on each press.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonHold : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool ButtonPressed = false;
    public float PressTime = 0;
    public OnPressCb PressCb;
    
    public void OnPointerDown(PointerEventData eventData)
    {
        ButtonPressed = true;
        PressTime = Time.time;
        // Runs after the flag and time are set, so the callback can read both.
        PressCb.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        ButtonPressed = false;
    }
    
    public delegate void OnPressCb();
}
