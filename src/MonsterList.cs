/*
 * Monster inventory list with sorting, element filtering and extra exclusion rules. init sets the
 * cell size and deploy-check parameters, runs the base init, optionally builds the sort/filter
 * prefab, and routes top-bar buttons to Message. onSortAndFilter is the central refresh. It takes
 * a fresh monster list from the inventory, sorts and filters it through MonsterListSort, drops
 * entries that fail the honor vestiture requirement, the enchant rules or the deploy check, and
 * passes the result to initList. initEnchantList and initHonorVestitureList store their target
 * before init, so every refresh applies the matching rule.
 */
using System.Collections.Generic;
using UnityEngine;


public class MonsterList : ObjectList
{
	/// <summary>
	/// Assigned only in InitSort, which runs only while _isSort is true during init.
	/// </summary>
	protected MonsterListSort	_SortScript;
	
	/// <summary>
	/// Must be set through SetIsSort before init to decide whether the sort set is built.
	/// SetViewList also checks it on every call.
	/// </summary>
	protected bool _isSort = true;
	
	public void SetIsSort(bool isSort)
	{
		_isSort = isSort;
	}
	
	/// <summary>
	/// When set, onSortAndFilter keeps only monsters that meet its needed design id or grade.
	/// </summary>
	private DesignHonorVestiture _designHonorVestiture=null;
	
	private bool _isDeploySkip=false;
	
	/// <summary>
	/// This and _notSkipEssenceIdx are passed to isMonsterDeploy as exceptions to the deploy check.
	/// </summary>
	private long _notSkipDungeonIdx;
	
	private long _notSkipEssenceIdx;
	
	/// <summary>
	/// When set, refreshes keep only undeployed monsters of the same design, other than this
	/// monster itself.
	/// </summary>
	private Monster _enchantMonster=null;
	
	public void initEnchantList(Monster enchantMonster, BaseCard.CardType type, int countEachLine, int selectedCount, selectDelegate selectDelegate = null, bool isDeploySkip=false, long notSkipDungeonIdx=0, long notSkipEssenceIdx=0, long notSkipCampIdx = 0, long notSkipGuardpostIdx = 0){
		// Stored before init so the refresh that InitSort runs already applies the enchant rules.
		_enchantMonster = enchantMonster;
		
		init(type, countEachLine, selectedCount, selectDelegate, isDeploySkip, notSkipDungeonIdx, notSkipEssenceIdx, notSkipGuardpostIdx);
	}
	
	public void initHonorVestitureList(DesignHonorVestiture designHonorVestiture, BaseCard.CardType type, int countEachLine, int selectedCount, selectDelegate selectDelegate = null, bool isDeploySkip=false, long notSkipDungeonIdx=0, long notSkipEssenceIdx=0, long notSkipCampIdx = 0, long notSkipGuardpostIdx = 0){
		// Stored before init for the same reason, so the first refresh already filters by the
		// vestiture requirement.
		_designHonorVestiture = designHonorVestiture;
		
		init(type, countEachLine, selectedCount, selectDelegate, isDeploySkip, notSkipDungeonIdx, notSkipEssenceIdx, notSkipGuardpostIdx);
	}		
			
	public override void init(BaseCard.CardType type, int countEachLine, int selectedCount, selectDelegate selectDelegate = null, bool isDeploySkip=false, long notSkipDungeonIdx=0, long notSkipEssenceIdx=0, long notSkipCampIdx = 0, long notSkipGuardpostIdx = 0)
	{
		// Cell size matched to the monster card prefab.
		_cellHeight = 195;		//카드의 크기에 맞추어 세팅
		_cellWidth = 135;

		
		// These fields are stored before base.init and InitSort, because the refresh inside
		// InitSort reads them.
		_isDeploySkip=isDeploySkip;
		_notSkipDungeonIdx = notSkipDungeonIdx;
		_notSkipEssenceIdx = notSkipEssenceIdx;
		
		base.init(type, countEachLine, selectedCount, selectDelegate);
		

		if(_isSort) { InitSort(); }
		
		SceneDirector.BuildButtonMessage(_TopButtonObj, this, "Message");
	}
	
