/*
 * Test request that resets a tutorial group on the server and removes the matching local progress.
 * The caller sets _tutorialGroup. Req adds the user id and builds the request with true as an
 * extra getWebFormat argument.
 */
using UnityEngine;

public class TutorialResetParamInput : WWWParamInput
{
    public int _tutorialGroup;

    public TutorialResetParamInput()
    {

    }
}

public class TutorialResetParamOutput : WWWParamOutput
{
    public int _tutorialGroup;
    public TutorialResetParamOutput()
    {
    }
}

/**
 * @brief
 * @date : 2016-10-24
 */
public class WWWTutorialReset : WWWData
{
	#region 변수
	private string _baseURL = "test/tutorialReset/";
	#endregion

	#region input output 변수
	public TutorialResetParamInput _inputParam = new TutorialResetParamInput();
	public TutorialResetParamOutput _outputParam = new TutorialResetParamOutput();
	#endregion

	#region 객체 생성, 초기화
	#endregion

	#region UI 갱신
	#endregion

	#region 서버 통신

	public override void Req()
	{
		#region input param
		_inputParam._userId = Global.Instance._GameData._userId;
		#endregion

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack), true);
		base.Req();
	}

	/**
	 * @brief 응답 수신
	 * @param response : json 데이터
	 */
	public WWWParamOutput Ack(string response)
	{
        _outputParam = JsonUtility.FromJson<TutorialResetParamOutput>(response);
        #region output param
        if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

        // The group is read from the response. Group 507 clears all tutorials and all scenarios;
        // any other group removes only its own tutorial entry, so group 12 removes just group 12.
        if (_outputParam._tutorialGroup == 507)
        {
            Global.Instance.GetInventory().ClearTutorial();
            Global.Instance.GetInventory().ClearScenario();
        }
        else
        {
            Global.Instance.GetInventory().RemoveTutorial(_outputParam._tutorialGroup);
        }
        #endregion

        return _outputParam;
	}
	#endregion
}
