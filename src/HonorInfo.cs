/*
 * Fills and controls the honor detail panel: user name, honor point gauge, the list of honor
 * levels with the current one marked, collection caps, currency counts and an optional user code.
 * init takes the panel object, hides it through a GlobalSubMenu it finds or adds, then fills each
 * part from Global data and TableManager tables. It can run again on the same panel, since title
 * rows, saved label styles and currency labels are reused or reset rather than stacked. Pressing
 * the object this sits on toggles the panel and reports mission and union progress. The Update
 * methods each refresh one part and need init to have set _honorObj.
 */
using UnityEngine;
using System.Collections.Generic;

public class HonorInfo : MonoBehaviour {

	GlobalSubMenu	_subMenu = null;
	public GameObject _honorObj = null;
		
	/// <summary>
	/// Order matters: the label at index i shows currency id i + 1 in UpdateCurrency.
	/// </summary>
	List<UILabel> _currency = new List<UILabel>();
	
	// 칭호 라벨의 기본 폰트 크기와 색상은 한번만 저장한다.
	bool _isFormatTitleFontColorSet = false;
	/// <summary>
	/// -1 means the default size has not been saved yet.
	/// </summary>
	int _formatTitleFontSize = -1;
	Color _formatTitleFontColor = Color.black;
	
