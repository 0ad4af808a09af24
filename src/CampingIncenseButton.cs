/*
 * Declares a pointer-aware grid entry for one incense, with text labels, a radial meter, the
 * incense, the owning camping screen and an index; it defines no behavior of its own.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class CampingIncenseButton : 
  GridListItem,
  IPointerEnterHandler,
  IPointerClickHandler,
  IPointerExitHandler
{
  [SerializeField]
  private TextMeshProUGUI Text;
  [SerializeField]
  private TextMeshProUGUI IncenseName;
  [SerializeField]
  private TextMeshProUGUI TimeCost;
  [SerializeField]
  public TioRadialMeter RadialMeter;
  public CampingIncense Incense;
  public CampingScreen Screen;
  public int Index;
}
