// Stands in for the app store's billing service that M2HIAP sells through. A purchase is asked for and stays
// unpaid; only a test's own call (Pay) makes one paid, and the store then reports its product id back.
using System;
using System.Collections.Generic;

public static class Billing
{
	static readonly Dictionary<string, Action<string>> pending = new Dictionary<string, Action<string>>();

	// Returns whether the purchase is paid: never at once.
	public static bool Purchase(string productId, Action<string> onPurchased)
	{
		pending[productId] = onPurchased;
		return false;
	}

	// The buyer pays a purchase that is waiting; false when none waits for that product.
	public static bool Pay(string productId)
	{
		Action<string> onPurchased;
		if (!pending.TryGetValue(productId, out onPurchased)) return false;
		pending.Remove(productId);
		onPurchased(productId);
		return true;
	}
}
