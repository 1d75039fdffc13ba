/*
 * Reports a scenario step to the server and, on success, records the scenario in the inventory and
 * logs a first-time analytics event. The scenario's last step then decides whether a storage count
 * request is sent or a world's scenario reward display is refreshed.
 */
using System;

using UnityEngine;

public class ScenarioParamInput : WWWParamInput
{
	public int	_scenarioID;
	public int	_conditionID;
}

public class ScenarioParamOutput : WWWParamOutput
{
	public int	_scenarioID;
	public int	_conditionID;
}

public class WWWScenario : WWWData
{
	private string		_baseURL	= "content/scenario/scenario/";

	public ScenarioParamInput	_inputParam		= new ScenarioParamInput();
	public ScenarioParamOutput	_outputParam	= new ScenarioParamOutput();

	public WWWScenario()
	{
	}

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, true);
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ScenarioParamOutput>( response );

		if( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// On a failed reply nothing is recorded; the error is only logged.
		Global.Instance.GetInventory().AddScenario( _outputParam._scenarioID );

		AnalyticsIntegration.Instance.LogFirstTimeExperience(string.Format("scenario_complete_{0}", _outputParam._scenarioID.ToString()));

		DesignScenario designScenario = TableManager.Instance.getScenarioLastStep(_outputParam._scenarioID);
		if (designScenario != null)
		{
			// A reward id above zero sends a WWWGetStorageCount request.
			if (designScenario._rewardID > 0)
			{
				WWWGetStorageCount www = WebConnector.Instance.Add<WWWGetStorageCount>();
				www.Req();
			}

			if (designScenario._type == DesignScenario.Type.MonsterBattle)
			{
				WorldScene world = SceneDirector.GetCurScene() as WorldScene;
				if (world != null)
				{
					// Looked up by _conditionID; a missing scene or component skips the update.
					CompWorld compWorld = world.GetWorldManager().FindCompWorld(_outputParam._conditionID);
					if (compWorld != null)
						compWorld.UpdateSenarioReward();
				}
			}
		}
		
		return _outputParam;
	}
}
