/*
 * Fills one row of a mission list and handles the row's buttons. InitData stores the row position
 * and the mission design record, looks up the mission's group, then calls RefreshInfo. RefreshInfo
 * rebuilds the row from the player's inventory: background tint, description, reward card and
 * label, progress bar and progress text. It then shows exactly one of the four state buttons (Ing,
 * GoMission, GetReward, RewardClear). Clicks reach Message through the handler registered in
 * Awake. GoMission follows the mission's link, using PopupLinkType for popup links, while
 * GetReward checks inventory room and sends a reward request.
 */
using UnityEngine;

public class CompMission : MonoBehaviour
{
	/// <summary>
	/// Row position in the list; only its parity is used, to stripe the background.
	/// </summary>
	int _showIndex;
	/// <summary>
	/// Player's runtime record for this mission, re-read on every refresh; null when the inventory
	/// has none, which the row treats as zero progress and an unclaimed reward.
	/// </summary>
	Mission _mission;
	DesignMission _data;
	DesignMissionGroup _groupData;

	void Awake()
	{
		// Routes presses of any button under this row to Message, which tells them apart by object
		// name.
		SceneDirector.BuildButtonMessage(gameObject, this, "Message");
	}

	public void InitData(int showIndex, DesignMission data)
	{
		_showIndex = showIndex;
		_data = data;
		// The group is fetched once here, and RefreshInfo reads its _type for colors, so InitData
		// has to run before any RefreshInfo call.
		_groupData = TableManager.Instance.GetMissionGroup(_data._missionGroupID);
		RefreshInfo();
	}

	public void RefreshInfo()
	{
		// Read again on each refresh so that claimed and progress state follow the latest
		// inventory.
		_mission = Global.Instance.GetInventory().GetMission(_data._id);

		UISprite sprite = null;
		UILabel label = null;

		sprite = transform.Find("Background").GetComponent<UISprite>();
		// Even rows are tinted by group type and odd rows get a neutral tint, all with 35 as the
		// fourth component; for example, showIndex 4 in a Normal group gets 139, 189, 221.
		if (_showIndex % 2 == 0)
		{
			if (_groupData._type == DesignMissionGroup.MissionType.Normal)
				sprite.color = Util.GetColor(139, 189, 221, 35);
			else
				sprite.color = Util.GetColor(255, 100, 126, 35);
		}
		else
		{
			sprite.color = Util.GetColor(0, 0, 0, 35);
		}

		// Desc
		label = transform.Find("Desc").GetComponent<UILabel>();
		label.text = _data.GetDesc();

		Transform itemPosition = transform.Find("ItemPosition");
		// The old reward card is removed first, so calling RefreshInfo again does not stack cards
		// under ItemPosition.
		Util.RemoveChild(itemPosition, true);

		// RewardLabel
		label = transform.Find("RewardLabel").GetComponent<UILabel>();
		// A reward id of 0 or less means no reward: no card and an empty label. If the item lookup
		// returns null, a card is still added but is never set, and the label is not written.
		if (_data._rewardID > 0)
		{
			GameObject go = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
			GameObject ctNew = NGUITools.AddChild(itemPosition.gameObject, go);
			ItemCard compItemCard = ctNew.GetComponent<ItemCard>();
			DesignItem designItem = TableManager.Instance.GetDesignItem(_data._rewardID);
			if(designItem != null) {
				Item item = new Item();
				item._designId = _data._rewardID;
				item._count = _data._rewardValue;
				item._isCondition = true;

				compItemCard.setCard(item, BaseCard.CardType.Item_Normal);

				// 돈은 다르게
				if (designItem._type == 99 && designItem._detailType == 1)
					label.text = string.Format(TableManager.String(100021), _data._rewardValue);
				else
					label.text = string.Format(TableManager.String(100022), TableManager.String(designItem._name), _data._rewardValue);
			}
		}
		else
		{
			label.text = string.Empty;
		}

		UISlider progress = transform.Find("Progress").GetComponent<UISlider>();
		// This inventory fraction also decides the button state further down; any value below 1
		// counts as unfinished.
		progress.value = Global.Instance.GetInventory().GetMissionProgress(_data._id);

		// ProgressLabel
		label = transform.Find("ProgressLabel").GetComponent<UILabel>();
		// Honor level-up missions ignore inventory counts and use _missionValue as an honor table
		// key, then compare table indices to show a binary result.
		if (_data._missionCondition == DesignMission.Condition.Honor_LevelUp)
		{
			DesignHonor designHonor = TableManager.Instance.GetDesignHonor(_data._missionValue);	// 달성해야하는 명예
			DesignHonor designMyHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);	// 내 명예
			// For example, a target honor index of 5 against the player's index of 3 shows "0 /
			// 1"; an equal or higher index shows "1 / 1".
			if (designMyHonor._index < designHonor._index)
				label.text = "0 / 1";
			else
				label.text = "1 / 1";
		}
		else
		{
			// With no inventory record, the text is 0 over the design target value.
			if (_mission == null)
				label.text = string.Format("{0} / {1}", 0, _data._missionValue);
			else
			{
				// Fixed-value missions show only done or not done; for example, cur 40 and max 100
				// shows "0 / 1".
				if (_data.IsFixedValue())
				{
					if (_mission._curValue < _mission._maxValue)
						label.text = "0 / 1";
					else
						label.text = "1 / 1";
				}
				else
				{
					label.text = string.Format("{0} / {1}", _mission._curValue, _mission._maxValue);
				}
			}
		}

