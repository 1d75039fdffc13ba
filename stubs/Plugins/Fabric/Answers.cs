// Stand-in for Fabric Answers (Fabric.Answers.Answers): analytics events. Each event writes one log
// line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fabric.Answers
{
	public static class Answers
	{
		public static void LogCustom(string eventName, Dictionary<string, object> customAttributes)
		{
			Console.WriteLine("[Answers] " + eventName + " " + string.Join(", ", customAttributes.Select(kv => kv.Key + "=" + kv.Value)));
		}

		public static void LogPurchase(decimal? price, string currency, bool? success, string itemName, string itemType, string itemId, Dictionary<string, object> customAttributes)
		{
			// Success, type, id and attributes are dropped here, unlike Fabric.
			Console.WriteLine("[Answers] purchase " + itemName + " " + price + " " + currency);
		}
	}
}
