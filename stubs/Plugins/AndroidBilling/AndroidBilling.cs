// Stand-in for the Android in-app billing bridge (AndroidBilling). There is no store here: a
// purchase is never paid and no receipt is ever delivered, so the game's purchase stays unfinished
// and nothing is granted. Each call writes one log line.
using System;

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
	}

	public void finishCompletedTransactions(string productId)
	{
		Console.WriteLine("[AndroidBilling] finishCompletedTransactions " + productId);
	}
}
