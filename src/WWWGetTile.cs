/*
 * Loads one other-world city's tiles, guard post and city info and stores them in the inventory.
 * Req fills the world, city ID and city idx from the current game data. On success, Ack moves the
 * city's new-flag into game data, stores the city info and any guard post, replaces the tile list,
 * and has UnionManager recheck guard post counts.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class GetTileParamInput : WWWParamInput
{
    /// <summary>
    /// Req overwrites all three fields from Global game data, so values set by a caller are
    /// ignored.
    /// </summary>
    public int _worldId;
    public int _cityId;
    public long _cityIdx;
}

public class GetTileParamOutput : WWWParamOutput
{
    public List<TilePramOutPutData> _list = new List<TilePramOutPutData>();
    public GuardpostPramOutPutData _guardpost = new GuardpostPramOutPutData();
    public CityInfoData _cityInfo = new CityInfoData();
}

[Serializable]
public class TilePramOutPutData
{
    public long _idx;      // ID
    public int _userId;    // 유저 id
    public int _worldId;    // 월드 id
    public int _cityId;    // 도시 id
    public int _tileId;    // 타일 Id
    public byte _state;
    public long _guardpostIdx;    // 수비대 idx
    public int _guardpostId;    // 수비대 id
    public long _fortIdx;    // 요새 idx
    public int _fortId;    // 요새 id
    public DateTime _fortLimit;    // 요새 유지 시간
    public double _fortLimitDouble;
    public long _newEssenceIdx;    // 에센스유닛 IDX
    public int _newEssenceId;    // 에센스 Id
}

public class WWWGetTile : WWWData
{
	private string _baseURL = "content/otherworld/GetTile/";

    public GetTileParamInput _inputParam = new GetTileParamInput();
    public GetTileParamOutput _outputParam = new GetTileParamOutput();
    
    public override void Req()
	{
        _inputParam._userId = Global.Instance._GameData._userId;
        _inputParam._worldId = Global.Instance._GameData._otherWorldID;
        _inputParam._cityId = Global.Instance._GameData._otherWorldCityID;
        _inputParam._cityIdx = Global.Instance._GameData._otherWorldCityIdx;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        
        base.Req();
    }

    public WWWParamOutput Ack(string res)
    {
        _outputParam = JsonUtility.FromJson<GetTileParamOutput>(res);

        // A second name for the same output object, not a copy.
        GetTileParamOutput outPutParam = _outputParam;

        if (STATE.STATE_SUCCESS != _outputParam._result)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // The new-flag is moved into game data, then cleared on the output before the city info is
        // handed to the inventory, so the stored city info always has _isNew false.
        Global.Instance._GameData._otherWorldIsNew = outPutParam._cityInfo._isNew;
        outPutParam._cityInfo._isNew = false;

        Global.Instance.GetInventory().SetCityInfo(outPutParam._cityInfo);

        // A guard post with _idx 0 or less is treated as absent and not stored.
        if (outPutParam._guardpost._idx > 0)
        {
            Global.Instance.GetInventory().SetGuardPost(outPutParam._guardpost);
        }

        Global.Instance.GetInventory().setOtherWorldTileListData(_outputParam._list);
        // The guard post count is checked only after the tile list has been set.
        UnionManager.Instance.CheckGuardPostCount();

        return _outputParam;
    }       
}
