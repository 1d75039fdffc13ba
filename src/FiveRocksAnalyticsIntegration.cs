/*
 * Provides a MonoBehaviour with the same session, user, purchase, event and timing method
 * signatures as the other analytics integrations. Every body here is empty, so any call returns
 * without recording anything.
 */
using UnityEngine;

public class FiveRocksAnalyticsIntegration : MonoBehaviour
{
	public FiveRocksAnalyticsIntegration()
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
		
	}
	
	public void LogUserId(string userId)
	{
		
	}
	
	public void LogUserLevel(int userLevel)
	{
		
	}
	
	public void LogUserFriendCount(int friendCount)
	{
		
	}
	
	public void LogGender(char _gender)
	{
		
	}
	
	public void LogBirthYear(int birthYear)
	{
		
	}
	
	/// <summary>
	/// LogUserCohort exists only in this class among the integrations shown, and it ignores its
	/// arguments like the rest.
	/// </summary>
	public void LogUserCohort(int index, string value)
	{
		
	}
	
	public void LogScreen(string title)
	{
		
	}
	
	/// <summary>
	/// Takes the currency as the shared AnalyticsIntegration.eCurrency enum, matching the other
	/// classes.
	/// </summary>
	public void LogTransaction(string productId, decimal price, AnalyticsIntegration.eCurrency currency, string receipt, string signature, string transactionId)
	{
		
	}
	
	public void LogItem(string name, string sku, string category, double price, long quantity, AnalyticsIntegration.eCurrency currency, string signature)
	{
		
	}
	
	public void LogFirstTimeExperience(string name)
	{
		
	}
	
	public void LogRetention(string name)
	{
		
	}
	
	public void LogRetention(string name, string param)
	{
		
	}
	
	public void LogCustomCohort(int type, string filterName)
	{
		
	}
	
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
