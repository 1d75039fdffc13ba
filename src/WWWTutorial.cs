/*
 * Reports a completed tutorial group to the server and, on success, records it in the inventory
 * and logs an analytics event. It also grants any last-step reward and triggers the world-scene
 * follow-up that matches the group. Req sets the user id and passes an extra true to getWebFormat.
 * Ack matches the group against a fixed set of numbers, and each number reaches at most one
 * branch.
 */
using UnityEngine;
using Newtonsoft.Json;

public class WWWTutorial : WWWData
{
	string _baseURL = "content/account/tutorial/";

	public TutorialParamInput _inputParam = new TutorialParamInput();
	public TutorialParamOutput _outputParam = new TutorialParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, true);


		base.Req();
	}
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<TutorialParamOutput>(response);
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().AddTutorial(_outputParam._tutorialGroup);

		// The group int is cast to DesignTutorial.Group to build the event name, and a value with
		// no enum member prints as its number, such as tutorial_complete_99.
		AnalyticsIntegration.Instance.LogFirstTimeExperience(string.Format("tutorial_complete_{0}", ((DesignTutorial.Group)_outputParam._tutorialGroup).ToString()));

		DesignTutorial tm = TableManager.Instance.getTutorialLastStep(_outputParam._tutorialGroup);
		// A reward is granted only when the group has a last step with a positive _rewardID. The
		// item gets that id, with _rewardValue as its count, and a storage count request follows.
		if (tm != null && tm._rewardID > 0)
		{
			Item item = new Item();
			item._designId = tm._rewardID;
			item._count = tm._rewardValue;
			item._isCondition = true;
			
			PopupTutorialRewardGet popup = PopupManager.Instance.Show<PopupTutorialRewardGet>(PopupManager.PopupType.TutorialRewardGet);
			popup.InitPopup(item);

			WWWGetStorageCount storageCount = WebConnector.Instance.Add<WWWGetStorageCount>();
			storageCount.Req();
		}

		WorldScene curScene = SceneDirector.GetCurScene() as WorldScene;

		// Groups 1, 3, 5, 9, 4, 8, 2 and 44 act only when the current scene is a WorldScene, and
		// any group number not listed skips every branch.
		if (_outputParam._tutorialGroup == 1 || _outputParam._tutorialGroup == 3 || _outputParam._tutorialGroup == 5)
		{
			if (curScene != null)
			{
				curScene.CheckTutorial();
			}
		}
		else if (_outputParam._tutorialGroup == 9)
		{
			if (curScene != null)
			{
				curScene.GetWorldManager().UpdateMonsterDefenseTutorial();
			}
		}
		else if (_outputParam._tutorialGroup == 4)
		{
			if (curScene != null)
			{
				curScene._globalMenu.UpdateFastSearchTutorial();
			}
		}
		else if (_outputParam._tutorialGroup == 8)
		{
			if (curScene != null)
			{
				curScene.GetWorldManager().UpdateSearchCompleteTutorial();
			}
		}
		else if (_outputParam._tutorialGroup == 2)
		{
			if (curScene != null)
			{
				curScene.GetWorldManager().UpdateDungeonTutorial();
			}
		}
		else if (_outputParam._tutorialGroup == 32 || _outputParam._tutorialGroup == 37)
		{
			// For groups 32 and 37, an open dimension entrance popup leads to a state update;
			// otherwise the dimension is opened for that group. Both paths need a WorldScene.
			PopupDimensionEntrance popup = PopupManager.Instance.GetPopupScript<PopupDimensionEntrance>(PopupManager.PopupType.DimensionEntrance);
			if (popup != null)
			{
				if (curScene != null)
				{
					curScene.GetWorldManager().UpdateDimensionState();
				}
			}
			else
			{
				if (curScene != null)
				{
					curScene.GetWorldManager().OpenDimension((DesignTutorial.Group)_outputParam._tutorialGroup);
				}
			}
		}
		else if (_outputParam._tutorialGroup == 44)
		{
			if (curScene != null)
			{
				curScene.GetWorldManager().OpenGoOtherWorld();
			}
		}

		return _outputParam;
	}

}

//===============================================================================
//튜토리얼 체크.유저ID로 디비 업데이트
public class TutorialParamInput : WWWParamInput
{
	public int _tutorialGroup; // 튜토리얼 그룹 id
}

public class TutorialParamOutput : WWWParamOutput
{
	public int _tutorialGroup; // 튜토리얼 그룹 id
}
//튜토리얼 체크.Tutorial
///////////////////////////////////////////////////////////////////////////////////
