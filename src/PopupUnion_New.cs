/*
 * Shows the player's established unions as a grid of cards and, for the selected one, its
 * description, current and next level effect, and the items needed to level it up. InitPopup
 * caches labels, sets static texts, calls UpdateUnionList, then UnionManager.UpdateState.
 * UpdateUnionList refreshes the money labels, rebuilds or updates cards through AddItem and
 * UpdateItem, and restores the selection kept in _selectUnionId, picking the first card when none
 * is kept. SelectUnionCard moves the Choose marker and calls UpdateUnionDetail, which fills the
 * detail panel and hands the next level to the consume checker the LevelUp button queries.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PopupUnion_New : PopupBase
{
	/// <summary>
	/// Id of the card whose details are shown; -1 means none, and it survives list refreshes so the
	/// same card stays selected.
	/// </summary>
	private int _selectUnionId = -1;
	
	private UIScrollView _scrollView = null;
	private UILabel _countLabel = null;
	private UILabel _money = null;
	private UILabel _cash = null;
	private UIGrid _grid = null;
	private GameObject _prefabUnionSet = null;
	
	private UILabel _descLabel = null;
	private UILabel _levelLabel = null;
	private UILabel _nowLevelDescLabel = null;
	private UILabel _nextLevelDescLabel = null;
	/// <summary>
	/// Checker on the ItemPosition object; UpdateUnionDetail initialises it with the next level and
	/// the LevelUp button queries it.
	/// </summary>
	private CheckConsumeUnionLevelUp _checkConsumeScript = null;
	
	/// <summary>
	/// Detail panel for the selected union; hidden while no union is established.
	/// </summary>
	private Transform _afterMake = null;

	public PopupUnion_New()
	{
	}
	
	public void InitPopup()
	{
		_scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
		_grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
		_money = transform.Find("Money").Find("Count").GetComponent<UILabel>();
		_cash = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
		_prefabUnionSet = ResManager.GetObject("Prefab/Object/", "Prefab_UnionSet");
		_countLabel = transform.Find("UinonCountLabel").GetComponent<UILabel>();
		
		// 다국어 처리
		
		Transform title = transform.Find("Title");
		
		UILabel titleLabel = title.Find("Label").GetComponent<UILabel>();
		UILabel titleDesc = title.Find("Desc").GetComponent<UILabel>();
		titleLabel.text = TableManager.String(90201);
		titleDesc.text = TableManager.String(90202);
		
		Transform makeUnion = transform.Find("MakeUnion");
		UILabel makeLabel = makeUnion.Find("Label").GetComponent<UILabel>();
		makeLabel.text = TableManager.String(90204);
		
		UILabel noUnionDesc = transform.Find("NoUnion").Find("Desc").GetComponent<UILabel>();
		noUnionDesc.text = TableManager.String(90205);
		
		
		_afterMake = transform.Find("AfterMake");
		
		Transform unionInfo = _afterMake.Find("UnionInfo");
		_descLabel = unionInfo.Find("Desc").GetComponent<UILabel>();
		
		_levelLabel = _afterMake.Find("Level").GetComponent<UILabel>();
		
		_nowLevelDescLabel = _afterMake.Find("LevelDesc").Find("Now").GetComponent<UILabel>();
		_nextLevelDescLabel = _afterMake.Find("LevelDesc").Find("Next").GetComponent<UILabel>();
		
		_checkConsumeScript = _afterMake.transform.Find("ItemPosition").GetComponent<CheckConsumeUnionLevelUp>();
		
		// 다국어 처리
		
		UILabel descLabel = _afterMake.Find("LevelDesc").Find("StaticLabel").GetComponent<UILabel>();
		descLabel.text = TableManager.String(90303);
		
		UILabel investItemDescLabel = _afterMake.Find("ItemPosition").Find("StaticLabel").GetComponent<UILabel>();
		investItemDescLabel.text = TableManager.String(90304);
		
		UILabel upgradeLabel = _afterMake.Find("LevelUp").Find("Label").GetComponent<UILabel>();
		upgradeLabel.text = TableManager.String(90305);
		
		// Looks up the same StaticLabel as investItemDescLabel above, so this later text is the
		// one that stays.
		UILabel investItemListDescLabel = _afterMake.Find("ItemPosition").Find("StaticLabel").GetComponent<UILabel>();
		investItemListDescLabel.text = TableManager.String(90306);
		
		Transform maxLevel = _afterMake.transform.Find("MaxLevel");
		UILabel maxDescLabel = maxLevel.Find("Center_Desc").GetComponent<UILabel>();
		maxDescLabel.text = TableManager.String(90307);

		UpdateUnionList();

		UnionManager.Instance.UpdateState();
	}
	
	public void UpdateUnionList()
	{
		if( (null != _money) )
		{
			_money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
		}
		
		if( (null != _cash) )
		{
			_cash.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
		}

		// This list drives the count label and whether cards or the NoUnion placeholder are shown.
		List<UnionDataParam> unionList = UnionManager.Instance.GetEstablishedUnionList();

		Transform makeBtn = this.transform.Find("MakeUnion").Find("New");
		GameObject noUnionObj = this.transform.Find("NoUnion").gameObject;

		//현재 만들어진 유니온 개수 레이블
		_countLabel.text = string.Format(TableManager.String(90203), unionList.Count);
		
		// The New marker on the make button shows only while at least one union can be founded.
		makeBtn.gameObject.SetActive(UnionManager.Instance.GetCanEstablishUnionList().Count > 0);
		
		// With nothing established the detail panel is hidden and the grid is left as it is.
		if(unionList.Count == 0)
		{
			noUnionObj.SetActive(true);
			_afterMake.gameObject.SetActive(false);
			return;
		}
		else
		{
			noUnionObj.SetActive(false);
			_afterMake.gameObject.SetActive(true);
		}

		Util.RemoveChild(_grid.transform, true);
		
		foreach(UnionDataParam union in unionList)
		{
			// Cards are named by union id, so a card still under the grid is updated in place;
			// otherwise a new one is added.
			Transform child = _grid.transform.Find(string.Empty+union._unionId);
			if(null == child)
			{
				AddItem(union);
			}
			else
			{
				UpdateItem(child.gameObject, union);
			}
		}
		
		_grid.Reposition();
		
		// With no kept selection the first grid child is selected, which also fills the details;
		// otherwise the kept id is looked up again, and if it no longer resolves the panel keeps
		// its old content.
		if(_grid.GetChildList().Count > 0)
		{
			if(_selectUnionId == -1)
			{
				UIButton obj = _grid.GetChild(0).GetComponent<UIButton>();
				SelectUnionCard(obj);
			}
			else
			{
				UnionDataParam union = UnionManager.Instance.GetUnion(_selectUnionId);

				if(union == null)
				{
					return;
				}

				// GetSelectUnionCard turns the marker off while searching, so it is switched back
				// on here.
				Transform selectCard = GetSelectUnionCard();
				if(null != selectCard)
				{
					Transform choose = selectCard.Find("Choose");
					choose.gameObject.SetActive(true);
				}

				UpdateUnionDetail(union);
			}
		}
	}
	
	/// <summary>
	/// Creates a card showing mark, type tab, name and level as level over invest entry count, e.g.
	/// level 2 with 5 entries gives 2/5. If an entry for the next level exists, the LevelUp badge
	/// turns on when the inventory covers it; with no such entry the Max badge turns on. Clicking
	/// the card calls SelectUnionCard.
	/// </summary>
	private GameObject AddItem(UnionDataParam union)
	{
		if(union == null)
			return null;
		
		GameObject item = NGUITools.AddChild(_grid.gameObject, _prefabUnionSet);
		
		UISprite unionMark = item.transform.Find("UnionMark").GetComponent<UISprite>();
		UISprite unionType = item.transform.Find("Tab").GetComponent<UISprite>();
		UILabel nameLabel = item.transform.Find("Name").GetComponent<UILabel>();
		UILabel levelLabel = item.transform.Find("LV").GetComponent<UILabel>();
		
		DesignUnion designUnion = TableManager.Instance.GetDesignUnion(union._unionId);
		DesignUnionLevel designUnionLevel = TableManager.Instance.GetDesignUnionLevel(union._unionId);
		
		unionMark.atlas = ResManager.GetAtlas(designUnion._folder, designUnion._atlas);
		unionMark.spriteName = designUnion._image;
		unionType.atlas = ResManager.GetAtlas(designUnion._folder2, designUnion._atlas2);
		unionType.spriteName = designUnion._image2;
		unionType.gameObject.SetActive(true);
		nameLabel.text = TableManager.String(designUnion._name);
		levelLabel.text = string.Format("{0}/{1}", union._level, designUnionLevel._InvestList.Count);
		
		item.name = string.Empty+union._unionId;
		
		DesignUnionLevel.DesignInvest invest = new DesignUnionLevel.DesignInvest();
		
		if(designUnionLevel._InvestList.TryGetValue((union._level + 1), out invest))
		{
			if(CanUpgrade(invest) == true)
			{
				Transform levelUp = item.transform.Find("LevelUp");
				levelUp.gameObject.SetActive(true);
			}
		}
		else
		{
			Transform max = item.transform.Find("Max");
			max.gameObject.SetActive(true);
		}
		
		SceneDirector.BuildButtonMessage(item, this, "SelectUnionCard");
		
		return item;
	}

	/// <summary>
	/// Refreshes an existing card like AddItem but leaves the type tab alone and sets the LevelUp
	/// badge both ways, so it also turns off when items run short; returns null and changes nothing
	/// if either argument is null.
	/// </summary>
	private GameObject UpdateItem(GameObject unionItem, UnionDataParam union)
	{
		if(union == null || null == unionItem)
			return null;

		UISprite unionMark = unionItem.transform.Find("UnionMark").GetComponent<UISprite>();
		UILabel nameLabel = unionItem.transform.Find("Name").GetComponent<UILabel>();
		UILabel levelLabel = unionItem.transform.Find("LV").GetComponent<UILabel>();
		
		DesignUnion designUnion = TableManager.Instance.GetDesignUnion(union._unionId);
		DesignUnionLevel designUnionLevel = TableManager.Instance.GetDesignUnionLevel(union._unionId);
		
		unionMark.atlas = ResManager.GetAtlas(designUnion._folder, designUnion._atlas);
		unionMark.spriteName = designUnion._image;
		nameLabel.text = TableManager.String(designUnion._name);
		levelLabel.text = string.Format("{0}/{1}", union._level, designUnionLevel._InvestList.Count);

		DesignUnionLevel.DesignInvest invest = new DesignUnionLevel.DesignInvest();
		
		if(designUnionLevel._InvestList.TryGetValue((union._level + 1), out invest))
		{
			Transform levelUp = unionItem.transform.Find("LevelUp");
			levelUp.gameObject.SetActive(CanUpgrade(invest));
		}
		else
		{
			Transform max = unionItem.transform.Find("Max");
			max.gameObject.SetActive(true);
		}

		return unionItem;
	}

	/// <summary>
	/// Fills the detail panel for one union. An invest entry for the next level selects the upgrade
	/// view, with now and next effect texts plus the item checker; without one, the max-level view
	/// shows only the current effect. The effect text's second argument depends on the function
	/// type: a world type, other-world, character, world group or facility name, each looked up by
	/// _functionCondition.
	/// </summary>
	public void UpdateUnionDetail(UnionDataParam union)
	{
		DesignUnionLevel designUnionLevel = TableManager.Instance.GetDesignUnionLevel(union._unionId);
		DesignUnion designUnion = TableManager.Instance.GetDesignUnion(union._unionId);
		
		_descLabel.text = TableManager.String(designUnion._description);
		// Both numbers are shown one lower than stored, e.g. level 3 with 5 invest entries is
		// formatted with 2 and 4.
		_levelLabel.text = string.Format(TableManager.String(90302), union._level-1, designUnionLevel._InvestList.Count-1);
		
		// Indexed by level, so the union's current level must have an entry or the lookup throws.
		DesignUnionLevel.DesignInvest invest = designUnionLevel._InvestList[union._level];
		
		if(designUnionLevel._InvestList.ContainsKey((union._level + 1)) == true)
		{
			_afterMake.transform.Find("ItemPosition").gameObject.SetActive(true);
			_afterMake.transform.Find("LevelUp").gameObject.SetActive(true);
			_afterMake.transform.Find("LevelDesc").gameObject.SetActive(true);
			_levelLabel.gameObject.SetActive(true);
			
			Transform maxLevel = _afterMake.transform.Find("MaxLevel");
			maxLevel.gameObject.SetActive(false);
			
			if(designUnionLevel._functionType == DesignUnionLevel.FunctionType.Search_Time)
			{
				// Both texts use the same format string, filled with the function value at the
				// current and at the next level.
				_nowLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true), GetWorldTypeName(designUnionLevel._functionCondition));
				_nextLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level + 1, true), GetWorldTypeName(designUnionLevel._functionCondition));
			}
			else if(designUnionLevel._functionType == DesignUnionLevel.FunctionType.Monster_Grade_Catch)
			{
				// The stored value is divided by 100 as a decimal, so 250 shows as 2.5.
				_nowLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), (UnionManager.GetFunctionValue(designUnionLevel, union._level, true) / 100.0m));
				_nextLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), (UnionManager.GetFunctionValue(designUnionLevel, union._level + 1, true) / 100.0m), GetWorldTypeName(designUnionLevel._functionCondition));
			}
			else if(designUnionLevel._functionType == DesignUnionLevel.FunctionType.TradeCenter_SaleGold ||
			        designUnionLevel._functionType == DesignUnionLevel.FunctionType.GuardPost_ExploreProfit)
			{
				DesignOtherWorld otherWorld = TableManager.Instance.getOtherWorld(designUnionLevel._functionCondition);
				_nowLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true), TableManager.String(otherWorld._name));
				_nextLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level + 1, true), TableManager.String(otherWorld._name));
			}
			else if(designUnionLevel._functionType == DesignUnionLevel.FunctionType.Lord_Hp ||
			        designUnionLevel._functionType == DesignUnionLevel.FunctionType.Lord_Attack ||
			        designUnionLevel._functionType == DesignUnionLevel.FunctionType.Lord_AttackM ||
			        designUnionLevel._functionType == DesignUnionLevel.FunctionType.Lord_Defense)
			{
				DesignCharacter character = TableManager.Instance.GetDesignCharacter(designUnionLevel._functionCondition);
				_nowLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true), TableManager.String(character._name));
				_nextLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level + 1, true), TableManager.String(character._name));
			}
			else if(designUnionLevel._functionType == DesignUnionLevel.FunctionType.Camp_Turn)
			{
				DesignWorldGroup worldGroup = TableManager.Instance.GetWorldGroup(designUnionLevel._functionCondition);
				_nowLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true), TableManager.String(worldGroup._name));
				_nextLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level + 1, true), TableManager.String(worldGroup._name));
			}
			else if(designUnionLevel._functionType == DesignUnionLevel.FunctionType.Facility_Gold)
			{
				DesignFacility facility = TableManager.Instance.GetFacility(designUnionLevel._functionCondition);
				
				List<DesignAdventurer> adventurerList = TableManager.Instance.GetAdventurerEachFacility(designUnionLevel._functionCondition);
				string[] adventurers = new string[adventurerList.Count];
				int index = 0;
				foreach(DesignAdventurer add in adventurerList)
				{
					adventurers[index++] = TableManager.String(add._name);
				}
				
				_nowLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true), TableManager.String(facility._name));
				_nextLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level + 1, true), TableManager.String(facility._name));
			}
			else
			{
				_nowLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true));
				_nextLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level + 1, true));
			}
			
			// The checker receives the next level, the one the LevelUp button would buy.
			_checkConsumeScript.init(designUnionLevel, union._level + 1, this);
		}
		else
		{
			// At the last level the upgrade parts are hidden and MaxLevel shows only the current
			// effect in its Now label.
			_afterMake.transform.Find("ItemPosition").gameObject.SetActive(false);
			_afterMake.transform.Find("LevelUp").gameObject.SetActive(false);
			_afterMake.transform.Find("LevelDesc").gameObject.SetActive(false);
			_levelLabel.gameObject.SetActive(false);
			
			Transform maxLevel = _afterMake.transform.Find("MaxLevel");
			maxLevel.gameObject.SetActive(true);
			
			UILabel descLabel = maxLevel.Find("Now").GetComponent<UILabel>();
			if(designUnionLevel._functionType == DesignUnionLevel.FunctionType.Search_Time)
			{
				descLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true), GetWorldTypeName(designUnionLevel._functionCondition));
			}
			else if(designUnionLevel._functionType == DesignUnionLevel.FunctionType.Monster_Grade_Catch)
			{
				descLabel.text = string.Format(TableManager.String(designUnionLevel._description), (UnionManager.GetFunctionValue(designUnionLevel, union._level, true) / 100.0m));
			}
			else if(designUnionLevel._functionType == DesignUnionLevel.FunctionType.TradeCenter_SaleGold ||
			        designUnionLevel._functionType == DesignUnionLevel.FunctionType.GuardPost_ExploreProfit)
			{
				DesignOtherWorld otherWorld = TableManager.Instance.getOtherWorld(designUnionLevel._functionCondition);
				descLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true), TableManager.String(otherWorld._name));
			}
			else if(designUnionLevel._functionType == DesignUnionLevel.FunctionType.Lord_Hp ||
			        designUnionLevel._functionType == DesignUnionLevel.FunctionType.Lord_Attack ||
			        designUnionLevel._functionType == DesignUnionLevel.FunctionType.Lord_AttackM ||
			        designUnionLevel._functionType == DesignUnionLevel.FunctionType.Lord_Defense)
			{
				DesignCharacter character = TableManager.Instance.GetDesignCharacter(designUnionLevel._functionCondition);
				descLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true), TableManager.String(character._name));
			}
			else if(designUnionLevel._functionType == DesignUnionLevel.FunctionType.Camp_Turn)
			{
				DesignWorldGroup worldGroup = TableManager.Instance.GetWorldGroup(designUnionLevel._functionCondition);
				descLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true), TableManager.String(worldGroup._name));
			}
			else if(designUnionLevel._functionType == DesignUnionLevel.FunctionType.Facility_Gold)
			{
				DesignFacility facility = TableManager.Instance.GetFacility(designUnionLevel._functionCondition);

				List<DesignAdventurer> adventurerList = TableManager.Instance.GetAdventurerEachFacility(designUnionLevel._functionCondition);
				string[] adventurers = new string[adventurerList.Count];
				int index = 0;
				foreach(DesignAdventurer add in adventurerList)
				{
					adventurers[index++] = TableManager.String(add._name);
				}

				descLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true), TableManager.String(facility._name));
			}
			else
			{
				descLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true));
			}
		}
	}
	
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close") == true)
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("MakeUnion"))
		{
			PopupUnionMake popup = PopupManager.Instance.Show<PopupUnionMake>(PopupManager.PopupType.UnionMake, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
		else if(btn.gameObject.name.Equals("LevelUp"))
		{
			// Asks the checker set up by UpdateUnionDetail; any result but result_Completed shows
			// a notice and sends no request.
			CheckConsume.eResult result = _checkConsumeScript.check();

			if(result != CheckConsume.eResult.result_Completed)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53503), InstanceMsg.Position.Center, 1f);
				return;
			}
			
			UnionDataParam union = UnionManager.Instance.GetUnion(_selectUnionId);
			if(union == null)
				return;
			
			// The request uses the kept selection id rather than the pressed card, and passes the
			// button along.
			UnionManager.Instance.ReqInvest(union._unionId, btn);
		}
	}
	
	/// <summary>
	/// Turns off the Choose marker on the card for the current id; does nothing with no selection,
	/// no grid or an empty grid. Each child name is parsed as an int, so every grid child must
	/// carry an id name as AddItem sets it.
	/// </summary>
	private void UnSelectUnionCard()
	{
		if(_selectUnionId == -1)
			return;

		if(null == _grid)
			return;

		if(_grid.GetChildList().Count == 0)
			return;
		
		foreach(Transform child in _grid.GetChildList())
		{
			int unionId = int.Parse(child.name);
			if(unionId == _selectUnionId)
			{
				Transform choose = child.Find("Choose");
				choose.gameObject.SetActive(false);
				break;
			}
		}
	}

	/// <summary>
	/// Finds the card for the current id and turns its marker off on the way; returns null with no
	/// selection, no grid, an empty grid or no match.
	/// </summary>
	private Transform GetSelectUnionCard()
	{
		if(_selectUnionId == -1)
			return null;
		
		if(null == _grid)
			return null;
		
		if(_grid.GetChildList().Count == 0)
			return null;
		
		foreach(Transform child in _grid.GetChildList())
		{
			int unionId = int.Parse(child.name);
			if(unionId == _selectUnionId)
			{
				Transform choose = child.Find("Choose");
				choose.gameObject.SetActive(false);

				return child;
			}
		}

		return null;
	}
	
	/// <summary>
	/// The old marker is cleared before the id is overwritten, because UnSelectUnionCard finds that
	/// card by the id still held. If the new id has no union, the id is kept but the marker and
	/// details stay unchanged.
	/// </summary>
	private void SelectUnionCard(UIButton btn)
	{
		UnSelectUnionCard();

		_selectUnionId = int.Parse(btn.transform.name);
		
		UnionDataParam union = UnionManager.Instance.GetUnion(_selectUnionId);
		if(union == null)
			return;
		
		Transform choose = btn.transform.Find("Choose");
		choose.gameObject.SetActive(true);
		
		UpdateUnionDetail(union);
	}

	/// <summary>
	/// Each pair maps an item id to a required count; fails on the first item held in smaller
	/// number, e.g. need 3 and hold 2 gives false. An empty list passes.
	/// </summary>
	private bool CanUpgrade(DesignUnionLevel.DesignInvest invest)
	{
		foreach(KeyValuePair<int, int> item in invest._needItemList)
		{
			long itemCount = Global.Instance.GetInventory().GetItemCount(item.Key);
			if(itemCount < item.Value)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Returns an empty string when no world type matches, so that format argument is left blank.
	/// </summary>
	private string GetWorldTypeName(int groupId)
	{
		DesignWorldType type = TableManager.Instance.GetWorldType(groupId);
		if(type == null)
			return string.Empty;
		
		return TableManager.String(type._name);
	}
}
