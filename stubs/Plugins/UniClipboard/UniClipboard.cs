// Stand-in for the UniClipboard plugin (UniClipboard): the device clipboard. Keeps the copied text
// for the run.
using System;

public static class UniClipboard
{
	static string _text = string.Empty;

	public static void SetText(string text)
	{
		_text = text;
		Console.WriteLine("[UniClipboard] SetText " + text);
	}

	public static string GetText()
	{
		return _text;
	}
}
