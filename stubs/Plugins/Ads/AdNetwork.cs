// Stand-in for the rewarded video ad network's SDK that AdsIntegration shows its ads through. There is
// no ad network here: before Initialize no ad is ready; after it every ad is shown and watched to the
// end. Each call writes one log line.
using System;

public static class AdNetwork
{
	static bool _isInitialized;

	public static void Initialize()
	{
		Console.WriteLine("[AdNetwork] Initialize");
		_isInitialized = true;
	}

	/// Shows a rewarded video for the placement; onFinished(true) once it was watched to the end, (false) when none was ready.
	public static void Show(string placement, Action<bool> onFinished)
	{
		Console.WriteLine("[AdNetwork] Show " + placement + (_isInitialized ? ": watched" : ": not ready"));
		onFinished(_isInitialized);
	}
}
