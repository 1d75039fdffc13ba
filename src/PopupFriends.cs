/*
 * A popup that shows the player's friends in tabs: friends list, incoming requests,
 * recommendations, search results and Facebook app friends, plus two join tabs that reuse the
 * friends-list view. InitPopup caches prefabs and child nodes and maps each tab to a root
 * transform, then calls ChangeTab, which toggles the tab buttons and roots and rebuilds the
 * content through UpdateFriendList or UpdateFacebookFriendList. Button presses arrive through
 * Message, and other code feeds server results back through the public methods such as
 * UpdateCompFriendsInfo, RecvServerData and IntergrationAck. Update runs a one-second tick that
 * drives the recommend-refresh countdown, which lives in the shared friends manager. Facebook
 * friend details are fetched in batches of up to 20 keys, and each batch answered by
 * RecvServerData schedules the next.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupFriends : PopupBase
{
	/// <summary>
	/// Member names must match child object names: ChangeTab finds tab buttons with
	/// index.ToString(), and Message maps a button's parent name back to a value, treating None as
	/// not a tab. Max only bounds the loop in ChangeTab.
	/// </summary>
	public enum Tab
	{
		None = 0,
		TabFriendsList,
		TabRequest,
		TabRecommend,
		TabSearch,
		TabFacebook,
		TabJoinBattle,
		TabJoinEventEssence,
		Max,
	}
	
	/// <summary>
	/// Chooses which root and which list UpdateFriendList works on. Only ChangeTab sets it.
	/// </summary>
	Tab							_curTab;
	/// <summary>
	/// One root per tab. TabJoinBattle and TabJoinEventEssence share FriendsListRoot. It is filled
	/// with Add in InitPopup, so InitPopup must run only once per instance, because Dictionary.Add
	/// throws on a repeated key.
	/// </summary>
	Dictionary<Tab, Transform>				_rootList = new Dictionary<Tab, Transform>();

	/// <summary>
	/// Used as the argument to CheckLastGettingTime in ChangeTab and as the cap on how many keys
	/// one NextRequestFrindsInfo request carries.
	/// </summary>
	const int					_friendLoadingCount = 20;

	GameObject					_prefabFriends = null;
	GameObject					_prefabItemCharacterCard = null;
	CharacterCardToolTip		_characterToolTip;
	
	GameObject					_friendRequestNew = null;
	UILabel						_recommendRefreshTime = null;
	UIInput						_searchInput = null;
	
	UIScrollView				_facebookScrollView = null;
	Transform					_facebookGrid = null;
	GameObject					_refeshFriends = null;
	GameObject					_logoutFacebook = null;
	GameObject					_noAppFriends = null;
	UILabel						_facebookFriendCount = null;
	UIButton					_facebookInviteBtn = null;

	/// <summary>
	/// Stays true until the first non-empty search is sent. UpdateFriendList uses it to choose
	/// between the Notice text and the Nodata text.
	/// </summary>
	bool firstInput = true;

	List<FriendsData>			_friendsList;
	
	/// <summary>
	/// Maps a user id to its row. It is filled only for the friends-list and join tabs and cleared
	/// on every rebuild, so UpdateCompFriendsInfo can refresh one row without rebuilding the grid.
	/// </summary>
	Dictionary<int, CompFriend>	_compFriendsList = new Dictionary<int, CompFriend>();

	float _refreshTime = 1f;
	
	void Update()
	{
		// The tick adds 1 instead of resetting, so any overshoot carries into the next second. For
		// example, at -0.03 the timer becomes 0.97.
		_refreshTime -= Time.deltaTime;
		// The shared recommend countdown is decremented here every frame while this popup exists.
		// ChangeTab and UpdateTime both read it.
		Global.Instance._friendsManager._refreshRecommendTime -= Time.deltaTime;

		if(_refreshTime <= 0f) {
			UpdateTime();
			_refreshTime += 1f;
		}
	}

	public void InitPopup(PopupFriends.Tab curTab = Tab.TabFriendsList)
	{
		// Both prefabs are instantiated later for every list row and for the leader card.
		_prefabFriends = ResManager.GetObject("Prefab/Object/", "Prefab_FriendsSet");
		_prefabItemCharacterCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCharacterCard");
		

		_rootList.Add(PopupFriends.Tab.TabFriendsList,		transform.Find("FriendsListRoot"));
		_rootList.Add(PopupFriends.Tab.TabRequest,			transform.Find("RequestRoot"));
		_rootList.Add(PopupFriends.Tab.TabRecommend,		transform.Find("RecommendRoot"));
		_rootList.Add(PopupFriends.Tab.TabSearch,			transform.Find("SearchRoot"));
		_rootList.Add(PopupFriends.Tab.TabFacebook,			transform.Find("FacebookRoot"));
		_rootList.Add(PopupFriends.Tab.TabJoinBattle,		transform.Find("FriendsListRoot"));
		_rootList.Add(PopupFriends.Tab.TabJoinEventEssence,	transform.Find("FriendsListRoot"));

		_refeshFriends = transform.Find("RefreshFriends").gameObject;

		// The "new request" badge sits under the request tab's Off state, so it shows while that
		// tab is not selected.
		_friendRequestNew = transform.Find("TabRequest").Find("Off").Find("New").gameObject;
		_searchInput = transform.Find("SearchRoot").Find("Input").GetComponent<UIInput>();
		_searchInput.characterLimit = 8;

		_facebookScrollView = transform.Find("FacebookRoot").Find("ScrollView").GetComponent<UIScrollView>();
		_facebookGrid = _facebookScrollView.transform.Find("Grid");

		_logoutFacebook = transform.Find("FacebookRoot").Find("NotConnectFacebook").gameObject;
		_noAppFriends = transform.Find("FacebookRoot").Find("NoFriends").gameObject;
		_facebookFriendCount = transform.Find("FacebookRoot").Find("Count").Find("Label").GetComponent<UILabel>();
		_facebookInviteBtn = transform.Find("FacebookRoot").Find("Invite").GetComponent<UIButton>();

		// The tooltip is added only once. Its panel depth is raised by the popup panel's depth
		// plus 5, so it renders above the popup.
		if(null == _characterToolTip)
		{
			_characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();
			_characterToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;
		}
		
		// This initial request uses the literal type 5 and a limit of 10. ChangeTab instead casts
		// an eFriendsType and uses _friendLoadingCount.
		if(Global.Instance._friendsManager.CheckLastGettingTime(FriendsManager.eFriendsType.all, 10))
		{
			WWWGetFriendsList wwwGetFriendsList = WebConnector.Instance.Add<WWWGetFriendsList>();
			wwwGetFriendsList._inputParam._type = 5;
			wwwGetFriendsList.Req();
		}
		
		ChangeTab( curTab );
	}
	
	/// <summary>
	/// Each call adds a new CharacterCard component to the tooltip's object. The tooltip then shows
	/// the leader's data at the origin with a one-second timer.
	/// </summary>
	public void CharacterToolTip(LeaderObject obj)
	{
		if(null != _characterToolTip)
		{
			CharacterCard card = _characterToolTip.gameObject.AddComponent<CharacterCard>();
			card._data = obj._characterData;
			
			_characterToolTip._cardData = card;
			_characterToolTip._isActive = false;
			_characterToolTip._isMove = true;
			
			_characterToolTip._pressState = true;
			_characterToolTip.show();
			_characterToolTip._time = 1.0f;
			_characterToolTip.updateInfo();
			_characterToolTip.updatePosition(Vector3.zero);
		}
	}
	
	public void ChangeTab( Tab tab )
	{
		_curTab = tab;
		
		// The join tabs show only the friends-list button, forced On, and hide the other tab
		// buttons, so the user has no tab to switch to.
		if(_curTab == Tab.TabJoinBattle || _curTab == Tab.TabJoinEventEssence)
		{
			transform.Find("TabFriendsList").gameObject.SetActive(true);
			transform.Find("TabFriendsList").Find("On").gameObject.SetActive(true);
			transform.Find("TabFriendsList").Find("Off").gameObject.SetActive(false);
			
			transform.Find("TabRequest").gameObject.SetActive(false);
			transform.Find("TabRecommend").gameObject.SetActive(false);
			transform.Find("TabSearch").gameObject.SetActive(false);
			transform.Find("TabFacebook").gameObject.SetActive(false);
		}
		else
		{
			Transform trans = null;
			// Walks every tab from TabFriendsList up to Max. Any tab without a button object of
			// the same name is skipped.
			for(Tab index = Tab.TabFriendsList; index < Tab.Max; ++index)
			{
				trans = transform.Find(index.ToString());
				if(trans == null)
					continue;
			
				trans.gameObject.SetActive(true);
				trans.Find("On").gameObject.SetActive((index == _curTab)? true : false);
				trans.Find("Off").gameObject.SetActive((index != _curTab)? true : false);
			}
		}
		
		// All roots are hidden before the selected one is shown. Because the join tabs share
		// FriendsListRoot, this order leaves the shared root active.
		foreach(Transform trans in _rootList.Values)
		{
			trans.gameObject.SetActive(false);
		}
		
		Transform root = null;
		// For None or Max there is no entry, so root stays null and the next line throws. Callers
		// must pass a mapped tab.
		_rootList.TryGetValue(_curTab, out root);
		
		root.gameObject.SetActive(true);

		if(tab == Tab.TabFacebook)
		{
			UpdateFacebookFriendList();
		}
		else
		{
			UpdateFriendList();
			
			// If the countdown is still running, the wait label is shown. Otherwise the Refresh
			// button is offered.
			if(tab == Tab.TabRecommend)
			{
				if(Global.Instance._friendsManager._refreshRecommendTime > 0)
				{
					SetRecommendRefreshTime();
				}
				else
				{
					RecommendRefresh();
				}
			}
			
			// TabFriendsList requests type all. Every other non-Facebook tab (request, recommend,
			// search and both join tabs) requests type receive. A request goes out only when
			// CheckLastGettingTime returns true.
			FriendsManager.eFriendsType reqType = FriendsManager.eFriendsType.all;
			if(tab == Tab.TabFriendsList)
			{
				reqType = FriendsManager.eFriendsType.all;
			}
			else
			{
				reqType = FriendsManager.eFriendsType.receive;
			}
			
			if(Global.Instance._friendsManager.CheckLastGettingTime(reqType, _friendLoadingCount))
			{
				WWWGetFriendsList wwwGetFriendsList = WebConnector.Instance.Add<WWWGetFriendsList>();
				wwwGetFriendsList._inputParam._type = (int)reqType;
				wwwGetFriendsList.Req();
			}
		}
	}
	
	/// <summary>
	/// Clears CharacterPosition and rebuilds the leader card from an Item whose design id encodes
	/// the leader. A Character with design id 12 and grade 3 gives 100000 + 1200 + 3 = 101203. Any
	/// other leader with design id 45 gives 200045. NoLeader is shown when there is no leader.
	/// </summary>
	public void UpdateMyLeaderCard()
	{
		Transform root = null;
		_rootList.TryGetValue(Tab.TabFriendsList, out root);
		
		Transform characterPoint = root.Find("CharacterPosition");
		Util.RemoveChild(characterPoint, true);

		AliveObject leaderObj = Global.Instance._GameData.GetMyLeaderObject;
		if(leaderObj != null)
		{
			GameObject characterCardItem = NGUITools.AddChild(characterPoint.gameObject, _prefabItemCharacterCard);

			Item equipItem = new Item();
			
			if(leaderObj is Character) 
			{
				equipItem._designId = 100000 + ( leaderObj._designId * 100 ) + ( leaderObj as Character)._grade;
			}
			else 
			{
				equipItem._designId = 200000 + leaderObj._designId;
			}
			
			equipItem._enchantLevel = leaderObj._enchantLevel;
			equipItem._isCondition = true;
			
			ItemCharacterCard card = characterCardItem.GetComponent<ItemCharacterCard>();
			card.setCard(equipItem, BaseCard.CardType.Item_Normal, false, null, leaderObj._honorVestiture0, leaderObj._honorVestiture1, leaderObj._honorVestiture2, leaderObj._honorVestiture3, leaderObj._honorVestiture4, leaderObj._honorVestiture5);
		}

		root.Find("NoLeader").gameObject.SetActive(null == leaderObj);
	}
	
	/// <summary>
	/// Clears the current tab's grid, refreshes the request badge and refills rows from the
	/// manager's list for that tab. It ends by repositioning the grid and resetting the scroll
	/// view.
	/// </summary>
	public void UpdateFriendList()
	{
		UILabel label = null;
		Transform root = null;
		UIScrollView scrollView = null;
		UIGrid listGrid = null;
		
		GameObject item = null;
		CompFriend compFriend = null;
		
		FriendsManager friendsManager = Global.Instance._friendsManager;
		
		_rootList.TryGetValue(_curTab, out root);
		scrollView = root.Find("ScrollView").GetComponent<UIScrollView>();
		listGrid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();
		
		Util.RemoveChild(listGrid.transform, true);
		
		//New Request
		bool bForceCheck = (_curTab == Tab.TabRequest);
		bool isHaveNew = friendsManager.isNewFriends(bForceCheck);
		_friendRequestNew.gameObject.SetActive(isHaveNew);
		
		// Cleared on every rebuild so that UpdateCompFriendsInfo cannot reach rows that were just
		// destroyed.
		_compFriendsList.Clear();
		
		if(_curTab == Tab.TabFriendsList || _curTab == Tab.TabJoinBattle || _curTab == Tab.TabJoinEventEssence)
		{
			if(_curTab == Tab.TabFriendsList || _curTab == Tab.TabJoinEventEssence)
			{
				// TabJoinBattle passes true as the second argument and the other two tabs pass
				// false.
				_friendsList = friendsManager.GetFriendsList(FriendsManager.eFriendsType.normal, false);
			}
			else if(_curTab == Tab.TabJoinBattle)
			{
				_friendsList = friendsManager.GetFriendsList(FriendsManager.eFriendsType.normal, true);
			}
			
			DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

			label = root.Find("Count").Find("Label").GetComponent<UILabel>();
			// Shows the friend count against the maximum allowed by the player's current honor
			// tier.
			label.text = string.Format(TableManager.String(63211), _friendsList.Count, designHonor._maxFriend);
			
			UpdateMyLeaderCard();
			
			if(_friendsList.Count > 0)
			{
				root.Find("NoFriends").gameObject.SetActive(false);
				for(int i=0; i<_friendsList.Count; ++i)
				{
					item = NGUITools.AddChild(listGrid.gameObject, _prefabFriends);
					compFriend = item.GetComponent<CompFriend>();
					compFriend.InitData(_curTab, _friendsList[i]._leaderInfo, _prefabItemCharacterCard);
					
					// Dictionary.Add throws if two friends share a user id.
					_compFriendsList.Add(_friendsList[i]._leaderInfo._userId, compFriend);
				}
			}
			else
			{
				root.Find("NoFriends").gameObject.SetActive(true);
			}
		}
		else if(_curTab == Tab.TabRequest)
		{
			_friendsList = friendsManager.GetFriendsList(FriendsManager.eFriendsType.receive, false);
			
			// int.Parse throws FormatException if a config value is not numeric.
			int receiveMaxCount = int.Parse( TableManager.GameConfig("FRIEND_MAXRECEIVE") );
			label = root.Find("CountLabel").GetComponent<UILabel>();
			label.text = string.Format(TableManager.String(63221), _friendsList.Count, receiveMaxCount);
			
			int dayMaxRequestCount = int.Parse( TableManager.GameConfig("FRIEND_MAXDAYREQUEST") );
			label = root.Find("InformLabel").GetComponent<UILabel>();
			label.text = string.Format(TableManager.String(63222), dayMaxRequestCount);
			
			if(_friendsList.Count > 0)
			{
				root.Find("NoRequest").gameObject.SetActive(false);
				for(int i=0; i<_friendsList.Count; ++i)
				{
					item = NGUITools.AddChild(listGrid.gameObject, _prefabFriends);
					compFriend = item.GetComponent<CompFriend>();
					compFriend.InitData(_curTab, _friendsList[i]._leaderInfo, _prefabItemCharacterCard);
				}
			}
			else
			{
				root.Find("NoRequest").gameObject.SetActive(true);
			}
		}
		else if(_curTab == Tab.TabRecommend)
		{
			_friendsList = friendsManager.GetFriendsList(FriendsManager.eFriendsType.recommend, false);
			
			DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

			// Computes the honor-point band for recommendations from table entries around the
			// player's tier. With index 5 and a down value of 2, key 2 is used and pointMin is its
			// point + 1. With index 3 the key is 0, which fails the > 0 test, so pointMin is 0.
			// pointMax is the point at index + up minus 1, or 1000000 when that key reaches the
			// table's Count.
			int pointMin = designHonor._index - designHonor._downFriendRecommend - 1 > 0 ? TableManager.Instance.GetDictionDesignHonor()[designHonor._index - designHonor._downFriendRecommend - 1]._point + 1 : 0;
			int pointMax = designHonor._index + designHonor._upFriendRecommend < TableManager.Instance.GetDictionDesignHonor().Count ? TableManager.Instance.GetDictionDesignHonor()[designHonor._index + designHonor._upFriendRecommend]._point - 1 : 1000000;
			
			// The point bounds are mapped back to tiers so the label can name the lowest and
			// highest recommended honors.
			DesignHonor honorMin = TableManager.Instance.GetDesignHonorByPoint(pointMin);
			DesignHonor honorMax = TableManager.Instance.GetDesignHonorByPoint(pointMax);
			
			label = root.Find("HonorLabel").GetComponent<UILabel>();
			label.text = string.Format(TableManager.String(63232), TableManager.String(designHonor._name), TableManager.String(designHonor._subName));
			
			label = root.Find("InformLabel").GetComponent<UILabel>();
			label.text = string.Format(TableManager.String(63233), TableManager.String(honorMin._name), TableManager.String(honorMin._subName), TableManager.String(honorMax._name), TableManager.String(honorMax._subName));
			
			// The recommend tab toggles no empty-state object, so an empty list just leaves the
			// grid blank.
			for(int i=0; i<_friendsList.Count; ++i)
			{
				item = NGUITools.AddChild(listGrid.gameObject, _prefabFriends);
				compFriend = item.GetComponent<CompFriend>();
				compFriend.InitData(_curTab, _friendsList[i]._leaderInfo, _prefabItemCharacterCard);
			}
		}
		else if(_curTab == Tab.TabSearch)
		{
			_friendsList = friendsManager.GetFriendsList(FriendsManager.eFriendsType.search, false);
			
			GameObject guideText = root.Find("Notice").gameObject;
			GameObject noDataText = root.Find("Nodata").gameObject;
			
			noDataText.SetActive(false);
			
			// Notice shows only before any search and while the list is empty. After a search that
			// finds nothing, Nodata shows instead.
			guideText.SetActive(firstInput != false && _friendsList.Count < 1);
			
			if(_friendsList.Count > 0)
			{
				for(int i=0; i<_friendsList.Count; ++i)
				{
					item = NGUITools.AddChild(listGrid.gameObject, _prefabFriends);
					compFriend = item.GetComponent<CompFriend>();
					compFriend.InitData(_curTab, _friendsList[i]._leaderInfo, _prefabItemCharacterCard);
				}
			}
			else if(firstInput == false)
			{
				noDataText.SetActive(true);
			}
		}
		
		listGrid.Reposition();
		scrollView.ResetPosition();
	}
	
	/// <summary>
	/// Only rows in _compFriendsList are updated, so ids from other tabs, or ids not in the list,
	/// are ignored.
	/// </summary>
	public void UpdateCompFriendsInfo(LeaderInfo leaderInfo)
	{
		CompFriend tempFriend = null;
		
		if(_compFriendsList.TryGetValue(leaderInfo._userId, out tempFriend))
		{
			tempFriend.InitData(_curTab, leaderInfo, _prefabItemCharacterCard);
		}
	}
	
	/// <summary>
	/// Acts only while _recommendRefreshTime is set by SetRecommendRefreshTime. When the countdown
	/// reaches zero, RecommendRefresh clears that label, so later ticks do nothing. The seconds are
	/// truncated, so 12.8 shows as 12.
	/// </summary>
	void UpdateTime()
	{
		if(_recommendRefreshTime != null)
		{
			if(Global.Instance._friendsManager._refreshRecommendTime <= 0)
			{
				RecommendRefresh();
			}
			else
			{
				_recommendRefreshTime.text = string.Format(TableManager.String(63235), (int)Global.Instance._friendsManager._refreshRecommendTime);
			}
		}
	}
	
	/// <summary>
	/// Swaps the Refresh button for the wait display. It calls UpdateTime at once so the label is
	/// filled without waiting for the next tick.
	/// </summary>
	public void SetRecommendRefreshTime()
	{
		Transform root = null;
		_rootList.TryGetValue(Tab.TabRecommend, out root);
		
		root.Find("Refresh").gameObject.SetActive(false);
		
		Transform refresh = root.Find("RefreshWait");
		refresh.gameObject.SetActive(true);
		
		_recommendRefreshTime = refresh.Find("Label").GetComponent<UILabel>();
		
		UpdateTime();
	}
	
	/// <summary>
	/// Clearing the label reference stops UpdateTime from writing to the hidden wait label.
	/// </summary>
	public void RecommendRefresh()
	{
		_recommendRefreshTime = null;
		
		Transform root = null;
		_rootList.TryGetValue(Tab.TabRecommend, out root);
		
		root.Find("Refresh").gameObject.SetActive(true);
		root.Find("RefreshWait").gameObject.SetActive(false);
	}
	
	void UpdateFacebookFriendList()
	{
		Log.Normal("PopupFriends.UpdateFacebookFriendList - 1");
		
		// In the editor and on non-mobile platforms, the list is shown from the current app-friend
		// count with invite disabled and no refresh.
		if(Application.isEditor || !Application.isMobilePlatform)
		{
			Log.Normal("PopupFriends.UpdateFacebookFriendList - 2");
			
			_facebookFriendCount.text = string.Format(TableManager.String(63003), FacebookManager.Instance.GetAppFriendCount());
			_facebookScrollView.gameObject.SetActive(true);
			_logoutFacebook.SetActive(false);
			_noAppFriends.SetActive(false);
			_facebookInviteBtn.isEnabled = false;
			
			_refeshFriends.SetActive(false);
			
			Util.SetupWrapContentItem(_facebookScrollView, _prefabFriends, FacebookManager.Instance.GetAppFriendCount(), UpdateList);
		}
		else
		{
			Log.Normal("PopupFriends.UpdateFacebookFriendList - 3");
			
			if(FacebookManager.IsLogin)
			{
				Log.Normal("PopupFriends.UpdateFacebookFriendList - 4");
				
				int appFriendsCount = FacebookManager.Instance.GetAppFriendCount();
				
				// Reports the current app-friend count as progress for the Have_Facebook_Friend
				// condition.
				UnionManager.Instance.SendFixProgressCount(DesignUnion.Condition.Have_Facebook_Friend, 0, appFriendsCount);

				_facebookFriendCount.text = string.Format(TableManager.String(63003), appFriendsCount);
				_facebookScrollView.gameObject.SetActive(true);
				_logoutFacebook.SetActive(false);
				_noAppFriends.SetActive(FacebookManager.Instance.GetAppFriendCount() == 0);
				_facebookInviteBtn.isEnabled = true;
				
				Log.Normal("PopupFriends.UpdateFacebookFriendList - 4 - 1");
				
				// When the manager's refresh timer has run out, the friend list is reloaded and
				// the grid is built in callbackRefreshFriendList. Otherwise the cached list is
				// shown and a details batch is scheduled.
				if(FacebookManager.Instance._refreshFriendsInfoTime <= 0)
				{
					Log.Normal("PopupFriends.UpdateFacebookFriendList - 4 - 2");
					
					_refeshFriends.SetActive(true);
					
					FacebookManager.Instance.RefreshFriendList(callbackRefreshFriendList);
					
					Log.Normal("PopupFriends.UpdateFacebookFriendList - 4 - 3");
				}
				else
				{
					Log.Normal("PopupFriends.UpdateFacebookFriendList - 4 - 4");
					
					_refeshFriends.SetActive(false);
					
					Util.SetupWrapContentItem(_facebookScrollView, _prefabFriends, FacebookManager.Instance.GetAppFriendCount(), UpdateList);
					
					// Invoke looks the method up by its string name, so renaming
					// NextRequestFrindsInfo breaks this call without a compile error.
					Invoke("NextRequestFrindsInfo", 0.2f);
					
					Log.Normal("PopupFriends.UpdateFacebookFriendList - 4 - 5");
				}
				
				Log.Normal("PopupFriends.UpdateFacebookFriendList - 5");
			}
			else
			{
				Log.Normal("PopupFriends.UpdateFacebookFriendList - 6");
				
				_facebookFriendCount.text = string.Format(TableManager.String(63003), 0);
				_facebookScrollView.gameObject.SetActive(false);
				_logoutFacebook.SetActive(true);
				_noAppFriends.SetActive(false);
				_facebookInviteBtn.isEnabled = false;
				
				Log.Normal("PopupFriends.UpdateFacebookFriendList - 7");
			}
		}
	}
	
	/// <summary>
	/// Fills one wrap-content row. realIndex can be negative, so its absolute value indexes the
	/// friend list. A missing friend resets and hides the row. The row is named after the user key
	/// so RecvServerData can find it.
	/// </summary>
	void UpdateList(GameObject obj, int wrapIndex, int realIndex)
	{
		int absIndex = Mathf.Abs(realIndex);
		
		CompFriend compFriend = null;
		
		FacebookManager.Friend friend = FacebookManager.Instance.GetAppFriendFromIndex(absIndex);
		if(friend == null)
		{
			compFriend = obj.GetComponent<CompFriend>();
			compFriend.Reset();
			
			obj.SetActive(false);
			
			return;
		}
		
		obj.SetActive(true);
		obj.name = friend._userKey;
		
		compFriend = obj.GetComponent<CompFriend>();
		compFriend.InitData(friend);
	}
	
	/// <summary>
	/// Finds each returned id among the grid's rows by name. Rows not present are skipped. It then
	/// schedules the next batch, and the chain ends when NextRequestFrindsInfo finds no friend
	/// still flagged unloaded.
	/// </summary>
	public void RecvServerData(GetFriendsInfoParamOutput outputData)
	{
		Transform item = null;
		
		foreach(GetFriendsInfoData data in outputData._dataList)
		{
		    item = _facebookGrid.Find(data._id);
			
		    if(item != null)
		    {
		        FacebookManager.Friend tempFriend = FacebookManager.Instance.GetAppFriend(data._id);
		        if(tempFriend != null)
		        {
		            CompFriend comp = item.GetComponent<CompFriend>();
		            comp.InitData(tempFriend);
		        }
		    }
		}

		Invoke("NextRequestFrindsInfo", 0.2f);
	}

	/// <summary>
	/// Runs the same steps whatever success holds: it hides the refresh indicator, updates the
	/// count and empty state, rebuilds the grid and schedules the first details batch after 0.4
	/// seconds.
	/// </summary>
	void callbackRefreshFriendList(bool success)
	{
		Log.Normal("PopupFriends.callbackRefreshFriendList - 1");

		_refeshFriends.SetActive(false);
		_facebookFriendCount.text = string.Format(TableManager.String(63003), FacebookManager.Instance.GetAppFriendCount());
		_noAppFriends.SetActive(FacebookManager.Instance.GetAppFriendCount() == 0);

		Log.Normal("PopupFriends.callbackRefreshFriendList - 2");

		Util.SetupWrapContentItem(_facebookScrollView, _prefabFriends, FacebookManager.Instance.GetAppFriendCount(), UpdateList);
		
		Invoke("NextRequestFrindsInfo", 0.4f);

		Log.Normal("PopupFriends.callbackRefreshFriendList - 3");
	}

	/// <summary>
	/// Copies the app-friend list and collects up to 20 distinct user keys whose server data is not
	/// yet loaded, then sends them in one request. With 50 friends of which the first 15 are
	/// loaded, friends 16 to 35 are requested.
	/// </summary>
	void NextRequestFrindsInfo()
	{
		Log.Normal("PopupFriends.NextRequestFrindsInfo - 1");

		List<FacebookManager.Friend> appFriendsList = new List<FacebookManager.Friend>();
		appFriendsList.AddRange(FacebookManager.Instance.GetAppFriendList());

		Log.Normal("PopupFriends.NextRequestFrindsInfo - 2");

		if(appFriendsList.Count == 0)
			return;

		Log.Normal("PopupFriends.NextRequestFrindsInfo - 3");

		List<string> reqFriendsUserKeyList = new List<string>();

		foreach(FacebookManager.Friend friend in appFriendsList)
		{
			// Contains keeps repeated keys out of the request, and a repeat does not count toward
			// the cap.
			if(reqFriendsUserKeyList.Contains(friend._userKey))
				continue;

			if(friend._isLoadServerData == false)
				reqFriendsUserKeyList.Add(friend._userKey);

			if(reqFriendsUserKeyList.Count >= _friendLoadingCount)
				break;
		}
		
		Log.Normal("PopupFriends.NextRequestFrindsInfo - 4");

		if(reqFriendsUserKeyList.Count > 0)
		{
			WWWGetFriendsInfo wwwGetFriendsInfo = WebConnector.Instance.Add<WWWGetFriendsInfo>();
			wwwGetFriendsInfo._inputParam._idList.AddRange(reqFriendsUserKeyList);
			wwwGetFriendsInfo.Req();
		}
		
		Log.Normal("PopupFriends.NextRequestFrindsInfo - 5");
	}
	
	/// <summary>
	/// Dispatches on the pressed button's name. Any unmatched button is treated as a tab button,
	/// named by its parent.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("LeaderChange"))
		{
			PopupCharacterInfo popup = PopupManager.Instance.Show<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo, Define.PopupAnimation.Open, true);
			popup.InitPopup(true);
		}
		else if(btn.gameObject.name.Equals("AllDelete"))
		{
			// Rejects every pending received request in a single call.
			List<FriendsData> tempList = Global.Instance._friendsManager.GetFriendsList(FriendsManager.eFriendsType.receive, false);

			WWWRejectFriends wwwRejectFriends = WebConnector.Instance.Add<WWWRejectFriends>();
			for(int i=0; i<tempList.Count; ++i)
			{
				wwwRejectFriends._inputParam._otherUserIdList.Add( tempList[i]._friendsData._otherUserId );
			}
			wwwRejectFriends._reqButton = btn;
			wwwRejectFriends.Req();
		}
		else if(btn.gameObject.name.Equals("Refresh"))
		{
			WWWGetRecommendsFriends wwwGetRecommendsFriends = WebConnector.Instance.Add<WWWGetRecommendsFriends>();
			wwwGetRecommendsFriends._inputParam._honorPoint = Global.Instance._GameData._honorPoint;
			wwwGetRecommendsFriends._reqButton = btn;
			wwwGetRecommendsFriends.Req();
		}
		else if(btn.gameObject.name.Equals("Search"))
		{
			string keyWord = _searchInput.value;
			
			// An empty keyword sends nothing and leaves firstInput unchanged.
			if(keyWord.Length == 0)
				return;
			
			WWWSearchFriends wwwSearchFriends = WebConnector.Instance.Add<WWWSearchFriends>();
			wwwSearchFriends._inputParam._searchText = keyWord;
			wwwSearchFriends._reqButton = btn;
			wwwSearchFriends.Req();

			firstInput = false;
		}
		else if(btn.gameObject.name.Equals("Invite"))
		{
			if(Application.isMobilePlatform)
			{
				FacebookManager.Instance.RequestFriendInvite();
			}
			else
			{
				InstanceMsg.Instance.AddMsg("unsupported platform", InstanceMsg.Position.Center, 1f);
			}
		}
		else if(btn.gameObject.name.Equals("FacebookLogin"))
		{
			if(Application.isMobilePlatform)
			{
				FacebookManager.Instance.Login(callBackIntegration);
			}
			else
			{
				InstanceMsg.Instance.AddMsg("unsupported platform", InstanceMsg.Position.Center, 1f);
			}
		}
		else if( btn.gameObject.name.Equals("Filter") )
		{
			PopupFriendsFilter popupFriendsFilter = PopupManager.Instance.Show<PopupFriendsFilter>(PopupManager.PopupType.FriendsFilter, Define.PopupAnimation.Open, true);
			popupFriendsFilter.InitPopup();
		}
		else
		{
			if(btn.transform.parent != null)
			{
				// A button under an object named, for example, "TabSearch" switches to TabSearch.
				// Parent names that map to None are ignored.
				Tab tab = Util.FindEnumValue<Tab>(btn.transform.parent.gameObject.name);
				if(tab != Tab.None)
				{
					ChangeTab(tab);
				}
			}
		}
	}
	
	/// <summary>
	/// On failure, a Facebook session is logged out and a message is shown. On a Facebook success,
	/// the user id and login type are stored in Global before an integration request of type 1 is
	/// sent.
	/// </summary>
	void callBackIntegration(ConnectParamInput.LoginType loginType, LoginManager.LOGIN_STATE state)
	{
		if(state == LoginManager.LOGIN_STATE.LOGIN_FAIL)
		{
			if(loginType == ConnectParamInput.LoginType.Facebook)
				FacebookManager.Instance.Logout(true);

			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54813);
		}
		else if(state == LoginManager.LOGIN_STATE.LOGIN_SUCCESS)
		{
			if(loginType == ConnectParamInput.LoginType.Facebook)
			{
				Global.Instance._intergrationID = FacebookManager.UserId;
				Global.Instance._intergrationType = loginType;
				
				WWWIntergration wwwIntegration = WebConnector.Instance.Add<WWWIntergration>();
				wwwIntegration._inputParam._requestType = 1;
				wwwIntegration.Req();
			}
		}
	}

	public void IntergrationAck(IntergrationParamOutput response)
	{
		// The account is already linked elsewhere: the other account's key is stored and a
		// two-button box asks the user, with the answer handled in IntergrationFacebook.
		if(response._result == WWWData.STATE.STATE_ALREADY_PLATFORM_INTERGRATION)
		{
			Global.Instance._intergrationChangeGuestID = response._baseKey;
			
			if(Global.Instance._intergrationType == ConnectParamInput.LoginType.Facebook)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 54811, IntergrationFacebook);
			}
		}
		else if(response._result == WWWData.STATE.STATE_ALREADY_PLATFORM_INTERGRATION_SELF)
		{
		}
		else
		{
			// Any other result shows a message and rebuilds the Facebook tab with the new login.
			if(Global.Instance._intergrationType == ConnectParamInput.LoginType.Facebook)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54812);
				UpdateFacebookFriendList();
			}
		}
	}
	
	/// <summary>
	/// Yes switches the guest id to the stored key, clears the game-services login, records
	/// Facebook as the last login and reloads the Title scene. Close logs out of Facebook. The box
	/// is closed whichever button was pressed.
	/// </summary>
	public void IntergrationFacebook(GameObject obj, UIButton btn)
	{
		if(btn.gameObject.name.Equals("Yes"))
		{
			Global.GuestID = Global.Instance._intergrationChangeGuestID;
			GameServicesManager.LoginID = string.Empty;
			GameServicesManager.Instance.Logout();
			
			Global.LastLoginID = Global.Instance._intergrationID;
			Global.LastLoginType = ConnectParamInput.LoginType.Facebook;
			
			SceneDirector.ChangeScene("Title", SceneDirector.LoadingType.FadeEffect);
		}
		else if(btn.gameObject.name.Equals("Close"))
		{
			FacebookManager.Instance.Logout(true);

			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54813);
		}
		
		MsgBox.Instance.Close(obj);
	}
}
