using UnityEngine;

/// <summary>
/// The shop's items (value, price) and purchases through the payment service.
/// </summary>
public static class Payments
{
	public static bool PaymentServiceExists ()
	{
		return The.paymentService != null;
	}

	public static void Purchase (PurchaseKind k)
	{
		if (!PaymentServiceExists ()) {
			Debug.LogError ("No payment service for " + k);
			return;
		}
		The.paymentService.Purchase (k);
	}

	/// <summary>
	/// The pack's amount before any bonus.
	/// </summary>
	public static int GetItemBaseValue (PurchaseKind k)
	{
		switch (k) {
		case PurchaseKind.rubies_100:
			return 100;
		case PurchaseKind.rubies_550:
			return 500;
		default:
			return 1;
		}
	}

	/// <summary>
	/// The amount the pack gives.
	/// </summary>
	public static int GetItemValue (PurchaseKind k)
	{
		switch (k) {
		case PurchaseKind.rubies_100:
			return 100;
		case PurchaseKind.rubies_550:
			return 550;
		default:
			return 1;
		}
	}

	public static float GetItemPriceFloat (PurchaseKind k)
	{
		switch (k) {
		case PurchaseKind.rubies_100:
			return 1f;
		case PurchaseKind.rubies_550:
			return 5f;
		default:
			return 3f;
		}
	}

	public static string GetClientSystemUid ()
	{
		return Auth.GetClientUid ();
	}
}
