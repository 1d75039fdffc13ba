/*
 * Test request that resets dimension fragment progress and applies the matching reset locally. The
 * caller sets _isClear and _stage before Req, which adds the user id and registers Ack.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResetFragmentParamInput : WWWParamInput
{
    public bool _isClear;
    public int _fragmentEventID;
    public short _stage;

    public ResetFragmentParamInput()
    {

    }
}

public class ResetFragmentParamOutput : WWWParamOutput
{
    public ResetFragmentParamOutput()
    {
    }
}

/**
 * @brief Test: 차원집중 진행상황 초기화
 * @date 2017-04-24 오후 4:00
 */
public class WWWTestResetFragment : WWWData
{
	#region 변수

	private string _baseURL = "test/resetFragment/";
	#endregion

	#region input output 변수
	public ResetFragmentParamInput _inputParam = new ResetFragmentParamInput();
	public ResetFragmentParamOutput _outputParam = new ResetFragmentParamOutput();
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
	 * @ref 응답 실패( 닫기 ), 응답 성공( 변경한다 )
	 */
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ResetFragmentParamOutput>(response);

		#region output param
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// On success the focused stage always returns to 1 and the after-scenario value to 0,
		// whatever the inputs.
		Global.Instance._GameData._focusDimensionFragmentStage = 1;
		Global.Instance._GameData._dimensionFragmentAfterScenario = 0;

		// Stored per-stage info depends on the request. _isClear leaves it alone, stage 0 clears
		// every entry, and any other stage removes only its own entry; for example, _stage 3
		// removes key 3 if present.
		if (_inputParam._isClear)
		{

		}
		else if (_inputParam._stage == 0)
		{
			Global.Instance._GameData._dimensionFragmentInfo.Clear();
		}
		else if (Global.Instance._GameData._dimensionFragmentInfo.ContainsKey(_inputParam._stage) == true)
		{
			Global.Instance._GameData._dimensionFragmentInfo.Remove(_inputParam._stage);
		}

		#endregion

		return _outputParam;
	}
	#endregion
}
