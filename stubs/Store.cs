// Stands in for the platform's in-app billing store that PurchaseHandler asks: it lists the revive
// products, a purchase fails as unpaid unless `paid` is set (only tests set it), and consuming a
// bought product succeeds once.
using System.Collections.Generic;

public static class Store
{
	public static string[] products = { "revive_2", "revive_5", "revive_10" };
	public static bool paid;
	private static readonly List<string> bought = new List<string>();

	public static string[] QueryInventory()
	{
		return products;
	}

	public static bool Purchase(string productId)
	{
		if(!paid || System.Array.IndexOf(products, productId) < 0) return false;
		bought.Add(productId);
		return true;
	}

	public static bool Consume(string productId)
	{
		return bought.Remove(productId);
	}
}
