/*
 * Forwards the app's analytics calls to Unity Analytics. Unlike the other integrations it keeps no
 * initialized flag, so each method with a body calls the Analytics API directly. User id, gender,
 * birth year and purchases use the matching built-in calls. Session stop, screen changes, item
 * purchases, retention, first-time experience and cohort events are sent as CustomEvent, with the
 * same event names and attribute keys the Fabric class uses.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class UnityAnalyticsIntegration : MonoBehaviour
{
	public UnityAnalyticsIntegration()
	{
	}
	
	public void Initialize()
	{
		
	}
	
	public void StartSession()
	{
		
	}
	
	public void StopSession()
	{
		// Records a custom event named stopSession carrying one empty-string attribute; nothing
		// else changes.
		string contentType = "stopSession";
		Dictionary<string, object> customAttributes = new Dictionary<string, object>();
		customAttributes.Add("stopSession", string.Empty);
		Analytics.CustomEvent (contentType, customAttributes);
	}
	
	public void LogUserId(string userId)
	{
		Analytics.SetUserId(userId);
	}
	
	public void LogUserLevel(int userLevel)
	{
		
	}
	
	public void LogUserFriendCount(int friendCount)
	{
		
	}
	
	public void LogGender(char _gender)
	{
		// Stays Unknown unless the char's numeric code is 0 or 1, which is cast straight to the
		// Gender enum: code 1 gives Female, while the digit character '1' (code 49) falls through
		// to Unknown.
		Gender gender = Gender.Unknown;
		if (0 <= _gender && _gender <= 1)
		{
			gender = (Gender)_gender;
		}

		Analytics.SetUserGender(gender);
	}
	
	public void LogBirthYear(int birthYear)
	{
		Analytics.SetUserBirthYear(birthYear);
	}
	
	public void LogScreen(string title)
	{
		string contentType = "sceneChange";
		Dictionary<string, object> customAttributes = new Dictionary<string, object>();
		customAttributes.Add("sceneName", title);
		Analytics.CustomEvent (contentType, customAttributes);
	}
	
	public void LogTransaction(string productId, decimal price, AnalyticsIntegration.eCurrency currency, string receipt, string signature, string transactionId)
	{
		// Receipt and signature are forwarded along with the price and currency name;
		// transactionId is not.
		Analytics.Transaction(productId, price, currency.ToString(), receipt, signature);
	}
	
	public void LogItem(string name, string sku, string category, double price, long quantity, AnalyticsIntegration.eCurrency currency, string signature)
	{
		string contentType = "buyItem";
		Dictionary<string, object> customAttributes = new Dictionary<string, object>();
		// As in the Fabric class, signature is stored under the key transactionId.
		customAttributes.Add("transactionId", signature);
		customAttributes.Add("name", name);
		customAttributes.Add("sku", sku);
		customAttributes.Add("category", category);
		customAttributes.Add("price", price);
		customAttributes.Add("quantity", quantity);
		customAttributes.Add("currency", currency.ToString());
		Analytics.CustomEvent (contentType, customAttributes);
	}
	
	public void LogFirstTimeExperience(string name)
	{
		string contentType = "FirstTimeExperience";
		Dictionary<string, object> customAttributes = new Dictionary<string, object>();
		customAttributes.Add("Action", name);
		Analytics.CustomEvent (contentType, customAttributes);
	}
	
	public void LogRetention(string name)
	{
		string contentType = "Retention";
		Dictionary<string, object> customAttributes = new Dictionary<string, object>();
		customAttributes.Add("Action", name);
		Analytics.CustomEvent (contentType, customAttributes);
	}
	
	public void LogRetention(string name, string param)
	{
		string contentType = "Retention";
		Dictionary<string, object> customAttributes = new Dictionary<string, object>();
		customAttributes.Add("Action", name);
		customAttributes.Add("Label", param);
		Analytics.CustomEvent (contentType, customAttributes);
	}
	
	public void LogCustomCohort(int type, string filterName)
	{
		string contentType = "Cohort";
		Dictionary<string, object> customAttributes = new Dictionary<string, object>();
		// The numeric type is sent as text, so 5 becomes "5".
		customAttributes.Add("Type", type.ToString());
		customAttributes.Add("Name", filterName);
		Analytics.CustomEvent (contentType, customAttributes);
	}
	
	/// <summary>
	/// The timing overloads accept their arguments and send nothing.
	/// </summary>
	public void LogTiming(string category, long interval)
	{
	}
	
	public void LogTiming(string category, long interval, string name)
	{
	}
	
	public void LogTiming(string category, long interval, string name, string label)
	{
	}
}
