/*
 * Purchasable currencies and sale scopes, which cover either one product id or every pack of one
 * currency.
 */
namespace TeenPatti.Purchase
{
	public enum ProductType
	{
		CHIPS,
		GOLD
    }

    public enum SaleType
    {
        PRODUCT_ID,
        ALL_CHIPS_PACKS,
        ALL_GOLD_PACKS
    }
}
