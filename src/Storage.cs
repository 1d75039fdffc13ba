/*
 * Describes one stored item with its count, storage type, remaining hours and extra values; as in
 * PvpInfo, only the string creation time is serialized.
 */
using System;
using UnityEngine;

[Serializable]
public class Storage
{
    public enum eType
    {
        eNormal = 0,
        eAuction,
        eMaster,

        /// <summary>
        /// Equals the number of storage types, 3, and is not a type itself.
        /// </summary>
        size
    }
    public long _idx;
    public int _itemId;
    public int _count;
    public eType _type;
    public string _strCreateTime;
    [NonSerialized]
    public DateTime _createTime;
    public short _remainHour;
    public short _mailBoxId;

    public int _value1;
    public string _strWebLanguage;
    public int _value2;
    public int _value3;
    public int _value4;
}
