/*
 * Request and reply fields for the camp report call. The camp and world ids go out. The reply
 * carries the camp state, item results, exploration AP and world data.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReportWorldCamp2ParamInput : WWWParamInput
{
    public long _campIdx;
    public int _campId;

    //리포트를 위한 정보
    public int _worldId;

    /// <summary>
    /// Read by the reply handler: the reply's AP count and AP time are copied into game data only
    /// when this is true.
    /// </summary>
    public bool _useExploreAP;

    public ReportWorldCamp2ParamInput()
    {
    }
}

public class ReportWorldCamp2ParamOutput : WWWParamOutput
{
    public WorldCamp _camp = new WorldCamp();

    public int _resultCount;
    public List<ItemReportTownPramOutPutData> _resultItemList = new List<ItemReportTownPramOutPutData>();
    public List<Item> _itemList = new List<Item>();

    public int _exploreAP;
    public System.DateTime _exploreAPTime;
    public double _exploreAPTimeDouble;

    public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();

    public ReportWorldCamp2ParamOutput()
    {
    }
}
