/*
 * Drives the Google Analytics V4 Unity plugin from the app's analytics calls. Initialize adds the
 * plugin component, fills a table of per-region settings, copies the entry for _region onto the
 * component, starts the tracker and then sets initialize. Every logging method and both lifecycle
 * handlers check that flag first, so nothing reaches the plugin before it is configured. Pausing
 * ends the session and resuming starts a new one; quitting ends it and disposes the tracker.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoogleAnalyticsIntegration : MonoBehaviour
{
	/// <summary>
	/// Assigned in Initialize through AddComponent, replacing any value set beforehand.
	/// </summary>
	public GoogleAnalyticsV4			googleAnalytics;
	
	private string						_region;
	private bool						initialize = false;

	/// <summary>
	/// Settings per region key, filled once by initDataList; _region selects the entry Initialize
	/// uses.
	/// </summary>
	Dictionary<string, GoogleAnalyticsInitData> _initDataList = new Dictionary<string, GoogleAnalyticsInitData>();
	
	/// <summary>
	/// Quitting stops the session the same way pausing does, then disposes the tracker.
	/// </summary>
	void OnApplicationQuit()
	{
		if (false == initialize)
			return;

		// The session is stopped while the tracker is still live, and Dispose comes last.
		StopSession();
		googleAnalytics.Dispose();
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		if (false == initialize)
			return;
		
		// true means the app is going to the background, which ends the session; false means it
		// has resumed and starts a new one.
		if (true == pauseStatus)
		{
			StopSession();
		}
		else
		{
			StartSession();
		}
	}
	
	void initDataList()
	{
		// Returns early once filled, so repeated calls neither re-add keys, which Dictionary.Add
		// would reject as duplicates, nor reset _region.
		if (_initDataList.Count > 0)
		{
			return;
		}

		// The region is fixed here, so Initialize always looks up the default entry.
		_region = "default";

		GoogleAnalyticsInitData gakInitKR = new GoogleAnalyticsInitData();
		gakInitKR._trackingCode = "UA-00000000-1";
		gakInitKR._productName = "LOD";
		gakInitKR._bundleIdentifier = "net.galvalor.lod";
		_initDataList.Add("default", gakInitKR);
		
		GoogleAnalyticsInitData gakInitJP = new GoogleAnalyticsInitData();
		gakInitJP._trackingCode = "UA-00000000-1";
		gakInitJP._productName = "LOD";
		gakInitJP._bundleIdentifier = "net.galvalor.lod";
		_initDataList.Add("japan", gakInitJP);
		
		GoogleAnalyticsInitData gakInitGlobal = new GoogleAnalyticsInitData();
		gakInitGlobal._trackingCode = "UA-00000000-2";
		gakInitGlobal._productName = "LOD";
		gakInitGlobal._bundleIdentifier = "com.quanetia.lod";
		_initDataList.Add("global", gakInitGlobal);
	}

	public void Initialize()
	{
		if (true == initialize)
			return;
		
		googleAnalytics = gameObject.AddComponent<GoogleAnalyticsV4>();

		initDataList();
		
		GoogleAnalyticsInitData initInfo;
		bool bResult = _initDataList.TryGetValue(_region, out initInfo);
		// If the region has no entry, initialize stays false and every other method keeps
		// returning early.
		if (true == bResult)
		{
			// One tracking code serves Android, iOS and other platforms; the bundle version comes
			// from Util.GetVersion, the same source as the Fabric version key.
			googleAnalytics.androidTrackingCode		= initInfo._trackingCode;
			googleAnalytics.IOSTrackingCode			= initInfo._trackingCode;
			googleAnalytics.otherTrackingCode		= initInfo._trackingCode;
			googleAnalytics.productName				= initInfo._productName;
			googleAnalytics.bundleIdentifier		= initInfo._bundleIdentifier;
			googleAnalytics.bundleVersion			= Util.GetVersion ();
			googleAnalytics.dispatchPeriod			= 5;
			googleAnalytics.sampleFrequency			= 100;
			googleAnalytics.logLevel				= GoogleAnalyticsV4.DebugMode.ERROR;
			googleAnalytics.anonymizeIP				= false;
			googleAnalytics.dryRun					= false;
			googleAnalytics.sessionTimeout			= 1800;
			googleAnalytics.UncaughtExceptionReporting = true;
			
			googleAnalytics.InitializeTracker();
			
			// Set only after the tracker starts, which also makes later Initialize calls return at
			// once.
			initialize = true;
		}		
	}
	
	public void StartSession()
	{
		if (false == initialize)
			return;

		googleAnalytics.StartSession();
	}
	
	public void StopSession()
	{
		if (false == initialize)
			return;

		googleAnalytics.StopSession();
	}
	
	public void LogUserId(string userId)
	{
		if (false == initialize)
			return;

		googleAnalytics.SetUserIDOverride(userId);
	}
	
	public void LogUserLevel(int userLevel)
	{
		if (false == initialize)
			return;
	}
	
	public void LogUserFriendCount(int friendCount)
	{
		if (false == initialize)
			return;
	}

	public void LogGender(char _gender)
	{
		if (false == initialize)
			return;
	}
	
	public void LogBirthYear(int birthYear)
	{
		if (false == initialize)
			return;
	}
	
	public void LogScreen(string title)
	{
		if (false == initialize)
			return;
		
		googleAnalytics.LogScreen(title);
	}
	
	public void LogTransaction(string productId, decimal price, AnalyticsIntegration.eCurrency currency, string receipt, string signature, string transactionId)
	{
		if (false == initialize)
			return;
		
		// The decimal price is cast to double, two zeros fill the next numeric arguments and the
		// currency enum's name goes last; receipt and signature are not forwarded.
		googleAnalytics.LogTransaction(transactionId, productId, (double)price, 0, 0, currency.ToString());
	}
	
	public void LogItem(string name, string sku, string category, double price, long quantity, AnalyticsIntegration.eCurrency currency, string signature)
	{
		if (false == initialize)
			return;
		
		// signature goes in the first position, the value the Fabric and Unity versions store
		// under transactionId.
		googleAnalytics.LogItem(signature, name, sku, category, price, quantity, currency.ToString());
	}
	
	public void LogFirstTimeExperience(string name)
	{
		if (false == initialize)
			return;

		LogEvent("FirstTimeExperience", name);
	}
	
	public void LogRetention(string name)
	{
		if (false == initialize)
			return;

		LogEvent("Retention", name);
	}
	
	public void LogRetention(string name, string param)
	{
		if (false == initialize)
			return;

		LogEvent("Retention", name, param);
	}
	
	public void LogCustomCohort(int type, string filterName)
	{
		if (false == initialize)
			return;
		
		// Maps to category Cohort, with the type as text for the action and filterName as the
		// label: type 2 with filter "vip" gives action "2", label "vip".
		LogEvent("Cohort", type.ToString(), filterName);
	}
	
	/// <summary>
	/// The shorter event and timing overloads build hits with EventHitBuilder or TimingHitBuilder;
	/// the four-argument overloads pass their values straight to the plugin.
	/// </summary>
	public void LogEvent(string category, string action)
	{
		if (false == initialize)
			return;
		
		googleAnalytics.LogEvent(new EventHitBuilder()
		                       .SetEventCategory(category)
		                       .SetEventAction(action));
	}

	public void LogEvent(string category, string action, string label)
	{
		if (false == initialize)
			return;
		
		googleAnalytics.LogEvent(new EventHitBuilder()
		                       .SetEventCategory(category)
		                       .SetEventAction(action)
		                       .SetEventLabel(label));
	}

	public void LogEvent(string category, string action, string label, long value)
	{
		if (false == initialize)
			return;
		
		googleAnalytics.LogEvent(category, action, label, value);
	}
	
	public void LogTiming(string category, long interval)
	{
		if (false == initialize)
			return;
		
		googleAnalytics.LogTiming(new TimingHitBuilder()
		                          .SetTimingCategory(category)
		                          .SetTimingInterval(interval));
	}
	
	public void LogTiming(string category, long interval, string name)
	{
		if (false == initialize)
			return;
		
		googleAnalytics.LogTiming(new TimingHitBuilder()
		                          .SetTimingCategory(category)
		                          .SetTimingInterval(interval)
		                          .SetTimingName(name));
	}
	
	public void LogTiming(string category, long interval, string name, string label)
	{
		if (false == initialize)
			return;
		
		googleAnalytics.LogTiming(category, interval, name, label);
	}
}

/// <summary>
/// Plain holder for one region's tracking code, product name and bundle identifier, copied onto the
/// plugin component by Initialize.
/// </summary>
class GoogleAnalyticsInitData
{
	public string 		_trackingCode;
	public string 		_productName;
	public string 		_bundleIdentifier;
}
