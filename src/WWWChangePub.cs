/*
 * Refreshes the pub's character list on the server, optionally paying with cash. On success, if
 * the response says cash was used, Ack logs analytics with the player's honor title, stores the
 * new cash totals and sends mission and union progress. It then converts and stores the update
 * time and the new list, and refreshes the pub popup, the town pub marker and the money display.
 */
using UnityEngine;
using System;

public class WWWChangePub : WWWData
{
	string _baseURL = "content/world/changePub/";
	public ChangetPubParamInput _inputParam = new ChangetPubParamInput();
	public ChangePubParamOutput _outputParam = new ChangePubParamOutput();

	public WWWChangePub()
	{}

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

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
		_outputParam = JsonUtility.FromJson<ChangePubParamOutput>(response);
		if (_outputParam._result != STATE.STATE_SUCCESS) {
			Log.Error("response content error");
			return _outputParam;
		}

		// The cash branch is driven by the response's _useCash, not the input flag, so currency
		// totals are only overwritten when the server confirms payment.
		if(_outputParam._useCash == true)
		{
			DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			AnalyticsIntegration.Instance.LogRetention("pub_change_usecash", 
				string.Format("{0} {1}", TableManager.String(honor._name), TableManager.String (honor._subName)));

			Global.Instance._GameData._cash = _outputParam._cash;
			Global.Instance._GameData._eventCash = _outputParam._eventCash;

			WWWMissionProgress.SendProgress(DesignMission.Condition.Pub_Refresh);
			UnionManager.Instance.SendProgress(DesignUnion.Condition.Pub_Refresh, 0, 1);
		}

		// Values below 1 map to default(DateTime), which equals DateTime.MinValue; otherwise the
		// value is milliseconds since 1970-01-01. Both the converted and the raw double are handed
		// to the inventory.
		_outputParam._updateTime = (1 > _outputParam._updateTimeDouble) ? default(DateTime) : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._updateTimeDouble);

		Global.Instance._GameData._inventory.setPubUpdateTime(_outputParam._updateTime, _outputParam._updateTimeDouble);
		Global.Instance._GameData._inventory.setPubListData(_outputParam._charList);

		GameObject curpopup = PopupManager.Instance.GetPopup(PopupManager.PopupType.Pub);
		if(null != curpopup )
		{
			PopupPub popupPub = curpopup.GetComponent<PopupPub>();

			popupPub.PubUpdate(true);
		}

		TownScene townScene = SceneDirector.GetCurScene () as TownScene;
		if (townScene != null) {
			townScene.UpdatePubNew ();
		}

		// Money info is refreshed even when no cash was spent.
		SceneDirector.Instance.UpdateMoneyInfo();
		
		return _outputParam;
	}
}
