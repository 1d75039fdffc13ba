/*
 * Sends a report request for a city in another world and applies the reply. Req stamps the user id
 * and hands the input and Ack to WebConnector. Ack deserializes the reply and, on a failed result,
 * only logs and returns. Otherwise it merges items, refreshes the other-world scene if it is
 * current, shows the report popup, and stores the city info and the guard posts of the requested
 * city. Last, it refreshes the world map popup if that popup is open.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReportOtherWorldParamInput : WWWParamInput
{
    public long    _worldIdx;
    public int     _worldId;

    public long _cityIdx;
    public int _cityId;

    public ReportOtherWorldParamInput()
    {
    }
}

public class ReportOtherWorldParamOutput : WWWParamOutput
{
    public CityInfoData _cityInfo = new CityInfoData();
    public List<GuardpostPramOutPutData> _list = new List<GuardpostPramOutPutData>();
    public List<Item>   _itemList = new List<Item>();

    public ReportOtherWorldParamOutput()
    {
    }
}

// 리포팅 요청
public class WWWReportOtherWorld : WWWData 
{
	private string _baseURL = "content/otherworld/ReportOtherWorld/";
	public ReportOtherWorldParamInput _inputParam = new ReportOtherWorldParamInput();
	public ReportOtherWorldParamOutput _outputParam = new ReportOtherWorldParamOutput();

    public WWWReportOtherWorld()
    { 
    }

    public override void Req()
    {

        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat (_baseURL, _inputParam, Ack, false, 3, true, string.Empty);
		base.Req();
	}
	public WWWParamOutput Ack(string jsonData)
	{
        _outputParam = JsonUtility.FromJson<ReportOtherWorldParamOutput>(jsonData);

        // Aliases of the fields as they stand after deserialization; param still holds the city id
        // that Req sent.
        ReportOtherWorldParamInput param = _inputParam;
        ReportOtherWorldParamOutput output = _outputParam;
        
        if( _outputParam._result != STATE.STATE_SUCCESS ){ Log.Error("response content error"); return _outputParam;}

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
        
		OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
		if( otherWorldScene != null )
		{
            OtherWorldManager otherWorldManager = otherWorldScene.GetOtherWorldManager();
			
			// A world id of -1 is passed as it stands; the town state is refreshed right after the
			// world state.
			otherWorldManager.UpdateWorldState(-1);
			otherWorldManager.UpdateTownState();			
		}

		// Result간략인
		PopupOtherWorldReport popup = PopupManager.Instance.Show<PopupOtherWorldReport> (PopupManager.PopupType.OtherWorldReport);
        popup.InitPopup(_outputParam);
        

        // 보고 내용 갱신
        Global.Instance.GetInventory().SetCityInfo(output._cityInfo);

        // Only guard posts of the requested city are stored, each with its explore count and
        // profit reset to zero first. For example, with _cityId 5, an entry for city 7 is skipped.
        foreach (GuardpostPramOutPutData data in output._list)
        {
            if (data._cityId != param._cityId) continue;

            data._exploreCount = 0;
            data._exploreProfit = 0;
            Global.Instance.GetInventory().SetGuardPost(data);
        }

        // 길드 가입미션 성공체크
        UnionManager.Instance.CheckGuardPostCount();

        // GetPopupScript is checked for null, so the refresh runs only when a world map popup
        // instance exists.
        PopupWorldMap popupWorldMap = PopupManager.Instance.GetPopupScript<PopupWorldMap>(PopupManager.PopupType.WorldMap);
        if (null != popupWorldMap)
        {
            popupWorldMap.UpdateState();
        }

		return _outputParam;
	}
}
