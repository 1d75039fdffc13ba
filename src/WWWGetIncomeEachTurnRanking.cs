/*
 * Fetches the per-turn income ranking for a week and pushes it into the income ranking popup if
 * open. Its rows reuse GetIncomeRankingPramOutPutData, so it shares both the row type and the
 * popup with the overall income ranking. A failed result resets the popup's block instead.
 */
using System.Collections.Generic;
using LitJson;

public class GetIncomeEachTurnRankingParamInput : WWWParamInput
{
    public int _weekofyear;
}

public class GetIncomeEachTurnRankingParamOutput : WWWParamOutput
{
    public int _weekofyear;
    public List<GetIncomeRankingPramOutPutData> _ranking = new List<GetIncomeRankingPramOutPutData>();
}

public class WWWGetIncomeEachTurnRanking : WWWData
{
    /// <summary>
    /// Relative endpoint path for the per-turn ranking.
    /// </summary>
    private string _baseURL = "content/rank/getIncomeEachTurnRanking/";
    public GetIncomeEachTurnRankingParamInput _inputParam = new GetIncomeEachTurnRankingParamInput();
    public GetIncomeEachTurnRankingParamOutput _outputParam = new GetIncomeEachTurnRankingParamOutput();

    public WWWGetIncomeEachTurnRanking() { }

    public override void Req()
    {
        // Only _weekofyear is caller-set; the user id is filled here on each call.
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = UnityEngine.JsonUtility.FromJson<GetIncomeEachTurnRankingParamOutput>(response);

        // Fetched before checking the result so both the failure and success paths can reach it.
        PopupIncomeRanking preRanking = PopupManager.Instance.GetPopupScript<PopupIncomeRanking>(PopupManager.PopupType.IncomeRanking);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            if (null != preRanking)
            {
                // Resets the popup's block on failure.
                preRanking.ResetBlock();
            }
            Log.Error("response content error");
            return _outputParam;
        }

        if (null != preRanking)
        {
            // Same UpdateList call as the overall income ranking, since both lists hold the same
            // row type.
            preRanking.UpdateList(_outputParam._ranking);
        }

        return _outputParam;
    }
}
