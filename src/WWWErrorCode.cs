
/// <summary>
/// The error number PopupCheckNet shows under its message: the kind of failure and the request
/// that failed, so a report names both.
/// </summary>
public static class WWWErrorCode
{
	public enum CODE
	{
		NONE = 0,
		NETWORK,	// the server did not answer
		RESULT,		// the server answered with a result that is not success
	}

	/// <summary>
	/// 0 for NONE; otherwise the kind times 10000 plus a number (0-9999) made from the request's
	/// class name, e.g. NETWORK for WWWConnect gives 1xxxx.
	/// </summary>
	public static int GetErrorCode(string wwwName, CODE code)
	{
		if (code == CODE.NONE)
		{
			return 0;
		}

		int nameCode = 0;
		foreach (char c in wwwName)
		{
			nameCode = (nameCode * 31 + c) % 10000;
		}
		return (int)code * 10000 + nameCode;
	}
}
