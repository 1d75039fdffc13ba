/*
 * Sends a test honor point value. It copies the returned honor and industry points, with their
 * maximums, into the game data, then refreshes the top info when a world scene is active.
 */
using UnityEngine;

public class TestHonorChangeParamInput : WWWParamInput {
    /// <summary>
    /// This is the requested value; the stored amounts come from the reply, not from this field.
    /// </summary>
    public int _honorPoint;
}

public class TestHonorChangeParamOutput : WWWParamOutput
{
    public int _honorPoint;
    public int _maxHonorPoint;
    public int _industryPoint;
    public int _maxIndustryPoint;
}

public class WWWTestHonorChange : WWWData
{
    private string _baseURL = "test/testHonorChange/";

    public TestHonorChangeParamInput _inputParam = new TestHonorChangeParamInput();
    public TestHonorChangeParamOutput _outputParam = new TestHonorChangeParamOutput();

    public WWWTestHonorChange() : base()
    {
    }
    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL,
                                               _inputParam,
                                               Ack,
                                               false,
                                               3,
                                               true,
                                               string.Empty);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<TestHonorChangeParamOutput>(response);

        // Failure leaves all four stored values unchanged.
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // The values come from the reply, so the server's figures replace the local ones,
        // including maximums the request never set.
        Global.Instance._GameData._honorPoint = _outputParam._honorPoint;
        Global.Instance._GameData._maxHonorPoint = _outputParam._maxHonorPoint;
        Global.Instance._GameData._industryPoint = _outputParam._industryPoint;
        Global.Instance._GameData._maxIndustryPoint = _outputParam._maxIndustryPoint;

        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        // Other scenes are skipped because the cast yields null, so their top info is not
        // refreshed here.
        if (worldScene != null) {
            worldScene.UpdateTopInfo(); // 탑 정보
        }

        return _outputParam;
    }
}
