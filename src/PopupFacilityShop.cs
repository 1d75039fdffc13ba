/*
 * Runs the facility shop. InitPopup records the target slot, shows gold and cash, and opens the
 * Profit tab. UpdateTab switches the tab art and calls UpdateList, which rebuilds one card per
 * facility of that type into _list, keyed by design index, and then selects the first card;
 * OnSelect moves the highlight, and UpdateInformation fills the matching detail panel. Message
 * routes Close, Construct, icon taps and tab taps. Construct checks every build condition again,
 * then either sends a build request for the stored slot or, with no slot, passes the chosen
 * facility to the town scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PopupFacilityShop : PopupBase
{
	/// <summary>
	/// Holds the current tab; UpdateList and UpdateInformation branch on it to pick the scroll view
	/// and the detail panel.
	/// </summary>
	DesignFacility.BuildType		_tab;
	/// <summary>
	/// -1 means the popup was opened without a target slot, and Construct then switches the town
	/// scene to BuildSelect mode instead of sending a request.
	/// </summary>
	short							_slot = -1;
	/// <summary>
	/// The material checker in the Special panel's cost area: it is initialised on each Special
	/// selection, and its check result gates Construct on that tab.
	/// </summary>
	CheckConsumeFacilityShop		_checkConsume;

	/// <summary>
	/// The format template is copied from the first Cost label read before its text is overwritten.
	/// It is then shared by every shop card and every detail panel, since a label's template is
	/// lost once formatted text replaces it.
	/// </summary>
	string							_costFormat = string.Empty;
	/// <summary>
	/// Captured the same way from the Profit label, on the first Profit-tab selection.
	/// </summary>
	string							_profitFormat = string.Empty;

	UILabel _moneyLabel;
	UILabel _cashLabel;

	/// <summary>
	/// Maps each facility design index to its shop card on the current tab; UpdateList clears and
	/// refills it.
	/// </summary>
	Dictionary<int, GameObject>		_list = new Dictionary<int, GameObject>();
	/// <summary>
	/// Design index of the highlighted card; it stays 0 until OnSelect runs.
	/// </summary>
	int								_selectedId;

	public PopupFacilityShop()
	{
	}

	public void InitPopup( short slot = -1)
	{
		_slot = slot;

		_moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
		_cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
		UpdateMoneyInfo();

		_checkConsume = transform.Find("SpecialFacilityInfo").Find("Cost").Find("ConsumeCondition").GetComponent<CheckConsumeFacilityShop>();

		UpdateTab(DesignFacility.BuildType.Profit);
	}
	
	public void UpdateMoneyInfo()
	{
		_moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
		// Cash is shown as the sum of _cash and _eventCash, formatted with the current culture's
		// group separators.
		_cashLabel.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
	}

	public void UpdateTab(DesignFacility.BuildType tab)
	{
		_tab = tab;

		// 탭 활성화/비활성화
		transform.Find("TabNormal").Find("On").gameObject.SetActive(_tab == DesignFacility.BuildType.Profit);
		transform.Find("TabNormal").Find("Off").gameObject.SetActive(_tab != DesignFacility.BuildType.Profit);
		transform.Find("TabSpecial").Find("On").gameObject.SetActive(_tab == DesignFacility.BuildType.Special);
		transform.Find("TabSpecial").Find("Off").gameObject.SetActive(_tab != DesignFacility.BuildType.Special);
		transform.Find("TabEtc").Find("On").gameObject.SetActive(_tab == DesignFacility.BuildType.Etc);
		transform.Find("TabEtc").Find("Off").gameObject.SetActive(_tab != DesignFacility.BuildType.Etc);

		UpdateList();
	}

	public void UpdateList()
	{
		//탭 종류에 따라 Scrollview 구분
		UIScrollView scrollView = null;
		UIGrid grid = null;

		Transform scrollViewFacilityList = transform.Find("NormalList");
		Transform scrollViewSpecialFacilityList = transform.Find("SpecialList");
		Transform scrollViewEtcFacilityList = transform.Find("EtcList");

		if( _tab == DesignFacility.BuildType.Profit ) {
			scrollView = scrollViewFacilityList.Find("ScrollView").GetComponent<UIScrollView>();
		}
		else if( _tab == DesignFacility.BuildType.Special ) {
			scrollView = scrollViewSpecialFacilityList.Find("ScrollView").GetComponent<UIScrollView>();
		}
		else if( _tab == DesignFacility.BuildType.Etc ) {
			scrollView = scrollViewEtcFacilityList.Find("ScrollView").GetComponent<UIScrollView>();
		}

		// Existing cards are destroyed and _list is emptied before the rebuild, so switching tabs
		// never mixes cards from two tabs.
		grid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(grid.transform, true);	
		_list.Clear();

		List<DesignFacility> facilitys = TableManager.Instance.GetFacilityList(_tab);

		// 아이템 생성
		GameObject prefabShopCard = ResManager.GetObject( "Prefab/Object/" , "Prefab_FacilityShopCard" );
		GameObject prefabFacilityCard = ResManager.GetObject( "Prefab/Object/" , "Prefab_FacilityCard" );
		
		foreach (DesignFacility data in facilitys)
		{
			// Rows with BuildType None are left out even when the table returns them for this tab.
			if (DesignFacility.BuildType.None == data._buildType)
				continue;

			GameObject obj = NGUITools.AddChild(grid.gameObject, prefabShopCard);
			// Dictionary.Add throws on a duplicate key, so each design index may appear only once
			// in the returned list.
			_list.Add(data._index, obj);
			// The card is named with its index; OnFirstSelect and the icon-tap branch of Message
			// parse this name back into the index.
			obj.name = data._index.ToString();

			int count = Global.Instance.GetInventory().GetTownCount(data._index);

			int maxCount = data._canMaxBuild;
			string stringCount = string.Format( TableManager.String(65513) , count , maxCount );
			UILabel label = obj.transform.Find("Count").GetComponent<UILabel>();
			
			// The count shows green while below the cap and red once the cap is reached: with
			// _canMaxBuild 3, owning 2 shows green and owning 3 shows red.
			if (maxCount > count)
			{			
				label.text = string.Format("[13AE06FF]{0}[-]", stringCount);
			}
			else 
			{
				label.text = string.Format("[FF0000FF]{0}[-]", stringCount);
			}

			int cost = 0;
			// The cost is the price stored under key 1, the same value Construct compares against
			// gold; a missing key leaves it at 0.
			data._buildItemPrice.TryGetValue(1, out cost);

			label = obj.transform.Find("Cost").GetComponent<UILabel>();
			if (string.IsNullOrEmpty(_costFormat))
				_costFormat = label.text;
			label.text = string.Format(_costFormat, cost);

			// 건물 아이콘
			Transform parentIcon = obj.transform.Find("IconPosition");
			GameObject goIcon = NGUITools.AddChild(parentIcon.gameObject , prefabFacilityCard);
			goIcon.name = "Icon";

			UISprite sprite = goIcon.transform.Find("Icon").GetComponent<UISprite>();
			sprite.atlas = ResManager.GetAtlas(data._folder , data._atlas);
			sprite.spriteName = data._image;

			label = goIcon.transform.Find("Name").GetComponent<UILabel>();
			label.text = TableManager.String(data._name);

			// 건물 아이콘 콜렉션
			BoxCollider coll = goIcon.transform.GetComponent<BoxCollider>();
			// The icon's collider is set to a fixed box offset below the icon, which sets the area
			// that counts as an icon tap.
			coll.center = new Vector3(0, -33, -10);
			coll.size = new Vector3(200, 285, 0);
			UIButton btn = goIcon.GetComponent<UIButton>();
			if( null != btn ) {
				// Clicks are routed to this popup's Message with the button as the argument, and
				// Message recognises them by their parent name IconPosition.
				EventDelegate evt = new EventDelegate();
				evt.Set(this, "Message");
				evt.parameters[0] = Util.MakeParameter(btn, typeof(UIButton));
				btn.onClick.Add(evt);
			}

			bool isDisable = false;

			// 선행건물이 있을경우
			if (false == isDisable && 0 < data._needTownGrade)
			{
				DesignTown townData = TableManager.Instance.GetTown(Global.Instance.GetInventory().GetTownState(true)._townId);
				DesignTown nextTownData = TableManager.Instance.GetTown(data._needTownGrade);

				if (townData._grade < nextTownData._grade)
				{
					isDisable = true;
				}
			}
			
			// 비활성화 상탱!
			obj.transform.Find("Diable").gameObject.SetActive(isDisable);

			//특별시설 이용시간 ON/OFF 여부
			if( _tab == DesignFacility.BuildType.Special ) {
				// Only the Special tab shows the open or closed label, read from the shared
				// PopupTownStatInfo._town.
				label = obj.transform.Find("SpecialFacilityOnOffLabel").Find("Label").GetComponent<UILabel>();
				label.transform.parent.gameObject.SetActive(true);
				label.text = (PopupTownStatInfo._town.IsActiveFacilitySpecial(data))?TableManager.String(65523):TableManager.String(65524);			}
		}

		grid.enabled = true;

		//스크롤 영역 설정
		if (11 > _list.Count)
		{
			scrollView.enabled = false;
		}
		else
		{
			scrollView.enabled = true;
		}

		scrollViewFacilityList.gameObject.SetActive(_tab == DesignFacility.BuildType.Profit);
		scrollViewSpecialFacilityList.gameObject.SetActive(_tab == DesignFacility.BuildType.Special);
		scrollViewEtcFacilityList.gameObject.SetActive(_tab == DesignFacility.BuildType.Etc);

		// Every rebuild selects the first card again, so the detail panel always matches the new
		// tab.
		OnFirstSelect();
	}

	public void OnSelect(int index)
	{
		// An index that is not in _list is ignored, and the previous selection stays as it was.
		if( false == _list.ContainsKey(index) )
			return;

		GameObject obj = null;
		// Removes the highlight from the previous card, if it is still in _list, before marking
		// the new one.
		if (_list.TryGetValue(_selectedId, out obj))
		{
			obj.transform.Find("Select").gameObject.SetActive(false);
		}

		_selectedId = index;

		if (_list.TryGetValue(_selectedId, out obj))
		{
			obj.transform.Find("Select").gameObject.SetActive(true);
		}

		UpdateInformation();
	}

	public void OnFirstSelect()
	{
		if (0 >= _list.Count)
			return;

		// Takes the first card the dictionary enumerates and recovers its design index from the
		// object name set in UpdateList.
		int selectIndex = int.Parse(_list.Values.ToList()[0].name);
		OnSelect(selectIndex);
	}

	public void UpdateInformation()
	{
		DesignFacility data = TableManager.Instance.GetFacility(_selectedId);
		// Returns without changes when no design row exists, leaving the panels as they were.
		if (null == data)
			return;

		GameObject goItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		ItemCard itemCard = null;

		Transform facilityInfo = transform.Find("FacilityInfo");
		Transform specialFacilityInfo = transform.Find("SpecialFacilityInfo");
		Transform etcFacilityInfo = transform.Find("EtcFacilityInfo");

		facilityInfo.gameObject.SetActive(_tab == DesignFacility.BuildType.Profit);
		specialFacilityInfo.gameObject.SetActive(_tab == DesignFacility.BuildType.Special);
		etcFacilityInfo.gameObject.SetActive(_tab == DesignFacility.BuildType.Etc);
		
		// 건물 최대 빌드 가능개수
		string conditionLabel = string.Empty;
		int count = Global.Instance.GetInventory().GetTownCount(data._index);
		int maxCount = data._canMaxBuild;

		string stringCount = string.Format( TableManager.String(65508) , count , maxCount );

		if (false == string.IsNullOrEmpty(conditionLabel))
			conditionLabel = string.Format("{0}\n", conditionLabel);

		// The condition text is built one line at a time: the cap line first, then a town-grade
		// line if _needTownGrade is above 0, then a required-industry line if _needIndustry is
		// above 0. Each unmet condition is wrapped in red colour tags.
		if (maxCount > count)
		{			
			conditionLabel = string.Format("{0}{1}: {2}", conditionLabel, TableManager.String(65507), stringCount);
		}
		else 
		{
			conditionLabel = string.Format("{0}{1}: [FF0000FF]{2}[-]", conditionLabel, TableManager.String(65507), stringCount);
		}
		
		// 건설 조건 바인딩
		if (0 < data._needTownGrade)
		{
			DesignTown townData = TableManager.Instance.GetTown(Global.Instance.GetInventory().GetTownState(true)._townId);
			DesignTown nextTownData = TableManager.Instance.GetTown(data._needTownGrade);

			if (false == string.IsNullOrEmpty(conditionLabel))
				conditionLabel = string.Format("{0}\n", conditionLabel);

			// The town condition is met when the current town's grade is at least the grade of the
			// required town; that town's name is shown either way.
			if (townData._grade >= nextTownData._grade)
			{
				conditionLabel = string.Format("{0}{1}: {2}", conditionLabel, TableManager.String(65509), TableManager.String(nextTownData._name));
			}
			else
			{
				conditionLabel = string.Format("{0}{1}: [FF0000FF]{2}[-]", conditionLabel, TableManager.String(65509), TableManager.String(nextTownData._name));
			}
		}

		// 선행조건 시설
		if (0 < data._needIndustry)
		{
			Industry industryData = Global.Instance.GetInventory().GetIndustry(data._needIndustry);
			DesignIndustry designData = TableManager.Instance.getIndustry(data._needIndustry);

			if (false == string.IsNullOrEmpty(conditionLabel))
				conditionLabel = string.Format("{0}\n", conditionLabel);

			// This condition is met only when the inventory holds the industry and it is enabled.
			if (null != industryData && industryData._isEnable)
			{
				conditionLabel = string.Format("{0}{1}: {2}", conditionLabel, TableManager.String(65511), TableManager.String(designData._name));
			}
			else
			{
				conditionLabel = string.Format("{0}{1}: [FF0000FF]{2}[-]", conditionLabel, TableManager.String(65511), TableManager.String(designData._name));
			}
		}

		// 상단 건물정보
		if( _tab == DesignFacility.BuildType.Profit )
		{
			// 건물 이름
			UILabel name = facilityInfo.Find("Name").Find("Label").GetComponent<UILabel>();
			name.text = TableManager.String(data._name);

			// 건물 설명
			name = facilityInfo.Find("FacilityDesc").GetComponent<UILabel>();
			name.text = TableManager.String(data._description);

			// 건물 설치 비용
			UILabel Cost = facilityInfo.Find("Cost").Find("Cost").GetComponent<UILabel>();
			if (string.IsNullOrEmpty(_costFormat))
				_costFormat = Cost.text;
			int cost = 0;
			data._buildItemPrice.TryGetValue(1, out cost);
			Cost.text = string.Format(_costFormat, cost);

			// 건물 수익
			Cost = facilityInfo.Find("Profit").Find("Profit").GetComponent<UILabel>();
			if (string.IsNullOrEmpty(_profitFormat))
				_profitFormat = Cost.text;
			// Profit is _getMoney divided by the REPORT_GOLDBALANCE config value parsed as an int,
			// computed in double: 500 with a config value of 100 gives 5. A non-numeric config
			// value makes int.Parse throw.
			Cost.text = string.Format(_profitFormat, (double)data._getMoney / int.Parse(TableManager.Instance.GetGameConfig("REPORT_GOLDBALANCE")));
			
			// 건물 건설조건
			name = facilityInfo.Find("Condition").Find("Condition").GetComponent<UILabel>();
			name.text = conditionLabel;
		}

		// 특별 건물정보
		else if( _tab == DesignFacility.BuildType.Special )
		{
			UILabel name = specialFacilityInfo.Find("Name").Find("Label").GetComponent<UILabel>();
			name.text = TableManager.String(data._name);

			// 건물 건설보상 아이템
			Transform TransRewardEffectFacility = specialFacilityInfo.Find("RewardEffectFacility");
			Transform TransRewardItemFacility = specialFacilityInfo.Find("RewardItemFacility");
			// 보상아이템만 있는경우 보상효과는 OFF
			TransRewardEffectFacility.gameObject.SetActive((0==data._rewardTurn)?true:false);
			// 보상시간이 있는경우 보상아이템만 ON
			TransRewardItemFacility.gameObject.SetActive((0<data._rewardTurn)?true:false);
			
			if(0==data._rewardTurn) {
				name = TransRewardEffectFacility.Find("Label").GetComponent<UILabel>();
				DesignSkill skill = TableManager.Instance.GetLevel1Skill(data._skillId);
				if (null!=skill) {
					name.text = skill.getFunctionDescription();
				}
			}
			else {
				name = TransRewardItemFacility.Find("TurnLabel").GetComponent<UILabel>();
				name.text = string.Format(TableManager.String(51105),data._rewardTurn );
				
				// 보상아이템 보여주기
				Transform ParentRewardItem = TransRewardItemFacility.Find("ItemCardPosition");
				Util.RemoveChild(ParentRewardItem, true);
				Item rewardItem = new Item();
				rewardItem._designId = data._rewardItemType;
				rewardItem._count = data._rewardItemValue;
				rewardItem._isCondition = true;
				itemCard = NGUITools.AddChild(ParentRewardItem.gameObject, goItemCard).GetComponent<ItemCard>();
				itemCard.setCard(rewardItem, BaseCard.CardType.Item_Normal, false, null);
			}

			// 특별건물 방문자 정보
			name = specialFacilityInfo.Find("VisitorCondition").Find("VisiorCoditionLabel").GetComponent<UILabel>();
			string label = string.Empty;
			string addString = string.Empty;

			int demand = 0;
			PopupTownStatInfo.Adventurer adventurer = null;
			DesignAdventurer designAdventurer = null;

			// Builds one line per required adventurer as name: demand/needed, red when short, with
			// the lines joined by newlines.
			foreach( KeyValuePair<int,int> visitorData in data._needAdventurer ) {
				
				demand = 0;
				designAdventurer = TableManager.Instance.GetAdventurer(visitorData.Key);
				if( PopupTownStatInfo._town._adventurer.TryGetValue(visitorData.Key, out adventurer)) {
					demand = adventurer._demand;
				}
					
				if (demand < visitorData.Value) {
					addString = string.Format( "[FF0000FF]{0}: {1}/{2}[-]", TableManager.String(designAdventurer._name), demand, visitorData.Value);				
				}
				else {
					addString = string.Format( "{0}: {1}/{2}",TableManager.String(designAdventurer._name),demand, visitorData.Value);					
				}

				
				if( label.Length > 0 ) {
					label = string.Format( "{0}\n{1}", label, addString );
				}
				else {
					label = addString;
				}
			}
			
			name.text = label;

			// 특별건물 건설조건
			name = specialFacilityInfo.Find("Condition").Find("Condition").GetComponent<UILabel>();
			name.text = conditionLabel;

			// 특별건물 건설보상탭 설정
			_checkConsume.init(data, this);	
		}

		// 기타건물 정보
		else if( _tab == DesignFacility.BuildType.Etc )
		{
			UILabel name = etcFacilityInfo.Find("Name").Find("Label").GetComponent<UILabel>();
			name.text = TableManager.String(data._name);

			// 건물 설명
			name = etcFacilityInfo.Find("FacilityDesc").GetComponent<UILabel>();
			name.text = TableManager.String(data._description);

			// 건물 설치 비용
			UILabel Cost = etcFacilityInfo.Find("Cost").Find("Cost").GetComponent<UILabel>();
			if (string.IsNullOrEmpty(_costFormat))
				_costFormat = Cost.text;
			int cost = 0;
			data._buildItemPrice.TryGetValue(1, out cost);
			Cost.text = string.Format(_costFormat, cost);

			// 건물 건설조건
			name = etcFacilityInfo.Find("Condition").Find("Condition").GetComponent<UILabel>();
			name.text = conditionLabel;
		}
	}

	public override void Message(UIButton btn) {

		if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		} else if (btn.gameObject.name.Equals("Construct")) {

			// 건물 건설
			
			// 최대 건물수 확인
			DesignTown townData = TableManager.Instance.GetTown(Global.Instance.GetInventory().GetTownState(true)._townId);
			int townCount = Global.Instance.GetInventory().GetTownCount();
			if (townCount >= townData._maxFacility) 
			{
				InstanceMsg.Instance.AddMsg(53623, InstanceMsg.Position.Top, 1.0f);
				return;
			}

			DesignFacility designData = TableManager.Instance.GetFacility(_selectedId);
			if (null == designData) 
			{
				InstanceMsg.Instance.AddMsg(53552, InstanceMsg.Position.Top, 1.0f);
				return;
			}

			// 건물 최대 건설수 확인
			int count = Global.Instance.GetInventory().GetTownCount(designData._index);
			int maxCount = designData._canMaxBuild;

			if (maxCount <= count)
			{
				InstanceMsg.Instance.AddMsg(53548, InstanceMsg.Position.Top, 1.0f);
				return;
			}

			// 선행건물이 있을경우
			if (0 < designData._needTownGrade)
			{
				DesignTown nextTownData = TableManager.Instance.GetTown(designData._needTownGrade);
				if (townData._grade < nextTownData._grade)
				{
					// 선행건물이 없음
					InstanceMsg.Instance.AddMsg(53549, InstanceMsg.Position.Top, 1.0f);
					return;
				}
			}

			// 선행시설이 있을 경우
			if (0 < designData._needIndustry)
			{
				Industry industryData = Global.Instance.GetInventory().GetIndustry(designData._needIndustry);
				if (null == industryData || false == industryData._isEnable)
				{
					// 선행시설이 없음
					InstanceMsg.Instance.AddMsg(53550, InstanceMsg.Position.Top, 1.0f);
					return;
				}
			}

			// Special facilities are paid with materials checked by _checkConsume, while other
			// tabs compare the key-1 price with current gold.
			if( _tab == DesignFacility.BuildType.Special ) {
				CheckConsume.eResult result = _checkConsume.check();

				// 재료 확인
				if( CheckConsume.eResult.result_Completed != result ) 
				{					
					InstanceMsg.Instance.AddMsg(53690, InstanceMsg.Position.Top, 1.0f);
					return;
				}
			} else {
				// 필요재화 확인
				int cost = 0;
				designData._buildItemPrice.TryGetValue(1, out cost);
				if (cost > Global.Instance._GameData._gold)
				{
					InstanceMsg.Instance.AddMsg(53551, InstanceMsg.Position.Top, 1.0f);
					return;
				}
			}

			// With a known slot, the build request is sent at once with _idx 0 and level 1;
			// without one, the current TownScene enters BuildSelect mode with the chosen id.
			if( -1 != _slot) {

				// Send Server msg
				WWWBuildFacility www = WebConnector.Instance.Add<WWWBuildFacility>();
				www._inputParam._data._idx = 0;
				www._inputParam._data._slot = _slot;
				www._inputParam._data._facilityId = _selectedId;
				www._inputParam._data._level = 1; // 레벨 1고정..2016.06.29
				www.Req();

			} else {

				TownScene scene = SceneDirector.GetCurScene() as TownScene;
				if (scene != null)
				{
					scene.SetSelectMode(TownScene.SelectMode.BuildSelect, _selectedId);
				}
			}

			// The popup closes after either path, including when the current scene is not a
			// TownScene.
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		} else if (btn.gameObject.transform.parent.name.Equals("IconPosition")) {
			// Icon buttons sit under IconPosition inside the shop card, and that card's name is
			// the design index.
			int index = int.Parse( btn.gameObject.transform.parent.parent.name );
			OnSelect(index);
		} else if (btn.gameObject.transform.parent.name.Equals("TabNormal")) {
			UpdateTab(DesignFacility.BuildType.Profit);
		} else if (btn.gameObject.transform.parent.name.Equals("TabSpecial")) {
			UpdateTab(DesignFacility.BuildType.Special);
		} else if (btn.gameObject.transform.parent.name.Equals("TabEtc")) {
			UpdateTab(DesignFacility.BuildType.Etc);
		}
	}
}