	public void init(GameObject honorObj)
	{
		_honorObj = honorObj;
		
		// With no panel nothing else is set, and any earlier submenu is kept.
		if(null == _honorObj)
			return;
		
		// On the first call _subMenu is still null, so this only hides a submenu left by an
		// earlier init.
		HideInfo();
		
		_subMenu 	= _honorObj.GetComponent<GlobalSubMenu>();
	
		if(_subMenu == null)
			_subMenu 	= _honorObj.AddComponent<GlobalSubMenu>();
		
		UILabel label = null;
		
		// 유저닉네임 설정
		label = _honorObj.transform.Find("Name").Find("Label").GetComponent<UILabel>();
		label.text = string.Format(TableManager.String(50232), Global.Instance._GameData._userName);
		
		// 포인트 표기 설정
		UISlider guage = _honorObj.transform.Find("Point").Find("Guage").GetComponent<UISlider>();
		
		UILabel point = _honorObj.transform.Find("Point").Find("Label").GetComponent<UILabel>();
		UILabel title = _honorObj.transform.Find("MaxTitle").Find("Label").GetComponent<UILabel>();
		Transform trList = _honorObj.transform.Find("CurTitle").Find("List");
		
		GameObject prefab = _honorObj.transform.Find("CurTitle").Find("List").Find("PrefabTitle").gameObject;
		prefab.SetActive(false);
		
		DesignHonor honorInfo = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		
		/////칭호표기
		byte prevHonorLevel = 0;
		Transform pLevelGroup = null;
		// One row per change of honor level while walking the table: levels 1, 1, 2 give rows for
		// 1 and 2, each named from the first entry of its level. Since prevHonorLevel starts at 0,
		// a level-0 entry gets no row.
		foreach (DesignHonor elem in TableManager.Instance.GetDictionDesignHonor().Values)
		{
			if(prevHonorLevel != elem._honorLevel)
			{
				prevHonorLevel = elem._honorLevel;
			
				// Each level needs a child under List named after the level; the prefab is cloned
				// into it once, and later calls find that clone by the same name.
				Transform trTitle = trList.Find(elem._honorLevel.ToString());
				
				if(0 == trTitle.childCount)
				{
					pLevelGroup = NGUITools.AddChild(trTitle.gameObject, prefab).transform;
					pLevelGroup.name = elem._honorLevel.ToString();
					pLevelGroup.gameObject.SetActive(true);
				}	
				else
				{
					pLevelGroup = trTitle.Find(elem._honorLevel.ToString());	
				}
				
				label = pLevelGroup.GetComponent<UILabel>();
				label.text = TableManager.String(elem._name);
				
				// 기본 폰트 크기와 색상은 처음 한번만 저장
				if(_formatTitleFontSize == -1)
					_formatTitleFontSize = label.fontSize;
				if(!_isFormatTitleFontColorSet)
				{
					_isFormatTitleFontColorSet = true;
					_formatTitleFontColor = label.color;
				}
					
				// The current level is drawn at size 24 in yellow and every other row gets the
				// saved defaults back, so a re-init moves the highlight.
				if(elem._honorLevel == honorInfo._honorLevel)
				{
					label.fontSize = 24;
					label.color = Color.yellow;
				}
				else
				{
					label.fontSize = _formatTitleFontSize;
					label.color = _formatTitleFontColor;
				}
			}
		}
		
		int currValue = 0;
		int maxValue = 0;
		honorInfo.GetExpValue(Global.Instance._GameData._honorPoint, out currValue, out maxValue);
		
		// 이미 최대 레벨 달성시 고정값
		if(TableManager.Instance.IsMaxHonor(Global.Instance._GameData._honorPoint))
		{
			point.text = string.Format("MAX");
			guage.value = 1f;
		}
		else
		{
			point.text = string.Format("{0} / {1}", currValue, maxValue);
			// The gauge is the fraction within the current level, for example 30 of 120 gives
			// 0.25.
			guage.value = currValue / (float)maxValue;
		}

		// 칭호 표기 설정
		title.text = string.Format("{0} {1}",TableManager.String(honorInfo._name), TableManager.String(honorInfo._subName));
		
		// 최대 시나리오
		label = _honorObj.transform.Find("MaxSearch").Find("Label").GetComponent<UILabel>();
		int value = Global.Instance.GetInventory().GetSearchWorldCount();
		int maxCount = Global.Instance.GetInventory().GetMaxSearchWorldCount();
		// At or above the cap the "max reached" string is used, otherwise the "still available"
		// one; both fill {0} and {1} with count and cap.
		if(value >= maxCount)
		{ // <Color=red> {0}/{1} (최대로 획득하였습니다 )</Color>
			label.text = string.Format(TableManager.String(51015), value, maxCount);
		}
		else
		{ // <Color=#ffffff> {0}/{1} (획득 가능 수 - 시나리오)</Color>
			label.text = string.Format(TableManager.String(51013), value, maxCount);
		}

		// 최대 던전
		label = _honorObj.transform.Find("MaxDungeon").Find("Label").GetComponent<UILabel>();
		value = Global.Instance.GetInventory().GetDungeonCount();
		maxCount = Global.Instance.GetInventory().GetMaxDungeonCount();
		if(value >= maxCount)
		{ // <Color=red> {0}/{1} (최대로 획득하였습니다 )</Color>
			label.text = string.Format(TableManager.String(52078), value, maxCount);
		}
		else
		{ // <Color=#ffffff> {0}/{1} (획득 가능 수 - 던전)</Color>
			label.text = string.Format(TableManager.String(52077), value, maxCount);
		}
		
		// 최대 기사재
		label = _honorObj.transform.Find("MaxSupplier").Find("Label").GetComponent<UILabel>();
		value = Global.Instance.GetInventory().GetEssenceCount();
		maxCount = Global.Instance.GetInventory().GetMaxEssenceCount();
		if(value >= maxCount)
		{ // <Color=red> {0}/{1} (최대로 획득하였습니다 )</Color>
			label.text = string.Format(TableManager.String(50207), value, maxCount);
		}
		else
		{ // <Color=#ffffff> {0}/{1} (획득 가능 수 - 기사재)</Color>
			label.text = string.Format(TableManager.String(50206), value, maxCount);
		}
		
		// 최대 진영
		label = _honorObj.transform.Find("MaxCamp").Find("Label").GetComponent<UILabel>();
		int curCampCount = Global.Instance.GetInventory().GetWorldCampList().Count;
		int maxCampCount = Util.getMaxCampCount();
		// Below the cap uses 50215, and at or above it uses 50216.
		if(curCampCount < maxCampCount)
		{
			label.text = string.Format(TableManager.String(50215), curCampCount, maxCampCount);
		}
		else
		{
			label.text = string.Format(TableManager.String(50216), curCampCount, maxCampCount);
		}

		// 재화정보 업데이트
		_currency.Clear();
		
		Transform trCurrency = _honorObj.transform.Find("Essence");
		_currency.Add(trCurrency.Find("Red").Find("Count").GetComponent<UILabel>());
		_currency.Add(trCurrency.Find("Green").Find("Count").GetComponent<UILabel>());
		_currency.Add(trCurrency.Find("White").Find("Count").GetComponent<UILabel>());
		_currency.Add(trCurrency.Find("Pink").Find("Count").GetComponent<UILabel>());
		_currency.Add(trCurrency.Find("Blue").Find("Count").GetComponent<UILabel>());
		// Five essence colors, then the medal, matching currency ids 1 to 6.
		_currency.Add(_honorObj.transform.Find("Medal").Find("Label").GetComponent<UILabel>());
		UpdateCurrency();
		
		// The user code label shows only when the game config "LABEL_USERCODE" is exactly "1".
		bool boUserCode = TableManager.Instance.GetGameConfig("LABEL_USERCODE") == "1" ? true : false;
		
		label = _honorObj.transform.Find("UserCode").GetComponent<UILabel>();
		if(boUserCode)
		{
			label.gameObject.SetActive(true);
			label.text = Global.Instance.GetUserCode();
		}
		else
		{
			label.gameObject.SetActive(false);
		}
		
		SceneDirector.BuildButtonMessage(_honorObj, this, "Message");
		
	}
	
