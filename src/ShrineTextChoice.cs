/*
 * Declares the pointer enter and exit interfaces on top of ScriptedEventTextChoice, adding no
 * members.
 */
using TIO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShrineTextChoice : ScriptedEventTextChoice, IPointerEnterHandler, IPointerExitHandler
{
}
