/*
 * Shows a popup with two card grids: reward items from search-report greetings, and monsters found
 * in worlds. An InitPopup overload fills the item grid, then picks a monster list. If a
 * MonsterReport popup is open it uses UpdateMonsterListAll over every inventory world; otherwise
 * it uses UpdateMonsterList over search-report data. Each monster card is named with its world id,
 * which SelectMonsterCard parses back to open the matching world. The SkipBattle button runs
 * QuickCatchMonster, which filters worlds by saved options and sends them in one batch request.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupSearchReportGreeting : PopupBase
{
	/// <summary>
	/// Loaded by each InitPopup overload, so InitPopup must run before either monster-list method
	/// builds cards.
	/// </summary>
	private GameObject				_prefabItemCard;
	private GameObject				_prefabMonsterCard;
	/// <summary>
	/// Reset to zero at the start of each monster-list rebuild, then incremented once per card
	/// whose setChildSkipBattle returns true.
	/// </summary>
	private int						_skipBattleCount;

	/// <summary>
	/// Filled only by the greeting overload of InitPopup; SaveGreetingRewardItem hands it to the
	/// search report data manager.
	/// </summary>
	private List<Item>				_rewardItemList = new List<Item>();


	/// <summary>
	/// Adds one item card per greeting that has a result, remembering each reward, then rebuilds
	/// the monster grid.
	/// </summary>
	public void InitPopup(List<GreetingDataOutput> greetingList)
	{
		_prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		_prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

		
		UIGrid gridItem = base.transform.Find("Item").Find("ScrollView").Find("Grid").GetComponent<UIGrid>();
		GameObject goItemCard;
		ItemCard itemCard;
		Item item;
		
		foreach(GreetingDataOutput greeting in greetingList)
		{
			// Greetings without a result get no card and are not added to _rewardItemList.
			if(greeting._presentBook._isResult == false)
				continue;

			goItemCard = NGUITools.AddChild(gridItem.gameObject, _prefabItemCard);
			itemCard = goItemCard.GetComponent<ItemCard>();

			// A new Item is built for display with _isCondition forced to true, while the list
			// below keeps the greeting's own reward object.
			item = new Item();
			item._designId = greeting._presentBook._rewardItem._designId;
			item._count = greeting._presentBook._rewardItem._count;
			item._isCondition = true;
			item._isRumor = greeting._presentBook._rewardItem._isRumor;
			
			itemCard.setCard(item, BaseCard.CardType.Item_Explore);

			_rewardItemList.Add(greeting._presentBook._rewardItem);
		}
		
		// Lays out the grid once, after all children are added.
		gridItem.Reposition();

		// An open MonsterReport popup switches the monster grid to every world with a live found
		// monster instead of only search-report entries.
		PopupMonsterReport popup = PopupManager.Instance.GetPopupScript<PopupMonsterReport>(PopupManager.PopupType.MonsterReport);
		if(popup != null)
		{
			UpdateMonsterListAll();
			return;
		}

		UpdateMonsterList();
	}

	/// <summary>
	/// Shows every given item without filtering and records none of them, so SaveGreetingRewardItem
	/// saves nothing after this overload alone.
	/// </summary>
	public void InitPopup(List<Item> rewardItemList)
	{
		_prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		_prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
		
		UIGrid gridItem = base.transform.Find("Item").Find("ScrollView").Find("Grid").GetComponent<UIGrid>();
		GameObject goItemCard;
		ItemCard itemCard;
		Item item;
		
		foreach(Item rewardItem in rewardItemList)
		{
			goItemCard = NGUITools.AddChild(gridItem.gameObject, _prefabItemCard);
			itemCard = goItemCard.GetComponent<ItemCard>();
			
			item = new Item();
			item._designId = rewardItem._designId;
			item._count = rewardItem._count;
			item._isCondition = true;
			item._isRumor = rewardItem._isRumor;
			
			itemCard.setCard(item, BaseCard.CardType.Item_Explore);
		}
		
		gridItem.Reposition();
		
		PopupMonsterReport popup = PopupManager.Instance.GetPopupScript<PopupMonsterReport>(PopupManager.PopupType.MonsterReport);
		if(popup != null)
		{
			UpdateMonsterListAll();
			return;
		}
		
		UpdateMonsterList();
	}

	/// <summary>
	/// Clears the monster grid and rebuilds it from search report entries whose world has a found
	/// monster and whose _findMonster flag is set.
	/// </summary>
	public void UpdateMonsterList()
	{
		UIGrid gridMonster = base.transform.Find("Monster").Find("ScrollView").Find("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(gridMonster.transform, false);

		_skipBattleCount = 0;

		SearchReportDataManager manager = Global.Instance._searchReportDataManager;
		// With no report data the grid stays cleared, the count stays zero, and Reposition is not
		// called.
		if(manager._searchReportDataList.Count == 0)	return;

		GameObject goMonsterCard;
		MonsterCard monsterCard;
		Monster monster;
		DesignMonster dmonster = null;

		foreach(SearchReportData data in manager._searchReportDataList.Values)
		{
			World world = Global.Instance.GetInventory().GetWorld(data._output._worldId);
			if(world._findMonsterId == 0 || data._findMonster == false)
				continue;
			
			// 침공몬스터는 리스트에서 제외
			if(world._findBossMonsterIdx > 0)	continue;

			dmonster = TableManager.Instance.GetMonster(world._findMonsterId);

			goMonsterCard = NGUITools.AddChild(gridMonster.gameObject, _prefabMonsterCard);
			// The world id becomes the card name, for example world 1203 gives "1203", so
			// SelectMonsterCard can recover it with int.Parse.
			goMonsterCard.name = "" + world._worldId;
			SceneDirector.BuildButtonMessage(goMonsterCard, this, "SelectMonsterCard");
			monsterCard = goMonsterCard.GetComponent<MonsterCard>();
			
			monster = new Monster();
			monster._designId = world._findMonsterId;
			monster._isCondition = true;
			// Design enchant and skill levels are copied only when positive and when the design
			// row exists; otherwise the new Monster keeps its defaults.
			if(dmonster != null && dmonster._enchantLevel > 0)
			{
				monster._enchantLevel = dmonster._enchantLevel;
			}
			
			if(dmonster != null && dmonster._skillLevel > 0)
			{
				// The one design skill level is applied to all five skill slots.
				monster._skill1EnchantLevel = dmonster._skillLevel;
				monster._skill2EnchantLevel = dmonster._skillLevel;
				monster._skill3EnchantLevel = dmonster._skillLevel;
				monster._skill4EnchantLevel = dmonster._skillLevel;
				monster._skill5EnchantLevel = dmonster._skillLevel;
			}

			monsterCard.setCard(monster, BaseCard.CardType.Monster_Catch);

			if(monsterCard.setChildSkipBattle() == true)
				_skipBattleCount++;

			MonsterEventData eventData = null;
			// Adds an event overlay only when the world has event data and the event id resolves
			// to a group in the table.
			if(Global.Instance._GameData.GetEventMonsterData(world._worldId, out eventData))
			{
				DesignMonsterEventGroup group = null;
				if(TableManager.Instance.GetMonsterEventGroup(eventData._eventId, ref group))
				{
					monsterCard.SetMonsterEvent(group, true);
				}
			}
		}
		
		gridMonster.Reposition();
	}

	/// <summary>
	/// Builds the same cards as UpdateMonsterList, but walks every inventory world and uses the
	/// remaining time instead of the search-report flag.
	/// </summary>
	public void UpdateMonsterListAll()
	{
		UIGrid gridMonster = base.transform.Find("Monster").Find("ScrollView").Find("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(gridMonster.transform, false);

		GameObject goMonsterCard;
		MonsterCard monsterCard;
		Monster monster;
		DesignMonster dmonster = null;

		_skipBattleCount = 0;

		foreach(World world in Global.Instance.GetInventory().GetWorldList())
		{
			// Only negative remaining time skips a world: -1 second is skipped, while exactly 0
			// seconds is kept.
			if(world._findMonsterId == 0 || world._findMonsterRemain.TotalSeconds < 0)
				continue;
			
			// 침공몬스터는 리스트에서 제외
			if(world._findBossMonsterIdx > 0)	continue;

			dmonster = TableManager.Instance.GetMonster(world._findMonsterId);

			goMonsterCard = NGUITools.AddChild(gridMonster.gameObject, _prefabMonsterCard);
			goMonsterCard.name = "" + world._worldId;
			SceneDirector.BuildButtonMessage(goMonsterCard, this, "SelectMonsterCard");
			monsterCard = goMonsterCard.GetComponent<MonsterCard>();
			
			monster = new Monster();
			monster._designId = world._findMonsterId;
			monster._isCondition = true;
			if(dmonster != null && dmonster._enchantLevel > 0)
			{
				monster._enchantLevel = dmonster._enchantLevel;
			}

			if(dmonster != null && dmonster._skillLevel > 0)
			{
				monster._skill1EnchantLevel = dmonster._skillLevel;
				monster._skill2EnchantLevel = dmonster._skillLevel;
				monster._skill3EnchantLevel = dmonster._skillLevel;
				monster._skill4EnchantLevel = dmonster._skillLevel;
				monster._skill5EnchantLevel = dmonster._skillLevel;
			}
			
			monsterCard.setCard(monster, BaseCard.CardType.Monster_Catch);

			if(monsterCard.setChildSkipBattle() == true)
				_skipBattleCount++;

			MonsterEventData eventData = null;
			if(Global.Instance._GameData.GetEventMonsterData(world._worldId, out eventData))
			{
				DesignMonsterEventGroup group = null;
				if(TableManager.Instance.GetMonsterEventGroup(eventData._eventId, ref group))
				{
					monsterCard.SetMonsterEvent(group, true);
				}
			}
		}
		
		gridMonster.Reposition();
	}

	/// <summary>
	/// Validates space and options, filters candidate worlds in two passes, and sends the survivors
	/// as one quick-catch request.
	/// </summary>
	void QuickCatchMonster(UIButton btn)
	{
		// Each failed precondition shows a message and returns before any request object is
		// created.
		if(Global.Instance._GameData.isItemFull(0) == true)	// 보상 얻을 장비 공간 체크
		{
			InstanceMsg.Instance.AddMsg(53562, InstanceMsg.Position.Center, 1.0f);
			return;
		}
		
		if(Global.Instance._GameData.isMonsterFull(0) == true)	// 보상 얻을 몬스터 공간 체크
		{
			InstanceMsg.Instance.AddMsg(53522, InstanceMsg.Position.Center, 1.0f);
			return;
		}

		// The saved filter is a grade bitmask; 0 means nothing is selected, so catching stops
		// here.
		int filter = Option.GetOption(Option.OptionType.CatchMonsterFilter, 0);
		if(filter == 0)
		{
			InstanceMsg.Instance.AddMsg(53746, InstanceMsg.Position.Top, 1.0f);
			return;
		}

		bool checkCatchIntimacy = Option.GetOption(Option.OptionType.CheckCatchMonsterIntimacy, 0) == 1 ? true : false;

		List<World>	 worldList = Global.Instance.GetInventory().GetWorldList();

		// While the SearchReport popup is open, its monster list replaces the inventory worlds as
		// candidates.
		PopupSearchReport popup = PopupManager.Instance.GetPopupScript<PopupSearchReport>(PopupManager.PopupType.SearchReport);
		if(null != popup)
		{
			worldList = popup.GetMonsterList();
		}

		
		DesignWorld dworld = null;

		List<World> worldTemp = new List<World>();
		
		// First pass: drops worlds with no live monster, invasion monsters, and, when the intimacy
		// option is on, worlds whose intimacy is below the design's _needIntimacyPoint4.
		foreach(World world in worldList)
		{
			if(world._findMonsterId == 0 || world._findMonsterRemain.TotalSeconds < 0)
				continue;
			
			// 침공몬스터는 리스트에서 제외
			if(world._findBossMonsterIdx > 0)	continue;
			
			if(checkCatchIntimacy)
			{
				dworld = world.GetDesignWorld();
				if(dworld._needIntimacyPoint4 > world._intimacy)
					continue;
			}
			
			worldTemp.Add(world);
		}
		
		DesignMonster dmonster;

		// The request is created before the second pass and disposed below if no world survives.
		WWWQuickCatchMonster www = WebConnector.Instance.Add<WWWQuickCatchMonster>();

		foreach(World world in worldTemp)
		{
			dmonster = TableManager.Instance.GetMonster(world._findMonsterId);

			// A filter of exactly 1 checks only honor and lets bosses through; any other value
			// excludes bosses and requires the monster's grade bit.
			if(filter == 1)
			{
				DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

				GameObject goSkip = base.transform.Find("On").Find("SkipOK").gameObject;

				// Skips monsters whose _skipBattle exceeds the index of the honor tier for current
				// honor points: _skipBattle 5 against index 3 is skipped.
				if(dmonster._skipBattle > honor._index)
				{
					continue;
				}
			}
			else if(dmonster._isBoss != DesignMonster.BossType.None)	continue;
			else
			{
				// Grade 3 tests bit 8 (1<<3); a filter of 255 passes it, while 6 (bits 1 and 2)
				// does not.
				if((filter & 1<<dmonster._grade) > 0)
				{
					DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
					if(dmonster._skipBattle > honor._index)
					{
						continue;
					}
				}
				else
				{
					continue;
				}
			}
			
			// Each surviving world becomes one entry, carrying event idx and id when the world has
			// event data.
			QuickCatchMonsterData monsterData = new QuickCatchMonsterData();
			monsterData._worldIdx = world._idx;
			monsterData._worldId = world._worldId;
			monsterData._monsterId = world._findMonsterId;

			MonsterEventData eventData = null;
			if(Global.Instance._GameData.GetEventMonsterData(world._worldId, out eventData))
			{
				monsterData._monsterEventIdx = eventData._idx;
				monsterData._monsterEventId = eventData._eventId;
			}
			
			www._inputParam._catchMonsterDataList.Add(monsterData);
		}

		// Nothing matched: a message is shown, the request is disposed without being sent, and the
		// method returns.
		if(www._inputParam._catchMonsterDataList.Count == 0)
		{
			InstanceMsg.Instance.AddMsg(53696, InstanceMsg.Position.Top, 1.0f);
			www.Dispose();

			popup = null;

			return;
		}

		// The pressed button travels with the request.
		www._reqButton = btn;
		www.Req();

		popup = null;
	}


	/// <summary>
	/// Routes by button name; Close and OK both drop stored greeting rewards before closing.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			Global.Instance._searchReportDataManager.DestroyGreetingRewardItem();
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("OK"))
		{
			Global.Instance._searchReportDataManager.DestroyGreetingRewardItem();
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("SkipBattle"))
		{
			QuickCatchMonster(btn);
		}
	}

	
	/// <summary>
	/// Opens the FindMonster popup for the clicked card's world, unless an expedition is in
	/// progress.
	/// </summary>
	void SelectMonsterCard(UIButton btn)
	{
		if(Global.Instance._GameData._expeditionInfo._isExpedition == true)
		{
			InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top, 1.0f);
			return;
		}
		
		if(Global.Instance._GameData._expeditionInfo._isExpedition == true)	return;

		// The card name was set to the world id by the list builders, so it parses as an integer.
		int worldId = int.Parse(btn.name);
		World world = Global.Instance.GetInventory().GetWorld(worldId);
		if(world == null)	return;
		
		if(world._findMonsterId == 0)	return;
		
		PopupFindMonster popup = PopupManager.Instance.Show<PopupFindMonster>(PopupManager.PopupType.FindMonster, Define.PopupAnimation.Open, true);
		popup.InitPopup(world);
		
		popup = null;
	}

	/// <summary>
	/// Skips the save when no greeting rewards were recorded.
	/// </summary>
	public void SaveGreetingRewardItem()
	{
		if(_rewardItemList.Count > 0)
		{
			Global.Instance._searchReportDataManager.SaveGreetingRewardItem(_rewardItemList);
		}
	}
}
