/*
 * Fills one row of a friends list UI and acts on that row's buttons. One InitData overload takes a
 * game-side LeaderInfo for every tab except the Facebook tab and fills the Friends panel with a
 * tab-specific button group, leader card, title, honor and last-login text. The other overload
 * takes a Facebook friend record and switches between the Facebook, NoGameData and Loading panels.
 * Both store the tab in _tab, which Message later reads along with whichever data field that
 * overload filled, so a row must be initialised before its buttons are pressed. Message branches
 * on the pressed button's GameObject name and shows a notice, opens a popup or queues a
 * WebConnector request; deletion first goes through a confirm box whose answer reaches
 * callBackDelete.
 */
using UnityEngine;
using System.Collections.Generic;


public class CompFriend : MonoBehaviour
{
    /// <summary>
    /// Chooses the branch Message takes for most buttons; TabFacebook switches it to the Facebook
    /// data, any other tab to _leaderInfo.
    /// </summary>
    PopupFriends.Tab _tab;
    /// <summary>
    /// Set by the LeaderInfo overload and read by every non-Facebook button branch, as well as by
    /// Delete, Accept, Reject, Ask, LeaderView and SelectBattle no matter which tab is set.
    /// </summary>
    LeaderInfo _leaderInfo;
    /// <summary>
    /// Set only by the Facebook overload; the VS and GoMap branches read it when _tab is
    /// TabFacebook.
    /// </summary>
    FacebookManager.Friend _facebookData;

    /// <summary>
    /// Assigned only in the Facebook overload, so Reset clears a texture only on rows that have
    /// shown a Facebook friend.
    /// </summary>
    UITexture _photoTex;


	private void Awake()
	{
		// Passes this component and the method name Message to SceneDirector.BuildButtonMessage;
		// Message takes a UIButton and decides what to do from that button's name.
		SceneDirector.BuildButtonMessage (this.gameObject, this, "Message");
	}

    /// <summary>
    /// Clears the downloaded photo and renames the object to Empty; _tab and both data fields keep
    /// their old values until the next InitData call.
    /// </summary>
    public void Reset()
    {
        if (null != _photoTex)
        {
            _photoTex.mainTexture = null;
        }

        this.gameObject.name = "Empty";
    }

