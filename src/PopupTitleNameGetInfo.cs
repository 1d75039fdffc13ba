/*
 * Shows how a title is obtained, using the title's description string. For Union and Collection
 * titles, the union or collection name is filled into the description. Any other type leaves the
 * label empty.
 */
using UnityEngine;

public class PopupTitleNameGetInfo : PopupBase
{
	public void InitPopup(int titleID)
	{
		DesignTitle designTitle = TableManager.Instance.GetTitle(titleID);
		string strGetInfo = string.Empty;
		if (designTitle._getType == DesignTitle.GetType.Base)
		{
			strGetInfo = TableManager.String(designTitle._desc);
		}
		else if (designTitle._getType == DesignTitle.GetType.Union)
		{
			DesignUnion designUnion = TableManager.Instance.GetDesignUnion(designTitle._getValue);
			// Union and Collection descriptions are format strings with one slot, filled from the
			// design table linked by _getValue.
			strGetInfo = string.Format(TableManager.String(designTitle._desc), TableManager.String(designUnion._name));
		}
		else if (designTitle._getType == DesignTitle.GetType.Mission)
		{
			strGetInfo = TableManager.String(designTitle._desc);
		}
		else if (designTitle._getType == DesignTitle.GetType.Collection)
		{
			DesignCollection designCollection = TableManager.Instance.GetCollection(designTitle._getValue);
			strGetInfo = string.Format(TableManager.String(designTitle._desc), TableManager.String(designCollection._name));
		}

		UILabel label = transform.Find("Condition").GetComponent<UILabel>();
		label.text = strGetInfo;
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(this.gameObject);
		}
	}
}
