/*
 * Requests a crafting job at a town facility and applies the result. Req stamps the user id,
 * raises the craft count to at least one and registers Ack as the callback. On success, Ack
 * overwrites the inventory items and currency totals with the server values and refreshes any open
 * facility popups, the town's extend banners and the money display. It then plays a scroll or item
 * crafting effect based on the crafted item's design type and reports mission progress. On failure
 * it only logs and returns, leaving game data unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////////////////////////
// 파라미터
public class ProductionTownParamInput : WWWParamInput
{
    public int _facilityId;
    public int _productionId;
    public int _craftCount;
    public List<int> _materialEquipItemIdList = new List<int>();
    public List<long> _materialEquipItemIdxList = new List<long>();
}

public class ProductionTownParamOutput : WWWParamOutput
{
    public int _facilityId;
    public int _productionId;
    public long _gold;
    public int _cash;
	public int _eventCash;
	public List<Item> _itemList = new List<Item>();
}

///////////////////////////////////////////////////////////////////////////////////////////
public class WWWProductionTown : WWWData
{
    //////////////////////////////////////////////////////////////////////////////
    // 통신
    //////////////////////////////////////////////////////////////////////////////
    private string _baseURL = "content/world/productionTown/";
    public ProductionTownParamInput _inputParam = new ProductionTownParamInput();
    public ProductionTownParamOutput _outputParam = new ProductionTownParamOutput();

    //--------------------------------------------------------------------------
    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        
        // A zero or negative count is sent as one, so an unset count of 0 goes out as 1 and the
        // request never asks for zero crafts.
        if(_inputParam._craftCount < 1)
            _inputParam._craftCount = 1;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    // 리턴 -------------------------------------------------------------------
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<ProductionTownParamOutput>(response);
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

		// 정보 갱신
        Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
        Global.Instance._GameData._gold = _outputParam._gold;
        Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;

        // 건물 정보에 제작관련 정보 업데이트
        PopupFacility popupFacility = PopupManager.Instance.GetPopupScript<PopupFacility>(PopupManager.PopupType.Facility);
        // Each popup is refreshed only if it is currently open; closed ones are skipped.
        if (null != popupFacility)
        {
            popupFacility.UpdateInformation();
        }

        PopupFacility2 popupFacility2 = PopupManager.Instance.GetPopupScript<PopupFacility2>(PopupManager.PopupType.Facility2);
        if (null != popupFacility2)
        {
            popupFacility2.UpdateInformation();
        }

        // 마을 확장가능한 건물 배너 비/활성화
        TownScene curScene = SceneDirector.GetCurScene() as TownScene;
        if (curScene != null)
        {
            curScene.UpdateExtendAble();
        }

        // 재화 정보 갱신
        SceneDirector.Instance.UpdateMoneyInfo();

        // 애니메이션 체크
        DesignProduction productionData = TableManager.Instance.GetProduction(_outputParam._productionId);
        DesignItem designItem = TableManager.Instance.GetDesignItem(productionData._productionItem);
        // Type 6 with detail 3 or 4 plays the scroll effect; every other item, including type 6
        // detail 2, plays the generic item crafting effect.
        if((designItem._type == 6 && designItem._detailType == 3) || (designItem._type == 6 && designItem._detailType == 4))
        {
            PopupFXScrollCrafting popupFXScrollCrafting = PopupManager.Instance.Show<PopupFXScrollCrafting>(PopupManager.PopupType.FX_Scroll_Crafting, Define.PopupAnimation.Open, true);
            popupFXScrollCrafting.InitPopup();
        }
        else
        {
            PopupFXItemCrafting popupFXItemCrafting = PopupManager.Instance.Show<PopupFXItemCrafting>(PopupManager.PopupType.FX_Item_Crafting, Define.PopupAnimation.Open, true);
            popupFXItemCrafting.InitPopup();
        }

        // 미션에 장비 제작 - 1주 체크
        if (designItem._type == 1)
        {
            WWWMissionProgress.SendProgress(DesignMission.Condition.EquipItem_Make, 1);
        }

        //  미션에 소비 아이템 - 주문서 제작 - 1주 체크
        if ((designItem._type == 6 && designItem._detailType == 2)
            || (designItem._type == 6 && designItem._detailType == 3)
            || (designItem._type == 6 && designItem._detailType == 4))
        {
            WWWMissionProgress.SendProgress(DesignMission.Condition.Scroll_Make, 1);
        }

        // 미션에 아이템 - 제작 - 1주씩 체크
        WWWMissionProgress.SendProgress(DesignMission.Condition.Item_Make, 1);

        return _outputParam;
    }
}
