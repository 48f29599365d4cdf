/*
 * Sends the text of a child UIInput's label to Submit subscribers when Return is released, then
 * clears the label.
 */
using System;
using UnityEngine;

public class InputHandler : MonoBehaviour
{
    public event Action<string> Submit;

    private UILabel label = null;

    private void Awake()
    {
        var input = GetComponentInChildren<UIInput>();
        label = input.label;
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Return))
        {
            OnSubmit();
        }
    }

    private void OnSubmit()
    {
        if(Submit != null)
        {
            Submit(label.text);
        }

        // The label is cleared even when nobody subscribes, so the typed text is dropped either
        // way.
        label.text = string.Empty;
    }
}
