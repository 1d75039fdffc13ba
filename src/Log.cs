/*
 * Static wrappers over Unity's Debug logging. LogEnable(false) mutes the four general methods
 * together.
 */
using UnityEngine;

public class Log
{
	private static bool _isEnable = true;
	public static bool _isUserDebugTest = false;
	
	public static void LogEnable(bool isEnable)
	{
		_isEnable = isEnable;
	}

	public static void Normal(object msg)
	{
		if( _isEnable )
			Debug.Log(msg);
	}
	
	public static void Format(string format, params object[] args)
	{
		if( _isEnable )
			Debug.LogFormat(format, args);
	}
	
	public static void Warning(object msg)
	{
		if( _isEnable )
		Debug.LogWarning(msg);
	}
	
	public static void Error(object msg)
	{
		if( _isEnable )
			Debug.LogError(msg);
	}
	
	/// <summary>
	/// Gated only by _isUserDebugTest, independent of LogEnable, and written at error level.
	/// </summary>
	public static void UserDebugTest(object msg) {
		if( _isUserDebugTest )
			Debug.LogError(msg);
	}

}
