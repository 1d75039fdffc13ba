/*
 * Holds the client-side friend state: dictionaries keyed by user ID for each list category, a
 * cache of fetched LeaderObjects, per-friend battle cooldown times, and the leaders reserved for
 * the next battle. Server results come in through the set methods, which merge Friends records and
 * LeaderInfo records into shared FriendsData entries. GetFriendsList filters, caps and sorts one
 * category for display. The battle methods use the cooldown times to decide availability and keep
 * the reservation list in step with whichever battle popup is open. Every timestamp is UtcNow
 * shifted forward nine hours, so all comparisons stay in that one clock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendsManager
{
    public enum eFriendsType
    {
        normal=0, //フレンドリスト
        request,  //承認依頼リスト
        receive,  //申請中リスト
        recommend,//おすすめ
        search,   //検索
        all,      //全てのフレンド情報を取得する場合
    }

    public float _refreshRecommendTime=0;

    /// <summary>
    /// All fetch timestamps start in 1970, so the first CheckLastGettingTime for each category
    /// passes for any realistic interval.
    /// </summary>
    System.DateTime _getAllListTime = new System.DateTime(1970,1,1);
    System.DateTime _getFriendsListTime = new System.DateTime(1970,1,1);
    System.DateTime _getReqFriendsListTime = new System.DateTime(1970,1,1);
    System.DateTime _getRecvFriendsListTime = new System.DateTime(1970,1,1);
    System.DateTime _getRecommendFriendsListTime = new System.DateTime(1970,1,1);
    System.DateTime _getSearchFriendsListTime = new System.DateTime(1970,1,1);

    Dictionary<int, FriendsData> _List = new Dictionary<int, FriendsData>();
    Dictionary<int, FriendsData> _reqList = new Dictionary<int, FriendsData>();
    Dictionary<int, FriendsData> _recvList = new Dictionary<int, FriendsData>();
    Dictionary<int, FriendsData> _recommendList = new Dictionary<int, FriendsData>();
    Dictionary<int, FriendsData> _searchList = new Dictionary<int, FriendsData>();

    /// <summary>
    /// Filled by setLeaderObject; GetLeaderObject and getLeaderObjectByGettingTime read it under
    /// different validity rules.
    /// </summary>
    Dictionary<int, LeaderObject> _leaderObjectList = new Dictionary<int, LeaderObject>();

    // フレンド対戦
    Dictionary<int, System.DateTime> _battleTimeList = new Dictionary<int, System.DateTime>();
    /// <summary>
    /// Leaders chosen for the next battle, keyed by user ID so one friend can be reserved only
    /// once.
    /// </summary>
    Dictionary<int, LeaderObject> _battleReservationList = new Dictionary<int, LeaderObject>();

    /// <summary>
    /// Returns null when the user is not cached, has no data, has a design ID below 1, or is still
    /// in battle cooldown, so a non-null result is a leader usable now.
    /// </summary>
    public LeaderObject GetLeaderObject(int userId)
    {
        LeaderObject obj = null;
        if (_leaderObjectList.TryGetValue(userId, out obj)==false)
        {
            return null;
        }
        if (obj != null)
        {
            if (obj._data == null)
            {
                return null;
            }
            if (obj._data._designId < 1)
            {
                return null;
            }
            if (GetBattleRemainMinutes(userId) > 0)
            {
                return null;
            }
        }
        return obj;
    }

    /// <summary>
    /// Appends to the list in param without clearing it, skipping reservations that lack data.
    /// </summary>
    public void SetBattleParam(BattleSimulationParamInput param)
    {
        foreach(LeaderObject obj in _battleReservationList.Values)
        {
            if(obj == null || obj._data == null) { continue; }
            param._leaderObjectList.Add(obj);
        }
    }
    public void HaventLeader(int userId)
    {
        FriendsData data = null;
        if(_List.TryGetValue(userId,out data)==false)
        {
            return;
        }
        // Zeroes the leader's character and monster IDs on the friend list entry only; other
        // categories and the leader cache are untouched.
        data._leaderInfo._characterId=0;
        data._leaderInfo._monsterId=0;
    }

    public int GetFriendsBattleReuseMinutes()
    {
        // Reads the cooldown length from game config; values below 1 fall back to 180 minutes.
        int minutes = System.Convert.ToInt32(TableManager.Instance.GetGameConfig("FRIEND_REUSEMINUTE"));

        if(minutes < 1)
        {
            minutes = 180;
        }
        return minutes;
    }
    //フレンド対戦中判定
    public bool isFriendsBattle(int userId)
    {
        // 0以下で対戦中ではない
        if(GetBattleRemainMinutes(userId) > 0) 
        {
            return false;
        }
        return true;
    }

    public System.DateTime GetLastBattleTime(int userId)
    {
        System.DateTime time = new System.DateTime(1970,1,1);

        // Callers should test _battleTimeList membership rather than rely on this for unknown
        // users.
        _battleTimeList.TryGetValue(userId,out time);

        return time;
    }
    //フレンド対戦クールダウン中の残り時間（分単位）
    public int GetBattleRemainMinutes(int userId)
    {
        // No recorded battle means no cooldown.
        if(_battleTimeList.ContainsKey(userId)==false)
        {
            return 0;
        }
        int maxMinutes = GetFriendsBattleReuseMinutes();
        int minutes = 100000;
        DateTime time;
        time = new DateTime();
        if (_battleTimeList.TryGetValue(userId, out time))
        {
            // Elapsed minutes since the last battle, truncated. Example with a 180 minute
            // cooldown: a battle 60 minutes ago gives 60, clamped into 0..180, returning 120;
            // after 200 minutes the clamp gives 180 and the result is 0; a time in the future
            // clamps to 0 and returns the full 180.
            TimeSpan span = System.DateTime.UtcNow.AddHours(9) - time;
            minutes = (int)span.TotalMinutes;
        }
        minutes = Math.Min(maxMinutes, minutes);
        minutes = Math.Max(0,minutes);

        return maxMinutes - minutes;
    }

    /// <summary>
    /// Called with the server's per-opponent results: clears all reservations, records each
    /// opponent's new battle time, then reports the number of valid opponents to the mission
    /// progress calls.
    /// </summary>
    public void EndFriendsBattle(List<FriendsBattleTime> list, byte win)
    {
        // 終了
        _battleReservationList.Clear();

        int count = 0;
        for (int i = 0; i < list.Count; ++i)
        {
            FriendsBattleTime data = list[i];
            if(data == null) { continue; }
            if(data._otherUserId <1 ) { continue; }
            // Remove followed by Add works as an upsert, so a repeated opponent keeps the last
            // time in the list.
            _battleTimeList.Remove(data._otherUserId);
            _battleTimeList.Add(data._otherUserId,data._actionTime);
            ++count;
        }
        if(count > 0)
        {
            // フレンド対戦数ミッションチェック
            WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Friend, count,false,0);

            // The win mission gets the same count as the battle mission, so one win counts for
            // every valid opponent in the list.
            if(win == 1)
            {
                // フレンド対戦勝利数ミッションチェック
                WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Friend_Win, count,false,0);
            }
        }
    }
    //フレンド対戦リスト初期化
    public void ClearFriendsBattleList()
    {
        _battleReservationList.Clear();
    }

    public int GetFriendsBattleCount()
    {
        return _battleReservationList.Count;
    }

    //フレンド対戦リスト MAX!!!
    public bool isFriendsBattleFull()
    {
        // Returns true when neither battle popup is open, so adding is refused outside battle
        // setup. If both are open, only PopupBattle's limits are checked.
        PopupBattle script = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
        PopupDimensionCubeBattle scriptCube = PopupManager.Instance.GetPopupScript<PopupDimensionCubeBattle>(PopupManager.PopupType.DimensionCubeBattle);
        if(null == script && null == scriptCube)
        {
            return true;
        }
        if(null != script)
        {
            // 出撃できる数を超えるとき
            if(script.getSelectList().Count >= 5)
            {
                InstanceMsg.Instance.AddMsg(53762, InstanceMsg.Position.Top, 1.0f); //フレンド対戦を追加することができません。
                return true;
            }
            // フレンド対戦の残りの数を超えるとき
            if (_battleReservationList.Count >= script._battleFriendCount)
            {
                InstanceMsg.Instance.AddMsg(53761, InstanceMsg.Position.Top, 1.0f); //次戦でフレンド対戦できる回数の上限に達しました。
                return true;
            }
        }
        else if(null != scriptCube)
        {
            // 出撃できる数を超えるとき
            if(scriptCube.getSelectList().Count >= 8)
            {
                InstanceMsg.Instance.AddMsg(53762, InstanceMsg.Position.Top, 1.0f); //フレンド対戦を追加することができません。
                return true;
            }
            // フレンド対戦の残りの数を超えるとき
            if (_battleReservationList.Count >= scriptCube._battleFriendCount)
            {
                InstanceMsg.Instance.AddMsg(53761, InstanceMsg.Position.Top, 1.0f); //次戦でフレンド対戦できる回数の上限に達しました。
                return true;
            }
        }
        return false;
    }

    //フレンド対戦リスト追加
    public void AddFriendsBattleList(LeaderInfo leaderInfo, LeaderObject leaderObj)
    {
        if(leaderObj == null || leaderObj._data == null || leaderInfo._userId<1)
        {
            return;
        }
        // A full list returns before the popup-close step, leaving the friends popup open with the
        // message shown.
        if(isFriendsBattleFull())
        {
            return;
        }

        PopupBattle script = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
        PopupDimensionCubeBattle scriptCube = PopupManager.Instance.GetPopupScript<PopupDimensionCubeBattle>(PopupManager.PopupType.DimensionCubeBattle);
        if(null == script && null == scriptCube)
        {
            return;
        }

        // A friend already reserved is not added again, but the friends popup still closes below.
        if(!_battleReservationList.ContainsKey(leaderInfo._userId))
        {
            _battleReservationList.Add(leaderInfo._userId,leaderObj);

            // Resets both _idx values to 0 before handing the object to the battle popup.
            leaderObj._characterData._idx = 0;
            leaderObj._monsterData._idx = 0;

            if(null != script)
            {
                script.AddFriendsObject(leaderObj);
            }
            else if(null != scriptCube)
            {
                scriptCube.AddFriendsObject(leaderObj);
            }
        }
        //追加したら閉じる
        PopupFriends popup = PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends);
        if(null != popup)
        {
            PopupManager.Instance.Close(popup.gameObject, Define.PopupAnimation.Close);
        }
    }
    //フレンド対戦リスト削除
    public void DeleteFriendsBattleList(int userId)
    {
        // Removing an absent ID is a no-op; the popups are not updated here.
        _battleReservationList.Remove(userId);

        PopupBattle script = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
        PopupDimensionCubeBattle scriptCube = PopupManager.Instance.GetPopupScript<PopupDimensionCubeBattle>(PopupManager.PopupType.DimensionCubeBattle);
        if(null == script && null == scriptCube)
        {
            return;
        }
    }

    /// <summary>
    /// Replaces all cooldown times with the server list; Dictionary.Add throws if one _otherUserId
    /// appears twice.
    /// </summary>
    public void SetBattleTimeList(List<FriendsBattleTime> list)
    {
        _battleTimeList.Clear();
        for(int i=0;i<list.Count;++i)
        {
            FriendsBattleTime data = list[i];
            _battleTimeList.Add(data._otherUserId,data._actionTime);
        }
    }

    //前回取得時からの経過時間チェック
    public bool CheckLastGettingTime(eFriendsType type,int second)
    {
        // Returns true and stamps the current time only when more than second seconds have passed,
        // so a true result also counts as the fetch and the caller should fetch right away.
        // Example: second = 60 and a stamp 61 seconds old gives true, and an immediate second call
        // gives false.
        if(type == eFriendsType.all)
        {
            System.TimeSpan span = System.DateTime.UtcNow.AddHours(9) - _getAllListTime;
            if( span.TotalSeconds > second )
            {
                // A full fetch also stamps the friend, request and receive timestamps, so their
                // own checks wait out the same interval; recommend and search stay separate.
                _getAllListTime = System.DateTime.UtcNow.AddHours(9);
                _getFriendsListTime = System.DateTime.UtcNow.AddHours(9);
                _getReqFriendsListTime = System.DateTime.UtcNow.AddHours(9);
                _getRecvFriendsListTime = System.DateTime.UtcNow.AddHours(9);
                return true;
            }
        }
        else if(type == eFriendsType.normal)
        {
            System.TimeSpan span = System.DateTime.UtcNow.AddHours(9) - _getFriendsListTime;
            if( span.TotalSeconds > second )
            {
                _getFriendsListTime = System.DateTime.UtcNow.AddHours(9);
                return true;
            }
        }
        else if(type == eFriendsType.request)
        {
            System.TimeSpan span = System.DateTime.UtcNow.AddHours(9) - _getReqFriendsListTime;
            if( span.TotalSeconds > second )
            {
                _getReqFriendsListTime = System.DateTime.UtcNow.AddHours(9);
                return true;
            }
        }
        else if(type == eFriendsType.receive)
        {
            System.TimeSpan span = System.DateTime.UtcNow.AddHours(9) - _getRecvFriendsListTime;
            if( span.TotalSeconds > second )
            {
                _getRecvFriendsListTime = System.DateTime.UtcNow.AddHours(9);
                return true;
            }
        }
        else if(type == eFriendsType.recommend)
        {
            System.TimeSpan span = System.DateTime.UtcNow.AddHours(9) - _getRecommendFriendsListTime;
            if( span.TotalSeconds > second )
            {
                _getRecommendFriendsListTime = System.DateTime.UtcNow.AddHours(9);
                return true;
            }
        }
        else if(type == eFriendsType.search)
        {
            System.TimeSpan span = System.DateTime.UtcNow.AddHours(9) - _getSearchFriendsListTime;
            if( span.TotalSeconds > second )
            {
                _getSearchFriendsListTime = System.DateTime.UtcNow.AddHours(9);
                return true;
            }
        }
        return false;
    }

    public bool CheckDailyDeletedCount()
    {
        // FRIEND_MAXDELETE is the daily limit; int.Parse throws if the config value is not an
        // integer.
        int num = int.Parse(TableManager.Instance.GetGameConfig("FRIEND_MAXDELETE"));
        int cnt = 0;
        System.DateTime now = System.DateTime.UtcNow.AddHours(9);
        // The day window runs from midnight of the shifted date up to the next midnight, e.g. all
        // of the current date from 00:00 inclusive to 24:00 exclusive.
        System.DateTime min = new DateTime(now.Year,now.Month,now.Day);
        System.DateTime max = new DateTime(now.AddDays(1).Year,now.AddDays(1).Month,now.AddDays(1).Day);
        // Deleted friends are counted from _List, so their entries must still be present with a
        // deleteTime for the limit to apply.
        foreach (FriendsData friends in _List.Values)
        {
            if(friends._friendsData._deleteTime >= min && friends._friendsData._deleteTime < max)
            {
                cnt ++;
            }
        }
        // True while fewer deletions than the limit happened today, e.g. 3 deletions against a
        // limit of 5 allows more.
        return cnt < num;
    }

    public bool CheckDailyRequestCount()
    {
        int num = int.Parse(TableManager.Instance.GetGameConfig("FRIEND_MAXAPPLY"));
        int cnt = 0;
        System.DateTime now = System.DateTime.UtcNow.AddHours(9);
        System.DateTime min = new DateTime(now.Year,now.Month,now.Day);
        System.DateTime max = new DateTime(now.AddDays(1).Year,now.AddDays(1).Month,now.AddDays(1).Day);
        // Counts requests created today in _reqList against FRIEND_MAXAPPLY, in the same day
        // window as the deletion check.
        foreach (FriendsData friends in _reqList.Values)
        {
            if(friends._friendsData._createTime >= min && friends._friendsData._createTime < max)
            {
                cnt ++;
            }
        }
        return cnt < num;
    }
    //メニュー NEW表示
    public bool isNewFriends(bool isSave)
    {
        bool result = false;
        // The newest receive time already seen, stored per user ID in PlayerPrefs as tick text; a
        // missing or empty value reads as "0", so every received request counts as new.
        long reciveTime = System.Math.Max(0,System.Convert.ToInt64(PlayerPrefs.GetString("friendsReciveTime"+Global.Instance._GameData._userId).Length > 0 ? PlayerPrefs.GetString("friendsReciveTime"+Global.Instance._GameData._userId) : "0"));
        // Goes through GetFriendsList, so only received requests that pass its deletion-time and
        // self filters can mark something new.
        List<FriendsData> list = GetFriendsList(eFriendsType.receive);
        for(int i=0;i<list.Count;++i)
        {
            FriendsData data = list[i];
            if(data == null || data._friendsData._otherUserId<1)
            {
                continue;
            }
            // Keeps the largest creation time in ticks so it can be saved as the new seen mark.
            long time = data._friendsData._createTime.Ticks;
            if(time > reciveTime)
            {
                reciveTime = time;
                result = true;
            }
        }
        // With isSave false it only reports; with true it stores the newest tick value and
        // refreshes the world menu's new-friend mark, so a later call returns false until a newer
        // request arrives.
        if(result && isSave)
        {
            PlayerPrefs.SetString("friendsReciveTime"+Global.Instance._GameData._userId,System.Math.Max(0,reciveTime).ToString());
            PlayerPrefs.Save();

            WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
            if(worldScene != null)
            {
                worldScene._globalMenu.UpdateNewFriends();
            }
        }
        return result;
    }

    public List<FriendsData> GetFriendsList(eFriendsType type,bool isBattle=false)
    {
        List<FriendsData> list = new List<FriendsData>();
        Dictionary<int, FriendsData> listDic = null;
        // The friend cap comes from the honor table entry for the player's honor points; request
        // lists are capped by the FRIEND_MAXRECEIVE config.
        DesignHonor dH = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        int maxFriend = dH._maxFriend;
        int maxApply = int.Parse(TableManager.Instance.GetGameConfig("FRIEND_MAXRECEIVE"));

        // eFriendsType.all maps to no dictionary here.
        if(type == eFriendsType.normal) listDic = _List;
        else if(type == eFriendsType.request) listDic = _reqList;
        else if(type == eFriendsType.receive) listDic = _recvList;
        else if(type == eFriendsType.recommend) listDic = _recommendList;
        else if(type == eFriendsType.search) listDic = _searchList;

        foreach(FriendsData data in listDic.Values)
        {
            // Hides entries whose deleteTime is no more than 5 minutes ahead, so a listed entry
            // must have a deleteTime more than 5 minutes away.
            if(data._friendsData._deleteTime <= System.DateTime.UtcNow.AddHours(9).AddMinutes(5))
            {
                continue;
            }
            if(data._leaderInfo._userId.Equals(Global.Instance._GameData._userId))
            {
                continue;
            }
            // Recommendations that are already in the friend list are skipped.
            if(type == eFriendsType.recommend && _List.ContainsKey(data._leaderInfo._userId))
            {
                continue;
            }
            list.Add(data);
            // Caps apply while collecting, before sorting, so which entries survive a cap follows
            // the dictionary's enumeration order rather than the sort.
            if(type == eFriendsType.normal && list.Count>=maxFriend)
            {
                break;
            }
            if(type == eFriendsType.request && list.Count>=maxApply)
            {
                break;
            }
        }

        // isBattle changes the sort only for the normal list.
        if(type == eFriendsType.normal && isBattle) list.Sort(SortByFriendsBattle);
        else if(type == eFriendsType.normal) list.Sort(SortByFriends);
        else if(type == eFriendsType.request) list.Sort(SortByRecvFriends);
        else if(type == eFriendsType.receive) list.Sort(SortByRecvFriends);
        else if(type == eFriendsType.recommend) list.Sort(SortByRecommendFriends);
        else if(type == eFriendsType.search) list.Sort(SortBySearchFriends);

        return list;
    }

    int SortByFriendsBattle(FriendsData a,FriendsData b)
    {
        int rtn = 0;

        // true means still in cooldown; false sorts before true, so available friends come first.
        bool a2 = (Global.Instance._friendsManager.GetBattleRemainMinutes(a._leaderInfo._userId) > 0);
        bool b2 = (Global.Instance._friendsManager.GetBattleRemainMinutes(b._leaderInfo._userId) > 0);

        if(rtn == 0)
        {
            rtn = a2.CompareTo(b2);
        }
        // Among friends in cooldown, the earlier last battle sorts first.
        if(a2 && rtn == 0)
        {
            rtn = this.GetLastBattleTime(a._leaderInfo._userId).CompareTo(this.GetLastBattleTime(b._leaderInfo._userId));
        }

        if(rtn == 0)
        {
            // Otherwise the order follows the friends filter popup's current sort setting, then
            // user name, then creation time.
            PopupFriendsFilter.SortData data1 = new PopupFriendsFilter.SortData();
            data1._registration = a._friendsData._createTime;
            data1._connection = a._leaderInfo._changeTime;
            data1._honorPoint = a._leaderInfo._honorPoint;
            PopupFriendsFilter.SortData data2 = new PopupFriendsFilter.SortData();
            data2._registration = b._friendsData._createTime;
            data2._connection = b._leaderInfo._changeTime;
            data2._honorPoint = b._leaderInfo._honorPoint;
            //絞り込み状態によるソート
            rtn = PopupFriendsFilter.Sort(ref data1, ref data2);
        }
        
        if(rtn == 0)
        {
            rtn = a._leaderInfo._userName.CompareTo(b._leaderInfo._userName);
        }
        if(rtn == 0)
        {
            rtn = a._friendsData._createTime.CompareTo(b._friendsData._createTime);
        }
        return rtn;
    }

    int SortByFriends(FriendsData a,FriendsData b)
    {
        int rtn = 0;

        if(rtn == 0)
        {
            PopupFriendsFilter.SortData data1 = new PopupFriendsFilter.SortData();
            data1._registration = a._friendsData._createTime;
            data1._connection = a._leaderInfo._changeTime;
            data1._honorPoint = a._leaderInfo._honorPoint;
            PopupFriendsFilter.SortData data2 = new PopupFriendsFilter.SortData();
            data2._registration = b._friendsData._createTime;
            data2._connection = b._leaderInfo._changeTime;
            data2._honorPoint = b._leaderInfo._honorPoint;
            //絞り込み状態によるソート
            rtn = PopupFriendsFilter.Sort(ref data1, ref data2);
        }
        
        if(rtn == 0)
        {
            rtn = a._leaderInfo._userName.CompareTo(b._leaderInfo._userName);
        }
        if(rtn == 0)
        {
            rtn = a._friendsData._createTime.CompareTo(b._friendsData._createTime);
        }
        return rtn;
    }

    /// <summary>
    /// Newest creation time first; used for both request and receive lists.
    /// </summary>
    int SortByRecvFriends(FriendsData a,FriendsData b)
    {
        int rtn = b._friendsData._createTime.CompareTo(a._friendsData._createTime);
        return rtn;
    }

    /// <summary>
    /// Recommendations sort by user name, ties by user ID.
    /// </summary>
    int SortByRecommendFriends(FriendsData a,FriendsData b)
    {
        int rtn = a._leaderInfo._userName.CompareTo(b._leaderInfo._userName);
        if(rtn == 0)
        {
            rtn = a._leaderInfo._userId.CompareTo(b._leaderInfo._userId);
        }
        return rtn;
    }

    /// <summary>
    /// Search results sort by highest honor points first, ties by ascending user ID.
    /// </summary>
    int SortBySearchFriends(FriendsData a,FriendsData b)
    {
        int rtn = b._leaderInfo._honorPoint.CompareTo(a._leaderInfo._honorPoint);
        if(rtn == 0)
        {
            rtn = a._leaderInfo._userId.CompareTo(b._leaderInfo._userId);
        }
        return rtn;
    }

    /// <summary>
    /// Returns null for an unknown user or for type all.
    /// </summary>
    public FriendsData GetFriendsData(eFriendsType type, int userId)
    {
        FriendsData data = null;

        if(type == eFriendsType.normal) _List.TryGetValue(userId, out data);
        else if(type == eFriendsType.request) _reqList.TryGetValue(userId, out data);
        else if(type == eFriendsType.receive) _recvList.TryGetValue(userId, out data);
        else if(type == eFriendsType.recommend) _recommendList.TryGetValue(userId, out data);
        else if(type == eFriendsType.search) _searchList.TryGetValue(userId, out data);

        if(data != null)
        {
            //フレンド一覧に表示するのは削除予定の10分前まで
            if(data._friendsData._deleteTime <= System.DateTime.UtcNow.AddHours(9).AddMinutes(10))
            {
                data = null;    //表示しない
            }
        }

        return data;
    }

    //おすすめやじからリストから削除
    public void RemoveRecommendData(int userId)
    {
        // Refreshes the friends popup, if open, so the removed user disappears from the list
        // shown.
        _recommendList.Remove(userId);

        PopupFriends popup = PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends);
        if(null != popup)
        {
            popup.UpdateFriendList();
        }
    }
    //検索リストから削除
    public void RemoveSearchData(int userId)
    {
        _searchList.Remove(userId);

        PopupFriends popup = PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends);
        if(null != popup)
        {
            popup.UpdateFriendList();
        }
    }

    /// <summary>
    /// The friend, request and receive set methods merge rather than replace, so these clears are
    /// how stale entries leave those lists.
    /// </summary>
    public void ClearFriendsList()
    {
        _List.Clear();
    }
    public void ClearReqFriendsList()
    {
        _reqList.Clear();
    }
    public void ClearRecvFriendsList()
    {
        _recvList.Clear();
    }

    /// <summary>
    /// Merges into the existing dictionary: users missing from the new lists keep their old entries
    /// until ClearFriendsList.
    /// </summary>
    public void setFriendsList(List<Friends> list,List<LeaderInfo> leaderList=null)
    {
        setFriendsList(_List, list);
        setLeaderList(_List, leaderList);
    }
    public void setReqFriendsList(List<Friends> list,List<LeaderInfo> leaderList=null)
    {
        setFriendsList(_reqList, list);
        setLeaderList(_reqList, leaderList);
    }
    public void setRecvFriendsList(List<Friends> list,List<LeaderInfo> leaderList=null)
    {
        setFriendsList(_recvList, list);
        setLeaderList(_recvList, leaderList);
    }
    public void setRecommendFriendsList(List<LeaderInfo> leaderList)
    {
        // Recommendation and search results are cleared first, so each call fully replaces them.
        _recommendList.Clear();
        setLeaderList(_recommendList, leaderList);
    }
    public void setSearchFriendsList(List<LeaderInfo> leaderList)
    {
        _searchList.Clear();
        setLeaderList(_searchList, leaderList);
    }

    public void setLeaderObject(LeaderInfo leaderInfo,LeaderObject leaderObj)
    {
        if(leaderObj == null || leaderInfo == null)
        {
            return ;
        }
        if(leaderObj._data == null)
        {
            return ;
        }
        if(leaderInfo._userId < 1)
        {
            return ;
        }
        // Any earlier cached object for this user is replaced.
        _leaderObjectList.Remove(leaderInfo._userId);

        //フレンドデータのユニオン＆産業情報を保存
        if(leaderObj._industryDataList.Count>0) {
            leaderObj._data._industryDataList = new List<GetIndustryPramOutPutData>();
            leaderObj._data._industryDataList.AddRange(leaderObj._industryDataList);
        }
        if(leaderObj._unionDataList.Count>0) {
            leaderObj._data._unionDataList = new List<UnionDataParam>();
            leaderObj._data._unionDataList.AddRange(leaderObj._unionDataList);
        }

        // _friendsUserId is set only for other users, never for the player's own leader.
        if(Global.Instance._GameData._userId != leaderInfo._userId)
        {
            leaderObj._data._friendsUserId = leaderInfo._userId;
        }

        // This fetch time is what getLeaderObjectByGettingTime checks.
        leaderObj._getTime = System.DateTime.UtcNow.AddHours(9);

        _leaderObjectList.Add(leaderInfo._userId,leaderObj);
    }

    /// <summary>
    /// Returns the cached leader only if it was stored 30 seconds ago or less, with none of
    /// GetLeaderObject's data or cooldown checks.
    /// </summary>
    public LeaderObject getLeaderObjectByGettingTime(int userId)
    {
        LeaderObject leaderObj = null;

        _leaderObjectList.TryGetValue(userId, out leaderObj);

        if(leaderObj != null)
        {
            System.TimeSpan span = System.DateTime.UtcNow.AddHours(9) - leaderObj._getTime;
            if( span.TotalSeconds > 30 )
            {
                leaderObj = null;
            }
        }

        return leaderObj;
    }

    /// <summary>
    /// Updates or creates an entry per _otherUserId, skipping IDs below 1; only _friendsData is
    /// replaced, so leader info already merged in is kept.
    /// </summary>
    void setFriendsList(Dictionary<int, FriendsData> dic, List<Friends> list)
    {
        if(list==null || dic==null)
        {
            return ;
        }
        for(int i=0;i<list.Count;++i)
        {
            Friends data = list[i];

            FriendsData savedata = null;

            if(data._otherUserId < 1)
            {
                continue;
            }
            if(!dic.TryGetValue(data._otherUserId, out savedata))
            {
                savedata = new FriendsData();
                dic.Add(data._otherUserId,savedata);
            }

            savedata._friendsData = data;
        }
    }

    /// <summary>
    /// The LeaderInfo counterpart of the merge above, keyed by _userId; only _leaderInfo is
    /// replaced.
    /// </summary>
    void setLeaderList(Dictionary<int, FriendsData> dic, List<LeaderInfo> list)
    {
        if(list==null || dic==null)
        {
            return ;
        }

        for(int i=0;i<list.Count;++i)
        {
            LeaderInfo data = list[i];

            FriendsData savedata = null;

            if(data._userId < 1)
            {
                continue;
            }
            if(!dic.TryGetValue(data._userId, out savedata))
            {
                savedata = new FriendsData();
                dic.Add(data._userId,savedata);
            }

            savedata._leaderInfo = data;
        }
    }
}

/// <summary>
/// Pairs a friend relation record with the friend's leader summary; both start as new objects so an
/// entry filled from only one source can still be read.
/// </summary>
public class FriendsData
{
    public Friends _friendsData = new Friends();
    public LeaderInfo _leaderInfo = new LeaderInfo();
}
