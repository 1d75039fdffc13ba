/*
 * Requests construction of a town facility and applies the server's answer. Req stamps the user id
 * and registers Ack as the callback. Only on success, Ack overwrites items, gold, cash, event cash
 * and action point with server values and stores the returned town. It then recalculates stats,
 * refreshes the town or world scene, swaps the facility shop popup for the build-complete effect,
 * and reports mission progress.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildFacilityParamInput : WWWParamInput
{
    public GetTownPramOutPutData _data = new GetTownPramOutPutData();
};

public class BuildFacilityParamOutput : WWWParamOutput
{
    public long _gold;
    public int _cash;
    public int _eventCash;
    public short _actionPoint;

    public GetTownPramOutPutData _data = new GetTownPramOutPutData();
    public List<Item> _itemList = new List<Item>();
}

public class WWWBuildFacility : WWWData
{
    private string _baseURL = "content/town/buildFacility/";

    public BuildFacilityParamInput _inputParam = new BuildFacilityParamInput();
    public BuildFacilityParamOutput _outputParam = new BuildFacilityParamOutput();

    public override void Req()
    {
        this._inputParam._userId = Global.Instance._GameData._userId;

        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), false, 3, true, string.Empty);

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        this._outputParam = JsonUtility.FromJson<BuildFacilityParamOutput>(response);

        // On failure nothing is applied and no popup changes.
        if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");

            return this._outputParam;
        }

        Global.Instance._GameData._inventory.changeItemListData(this._outputParam._itemList);

        Global.Instance._GameData._gold = this._outputParam._gold;
        Global.Instance._GameData._cash = this._outputParam._cash;
        Global.Instance._GameData._eventCash = this._outputParam._eventCash;
        Global.Instance._GameData._actionPoint = this._outputParam._actionPoint;

        // Globals and the new town are stored before the stat calculation, the union check and the
        // scene refresh below, so those steps run after the data has changed.
        Global.Instance.GetInventory().AddTown(this._outputParam._data);

        PopupTownStatInfo.Calculation();
        UnionManager.Instance.CheckFacilitySpecial();
        
		TownScene townScene = SceneDirector.GetCurScene() as TownScene;
		if( townScene != null )
		{
			townScene.UpdateFacilityList();
		}

        SceneDirector.Instance.UpdateMoneyInfo();

        // The shop popup closes before the completion effect opens, and the effect is initialised
        // with the same town data.
        PopupManager.Instance.Close(PopupManager.PopupType.FacilityShop, Define.PopupAnimation.Close);

        PopupFXFacilityBuildComplete popup = PopupManager.Instance.Show<PopupFXFacilityBuildComplete>(PopupManager.PopupType.FX_FacilityBuild_Complete, Define.PopupAnimation.None);
        popup.InitPopup(this._outputParam._data);
        
        WWWMissionProgress.SendProgress(DesignMission.Condition.Town_Facility, 1);

        DesignFacility facility = TableManager.Instance.GetFacility(this._outputParam._data._facilityId);

        // Every build reports one Town_Facility step. Facility types 3 and 11 also report one
        // Town_Facility_Production step, so type 3 sends two progress updates and type 5 sends
        // one.
        if (facility._type == 3 || facility._type == 11)
        {
            WWWMissionProgress.SendProgress(DesignMission.Condition.Town_Facility_Production, 1);
        }

        WorldScene ws = SceneDirector.GetCurScene() as WorldScene;
        if (ws != null)
        {
            WorldManager wm = ws.GetWorldManager();
            wm.UpdateTownState();
        }
        
        return this._outputParam;
    }
}
