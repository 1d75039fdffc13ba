/*
 * Sends a town rename request and, on reply, applies the server's name to the local town state.
 * Req stamps the user id and runs the requested name through TableManager.ChangeProhibitedWords
 * before building the request, with Ack as its callback. Ack parses the JSON reply, writes the
 * returned name into the inventory's town state, refreshes the town scene if it is current, and
 * reports mission progress.
 */
using UnityEngine;

//	변경 - 도시 이름 변경
public class ChangeTownNameParamInput : WWWParamInput
{
	public string				_townName;

	public ChangeTownNameParamInput()	{}
}

public class ChangeTownNameParamOutput : WWWParamOutput
{
	public string				_townName;

	public ChangeTownNameParamOutput() {}
}

public class WWWChangeTownName : WWWData
{
	string _baseURL = "content/world/changeTownName/";
	public ChangeTownNameParamInput _inputParam = new ChangeTownNameParamInput();
	public ChangeTownNameParamOutput _outputParam = new ChangeTownNameParamOutput();

	public WWWChangeTownName() {}

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._townName = TableManager.Instance.ChangeProhibitedWords(_inputParam._townName);

		_webFormat = WebConnector.getWebFormat(_baseURL,
		                                       _inputParam,
		                                       Ack,
		                                       false,
		                                       3,
		                                       true);
		
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ChangeTownNameParamOutput>(response);
		if (_outputParam._result == STATE.STATE_USERNAME_PROHIBITION) 
		{
			MsgBox.Instance.Show (MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54863));
			// A prohibited-name reply shows a message box and is then reported as success, so the
			// caller sees no failure, while the local town name stays unchanged.
			_outputParam._result = STATE.STATE_SUCCESS;
			return _outputParam;
		} 
		else if (_outputParam._result != STATE.STATE_SUCCESS) 
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().GetTownState(false)._townName = _outputParam._townName;

		TownScene townScene = SceneDirector.GetCurScene () as TownScene;
		if( townScene != null )
		{
			townScene.UpdateTownInfo();
		}

		WWWMissionProgress.SendProgress(DesignMission.Condition.Town_Change_Name);

		return _outputParam;
	}
}
