/*
 * Shows one invite-type event sanctum: its icon, job, material and reward cards, run count, timer,
 * progress, the local user's share and a card per participant slot. InitPopup loads the essence
 * from the inventory by index, builds the prefabs once and then calls UpdateSanctumInfo, which can
 * also be called later with a new user list to redraw. A user's output comes from a power formula
 * driven by four config values. CalcMakeValue applies it to every eligible user, and
 * CalcMakeValueInvite applies it only to the local user. Buttons go through Message to close or
 * give up, join, lock the sanctum through a paid buy popup, or invite friends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupInviteSanctum : PopupBase {

	/// <summary>
	/// Inventory index of the essence shown; InitPopup sets it, and every later inventory lookup
	/// uses it.
	/// </summary>
	public long _sanctumIdx;
	private DesignEventEssenceInvite	_designEventEssenceInvite;
	private CharacterCard				_characterCard;
	private NewEssenceData				_newEssenceData;
	/// <summary>
	/// Per-slot details read by position in UpdateSanctumInfo, so the list must hold at least
	/// _maxCurrentShare entries.
	/// </summary>
	private List<NewEssenceUserDetail>	_newEssenceDetailList;
	private ItemCardDropToolTip 		_itemCardDropToolTip;
	private GameObject				_prefabCharacterCard;
	private GameObject				_prefabSanctumBlockCard;
	/// <summary>
	/// Non-null once InitPrefab has run, and that makes later InitPrefab calls do nothing.
	/// </summary>
	private GameObject				_sanctumCard; 					// Card

	public NewEssenceData getEssenceData()
	{
		return _newEssenceData;
	}

	public void InitPrefab() {
		// Prefabs, the sanctum card and the tooltip component are created only once per popup, and
		// repeated InitPopup calls reuse them.
		if(null != _sanctumCard) return;
		
		GameObject prefab_sanctumcard = ResManager.GetObject ("World/", "Prefab_AreaSanctumCard2");
		Transform parent = transform.Find("SanctumIcon");
		Util.RemoveChild(parent, true);
		_sanctumCard = NGUITools.AddChild(parent.gameObject, prefab_sanctumcard);
		
		_prefabCharacterCard = ResManager.GetObject ("Prefab/Object/", "Prefab_CharacterCard");
		_prefabSanctumBlockCard = ResManager.GetObject ("OtherWorld/Prefab/", "Prefab_SanctumBlockCard"); 	// 레벨 제한
		
		_itemCardDropToolTip = gameObject.AddComponent<ItemCardDropToolTip>();
		// Adds this panel's depth plus 5 to the tooltip's own depth, so drop tooltips draw above
		// the popup.
		_itemCardDropToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;
	}
	
	public void InitPopup(GetEventEssenceDetailParamOutput outparam) {
		_sanctumIdx = outparam._eventEssenceIdx;
		_newEssenceData = Global.Instance.GetInventory().GetEventEssence(_sanctumIdx);
		// If the essence is not in the inventory, nothing below runs (not even InitPrefab) and the
		// popup stays unfilled.
		if(_newEssenceData == null) {
			return;
		}

		InitPrefab ();
		
		// 디자인 데이터
		_designEventEssenceInvite = TableManager.Instance.getEventEssenceInvite(_newEssenceData._essenceId);
		
		// 성역 아이콘
		UISprite icon = _sanctumCard.transform.Find("Sanctum").GetComponent<UISprite>();
		icon.atlas = ResManager.GetAtlas(_designEventEssenceInvite._folder, _designEventEssenceInvite._atlas);
		icon.spriteName = _designEventEssenceInvite._image;
		
		// The icon is for display only: with its button and collider off, tapping it does nothing.
		icon.gameObject.GetComponent<UIButton>().enabled = false;
		icon.gameObject.GetComponent<BoxCollider>().enabled = false;
		
		// 직업 아이콘
		icon = _sanctumCard.transform.Find("JobIcon").GetComponent<UISprite>();
		// _needStatType picks the job icon, and a value that matches none of the three leaves the
		// prefab's default sprite.
		NewEssenceData.StatType type = (NewEssenceData.StatType)_newEssenceData._needStatType;
		if(type == NewEssenceData.StatType.Excavate) {
			icon.spriteName = "jobicon-excavate";
		}
		else if(type == NewEssenceData.StatType.Produce) {
			icon.spriteName = "jobicon-manage";
		}
		else if(type == NewEssenceData.StatType.Transport) {
			icon.spriteName = "jobicon-labor";
		}
		
		//초대 button
		GameObject buttonInvite = transform.Find ("Invite").gameObject;		
		// Shown only while no invite request data exists for this index; UpdateSanctumInfo then
		// also requires the user to be a participant.
		buttonInvite.gameObject.SetActive(null == Global.Instance._GameData.FindEventEssenceInviteRequestData(_sanctumIdx));
		
		// 성역 이름
		{
			UILabel labelName = _sanctumCard.transform.Find ("Name").GetComponent<UILabel>();
			labelName.text = TableManager.String (_designEventEssenceInvite._name);
			labelName.gameObject.SetActive (true);
		}
		// 도로 레벨
		UILabel label = _sanctumCard.transform.Find ("LV").GetComponent<UILabel>();
		label.text = "" + _designEventEssenceInvite._level;
		
		// UpdateSanctumInfo reads _designEventEssenceInvite and the prefabs set above, so it must
		// run after them.
		UpdateSanctumInfo(outparam._userList);
		
		UpdateLockReqForm();
		
		// A positive _scenarioAfterBattle id triggers a scenario check for this essence once the
		// UI is built.
		if(0 < _designEventEssenceInvite._scenarioAfterBattle) {
			Scenario.CheckScenario(_designEventEssenceInvite._scenarioAfterBattle, _newEssenceData._essenceId);
		}
	}
	
	private void SelectCharacterCard(UIButton btn){
		PopupEventSanctumCharacter popup = PopupManager.Instance.Show<PopupEventSanctumCharacter>(PopupManager.PopupType.EventSanctumCharacter, Define.PopupAnimation.Open);
		popup.InitPopupWithEventEssence (_sanctumIdx);
	}

	/// <summary>
	/// Stores the server's per-slot details, then redraws everything from them.
	/// </summary>
	public void UpdateSanctumInfo(List<NewEssenceUserDetail> userList) {
		_newEssenceDetailList = userList;
		UpdateSanctumInfo ();
	}
	
	public void UpdateSanctumInfo() {
		// Takes the latest essence from the inventory when it is there and otherwise keeps the
		// last known copy; with neither, it returns without drawing.
		if(Global.Instance.GetInventory().GetEventEssence(_sanctumIdx) != null) {
			_newEssenceData = Global.Instance.GetInventory().GetEventEssence(_sanctumIdx);			
		}
		if(_newEssenceData == null) return;
		
		Transform root = transform.Find("BottomInfo");
		
		// 제작에 필요한 아이템
		GameObject prefab_itemIcon = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		
		Transform parent = root.Find("Resouce").Find("ItemIconPosition");
		// The old icons are removed first so that repeated refreshes do not stack cards.
		Util.RemoveChild(parent, true);
		
		Item item = new Item();
		item._designId = _newEssenceData._materialItemType;
		item._count = _newEssenceData._materialItemValue;	
		item._isCondition = true;
		ItemCard card = NGUITools.AddChild(parent.gameObject, prefab_itemIcon).GetComponent<ItemCard>();	
		card.setCard(item, BaseCard.CardType.Item_Normal, false, _itemCardDropToolTip);
		
		// 보상
		parent = root.Find("RewardItemIconPosition");
		Util.RemoveChild(parent, true);

		Item makeItem = new Item();
		makeItem._designId = _designEventEssenceInvite._makeItemType;
		makeItem._count = _designEventEssenceInvite._makeItemValue;
		makeItem._isCondition = true;
		card = NGUITools.AddChild(parent.gameObject, prefab_itemIcon).GetComponent<ItemCard>();	
		card.setCard(makeItem, BaseCard.CardType.Item_Invite_Sanctum, false, _itemCardDropToolTip);
		
		_designEventEssenceInvite = TableManager.Instance.getEventEssenceInvite (_newEssenceData._essenceId);
		
		int totalCount = _designEventEssenceInvite._makeCount;
		int makeTime = _designEventEssenceInvite._makeTime;
		int firstMakeTime = _designEventEssenceInvite._makeFirstTime;
		int maxCurrentShare = _designEventEssenceInvite._maxCurrentShare;
		
		UILabel countLabel = null;
		
		// 제작횟수
		countLabel = root.Find("CountLabel").GetComponent<UILabel>();
		// Remaining runs are the total minus those done; for example, _makeCount 5 with 2 done
		// shows 3 of 5.
		countLabel.text = string.Format(TableManager.String(106403), totalCount - _newEssenceData._makeCount, totalCount);

		// 남은 시간
		TimeSpan spanTime;
		// The first run waits _makeFirstTime minutes after _lastProduceTime, and later runs wait
		// _makeTime minutes.
		if(_newEssenceData._makeCount == 0) {
			// The current time is taken as UTC plus 9 hours, and _lastProduceTime is compared in
			// that offset.
			spanTime = _newEssenceData._lastProduceTime.AddMinutes(firstMakeTime) - DateTime.UtcNow.AddHours(9);
		}else {
			spanTime = _newEssenceData._lastProduceTime.AddMinutes(makeTime) - DateTime.UtcNow.AddHours(9);
		}

		countLabel = root.Find("TimeLabel").GetComponent<UILabel>();
		// Negative time is shown as 0. For example, a last run at 10:00 with makeTime 30, seen at
		// 10:20, shows 10 minutes.
		countLabel.text = string.Format(TableManager.String(106404), (int)spanTime.TotalMinutes > 0 ? (int)spanTime.TotalMinutes : 0);

		// 참가 여부
		bool connected = false;
		// The local user counts as connected only if the essence lists them, and only then is
		// their share computed.
		NewEssenceUser user = _newEssenceData.GetEventEssenceUser (Global.Instance._GameData._userId);
		long distMakeValue = 0;
		if(user != null) {
			connected = true;
		}
		if(connected) {
			CalcMakeValueInvite(user._charIdx, out distMakeValue);
		}
		
		// Non-participants see no Invite, Cancel or JoinBtn, and Invite also stays hidden while
		// invite request data exists.
		transform.Find("Invite").gameObject.SetActive(connected && null == Global.Instance._GameData.FindEventEssenceInviteRequestData(_sanctumIdx));
		transform.Find("Cancel").gameObject.SetActive(connected);
		transform.Find("JoinBtn").gameObject.SetActive(connected);

		// 현재 생성량
		countLabel = root.Find("AmountLabel").GetComponent<UILabel>();
		
		countLabel.text = string.Format(TableManager.String(106405), distMakeValue);
		
		// 생성 진행상황		
		TimeSpan deltaTime = DateTime.UtcNow.AddHours(9) - _newEssenceData._lastProduceTime;
		UISlider progress = root.Find("Slider").GetComponent<UISlider>();
		
		if(_newEssenceData._makeCount == 0) {
			progress.value = (float)deltaTime.TotalMinutes / firstMakeTime;
		}
		else {
			progress.value = (float)deltaTime.TotalMinutes / makeTime;
		}
		
		// Hides the team layouts named 2 up to _maxCurrentShare - 1 and then shows the one named
		// after _maxCurrentShare; with a maximum of 4, layouts "2" and "3" are hidden and "4" is
		// shown.
		for(int i = 2; i < maxCurrentShare; i++) {
			Transform t = root.Find("" + i);
			if(null != t) {
				t.gameObject.SetActive(false);
			}
		}
		
		// Without a connection selfIndex stays 0, but the self branch below also checks connected,
		// so slot 0 is not treated as the user's.
		int selfIndex = 0;
		if(connected) {
			selfIndex = user._slot;
		}
		
		Transform team = root.Find("" + maxCurrentShare);
		team.gameObject.SetActive(true);
		
		// Each slot uses a child named PlayerN (1-based) whose labels are hidden before it is
		// drawn.
		for(int i = 0; i < maxCurrentShare; i++)
		{
			Transform t = team.Find("Player" + (i + 1));

			UILabel labelNotJoin = t.Find("NotJoinLabel").GetComponent<UILabel>();
			UILabel labelNotFind = t.Find("NotFindLabel").GetComponent<UILabel>();
			UILabel labelName = t.Find("Name").GetComponent<UILabel>();
			Transform pos = t.Find("CharacterCardPosition");
			
			labelNotJoin.gameObject.SetActive (false);
			labelNotFind.gameObject.SetActive (false);
			labelName.gameObject.SetActive (false);

			// A null detail skips the slot before its card is cleared, so any old card stays and
			// all its labels stay hidden.
			NewEssenceUserDetail newEssenceUserDetail = _newEssenceDetailList [i];
			if(newEssenceUserDetail == null) continue;

			// A character with design id 0 means no character is placed in the slot.
			Character character = newEssenceUserDetail._character._designId == 0 ? null : newEssenceUserDetail._character;
			
			Util.RemoveChild(pos, true);			
			// The user's own slot gets a tappable card that opens the character picker through
			// SelectCharacterCard, and it is shown as selected only when a character is placed.
			if(i == selfIndex && connected) {
				GameObject obj = NGUITools.AddChild(pos.gameObject, _prefabCharacterCard);
				obj.name = "SelectedCard";
				_characterCard = obj.GetComponent<CharacterCard>();
				
				_characterCard.setCard(character, BaseCard.CardType.Character_Sacntum_Selected, false, null);
				if(character == null) {
					_characterCard.Select(false);
				}
				else {
					_characterCard.Select(true);
				}
				// 이름
				string userName = string.Empty;
				if(Global.Instance._GameData._inviteEssenceUserData.FindUserName(newEssenceUserDetail._userId, ref userName)) {						
					labelName.text = userName;
					labelName.gameObject.SetActive(true);			
				}									
				// 버튼 이벤트 설정
				SceneDirector.BuildButtonMessage(obj, this, "SelectCharacterCard");				
			}
			else {
				// In an empty slot, a positive user id means someone joined without a character
				// (NotJoin label); otherwise nobody has joined (NotFind label).
				if(character == null) {
					bool join = newEssenceUserDetail._userId > 0;
					labelNotFind.gameObject.SetActive(!join);
					labelNotJoin.gameObject.SetActive(join);

					// When _isClosed is set, slots with no user show the block card instead of
					// either label.
					if (_newEssenceData._isClosed && newEssenceUserDetail._userId < 1)
					{
						GameObject block = NGUITools.AddChild(pos.gameObject, _prefabSanctumBlockCard);
						labelNotJoin.gameObject.SetActive(false);
						labelNotFind.gameObject.SetActive(false);
					}
				}
				else {
					GameObject obj = NGUITools.AddChild(pos.gameObject, _prefabCharacterCard);
					obj.name = "SelectedCard";
					_characterCard = obj.GetComponent<CharacterCard>();					
					_characterCard.Select (false);					
					_characterCard.setCard(character, BaseCard.CardType.Character_Sacntum_Selected, false, null);						
											
					// 이름
					string userName = string.Empty;
					if(Global.Instance._GameData._inviteEssenceUserData.FindUserName(newEssenceUserDetail._userId, ref userName)) {
						labelName.text = userName;
					}
					// The name label is shown even when no name is found, in which case it keeps
					// its previous text.
					labelName.gameObject.SetActive(true);					
				}
			}
		}
	}
	
	public void UpdateLockReqForm()
	{
		// 레벨 제한
		Transform root = transform.Find("Block");
		if(null != root) {
			// Block is visible only while _isClosed is false; LockCallBack also refuses the lock
			// when _isClosed is true.
			root.gameObject.SetActive (_newEssenceData._isClosed == false);
		}	
	}

	public void RequestAttend(UIButton btn) {
		
		NewEssenceUser user = _newEssenceData.GetEventEssenceUser (Global.Instance._GameData._userId);
		// Only a listed participant with an assigned character can go on to join.
		if(user == null) return;
		
		if(user._charIdx == 0) {
			InstanceMsg.Instance.AddMsg(53692, InstanceMsg.Position.Top, 1f);
			//초대하고자 하시는 성역에 배정된 캐릭터가 없습니다.
			return;
		}
		
		int totalCount = 0;
		
		_designEventEssenceInvite = TableManager.Instance.getEventEssenceInvite (_newEssenceData._essenceId);
		totalCount = _designEventEssenceInvite._makeCount;			
		// For example, 10 total runs with 4 done and a _remainCount of 3 leaves 3; zero or less
		// blocks joining.
		int remainCount = totalCount - _newEssenceData._makeCount - user._remainCount;
		
		if(remainCount <= 0)
		{
			InstanceMsg.Instance.AddMsg(53693, InstanceMsg.Position.Top, 1f);
			//성역을 열어줄 주인장 횟수가 충분하지 않습니다.
			return;
		}
		
		PopupEventSanctumJoin popup = PopupManager.Instance.Show<PopupEventSanctumJoin>(PopupManager.PopupType.EventSanctumJoin, Define.PopupAnimation.Open);

		popup.InitPopupWithEventEssence (_newEssenceData._idx);		
	}
	
	/// <summary>
	/// Returns each eligible user's output keyed by slot, or null when nobody qualifies. Users with
	/// no id, zero _remainCount, no character or zero stat are skipped, and the rest are copied
	/// before sorting so the live list is not reordered.
	/// </summary>
	public Dictionary<int,long> CalcMakeValue() {
		
		List<NewEssenceUser> userList = new List<NewEssenceUser>();
		//데이터 리스트 복사 ( 데이터 정렬로 인해 에러가 발생할 가능이 있으므로 임시 리스트에 복사하여 사용)
		foreach (NewEssenceUser userData in _newEssenceData._userList) {
			if(userData._userId == 0) {
				continue;
			}
			
			if(userData._remainCount == 0) {
				continue; 
			}
			
			if(userData._charIdx == 0 || userData._charStat == 0) {
				continue;
			}
			
			NewEssenceUser newUser = new NewEssenceUser(userData._userId, userData._slot, userData._charIdx, userData._charStat, userData._remainCount, userData._getEssence);
			userList.Add(newUser);
		}
		
		if(userList.Count == 0) {
			return null;
		}		
		
		// 배정된 스텟이 높은 순서대로 정렬
		userList.Sort(SortByStat);
		
		Dictionary<int,long> distMakeValueList = new Dictionary<int, long>();
		// BALANCE2 and BALANCE3 are scaled by 0.0001 to give the stat multiplier and its exponent,
		// BALANCE4 is scaled by 0.0001 to give the exponent on the user count, and BALANCE1 is
		// added unscaled.
		double DELTA_1 = Double.Parse(TableManager.GameConfig("INVITE_SANCTUM_BALANCE1"));
		double DELTA_2 = Double.Parse(TableManager.GameConfig("INVITE_SANCTUM_BALANCE2"));
		double DELTA_3 = Double.Parse(TableManager.GameConfig("INVITE_SANCTUM_BALANCE3"));
		double DELTA_4 = Double.Parse(TableManager.GameConfig("INVITE_SANCTUM_BALANCE4"));		
		
		_designEventEssenceInvite = TableManager.Instance.getEventEssenceInvite (_newEssenceData._essenceId);
		for(int i = 0; i < userList.Count; i++)
		{
			int userStat = userList[i]._charStat;
			// A * MakeItemValue
			double calc1 = Math.Pow(userStat * (DELTA_2 * 0.0001d), DELTA_3 * 0.0001d) * _designEventEssenceInvite._makeItemValue;
			// N ^ 0.8
			double calc2 = Math.Pow(userList.Count, DELTA_4 * 0.0001d);
			
			// Example values: stat 100, BALANCE2 10000, BALANCE3 5000 and _makeItemValue 3 give
			// 100^0.5 * 3 = 30; with 4 users and BALANCE4 5000, 30 * 2 + 0 = 60. The sum is
			// truncated toward zero.
			int result = (int)Math.Truncate(calc1 * calc2 + DELTA_1);
			
			// Dictionary.Add throws if two eligible users share a slot.
			distMakeValueList.Add(userList[i]._slot, result);
		}
		
		return distMakeValueList;
	}

	public override void Message(UIButton btn) {
		if(btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		// Destroy
		else if(btn.gameObject.name.Equals("Cancel")) {
			//성역이 닫히면 교단장님이 직접 조사해야 합니다.
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 106515, new MsgBox.PopupMessage(CloseSanctum));
		}
		else if(btn.gameObject.name.Equals("JoinBtn")) {
			RequestAttend(btn);
		}
		else if(btn.gameObject.name.Equals("Block")) {
			int blockadePrice = 0;
			_designEventEssenceInvite = TableManager.Instance.getEventEssenceInvite (_newEssenceData._essenceId);
			// The price is the design row's _blockade, passed to the buy popup as a long, and
			// LockCallBack handles the answer.
			blockadePrice = _designEventEssenceInvite._blockade; 
			
			PopupBuySell.eType type = PopupBuySell.eType.Lock_EventEssence;
			PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open);
			popup._callBackScript = new PopupBuySell.CallBackScript(LockCallBack);
			popup.InitPopup(type, Convert.ToInt64(blockadePrice), 2);
		}
		else if(btn.gameObject.name.Equals("Invite")) {
			if (getEssenceData() != null) {
				DesignEventEssenceInvite designData = TableManager.Instance.getEventEssenceInvite(getEssenceData()._essenceId);
				if (designData != null) {
					int currentCount = 0;
					// Counts participants with a positive user id, and refuses before any dialog
					// once they fill _maxCurrentShare.
					for (int i = 0; i < getEssenceData()._userList.Count; i++) {
						if (getEssenceData()._userList[i]._userId>0) {
							currentCount += 1;
						}
					}

					if (currentCount >= designData._maxCurrentShare) {
						InstanceMsg.Instance.AddMsg(53769, InstanceMsg.Position.Top, 1f); //참가인원이 가득찾습니다.//
						return;
					}
					
				}
			}

			// Otherwise a two-button box asks for confirmation, and InviteSanctum handles the
			// answer.
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53767, new MsgBox.PopupMessage(InviteSanctum));
		}
	}

	//초대메시지에서 친구초대로 가는것
	private void InviteSanctum(GameObject popupObj, UIButton btn)
	{		 
		// Yes opens the friends popup on the join-event-essence tab, and either answer closes the
		// box.
		if(btn.gameObject.name.Equals("Yes")) {
			PopupFriends popup = PopupManager.Instance.Show<PopupFriends>(PopupManager.PopupType.Friends, Define.PopupAnimation.Open);
			popup.InitPopup (PopupFriends.Tab.TabJoinEventEssence);
		}		 
	 
		MsgBox.Instance.Close (popupObj);
	}

	public void CalcMakeValueInvite(long characterIdx, out long distMakeValue)
	{
		// Computes only the local user's share, using the current stat of characterIdx for the
		// type the essence needs (1 produce, 2 excavate, 3 transport). A zero characterIdx or no
		// kept users gives 0.
		if(characterIdx == 0) {
			distMakeValue = 0;
			return;
		}
		
		int stat = 0;

		// The stat stays 0 if _needStatType is not 1, 2 or 3.
		Character character = Global.Instance.GetInventory().GetCharacterData(characterIdx);
		if(_newEssenceData._needStatType == 1) {
			stat = character.getProduce();
		}
		else if(_newEssenceData._needStatType == 2) {
			stat = character.getExcavate();
		}
		else if(_newEssenceData._needStatType == 3) {
			stat = character.getTransport();
		}	
		List<NewEssenceUser> userList = new List<NewEssenceUser>();
		//데이터 리스트 복사 ( 데이터 정렬로 인해 에러가 발생할 가능이 있으므로 임시 리스트에 복사하여 사용)
		foreach (NewEssenceUser userData in _newEssenceData._userList) {
			
			// 초대된 사람은 패스
			if(userData._userId == 0) {
				continue;
			}
			
			// 자기 자신이 아니면
			if(userData._userId != Global.Instance._GameData._userId) {

				// 캐릭터가 없거나 주인장 횟수가 없으면 통과 ( 자기 자신은 영지에 들어가 있어도)
				if(userData._charIdx == 0 || userData._remainCount == 0) {
					// Other users count only with a character and remaining runs, while the local
					// user is always kept, so N includes them.
					continue;
				}					
			}
			if(userData._userId == Global.Instance._GameData._userId) {
				// Writes the fresh stat into the live user entry as well as the copy made below.
				userData._charStat = stat;
			}
			
			NewEssenceUser newUser = new NewEssenceUser(userData._userId, userData._slot, userData._charIdx, userData._charStat, userData._remainCount, userData._getEssence);
			userList.Add(newUser);
		}
		
		if(userList.Count == 0) {
			distMakeValue = 0;
			return ;
		}
		
		// 배정된 스텟이 높은 순서대로 정렬
		userList.Sort(SortByStat);

		double DELTA_1 = Double.Parse(TableManager.GameConfig("INVITE_SANCTUM_BALANCE1"));
		double DELTA_2 = Double.Parse(TableManager.GameConfig("INVITE_SANCTUM_BALANCE2"));
		double DELTA_3 = Double.Parse(TableManager.GameConfig("INVITE_SANCTUM_BALANCE3"));
		double DELTA_4 = Double.Parse(TableManager.GameConfig("INVITE_SANCTUM_BALANCE4"));				
		long result = 0;		
		for(int i = 0; i < userList.Count; i++)
		{
			if( userList[i]._userId == Global.Instance._GameData._userId ) {
				int userStat = userList[i]._charStat;
				
				// A * MakeItemValue
				double calc1 = Math.Pow(userStat * (DELTA_2 * 0.0001d), DELTA_3 * 0.0001d) * _designEventEssenceInvite._makeItemValue;
				// N ^ 0.8
				double calc2 = Math.Pow(userList.Count, DELTA_4 * 0.0001d);
				
				// Uses the same formula as CalcMakeValue with N as the number of kept users, and
				// stops at the local user's entry.
				result = (int)Math.Truncate(calc1 * calc2 + DELTA_1);
				break;
			}
		}	
		
		distMakeValue = result;
	}
	
	// 이벤트성역 잠금 확인
	private void LockCallBack(UIButton btn, PopupBuySell script)
	{
		if(btn.name.Equals("Ok")) {
			// Paid and event cash together must cover the price; when they fall short, the quick
			// shop is offered.
			if(Global.Instance._GameData._cash + Global.Instance._GameData._eventCash < script.getPrice()) {
				// 캐쉬가 부족합니다
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 60010, new MsgBox.PopupMessage(callbackCashShop));
			} else {
				// 성역을 개방하는 중입니다.

				int currentCount = 0;
				// When Ok is pressed, the slot count and _isClosed are checked again before the
				// lock request is sent.
				foreach (NewEssenceUser userData in _newEssenceData._userList) {
					if (userData._userId>0) {
						currentCount += 1;
					}
				}
				
				DesignEventEssenceInvite designData = TableManager.Instance.getEventEssenceInvite(_newEssenceData._essenceId);
				if (designData._maxCurrentShare <= currentCount) {
					InstanceMsg.Instance.AddMsg(106418, InstanceMsg.Position.Top, 1f); //참가 슬롯에 여유가 없습니다.
				} else if (_newEssenceData._isClosed) {
					InstanceMsg.Instance.AddMsg(106421, InstanceMsg.Position.Top, 1f); //이다 개방된 성역입니다.
				}
				else {
					WWWLockEventEssence www = WebConnector.Instance.Add<WWWLockEventEssence>();
					www._inputParam._eventEssenceIdx = _newEssenceData._idx;
					www._reqButton = btn;
					www.Req();
				}
			}
		}
	}
	
	/// <summary>
	/// Yes opens the quick shop, and the box closes either way.
	/// </summary>
	private void callbackCashShop(GameObject obj, UIButton btn) {
		if(btn.gameObject.name.Equals("Yes")) {
			PopupQuickShopList.QuickShop(2);
		}
		MsgBox.Instance.Close(obj);
	}
	
	private void CloseSanctum(GameObject popupObj, UIButton btn)
	{		 
		if(btn.gameObject.name.Equals("Yes")) {

			NewEssenceData myData = Global.Instance._GameData.FindEventEssenceInviteRequestData(_sanctumIdx);;

			// With no invite request data for this index, the sanctum is closed on its world;
			// otherwise the request data's own _idx is given up.
			if (myData == null) {
				// The world that holds this essence supplies its idx and id for the close request.
				World world =  Global.Instance.GetInventory().GetWorldByEventEssenceIdx(_sanctumIdx);

				WWWCloseEventEssence www = WebConnector.Instance.Add<WWWCloseEventEssence>();
				www._inputParam._worldIdx = world._idx;
				www._inputParam._worldId = world._worldId;
				www._inputParam._eventEssenceIdx = _newEssenceData._idx;
				www._inputParam._eventEssenceId = _newEssenceData._essenceId;
				www._reqButton = btn;
				www.Req();
			} else {

				WWWGiveUpEventEssence giveupMessage = WebConnector.Instance.Add<WWWGiveUpEventEssence>();
				giveupMessage._inputParam._eventEssenceIdx = myData._idx;
				giveupMessage._reqButton = btn;
				giveupMessage.Req();
			}
		}		 
	 
		// The box closes whatever the answer.
		MsgBox.Instance.Close (popupObj);
	}
	
	//유저 배치된 캐릭터의 스텟순서대로 정렬
	static int SortByStat(NewEssenceUser user1, NewEssenceUser user2)
	{
		// Comparing user2 against user1 sorts higher _charStat first.
		return user2._charStat.CompareTo(user1._charStat);
	}
}
