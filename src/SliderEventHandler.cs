/*
 * Relays a UISlider on the same object, forcing it to refresh every physics step and reporting its
 * value and step index.
 */
using UnityEngine;

public class SliderEventHandler : MonoBehaviour
{
    private UISlider slider;

    public event System.Action<float, int> SliderChanged;

    private void Awake()
    {
        slider = GetComponent<UISlider>();
    }

    public void SetSliderValue(float value)
    {
        slider.value = value;
    }

    private void FixedUpdate()
    {
        slider.ForceUpdate();
    }

    public void OnSliderChange()
    {
        // For example, 5 steps and a value of 0.5 report step (int)(0.5 * 4) = 2.
        if (SliderChanged != null)
            SliderChanged(slider.sliderValue, (int)(slider.sliderValue * (slider.numberOfSteps - 1)));
    }
}
