/*
 * Reloads the user's full item list from the server into the global inventory. Req sends only the
 * user id, and Ack replaces the stored items on success.
 */
using System.Collections.Generic;
using LitJson;

public class GetItemParamInput : WWWParamInput
{
}

public class GetItemParamOutput : WWWParamOutput
{
    public List<Item> _listData = new List<Item>();
}
    
public class WWWGetItem : WWWData
{
    private string _baseURL = "content/item/getItem/";
    public GetItemParamInput _inputParam = new GetItemParamInput();
    public GetItemParamOutput _outputParam = new GetItemParamOutput();

    public WWWGetItem() { }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        // Parsed with JsonUtility; on failure the stored item list is left untouched.
        _outputParam = UnityEngine.JsonUtility.FromJson<GetItemParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Clearing comes first, so the response's list is applied to an emptied item list rather
        // than added to the old one.
        Global.Instance._GameData._inventory.ClearItemList();
        Global.Instance._GameData._inventory.changeItemListData(_outputParam._listData);
        return _outputParam;
    }
}
