/*
 * Instance builds the object on first use and adds the four connectors there. Initialize must then
 * be called to initialize the connectors and start their sessions. After that, each Log method
 * forwards its arguments unchanged to the four connectors in the same order: Fabric, Google
 * Analytics, Unity, FiveRocks.
 */
using UnityEngine;

/// <summary>
/// One entry for analytics: every call is handed to each connector (Fabric Answers, Google
/// Analytics, Unity Analytics, FiveRocks). The connectors live on this object, which is kept
/// across scene loads.
/// </summary>
public class AnalyticsIntegration : MonoBehaviour
{
	/// <summary>
	/// Currency of a transaction; KRW is its only member, and it is passed as is to each connector.
	/// </summary>
	public enum eCurrency
	{
		KRW,
	}

	/// <summary>
	/// Retention action for a paid expedition match.
	/// </summary>
	public const string ExpeditionKey = "expedition";

	/// <summary>
	/// Null until the first read of Instance, which then creates the object.
	/// </summary>
	private static AnalyticsIntegration _instance = null;
	/// <summary>
	/// The GameObject created for the instance and marked DontDestroyOnLoad.
	/// </summary>
	private static GameObject _container;
	public static AnalyticsIntegration Instance
	{
		get
		{
			// Connectors are added only in this branch, so each of the four exists once on the
			// kept object.
			if (_instance == null)
			{
				_container = new GameObject("AnalyticsIntegration");
				DontDestroyOnLoad(_container);
				_instance = _container.AddComponent(typeof(AnalyticsIntegration)) as AnalyticsIntegration;
				_instance.AddConnectors();
			}
			return _instance;
		}
	}

	private FabricAnswersIntegration _fabric;
	private GoogleAnalyticsIntegration _googleAnalytics;
	private UnityAnalyticsIntegration _unityAnalytics;
	private FiveRocksAnalyticsIntegration _fiveRocks;

	/// <summary>
	/// All four connectors are components of this same object, so they live as long as it does. The
	/// fields keep them for the forwarding methods.
	/// </summary>
	private void AddConnectors()
	{
		_fabric = gameObject.AddComponent<FabricAnswersIntegration>();
		_googleAnalytics = gameObject.AddComponent<GoogleAnalyticsIntegration>();
		_unityAnalytics = gameObject.AddComponent<UnityAnalyticsIntegration>();
		_fiveRocks = gameObject.AddComponent<FiveRocksAnalyticsIntegration>();
	}

	/// <summary>
	/// Initializes each connector and starts its session.
	/// </summary>
	public void Initialize()
	{
		_fabric.Initialize();
		_googleAnalytics.Initialize();
		_unityAnalytics.Initialize();
		_fiveRocks.Initialize();

		// Sessions start only after all four connectors have been initialized.
		_fabric.StartSession();
		_googleAnalytics.StartSession();
		_unityAnalytics.StartSession();
		_fiveRocks.StartSession();
	}

	public void LogUserId(string userId)
	{
		_fabric.LogUserId(userId);
		_googleAnalytics.LogUserId(userId);
		_unityAnalytics.LogUserId(userId);
		_fiveRocks.LogUserId(userId);
	}

	public void LogScreen(string title)
	{
		_fabric.LogScreen(title);
		_googleAnalytics.LogScreen(title);
		_unityAnalytics.LogScreen(title);
		_fiveRocks.LogScreen(title);
	}

	/// <summary>
	/// Price, receipt, signature and transaction id reach each connector unchanged; no conversion
	/// happens here.
	/// </summary>
	public void LogTransaction(string productId, decimal price, eCurrency currency, string receipt, string signature, string transactionId)
	{
		_fabric.LogTransaction(productId, price, currency, receipt, signature, transactionId);
		_googleAnalytics.LogTransaction(productId, price, currency, receipt, signature, transactionId);
		_unityAnalytics.LogTransaction(productId, price, currency, receipt, signature, transactionId);
		_fiveRocks.LogTransaction(productId, price, currency, receipt, signature, transactionId);
	}

	public void LogFirstTimeExperience(string name)
	{
		_fabric.LogFirstTimeExperience(name);
		_googleAnalytics.LogFirstTimeExperience(name);
		_unityAnalytics.LogFirstTimeExperience(name);
		_fiveRocks.LogFirstTimeExperience(name);
	}

	public void LogRetention(string name)
	{
		_fabric.LogRetention(name);
		_googleAnalytics.LogRetention(name);
		_unityAnalytics.LogRetention(name);
		_fiveRocks.LogRetention(name);
	}

	/// <summary>
	/// Same fan-out as the one-argument form, with the extra parameter passed along.
	/// </summary>
	public void LogRetention(string name, string param)
	{
		_fabric.LogRetention(name, param);
		_googleAnalytics.LogRetention(name, param);
		_unityAnalytics.LogRetention(name, param);
		_fiveRocks.LogRetention(name, param);
	}

	public void LogCustomCohort(int type, string filterName)
	{
		_fabric.LogCustomCohort(type, filterName);
		_googleAnalytics.LogCustomCohort(type, filterName);
		_unityAnalytics.LogCustomCohort(type, filterName);
		_fiveRocks.LogCustomCohort(type, filterName);
	}

	/// <summary>
	/// Only Google Analytics takes events with a value.
	/// </summary>
	public void LogEvent(string category, string action, string label, long value)
	{
		_googleAnalytics.LogEvent(category, action, label, value);
	}
}
