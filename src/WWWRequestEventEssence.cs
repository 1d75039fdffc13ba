/*
 * Asks another user for an event essence invite and reports the outcome. Req stamps the user id
 * and registers Ack. Three known refusals each show their own notice and are turned into success:
 * already requested, request limit reached, and essence full. Other failures are logged. A plain
 * success shows a confirmation notice; no local state changes in any path.
 */
using UnityEngine;
using System.Security.Cryptography;
//---------------------
// WWWRequestEventEssence.cs
// 2021-07-29
//---------------------

// InputParam
public class RequestEventEssenceParamInput : WWWParamInput
{
	public long		_eventEssenceIdx;
	public int		_receiveUserId;
	public string	_strUserName;
}

public class RequestEventEssenceParamOutput : WWWParamOutput
{
}

public class WWWRequestEventEssence : WWWData
{
	string _baseURL = "content/eventEssence/requestEventEssence/";
    public RequestEventEssenceParamInput _inputParam = new RequestEventEssenceParamInput();
	public RequestEventEssenceParamOutput _outputParam = new RequestEventEssenceParamOutput();

	// Request
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		base.Req();
	}

	// Ack
	public WWWParamOutput Ack(string jsonData)
	{
		_outputParam = JsonUtility.FromJson<RequestEventEssenceParamOutput>(jsonData);

		// Each refusal is rewritten to success, so callers see no error and the notice is the only
		// feedback.
		if (_outputParam._result == STATE.STATE_EVENT_ESSENCE_ALREADY_REQUEST)
		{
			// id 53773	대리인에게 초대장을 요청했습니다.
			InstanceMsg.Instance.AddMsg(53773, InstanceMsg.Position.Top, 1.0f);
			_outputParam._result = STATE.STATE_SUCCESS;
			return _outputParam;
		}

		if (_outputParam._result == STATE.STATE_EVENT_ESSENCE_REQUEST_FULL)
		{
			// id 53770	대리인에게 초대장을 요청한 횟수가 초과하였습니다.
			InstanceMsg.Instance.AddMsg(53770, InstanceMsg.Position.Center, 1.0f);
			_outputParam._result = STATE.STATE_SUCCESS;
			return _outputParam;
		}

		if (_outputParam._result == STATE.STATE_EVENT_ESSENCE_FULL)
		{
			// id 53769	초대장이 가득 찾습니다.
			InstanceMsg.Instance.AddMsg(53769, InstanceMsg.Position.Top, 1.0f);
			_outputParam._result = STATE.STATE_SUCCESS;
			return _outputParam;
		}

		// check
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Reached only after a true success result; the rewritten refusals return earlier.
		InstanceMsg.Instance.AddMsg(53768, InstanceMsg.Position.Top, 1.0f);

		return _outputParam;
	}
}