	private void InitSort()
	{
		GameObject go  =  NGUITools.AddChild(_TopButtonObj.transform.Find("PositionSortSet").gameObject ,ResManager.GetObject("Prefab/Object/", "Prefab_MonsterSortSet") );
		
		UIButton button1 = go.transform.Find("Grade").GetComponent<UIButton>();
		UIButton button2 = go.transform.Find("Level").GetComponent<UIButton>();
		
		UISprite sort1 = go.transform.Find("Grade").Find("Arrow").GetComponent<UISprite>();
		UISprite sort2 = go.transform.Find("Level").Find("Arrow").GetComponent<UISprite>();
		
		_SortScript = go.GetComponent<MonsterListSort>();
		
		GameObject filter_All = go.transform.Find("Filter").Find("All").gameObject;
		GameObject filter_Fire = go.transform.Find("Filter").Find("Fire").gameObject;
		GameObject filter_Water = go.transform.Find("Filter").Find("Water").gameObject;
		GameObject filter_Forest = go.transform.Find("Filter").Find("Forest").gameObject;
		GameObject filter_Sun = go.transform.Find("Filter").Find("Sun").gameObject;
		GameObject filter_Moon = go.transform.Find("Filter").Find("Moon").gameObject;
		
		
		// Sort button index 0 is Grade and index 1 is Level. The filter indices 0 to 5 follow All,
		// Fire, Water, Forest, Sun, Moon.
		_SortScript._SortAscendingBtn[0] = button1;
		_SortScript._SortAscendingBtn[1] = button2;
		_SortScript._SortAscendingSprite[0] = sort1;
		_SortScript._SortAscendingSprite[1] = sort2;
		
		_SortScript._FilterAscendingObject[0] = filter_All;
		_SortScript._FilterAscendingObject[1] = filter_Fire;
		_SortScript._FilterAscendingObject[2] = filter_Water;
		_SortScript._FilterAscendingObject[3] = filter_Forest;
		_SortScript._FilterAscendingObject[4] = filter_Sun;
		_SortScript._FilterAscendingObject[5] = filter_Moon;
		
		_SortScript._SortList = _viewList;
		
		// The initial state is an ascending grade sort with the All filter. It is followed by a
		// refresh that passes max (no filter change) and false, so the current selection is kept.
		_SortScript._SortAscending[0] = true;
		_SortScript.Sort( MonsterListSort.listSort.grade );
		_SortScript.filter(MonsterListSort.listFilter.All, false);
		onSortAndFilter(MonsterListSort.listFilter.max, false);
		
	}
	
