/*
 * Defines the request and response shapes for looking up one essence entry in detail. It also
 * defines a per-user record that extends NewEssenceUser with a character and a user name. The
 * response carries the caller's own record separately from the list of other users.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class GetNewEssenceDetailParamInput : WWWParamInput
{
    public long _newEssenceIdx;
    public int _newEssenceId;
}

public class GetNewEssenceDetailParamOutput : WWWParamOutput
{
    public long _newEssenceIdx;
    public int _newEssenceId;
    public NewEssenceUserDetail _myEssence = new NewEssenceUserDetail();
    public List<NewEssenceUserDetail> _userList = new List<NewEssenceUserDetail>();
}

[Serializable]
public class NewEssenceUserDetail : NewEssenceUser
{
    public Character _character;
    public string _userName;

    /// <summary>
    /// Zeroes every inherited counter and id, and starts with no character and an empty name.
    /// </summary>
    public NewEssenceUserDetail()
    {
        _userId = 0;
        _slot = 0;
        _charIdx = 0;
        _charStat = 0;
        _remainCount = 0;
        _getEssence = 0;
        _character = null;
        _userName = string.Empty;
    }

    /// <summary>
    /// Unlike the parameterless constructor, this leaves _character and _userName at their field
    /// defaults, so _userName is null here rather than empty.
    /// </summary>
    public NewEssenceUserDetail(int userId, int slot, long charIdx, int charStat, short remainCount, long getEssence)
    {
        _userId = userId;
        _slot = slot;
        _charIdx = charIdx;
        _charStat = charStat;
        _remainCount = remainCount;
        _getEssence = getEssence;
    }

    public NewEssenceUserDetail(int userId, int slot, long charIdx, int charStat, short remainCount, long getEssence, Character character, string userName)
    {
        _userId = userId;
        _slot = slot;
        _charIdx = charIdx;
        _charStat = charStat;
        _remainCount = remainCount;
        _getEssence = getEssence;
        _character = character;
        _userName = userName;
    }
}