	public void HideInfo()
	{
		if(null == _subMenu)
			return;
		
		_subMenu.HideMenu();
	}
	
	void OnPress (bool isPressed)
	{
		if(false == isPressed)
		{
			// Each release sends mission and union progress, whether the panel is opening or
			// closing.
			_subMenu.ToggleMenu();
			WWWMissionProgress.SendProgress(DesignMission.Condition.HonorInfo_Show, 1);
			UnionManager.Instance.SendProgress(DesignUnion.Condition.HonorInfo_Show, 0, 1, false);
		}
	}
	
	public void UpdateCurrency()
	{
		int start = 1;
		foreach(UILabel label in _currency)
		{
			// The post-increment makes the first label read currency 1, the second 2, and so on.
			long value = Global.Instance._GameData._currency.GetCurrency(start ++);
			label.text = string.Format("{0:N0}", value);
		}
	}
	
	public void UpdateEssenceCount()
	{
		// Uses the same rule and string ids as the supplier line in init.
		UILabel label = _honorObj.transform.Find("MaxSupplier").Find("Label").GetComponent<UILabel>();
		int value = Global.Instance.GetInventory().GetEssenceCount();
		int maxCount = Global.Instance.GetInventory().GetMaxEssenceCount();
		if(value >= maxCount)
		{ // <Color=red> {0}/{1} (최대로 획득하였습니다 )</Color>
			label.text = string.Format(TableManager.String(50207), value, maxCount);
		}
		else
		{ // <Color=#ffffff> {0}/{1} (획득 가능 수 - 기사재)</Color>
			label.text = string.Format(TableManager.String(50206), value, maxCount);
		}
	}
	
	public void UpdateTitle()
	{
		UILabel label = null;
		label = _honorObj.transform.Find("TitleName").Find("Label").GetComponent<UILabel>();
		
		label.text = string.Format(TableManager.String(50234), Global.Instance._GameData.GetTitleName());
	}
	public void UpdateTitleNew()
	{
		_honorObj.transform.Find("TitleNameSetting").Find("New").gameObject.SetActive(Global.Instance._GameData._newTitleList.Count > 0 ? true : false);
	}

	public void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("EssenceGuide"))
		{
			AttachPopupGuide attach = btn.gameObject.GetComponent<AttachPopupGuide>();
			if(attach != null)
				PopupManager.Instance.Show(attach);
			
		}
		else if(btn.gameObject.name.Equals("Ranking"))
		{ // 칭호 랭킹 보기
			PopupLevelRanking popup = PopupManager.Instance.Show<PopupLevelRanking>(PopupManager.PopupType.LevelRanking, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
		else if(btn.gameObject.name.Equals("Copy"))
		{ // 유저 코드 클립보드로 복사
			UniClipboard.SetText(Global.Instance.GetUserCode());
			InstanceMsg.Instance.AddMsg(53722, InstanceMsg.Position.Top, 1f);
		}
		else if(btn.gameObject.name.Equals("TitleNameSetting"))
		{ // 칭호 설정 팝업 열기
			PopupTitleNameSetting popup = PopupManager.Instance.Show<PopupTitleNameSetting>(PopupManager.PopupType.TitleNameSetting, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
		
		// Every button press ends by hiding the panel, even for names not matched above.
		HideInfo();
	}
}
