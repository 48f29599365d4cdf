/*
 * Keeps tabs keyed by name, which child tabs register during their Awake. A click on an unselected
 * tab calls SelectTab, which unselects every tab and then asks the NGUITabActions on the same
 * GameObject whether the new tab or the previously selected one ends up selected.
 */
using System.Collections.Generic;
using UnityEngine;

public class NGUITabSelector : MonoBehaviour {
	public string DefaultTab;

	private  NGUITabActions  actions;
	
	private Dictionary<string,NGUITab> tabs = new Dictionary<string, NGUITab>();
	
	private void Awake() {
		actions = GetComponent<NGUITabActions>();
	}
	
	public void RegisterTab(NGUITab tab) {
		tab.OnClicked += (id) => OnTabClicked(id);
		
		tabs  .Add(tab.Name, tab);
	}

	public void OnTabClicked(string name) {
		
		if (!tabs[name].IsSelected) {
			SelectTab(name);	
		}	
	}
	
	public void SelectTab(string name = "") {
		
		// An empty name, the default argument, redirects to DefaultTab, so calling SelectTab()
		// selects that tab.
		if (name == string.Empty) {
			SelectTab(DefaultTab);
			return;
		}
		
		string oldSelectionName = string.Empty;
		
		foreach(KeyValuePair<string, NGUITab> Tab in tabs) {
			if (Tab.Value.IsSelected) {
				oldSelectionName = Tab.Key;
				break;
			}
		}
		

		foreach(KeyValuePair<string, NGUITab> Tab in tabs) {
			Tab.Value.Unselect();
		}
		
		bool actionResult = actions.DoActions(name);

		if (actionResult) {
			tabs[name].Select();
		} else {
			tabs[oldSelectionName].Select();
		}
		
	}
	
	[ContextMenu("Reposition")]
	private void Reposition() {
		UISprite[] tabs = transform.GetComponentsInChildren<UISprite>();
	
		for(int i = 0; i < tabs.Length; i++) {
			int size = tabs[i].width;
			tabs[i].transform.localPosition = i * Vector3.right * size;
		}
	}

}
