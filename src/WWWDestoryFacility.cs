/*
 * Demolishes a town facility and applies the result. Req stamps the user id and sends the facility
 * data. On success, Ack removes the facility from the inventory and recomputes the town stats and
 * union facility checks. It then refreshes the facility list in a town scene, closes the
 * facility-related popups, and shows the demolition effect. Last, it updates the town state in a
 * world scene.
 */
using UnityEngine;

//-------------------------------------------------------------
public class DestoryFacilityParamInput : WWWParamInput
{
    public GetTownPramOutPutData _data = new GetTownPramOutPutData();
}

//-------------------------------------------------------------
public class DestoryFacilityParamOutput : WWWParamOutput
{
    public GetTownPramOutPutData _data = new GetTownPramOutPutData();
}


//-------------------------------------------------------------
public class WWWDestoryFacility : WWWData
{
    
    private string _baseURL = "content/town/destoryFacility/";
    
    public DestoryFacilityParamInput _inputParam = new DestoryFacilityParamInput();  
    public DestoryFacilityParamOutput _outputParam = new DestoryFacilityParamOutput();   

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<DestoryFacilityParamOutput>(response);

        if ( _outputParam._result != STATE.STATE_SUCCESS ) {
            Log.Error("response content error");
            return _outputParam;
        }

        // The facility is removed first, so the stat calculation, the special-facility check and
        // the list refresh below all run against an inventory without it.
        Global.Instance.GetInventory().RemoveTown(_outputParam._data._idx);

        PopupTownStatInfo.Calculation();

		UnionManager.Instance.CheckFacilitySpecial();

		// Only one of the two scene refreshes applies, because the current scene is either a
		// TownScene or a WorldScene, not both.
		TownScene townScene = SceneDirector.GetCurScene() as TownScene;
		if ( null != townScene ) {
			townScene.UpdateFacilityList();
		}

		// Six facility-related popup types are closed before the demolition effect opens.
		PopupManager.Instance.Close(PopupManager.PopupType.Pub, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.Facility, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.Facility2, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.FacilityInfo, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.FacilityInfo_Special, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.Alchemy, Define.PopupAnimation.Close);
		PopupFXFacilityDemolish popup = PopupManager.Instance.Show<PopupFXFacilityDemolish>(PopupManager.PopupType.FX_FacilityDemolish, Define.PopupAnimation.None, false);
		// The effect is initialised with the removed facility's data as echoed in the reply.
		popup.InitPopup(_outputParam._data);

        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if ( worldScene != null ) {
            WorldManager worldManager = worldScene.GetWorldManager();
            worldManager.UpdateTownState();
        }

        return _outputParam;
    }
}
