/*
 * Requests the guild facility build support ranking for a week and hands the returned entries to
 * the ranking popup if it is open. No game data is stored; the reply only feeds that popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GetAgitFacilityBuildSupportRankingParamInput : WWWParamInput
{
    /// <summary>
    /// Week number sent as given; the reply has its own _weekofyear field as well.
    /// </summary>
    public int _weekofyear;
}
public class GetAgitFacilityBuildSupportRankingParamOutput : WWWParamOutput
{
    public int _weekofyear;
    public List<GetAgitFacilityBuildSupportRankingPramOutPutData> _ranking = new List<GetAgitFacilityBuildSupportRankingPramOutPutData>();
}

[System.Serializable]
public class GetAgitFacilityBuildSupportRankingPramOutPutData
{
    public int _rank;
    public int _userId;
    public string _userName;
    public int _point;
    public int _titleId;
}

public class WWWGetAgitFacilityBuildSupportRanking : WWWData
{
    string _baseURL = "content/rank/GetAgitFacilityBuildSupportRanking/";

    public GetAgitFacilityBuildSupportRankingParamInput _inputParam = new GetAgitFacilityBuildSupportRankingParamInput();
    public GetAgitFacilityBuildSupportRankingParamOutput _outputParam = new GetAgitFacilityBuildSupportRankingParamOutput();

    public WWWGetAgitFacilityBuildSupportRanking() { }
    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<GetAgitFacilityBuildSupportRankingParamOutput>(response);

        // The popup is looked up before the result check so a failed reply can still call
        // ResetBlock on it; if the popup is closed, both paths skip it.
        PopupGuildFacilitySupportRanking _popupGuildFacilitySupportRanking = PopupManager.Instance.GetPopupScript<PopupGuildFacilitySupportRanking>(PopupManager.PopupType.GuildFacilitySupportRanking);
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            if (null != _popupGuildFacilitySupportRanking)
            {
                _popupGuildFacilitySupportRanking.ResetBlock();
            }

            Log.Error("response content error");
            return _outputParam;
        }

        if (null != _popupGuildFacilitySupportRanking)
        {
            // The ranking list is passed on as received, with no sorting or filtering here.
            _popupGuildFacilitySupportRanking.UpdateList(_outputParam._ranking);
        }

        return _outputParam;
    }
}
