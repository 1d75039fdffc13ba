/// <summary>
/// Fetches guild data for the current user. Req puts the user id on the input, builds the web
/// format with Ack as its callback and hands off to the base request. Ack parses the JSON reply
/// into _outputParam and logs a non-success result.
/// </summary>
public class GuildDataParamInput : WWWParamInput
{
}

public class GuildDataParamOutput : WWWParamOutput
{
}

public class WWWGuildData : WWWData
{
    private string _baseURL = "content/guild/data/";
    public GuildDataParamInput _inputParam = new GuildDataParamInput();
    public GuildDataParamOutput _outputParam = new GuildDataParamOutput();

    public WWWGuildData()
    {
    }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        GuildDataParamInput webParamInput = _inputParam;

        _webFormat = WebConnector.getWebFormat(_baseURL, webParamInput, Ack);

        base.Req();
    }

    public WWWParamOutput Ack(string jsonData)
    {
        _outputParam = UnityEngine.JsonUtility.FromJson<GuildDataParamOutput>(jsonData);

        GuildDataParamOutput output = _outputParam;

        // A failed result is only logged; the caller still gets the parsed output with its failing
        // _result.
        if(output._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return output;
        }

        return output;
    }
}
