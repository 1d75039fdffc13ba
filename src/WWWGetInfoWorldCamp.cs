/*
 * Loads one world camp's information, converts its time members, stores it in the inventory and
 * refreshes the UI that shows it. Req fills the user id, and the caller sets the camp index, camp
 * id and world id. Ack updates the search popup when open and the world scene's search report when
 * that scene is current.
 */
using LitJson;

public class GetInfoWorldCampParamInput : WWWParamInput
{
    /// <summary>
    /// Caller-set identifiers for the camp to look up.
    /// </summary>
    public long _campIdx;
    public int _campId;
    public int _worldId;
}

public class GetInfoWorldCampParamOutput : WWWParamOutput
{
    public WorldCamp _camp = new WorldCamp();
}

public class WWWGetInfoWorldCamp : WWWData
{
    private string _baseURL = "content/camp/getInfoCamp/";
    public GetInfoWorldCampParamInput _inputParam = new GetInfoWorldCampParamInput();
    public GetInfoWorldCampParamOutput _outputParam = new GetInfoWorldCampParamOutput();

    public WWWGetInfoWorldCamp() { }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        // Replaces the output, including the camp created by the field initializer.
        _outputParam = UnityEngine.JsonUtility.FromJson<GetInfoWorldCampParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Runs before the camp is stored and shown, so the inventory and the popup both receive
        // the converted object.
        _outputParam._camp.ToDateTimeMebers();
        Global.Instance.GetInventory().SetCampData(_outputParam._camp);

        // Fetched as a GameObject, and the PopupSearch component is read from it only when the
        // popup exists.
        UnityEngine.GameObject searchPopup = PopupManager.Instance.GetPopup(PopupManager.PopupType.Search);
        if (null != searchPopup)
        {
            PopupSearch popupSearch = searchPopup.GetComponent<PopupSearch>();
            popupSearch.UpdateCampInfo(_outputParam._camp);
        }

        // The search report is refreshed only when the current scene is a WorldScene.
        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if (null != worldScene)
        {
            worldScene._globalMenu.UpdateSearchReport();
        }

        return _outputParam;
    }
}
