/*
 * Turns the NGUI OnClick and OnDrag messages sent to this object into C# events that other
 * components subscribe to. uiButton is cached in Awake so callers can change its collider and
 * color.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UIButton))]
[RequireComponent(typeof(BoxCollider))]
public class ButtonEventHandler : MonoBehaviour 
{
    public event Action Clicked;
    public event Action<Vector2> Dragged;
    public bool IsOverButton = false;
    [HideInInspector]
    public UIButton uiButton;

    void Awake()
    {
        uiButton = GetComponent<UIButton>();
    }

    void OnClick()
    {
        if (Clicked != null)
        {
            Clicked();
        }
    }

    void OnDrag(Vector2 delta)
    {
        // A drag is forwarded only while the pointer is still over this button.
        if (UICamera.hoveredObject == gameObject && Dragged != null)
        {
            Dragged(delta);
        }
    }
}
