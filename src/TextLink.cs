using UnityEngine;

/// <summary>
/// Makes the [url=...] link in the label it sits on tappable: a tap hands the link text to _callback.
/// </summary>
public class TextLink : MonoBehaviour
{
	public delegate void callBack(string url);

	public callBack _callback;

	void OnClick()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null || _callback == null)
			return;

		string url = GetUrl(label.text);
		if (url != null)
		{
			_callback(url);
		}
	}

	/// <summary>
	/// The payload of the first [url=...] tag, or null.
	/// </summary>
	static string GetUrl(string text)
	{
		if (string.IsNullOrEmpty(text))
			return null;

		int start = text.IndexOf("[url=");
		if (start < 0)
			return null;

		start += 5;
		int end = text.IndexOf(']', start);
		return end < 0 ? null : text.Substring(start, end - start);
	}
}
