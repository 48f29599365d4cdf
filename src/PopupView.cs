/*
 * Shows and hides a popup and, on each Show, lifts its UIPanels above those already on screen.
 * Awake records every UIPanel in the popup, including the one on this object, together with its
 * authored depth. Show adds each recorded depth to GameView.NextHighestPanelDepth and reports each
 * result back to GameView before activating the object. For example, with NextHighestPanelDepth at
 * 10, a panel authored at depth 2 gets depth 12. DisableDepthSorting skips this step, so the
 * authored depths remain.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UIPanel))]
public class PopupView : MonoBehaviour
{
    protected GameView rp;
    private UIPanel panel;
    private List<PanelContainer> allPanels = new List<PanelContainer>();

    private bool shouldDepthSort = true;

    public void DisableDepthSorting()
    {
        this.shouldDepthSort = false;
    }

    protected virtual void Awake()
    {
        this.rp = FindObjectOfType<GameView>();
        panel = GetComponent<UIPanel>();
        var childPanels = this.transform.GetComponentsInChildren<UIPanel>();
        foreach (UIPanel childPanel in childPanels)
        {
            // Each panel is stored with the depth read at Awake, so later Shows always offset from
            // the authored value rather than from a depth already raised.
            this.allPanels.Add(new PanelContainer(childPanel, childPanel.depth));
        }
    }

    public virtual void Show()
    {
        if (this.shouldDepthSort)
        {
            foreach (PanelContainer panelContainer in this.allPanels)
            {
                var newChildDepth = GameView.NextHighestPanelDepth + panelContainer.Depth;
                while (panelContainer.Panel.depth != newChildDepth)
                {
                    panelContainer.Panel.depth = newChildDepth;
                }
                GameView.SetNextHighestPanelDepth(newChildDepth);
            }
        }
        
        this.gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void Toggle()
    {
        if (this.gameObject.activeSelf)
        {
            this.Hide();
        }
        else
        {
            this.Show();
        }
    }

    /// <summary>
    /// Pairs a panel with its authored depth.
    /// </summary>
    private class PanelContainer
    {
        public UIPanel Panel;
        public int Depth;

        public PanelContainer(UIPanel panel, int depth)
        {
            this.Panel = panel;
            this.Depth = depth;
        }
    }
}
