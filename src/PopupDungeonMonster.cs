/*
 * Lets the player choose up to three monsters for one dungeon, and shows how that line-up scores
 * and what the town's facilities earn. InitPopup loads the dungeon's current slots into
 * _selectList, builds three card views and a bottom object list whose selection callback is
 * SelectCard, and keeps a snapshot of the opening slots in _prevMonIdx. SelectCard and
 * UnSelectCard edit _selectList, copy it straight into the dungeon's slot fields, then call
 * UpdateState and UpdateIncome to redraw. Message either restores the snapshot and closes, or
 * sends a deploy request carrying the new line-up.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupDungeonMonster : PopupBase
{
    /// <summary>
    /// Current pick per slot; index i matches the card, bar and arrows numbered i+1. Null marks an
    /// empty slot, and slots are not compacted when one is cleared.
    /// </summary>
    BaseObject[] _selectList = new BaseObject[3];

    /// <summary>
    /// Card views built in InitPopup; each card object is named by its slot index so UnSelectCard
    /// can read the slot back from the button name.
    /// </summary>
    MonsterCard[] _monsterCard = new MonsterCard[3];
    
	/// <summary>
	/// Template read from the income label on first use and then reused, so later calls format the
	/// original text rather than an already filled-in value.
	/// </summary>
	string			_incomeFormat = string.Empty;
	
	public Dungeon	_dungeon;
	
	/// <summary>
	/// Slot indices the dungeon held when the popup opened; Close and Setting write them back, and
	/// Detail compares against them.
	/// </summary>
	long[]			_prevMonIdx = new long[3];
	
	private Transform					_stateForm;
	private Transform					_monsterForm;
	private Transform					_arrowForm;
	
	private ObjectListBottom			_objectList;
	
	private MonsterCardToolTip 			_monsterToolTip;

    /// <summary>
    /// When true, a Setting request leaves the popup open instead of closing it.
    /// </summary>
    public bool _isOpenDungeonList = false;

    UILabel _incomeLabel;
    UILabel _visitorLabel;

    /// <summary>
    /// Set at the end of InitPopup; until then UpdateIncome does nothing, because its labels have
    /// not been found yet.
    /// </summary>
    private bool isInit = false;
        
	/// <summary>
	/// Must run before the other methods: it finds every UI child by name, creates the card and
	/// list objects, and fills the fields that the update methods read.
	/// </summary>
	public void InitPopup(Dungeon dungeon, bool isOpenDungeonList = false)
	{
		_dungeon = dungeon;
        _isOpenDungeonList = isOpenDungeonList;

        {
            // The slot order read here fixes which card, bar and arrow pair each monster uses for
            // the rest of the popup's life.
            BaseObject obj = Global.Instance.GetInventory().GetMonsterData(_dungeon._monSlot1);
            _selectList[0] = obj;
            obj = Global.Instance.GetInventory().GetMonsterData(_dungeon._monSlot2);
            _selectList[1] = obj;
            obj = Global.Instance.GetInventory().GetMonsterData(_dungeon._monSlot3);
            _selectList[2] = obj;
        }

        DesignDungeon designDungeon = _dungeon.GetDesignDungeon();
        UISprite icon = transform.Find("DungeonIcon").GetComponent<UISprite>();
        designDungeon.SetDungeonIcon(icon);
        designDungeon.AddFallenEvent(icon.gameObject);

        UILabel label = transform.Find("DungeonName").GetComponent<UILabel>();

        DesignWorld world = TableManager.Instance.GetWorld(_dungeon._worldId);

        DesignWorldType worldType = TableManager.Instance.GetWorldType(world._type);
        // The title reads "world type : dungeon name", and both parts come from the string table.
        label.text = string.Format("{0} : {1}", TableManager.String(worldType._name), TableManager.String(designDungeon._name));

        icon = transform.Find("Attribute").GetComponent<UISprite>();
        icon.spriteName = designDungeon.GetAttributeSpriteName();

		{
			_stateForm = transform.Find("State");
			_monsterForm = transform.Find("MonsterState");
			_arrowForm = transform.Find("Arrow");
			
			GameObject resObj = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
			GameObject newObj = null;
			MonsterCard card = null;
			for (int i = 0; i < 3; i++)
			{
				// Each card goes under Monster1..Monster3/Card, and its button sends UnSelectCard,
				// so tapping a placed card removes that monster.
				newObj = NGUITools.AddChild(_monsterForm.Find("Monster" + (i + 1)).Find("Card").gameObject, resObj);
                // UnSelectCard parses this name back into the slot index.
                newObj.name = i.ToString();
                card = newObj.GetComponent<MonsterCard>();
				SceneDirector.BuildButtonMessage(newObj, this, "UnSelectCard");
				
				_monsterCard[i] = card;
			}
		}

        _monsterToolTip = gameObject.AddComponent<MonsterCardToolTip>();

		{
            GameObject newObj = NGUITools.AddChild(transform.Find("ObjectList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
            _objectList = newObj.GetComponent<ObjectListBottom>();
            _objectList._toolTipScript = _monsterToolTip;
            // SelectCard is passed as the list's selection callback, and the list is tied to this
            // dungeon's _idx.
            _objectList.init(BaseCard.CardType.Monster_Dungeon_SelectItem, 3, new ObjectListBottom.selectDelegate(SelectCard), Inventory.CharacterListSort.None, true, _dungeon._idx);

			// Marks the monsters already placed so the list shows them as chosen on opening.
			foreach (var script in _selectList)
			{
                if ( script == null )
                    continue;
				_objectList.Select(script._idx);
			}
		}
        // Puts the list one panel depth above this popup.
        _objectList.ChangeDepth(transform.GetComponent<UIPanel>().depth + 1);
		
		Transform incomeForm = transform.Find("Income");
		
		_incomeLabel = incomeForm.Find("Income").Find("label").GetComponent<UILabel>();
		if (string.IsNullOrEmpty(_incomeFormat))
			_incomeFormat = _incomeLabel.text;
        _visitorLabel = incomeForm.Find("Visitor").Find("Label").GetComponent<UILabel>();

        // Snapshot of the opening line-up, taken from the dungeon's slot fields.
        _prevMonIdx[0] = _dungeon._monSlot1;
        _prevMonIdx[1] = _dungeon._monSlot2;
        _prevMonIdx[2] = _dungeon._monSlot3;

        // isInit must be true before UpdateIncome runs, or that method returns early.
        isInit = true;
        UpdateState();
		UpdateIncome();
	}
	
	public void UpdateIncome()
	{
        if ( isInit == false )
            return;

		// 페널티 적용
		// 페널티 적용에 버프 적용
        PopupTownStatInfo.Calculation();

		double sumIncome = 0;
        List<DesignSkillFunction> data = new List<DesignSkillFunction>();

        foreach (KeyValuePair<int, FacilityReportTownPramOutPutData> itor in PopupTownStatInfo._town._facility)
		{
			double income = (double)itor.Value._profit / int.Parse( TableManager.Instance.GetGameConfig("REPORT_GOLDBALANCE") );
            // addincome starts as income, but the facility-buff call below replaces it rather than
            // adding to it. The guild bonus and every skill bonus are then added on top, each
            // worked out from the unbuffed income.
            double addincome = income;
			
			// 시설 버프
			addincome = Global.Instance.GetInventory().CalcIndustryValue((int)income, DesignIndustry.FunctionType.TownFacility, itor.Value._index);

            // 길드
            addincome += UnionManager.CalcUnionBonusValue((int)income, DesignUnionLevel.FunctionType.Facility_Gold, itor.Value._index);

            // 캐릭터 스킬
            foreach( BaseObject tempCharacter in PopupTownStatInfo._town._character )
            {
                // Base skills scale by the character's getTransport value, divided by 100 for the
                // plain profit skill and by 20 for the conditioned one; item skills add their full
                // bonus. For income 200, skill value 1.1 and transport 50: the base skill gives
                // 200 × 0.1 × 50 / 100 = 10, the conditioned base skill gives 50, and an item
                // skill gives 20.
                Character character = tempCharacter as Character;

                // 기본 스킬
                data = Character.GetSkillExceptItem(character, DesignSkill.eSkill.deploy_facility_profit, 0);
                foreach( DesignSkillFunction tempSkill in data )
                    addincome += income * (tempSkill.getValue() - 1.0d) * character.getTransport() / 100.0d;

                // 아이템 보너스
                data = Character.GetSkillByItem(character, DesignSkill.eSkill.deploy_facility_profit, 0);
                foreach( DesignSkillFunction tempSkill in data )
                    addincome += income * (tempSkill.getValue() - 1.0d);

                // 기본 스킬
                data = Character.GetSkillExceptItem(character, DesignSkill.eSkill.deploy_facility_profit_condition, itor.Value._index);
                // The conditioned skills are looked up with this facility's _index instead of 0.
                foreach( DesignSkillFunction tempSkill in data )
                    addincome += income * (tempSkill.getValue() - 1.0d) * character.getTransport() / 20.0d;

                // 아이템 보너스
                data = Character.GetSkillByItem(character, DesignSkill.eSkill.deploy_facility_profit_condition, itor.Value._index);
                foreach( DesignSkillFunction tempSkill in data )
                    addincome += income * (tempSkill.getValue() - 1.0d);
            }

            // Each facility's total is truncated before summing, so fractions never carry across
            // facilities: 10.7 and 20.6 add up to 30, not 31.
            sumIncome += (int)Math.Truncate(addincome);
		}
       
        _incomeLabel.text = string.Format(_incomeFormat, (int)Math.Truncate(sumIncome));

        int visitor = 0;
        // The visitor count is the sum of every adventurer's _demand in the town data.
        foreach (KeyValuePair<int, PopupTownStatInfo.Adventurer> itor in PopupTownStatInfo._town._adventurer)
        {
            visitor += itor.Value._demand;
        }
        _visitorLabel.text = string.Format(TableManager.String(52652), visitor);
	}

    /// <summary>
    /// Templates cached from their labels on first use: _formatBar[0..2] for the monster bars and
    /// _formatBar[3] for the dungeon bar.
    /// </summary>
    string _formatDemand = string.Empty;
    string[] _formatBar = new string[4];
	/// <summary>
	/// Redraws the whole line-up display from _selectList: style bars, condition icons, attribute
	/// sayings, relation arrows and the overall demand state. Every element is set whether its slot
	/// is filled or empty, so the method can be called again after any change.
	/// </summary>
	public void UpdateState()
	{
		UISprite sprite = null;
		UILabel label = null;

		// 덱 스타일의 총 합
		int sumValue = 0;
		int[] monStyleList = new int[3];
		// 몬스터 첫번째 수치
		int maxMonsterValue = 0;
		
		Monster monster = null;
		Monster transfMonster = null;
		DesignMonster designMonster = null;

		DesignMonsterConditionPenalty[]		conditionData = new DesignMonsterConditionPenalty[3];
        
		byte[] attributeState = new byte[3];	// 0이면 기본, 1이면 속성에 잘맞음, 2이면 역속성.

		UIProgressBar progBar = null;

        // Deck of slot indices, with 0 for an empty or non-positive index. It is passed to every
        // condition-penalty lookup, so each monster's penalty can depend on the others.
        List<long> deck = new List<long>();
        deck.Add(_selectList[0] != null && 0 < _selectList[0]._idx ? _selectList[0]._idx : 0);
        deck.Add(_selectList[1] != null && 0 < _selectList[1]._idx ? _selectList[1]._idx : 0);
        deck.Add(_selectList[2] != null && 0 < _selectList[2]._idx ? _selectList[2]._idx : 0);

        for ( int i = 0; i < 3; ++i )
		{
			monStyleList[i] = 0;
			attributeState[i] = 0;
			if (_selectList[i] == null)
				continue;

			monster = _selectList[i] as Monster;
			conditionData[i] = monster.GetDesignMonsterConditionPenalty(_dungeon, deck);
			
			designMonster = monster.getDesignData();
			
			monStyleList[i] = designMonster._maxAdventurerValue;
			
			// 던전10 몬스터 추가 후 인기, 비인기 체크
			if (Global.Instance._GameData._inventory.isPopularMonster(designMonster._index))
				monStyleList[i] += designMonster._maxAdventurerPopularValue;

            // The style is scaled by the penalty in ten-thousandths and truncated after adding
            // 0.005: 120 × 8500 / 10000 = 102.0 gives 102.
            monStyleList[i] = (int)Math.Truncate(monStyleList[i] * conditionData[i]._penalty / 10000d + 0.005);
            
			sumValue += monStyleList[i];
			
			if (maxMonsterValue < monStyleList[i])
				maxMonsterValue = monStyleList[i];
			
			
			// State 1 means the monster shares the dungeon's attribute, and state 2 means it
			// equals that attribute's _winAttribute. The second test runs last, so state 2 wins if
			// both hold.
			if (_dungeon.GetDesignDungeon()._attribute == designMonster._attribute)
				attributeState[i] = 1;
			DesignAttribute tempAttr = TableManager.Instance.GetAttribute(_dungeon.GetDesignDungeon()._attribute);
			
			if (tempAttr._winAttribute == designMonster._attribute)
				attributeState[i] = 2;
		}
		
		// 덱 스타일의 총 합
		int dungeonStyle = _dungeon.GetStyle();
		// The dungeon's own style counts toward the total demand as well as toward the bar scale.
		sumValue += dungeonStyle;
		
		// 던전 스타일 값
		if (maxMonsterValue < dungeonStyle)
		
			maxMonsterValue = dungeonStyle;
		
		// 몬스터, 던전 보여주는 값..
		maxMonsterValue = (int)(maxMonsterValue * 1.3);
		
		// The scale is the largest of the monster and dungeon styles times 1.3, so the longest bar
		// fills about 77%: a top value of 100 gives a scale of 130 and a bar value of 100 / 130.
		progBar = _stateForm.Find("Dungeon").GetComponent<UIProgressBar>();
		progBar.value = dungeonStyle / (float)maxMonsterValue;
		label = progBar.transform.Find("Label").GetComponent<UILabel>();
        if ( string.IsNullOrEmpty(_formatBar[3]) )
            _formatBar[3] = label.text;
        label.text = string.Format(_formatBar[3], dungeonStyle.ToString());
		
		DesignMonster transfDesignMon = null;
		
		int parent = 0;
		int transf = 0;
		
		for (int i = 0; i < 3; ++i)
		{
			monster = _selectList[i] as Monster;
			
			// Pairs each slot with the next one, wrapping 2 back to 0. This draws the pairs (1,2),
			// (2,3) and (3,1) once each, with an arrow in both directions; for i = 2 the arrows
			// are "3to1" and "1to3".
			parent = i;
			if (parent == 0)
				transf = 1;
			else if (parent == 1)
				transf = 2;
			else
				transf = 0;
			
			transfMonster = _selectList[transf] as Monster;

			progBar = _stateForm.Find("Monster" + (i+1)).GetComponent<UIProgressBar>();
			if (monster == null)
			{
				// transfDesignMon is never assigned in this method, so an empty slot's card is set
				// from a null value.
				_monsterCard[i].setCard(transfDesignMon, BaseCard.CardType.Monster_Dungeon_Selected, false, null);
			}
			else
			{
				_monsterCard[i].setCard(monster, BaseCard.CardType.Monster_Dungeon_Selected, false, null);
			}
			
			
			if (monster != null)
			{
				designMonster = monster.getDesignData();
				
				progBar.gameObject.SetActive(true);
				
                progBar.value = monStyleList[i] / (float)maxMonsterValue;
				
				label = progBar.transform.Find("Name").GetComponent<UILabel>();
				label.text = TableManager.String(designMonster._name);
				label = progBar.transform.Find("Label").GetComponent<UILabel>();
                if ( string.IsNullOrEmpty(_formatBar[i]) )
                    _formatBar[i] = label.text;
                label.text = string.Format(_formatBar[i], monStyleList[i].ToString());

				sprite = _monsterForm.Find("Monster" + (i+1)).Find("ConditionIcon").GetComponent<UISprite>();
				sprite.enabled = true;
				sprite.spriteName = conditionData[i]._image;

				label = _monsterForm.Find("Monster" + (i+1)).Find("Condition").GetComponent<UILabel>();
				label.text = conditionData[i]._index.ToString();

				sprite = _monsterForm.Find("Monster" + (i+1)).Find("Card").GetComponent<UISprite>();
				sprite.enabled = true;
				sprite.spriteName = conditionData[i].getCard();
				
				if (attributeState[i] == 1)
				{
					_monsterForm.Find("Monster" + (i+1)).Find("Saying").Find("Good").gameObject.SetActive(true);
					_monsterForm.Find("Monster" + (i+1)).Find("Saying").Find("Bad").gameObject.SetActive(false);
				}
				else if (attributeState[i] == 2)
				{
					_monsterForm.Find("Monster" + (i+1)).Find("Saying").Find("Good").gameObject.SetActive(false);
					_monsterForm.Find("Monster" + (i+1)).Find("Saying").Find("Bad").gameObject.SetActive(true);
				}
				else
				{
					_monsterForm.Find("Monster" + (i+1)).Find("Saying").Find("Good").gameObject.SetActive(false);
					_monsterForm.Find("Monster" + (i+1)).Find("Saying").Find("Bad").gameObject.SetActive(false);
				}
				
			}
			else
			{
				progBar.gameObject.SetActive(false);
				
				sprite = _monsterForm.Find("Monster" + (i+1)).Find("ConditionIcon").GetComponent<UISprite>();
				sprite.enabled = false;
				
				label = _monsterForm.Find("Monster" + (i+1)).Find("Condition").GetComponent<UILabel>();
				label.text = string.Empty;
				
				sprite = _monsterForm.Find("Monster" + (i+1)).Find("Card").GetComponent<UISprite>();
				sprite.enabled = false;

                _monsterForm.Find("Monster" + (i + 1)).Find("Saying").Find("Good").gameObject.SetActive(false);
                _monsterForm.Find("Monster" + (i + 1)).Find("Saying").Find("Bad").gameObject.SetActive(false);
			}
			
			// Arrows show only when both monsters of the pair are placed. Each direction's sprite
			// comes from that monster's relation to the other's _designId.
			if (monster != null && transfMonster != null)
			{
				sprite = _arrowForm.Find(string.Format("{0}to{1}", parent + 1, transf + 1)).GetComponent<UISprite>();
				sprite.enabled = true;
				sprite.spriteName = monster.CheckMonsterRelationConditionToArrow(transfMonster._designId);

				sprite = _arrowForm.Find(string.Format("{0}to{1}", transf + 1, parent + 1)).GetComponent<UISprite>();
				sprite.enabled = true;
				sprite.spriteName = transfMonster.CheckMonsterRelationConditionToArrow(monster._designId);
			}
			else
			{
				sprite = _arrowForm.Find(string.Format("{0}to{1}", parent + 1, transf + 1)).GetComponent<UISprite>();
				sprite.enabled = false;

				sprite = _arrowForm.Find(string.Format("{0}to{1}", transf + 1, parent + 1)).GetComponent<UISprite>();
				sprite.enabled = false;
			}
		}
		
		int maxDemand = _dungeon.GetSize();
		// The demand percent is the total style divided by the dungeon size, times 100, truncated
		// after adding 0.005: a total of 150 and a size of 200 give 75.
		int persentDemand = (int)Math.Truncate((double)sumValue / maxDemand * 100 + 0.005);

		DesignDungeonState tableDungeon = TableManager.Instance.GetDungeonState(persentDemand);

		label = _stateForm.Find("State").GetComponent<UILabel>();
		label.text = TableManager.String(tableDungeon._name);
		
		label = _stateForm.Find("Demand").GetComponent<UILabel>();
        if ( string.IsNullOrEmpty(_formatDemand) )
            _formatDemand = label.text;
        // Shows the total style against the dungeon size, using the template cached on the first
        // call.
        label.text = string.Format(_formatDemand, sumValue, maxDemand);
	}
	
	// 리스트에 있는 카드 중 장착하고 있던 카드를 해제
	private void UnSelectCard(UIButton btn)
	{
		// Taps are ignored while the list is animating a card.
		if ( _objectList.IsCardAnimation() )
		    return;

        int slot = int.Parse(btn.name);

        // Tapping the card of an empty slot does nothing.
        if (_monsterCard[slot]._data == null)
			return;

		long exceptIdx = _selectList[slot]._idx;
		_selectList[slot] = null;
		// Writes the working selection straight into the dungeon, with 0 for empty slots; Close
		// and Setting undo this from _prevMonIdx.
		_dungeon._monSlot1 = _selectList[0] == null ? 0 : _selectList[0]._idx;
		_dungeon._monSlot2 = _selectList[1] == null ? 0 : _selectList[1]._idx;
		_dungeon._monSlot3 = _selectList[2] == null ? 0 : _selectList[2]._idx;
		
		// Frees the monster in the list so it can be picked again.
		_objectList.UnSelect(exceptIdx);

		UpdateState();
		UpdateIncome();
	}

	/// <summary>
	/// Callback from the object list. A select puts data in the first empty slot, so a gap left by
	/// a removal is filled first: with [A, B, C], removing A and then picking D gives [D, B, C]. If
	/// every slot is full, data is not stored. A deselect clears the slot whose _idx matches.
	/// </summary>
	public void SelectCard(BaseObject data, bool isSelect)
	{
		if (isSelect)
		{
			for ( int i = 0; i < 3; ++i )
			{
				if (_selectList[i] == null)
				{
					_selectList[i] = data;
					break;
				}
			}
		}
		else
		{
			for ( int j = 0; j < 3; ++j )
			{
                if (_selectList[j] == null)
					continue;
                if (data._idx == _selectList[j]._idx)
                {
                    _selectList[j] = null;
                    break;
                }
			}
		}
		
        // Mirrors the selection into the dungeon in the same way as UnSelectCard.
        _dungeon._monSlot1 = _selectList[0] == null ? 0 : _selectList[0]._idx;
        _dungeon._monSlot2 = _selectList[1] == null ? 0 : _selectList[1]._idx;
        _dungeon._monSlot3 = _selectList[2] == null ? 0 : _selectList[2]._idx;
		
		UpdateState();
        UpdateIncome();
	}

    /// <summary>
    /// Cleared at the start of every Message call and set only when Detail sends a deploy request.
    /// </summary>
    public bool _isOpenDungeonDetail = false;

	public override void Message (UIButton btn)
	{
        _isOpenDungeonDetail = false;

        // Close puts back the opening line-up, because select and unselect changed the dungeon
        // fields directly.
        if (btn.name.Equals("Close"))
		{
			// 취소시 선택한 몬스터 원래 몬스터로 변경
			_dungeon._monSlot1 = _prevMonIdx[0];
			_dungeon._monSlot2 = _prevMonIdx[1];
			_dungeon._monSlot3 = _prevMonIdx[2];
			
			// 팝업 닫기
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.name.Equals("Setting"))
		{
			// 선택한 몬스터 원래 몬스터로 변경
			_dungeon._monSlot1 = _prevMonIdx[0];
			_dungeon._monSlot2 = _prevMonIdx[1];
			_dungeon._monSlot3 = _prevMonIdx[2];

			// 몬스터 변경이 없을때 서버에 아무 요청 안하고 닫기
			if (_dungeon._monSlot1 == (_selectList[0] == null ? 0 : _selectList[0]._idx)
				&& _dungeon._monSlot2 == (_selectList[1] == null ? 0 : _selectList[1]._idx)
				&& _dungeon._monSlot3 == (_selectList[2] == null ? 0 : _selectList[2]._idx))
			{
				// 팝업 닫기
				PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);

				return;
			}

            // The dungeon fields were already reverted above. If a dungeon event is in progress,
            // the popup stays open with the dungeon on its opening line-up and a message is shown.
            if ( Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey(_dungeon._idx) )
            {
                DungeonEvent dungeonEvent = Global.Instance._GameData._inventory._dicDungeonEvent[_dungeon._idx];
                if ( dungeonEvent.isEventTime(true) )
                {
                    InstanceMsg.Instance.AddMsg(TableManager.String(53545), InstanceMsg.Position.Center, 1.0f);
                    return;
                }
            }

			// The request sends the new selection from _selectList, not the reverted dungeon
			// fields, together with the dungeon's existing _charSlot1.
			WWWDeployDungeon request = WebConnector.Instance.Add<WWWDeployDungeon>();
			
			request._inputParam._dungeonIdx		= _dungeon._idx;
			request._inputParam._dungeonId		= _dungeon._dungeonId;
			request._inputParam._monSlot1			= _selectList[0] == null ? 0 : _selectList[0]._idx;
			request._inputParam._monSlot2			= _selectList[1] == null ? 0 : _selectList[1]._idx;
			request._inputParam._monSlot3			= _selectList[2] == null ? 0 : _selectList[2]._idx;
            request._inputParam._charSlot1 = _dungeon._charSlot1;

            request._reqButton = btn;

			request.Req();

            // When the popup was opened from the dungeon list, it stays open after the request.
            if(_isOpenDungeonList)
                return;

			// 팝업 닫기
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.name.Equals("Detail"))
		{
            // The selection is compared with the line-up on opening. Only when nothing changed is
            // the visitor info opened directly.
            if (_prevMonIdx[0] == (_selectList[0] == null ? 0 : _selectList[0]._idx )
                && _prevMonIdx[1] == (_selectList[1] == null ? 0 : _selectList[1]._idx )
                && _prevMonIdx[2] == (_selectList[2] == null ? 0 : _selectList[2]._idx ))
            {
                PopupDungeonVisitorInfo visitorInfo = PopupManager.Instance.Show<PopupDungeonVisitorInfo>(PopupManager.PopupType.DungeonVisitorInfo);
                visitorInfo.InitPopup(_dungeon._idx);
            }
            else
            {
                // Unlike Setting, this branch leaves the edited selection in the dungeon fields.
                // The flag is set before the event check, so it stays true even when that check
                // stops the request.
                _isOpenDungeonDetail = true;

                if (Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey(_dungeon._idx))
                {
                    DungeonEvent dungeonEvent = Global.Instance._GameData._inventory._dicDungeonEvent[_dungeon._idx];
                    if (dungeonEvent.isEventTime(true))
                    {
                        InstanceMsg.Instance.AddMsg(TableManager.String(53545), InstanceMsg.Position.Center, 1.0f);
                        return;

                    }
                }

                // Same deploy request as Setting, but this branch never closes the popup.
                WWWDeployDungeon request = WebConnector.Instance.Add<WWWDeployDungeon>();

                request._inputParam._dungeonIdx = _dungeon._idx;
                request._inputParam._dungeonId = _dungeon._dungeonId;
                request._inputParam._monSlot1 = _selectList[0] == null ? 0 : _selectList[0]._idx;
                request._inputParam._monSlot2 = _selectList[1] == null ? 0 : _selectList[1]._idx;
                request._inputParam._monSlot3 = _selectList[2] == null ? 0 : _selectList[2]._idx;
                request._inputParam._charSlot1 = _dungeon._charSlot1;

                request._reqButton = btn;

                request.Req();
            }
		}
	}

}
