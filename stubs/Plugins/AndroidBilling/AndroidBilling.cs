// Stand-in for the Android in-app billing bridge (AndroidBilling). There is no store here: every
// purchase is answered unpaid and no receipt is ever delivered, so nothing is granted. As the bridge
// does (UnitySendMessage), the answer reaches the game's receiver, the object AndroidPluginManager, by
// name on the next frame: OnPurchaseFailed with the product id. Each call writes one log line.
using System;
using System.Collections;
using UnityEngine;

public class AndroidBilling
{
	static AndroidBilling _instance;

	public static AndroidBilling GetInstance()
	{
		if (_instance == null)
			_instance = new AndroidBilling();
		return _instance;
	}

	public void InAppBuyItem(string productId)
	{
		Console.WriteLine("[AndroidBilling] InAppBuyItem " + productId + ": cancelled, unpaid");
		GameObject receiver = GameObject.Find("AndroidPluginManager");
		receiver.GetComponent<MonoBehaviour>().StartCoroutine(Unpaid(receiver, productId));
	}

	static IEnumerator Unpaid(GameObject receiver, string productId)
	{
		yield return null;
		receiver.SendMessage("OnPurchaseFailed", productId);
	}

	public void finishCompletedTransactions(string productId)
	{
		Console.WriteLine("[AndroidBilling] finishCompletedTransactions " + productId);
	}
}