    public void InitData( PopupFriends.Tab tab, LeaderInfo leaderData, GameObject prefabItemCharacterCard )
    {
        _tab = tab;
        _leaderInfo = leaderData;

        // A Facebook tab stores the tab and leader data and leaves the hierarchy untouched; those
        // rows are meant to be filled by the FacebookManager.Friend overload.
        if (tab == PopupFriends.Tab.TabFacebook)
        {
            return;
        }

        Transform Friends = this.transform.Find("Friends");
        Friends.gameObject.SetActive(true);

        Transform Facebook = this.transform.Find("Facebook");
        Facebook.gameObject.SetActive(false);

        Transform count = transform.Find("ReuseCount");
        // ReuseCount starts hidden on every call and is turned back on only further down, for the
        // join-battle tab with minutes left.
        count.gameObject.SetActive(false);

        Transform Btn = Friends.Find("Btn");
        // Called with false on Btn before exactly one button group is switched on below. Recommend
        // and Search share SearchBtn, the two join tabs share BattleFriendBtn, and a tab not
        // matched here switches none on.
        Util.ActiveChild(Btn, false);
        if (_tab == PopupFriends.Tab.TabFriendsList)
        {
            Btn.Find("ListBtn").gameObject.SetActive(true);
        }
        else if (_tab == PopupFriends.Tab.TabRequest)
        {
            Btn.Find("RequestBtn").gameObject.SetActive(true);
        }
        else if (_tab == PopupFriends.Tab.TabRecommend)
        {
            Btn.Find("SearchBtn").gameObject.SetActive(true);
        }
        else if (_tab == PopupFriends.Tab.TabSearch)
        {
            Btn.Find("SearchBtn").gameObject.SetActive(true);
        }
        else if (_tab == PopupFriends.Tab.TabJoinBattle)
        {
            Btn.Find("BattleFriendBtn").gameObject.SetActive(true);
        }
        else if (_tab == PopupFriends.Tab.TabJoinEventEssence)
        {
            Btn.Find("BattleFriendBtn").gameObject.SetActive(true);
        }

        Transform CharacterPosition = Friends.Find("CharacterPosition");
        // Runs before a new card is added under CharacterPosition, so a card from an earlier call
        // on the same row is not left beside the new one.
        Util.RemoveChild(CharacterPosition, true);
        // A character id of zero or below means no leader is set, so the NoLeader marker is shown
        // instead of a card.
        if (_leaderInfo._characterId > 0)
        {
            Friends.Find("NoLeader").gameObject.SetActive(false);

            Item item = new Item();
            // The design id packs character and grade together; for example character 12 at grade
            // 3 gives 100000 + 1200 + 3 = 101203.
            item._designId = 100000 + _leaderInfo._characterId * 100 + _leaderInfo._grade;
            item._enchantLevel = _leaderInfo._enchantLevel;
            item._isCondition = true;
            GameObject go = NGUITools.AddChild(CharacterPosition.gameObject, prefabItemCharacterCard);
            ItemCharacterCard card = go.GetComponent<ItemCharacterCard>();
            card.setCard(item, BaseCard.CardType.Item_Normal, _leaderInfo._totalHonorVestiture);
        }
        else
        {
            Friends.Find("NoLeader").gameObject.SetActive(true);
        }

        UIGrid NameGrid = Friends.Find("NameGrid").GetComponent<UIGrid>();
        DesignTitle title = TableManager.Instance.GetTitle(_leaderInfo._titleId);
        UILabel label = NameGrid.transform.Find("Name").GetComponent<UILabel>();
        label.text = _leaderInfo._userName;
        label = NameGrid.transform.Find("TitleName").GetComponent<UILabel>();
        // With no title row for _titleId the title label is hidden, and Reposition then lays out
        // the name grid without it.
        if (title != null)
        {
            label.gameObject.SetActive(true);
            label.text = TableManager.String(title._name);
        }
        else
        {
            label.gameObject.SetActive(false);
        }
        // NGUI UIGrid arranges its children only when Reposition is called, so this has to run
        // after the title label's active state is changed.
        NameGrid.Reposition();

        label = Friends.Find("Honor").GetComponent<UILabel>();
        DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(_leaderInfo._honorPoint);
        // With no honor tier for the point value the label is set to empty, so text from an
        // earlier use of the row does not stay on screen.
        if (honor != null)
        {
            label.text = string.Format("{0} {1}", TableManager.String(honor._name), TableManager.String(honor._subName));
        }
        else
        {
            label.text = string.Empty; 
        }
     
        label = Friends.Find("LogoutTime").GetComponent<UILabel>();
        // The current UTC time shifted nine hours ahead has _changeTime subtracted from it, and
        // the whole minutes of that span pick the login text below.
        System.TimeSpan ts = System.DateTime.UtcNow.AddHours(9) - _leaderInfo._changeTime;
        long t = (long)ts.TotalMinutes;

        // Sixty minutes or less, a negative span included, counts as just now. For example 90
        // minutes shows 90 / 60 = 1 hour and 3000 minutes shows 3000 / 60 / 24 = 2 days. Anything
        // over 11520 minutes (eight days) gets the fixed string 63103.
        if (t <= 60)
        {
            label.text = TableManager.String(63102); // [b6f409]Log in just now[-]
        }
        else if (t <= 1440) // 하루
        {
            label.text = string.Format(TableManager.String(63100), t / 60); // Log in {0} hours ago
        }
        else if (t <= 1440 * 8) // 8일
        {
            label.text = string.Format(TableManager.String(63101), t / 60 / 24); // Log in {0} days ago
        }
        else
        {
            label.text = TableManager.String(63103); // [f40934]Log in 8 days ago[-]
        }

        if (tab == PopupFriends.Tab.TabJoinBattle)
        {
            // Only the join-battle tab asks the friends manager for remaining minutes; a value of
            // zero or less leaves ReuseCount hidden.
            int battleRemainMinutes = Global.Instance._friendsManager.GetBattleRemainMinutes(_leaderInfo._userId);
            if (battleRemainMinutes > 0)
            {
                transform.Find("ReuseCount").gameObject.SetActive(true);
                label = this.transform.Find("ReuseCount").Find("Count").GetComponent<UILabel>();
                label.text = string.Format(TableManager.String(63335), battleRemainMinutes); // Cannot be reused until {0} minutes later
            }
        }

        if (_tab == PopupFriends.Tab.TabSearch)
        {
            // The value is true when the user is not in the normal friends list, so SearchBtn
            // stays visible only for people who are not friends yet.
            bool isFriends = (null == Global.Instance._friendsManager.GetFriendsData(FriendsManager.eFriendsType.normal, _leaderInfo._userId));
            Transform searchBtn = Friends.Find("Btn").Find("SearchBtn");
            searchBtn.gameObject.SetActive(isFriends);
        }
    }

