// Stand-in for the Google Analytics plugin's GoogleAnalyticsV4 component. Takes the tracker
// settings; each session change and hit writes one log line.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	/// <summary>
	/// Only ERROR exists here; the plugin's DebugMode also has WARNING, INFO and VERBOSE.
	/// </summary>
	public enum DebugMode
	{
		ERROR,
	}

	public string androidTrackingCode;
	public string IOSTrackingCode;
	public string otherTrackingCode;
	public string productName;
	public string bundleIdentifier;
	public string bundleVersion;
	public int dispatchPeriod;
	public int sampleFrequency;
	public DebugMode logLevel;
	public bool anonymizeIP;
	public bool dryRun;
	public int sessionTimeout;
	public bool UncaughtExceptionReporting;

	public void InitializeTracker()
	{
		Console.WriteLine("[GoogleAnalytics] InitializeTracker " + otherTrackingCode + " " + productName + " " + bundleVersion);
	}

	public void StartSession()
	{
		Console.WriteLine("[GoogleAnalytics] StartSession");
	}

	public void StopSession()
	{
		Console.WriteLine("[GoogleAnalytics] StopSession");
	}

	public void Dispose()
	{
	}

	public void SetUserIDOverride(string userID)
	{
		Console.WriteLine("[GoogleAnalytics] user " + userID);
	}

	public void LogScreen(string title)
	{
		Console.WriteLine("[GoogleAnalytics] screen " + title);
	}

	public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode)
	{
		Console.WriteLine("[GoogleAnalytics] transaction " + transID + " " + affiliation + " " + revenue + " " + currencyCode);
	}

	public void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode)
	{
		Console.WriteLine("[GoogleAnalytics] item " + transID + " " + name + " " + sku + " " + category + " " + price + " x" + quantity + " " + currencyCode);
	}

	public void LogEvent(EventHitBuilder builder)
	{
		LogEvent(builder._category, builder._action, builder._label, 0);
	}

	public void LogEvent(string category, string action, string label, long value)
	{
		Console.WriteLine("[GoogleAnalytics] event " + category + "/" + action + "/" + label + "/" + value);
	}

	public void LogTiming(TimingHitBuilder builder)
	{
		LogTiming(builder._category, builder._interval, builder._name, null);
	}

	public void LogTiming(string category, long interval, string name, string label)
	{
		Console.WriteLine("[GoogleAnalytics] timing " + category + " " + interval + " " + name + " " + label);
	}
}
