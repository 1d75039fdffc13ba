/*
 * Fetches the overall income ranking for a week and shows it in the income ranking popup when that
 * popup is open. Req fills the user id and hands Ack to WebConnector. Ack parses with JsonUtility,
 * resets the popup's block on failure and otherwise updates its list.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class GetIncomeRankingParamInput : WWWParamInput
{
    public int _weekofyear;
}

public class GetIncomeRankingParamOutput : WWWParamOutput
{
    public int _weekofyear;
    public List<GetIncomeRankingPramOutPutData> _ranking = new List<GetIncomeRankingPramOutPutData>();
}

/// <summary>
/// One ranking row, also used by the per-turn income ranking.
/// </summary>
[Serializable]
public class GetIncomeRankingPramOutPutData
{
    public int _rank;
    public int _userId;
    public string _userName;
    public string _guildName;
    /// <summary>
    /// Income is a long, unlike the int honor point in the honor ranking rows.
    /// </summary>
    public long _profit;
    public int _titleId;
}

public class WWWGetIncomeRanking : WWWData
{
    /// <summary>
    /// Relative endpoint path for the overall ranking.
    /// </summary>
    private string _baseURL = "content/rank/getIncomeRanking/";
    public GetIncomeRankingParamInput _inputParam = new GetIncomeRankingParamInput();
    public GetIncomeRankingParamOutput _outputParam = new GetIncomeRankingParamOutput();

    public WWWGetIncomeRanking() { }

    public override void Req()
    {
        // Stamped from global game data each time; callers only choose the week.
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = UnityEngine.JsonUtility.FromJson<GetIncomeRankingParamOutput>(response);

        // Null when the ranking popup is closed; both paths below check it.
        PopupIncomeRanking preRanking = PopupManager.Instance.GetPopupScript<PopupIncomeRanking>(PopupManager.PopupType.IncomeRanking);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            if (null != preRanking)
            {
                // Resets the popup's block so it can take a new request after an error.
                preRanking.ResetBlock();
            }
            Log.Error("response content error");
            return _outputParam;
        }

        if (null != preRanking)
        {
            // On success the whole ranking list is handed to the popup in server order.
            preRanking.UpdateList(_outputParam._ranking);
        }

        return _outputParam;
    }
}
