namespace TeenPatti.Purchase
{
	/// <summary>
	/// Implicit values: USD 0, INR 1, UNK 2; USD is the default.
	/// </summary>
	public enum CurrencyCode 
    {
        USD,   // USD
        INR,   // INR
        UNK,   // unk
    };
}
