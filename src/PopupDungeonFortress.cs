/*
 * Shows one owned dungeon in a popup with two tabs. The State tab covers up to three monster
 * slots, their power bars and the dungeon's crowd state. The Production tab covers the assigned
 * character and the resource and relic item cards. InitPopup must run first: it caches the dungeon
 * and its design rows, fills the header and visitor grid, builds the card objects and fills both
 * tabs before switching to the requested one. The instance badge methods light "New" markers, and
 * the static twins repeat the same checks for a dungeon index. Button clicks arrive through
 * Message and the two Select handlers, which open other popups.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDungeonFortress : PopupBase {
	///////////////////////////////////////////////////
	// 변수
	public enum Tab {
		State = 0
		, Production

		, Size
	}

	/// <summary>
	/// These three are filled by InitPopup and read by every update method, so none of them may run
	/// before it.
	/// </summary>
	private Dungeon _dungeon;
	private DesignDungeon _designDungeon;
	private DesignDungeonGrade _designDungeonGrade;
	/// <summary>
	/// When true, closing this popup reopens the dungeon management list.
	/// </summary>
	public bool _isOpenDungeonList;

	/// <summary>
	/// Updated by ChangeTab; any value other than State displays the Production form.
	/// </summary>
	public Tab _curTab = Tab.Size;
	private Transform _stateForm;
	private Transform _productionForm;
	/// <summary>
	/// One card per monster slot; index i matches _monSlot(i+1) and the "Monster(i+1)" objects.
	/// </summary>
	private List<MonsterCard> _monsterCard = new List<MonsterCard>();
	private CharacterCard _characterCard;

	/// <summary>
	/// The first time a label is formatted, its text is saved here as the template. Later updates
	/// format from this copy because the label text itself has been overwritten.
	/// </summary>
	private string _formatDemand = string.Empty;
	/// <summary>
	/// Entries 0 to 2 hold the monster bar templates and entry 3 holds the dungeon bar template.
	/// </summary>
	private string[] _formatBar = new string[4];
	/// <summary>
	/// These lists hold the item cards built by the last Production update, so the next update can
	/// destroy them before rebuilding.
	/// </summary>
	private List<GameObject> _resourceList = new List<GameObject>();
	private List<GameObject> _relicList = new List<GameObject>();

	private ItemCardDropToolTip _itemDropToolTip;
	private SkillCardToolTip _skillToolTip;

	///////////////////////////////////////////////////
	// 초기화
	public void InitPopup(long dungeonIdx, bool isOpenDungeonList = false, Tab tab = Tab.State) {
		// Every lookup below hangs off these cached objects, so they are assigned before any UI is
		// touched.
		_dungeon				= Global.Instance.GetInventory().GetDungeon(dungeonIdx);
		_designDungeon			= _dungeon.GetDesignDungeon();
		_designDungeonGrade		= _designDungeon.GetDesignDungeonGrade();
		_isOpenDungeonList		= isOpenDungeonList;

		UISprite sprite = null;
		UILabel label = null;

		sprite = this.transform.Find("DungeonIcon").GetComponent<UISprite>();
		_designDungeon.SetDungeonIcon(sprite);
		_designDungeon.AddFallenEvent(sprite.gameObject);
		label = this.transform.Find("Name").GetComponent<UILabel>();
		label.text = TableManager.String(_designDungeon._name);
		label = this.transform.Find("Grade").GetComponent<UILabel>();
		label.text = TableManager.String((_designDungeonGrade._name));
		sprite = this.transform.Find("Attribute").Find("Icon").GetComponent<UISprite>();
		sprite.spriteName = _designDungeon.GetAttributeSpriteName();

		// Uses only header objects, so it can run before the State and Production forms are found.
		UpdateDungeonInfo();

		_stateForm = transform.Find("State");
		_productionForm = transform.Find("Production");

		GameObject obj = null;
		GameObject card = null;

		// 생산 - 캐릭터
		if ( null == _characterCard ) {
			obj = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");

			Transform characterTransform = _productionForm.Find("Character");
			Transform cardTransform = characterTransform.Find("Card");
			
			card = NGUITools.AddChild(cardTransform.gameObject, obj);
			_characterCard = card.GetComponent<CharacterCard>();
			
			// A click on the card is routed to SelectCharacterCard.
			SceneDirector.BuildButtonMessage(card, this, "SelectCharacterCard");
		}

		// 상태 - 몬스터
		obj = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
		MonsterCard monsterCard = null;

		Transform monstertableTransform = _stateForm.Find("MonsterState");

		// Monster cards are likewise built only once, one under each "Monster(i+1)/Card" object.
		if ( 1 > _monsterCard.Count ) {
			for (int i = 0; i < 3; i++ ) {
				card = NGUITools.AddChild(monstertableTransform.Find("Monster" + (i + 1)).Find("Card").gameObject, obj);
				monsterCard = card.GetComponent<MonsterCard>();

				SceneDirector.BuildButtonMessage(card, this, "SelectMonsterCard");

				_monsterCard.Add(monsterCard);
			}
		}

		_itemDropToolTip	= gameObject.AddComponent<ItemCardDropToolTip>();
		// Adds this popup's panel depth plus 5 to the tooltip depth, so the tooltip draws above
		// this popup.
		_itemDropToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;
		_skillToolTip		= gameObject.AddComponent<SkillCardToolTip>();
		_skillToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

		// Both tabs are filled before switching, so hidden-tab markers such as NoCharacter and
		// WarningIcon are correct. ChangeTab then refreshes the chosen tab once more.
		UpdateTab(Tab.State);
		UpdateTab(Tab.Production);
		ChangeTab(tab);

		if( Tutorial.IsTutorialComplete(DesignTutorial.Group.Dungeon) == false )
		{
			Tutorial.SendTutorial(DesignTutorial.Group.Dungeon);
		}
		
		if( Tutorial.IsTutorialComplete(DesignTutorial.Group.DungeonManage) == false )
		{
			Tutorial.CheckTutorial(DesignTutorial.Group.DungeonManage, null);
		}

		// The dungeon extension tutorial is checked only once the player owns at least 6 dungeons.
		if( Tutorial.IsTutorialComplete(DesignTutorial.Group.ExtendDungeon) == false
		    && Global.Instance._GameData._inventory.GetDungeonCount() >= 6 )
		{
			Tutorial.CheckTutorial(DesignTutorial.Group.ExtendDungeon, null);
		}


		UpdateExtendAble();
		UpdateEvolutionAble();

		UpdateDungeonSkill();
	}

	/// <summary>
	/// Targets the next extension level, _extend + 1. If no table row exists for it, the marker is
	/// off. Otherwise every required item must be held in full: needing 3 of an item while holding
	/// 2 turns it off. An expedition turns it off regardless.
	/// </summary>
	void UpdateExtendAble()
	{
		bool extendAble = true;
		DesignDungeonExtend dungeonExtend = _designDungeon.GetDesignDungeonExtend(_dungeon._extend + 1);
		if( dungeonExtend != null )
		{
			foreach( KeyValuePair<int, int> item in dungeonExtend._needItemList )
			{
				if( item.Value > Global.Instance.GetInventory().GetItemCount(item.Key) )
				{
					extendAble = false;
					break;
				}
			}
		}
		else
		{
			extendAble = false;
		}

		if( Global.Instance._GameData._expeditionInfo._isExpedition )
		{
			extendAble = false;
		}
		
		if( extendAble )
		{
			base.transform.Find("LevelUp").Find("New").gameObject.SetActive(true);
		}
		else
		{
			base.transform.Find("LevelUp").Find("New").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Clears the buff grid, then hides the DungeonBuff section when the grid reports no children
	/// and lays the grid out otherwise.
	/// </summary>
	void UpdateDungeonSkill()
	{
		Transform skillPosition = base.transform.Find("State").Find("MonsterState").Find("DungeonBuff");
		UIGrid grid = skillPosition.Find("SkillCardPosition").Find("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(grid.transform);
		if( grid.transform.childCount < 1 )
		{
			skillPosition.gameObject.SetActive(false);
		}
		else
		{
			grid.Reposition();
		}
	}

	/// <summary>
	/// Same rules as the instance version, but for any dungeon index, and it returns the result
	/// instead of setting the marker.
	/// </summary>
	public static bool UpdateExtendAble(long idx)
	{
		Dungeon dungeon = Global.Instance._GameData._inventory.GetDungeon(idx);
		DesignDungeon designDungeon = dungeon.GetDesignDungeon();
		bool extendAble = true;
		DesignDungeonExtend dungeonExtend = designDungeon.GetDesignDungeonExtend(dungeon._extend + 1);
		if( dungeonExtend != null )
		{
			foreach( KeyValuePair<int, int> item in dungeonExtend._needItemList )
			{
				if( item.Value > Global.Instance.GetInventory().GetItemCount(item.Key) )
				{
					extendAble = false;
					break;
				}
			}
		}
		else
		{
			extendAble = false;
		}

		if( Global.Instance._GameData._expeditionInfo._isExpedition )
		{
			extendAble = false;
		}
		
		return extendAble;
	}

	/// <summary>
	/// Walks the dungeon's remodel targets and skips ids with no design row. A target qualifies
	/// when the honor tier reached with current points is at least _needHonor, the needed industry
	/// exists, is enabled and has level at least _needIndustryValue, and every remodel item is
	/// held. A failed honor or industry check leaves the outer loop at once. A failed item check
	/// only moves on to the next target. The first qualifying target ends the scan with true.
	/// </summary>
	void UpdateEvolutionAble()
	{
		bool evolutionAble = false;
		foreach( int dungeonIndex in _designDungeon._canRemodelingDungeonIdList )
		{
			DesignDungeon design = TableManager.Instance.GetDungeon(dungeonIndex);
			if( design == null )
				continue;

			evolutionAble = true;
			if( 0 < design._needHonor )
			{
				DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
				if( designHonor._index < design._needHonor )
				{
					evolutionAble = false;
					break;
				}
			}
			if( 0 < design._needIndustryType )
			{
				Industry info = Global.Instance.GetInventory().GetIndustry(design._needIndustryType);
				if ( null == info || !info._isEnable || design._needIndustryValue > info._level)
				{
					evolutionAble = false;
					break;
				}
			}

			foreach( KeyValuePair<int, int> item in design._needRemodelingItemList )
			{
				if( item.Value > Global.Instance.GetInventory().GetItemCount(item.Key) )
				{
					evolutionAble = false;
					break;
				}
			}

			if( evolutionAble )
				break;
		}

		// An active expedition overrides any qualifying target.
		if( Global.Instance._GameData._expeditionInfo._isExpedition )
		{
			evolutionAble = false;
		}
		
		base.transform.Find("Evolution").Find("New").gameObject.SetActive(evolutionAble);
	}
	/// <summary>
	/// Static twin of the instance check above, returning the flag for callers that have only a
	/// dungeon index.
	/// </summary>
	public static bool UpdateEvolutionAble(long idx)
	{
		Dungeon dungeon = Global.Instance._GameData._inventory.GetDungeon(idx);
		DesignDungeon designDungeon = dungeon.GetDesignDungeon();

		bool evolutionAble = false;
		foreach( int dungeonIndex in designDungeon._canRemodelingDungeonIdList )
		{
			DesignDungeon design = TableManager.Instance.GetDungeon(dungeonIndex);
			if( design == null )
				continue;
			
			evolutionAble = true;
			if( 0 < design._needHonor )
			{
				DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
				
				if( designHonor._index < design._needHonor )
				{
					evolutionAble = false;
					break;
				}
			}
			if( 0 < design._needIndustryType )
			{
				Industry info = Global.Instance.GetInventory().GetIndustry(design._needIndustryType);
				if ( null == info || !info._isEnable || design._needIndustryValue > info._level)
				{
					evolutionAble = false;
					break;
				}
			}
			
			foreach( KeyValuePair<int, int> item in design._needRemodelingItemList )
			{
				if( item.Value > Global.Instance.GetInventory().GetItemCount(item.Key) )
				{
					evolutionAble = false;
					break;
				}
			}
			
			if( evolutionAble )
				break;
		}
		
		if( Global.Instance._GameData._expeditionInfo._isExpedition )
		{
			evolutionAble = false;
		}

		return evolutionAble;
	}
	
	///////////////////////////////////////////////////
	// 처리
	void UpdateDungeonInfo() {
		GameObject levelUpObject = base.transform.Find("LevelUp").gameObject;
		GameObject evolutionObject = base.transform.Find("Evolution").gameObject;

		UILabel label = null;
		UISprite sprite = null;

		label = this.transform.Find("Level").GetComponent<UILabel>();
		if( _designDungeon._needExtendItemType > 0 )
		{
			label.text = string.Format("{0} / {1}", _dungeon._extend.ToString(), _designDungeonGrade._maxExtend);
			levelUpObject.SetActive(true);
		}
		else
		{
			levelUpObject.SetActive(false);
			label.text = TableManager.String(52093);
		}


		if( _designDungeon._canRemodelingDungeonIdList.Count > 0 )
		{
			evolutionObject.SetActive(true);
		}
		else
		{
			evolutionObject.SetActive(false);
		}

		// The visitor grid is cleared and rebuilt with one entry per adventurer pair: the key is
		// the adventurer id, which also names the object, and the value is the displayed count.
		UIGrid grid = this.transform.Find("VisitorInfo").Find("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(grid.transform);
		GameObject sourceObj = ResManager.GetObject("Prefab/Object/", "Prefab_FacilitySpecialVisitor");

		DesignAdventurer design = null;
		GameObject obj = null;
		UISpriteAnimation spriteAni = null;
		foreach(KeyValuePair<int, int> item in _designDungeon._adventurerList)
		{
			design = TableManager.Instance.GetAdventurer(item.Key);
			obj = NGUITools.AddChild(grid.gameObject, sourceObj);
			obj.name = item.Key.ToString();

			label = obj.transform.Find("Count").Find("Label").GetComponent<UILabel>();
			label.text = string.Format("{0}", item.Value);
			label = obj.transform.Find("Name").Find("Label").GetComponent<UILabel>();
			label.text = TableManager.String(design._name);
			
			sprite = obj.transform.Find("Icon").GetComponent<UISprite>();
			sprite.atlas = ResManager.GetAtlas(design._folder, design._atlas);
			spriteAni = sprite.gameObject.GetComponent<UISpriteAnimation>();
			spriteAni.namePrefix = design._image;
			// Restarts the animation so it plays frames under the new name prefix from the first
			// frame.
			spriteAni.ResetToBeginning();
		}
		
		grid.Reposition();
	}

	/// <summary>
	/// The On and Off halves of each tab button are toggled in opposite pairs, then the chosen
	/// tab's contents are refreshed.
	/// </summary>
	public void ChangeTab(Tab tab) {
		_curTab = tab;

		_stateForm.gameObject.SetActive(tab == Tab.State);
		transform.Find("TabState").Find("On").gameObject.SetActive(tab == Tab.State);
		transform.Find("TabState").Find("Off").gameObject.SetActive(tab != Tab.State);

		_productionForm.gameObject.SetActive(tab != Tab.State);
		transform.Find("TabProduction").Find("On").gameObject.SetActive(tab != Tab.State);
		transform.Find("TabProduction").Find("Off").gameObject.SetActive(tab == Tab.State);
		
		Log.Normal("ChageTab - " + _curTab.ToString());
		UpdateTab(_curTab);
	}

	void UpdateTab(Tab tab) {
		UISprite sprite = null;
		UILabel label = null;
		Transform trans = null;

		Log.Normal("UpdateTab - " + tab.ToString());


		if (Tab.State == tab) {
			// 상태정보
			trans = _stateForm.Find("State");
			Transform monsterTrans = _stateForm.Find("MonsterState");
			List<long> monsterList = new List<long>();

			// The list order fixes slot order. Slots whose id yields no monster data are skipped
			// in the loops below.
			monsterList.Add(_dungeon._monSlot1);
			monsterList.Add(_dungeon._monSlot2);
			monsterList.Add(_dungeon._monSlot3);

			int TotalValue = 0;
			int[] MonsterPower = new int[monsterList.Count];
			int maxPower = 0;

			Monster monsterInfo = null;
			DesignMonster monsterDesign = null;
			DesignMonsterConditionPenalty[] penaltyList = new DesignMonsterConditionPenalty[monsterList.Count];
			UIProgressBar bar = null;

			Transform parent = trans.Find("MonsterPosition");
			GameObject spineObject = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
			ObjectSpine spine = null;

			UILabel messagbox = trans.Find("StateDesc").GetComponent<UILabel>();
			// First pass: clears each MonsterPosition child and spawns an idle spine model for
			// each occupied slot, passing the state description label to the spine.
			for( int i=0; i<monsterList.Count; ++i )
			{
				Util.RemoveChild(parent.GetChild(i));
				monsterInfo = Global.Instance.GetInventory().GetMonsterData(monsterList[i]);

				if( monsterInfo == null )
					continue;

				monsterDesign = monsterInfo.getDesignData();
				spine = NGUITools.AddChild(parent.GetChild(i).gameObject, spineObject).GetComponent<ObjectSpine>();
				spine.Init(monsterDesign._spineFolder, monsterDesign._spineData, ObjectSpine.Animation.idle, messagbox);
				spine.gameObject.AddComponent<PopupDungeonMonsterSpine>();
			}

			// Second pass computes each monster's power. It starts from the base value, adds the
			// popular bonus when the monster is popular, then scales by the condition penalty in
			// ten-thousandths, and truncates after adding 0.005. For example, 1000 + 200 = 1200 at
			// penalty 8500 gives 1020.
			for ( int i=0; i<monsterList.Count; ++i) {
				MonsterPower[i] = 0;
				
				monsterInfo = Global.Instance.GetInventory().GetMonsterData(monsterList[i]);

				if( monsterInfo == null )
					continue;

				penaltyList[i] = monsterInfo.GetDesignMonsterConditionPenalty(_dungeon);
				monsterDesign = monsterInfo.getDesignData();
				MonsterPower[i] = monsterDesign._maxAdventurerValue;
				if( Global.Instance._GameData._inventory.isPopularMonster(monsterDesign._index) )
				{
					MonsterPower[i] += monsterDesign._maxAdventurerPopularValue;
				}
				MonsterPower[i] = (int)System.Math.Truncate( MonsterPower[i] * penaltyList[i]._penalty / 10000.0 + 0.005);
				TotalValue += MonsterPower[i];
				if( maxPower < MonsterPower[i] )
				{
					maxPower = MonsterPower[i];
				}
			}

			// The dungeon's style value counts toward the total and competes for the largest bar.
			int DungeonValue = _dungeon.GetStyle();
			TotalValue += DungeonValue;
			if( maxPower < DungeonValue )
			{
				maxPower = DungeonValue;
			}
			// Scaling the maximum by 1.3 makes the largest bar fill about 77%; a maximum of 1020
			// becomes 1326.
			maxPower = (int)(maxPower * 1.3);


			bar = trans.Find("Dungeon").GetComponent<UIProgressBar>();
			bar.value = DungeonValue / (float)maxPower;
			label = bar.transform.Find("Label").GetComponent<UILabel>();
			if( string.IsNullOrEmpty(_formatBar[3]) )
			{
				_formatBar[3] = label.text ;
			}
			label.text = string.Format(_formatBar[3], DungeonValue.ToString());

			int monsterCount = 0;
			for (int i = 0; i < monsterList.Count; ++i) {
				monsterInfo = Global.Instance.GetInventory().GetMonsterData(monsterList[i]);

				bar = trans.Find("Monster" + (i + 1)).GetComponent<UIProgressBar>();

				// Called for empty slots too, with null monster data.
				_monsterCard[i].setCard(monsterInfo, BaseCard.CardType.Monster_Dungeon);

				// An occupied slot shows its bar, name, power and condition art from the penalty
				// row; an empty slot hides all of them.
				if ( null != monsterInfo) {
					monsterCount++;
					monsterDesign = monsterInfo.getDesignData();
					bar.gameObject.SetActive(true);
					bar.value = MonsterPower[i] / (float)maxPower;
					label = bar.transform.Find("Name").GetComponent<UILabel>();
					label.text = TableManager.String(monsterDesign._name);
					label = bar.transform.Find("Label").GetComponent<UILabel>();
					if( string.IsNullOrEmpty(_formatBar[i]) )
					{
						_formatBar[i] = label.text ;
					}
					label.text = string.Format(_formatBar[i], MonsterPower[i].ToString());

				
					sprite = monsterTrans.Find("Monster" + (i + 1)).Find("ConditionIcon").GetComponent<UISprite>();
					sprite.enabled = true;
					sprite.atlas = ResManager.GetAtlas(penaltyList[i]._folder, penaltyList[i]._atlas);
					sprite.spriteName = penaltyList[i]._image;

					label = monsterTrans.Find("Monster" + (i + 1)).Find("Condition").GetComponent<UILabel>();
					label.text = TableManager.String(penaltyList[i]._name);

					sprite = monsterTrans.Find("Monster" + (i + 1)).Find("Background").GetComponent<UISprite>();
					sprite.enabled = true;
					sprite.spriteName = penaltyList[i].getCard();

					sprite = monsterTrans.Find("Monster" + (i + 1)).Find("Background").Find("Tap").GetComponent<UISprite>();
					sprite.enabled = true;
					sprite.spriteName = penaltyList[i]._tabImage;

				} else {
					bar.gameObject.SetActive(false);

					sprite = monsterTrans.Find("Monster" + (i + 1)).Find("ConditionIcon").GetComponent<UISprite>();
					sprite.enabled = false;

					label = monsterTrans.Find("Monster" + (i + 1)).Find("Condition").GetComponent<UILabel>();
					label.text = string.Empty;

					sprite = monsterTrans.Find("Monster" + (i + 1)).Find("Background").GetComponent<UISprite>();
					sprite.enabled = false;

					sprite = monsterTrans.Find("Monster" + (i + 1)).Find("Background").Find("Tap").GetComponent<UISprite>();
					sprite.enabled = false;
				}
			}

			// The fill percent is total power over dungeon size, truncated after adding 0.005. A
			// total of 1500 with size 2000 gives 75, which picks the state row.
			int dungeonSize = _dungeon.GetSize();
			int percent = (int)System.Math.Truncate(TotalValue / (double)dungeonSize * 100.0f + 0.005);
			DesignDungeonState state = TableManager.Instance.GetDungeonState(percent);

			label = trans.Find("State").GetComponent<UILabel>();
			label.text = TableManager.String(state._name);
			Transform stateimageTrans = trans.Find("StateImg");
			// All state images are turned off first so that exactly one is shown. With no
			// monsters, states 2 and 3 use their "_1" variant.
			Util.ActiveChild(stateimageTrans, false);
			if (0 >= monsterCount && (state._index == 2 || state._index == 3) ) {
				stateimageTrans.Find("State" + state._index + "_1").gameObject.SetActive(true);
			} else {
				stateimageTrans.Find("State" + state._index).gameObject.SetActive(true);
			}

			label = trans.Find("StateDesc").GetComponent<UILabel>();
			label.text = TableManager.String(state._desctiption);

			label = trans.Find("Demand").GetComponent<UILabel>();
			if( string.IsNullOrEmpty(_formatDemand) )
			{
				_formatDemand = label.text;
			}
			// The demand label is formatted with total power and dungeon size.
			label.text = string.Format(_formatDemand, TotalValue, dungeonSize);
		} else if (Tab.Production == tab) {
			trans = _productionForm.Find("Character");
			// Only character slot 1 is read. The NoCharacter marker on the inactive tab button
			// shows when that slot is empty.
			Character characterInfo = Global.Instance.GetInventory().GetCharacterData(_dungeon._charSlot1);
			base.transform.Find("TabProduction").Find("Off").Find("NoCharacter").gameObject.SetActive(characterInfo == null);
			_characterCard.setCard(characterInfo, BaseCard.CardType.Character_Dungeon_Selected);

			label = trans.Find("Stat1").GetComponent<UILabel>();
			label.text = (null == characterInfo) ? string.Empty : characterInfo.getProduce().ToString();
			label = trans.Find("Stat2").GetComponent<UILabel>();
			label.text = (null == characterInfo) ? string.Empty : characterInfo.getExcavate().ToString();
			label = trans.Find("Stat3").GetComponent<UILabel>();
			label.text = (null == characterInfo) ? string.Empty : characterInfo.getTransport().ToString();

			trans = _productionForm.Find("Resource");
			DesignResourceType resourceType = TableManager.Instance.GetResourceType(_designDungeon._resourceType);
			label = trans.Find("Type").Find("Label").GetComponent<UILabel>();
			label.text = TableManager.String(resourceType._name);
			label = trans.Find("Desc").GetComponent<UILabel>();
			label.text = TableManager.String(resourceType._description);

			trans = trans.Find("Grid");

			int dungeonlevel = _dungeon.GetResource();
			int dungeonMaxLevel = _dungeon.GetMaxResource();
			// With no character this is -1, so any card whose stat is above -1 counts as beyond
			// the character's ability. Resource cards compare against produce; relic cards below
			// compare against excavate.
			int characterProduce = (null == characterInfo) ? -1 : characterInfo.getProduce();

			// The previous cards are destroyed immediately so the Slot objects hold only the new
			// ones.
			foreach(GameObject obj in _resourceList) {
				DestroyImmediate(obj);
			}
			_resourceList.Clear();
			GameObject card = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
			Transform cardPos = null;
			for (int i = 0; i < resourceType._resourceList.Count; ++i) {
				cardPos = trans.Find("Slot" + (i + 1));
				GameObject cardObj = NGUITools.AddChild(cardPos.gameObject, card);
				_resourceList.Add(cardObj);
				ItemCard itemCard = cardObj.GetComponent<ItemCard>();
				cardObj.name = "CardObj";

				Item item = new Item();
				item._designId = resourceType._resourceList[i]._itemId;
				item._count = resourceType._resourceList[i]._itemCount;
				item._isCondition = true;

				// A card whose stat is above the dungeon's max level is shown empty. Otherwise it
				// is shown, with the drop tooltip only outside an expedition.
				if( resourceType._resourceList[i]._stat <= dungeonMaxLevel )
				{
					if( Global.Instance._GameData._expeditionInfo._isExpedition )
						itemCard.setCard(item, BaseCard.CardType.Item_Dungeon);
					else
						itemCard.setCard(item, BaseCard.CardType.Item_Dungeon, false, _itemDropToolTip);

					// A card is marked prohibited when its stat is above the current dungeon level
					// or the character's produce. The level-up mark takes precedence; otherwise
					// the character mark gets the needed stat. The first argument is true here and
					// false in the relic loop.
					if( resourceType._resourceList[i]._stat > dungeonlevel || resourceType._resourceList[i]._stat > characterProduce )
					{
						itemCard.setProhibition(true);

						if( resourceType._resourceList[i]._stat > dungeonlevel )
						{
							itemCard.setDungeonLevelUp(true);
						}
						else
						{
							itemCard.setDungeonLevelUp(false);

							if( resourceType._resourceList[i]._stat > characterProduce )
							{
								itemCard.setCharacterProduce(true, resourceType._resourceList[i]._stat);
							}
							else
							{
								itemCard.setCharacterProduce(true, -1);
							}
						}
					}
				}
				else
				{
					itemCard.setCard(null, BaseCard.CardType.Item_Dungeon, false);
				}
			}

			// The relic grid follows the same rules as the resource grid, using relic levels and
			// the character's excavate value.
			trans = _productionForm.Find("Relic");
			DesignRelicType relicType = TableManager.Instance.GetRelicType(_designDungeon._relicType);
			label = trans.Find("Type").Find("Label").GetComponent<UILabel>();
			label.text = TableManager.String(relicType._name);
			label = trans.Find("Desc").GetComponent<UILabel>();
			label.text = TableManager.String(relicType._description);

			trans = trans.Find("Grid");
			dungeonlevel = _dungeon.GetRelic();
			dungeonMaxLevel = _dungeon.GetMaxRelic();
			characterProduce = (null == characterInfo) ? -1 : characterInfo.getExcavate();

			foreach(GameObject obj in _relicList) {
				DestroyImmediate(obj);
			}
			_relicList.Clear();

			for (int i = 0; i < relicType._relicList.Count; ++i) {
				cardPos = trans.Find("Slot" + (i + 1));
				GameObject cardObj = NGUITools.AddChild(cardPos.gameObject, card);
				_relicList.Add(cardObj);
				ItemCard itemCard = cardObj.GetComponent<ItemCard>();
				cardObj.name = "CardObj";

				Item item = new Item();
				item._designId = relicType._relicList[i]._itemId;
				item._count = relicType._relicList[i]._itemCount;
				item._isCondition = true;

				if( relicType._relicList[i]._stat <= dungeonMaxLevel )
				{
					if( Global.Instance._GameData._expeditionInfo._isExpedition )
						itemCard.setCard(item, BaseCard.CardType.Item_Dungeon);
					else
						itemCard.setCard(item, BaseCard.CardType.Item_Dungeon, false, _itemDropToolTip);

					if( relicType._relicList[i]._stat > dungeonlevel || relicType._relicList[i]._stat > characterProduce )
					{
						itemCard.setProhibition(true);

						if( relicType._relicList[i]._stat > dungeonlevel )
						{
							itemCard.setDungeonLevelUp(true);
						}
						else
						{
							itemCard.setDungeonLevelUp(false);
							if( relicType._relicList[i]._stat > characterProduce )
							{
								itemCard.setCharacterProduce(false, relicType._relicList[i]._stat);
							}
							else
							{
								itemCard.setCharacterProduce(false, -1);
							}
						}
					}
				}
				else
				{
					itemCard.setCard(null, BaseCard.CardType.Item_Dungeon, false);
				}
			}

			// 자원 보유량
			trans = _productionForm.Find("LimitGuage");
			// The reserves gauge appears only for designs with reserves. Remaining over limit
			// drives the slider, and the label shows the truncated percent: 30 / 120 gives 25.
			// WarningIcon follows EmptyReserves.
			if ( 0 < _designDungeon._reserves) {
				trans.gameObject.SetActive(true);

				float percent = _dungeon._reservesRemain / (float)_dungeon._reservesLimit;

				label = trans.Find("LimitLabel").GetComponent<UILabel>();
				label.text = string.Format(TableManager.String(52094), (int)(percent * 100));
				label = trans.Find("Label").GetComponent<UILabel>();
				label.text = string.Format("{0} / {1}", _dungeon._reservesRemain, _dungeon._reservesLimit);

				UISlider slider = trans.Find("Guage").GetComponent<UISlider>();
				slider.value = percent;
				base.transform.Find("TabProduction").Find("WarningIcon").gameObject.SetActive(_dungeon.EmptyReserves());
			} else{
				trans.gameObject.SetActive(false);
				base.transform.Find("TabProduction").Find("WarningIcon").gameObject.SetActive(false);
			}
		}
	}

	///////////////////////////////////////////////////
	// 메세지 처리 함수
	void SelectCharacterCard( UIButton btn ) {
		// During an expedition, dungeon edits are refused with a top message instead of opening
		// the selection popup.
		if( Global.Instance._GameData._expeditionInfo._isExpedition )
		{
			InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top);
			return;
		}
		
		PopupDungeonCharacter popup = PopupManager.Instance.Show<PopupDungeonCharacter>(PopupManager.PopupType.DungeonCharacter);
		popup.InitPopup(_dungeon, false);
	}

	void SelectMonsterCard( UIButton btn ) {
		if( Global.Instance._GameData._expeditionInfo._isExpedition )
		{
			InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top);
			return;
		}
		
		PopupDungeonMonster popup = PopupManager.Instance.Show<PopupDungeonMonster>(PopupManager.PopupType.DungeonMonster);
		popup.InitPopup(_dungeon, false);
	}

	/// <summary>
	/// Dispatches on the button's name. The tab buttons are matched by their parent's name instead,
	/// because their clickable children sit under TabState and TabProduction. LevelUp, Evolution
	/// and Delete are blocked during an expedition; Close and InfoBtn are not.
	/// </summary>
	public override void Message(UIButton btn) {
		if (btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(this.gameObject);
			// The management list is reopened after this popup closes, only when this popup was
			// opened from it.
			if (_isOpenDungeonList) {
				PopupDungeonManage popup = PopupManager.Instance.Show<PopupDungeonManage>(PopupManager.PopupType.DungeonManage);
				popup.InitPopup();
			}
		} else if (btn.transform.parent.gameObject.name.Equals("TabState")) {
			ChangeTab(Tab.State);
		} else if (btn.transform.parent.gameObject.name.Equals("TabProduction")) {
			ChangeTab(Tab.Production);
		} else if (btn.gameObject.name.Equals("LevelUp")) {
			if( Global.Instance._GameData._expeditionInfo._isExpedition )
			{
				InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top);
				return;
			}

			PopupDungeonLevelUp popup = PopupManager.Instance.Show<PopupDungeonLevelUp>(PopupManager.PopupType.DungeonLevelUp);
			popup.InitPopup(_dungeon._idx);
		} else if (btn.gameObject.name.Equals("Evolution")) {
			if( Global.Instance._GameData._expeditionInfo._isExpedition )
			{
				InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top);
				return;
			}

			PopupDungeonRemodel popup = PopupManager.Instance.Show<PopupDungeonRemodel>(PopupManager.PopupType.DungeonRemodel);
			popup.InitPopup(_dungeon._idx);
		} else if (btn.gameObject.name.Equals("Delete")) {
			if( Global.Instance._GameData._expeditionInfo._isExpedition )
			{
				InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top);
				return;
			}

			PopupDungeonDelete popup = PopupManager.Instance.Show<PopupDungeonDelete>(PopupManager.PopupType.DungeonDelete);
			popup.InitPopup(_dungeon._idx);
		} else if (btn.gameObject.name.Equals("InfoBtn")) {
			PopupDungeonVisitorInfo popup = PopupManager.Instance.Show<PopupDungeonVisitorInfo>(PopupManager.PopupType.DungeonVisitorInfo);
			popup.InitPopup(_dungeon._idx);
		}
	}
}
