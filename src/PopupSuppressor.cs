/*
 * Shows one world's suppressor: its stability level and gauge, the deployed character, the time
 * and material per cycle, and a countdown to the next cycle. InitPopup looks up the world, its
 * design data and the SuppressorData, rebuilds the icon and character card, and caches the labels.
 * It then fills them through UpdateInfo, while Update refreshes only the countdown, about every
 * ten seconds. Buttons route through Message to a character picker, a fuel popup, a boost purchase
 * or a removal confirmation. Upgrade, boost and removal are sent as web requests built from the
 * cached SuppressorData. InitPopup has to run before the other refresh methods, because they read
 * the fields it caches.
 */
using UnityEngine;

public class PopupSuppressor : PopupBase {
	int _worldId;
	World _world;		
	DesignWorld _designWorld;
	SuppressorData _suppressorData;
	// 현재 정화 단계
	UILabel _stabilityLevel;
	// 현재 안정도
	UILabel _stability;
	UISlider _stabilityGauge;
	// 캐릭터 카드
	CharacterCard _characterCard;
	// 정화 시간
	UILabel _timeLabel;
	// 소모 자원
	UILabel _useResourceLabel;
	// 준비된 자원
	UILabel _amountLabel;
	// 작업 시간
	UILabel _nextTime;
	UISlider _nextTimeGauge;
	/// <summary>
	/// -1 means no check has run yet, so the first Update refreshes at once. After that it holds
	/// the whole second of the last refresh.
	/// </summary>
	int prevWorkCheckSeconds = -1;
	GameObject _objMaxLV;
	Transform _SuppressorIconForm;

	void Update() {
		// Refreshes about every ten seconds of Time.time: a check at 12 makes the next one at 22.
		// UpdateWorkTime returns early until InitPopup has cached its labels.
		if (prevWorkCheckSeconds == -1 || (int)System.Math.Truncate(Time.time) - prevWorkCheckSeconds >= 10) {
			prevWorkCheckSeconds = (int)System.Math.Truncate(Time.time);
			UpdateWorkTime();
		}
	}

	/// <summary>
	/// Rebuilds the popup for the world it last showed and re-reads the inventory data. It needs an
	/// earlier InitPopup(int) call to have set _worldId.
	/// </summary>
	public void InitPopup()
	{
		InitPopup (_worldId);
	}
	
	public void InitPopup(int worldID)
	{
		_worldId = worldID;
		_world = Global.Instance.GetInventory().GetWorld(_worldId);
		_designWorld = _world.GetDesignWorld();
		_suppressorData = Global.Instance.GetInventory().GetWorldSuppressor(worldID);

		UISprite sprite = null;
		UILabel label = null;
		
		Transform trans = null;
		// The old icon child is removed before the camp prefab is added again, so repeated
		// InitPopup calls leave one icon.
		GameObject pre = ResManager.GetObject("Prefab/Object/", "Prefab_CampItem");	
		Transform iconRoot_1 = transform.Find("SuppressorIcon");
		Util.RemoveChild(iconRoot_1, true);
		GameObject obj_1 = NGUITools.AddChild(iconRoot_1.gameObject, pre);
		// 천막 이미지
		trans = obj_1.transform.Find("CampIcon");
		// 드랍용 트랜스폼 저장
		_SuppressorIconForm = trans;

		sprite = trans.Find ("Icon").GetComponent<UISprite>();
		sprite.atlas = ResManager.GetAtlas("Popup/Atlas/", "Prefab_Popup_DungeonIcon_Atlas");
		sprite.spriteName = "Suppressor";
		// 천막 이름
		label = trans.Find("Name").GetComponent<UILabel>();
		label.text = TableManager.String(106521);
		// 천막 레벨
		label = trans.Find("Lv").GetComponent<UILabel>();
		// The camp prefab's level label is cleared, and the level is written into the stability
		// area instead.
		label.text = string.Empty;

		// 지명
		trans = transform.Find("AreaInfo");
		label = trans.Find("AreaName").GetComponent<UILabel>();
		label.text = TableManager.String(_designWorld._name);
		// 현재 정화 Level 
		_stabilityLevel = trans.Find("Stability").Find("Desc").GetComponent<UILabel>();
		// 현재 정화도
		_stability = trans.Find("Stability").Find("Label").GetComponent<UILabel>();
		_stabilityGauge = trans.Find("Stability").Find("Guage").GetComponent<UISlider>();
		
		// 카드
		trans = transform.Find("BottomInfo");
		Transform cardRoot = trans.Find("CharacterCardPosition");			
		// Clearing the card root first keeps a single card across rebuilds. Tapping the card calls
		// SelectCharacter through the button message.
		Util.RemoveChild(cardRoot, true);
		GameObject obj = NGUITools.AddChild(cardRoot.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));			
		_characterCard = obj.GetComponent<CharacterCard>();
		SceneDirector.BuildButtonMessage(_characterCard.gameObject, this, "SelectCharacter");
		
