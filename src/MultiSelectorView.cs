/*
 * Treats children named Opt0, Opt1 and so on as a single-choice group. Awake collects them in
 * index order and Start selects the first. SelectButton resets the previous option, highlights the
 * new one and raises SelectionChangedEvent with its index.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiSelectorView : MonoBehaviour {

	public delegate void SelectionChangedEventDelegate(int index);
	
	public event SelectionChangedEventDelegate SelectionChangedEvent;

	List<ButtonEventHandler> buttons = new List<ButtonEventHandler>();
	List<StateButtonHandler> buttonStates = new List<StateButtonHandler>();

	StateButtonHandler selectedButton;

	// Use this for initialization
	void Awake () {

		int index = 0;

		// Stops at the first missing index, so a gap in the numbering leaves every later option
		// out.
		while(true) {
			
			Transform t = transform.FindChild("Opt"+index);

			if(!t) break;

			ButtonEventHandler ceh = t.GetComponent<ButtonEventHandler>();

			buttons.Add(ceh);
			buttonStates.Add(t.GetComponent<StateButtonHandler>());

			// Copied on each pass so each click handler captures its own index rather than the
			// shared counter.
			int currIndex = index;

			ceh.Clicked += delegate {
				SelectButton(currIndex);
			};

			index++;
		
		}

	}

	void Start() {

		SelectButton (0);

	}

	public void SelectButton(int index) {

		if(selectedButton != null) {
			
			selectedButton.SetState(false);
			selectedButton.transform.FindChild("Label").GetComponent<UILabel>().color = Color.cyan;
		
		}

		selectedButton = buttonStates[index];
		selectedButton.SetState(true);
		selectedButton.transform.FindChild ("Label").GetComponent<UILabel> ().color = Color.black;

		// Also raised for the first selection made in Start, and when the current option is
		// clicked again.
		if(SelectionChangedEvent != null) {
		
			SelectionChangedEvent(index);
		
		} 

	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