		GameObject ingButton = transform.Find("Ing").gameObject;
		GameObject getButton = transform.Find("GetReward").gameObject;
		GameObject clearButton = transform.Find("RewardClear").gameObject;
		GameObject gotoButton = transform.Find("GoMission").gameObject;

		// A local copy lets the ranking lock below hide GoMission without touching the design
		// data; Message still reads _data._linkType directly.
		DesignMission.LinkType linkType = _data._linkType;
		if (linkType != DesignMission.LinkType.None)
		{
			if (_data._missionCondition == DesignMission.Condition.Ranking_Win
				|| _data._missionCondition == DesignMission.Condition.Ranking_RankUp
				|| _data._missionCondition == DesignMission.Condition.Ranking_Reward_Day
				|| _data._missionCondition == DesignMission.Condition.Ranking_Reward_Week
				|| _data._missionCondition == DesignMission.Condition.Play_Ranking)
			{
				// Ranking-related missions keep their link only once the player's honor index
				// reaches the MENUOPEN_PVP config value; int.Parse throws if that value is not an
				// integer.
				int needHonorIndex = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_PVP"));
				DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
				if (honor._index < needHonorIndex)
					linkType = DesignMission.LinkType.None;
			}
		}

		// Unfinished: Ing shows when there is no usable link, otherwise GoMission shows with a
		// sprite chosen by group type. Both reward buttons are hidden.
		if (progress.value < 1f)
		{
			if (linkType == DesignMission.LinkType.None)
			{
				ingButton.SetActive(true);
				gotoButton.SetActive(false);
			}
			else
			{
				ingButton.SetActive(false);
				UIButton uiBtn = gotoButton.GetComponent<UIButton>();
				if (_groupData._type == DesignMissionGroup.MissionType.Normal)
					uiBtn.normalSprite = "reward_btn_02";
				else
					uiBtn.normalSprite = "reward_btn_02_red";
				gotoButton.SetActive(true);
			}
			getButton.SetActive(false);
			clearButton.SetActive(false);
		}
		else
		{
			// Ing
			ingButton.SetActive(false);
			gotoButton.SetActive(false);

			// Finished: RewardClear shows once the reward is claimed, otherwise GetReward; a null
			// mission counts as unclaimed.
			if (_mission != null && _mission._isReward)
			{
				getButton.SetActive(false);
				clearButton.SetActive(true);
			}
			else
			{
				getButton.SetActive(true);
				clearButton.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Maps each popup link type to showing its popup and calling InitPopup. Guild and Rumor
	/// instead start a web request with open flags, and types not listed do nothing.
	/// </summary>
	public static void PopupLinkType(DesignMission.PopupLinkType type)
	{
		if (type == DesignMission.PopupLinkType.Pvp)
		{
			PopupPvp popupPvp = PopupManager.Instance.Show<PopupPvp>(PopupManager.PopupType.Pvp);
			popupPvp.InitPopup();
		}
		else if (type == DesignMission.PopupLinkType.FastSearch)
		{
			PopupFastSearch popupFastSearch = PopupManager.Instance.Show<PopupFastSearch>(PopupManager.PopupType.FastSearch, Define.PopupAnimation.None, false);
			popupFastSearch.InitPopup();
		}
		else if (type == DesignMission.PopupLinkType.Scroll_Shop)
		{
			PopupFacility2 popupFacility2 = PopupManager.Instance.Show<PopupFacility2>(PopupManager.PopupType.Facility2);
			popupFacility2.InitPopup(98, 0);
		}
		else if (type == DesignMission.PopupLinkType.Inventory_Character)
		{
			PopupCharacterInfo popupCharacterInfo = PopupManager.Instance.Show<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
			popupCharacterInfo.InitPopup(false);
		}
		else if (type == DesignMission.PopupLinkType.Inventory_Monster)
		{
			PopupMonster popupMonster = PopupManager.Instance.Show<PopupMonster>(PopupManager.PopupType.Monster);
			popupMonster.InitPopup();
		}
		else if (type == DesignMission.PopupLinkType.Inventory_Item)
		{
			PopupItemInfo popupItemInfo = PopupManager.Instance.Show<PopupItemInfo>(PopupManager.PopupType.ItemInfo);
			popupItemInfo.InitPopup(false);
		}
		else if (type == DesignMission.PopupLinkType.Character_Combine)
		{
			PopupCharacterCombine popupCharacterCombine = PopupManager.Instance.Show<PopupCharacterCombine>(PopupManager.PopupType.CharacterCombine);
			popupCharacterCombine.InitPopup();
		}
		else if (type == DesignMission.PopupLinkType.Search)
		{
			PopupSearch popupSearch = PopupManager.Instance.Show<PopupSearch>(PopupManager.PopupType.Search);
			popupSearch.InitPopup();
		}
		else if (type == DesignMission.PopupLinkType.DungeonManage)
		{
			PopupDungeonManage popupDungeonManage = PopupManager.Instance.Show<PopupDungeonManage>(PopupManager.PopupType.DungeonManage);
			popupDungeonManage.InitPopup();
		}
		else if (type == DesignMission.PopupLinkType.Auction_Sell)
		{
			PopupAuction popupAuction = PopupManager.Instance.Show<PopupAuction>(PopupManager.PopupType.Auction);
			popupAuction.InitPopup(PopupAuction.eTab.sell);
		}
		else if (type == DesignMission.PopupLinkType.Guild)
		{
			WWWGetGuildId wwwGetGuildId = WebConnector.Instance.Add<WWWGetGuildId>();
			wwwGetGuildId._inputParam._isOpenGuild = true;
			wwwGetGuildId.Req();
		}
		else if (type == DesignMission.PopupLinkType.Industry)
		{
			PopupIndustry popupIndusrty = PopupManager.Instance.Show<PopupIndustry>(PopupManager.PopupType.Industry);
			popupIndusrty.InitPopup();
		}
		else if (type == DesignMission.PopupLinkType.Expedition)
		{
			PopupExpedition popupExpedition = PopupManager.Instance.Show<PopupExpedition>(PopupManager.PopupType.Expedition);
			popupExpedition.InitPopup();
		}
		else if (type == DesignMission.PopupLinkType.Rumor)
		{
			WWWGetRumor wwwGetRumor = WebConnector.Instance.Add<WWWGetRumor>();
			wwwGetRumor.Req(GetRumorParamInput.eType.eOpen);
		}
		else if (type == DesignMission.PopupLinkType.Pub)
		{
			PopupPub popupPub = PopupManager.Instance.Show<PopupPub>(PopupManager.PopupType.Pub);
			popupPub.InitPopup();
		}
		else if (type == DesignMission.PopupLinkType.Auction_State)
		{
			PopupAuction popupAuction = PopupManager.Instance.Show<PopupAuction>(PopupManager.PopupType.Auction);
			popupAuction.InitPopup(PopupAuction.eTab.state);
		}
		else if (type == DesignMission.PopupLinkType.Auction_Buy)
		{
			PopupAuction popupAuction = PopupManager.Instance.Show<PopupAuction>(PopupManager.PopupType.Auction);
			popupAuction.InitPopup(PopupAuction.eTab.buy);
		}
		else if (type == DesignMission.PopupLinkType.Collection)
		{
			PopupCollection popupCollection = PopupManager.Instance.Show<PopupCollection>(PopupManager.PopupType.Collection);
			popupCollection.InitPopup(DesignCollection.eType.eEvent);
		}
	}

	public void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("GoMission"))
		{
			// The shared PopupMission._missionGuide flag blocks repeated GoMission presses; this
			// method sets it and never clears it.
			if (PopupMission._missionGuide)
				return;
			PopupMission._missionGuide = true;

			if (_data._linkType == DesignMission.LinkType.Popup)
			{
				// _linkValue holds an integer for Popup and Tutorial links and a scene name for
				// Scene links; int.Parse throws on non-numeric text.
				DesignMission.PopupLinkType popupType = (DesignMission.PopupLinkType)int.Parse(_data._linkValue);
				PopupLinkType(popupType);
			}
			else if (_data._linkType == DesignMission.LinkType.Scene)
			{
				SceneDirector.ChangeScene(_data._linkValue);
			}
			else if (_data._linkType == DesignMission.LinkType.Tutorial)
			{
				int index = int.Parse(_data._linkValue);

				// 튜토리얼 미션은 훝어볼 수 는 있지만 시작할 수는 없다.
				if (Tutorial.IsTutorial() == false)
				{
					Tutorial.Instance.StartTutorial(index);
				}
			}

			// All three mission popup types are closed whatever the link kind, so navigation works
			// from whichever list holds this row.
			PopupManager.Instance.Close(PopupManager.PopupType.Mission, Define.PopupAnimation.Close);
			PopupManager.Instance.Close(PopupManager.PopupType.MissionBeginner, Define.PopupAnimation.Close);
			PopupManager.Instance.Close(PopupManager.PopupType.MissionDaily, Define.PopupAnimation.Close);

		}
		else if (btn.gameObject.name.Equals("GetReward"))
		{
			// 캐릭터, 몬스터, 장비소환서 보상일 경우 인벤토리 공간 체크
			if (_data._rewardID > 0)
			{
				// Only character, monster and item summon rewards get a capacity check; any other
				// reward goes straight to the request.
				DesignItem designItem = TableManager.Instance.GetDesignItem(_data._rewardID);
				if (designItem._useFunctionType == DesignItem.functionType.character || designItem._useFunctionType == DesignItem.functionType.gachaCharacter)
				{
					if (Global.Instance._GameData.isCharacterFull())
					{
						InstanceMsg.Instance.AddMsg(TableManager.String(100016), InstanceMsg.Position.Center, 1.0f);
						return;
					}
				}
				else if (designItem._useFunctionType == DesignItem.functionType.monster || designItem._useFunctionType == DesignItem.functionType.gachaMonster)
				{
					// The monster and item checks pass the reward count, while the character check
					// takes no count.
					if (Global.Instance._GameData.isMonsterFull(_data._rewardValue))
					{
						InstanceMsg.Instance.AddMsg(TableManager.String(100017), InstanceMsg.Position.Center, 1.0f);
						return;
					}
				}
				else if (designItem._useFunctionType == DesignItem.functionType.gachaItem)
				{
					if (Global.Instance._GameData.isItemFull(_data._rewardValue))
					{
						InstanceMsg.Instance.AddMsg(TableManager.String(53562), InstanceMsg.Position.Center, 1.0f);
						return;
					}
				}
			}

			// The request is for this single mission (_isGroup false) and carries the pressed
			// button; the completed daily mission count is read from inventory at send time.
			WWWMissionReward www = WebConnector.Instance.Add<WWWMissionReward>();
			www._inputParam._isGroup = false;
			www._inputParam._missionID = _data._id;
			www._reqButton = btn;
			www._inputParam._completedDailyMissionCount = Global.Instance.GetInventory().GetCompletedDailyMissionCount();
			www.Req();
		}
	}
}
