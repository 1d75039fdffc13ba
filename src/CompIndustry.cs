using UnityEngine;

/// <summary>
/// One industry of the industry tree (set up in the popup's tabs with its _industryID): shows its
/// icon, name and level from the popup's working list, greyed while not learned, and opens the
/// industry detail when tapped.
/// </summary>
public class CompIndustry : MonoBehaviour
{
	public int _industryID;

	private PopupIndustry _popupIndustry;

	public void InitIndustry(PopupIndustry popupIndustry)
	{
		_popupIndustry = popupIndustry;

		DesignIndustry designIndustry = TableManager.Instance.getIndustry(_industryID);

		UISprite icon = transform.Find("Icon").GetComponent<UISprite>();
		icon.atlas = ResManager.GetAtlas(designIndustry._folder, designIndustry._atlas);
		icon.spriteName = designIndustry._image;

		UILabel label = transform.Find("Name").GetComponent<UILabel>();
		label.text = TableManager.String(designIndustry._name);

		SceneDirector.BuildButtonMessage(gameObject, this, "SelectIndustry");

		UpdateState();
	}

	/// <summary>
	/// Level and learned look from the popup's working list (the level as Level() gives it).
	/// </summary>
	public void UpdateState()
	{
		Industry industry = GetIndustry();

		UILabel label = transform.Find("Level").GetComponent<UILabel>();
		label.text = (industry == null) ? string.Empty : string.Format("Lv.{0}", Level());

		UpdateEnableButton();
	}

	/// <summary>
	/// The "Lock" cover shows while the industry is not learned.
	/// </summary>
	public void UpdateEnableButton()
	{
		Industry industry = GetIndustry();
		transform.Find("Lock").gameObject.SetActive(industry == null || !industry._isEnable);
	}

	Industry GetIndustry()
	{
		Industry industry = null;
		_popupIndustry._tempIndustryList.TryGetValue(_industryID, out industry);
		return industry;
	}

	/// <summary>
	/// The saved level, as a level-up is saved at once past the working list's copy; else the
	/// working list's (a node learned there starts at 1); 1 for one not learned.
	/// </summary>
	byte Level()
	{
		Industry industry = Global.Instance.GetInventory().GetIndustry(_industryID) ?? GetIndustry();
		return (industry == null) ? (byte)1 : industry._level;
	}

	void SelectIndustry(UIButton btn)
	{
		PopupIndustryDetail popup = PopupManager.Instance.Show<PopupIndustryDetail>(PopupManager.PopupType.IndustryDetail, Define.PopupAnimation.Open, true);
		popup.InitPopup(_industryID, Level());
	}
}
