/*
 * Wires Fabric and Crashlytics into a Unity component and turns the app's analytics calls into
 * Answers events. Awake creates the SDK's init objects, starts Fabric and sets _isInitialize.
 * Every session and logging method checks that flag first and returns at once while it is false.
 * Events with no built-in Answers type are sent through LogCustom as a content type string plus a
 * dictionary of attributes, and purchases go through LogPurchase.
 */
using UnityEngine;
using System.Collections.Generic;
using Fabric.Answers;
using Fabric.Crashlytics;
using Fabric.Internal;
using Fabric.Internal.Crashlytics;

public class FabricAnswersIntegration : MonoBehaviour
{
	/// <summary>
	/// Set only by Awake, after Fabric.Initialize returns; every session and Log method checks it
	/// before doing anything.
	/// </summary>
	private bool		_isInitialize = false;

	public FabricAnswersIntegration()
	{
	}
	
	public void Awake()
	{
		try
		{
			// Both init objects are marked DontDestroyOnLoad so they survive scene loads, and both
			// are created before Fabric.Initialize is called.
			GameObject fabric = new GameObject("FabricInit");
			fabric.AddComponent<global::Fabric.Internal.FabricInit>();
			DontDestroyOnLoad(fabric);
			
			GameObject crashlytics = new GameObject("CrashlyticsInit");
			crashlytics.AddComponent<global::Fabric.Internal.Crashlytics.CrashlyticsInit>();
			DontDestroyOnLoad(crashlytics);
			
			global::Fabric.Runtime.Fabric.Initialize();
			
			// The flag is set before the Crashlytics keys, so an exception from SetKeyValue is
			// caught but leaves logging enabled; an exception in any earlier step leaves it false.
			_isInitialize = true;
			
			// Attaches the app and Unity version strings from Util to crash reports.
			Crashlytics.SetKeyValue("version", Util.GetVersion());
			Crashlytics.SetKeyValue("unityVersion", Util.GetUnityVersion());
		}
		catch
		{
			// Any exception ends up here with only a console message, so the component keeps
			// running, with logging enabled or not depending on how far Awake got.
			Debug.Log("Failed fabric Initialize");
		}
	}

	public void Initialize()
	{
		
	}
	
	private void CreateCrashlytics()
	{
	
	}
	
	public void StartSession()
	{
		if (false == _isInitialize)
			return;
	}
	
	public void StopSession()
	{
		if (false == _isInitialize)
			return;
		
		// Sent as a custom event named stopSession with a single attribute of the same name
		// holding an empty string.
		string contentType = "stopSession";
		Dictionary<string, object> customAttributes = new Dictionary<string, object>();
		customAttributes.Add("stopSession", string.Empty);
		Answers.LogCustom (contentType, customAttributes);
	}
	
	public void LogUserId(string userId)
	{
		if (false == _isInitialize)
			return;
		
		// The id becomes the Crashlytics user identifier; no Answers event is sent.
		Crashlytics.SetUserIdentifier(userId);
	}
	
	public void LogUserLevel(int userLevel)
	{
		if (false == _isInitialize)
			return;
	}
	
	public void LogUserFriendCount(int friendCount)
	{
		if (false == _isInitialize)
			return;
	}
	
	public void LogGender(char _gender)
	{
		if (false == _isInitialize)
			return;
	}
	
	public void LogBirthYear(int birthYear)
	{
		if (false == _isInitialize)
			return;
	}
	
	public void LogScreen(string title)
	{
		if (false == _isInitialize)
			return;

		string contentType = "sceneChange";
		Dictionary<string, object> customAttributes = new Dictionary<string, object>();
		customAttributes.Add("sceneName", title);
		Answers.LogCustom (contentType, customAttributes);
	}
	
	public void LogTransaction(string productId, decimal price, AnalyticsIntegration.eCurrency currency, string receipt, string signature, string transactionId)
	{
		if (false == _isInitialize)
			return;
		
		// Only price, the currency enum's member name and productId reach LogPurchase; receipt,
		// signature and transactionId are not forwarded.
		Answers.LogPurchase(price, currency.ToString(), null, productId, null, null, null);
	}
	
	public void LogItem(string name, string sku, string category, double price, long quantity, AnalyticsIntegration.eCurrency currency, string signature)
	{
		if (false == _isInitialize)
			return;
		
		string contentType = "buyItem";
		Dictionary<string, object> customAttributes = new Dictionary<string, object>();
		// The signature argument is stored under the key transactionId.
		customAttributes.Add("transactionId", signature);
		customAttributes.Add("name", name);
		customAttributes.Add("sku", sku);
		customAttributes.Add("category", category);
		customAttributes.Add("price", price);
		customAttributes.Add("quantity", quantity);
		customAttributes.Add("currency", currency.ToString());
		Answers.LogCustom (contentType, customAttributes);
	}
	
	public void LogFirstTimeExperience(string name)
	{
		if (false == _isInitialize)
			return;
		
		string contentType = "FirstTimeExperience";
		Dictionary<string, object> customAttributes = new Dictionary<string, object>();
		customAttributes.Add("Action", name);
		Answers.LogCustom (contentType, customAttributes);
	}
	
	public void LogRetention(string name)
	{
		if (false == _isInitialize)
			return;
		
		string contentType = "Retention";
		Dictionary<string, object> customAttributes = new Dictionary<string, object>();
		customAttributes.Add("Action", name);
		Answers.LogCustom (contentType, customAttributes);
	}
	
	public void LogRetention(string name, string param)
	{
		if (false == _isInitialize)
			return;
		
		string contentType = "Retention";
		Dictionary<string, object> customAttributes = new Dictionary<string, object>();
		customAttributes.Add("Action", name);
		customAttributes.Add("Label", param);
		Answers.LogCustom (contentType, customAttributes);
	}
	
	public void LogCustomCohort(int type, string filterName)
	{
		if (false == _isInitialize)
			return;
		
		string contentType = "Cohort";
		Dictionary<string, object> customAttributes = new Dictionary<string, object>();
		// The numeric type is sent as text, so type 3 becomes the attribute value "3".
		customAttributes.Add("Type", type.ToString());
		customAttributes.Add("Name", filterName);
		Answers.LogCustom (contentType, customAttributes);
	}
	
	public void LogTiming(string category, long interval)
	{
		if (false == _isInitialize)
			return;
	}
	
	public void LogTiming(string category, long interval, string name)
	{
		if (false == _isInitialize)
			return;
	}
	
	public void LogTiming(string category, long interval, string name, string label)
	{
		if (false == _isInitialize)
			return;
	}
}
