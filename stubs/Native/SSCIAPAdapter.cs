// Stand-in for the phone's billing: it answers unpaid (a purchase fails, a restore finds nothing)
// except for the products a test marks bought.
using System.Collections.Generic;
using UnityEngine;

public class SSCIAPAdapter
{
	static SSCIAPAdapter instance = new SSCIAPAdapter ();

	static SSCIAPAdapter ()
	{
		Host.Resetting += () => instance = new SSCIAPAdapter ();
	}

	public static SSCIAPAdapter getInstance ()
	{
		return instance;
	}

	string objName;
	readonly List<string> bought = new List<string> ();

	/// <summary>
	/// A test's call: the store account has paid for this product.
	/// </summary>
	public static void MarkBought (string productId)
	{
		instance.bought.Add (productId);
	}

	public void setGameObjName (string gameObjectName)
	{
		objName = gameObjectName;
	}

	public void purchase (string productId, string skuType)
	{
		bool paid = bought.Contains (productId);
		Debug.Log ("Billing: purchase " + productId + " (" + skuType + ")" + (paid ? "" : ": unpaid"));
		Phone.Answer (objName, "OnProductRequestBegin", "");
		Phone.Answer (objName, paid ? "OnPurchaseSuccess" : "OnPurchaseFailed", "{\"product_id\":\"" + productId + "\"}");
		Phone.Answer (objName, "OnProductRequestEnd", "");
	}

	/// <summary>
	/// Nothing bought: an empty answer, as the phone gives.
	/// </summary>
	public void restore ()
	{
		Debug.Log ("Billing: restore " + bought.Count);
		Phone.Answer (objName, "OnProductRequestBegin", "");
		Phone.Answer (objName, "OnRestoreQuerySuccess", bought.Count == 0 ? "" : "{\"product_ids\":[\"" + string.Join ("\",\"", bought) + "\"]}");
		Phone.Answer (objName, "OnProductRequestEnd", "");
	}
}
