/*
 * Collects income from a town profit facility. Req sends the user id with the town data placed in
 * the input. On success, Ack totals the gold among the special-report rewards for union progress,
 * merges the returned items into the inventory and stores the returned town data. It then
 * refreshes the money display when the town scene is current and shows a success message. On
 * failure it logs and returns without touching game data.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProfitFacilityParamInput : WWWParamInput
{
    public GetTownPramOutPutData _data = new GetTownPramOutPutData();
}

public class ProfitFacilityParamOutput : WWWParamOutput
{
    public GetTownPramOutPutData _data = new GetTownPramOutPutData();
    public List<Item> _itemList = new List<Item>();
    public List<FacilitySpecialReportTownPramOutPutData> _rewardFacilitySpecialList = new List<FacilitySpecialReportTownPramOutPutData>();
}

///////////////////////////////////////////////////////////////////////////////////////////
public class WWWProfitFacility : WWWData
{
    //////////////////////////////////////////////////////////////////////////////
    // 통신
    //////////////////////////////////////////////////////////////////////////////
    private string _baseURL = "content/town/ProfitFacility/";
    public ProfitFacilityParamInput _inputParam = new ProfitFacilityParamInput();
    public ProfitFacilityParamOutput _outputParam = new ProfitFacilityParamOutput();

    //--------------------------------------------------------------------------
    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    // 리턴 -------------------------------------------------------------------
    public WWWParamOutput Ack(string jsonData)
    {
        _outputParam = JsonUtility.FromJson<ProfitFacilityParamOutput>(jsonData);
        ProfitFacilityParamOutput itemData = _outputParam;
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Only rewards whose id equals the gold item type are summed; for example, rewards of 100
        // gold, 3 of another item and 50 gold give 150. Union progress is sent even when the total
        // is 0.
        long _getReportGold = 0;
        foreach(FacilitySpecialReportTownPramOutPutData temp in itemData._rewardFacilitySpecialList)
        {
            if(temp._rewardId == (int)Item.Type.GOLD)
            {
                _getReportGold += temp._rewardCount;
            }
        }
        UnionManager.Instance.SendProgress(DesignUnion.Condition.Get_Gold_FacilitySpecial, 0, _getReportGold);

        Global.Instance._GameData._inventory.changeItemListData(itemData._itemList);
        // Stored town data is replaced by the reply's copy after the items are merged.
        Global.Instance.GetInventory().SetTown(itemData._data);

        // Only the town scene gets a money refresh; in any other scene the cast yields null and it
        // is skipped.
        TownScene curScene = SceneDirector.GetCurScene() as TownScene;
        if(curScene != null)
        {
            curScene.UpdateMoneyInfo();
        }

        // 정상 수령하였습니다.
        InstanceMsg.Instance.AddMsg((int)eText.Town_Msg_1, InstanceMsg.Position.Top);
        return _outputParam;
    }
}
