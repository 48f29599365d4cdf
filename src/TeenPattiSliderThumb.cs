/*
 * Switches the slider between minimum and raise when the thumb is dragged 20 units left or right
 * since the last press.
 */
using UnityEngine;

public class TeenPattiSliderThumb : MonoBehaviour
{
    TeenPattiSlider slider;

    private bool isDown;
    private float dragX;

    public void Awake()
    {
        slider = transform.parent.GetComponent<TeenPattiSlider>();
    }

    private void OnPress(bool down)
    {
        isDown = down;
        // Resetting on each press measures every drag from its own start.
        dragX = 0;
    }

    private void OnDrag(Vector2 delta)
    {
        if (slider.IsSliderEnabled)
        {
            dragX += delta.x;
            if (dragX >= 20.0f)
            {
                // Once past the threshold, each further drag event assigns the same state again.
                slider.stateRaise = true;
            }
            else if (dragX <= -20.0f)
            {
                slider.stateRaise = false;
            }
        }
    }

    private void Update()
    {
    }
}
