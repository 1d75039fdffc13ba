/*
 * Shows one shared event production site. It loads the site card and fills its art, name, level
 * and job icon, then lists each participant slot with its character and projected share of the
 * output. _sanctumIdx, set in InitPopup, is the key every refresh uses to re-read the site from
 * the inventory. InitPrefab must run before UpdateSanctumInfo, which instantiates the cached card
 * prefabs. UpdateCharacterInfo reuses the card that UpdateSanctumInfo built for the player's own
 * slot. Buttons route through Message to join, close or lock the site, the last two through
 * confirmation popups and web requests.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupEventSanctum : PopupBase
{
	/// <summary>
	/// Inventory key of the site shown; each refresh re-fetches _newEssenceData with it instead of
	/// trusting the cached copy.
	/// </summary>
	public long		_sanctumIdx;

	private DesignEventEssenceProduction	_designEventEssenceProduction;
	private CharacterCard	_characterCard;
	private NewEssenceData	_newEssenceData;
	private List<NewEssenceUserDetail>	_newEssenceDetailList;
	private GameObject		_prefabCharacterCard;
	private GameObject		_prefabSanctumBlockCard;
	private GameObject 		_sanctumCard;
	
	public void InitPrefab()
	{
		// A card that already exists means the prefabs are loaded, so repeat calls change nothing.
		if(null != _sanctumCard)
			return;
		
		GameObject obj = ResManager.GetObject("World/", "Prefab_AreaSanctumCard2");
			
		Transform tf = transform.Find("SanctumIcon");
		// Clears the icon holder first so only one site card sits under it.
		Util.RemoveChild(tf, true);
		_sanctumCard = NGUITools.AddChild(tf.gameObject, obj);

		_prefabCharacterCard	= ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		_prefabSanctumBlockCard	= ResManager.GetObject("OtherWorld/Prefab/", "Prefab_SanctumBlockCard");
	}
	
	public void InitPopup(GetEventEssenceDetailParamOutput outparam)
	{
		_sanctumIdx	= outparam._eventEssenceIdx;
		
		_newEssenceData = Global.Instance.GetInventory().GetEventEssence(_sanctumIdx);
		// If the inventory has no site for this index, the popup is left unfilled and no prefabs
		// are loaded.
		if(_newEssenceData == null)
			return;

		InitPrefab();

		_designEventEssenceProduction = TableManager.Instance.getEventEssenceProduction(_newEssenceData._essenceId);
		
		UISprite sprite = _sanctumCard.transform.Find("Sanctum").GetComponent<UISprite>();
		sprite.atlas	= ResManager.GetAtlas(_designEventEssenceProduction._folder, _designEventEssenceProduction._atlas);
		sprite.spriteName	= _designEventEssenceProduction._image;
		_sanctumCard.transform.Find("Sanctum").GetComponent<UIButton>().enabled = false;
		
		sprite = _sanctumCard.transform.Find("JobIcon").GetComponent<UISprite>();
		// Only Excavate, Produce and Transport change the job icon; any other value leaves the
		// sprite as it is.
		NewEssenceData.StatType spriteType = (NewEssenceData.StatType)_newEssenceData._needStatType;
		if(spriteType == NewEssenceData.StatType.Excavate)
		{
			sprite.spriteName = "jobicon-excavate";
		}
		else if(spriteType == NewEssenceData.StatType.Produce)
		{
			sprite.spriteName = "jobicon-manage";
		}
		else if(spriteType == NewEssenceData.StatType.Transport)
		{
			sprite.spriteName = "jobicon-labor";
		}
		
		UILabel	label	= _sanctumCard.transform.Find("Name").GetComponent<UILabel>();
		label.text		= TableManager.String(_designEventEssenceProduction._name);
		label.gameObject.SetActive(true);
		
		label	= _sanctumCard.transform.Find("LV").GetComponent<UILabel>();
		label.text	= _designEventEssenceProduction._level.ToString();
		
		UpdateSanctumInfo(outparam._userList);
		
		UpdateLockReqForm();
		
		// A scenario runs only when the design gives a positive scenario ID.
		if(_designEventEssenceProduction._scenario > 0)
			Scenario.CheckScenario(_designEventEssenceProduction._scenario, _newEssenceData._essenceId, null);
	}
	
	/// <summary>
	/// Refreshes the stat panel for the player's own character. It stops when the player is not a
	/// participant, and it relies on _characterCard having been created by UpdateSanctumInfo.
	/// </summary>
	public void UpdateCharacterInfo()
	{
		_newEssenceData = Global.Instance.GetInventory().GetEventEssence(_sanctumIdx);
		if(_newEssenceData == null)
			return;
		
		Transform tf		= transform.Find("CharacterInfo").Find("CharacterStat");
		NewEssenceUser user	= _newEssenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
		if(user == null)
			return;
		
		Character character	= Global.Instance.GetInventory().GetCharacterData(user._charIdx);
		
		_characterCard.setCard(character, BaseCard.CardType.Character_Sacntum_Selected, false, null);
		
		UILabel	label	= null;
		label	= tf.Find("Job").GetComponent<UILabel>();
		if(character != null)
		{
			DesignCharacterJob cj = character.getDesignCharacterJob();
			label.text = TableManager.String(cj._name);
		}
		else
		{
			label.text = string.Empty;
		}
		
		int statPlus = 0;

		label	= tf.Find("StaticLabel1").Find("Stat1").GetComponent<UILabel>();
		// Stat1 shows produce, Stat2 excavate and Stat3 transport; each branch is chosen by
		// _needStatType being 1, 2 or 3, and an empty string is shown when the slot has no
		// character.
		if(_newEssenceData._needStatType == 1)
		{
			label.text = (character == null) ? string.Empty : (character.getProduce() + statPlus).ToString();
		}
		else
		{
			label.text = (character == null) ? string.Empty : character.getProduce().ToString();
		}
		
		label	= tf.Find("StaticLabel2").Find("Stat2").GetComponent<UILabel>();
		if(_newEssenceData._needStatType == 2)
		{
			label.text = (character == null) ? string.Empty : (character.getExcavate() + statPlus).ToString();
		}
		else
		{
			label.text = (character == null) ? string.Empty : character.getExcavate().ToString();
		}
		
		label	= tf.Find("StaticLabel3").Find("Stat3").GetComponent<UILabel>();
		if(_newEssenceData._needStatType == 3)
		{
			label.text = (character == null) ? string.Empty : (character.getTransport() + statPlus).ToString();
		}
		else
		{
			label.text = (character == null) ? string.Empty : character.getTransport().ToString();
		}	
	}
	
	private void SelectCharacterCard(UIButton btn)
	{
		PopupEventSanctumCharacter popup = PopupManager.Instance.Show<PopupEventSanctumCharacter>(PopupManager.PopupType.EventSanctumCharacter, Define.PopupAnimation.Open);
		popup.InitPopupWithEventEssence(_sanctumIdx);
	}

	/// <summary>
	/// Stores the detail list so later refreshes without an argument can rebuild the slots from it.
	/// </summary>
	public void UpdateSanctumInfo(List<NewEssenceUserDetail> userList)
	{
		_newEssenceDetailList = userList;
		UpdateSanctumInfo();	
	}
	
	public void UpdateSanctumInfo()
	{
		_newEssenceData = Global.Instance.GetInventory().GetEventEssence(_sanctumIdx);
		if(_newEssenceData == null)
			return;
		
		Transform tf			= transform.Find("BottomInfo");
		GameObject obj			= ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		Transform resourceTf	= tf.Find("Resouce").Find("ItemIconPosition");
		
		// The resource card is rebuilt on every refresh, so the old one is removed first to stop
		// cards stacking up.
		Util.RemoveChild(resourceTf, true);
		
		Item item = new Item();
		item._designId		= _newEssenceData._materialItemType;
		item._count			= _newEssenceData._materialItemValue;
		item._isCondition	= true;
		
		ItemCard itemCard = NGUITools.AddChild(resourceTf.gameObject, obj).GetComponent<ItemCard>();
		itemCard.setCard(item, BaseCard.CardType.Item_Normal, false, null);
		
		_designEventEssenceProduction = TableManager.Instance.getEventEssenceProduction(_newEssenceData._essenceId);
		
		int makeCount		= _designEventEssenceProduction._makeCount;
		int makeStamp		= _designEventEssenceProduction._makeTime;
		int firstMakeStamp	= _designEventEssenceProduction._makeFirstTime;
		int	makeValue		= _designEventEssenceProduction._makeItemValue;
		int	maxParticipate	= _designEventEssenceProduction._maxCurrentShare;
		
		UILabel	label	= null;
		label				= tf.Find("CountLabel").GetComponent<UILabel>();
		// Passes remaining runs and total runs to the format string: with _makeCount 10 and 3
		// done, the arguments are 7 and 10.
		label.text			= string.Format(TableManager.String(106403), makeCount - _newEssenceData._makeCount, makeCount);
		
		TimeSpan timeStamp	= new TimeSpan();
		// Before the first run the wait is _makeFirstTime minutes, after it _makeTime minutes,
		// both counted from _lastProduceTime and compared with UTC shifted forward nine hours.
		// With last production at 12:00, a 30-minute interval and a shifted clock of 12:10, 20
		// minutes remain; negative values are shown as 0.
		if(_newEssenceData._makeCount == 0)
			timeStamp = _newEssenceData._lastProduceTime.AddMinutes(firstMakeStamp) - DateTime.UtcNow.AddHours(9f);
		else
			timeStamp = _newEssenceData._lastProduceTime.AddMinutes(makeStamp) - DateTime.UtcNow.AddHours(9f);
		
		label				= tf.Find("TimeLabel").GetComponent<UILabel>();
		label.text			= string.Format(TableManager.String(106404), (int)timeStamp.TotalMinutes > 0 ? (int)timeStamp.TotalMinutes : 0);
		
		label				= tf.Find("AmountLabel").GetComponent<UILabel>();
		label.text			= string.Format(TableManager.String(106405), makeValue);
		
		// The slider is elapsed time over the current interval: 10 minutes into a 30-minute wait
		// gives about 0.33. No clamp is applied here.
		TimeSpan diffSpan	= DateTime.UtcNow.AddHours(9f) - _newEssenceData._lastProduceTime;
		UISlider slider		= tf.Find("Slider").GetComponent<UISlider>();

		if(_newEssenceData._makeCount == 0)
			slider.value	= (float)diffSpan.TotalMinutes / firstMakeStamp;
		else
			slider.value	= (float)diffSpan.TotalMinutes / makeStamp;
		
		// Hides the layout groups named 2 up to maxParticipate minus 1; the group named after
		// maxParticipate is then shown and filled.
		for(int i=2; i<maxParticipate; i++)
		{
			Transform tfGroup		= tf.Find(i.ToString());
			if(null != tfGroup)
				tfGroup.gameObject.SetActive(false);
		}
		
		NewEssenceUser user		= _newEssenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
		// -1 means the player holds no slot, so no slot gets the clickable own-slot card.
		int selectedSlot		= user != null ? user._slot : -1;
		
		Transform tfTemp		= tf.Find(maxParticipate.ToString());
		tfTemp.gameObject.SetActive(true);
		Transform tfPlayer;
		
		// Shares are computed once and looked up by slot index inside the loop.
		Dictionary<int, long>	getCountOfEachUser = CalcMakeValue();
    
		// Needs _newEssenceDetailList to hold at least maxParticipate entries and the group to
		// have children Player1 to PlayerN.
		for(var i=0; i<maxParticipate; i++)
		{
			tfPlayer				= tfTemp.Find("Player" + (i + 1));
			UILabel ownerLabel		= tfPlayer.Find("Amount").GetComponent<UILabel>();
			UILabel notJoinLabel	= tfPlayer.Find("NotJoinLabel").GetComponent<UILabel>();
			UILabel notFindLabel	= tfPlayer.Find("NotFindLabel").GetComponent<UILabel>();
			Transform tfPosition	= tfPlayer.Find("CharacterCardPosition");
			
			notJoinLabel.gameObject.SetActive(false);
			notFindLabel.gameObject.SetActive(false);
			
			// A character with _designId 0 counts as an empty seat.
			Character character		= _newEssenceDetailList[i]._character._designId == 0 ? null : _newEssenceDetailList[i]._character;
			
			Util.RemoveChild(tfPosition, true);
			
			// The player's own slot always gets a clickable card, even when empty; Select marks
			// whether a character is placed, and a click opens the character chooser.
			if(i == selectedSlot)
			{
				GameObject card			= NGUITools.AddChild(tfPosition.gameObject, _prefabCharacterCard);
				card.name				= "SelectedCard";
				
				_characterCard			= card.GetComponent<CharacterCard>();
				_characterCard.setCard(character, BaseCard.CardType.Character_Sacntum_Selected, false, null);
				if(character == null)
					_characterCard.Select(false);
				else
					_characterCard.Select(true);
				
				SceneDirector.BuildButtonMessage(card, this, "SelectCharacterCard");
			}
			else
			{
				if(character == null)
				{
					// A positive _userId with no character means someone joined but has placed no
					// character; otherwise the seat is unfilled. On a closed site an unfilled seat
					// shows the block card and neither label.
					bool isJoin = _newEssenceDetailList[i]._userId > 0;
					notFindLabel.gameObject.SetActive(!isJoin);
					notJoinLabel.gameObject.SetActive(isJoin);
					
					if(_newEssenceData._isClosed == true 
						&& _newEssenceDetailList[i]._userId < 1)
					{
						NGUITools.AddChild(tfPosition.gameObject, _prefabSanctumBlockCard);
						notJoinLabel.gameObject.SetActive(false);
						notFindLabel.gameObject.SetActive(false);
					}
				}
				else
				{
					GameObject card	= NGUITools.AddChild(tfPosition.gameObject, _prefabCharacterCard);
					card.name		= "SelectedCard";
					
					CharacterCard otherCard	= card.GetComponent<CharacterCard>();
					otherCard.Select(false);
					otherCard.setCard(character, BaseCard.CardType.Character_Sacntum_Selected, false, null);
				}
			}

			// Null means no participant qualified, so every slot shows 0; slots missing from the
			// result also show 0 through the TryGetValue default.
			if(getCountOfEachUser == null)
				ownerLabel.text = "0";
			else
			{
				long count = 0;
				getCountOfEachUser.TryGetValue(i, out count);
				ownerLabel.text = string.Format("{0:N0}", count);
			}
		}
	}
	
	/// <summary>
	/// The Block button stays visible only while the site is open; this reads _newEssenceData, so
	/// it must run after the data is loaded.
	/// </summary>
	public void UpdateLockReqForm()
	{
		Transform tf		= transform.Find("Block");
		if(null != tf)
			tf.gameObject.SetActive(!_newEssenceData._isClosed);
	}
	
	/// <summary>
	/// Opens the join popup only when the player is a participant, has placed a character and has
	/// runs left. With _makeCount 10, 3 done and _remainCount 5, myMake is 2 and the popup opens;
	/// with _remainCount 7 it is 0 and a message shows instead.
	/// </summary>
	public void RequestAttend(UIButton btn)
	{
		NewEssenceUser user		= _newEssenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
		if(user == null)
			return;
		
		if(user._charIdx == 0)
		{
			InstanceMsg.Instance.AddMsg(53692, InstanceMsg.Position.Top, 1f);
			return;
		}
		int makeCount = 0;
		_designEventEssenceProduction = TableManager.Instance.getEventEssenceProduction(_newEssenceData._essenceId);
		makeCount		= _designEventEssenceProduction._makeCount;
		
		int myMake = makeCount - _newEssenceData._makeCount - user._remainCount;
		if(myMake <= 0)
		{
			InstanceMsg.Instance.AddMsg(53693, InstanceMsg.Position.Top, 1f);
			return;
		}
		
		PopupEventSanctumJoin popup = PopupManager.Instance.Show<PopupEventSanctumJoin>(PopupManager.PopupType.EventSanctumJoin, Define.PopupAnimation.Open);
		popup.InitPopupWithEventEssence(_newEssenceData._idx);
	}

	/// <summary>
	/// Projects each producing slot's share of _makeItemValue, keyed by slot. Only joined users
	/// with remaining runs, a placed character and a nonzero stat count. Each one's weight is their
	/// stat minus the lowest counted stat plus a bonus for their rank, scaled by SANCTUM_BALANCE
	/// and truncated. Shares are then split in proportion to the weights.
	/// </summary>
	public Dictionary<int, long> CalcMakeValue()
	{
		List<NewEssenceUser> copyUserList = new List<NewEssenceUser>();
		foreach(var user in _newEssenceData._userList)
		{
			if(user._userId == 0)
				continue;
			
			if(user._remainCount == 0)
				continue;
			
			if(user._charIdx == 0 || user._charStat == 0)
				continue;
			
			// Works on new copies so the sort does not reorder the site's own user list.
			NewEssenceUser temp	= new NewEssenceUser(user._userId, 
													user._slot, 
													user._charIdx, 
													user._charStat, 
													user._remainCount, 
													user._getEssence);
			
			copyUserList.Add(temp);
		}
		
		if(copyUserList.Count == 0)
			return null;
		
		//내림 차순
		copyUserList.Sort(SortByStat);
		Dictionary<int, long>	result	= new Dictionary<int, long>();
		// Parsed with the invariant culture so the decimal separator does not depend on device
		// locale; a value that does not parse throws.
		double						banlace = double.Parse(TableManager.GameConfig("SANCTUM_BALANCE"), System.Globalization.CultureInfo.InvariantCulture);
		string[] rankArr			= TableManager.GameConfig("SANCTUM_BALANCERANK").Split(new string[]{","}, StringSplitOptions.RemoveEmptyEntries);
		string[] valueArr			= TableManager.GameConfig("SANCTUM_BALANCEVALUE").Split(new string[]{","}, StringSplitOptions.RemoveEmptyEntries);
		Dictionary<int, int>	extraPoint = new Dictionary<int, int>();
		// Rank and value lists are parallel and must line up, and ranks 1 up to the number of
		// qualifying users must be present, or the lookup below throws.
		for(var i=0; i<valueArr.Length; i++)
		{
			extraPoint.Add(int.Parse(rankArr[i]), int.Parse(valueArr[i]));
		}
		
		List<int>	countList = new List<int>();
		// After the descending sort, the last entry holds the lowest stat.
		int			minimalStat = copyUserList[copyUserList.Count - 1]._charStat;
		int			totalCount = 0;
		
		for(var j=0; j<copyUserList.Count; j++)
		{
			int statPoint= copyUserList[j]._charStat;
			// With stats 50, 40 and 30, rank bonuses 3, 2 and 1 and a balance of 1.0, the weights
			// are 23, 12 and 1, so totalCount is 36.
			int count = statPoint - minimalStat + extraPoint[j + 1];
			count = (int)Math.Truncate(count * banlace);
			countList.Add(count);
			
			totalCount += count;
		}
		
		_designEventEssenceProduction = TableManager.Instance.getEventEssenceProduction(_newEssenceData._essenceId);
		int	row = _designEventEssenceProduction._makeItemValue;
        
        for(var k=0; k<copyUserList.Count; k++)
        {		
			// Zero weights are skipped, which also avoids dividing by a zero total when every
			// weight is 0.
			if(countList[k] == 0)
				continue;
            // Continuing the example with _makeItemValue 100: 63, 33 and 2 after truncation, so
            // the shares can add up to less than the full amount.
            int value = (int)Math.Truncate(row * (countList[k] / (double)totalCount));
			result.Add(copyUserList[k]._slot, value);
        }

		return result;
	}
	
	public override void Message(UIButton btn)
	{
		if( btn.gameObject.name.Equals("Close") )
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Cancel") == true)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 106509, CloseSanctum);
		}
		else if(btn.gameObject.name.Equals("JoinBtn"))
		{
			RequestAttend(btn);
		}
		else if(btn.gameObject.name.Equals("Block") == true)
		{
			// Opens a buy popup priced at the design's _blockade value, and its confirm button
			// comes back to LockCallBack.
			int lockPrice = 0;
			_designEventEssenceProduction = TableManager.Instance.getEventEssenceProduction(_newEssenceData._essenceId);
			lockPrice = _designEventEssenceProduction._blockade;
			PopupBuySell.eType		type	= PopupBuySell.eType.Lock_EventEssence;
			PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open);
			popup._callBackScript = LockCallBack;
			popup.InitPopup(type, Convert.ToInt64(lockPrice), 2);
		}
	}
	
	/// <summary>
	/// On Ok it checks, in this order, that cash plus event cash covers the price, that the site
	/// still has a free seat and that it is not already closed, and only then sends the lock
	/// request.
	/// </summary>
	private void LockCallBack(UIButton btn, PopupBuySell script)
	{
		if(btn.name.Equals("Ok") == true)
		{
			if(Global.Instance._GameData._cash + Global.Instance._GameData._eventCash < script.getPrice())
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 60010, callbackCashShop);
				return;
			}
			
			int	currShare = 0;
			// Seats are counted by a positive _userId, the same test the slot list uses for joined
			// users.
			foreach(var user in _newEssenceData._userList)
			{
				if(user._userId > 0)
					currShare++;
			}
			
			_designEventEssenceProduction = TableManager.Instance.getEventEssenceProduction(_newEssenceData._essenceId);
		  	int maxShare = _designEventEssenceProduction._maxCurrentShare;
		  	
			if(maxShare <= currShare)
			{
				InstanceMsg.Instance.AddMsg(106418, InstanceMsg.Position.Top, 1f);
				return;
			}
			
			if( _newEssenceData._isClosed )
			{
				InstanceMsg.Instance.AddMsg(106421, InstanceMsg.Position.Top, 1f);
				return;
			}
			
			WWWLockEventEssence api = WebConnector.Instance.Add<WWWLockEventEssence>();
			api._inputParam._eventEssenceIdx = _newEssenceData._idx;
			api._reqButton = btn;
			api.Req();
		}
	}
	
	private void callbackCashShop(GameObject obj, UIButton btn)
	{
		// The message box is closed whichever button was pressed; only Yes opens the quick shop.
		if(btn.gameObject.name.Equals("Yes"))
		{
			PopupQuickShopList.QuickShop(2);
		}
		MsgBox.Instance.Close(obj);
	}
	
	private void CloseSanctum(GameObject popupObj, UIButton btn)
	{
		if( btn.gameObject.name.Equals("Yes") == true )
		{
			// Finds the world that holds this site so the close request carries the world's index
			// and ID.
			World	inWorld		= Global.Instance.GetInventory().GetWorldByEventEssenceIdx(_sanctumIdx);

			WWWCloseEventEssence api = WebConnector.Instance.Add<WWWCloseEventEssence>();
			api._inputParam._worldIdx			= inWorld._idx;
			api._inputParam._worldId			= inWorld._worldId;
			api._inputParam._eventEssenceIdx	= _newEssenceData._idx;
			api._inputParam._eventEssenceId		= _newEssenceData._essenceId;
			api._reqButton						= btn;
			api.Req();
		}
		
		MsgBox.Instance.Close(popupObj);
	}
	
	/// <summary>
	/// Sorts in descending order by comparing the second user to the first: stats 40 and 50 give a
	/// positive result, so the 50 comes first.
	/// </summary>
	private static int SortByStat(NewEssenceUser user1, NewEssenceUser user2)
	{   
		return user2._charStat.CompareTo(user1._charStat);
	}	
}
