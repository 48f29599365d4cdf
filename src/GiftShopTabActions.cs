/*
 * Turns a tab name from NGUITabSelector into a gift filter call on GameView. Unknown names do
 * nothing, and the method returns true for every name.
 */
using TeenPatti.Gifts;
using UnityEngine;

public class GiftShopTabActions : NGUITabActions
{
	private GameView gameView;

	private void Awake()
	{
		gameView = FindObjectOfType<GameView>();
	}
	
	public override bool DoActions(string name)
	{
		switch (name)
		{
			case "drinks":
				gameView.FilterGifts(false, GiftCategory.DRINK);
			break;
			case "food":
				gameView.FilterGifts(false, GiftCategory.FOOD);
			break;
			case "fun":
				gameView.FilterGifts(false, GiftCategory.MISC);
			break;
			case "featured":
				// Passing true asks for featured gifts. The category passed with it is MISC.
				gameView.FilterGifts(true, GiftCategory.MISC);
			break;
		}
		return true;

	}
}