	/// <summary>
	/// Fills the row for a Facebook friend. Which panels show depends on _isLoadServerData and on
	/// _userId, where -1 marks a friend without game data.
	/// </summary>
	public void InitData( FacebookManager.Friend data )
	{
        _tab = PopupFriends.Tab.TabFacebook;
        _facebookData = data;

        Transform Friends = this.transform.Find("Friends");
        Friends.gameObject.SetActive(false);
        
        Transform Facebook = this.transform.Find("Facebook");
        Facebook.gameObject.SetActive(true);

        Transform Loading = this.transform.Find("Loading");
        Transform NoGameData = this.transform.Find("NoGameData");
		
		_photoTex = Facebook.Find("PhotoPosition").Find("Photo").GetComponent<UITexture>();
        UILabel label = Facebook.Find("RealName").GetComponent<UILabel>();
        label.text = _facebookData._nickname;
        // The stored image URL is passed through Crypto.AES.Decrypt before being queued with
        // DownLoadTexture; an empty string skips the download.
        if (_facebookData._imageUrl.Length > 0)
        {
            DownLoadTexture.Instance.Add(Crypto.AES.Decrypt(_facebookData._imageUrl), _photoTex);
        }

        if (_facebookData._isLoadServerData)
        {
            // After the server data has loaded, exactly one of Facebook and NoGameData is active,
            // depending on whether _userId is -1.
            Facebook.gameObject.SetActive( _facebookData._userId != -1 ); // 게임 정보가 없으면 비활성화
            NoGameData.gameObject.SetActive(_facebookData._userId == -1);

            // activeInHierarchy is also false while any parent is inactive, so in that case the
            // NoGameData name and photo are not filled.
            if (NoGameData.gameObject.activeInHierarchy)
            {
                label = NoGameData.Find("RealName").GetComponent<UILabel>();
                label.text = _facebookData._nickname;

                UITexture photoTexture = NoGameData.Find("PhotoPosition").Find("Photo").GetComponent<UITexture>();
                if (_facebookData._imageUrl.Length > 0)
                {
                    DownLoadTexture.Instance.Add(Crypto.AES.Decrypt(_facebookData._imageUrl), photoTexture);
                }
            }
        }
        else
        {
            // Until the server data arrives both panels stay hidden and only Loading, switched on
            // below, is visible.
            Facebook.gameObject.SetActive(false);
            NoGameData.gameObject.SetActive(false);
        }
        
        Loading.gameObject.SetActive(!_facebookData._isLoadServerData); // 서버정보가 없으면 로딩 활성화

        // The game fields are filled only for a loaded friend with a game account, so rows that
        // are still loading or have no game data keep their old labels.
        if (_facebookData._isLoadServerData && _facebookData._userId != -1) // 서버 정보가 있는 경우 
        {
            UIGrid NameGrid = Facebook.Find("NameGrid").GetComponent<UIGrid>();

            label = NameGrid.transform.Find("Name").GetComponent<UILabel>();
            label.text = _facebookData._userName;
            DesignTitle title = TableManager.Instance.GetTitle(_facebookData._titleId);
            label = NameGrid.transform.Find("TitleName").GetComponent<UILabel>();
            if (title != null)
            {
                label.gameObject.SetActive(true);
                label.text = TableManager.String(title._name);
            }
            else
            {
                label.gameObject.SetActive(false);
            }
            NameGrid.Reposition();

            label = Facebook.Find("Honor").GetComponent<UILabel>();
            DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(_facebookData._honorPoint);
            if (honor != null)
            {
                label.text = string.Format("{0} {1}", TableManager.String(honor._name), TableManager.String(honor._subName));
            }
            else
            {
                label.text = string.Empty;
            }

            label = Facebook.Find("LogoutTime").GetComponent<UILabel>();
            // Uses the same nine-hour shift and the same minute buckets as the LeaderInfo
            // overload, here applied to _lastLogoutTime.
            System.TimeSpan ts = System.DateTime.UtcNow.AddHours(9) - _facebookData._lastLogoutTime;
            long t = (long)ts.TotalMinutes;

            if (t <= 60)
            {
                label.text = TableManager.String(63102); // [b6f409]Log in just now[-]
            }
            else if (t <= 1440) // 하루
            {
                label.text = string.Format(TableManager.String(63100), t / 60); // Log in {0} hours ago
            }
            else if (t <= 1440 * 8) // 8일
            {
                label.text = string.Format(TableManager.String(63101), t / 60 / 24); // Log in {0} days ago
            }
            else
            {
                label.text = TableManager.String(63103); // [f40934]Log in 8 days ago[-]
            }
            
            label = Facebook.Find("Ranking").GetComponent<UILabel>();
            // The ranking number is formatted into string 63104.
            label.text = string.Format(TableManager.String(63104), _facebookData._ranking);
            
        }
    }

