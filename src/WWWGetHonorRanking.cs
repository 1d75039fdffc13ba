/*
 * Fetches the honor ranking for a requested week and feeds it to the level ranking popup if that
 * popup is open. Req stamps the user id and registers Ack as the callback. On failure Ack resets
 * the popup's block before returning.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class GetHonorRankingParamInput : WWWParamInput
{
    public int _weekofyear;
}

public class GetHonorRankingParamOutput : WWWParamOutput
{
    public int _weekofyear;
    public List<GetHonorRankingPramOutPutData> _ranking = new List<GetHonorRankingPramOutPutData>();
}

[Serializable]
public class GetHonorRankingPramOutPutData
{
    public int _rank;
    public int _userId;
    public string _userName;
    public string _guildName;
    public int _honorPoint;
    public int _titleId;
}

public class WWWGetHonorRanking : WWWData
{
    /// <summary>
    /// Relative endpoint path combined by WebConnector.getWebFormat with the input.
    /// </summary>
    private string _baseURL = "content/rank/getHonorRanking/";
    public GetHonorRankingParamInput _inputParam = new GetHonorRankingParamInput();
    public GetHonorRankingParamOutput _outputParam = new GetHonorRankingParamOutput();

    public WWWGetHonorRanking() { }

    public override void Req()
    {
        // The caller sets only _weekofyear; the user id always comes from global game data.
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = UnityEngine.JsonUtility.FromJson<GetHonorRankingParamOutput>(response);

        // Looked up before the result check, so a failed response can still reset the popup.
        PopupLevelRanking preRanking = PopupManager.Instance.GetPopupScript<PopupLevelRanking>(PopupManager.PopupType.LevelRanking);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            if (null != preRanking)
            {
                // Clears the popup's block so it does not stay waiting after a failed request.
                preRanking.ResetBlock();
            }
            Log.Error("response content error");
            return _outputParam;
        }

        if (null != preRanking)
        {
            // Skipped when the popup has closed before the response arrived; the parsed output is
            // still returned.
            preRanking.UpdateList(_outputParam._ranking);
        }

        return _outputParam;
    }
}
