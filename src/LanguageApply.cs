/*
 * On Awake, fills the UILabel on the same object with text for _languageID, and falls back to the
 * common string table when the main lookup gives empty text.
 */
using UnityEngine;

public class LanguageApply : MonoBehaviour
{
	public int _languageID;

	void Awake()
	{
		Apply();
	}

	public void Apply()
	{
		UILabel label = this.gameObject.GetComponent<UILabel>();
		if ( label == null )
		{
			return;
		}

		label.text = TableManager.String(_languageID);
		if (label.text.Length == 0)
		{
			label.text = TableManager.CommonString(_languageID);
		}

	}
}
