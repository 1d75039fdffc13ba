/*
 * Caches user names by positive user id and reports which ids from a list are or are not yet
 * cached. The ids can come from a given list or from the users of an event essence in the
 * inventory. Ids of 0 or below are never stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class InviteEssenceUserData
{
    Dictionary<int, string> _userNameDictionary = new Dictionary<int, string>();

    public InviteEssenceUserData()
    {

    }

    /// <summary>
    /// Overwrites the name when the id is already cached, so repeated adds keep the latest name.
    /// </summary>
    public void Add(int userId, string userName)
    {
        if (userId <= 0)
            return;

        string find = string.Empty;
        if (FindUserName(userId, ref find))
            _userNameDictionary[userId] = userName;
        else
            _userNameDictionary.Add(userId, userName);
    }

    /// <summary>
    /// Adds every entry whose id is positive and not in skipUserIdList; skipUserIdList must be
    /// non-null whenever the list has entries.
    /// </summary>
    public void Add(List<NewEssenceUserDetail> newEssenceUserDetailList, List<int> skipUserIdList)
    {
        if (newEssenceUserDetailList == null)
            return;

        if (newEssenceUserDetailList.Count == 0)
            return;

        foreach (NewEssenceUserDetail e in newEssenceUserDetailList)
        {
            int userId = e._userId;
            string userName = e._userName;
            if (userId <= 0)
                continue;
            if (skipUserIdList.IndexOf(userId) >= 0)
                continue;

            Add(userId, userName);
        }
    }

    /// <summary>
    /// Returns false with an empty name for an empty cache or a non-positive id. For any other
    /// missing id, TryGetValue sets userName to null.
    /// </summary>
    public bool FindUserName(int userId, ref string userName)
    {
        if (_userNameDictionary.Count == 0 || userId <= 0)
        {
            userName = string.Empty;
            return false;
        }

        return _userNameDictionary.TryGetValue(userId, out userName);
    }

    /// <summary>
    /// Fills noneUserIdList with the ids that are not cached, in input order. For example, with 7
    /// cached and an input of [7, 9], the result is [9]. A null or empty input returns early and
    /// leaves noneUserIdList as it was, not cleared.
    /// </summary>
    public void FindNoneUserIdList(List<int> userIdList, ref List<int> noneUserIdList)
    {
        if (userIdList == null)
            return;

        if (userIdList.Count == 0)
            return;

        if (noneUserIdList == null)
            noneUserIdList = new List<int>();

        noneUserIdList.Clear();
        if (_userNameDictionary.Count == 0)
        {
            noneUserIdList.AddRange(userIdList);
            return;
        }

        foreach (int u in userIdList)
        {
            string find = string.Empty;
            if (_userNameDictionary.TryGetValue(u, out find) == false)
                noneUserIdList.Add(u);
        }
    }

    /// <summary>
    /// Counterpart of FindNoneUserIdList that keeps the cached ids instead. With an empty cache the
    /// result is cleared and stays empty; a null or empty input leaves it untouched.
    /// </summary>
    public void FindExistUserIdList(List<int> userIdList, ref List<int> existUserIdList)
    {
        if (userIdList == null)
            return;

        if (userIdList.Count == 0)
            return;

        if (existUserIdList == null)
            existUserIdList = new List<int>();

        existUserIdList.Clear();
        if (_userNameDictionary.Count == 0)
        {
            return;
        }

        foreach (int u in userIdList)
        {
            string find = string.Empty;
            if (_userNameDictionary.TryGetValue(u, out find))
                existUserIdList.Add(u);
        }
    }

    /// <summary>
    /// Gathers the positive user ids of the inventory's event essence with this index and filters
    /// them as above. If no essence is found, the output list is not touched.
    /// </summary>
    public void FindExistUserIdList(long inviteEssenceIdx, ref List<int> existUserIdList)
    {
        NewEssenceData newEssenceData = Global.Instance.GetInventory().GetEventEssence(inviteEssenceIdx);
        if (newEssenceData == null)
            return;

        List<int> userIdList = new List<int>();
        foreach (NewEssenceUser user in newEssenceData._userList)
        {
            if (user._userId <= 0)
                continue;

            userIdList.Add(user._userId);
        }

        FindExistUserIdList(userIdList, ref existUserIdList);
    }

    public void Clear()
    {
        _userNameDictionary.Clear();
    }

    /// <summary>
    /// Returns a new list of the cached ids, so changing it does not affect the cache.
    /// </summary>
    public List<int> ToUserIdList()
    {
        List<int> find = new List<int>();
        find.AddRange(_userNameDictionary.Keys);

        return find;
    }

    /// <summary>
    /// Returns the live dictionary, so changes made through it bypass the id checks in Add.
    /// </summary>
    public Dictionary<int, string> GetDictionary()
    {
        return _userNameDictionary;
    }
}
