/*
 * Forwards a UI slider's value changes, passing the slider itself, to its screen's
 * OnSliderValueChanged, and sets the slider's range.
 */
using UnityEngine;
using UnityEngine.UI;

public class TioSlider : MonoBehaviour
{
  [SerializeField]
  public UnityEngine.UI.Slider Slider;
  [SerializeField]
  private InputHandlerBase Screen;

  public void OnValueChanged() => this.Screen.OnSliderValueChanged(this.Slider);

  public void SetMinMax(float min, float max)
  {
    this.Slider.minValue = min;
    this.Slider.maxValue = max;
  }
}
