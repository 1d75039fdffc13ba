/*
 * Shows how many adventurers a dungeon draws: three monster cards, a state name, demand against
 * size, and one row per adventurer type with its required facilities, marked owned or not.
 * InitPopup builds the top area once, fills _selectObject with one highlight object per tab, and
 * records the distinct facility ids the player owns, then opens the SumVisitor tab. ChangeTab
 * toggles the highlights, has Calculation fill _curAdventurerList, and rebuilds the grid rows from
 * it. Monster card clicks reach ChangeTab through SelectMonsterCard, and the summary and basic
 * buttons reach it through Message.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupDungeonVisitorInfo : PopupBase
{
	/// <summary>
	/// Monster1 to Monster3 equal 1 plus a monster slot index; Max is the initial value, so the
	/// first ChangeTab call is never skipped.
	/// </summary>
	public enum Tab
	{
		SumVisitor = 0,
		Monster1,
		Monster2,
		Monster3,
		BasicVisitor,
		Max,
	}

	private Dungeon _dungeon;
	private DesignDungeon _designDungeon = null;
	private UnityEngine.Transform _topInfo = null;

	private GameObject _prefabVisitorInfoSet = null;
	private UIScrollView _scrollView = null;
	private UIGrid _grid = null;

	private UISprite _isFacility = null;
	private UISprite _noFacility = null;

	private PopupDungeonVisitorInfo.Tab _curTab = PopupDungeonVisitorInfo.Tab.Max;

	private string _formatDemand = string.Empty;
	/// <summary>
	/// Distinct facility ids of the player's town facilities, used to mark each row's facilities as
	/// owned.
	/// </summary>
	private List<int> _facilityList = new List<int>();

	/// <summary>
	/// Demand per adventurer id, sorted by id, which fixes the row order.
	/// </summary>
	private SortedDictionary<int, PopupTownStatInfo.Adventurer> _curAdventurerList = new SortedDictionary<int, PopupTownStatInfo.Adventurer>();

	private Dictionary<Tab, GameObject> _selectObject = new Dictionary<PopupDungeonVisitorInfo.Tab, GameObject>();

	public PopupDungeonVisitorInfo()
	{

	}

	/// <summary>
	/// Meant to run once per popup instance, because the Dictionary.Add calls into _selectObject
	/// throw on a repeated tab key.
	/// </summary>
	public void InitPopup(long dungeonIdx)
	{
		_dungeon = Global.Instance.GetInventory().GetDungeon(dungeonIdx);
		_designDungeon = _dungeon.GetDesignDungeon();

		_topInfo = transform.Find("TopInfo");

		_prefabVisitorInfoSet = ResManager.GetObject("Prefab/Object/", "Prefab_VisitorInfoSet");
		_scrollView = transform.Find("BottomInfo").Find("ScrollView").GetComponent<UIScrollView>();
		_grid = _scrollView.transform.Find("VisitorInfoSet").GetComponent<UIGrid>();

		_isFacility = transform.Find("BottomInfo").Find("Desc").Find("IsFacility").GetComponent<UISprite>();
		_noFacility = transform.Find("BottomInfo").Find("Desc").Find("NoFacility").GetComponent<UISprite>();

		UILabel label	= null;
		UISprite sprite = null;
		UIButton button = null;
		UnityEngine.Transform tempSlot = null;

		// Dungeon
		List<long> monsterCount = new List<long>();
		monsterCount.Add(_dungeon._monSlot1);
		monsterCount.Add(_dungeon._monSlot2);
		monsterCount.Add(_dungeon._monSlot3);

		int sum = 0;
		int[] donationDemand = new int[monsterCount.Count];

		GameObject prefabMonsterSlot = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

		Monster monster = null;
		DesignMonster designMonster = null;

		DesignMonsterConditionPenalty[] designMonsterConditionPenalty = new DesignMonsterConditionPenalty[monsterCount.Count];

		for (int i = 0; i < monsterCount.Count; ++i)
		{
			donationDemand[i] = 0;

			tempSlot = _topInfo.Find("Card" + (i + 1)).Find("PositionCard" + (i + 1));
			GameObject obj = NGUITools.AddChild(tempSlot.gameObject, prefabMonsterSlot);
			// The slot index becomes the card's name, and SelectMonsterCard parses it back into a
			// tab.
			obj.name = i.ToString();
			MonsterCard monsterCard = obj.GetComponent<MonsterCard>();
			monster = Global.Instance.GetInventory().GetMonsterData(monsterCount[i]);
			monsterCard.setCard(monster, BaseCard.CardType.Monster_Dungeon_VisitorInfo);

			SceneDirector.BuildButtonMessage(obj, this, "SelectMonsterCard");

			_selectObject.Add((Tab)(1 + i), obj.transform.Find("On").Find("Select").gameObject);

			// An empty slot still gets a clickable card and a highlight, but it contributes 0
			// demand.
			if (null == monster)
			{
				continue;
			}

			designMonsterConditionPenalty[i] = monster.GetDesignMonsterConditionPenalty(_dungeon);

			designMonster = monster.getDesignData();

			donationDemand[i] = designMonster._maxAdventurerValue;

			if (true == Global.Instance._GameData._inventory.isPopularMonster(designMonster._index))
				donationDemand[i] += designMonster._maxAdventurerPopularValue;

			// The penalty is scaled by 10000 and rounded by adding 0.005 before truncating. For
			// example, 200 with penalty 8000 gives 160.
			donationDemand[i] = (int)Math.Truncate(donationDemand[i] * designMonsterConditionPenalty[i]._penalty / 10000.0d + 0.005d);

			sum += donationDemand[i];
		}

		int dungeonStyle = _dungeon.GetStyle();
		sum += dungeonStyle;

		int dungeonSize = _dungeon.GetSize();
		// Demand as a whole percentage of size. For example, monsters 160 plus style 40 gives a
		// sum of 200, which against size 250 is 80, and that value selects the state row.
		int rationOfState = (int)Math.Truncate(((double)sum) / dungeonSize * 100 + 0.005);
		DesignDungeonState designDungeonState = TableManager.Instance.GetDungeonState(rationOfState);

		label = _topInfo.Find("State").GetComponent<UILabel>();
		label.text = string.Format("{0}", TableManager.String(designDungeonState._name));

		label = _topInfo.Find("Demand").GetComponent<UILabel>();

		if (string.IsNullOrEmpty(_formatDemand))
			_formatDemand = label.text;
		label.text = string.Format(_formatDemand, sum, dungeonSize);

		tempSlot = _topInfo.Find("SumVisitor");
		_selectObject.Add(Tab.SumVisitor, tempSlot.Find("Select").gameObject);
		button = tempSlot.GetComponent<UIButton>();
		sprite = tempSlot.Find("DungeonIcon").GetComponent<UISprite>();
		_designDungeon.SetDungeonIcon(sprite, button);
		_designDungeon.AddFallenEvent(sprite.gameObject);
		tempSlot = _topInfo.Find("BasicVisitor");
		_selectObject.Add(Tab.BasicVisitor, tempSlot.Find("Select").gameObject);

		// Several towns can share a facility id, so duplicates are skipped.
		List<Town> townFacilityKindList = Global.Instance.GetInventory().GetTownFacilityList();
		foreach (var value in townFacilityKindList)
		{
			if (true == _facilityList.Contains(value._facilityId))
			{
				continue;
			}

			_facilityList.Add(value._facilityId);
		}

		// default
		ChangeTab(Tab.SumVisitor);
	}

	public void ChangeTab(Tab tab)
	{
		// Reselecting the current tab does nothing.
		if (_curTab == tab)
			return;

		_curTab = tab;

		foreach (var obj in _selectObject)
		{
			obj.Value.SetActive(_curTab == obj.Key);
		}

		Calculation();


		Util.RemoveChild(_grid.transform, true);

		List<int> facilityList = null;
		foreach (var value in _curAdventurerList)
		{
			// Adventurers whose demand is below 1 get no row.
			if (1 > value.Value._demand)
			{
				continue;
			}

			DesignAdventurer designAdventurer = TableManager.Instance.GetAdventurer(value.Key);

			GameObject obj = NGUITools.AddChild(_grid.gameObject, _prefabVisitorInfoSet);
			UILabel label = obj.transform.Find("Name").GetComponent<UILabel>();
			label.text = string.Format("{0}", TableManager.String(designAdventurer._name));
			label = obj.transform.Find("Count").GetComponent<UILabel>();
			label.text = string.Format("{0}", value.Value._demand);

			UnityEngine.Transform facilitySet = obj.transform.Find("FacilitySet");
			facilityList = new List<int>(designAdventurer._demandFacilityList.Keys);
			// Up to six facility slots, named "1" to "6", are used; unused slots are hidden, and
			// facilities beyond the sixth are not shown.
			for (int i = 1; i <= 6; ++i)
			{
				UnityEngine.Transform slot = facilitySet.Find(string.Format("{0}", i));
				if (i <= facilityList.Count)
				{
					slot.gameObject.SetActive(true);

					DesignFacility designFacility = TableManager.Instance.GetFacility(facilityList[i - 1]);
					// An owned facility copies the _isFacility sprite, and any other facility
					// copies the _noFacility sprite.
					if (true == _facilityList.Contains(designFacility._index))
					{
						UISprite sprite = slot.GetComponent<UISprite>();
						sprite.atlas = _isFacility.atlas;
						sprite.spriteName = _isFacility.spriteName;
					}
					else
					{
						UISprite sprite = slot.GetComponent<UISprite>();
						sprite.atlas = _noFacility.atlas;
						sprite.spriteName = _noFacility.spriteName;
					}

					label = slot.Find("Label").GetComponent<UILabel>();
					label.text = TableManager.String(designFacility._name);
				}
				else
				{
					slot.gameObject.SetActive(false);
				}
			}
		}

		// The grid is repositioned after rebuilding and the scroll view reset, so the new rows are
		// laid out from the top.
		_grid.Reposition();
		_scrollView.ResetPosition();
	}

	/// <summary>
	/// The dungeon's style (base plus growth times extend) is spread over its adventurer list in
	/// order, each entry capped by what remains. For example, style 100 with entries of 60 and 70
	/// gives 60 and 40. Only the SumVisitor and BasicVisitor tabs include this part.
	/// </summary>
	private void Calculation()
	{
		_curAdventurerList.Clear();

		int demandStyle = _designDungeon._style + _designDungeon._growStyle * _dungeon._extend;

		int maxDemand = demandStyle;
		int remandDemand = maxDemand;

		if (PopupDungeonVisitorInfo.Tab.BasicVisitor == _curTab || PopupDungeonVisitorInfo.Tab.SumVisitor == _curTab)
		{
			foreach (var value in _designDungeon._adventurerList)
			{
				if (1 > remandDemand)
				{
					break;
				}

				PopupTownStatInfo.Adventurer adventurer = new PopupTownStatInfo.Adventurer();
				adventurer._index = value.Key;
				if (value.Value <= remandDemand)
				{
					adventurer._demand = value.Value;
				}
				else
				{
					adventurer._demand = remandDemand;
				}

				remandDemand -= adventurer._demand;

				_curAdventurerList.Add(adventurer._index, adventurer);
			}
		}

		// The basic tab stops here; the monster tabs use only monster demand.
		if (PopupDungeonVisitorInfo.Tab.BasicVisitor == _curTab)
		{
			return;
		}

		List<Monster> monsterList = new List<Monster>();
		if (PopupDungeonVisitorInfo.Tab.SumVisitor == _curTab)
		{
			if (0 < _dungeon._monSlot1)
			{
				monsterList.Add(Global.Instance._GameData._inventory.GetMonsterData(_dungeon._monSlot1));
			}
			if (0 < _dungeon._monSlot2)
			{
				monsterList.Add(Global.Instance._GameData._inventory.GetMonsterData(_dungeon._monSlot2));
			}
			if (0 < _dungeon._monSlot3)
			{
				monsterList.Add(Global.Instance._GameData._inventory.GetMonsterData(_dungeon._monSlot3));
			}
		}
		else if (PopupDungeonVisitorInfo.Tab.Monster1 == _curTab)
		{
			if (0 < _dungeon._monSlot1)
			{
				monsterList.Add(Global.Instance._GameData._inventory.GetMonsterData(_dungeon._monSlot1));
			}
		}
		else if (PopupDungeonVisitorInfo.Tab.Monster2 == _curTab)
		{
			if (0 < _dungeon._monSlot2)
			{
				monsterList.Add(Global.Instance._GameData._inventory.GetMonsterData(_dungeon._monSlot2));
			}
		}
		else if (PopupDungeonVisitorInfo.Tab.Monster3 == _curTab)
		{
			if (0 < _dungeon._monSlot3)
			{
				monsterList.Add(Global.Instance._GameData._inventory.GetMonsterData(_dungeon._monSlot3));
			}
		}

		// Each monster's capacity is its maximum, plus the popular bonus when the monster is
		// popular, scaled by the penalty. It is spread over the monster's adventurer list and
		// then, if the monster is popular, over its popular list.
		foreach (var monster in monsterList)
		{
			if (null == monster)
			{
				continue;
			}

			DesignMonsterConditionPenalty designMonsterConditionPenalty = monster.GetDesignMonsterConditionPenalty(_dungeon);

			DesignMonster designMonster = monster.getDesignData();
			remandDemand = 0;
			remandDemand = designMonster._maxAdventurerValue;

			if (true == Global.Instance._GameData._inventory.isPopularMonster(designMonster._index))
				remandDemand += designMonster._maxAdventurerPopularValue;

			remandDemand = (int)Math.Truncate(remandDemand * designMonsterConditionPenalty._penalty / 10000.0d + 0.005d);

			foreach (var value in designMonster._adventurerList)
			{
				if (1 > remandDemand)
				{
					break;
				}

				PopupTownStatInfo.Adventurer adventurer = new PopupTownStatInfo.Adventurer();
				adventurer._index = value.Key;
				adventurer._demand = 0;

				// 중복을 제거한 최대 요구치.
				if (_curAdventurerList.ContainsKey(adventurer._index))
				{
					// An existing entry is fetched, removed and added back, so Add never hits a
					// duplicate key and its demand is increased rather than replaced.
					_curAdventurerList.TryGetValue(value.Key, out adventurer);
					_curAdventurerList.Remove(value.Key);
				}

				if (value.Value <= remandDemand)
				{
					adventurer._demand += value.Value;
					remandDemand -= value.Value;
				}
				else
				{
					adventurer._demand += remandDemand;
					remandDemand -= remandDemand;
				}

				_curAdventurerList.Add(adventurer._index, adventurer);
			}

			if (true == Global.Instance._GameData._inventory.isPopularMonster(designMonster._index))
			{
				foreach (var value in designMonster._popularAdventurerList)
				{
					if (1 > remandDemand)
					{
						break;
					}

					PopupTownStatInfo.Adventurer adventurer = new PopupTownStatInfo.Adventurer();
					adventurer._index = value.Key;
					adventurer._demand = 0;

					// 중복을 제거한 최대 요구치.
					if (_curAdventurerList.ContainsKey(adventurer._index))
					{
						_curAdventurerList.TryGetValue(value.Key, out adventurer);
						_curAdventurerList.Remove(value.Key);
					}

					if (value.Value <= remandDemand)
					{
						adventurer._demand += value.Value;
						remandDemand -= value.Value;
					}
					else
					{
						adventurer._demand += remandDemand;
						remandDemand -= remandDemand;
					}

					_curAdventurerList.Add(adventurer._index, adventurer);
				}
			}
		}
	}

	/// <summary>
	/// Converts the clicked card's name, which is its slot index, into the matching monster tab.
	/// </summary>
	private void SelectMonsterCard(UIButton btn)
	{
		int index = int.Parse(btn.gameObject.name);

		ChangeTab((Tab)(1 + index));
	}

	/// <summary>
	/// Close closes the popup; SumVisitor and BasicVisitor switch to their tabs.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("SumVisitor"))
		{
			ChangeTab(Tab.SumVisitor);
		}
		else if (btn.gameObject.name.Equals("BasicVisitor"))
		{
			ChangeTab(Tab.BasicVisitor);
		}
	}
}