		// 정화 시간
		_timeLabel = trans.Find("TimeLabel").GetComponent<UILabel>();
		// 소모 자원
		_useResourceLabel = trans.Find("UseResourceLabel").GetComponent<UILabel>();
		// 소모 자원 준비량
		_amountLabel = trans.Find("AmountLabel").GetComponent<UILabel>();
		// 지금까지 정화한 시간
		_nextTime = trans.Find("NextTimeLabel").GetComponent<UILabel>();
		_nextTimeGauge = trans.Find("Slider").GetComponent<UISlider>();
		_objMaxLV = transform.Find("MaxLV").gameObject;
				
		// UpdateInfo reads every label cached above, so it runs only after all the lookups.
		UpdateInfo();

		// 자동 레벨업
		if (_suppressorData._stabilityPoint >= _suppressorData._stabilityPointLimit && _suppressorData._stabilityPointLimit > 0
			&& _suppressorData._stabilityLevel < _designWorld._needSuppressorValueList.Count) {
			// Runs when the points have reached a nonzero limit and the level is below the length
			// of the design list, e.g. 120 of 120 at level 2 with four entries. A limit of 0 is
			// the max state and never upgrades here. The request carries the current point total.
			// Each InitPopup call, including the parameterless rebuild, sends it again while the
			// condition still holds.
			WWWUpgradeSuppressor www = WebConnector.Instance.Add<WWWUpgradeSuppressor>();
			www._inputParam._idx = _suppressorData._idx;
			www._inputParam._suppressorId = _suppressorData._suppressorId;
			www._inputParam._stabilityPoint = _suppressorData._stabilityPoint;
			www.Req();
		}
	}
	
	/// <summary>
	/// Refreshes stability first, then the character and costs, then the boost controls.
	/// UpdateCharacterInfo also refreshes the countdown.
	/// </summary>
	public void UpdateInfo()
	{
		// 현재 레벨, 현재 정화도
		UpdateStability ();
		
		// 투입 캐릭터
		UpdateCharacterInfo ();
		UpdateBoostReqForm ();
	}

	public void UpdateStability()
	{
		// 현재 레벨
		_stabilityLevel.text = string.Format(TableManager.String(106530), _suppressorData._stabilityLevel);
		// 현재 정화도	
		if ( _suppressorData._stabilityPointLimit == 0 ) {
			// A limit of 0 is shown as Max with a full gauge. Because of this branch, the division
			// below never runs with a zero divisor.
			_stability.text = "Max";
			_stabilityGauge.value = 1f;
		} else {
			_stability.text = string.Format("{0} / {1}", _suppressorData._stabilityPoint, _suppressorData._stabilityPointLimit);
			// The float cast keeps the fraction: 30 points of 120 gives 0.25, where integer
			// division would give 0.
			_stabilityGauge.value = _suppressorData._stabilityPoint / (float)_suppressorData._stabilityPointLimit;
		}
		// 마지막 레벨 달성시 정보 숨기기
		if ( _suppressorData._stabilityLevel < _designWorld._needSuppressorValueList.Count ) {
			// MaxLV appears once the level reaches the length of the design's requirement list,
			// the same bound the auto upgrade in InitPopup checks.
			_objMaxLV.SetActive(false);
		}else{			
			_objMaxLV.SetActive(true);
		}
	}

	/// <summary>
	/// The SpeedUp node is optional, and it is looked up by name each time. The boost marker on the
	/// icon follows _isBoost directly.
	/// </summary>
	void UpdateBoostReqForm() {
		Transform tr = transform.Find ("SpeedUp");
		if (null != tr) {
			// The button shows only when not boosted and the points differ from the limit. For
			// example, 40 of 120 without a boost shows it, and 120 of 120 hides it.
			bool isBoost = !_suppressorData._isBoost && !_suppressorData._stabilityPointLimit.Equals(_suppressorData._stabilityPoint);
			tr.gameObject.SetActive (isBoost);
		} 
		if (null != _SuppressorIconForm) {
			_SuppressorIconForm.Find("SuppressorSpeedUp").gameObject.SetActive(_suppressorData._isBoost);
		}
	}

	public void UpdateCharacterInfo()
	{
		// The deployed character is looked up among the player's own characters by index. The
		// minutes and material per cycle come from the inventory using that same index.
		Character character = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(_suppressorData._characterIdx);
		_characterCard.setCard(character, BaseCard.CardType.Character_Suppressor_Selected, false, null);
		// 1회 작업 시간
		_timeLabel.text = string.Format(TableManager.String(106522), Global.Instance.GetInventory().GetSuppressorOneTimeMinute(_suppressorData, _suppressorData._characterIdx));
		// 1회 소요 재료
		int _oneTimeNeedMaterial = Global.Instance.GetInventory().GetSuppressorOneTimeNeedMaterial(_suppressorData._worldId, _suppressorData._characterIdx);
		_useResourceLabel.text = string.Format(TableManager.String(106523), _oneTimeNeedMaterial);
		// 준비된 소모 재료 갯수
		int remainOneTime = 0;
		// Guarded so that with no fuel loaded, or no character to need any, the division is skipped.
		if (_suppressorData._setMaterial > 0 && _oneTimeNeedMaterial > 0) {
			// Integer division counts the whole cycles the loaded material covers. For example, 70
			// loaded at 20 per cycle shows 3, and the leftover 10 is not counted.
			remainOneTime = _suppressorData._setMaterial / _oneTimeNeedMaterial;
		}
		_amountLabel.text = string.Format(TableManager.String(106524), remainOneTime);
		// 작업 시간
		UpdateWorkTime ();
	}

	void UpdateWorkTime() {
		// Update can call this before InitPopup has run, so missing labels or data end the call
		// without any change.
		if (_nextTime == null || _nextTimeGauge == null) {
			return;
		}
		if (_suppressorData == null) {
			return;
		}
		int _oneTimeNeedMaterial = Global.Instance.GetInventory().GetSuppressorOneTimeNeedMaterial(_suppressorData._worldId, _suppressorData._characterIdx);
		// Re-sets the per-cycle material label on every refresh, so it follows the inventory's
		// value without a full UpdateInfo.
		_useResourceLabel.text = string.Format(TableManager.String(106523), _oneTimeNeedMaterial);
		// A countdown shows only with a deployed character and enough loaded material for one more
		// cycle. Otherwise the idle text and an empty gauge are shown.
		if ( _suppressorData._characterIdx > 0 && _suppressorData._setMaterial >= _oneTimeNeedMaterial ) {
			int needMinute = Global.Instance.GetInventory().GetSuppressorOneTimeMinute(_suppressorData, _suppressorData._characterIdx);
			// The remaining time is the end of the current cycle (last update plus needMinute)
			// minus the current UTC time shifted by nine hours.
			System.TimeSpan diff = _suppressorData._lastUpdateTime.AddMinutes(needMinute) - System.DateTime.UtcNow.AddHours(9);
			// TotalMinutes counts the whole remaining time, hours included, or is negative when overdue.
			// For example, with a 30-minute cycle and 45 minutes left, this gives 15.
			int nextWorkMinute = (int)diff.TotalMinutes % needMinute;
			// An overdue cycle gives a negative remainder, which is clamped to 0 for the label.
			nextWorkMinute = System.Math.Max(0, nextWorkMinute );
			_nextTime.text = string.Format(TableManager.String(106526), nextWorkMinute);
			// The gauge uses the unclamped total minutes, so it can go below 0 or above 1.
			_nextTimeGauge.value = (float)diff.TotalMinutes/ needMinute;
		}else{
			_nextTime.text = TableManager.String(106525);
			_nextTimeGauge.value = 0f;
		}
	}

	/// <summary>
	/// Opens the character picker with this suppressor's index, not the world id. The picker hides
	/// this popup's gauge while it is open.
	/// </summary>
	public void SelectCharacter(UIButton btn) {
		PopupSuppressorCharacter script = PopupManager.Instance.Show<PopupSuppressorCharacter>(PopupManager.PopupType.SuppressorCharacter, Define.PopupAnimation.Open, true);
		script.InitPopup (_suppressorData._idx);
	}

	/// <summary>
	/// Called by PopupSuppressorCharacter: ShowEffect when it closes, and HideEffect when it opens.
	/// </summary>
	public void ShowEffect() {
		_nextTimeGauge.gameObject.SetActive(true);
	}

	public void HideEffect() {
		_nextTimeGauge.gameObject.SetActive(false);
	}

	/// <summary>
	/// Dispatches on the button GameObject's name. Names that don't match do nothing.
	/// </summary>
	public override void Message(UIButton btn) 
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}else if(btn.gameObject.name.Equals("Cancel"))
		{
			// 정화기 해체
			bool remainMaterial = false;
			// Message 53714 replaces 53713 only when a character is deployed and material is
			// loaded.
			if (_suppressorData._characterIdx > 0 && _suppressorData._setMaterial > 0) {
				remainMaterial = true;
			}
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, remainMaterial ? 53714 : 53713, SuppressorCancel);								
		}else if(btn.gameObject.name.Equals("Ready")){
			// 준비
			if (_suppressorData._characterIdx <= 0)	{
				// Fuel can't be added without a deployed character. A limit of 0 is the max state,
				// with nothing left to stabilize.
				InstanceMsg.Instance.AddMsg(53692, InstanceMsg.Position.Top);
				return;
			}
			if ( _suppressorData._stabilityPointLimit == 0) {
				InstanceMsg.Instance.AddMsg(53715, InstanceMsg.Position.Top );
				return;
			}
			int _oneTimeNeedMaterial = Global.Instance.GetInventory().GetSuppressorOneTimeNeedMaterial(_world._worldId, _suppressorData._characterIdx);
			// The remaining need is the limit minus the points, less the whole cycles already
			// loaded, times the material per cycle. For example, a limit of 10 with 4 points and
			// 60 loaded at 20 each gives 6 - 3 = 3 cycles, which is 60 material. A result of zero
			// or less shows 53716 and opens no fuel popup.
			int _remainOneTimeCount = _suppressorData._stabilityPointLimit - _suppressorData._stabilityPoint;
			if (_suppressorData._setMaterial > 0) {
				_remainOneTimeCount -= _suppressorData._setMaterial / _oneTimeNeedMaterial;
			}
			int _remainMaxMaterial = _oneTimeNeedMaterial * _remainOneTimeCount;
			if (_remainMaxMaterial <= 0) {
				InstanceMsg.Instance.AddMsg(53716, InstanceMsg.Position.Top);
				return;
			}
			PopupSuppressorFuel script = PopupManager.Instance.Show<PopupSuppressorFuel>(PopupManager.PopupType.SuppressorFuel, Define.PopupAnimation.Open, true);
			script.InitPopup(_worldId);
			return;
		}else if(btn.gameObject.name.Equals("SpeedUp")){
			PopupBuySell script = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);
			script._callBackScript = BoostCallBack;
			// The boost price is read from the design list at the current stability level and
			// converted to long.
			script.InitPopup( PopupBuySell.eType.Boost_Suppressor, System.Convert.ToInt64(_designWorld._suppressorBoostPriceList[ _suppressorData._stabilityLevel ]), 2);
		}
	}

	// 정화됨 중단(회수)
	public void SuppressorCancel(GameObject obj, UIButton btn) {
		// Only Yes sends the removal request, and every button closes the box.
		if(btn.gameObject.name.Equals("Yes"))
		{
			WWWDestroySuppressor www = WebConnector.Instance.Add<WWWDestroySuppressor>();
			www._inputParam._idx = _suppressorData._idx;
			www._inputParam._suppressorId = _suppressorData._suppressorId;
			www.Req();
		}
		MsgBox.Instance.Close(obj);
	}

	void BoostCallBack(UIButton btn, PopupBuySell script ) {
		// Only Ok acts. Cash and event cash together are compared with the popup's price. If they
		// fall short, a confirmation offers the shop; otherwise the boost request is sent with the
		// button stored in _reqButton.
		if (btn.name.Equals ("Ok")) {
			if ((Global.Instance._GameData._cash + Global.Instance._GameData._eventCash) < script.getPrice ()) {
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 60010, callbackCashShop);
			}else{
				WWWBoostSuppressor www = WebConnector.Instance.Add<WWWBoostSuppressor>();
				www._inputParam._idx = _suppressorData._idx;
				www._inputParam._suppressorId = _suppressorData._suppressorId;
				www._inputParam._worldId = _suppressorData._worldId;
				www._inputParam._stabilityLevel = _suppressorData._stabilityLevel;
				www._reqButton = btn;
				www.Req();
			}
		}
	}
	
	void callbackCashShop(GameObject obj, UIButton btn) {
		// Yes opens the quick shop with argument 2, and the box closes either way.
		if (btn.gameObject.name.Equals ("Yes")) {
			PopupQuickShopList.QuickShop (2);
		}
		MsgBox.Instance.Close(obj);
	}
}
