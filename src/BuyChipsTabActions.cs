/*
 * Switches the shop between its chips and gold groups, which are sibling objects found by name
 * under the parent. Choosing the "buychips" or "buygold" tab shows that group and hides the other.
 * Any other tab name changes nothing, but true is still returned.
 */
using UnityEngine;

public class BuyChipsTabActions : NGUITabActions {
	
	private GameObject group_buyChips;
	private GameObject group_buyGold;

	void Awake()
	{
		group_buyChips = transform.parent.FindChild("Group_BuyChips").gameObject;
		group_buyGold = transform.parent.FindChild("Group_BuyGold").gameObject;
	}
	
	public override bool DoActions(string name)
	{
		switch (name)
		{ 
		case "buychips":
			group_buyChips.SetActive(true);
			group_buyGold.SetActive(false);
			break;
		case "buygold":
			group_buyGold.SetActive(true);
			group_buyChips.SetActive(false);
			break;
		}
		
		return true;
	}
}
