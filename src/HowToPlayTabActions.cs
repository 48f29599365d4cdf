/*
 * A tab handler for the help popup that shows one of three content groups for each tab name. The
 * groups are found as siblings of this object under its parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class HowToPlayTabActions : NGUITabActions
{
	GameObject group_handRankings;
	GameObject group_basics;
	GameObject group_variations;

    private HowToPlayPopupView howToPlayView;

	private static Dictionary<string, int> ox;
	
	// Use this for initialization
	void Awake ()
	{
        // The popup view sits two levels up. Its grid is repositioned whenever the variations tab
        // opens.
        howToPlayView = transform.parent.parent.GetComponent<HowToPlayPopupView>();
		group_handRankings = transform.parent.FindChild("Group_HandRankings").gameObject;
        group_basics = transform.parent.FindChild("Group_Basics").gameObject;
        group_variations = transform.parent.FindChild("Group_Variations").gameObject;
		
	}

	public override bool DoActions (string name)
	{
        // An unknown name matches no case and changes no visibility, but DoActions still returns
        // true.
        switch (name)
        { 
            case "handrankings":
                group_handRankings.SetActive(true);
                group_basics.SetActive(false);
                group_variations.SetActive(false);
                break;
            case "basics":
                group_basics.SetActive(true);
                group_handRankings.SetActive(false);
                group_variations.SetActive(false);
                break;
            case "variations":
                group_variations.SetActive(true);
                group_basics.SetActive(false);
                group_handRankings.SetActive(false);
                // Repositioning happens after activation so the grid lays out only the variation
                // panels that HideVariations left active.
                howToPlayView.RepositionVariations();
                break;

        }

		return true;
	}
}
