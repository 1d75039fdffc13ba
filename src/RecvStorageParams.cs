/*
 * Request and response shapes for the storage-receive call that WWWRecvStorage sends and parses
 * with JsonUtility. The input lists the storage entries being claimed, together with a chosen id,
 * index and user name. The output carries refreshed currency and action-point totals, per-category
 * storage counts and last indices, and any granted characters, monsters and items. It also lists
 * the entries the server declined; its index and name fields drive the promotion, enchant and
 * rename branches of WWWRecvStorage.Ack.
 */
using UnityEngine;
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////////////////////////
// 파라미터
public class RecvStorageParamInput : WWWParamInput
{
    public int _chooseID;
    public long _chooseIdx;
    public string _userName;
    public List<Storage> _listData = new List<Storage>();
}

public class RecvStorageParamOutput : WWWParamOutput
{
    public long _gold;
    public int _cash;
    public int _eventCash;
    public short _actionPoint;
    public short _getPvpActionPoint;
    public short _pvpActionPoint;
    public string _strPvpActionPointUpdateTime;
    public int _getExploreAP;
    public int _exploreAP;
    public string _strExploreAPUpdateTime;

    public int _normalStorageCount;
    public int _auctionStorageCount;
    public int _masterStorageCount;

    public int _normalStorageLastIdx;
    public int _auctionStorageLastIdx;
    public int _masterStorageLastIdx;

    public long _chooseIdx;
    public int _promotionGrade;
    public string _userName;

    public List<GachaCharacterParamOutputData> _characterList = new List<GachaCharacterParamOutputData>();
    public List<GachaMonsterParamOutputData> _monsterList = new List<GachaMonsterParamOutputData>();
    public List<GachaItemParamOutputData> _itemList = new List<GachaItemParamOutputData>();
    public List<Item> _listData = new List<Item>();
    /// <summary>
    /// Declined entries; WWWRecvStorage.Ack matches them against the input list by both index and
    /// type.
    /// </summary>
    public List<Storage> _cancelListData = new List<Storage>();
    public List<GetDimensionPramOutPutData.DimensionAPInfo> _getDimensionApList = new List<GetDimensionPramOutPutData.DimensionAPInfo>();
}