    /// <summary>
    /// Branches on the pressed button's GameObject name; a name that matches none of the branches
    /// does nothing.
    /// </summary>
    public void Message( UIButton btn )
    {
        if (_tab == PopupFriends.Tab.TabFacebook)
        {
            // On the Facebook tab the editor and any non-mobile platform stop here with a notice,
            // before any button is looked at.
            if (Application.isEditor || false == Application.isMobilePlatform)
            {
                InstanceMsg.Instance.AddMsg("unsupported platform", InstanceMsg.Position.Center, 1.0f);
                return;
            }
        }

        if (btn.gameObject.name.Equals("VS"))
        {
            if (_tab != PopupFriends.Tab.TabFacebook)
            {
                PopupPvpSearching popup = PopupManager.Instance.Show<PopupPvpSearching>(PopupManager.PopupType.PvpSearching);
                // Opens the PvP searching popup as a friend match with no consume type and a zero
                // argument, aimed at the row's user id.
                popup.InitPopup(PopupPvpReady.eMatchType.friend, PvpMatchingInput.eConsumeType.none, 0, _leaderInfo._userId);
            }
            else
            {
                // For a Facebook friend whose server data has not loaded yet, the user id is not
                // ready, so the player is told to wait.
                if (_facebookData._isLoadServerData)
                {
                    PopupPvpSearching popup = PopupManager.Instance.Show<PopupPvpSearching>(PopupManager.PopupType.PvpSearching);
                    popup.InitPopup(PopupPvpReady.eMatchType.friend, PvpMatchingInput.eConsumeType.none, 0, _facebookData._userId);
                }
                else
                {
                    InstanceMsg.Instance.AddMsg("Wait friend Info", InstanceMsg.Position.Center, 1.0f);
                }
            }
        }
        else if (btn.gameObject.name.Equals("GoMap"))
        {
            if (_tab != PopupFriends.Tab.TabFacebook)
            {
                WWWGetWorldUser www = WebConnector.Instance.Add<WWWGetWorldUser>();
                www._inputParam._otherUserId = _leaderInfo._userId;
                // Step 1 and type 3 are sent unchanged by both the LeaderInfo and the Facebook
                // paths; _reqButton hands the pressed button to the request.
                www._inputParam._step = 1;
                www._inputParam._type = 3;
                www._reqButton = btn;
                www.Req();
            }
            else
            {
                if (_facebookData._isLoadServerData)
                {
                    WWWGetWorldUser www = WebConnector.Instance.Add<WWWGetWorldUser>();
                    www._inputParam._otherUserId = _facebookData._userId;
                    www._inputParam._step = 1;
                    www._inputParam._type = 3;
                    www._reqButton = btn;
                    www.Req();
                }
                else
                {
                    InstanceMsg.Instance.AddMsg("Wait friend Info", InstanceMsg.Position.Center, 1.0f);
                }
            }
        }
        else if (btn.gameObject.name.Equals("Delete"))
        {
            string msg = string.Empty;
            // When the daily delete check fails, the notice shows the FRIEND_MAXDELETE config
            // value read through int.Parse, and no confirm box opens.
            if (false == Global.Instance._friendsManager.CheckDailyDeletedCount())
            {
                int result = int.Parse(TableManager.GameConfig("FRIEND_MAXDELETE"));
                msg = string.Format(TableManager.String(63302), result); // do not deleted : friend_maxdeleted
                InstanceMsg.Instance.AddMsg(msg);
                return;
            }

            msg = string.Format(TableManager.String(63301), _leaderInfo._userName); // Would you like to delete {0}
            // Deletion is not sent here; the two-button box calls callBackDelete with the button
            // the player pressed.
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, msg, callBackDelete);
        }
        else if (btn.gameObject.name.Equals("Accept"))
        {
            // The friend cap comes from the honor tier of the local player's own honor points, not
            // from the other user's.
            DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            List<FriendsData> friendsList = Global.Instance._friendsManager.GetFriendsList(FriendsManager.eFriendsType.normal, false); //친구목록의 수를 구하려면 자기자신을 virute으로 넣어주면 안됨.
            // With the normal friend count already at or above _maxFriend the accept is refused
            // locally and no request is queued.
            if (friendsList.Count >= honor._maxFriend)
            {
                InstanceMsg.Instance.AddMsg(63308); // The friends list is full.
                return;
            }

            WWWAcceptFriends www = WebConnector.Instance.Add<WWWAcceptFriends>();
            www._inputParam._otherUserId = _leaderInfo._userId;
            www._reqButton = btn;
            www.Req();
        }
        else if (btn.gameObject.name.Equals("Reject"))
        {
            WWWRejectFriends www = WebConnector.Instance.Add<WWWRejectFriends>();
            // The reject request takes a list of user ids; this row adds just its own user.
            www._inputParam._otherUserIdList.Add(_leaderInfo._userId);
            www._reqButton = btn;
            www.Req();
        }
        else if (btn.gameObject.name.Equals("Ask"))
        {
            // Checks run in order: daily request limit, already a friend, an incoming request from
            // this user, a recent outgoing request; only if none of them ends the branch is a new
            // request sent.
            if (false == Global.Instance._friendsManager.CheckDailyRequestCount())
            {
                InstanceMsg.Instance.AddMsg(63311); // You have sent too many friend requests.
                return;
            }

            FriendsData data = Global.Instance._friendsManager.GetFriendsData(FriendsManager.eFriendsType.normal, _leaderInfo._userId);
            if (data != null)
            {
                InstanceMsg.Instance.AddMsg(63312); // The friend is already registered.
                // The user is also removed from the recommend data, since a friend no longer needs
                // to be recommended.
                Global.Instance._friendsManager.RemoveRecommendData(data._friendsData._otherUserId);
                return;
            }

            data = Global.Instance._friendsManager.GetFriendsData(FriendsManager.eFriendsType.receive, _leaderInfo._userId);
            // When this user has already sent a request, pressing Ask accepts it instead, under
            // the same friend-cap check as the Accept button.
            if (data != null)
            {
                // 상대방에게 받은 요청을 수락
                DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

                List<FriendsData> friendsList = Global.Instance._friendsManager.GetFriendsList(FriendsManager.eFriendsType.normal, false); //친구목록의 수를 구하려면 자기자신을 virute 으로 넣어주면 안됨.
                if (friendsList.Count >= honor._maxFriend)
                {
                    InstanceMsg.Instance.AddMsg(63308); // The friends list is full.
                    return;
                }

                WWWAcceptFriends www = WebConnector.Instance.Add<WWWAcceptFriends>();
                www._inputParam._otherUserId = _leaderInfo._userId;
                www._reqButton = btn;
                www.Req();
                return;
            }

            data = Global.Instance._friendsManager.GetFriendsData(FriendsManager.eFriendsType.request, _leaderInfo._userId);
            if (data != null)
            {
                System.TimeSpan ts = System.DateTime.UtcNow.AddHours(9) - data._friendsData._createTime;
                // An outgoing request created 24 days ago or less blocks a new one; an older one
                // falls through and is sent again.
                if (ts.TotalDays <= 24)
                {
                    InstanceMsg.Instance.AddMsg(63313); // The friend request has already been sent.
                    Global.Instance._friendsManager.RemoveRecommendData(data._friendsData._otherUserId);
                    return;
                }
            }

            WWWRequestFriends www2 = WebConnector.Instance.Add<WWWRequestFriends>();
            // The request carries the local player's name and honor points along with the target's
            // user id.
            www2._inputParam._userName = Global.Instance._GameData._userName;
            www2._inputParam._honorPoint = Global.Instance._GameData._honorPoint;
            www2._inputParam._otherUserId = _leaderInfo._userId;
            www2._reqButton = btn;
            www2.Req();
        }
        else if (btn.gameObject.name.Equals("LeaderView"))
        {
            // This check uses the index fields, _monsterIdx and _characterIdx, while SelectBattle
            // below checks the id fields; when both are below 1 there is nothing to show.
            if (_leaderInfo._monsterIdx < 1 && _leaderInfo._characterIdx < 1)
            {
                InstanceMsg.Instance.AddMsg(53763);
                return;
            }
            // Leaves silently when isFriendsBattle is false for this user.
            if (Global.Instance._friendsManager.isFriendsBattle(_leaderInfo._userId) == false) return;
            // A leader object the manager already holds is shown straight away in the friends
            // popup; without one, a request flagged _isLeaderView is queued.
            LeaderObject leader = Global.Instance._friendsManager.getLeaderObjectByGettingTime(_leaderInfo._userId);
            if (leader == null)
            {
                WWWGetLeaderObject www = WebConnector.Instance.Add<WWWGetLeaderObject>();
                www._inputParam._otherUserId = _leaderInfo._userId;
                www._inputParam._isLeaderView = true;
                www._reqButton = btn;
                www.Req();
            }
            else
            {
                PopupFriends popup = PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends);
                if (null != popup)
                    popup.CharacterToolTip(leader);
            }
        }
        else if (btn.gameObject.name.Equals("SelectBattle"))
        {
            if (_tab == PopupFriends.Tab.TabJoinBattle)
            {
                if (_leaderInfo._characterId < 1 && _leaderInfo._monsterId < 1)
                {
                    InstanceMsg.Instance.AddMsg(53763);
                    return;
                }
                if (Global.Instance._friendsManager.isFriendsBattle(_leaderInfo._userId))
                {
                    // A full battle list ends the branch without a notice.
                    if (Global.Instance._friendsManager.isFriendsBattleFull()) return;
                    LeaderObject leader = Global.Instance._friendsManager.getLeaderObjectByGettingTime(_leaderInfo._userId);
                    if (leader == null)
                    {
                        WWWGetLeaderObject www = WebConnector.Instance.Add<WWWGetLeaderObject>();
                        www._inputParam._otherUserId = _leaderInfo._userId;
                        www._inputParam._isSelectBattle = true;
                        www._reqButton = btn;
                        www.Req();
                    }
                    else
                    {
                        // A leader object the manager already holds is added directly; otherwise
                        // the request below is flagged _isSelectBattle.
                        Global.Instance._friendsManager.AddFriendsBattleList(_leaderInfo, leader);
                    }
                }
            }
            else if( _tab == PopupFriends.Tab.TabJoinEventEssence)
            {
                // Starts at zero, so the first popup is always looked at when it is open; the
                // occupy popup is tried only if no index above zero was taken from it.
                long sanctumIdx = 0;
                PopupInviteSanctum inviteSanctum = PopupManager.Instance.GetPopupScript<PopupInviteSanctum>(PopupManager.PopupType.InviteSanctum);
                if ( null != inviteSanctum && sanctumIdx < 1 )
                {
                    sanctumIdx = inviteSanctum._sanctumIdx;

                    if( null != inviteSanctum.getEssenceData() )
                    {
                        DesignEventEssenceInvite invite = TableManager.Instance.getEventEssenceInvite(inviteSanctum.getEssenceData()._essenceId);
                        if( null != invite )
                        {
                            int CurrentInviteCount = 0;
                            // Counts only entries with a user id above zero. For example ids 5, 0,
                            // 8, 0 give a count of 2, and with _maxCurrentShare set to 2 the
                            // invite is refused.
                            for(int i = 0; i < inviteSanctum.getEssenceData()._userList.Count; ++i)
                            {
                                if(inviteSanctum.getEssenceData()._userList[i]._userId > 0)
                                    ++CurrentInviteCount;
                            }
                            
                            if (invite._maxCurrentShare <= CurrentInviteCount)
                            {
                                //Friends Invitation is full
                                InstanceMsg.Instance.AddMsg(53769);
                                return;
                            }                                
                        }
                    }

                }

                PopupInviteSanctumOccupy occupySanctum = PopupManager.Instance.GetPopupScript<PopupInviteSanctumOccupy>(PopupManager.PopupType.InviteSanctumOccupy);
                // Same capacity check as above, applied to the occupy popup when the invite popup
                // did not supply an index.
                if (null != occupySanctum && sanctumIdx < 1)
                {
                    sanctumIdx = occupySanctum._sanctumIdx;

                    if (null != occupySanctum.getEssenceData())
                    {
                        DesignEventEssenceInvite invite = TableManager.Instance.getEventEssenceInvite(occupySanctum.getEssenceData()._essenceId);
                        if (null != invite)
                        {
                            int CurrentInviteCount = 0;
                            for (int i = 0; i < occupySanctum.getEssenceData()._userList.Count; ++i)
                            {
                                if (occupySanctum.getEssenceData()._userList[i]._userId > 0)
                                    ++CurrentInviteCount;
                            }

                            if (invite._maxCurrentShare <= CurrentInviteCount)
                            {
                                //Friends Invitation is full
                                InstanceMsg.Instance.AddMsg(53769);
                                return;
                            }
                        }
                    }
                }


                // A request is sent only when one of the two popups gave an index above zero; with
                // neither open, the press does nothing.
                if (sanctumIdx > 0)
                {
                    WWWRequestEventEssence www = WebConnector.Instance.Add<WWWRequestEventEssence>();
                    www._inputParam._eventEssenceIdx = sanctumIdx;
                    www._inputParam._receiveUserId = _leaderInfo._userId;
                    www._inputParam._strUserName = Global.Instance._GameData._userName;
                    www._reqButton = btn;
                    www.Req();
                }
            }
        }
    }


    /// <summary>
    /// Receives the confirm box and the button pressed in it. Only Yes sends the delete request,
    /// and the box is closed whatever the answer.
    /// </summary>
    void callBackDelete(GameObject obj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            WWWDeleteFriends www = WebConnector.Instance.Add<WWWDeleteFriends>();
            www._inputParam._otherUserId = _leaderInfo._userId;
            www._reqButton = btn;
            www.Req();
        }
        MsgBox.Instance.Close(obj);
    }



}
