// Stand-in for the Windows Phone purchase plug-in's PurchaseEventArgs (global namespace), the result of a WP8 store purchase.
using System;

public class PurchaseEventArgs : EventArgs {
	public string productId;
	public string success; // "YES" when the purchase went through
	public PurchaseEventArgs(string productId, string success) { this.productId = productId; this.success = success; }
}