	void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Grade") ) //정렬 버튼 - 등급
		{
			if(_isSort) { _SortScript.Sort(MonsterListSort.listSort.grade); }
			
			onSortAndFilter(MonsterListSort.listFilter.max);
		}
		else if(btn.gameObject.name.Equals("Level") ) //정렬 버튼 - 레벨
		{
			// The Level button triggers MonsterListSort's name sort mode.
			if(_isSort) { _SortScript.Sort(MonsterListSort.listSort.name); }
			
			onSortAndFilter(MonsterListSort.listFilter.max);
		}
		else if(btn.gameObject.name.Equals("Extend") ) //인벤토리 확장 버튼
		{
			// For example, _monsterStorageMax 3 and MONSTERINVENTORY_EXTEND 10 give 30, which is
			// compared with MONSTERINVENTORY_EXTENDMAX. int.Parse throws if a config value is not
			// numeric.
			int current= Global.Instance._GameData._monsterStorageMax*int.Parse(TableManager.Instance.GetGameConfig("MONSTERINVENTORY_EXTEND")); // 기본확장량 * 확장횟수
			int max = int.Parse(TableManager.Instance.GetGameConfig("MONSTERINVENTORY_EXTENDMAX"));

			int price = int.Parse(TableManager.Instance.GetGameConfig("MONSTERINVENTORY_EXTENDPRICE"));
			
			if(current >= max)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53514);
				return;
			}

			// Cash and event cash are counted together. A price of 100 with 60 cash and 50 event
			// cash proceeds. When the total is short, a two-button box calls OnNotEnoughCash.
			if(price > Global.Instance._GameData._cash + Global.Instance._GameData._eventCash)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 60010, OnNotEnoughCash);
				return;
			}

			PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open);
			popup.InitPopup(PopupBuySell.eType.monsterInvenExtend, price, 2);	// 2는 캐시 타입
		}// 전체보기//////////////////////////////////////////////////////
		else if(btn.gameObject.name.Equals("All") )
		{
			// Every filter button follows this pattern. With no monster popup, or one not in sell
			// mode, deployed monsters are kept, the selection and scroll position reset, and the
			// first card is selected. In sell mode, deployed monsters are hidden and the selection
			// and position are kept.
			_SortScript.filter(MonsterListSort.listFilter.All, false);
			PopupMonster popupMonster = PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster);
			if (null == popupMonster || false == popupMonster.isSell()) {
				SetIsDeploySkip(false);
				onSortAndFilter();
				FirstCardSelect();
			} else {
				SetIsDeploySkip(true);
				onSortAndFilter(MonsterListSort.listFilter.max, false, false);
			}
		}
		else if(btn.gameObject.name.Equals("Fire") ) //화룡같은 캐릭 필터~~~
		{
			_SortScript.filter(MonsterListSort.listFilter.Fire, false);
			PopupMonster popupMonster = PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster);
			if (null == popupMonster || false == popupMonster.isSell()) {
				SetIsDeploySkip(false);
				onSortAndFilter();
				FirstCardSelect();
			} else {
				SetIsDeploySkip(true);
				onSortAndFilter(MonsterListSort.listFilter.max, false, false);
			}
		}
		else if(btn.gameObject.name.Equals("Water") )
		{
			_SortScript.filter(MonsterListSort.listFilter.Water, false);
			PopupMonster popupMonster = PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster);
			if (null == popupMonster || false == popupMonster.isSell()) {
				SetIsDeploySkip(false);
				onSortAndFilter();
				FirstCardSelect();
			} else {
				SetIsDeploySkip(true);
				onSortAndFilter(MonsterListSort.listFilter.max, false, false);
			}
		}
		else if(btn.gameObject.name.Equals("Forest") )
		{
			_SortScript.filter(MonsterListSort.listFilter.Forest, false);
			PopupMonster popupMonster = PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster);
			if (null == popupMonster || false == popupMonster.isSell()) {
				SetIsDeploySkip(false);
				onSortAndFilter();
				FirstCardSelect();
			} else {
				SetIsDeploySkip(true);
				onSortAndFilter(MonsterListSort.listFilter.max, false, false);
			}
		}
		else if(btn.gameObject.name.Equals("Sun") )
		{
			_SortScript.filter(MonsterListSort.listFilter.Sun, false);
			PopupMonster popupMonster = PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster);
			if (null == popupMonster || false == popupMonster.isSell()) {
				SetIsDeploySkip(false);
				onSortAndFilter();
				FirstCardSelect();
			} else {
				SetIsDeploySkip(true);
				onSortAndFilter(MonsterListSort.listFilter.max, false, false);
			}
		}
		else if(btn.gameObject.name.Equals("Moon") )
		{
			_SortScript.filter(MonsterListSort.listFilter.Moon, false);
			PopupMonster popupMonster = PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster);
			if (null == popupMonster || false == popupMonster.isSell()) {
				SetIsDeploySkip(false);
				onSortAndFilter();
				FirstCardSelect();
			} else {
				SetIsDeploySkip(true);
				onSortAndFilter(MonsterListSort.listFilter.max, false, false);
			}
		}
	}
	
	//캐시가 부족하면 임시 구현 클로징 기능임
	public void OnNotEnoughCash(GameObject popupObj, UIButton btn)
	{
		// Only "Yes" opens the quick shop with type 2. The box is closed for either button.
		if(btn.gameObject.name.Equals("Yes"))
			PopupQuickShopList.QuickShop(2);	// 2는 캐시 타입
		
		MsgBox.Instance.Close(popupObj);
	}
	
	protected override void loadPrefab()
	{
		_prefabCard = NGUITools.AddChild(gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard") );
		_prefabCard.SetActive(false);
		
		// In enchant material mode each card gets a check mark under its "On" child, and "On"
		// starts hidden.
		if (_type == BaseCard.CardType.Monster_Enchant_SelectItem) {
			GameObject card = NGUITools.AddChild( _prefabCard.transform.Find("On").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCardCheck"));
			card.name = "SelectCheck";
			
			_prefabCard.transform.Find("On").gameObject.SetActive(false);
		}
	}
	
	protected override void checkNewMark()
	{
		Global.Instance.GetInventory().checkMonsterNewMark ();
	}
	
	public override void UpdateInventoryCount()
	{
		// The larger of capacity and owned count, so an over-capacity inventory still gets a cell
		// for every monster. With capacity 50 and 53 owned this is 53, while the label reads "53 /
		// 50".
		_cardMaxCount = System.Math.Max(Global.Instance._GameData.getMonsterInventoryMax(), Global.Instance._GameData._inventory.GetMonsterCount());
		
		_cardViewMaxCount = Global.Instance._GameData.getMonsterInventoryMax();
		
		base.UpdateInventoryCount();
		
		UILabel Label = _TopButtonObj.transform.Find("ListCount").Find("Label").GetComponent< UILabel >();
		
		Label.text = string.Format("{0} / {1}",Global.Instance._GameData._inventory.GetMonsterCount(),_cardViewMaxCount);
	}
	
	public void setSelectedCount(int count)
	{
		_selectedCount = count ;
	}
	
	public override void UpdateSeletedCardState(bool isSelect)
	{
		base.UpdateSeletedCardState(isSelect);
	}
	
	public override void SetViewList(List<BaseObject> viewList)
	{
		base.SetViewList(viewList);
		
		if(_isSort)
		{
			// The sort script is pointed at the new view list and re-sorts it whenever sorting is
			// enabled.
			_SortScript._SortList = _viewList;
			_SortScript.Sort();
		}
	}
	
	public void SetIsDeploySkip(bool isDeploySkip)
	{
		_isDeploySkip = isDeploySkip;
	}
	
	public void onSortAndFilter(MonsterListSort.listFilter type = MonsterListSort.listFilter.max, bool isSelectedRelease = true, bool initPos = true)
	{
		// Each refresh starts from the inventory's list rather than the current view, so removals
		// from earlier refreshes do not accumulate.
		_SortScript._SortList = Global.Instance.GetInventory().getMonsterList(Inventory.MonsterListSort.None,1,1);
	
		// 정렬에 변경사항이 있을 경우
		if( type != MonsterListSort.listFilter.max)
		{
			_SortScript.filter(type, true);
		}
		
		if(isSelectedRelease) releaseSeletedCard();
		
		
		//set data
		_SortScript.SortAndFilter();
		
		if(_designHonorVestiture!=null){
			// Iterates backwards so that removing an entry does not skip the next one. A MonsterId
			// requirement keeps matching design ids, and a MonsterGrade requirement keeps matching
			// design grades.
			for (int i = _SortScript._SortList.Count - 1; 0 <= i; i--) {
				BaseObject baseObject = _SortScript._SortList[i];
				if(_designHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.MonsterId){
					if(baseObject._designId != _designHonorVestiture._needCardValue){
						_SortScript._SortList.Remove(baseObject);
					}
				}else if(_designHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.MonsterGrade){
					
					// This branch treats every entry as a Monster and reads its design grade.
					Monster monster = baseObject as Monster;
					DesignMonster designMonster = monster.getDesignData();
					
					if(designMonster._grade != _designHonorVestiture._needCardValue){
						_SortScript._SortList.Remove(baseObject);
					}
				}
			}
		}
		
		// The enchant rules take precedence over _isDeploySkip and already include the deploy
		// check. They remove the target itself (same _idx), any other design, and any deployed
		// monster.
		if(_enchantMonster != null) {
			for (int i = _SortScript._SortList.Count - 1; 0 <= i; i--) {
				BaseObject baseObject = _SortScript._SortList[i];
				if(_enchantMonster._idx == baseObject._idx) {
					_SortScript._SortList.Remove(baseObject);
					continue;
				}
				if(_enchantMonster._designId != baseObject._designId) {
					_SortScript._SortList.Remove(baseObject);
					continue;
				}
				if(Global.Instance._GameData._inventory.isMonsterDeploy( baseObject._idx, _notSkipDungeonIdx, _notSkipEssenceIdx)) {
					_SortScript._SortList.Remove(baseObject);
					continue;	
				}
			}
		}else if(_isDeploySkip) {
			for (int i = _SortScript._SortList.Count - 1; 0 <= i; i--) {
				BaseObject baseObject = _SortScript._SortList[i];
				if(Global.Instance._GameData._inventory.isMonsterDeploy( baseObject._idx, _notSkipDungeonIdx, _notSkipEssenceIdx)) {
					_SortScript._SortList.Remove(baseObject);
				}
			}
		}
		
		// The view now shares the sort script's list object.
		_viewList = _SortScript._SortList;
		
		// initPos chooses whether initList gets true, which resets the list position, or false,
		// which keeps it.
		if(initPos) initList(true, false);
		else initList(false, false);
	}
	
	public void ChangeCardType(BaseCard.CardType type)
	{
		_type = type;
	}
	
	protected override bool selectValidation(UIButton btn){
		if(null == btn){
			return false;
		}
		
		BaseCard script = btn.gameObject.GetComponent<BaseCard>();
		if(null!=script){
			
			Monster monster = script._data as Monster;
			if(null!=monster){
				bool isCanSell = false;
				
				// isCanSell becomes true only for condition-select cards while the monster popup
				// exists and its sell button is hidden.
				if(script.getCardType() == BaseCard.CardType.Monster_Inventory_SelectItem_Condition){
					
					GameObject popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.Monster);;
					if( null != popup) {			
						PopupMonster popupMonster = popup.GetComponent<PopupMonster>();	
						if ( null != popupMonster ) {
							if(false == popupMonster._btnSell.gameObject.activeSelf){
								isCanSell = true;;
							}
						}
					}
				}
				
				// A locked monster is rejected only in those modes, showing string 52795 at the
				// centre for one second. Every other case allows the selection.
				if(monster._isLock){
					if(isCanSell || script.getCardType() == BaseCard.CardType.Monster_Enchant_SelectItem || script.getCardType() == BaseCard.CardType.Monster_HonorVestiture_Stuff_SelectItem ) {
						InstanceMsg.Instance.AddMsg(TableManager.String( 52795 ),InstanceMsg.Position.Center, 1.0f );
						return false;
					}
				}
			}
		}
		
		return true;
	}	
}
