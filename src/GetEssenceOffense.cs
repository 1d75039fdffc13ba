/*
 * Collects the offense result of an essence site through the same request and reply cycle as the
 * defence call, but without any gold update. Req fills in the user id and queues the call with Ack
 * as its callback. Ack treats the essence-update and defence-not-yet codes as success after
 * showing a message and queuing a WWWUpdateEssence. On real success it clears the owner's pending
 * offense, refreshes the world view and shows a notice, or requests an update when someone else
 * now owns the site. A close request follows when the request was sent with the close flag.
 */
using UnityEngine;
using System;

public class GetEssenceOffenseParamInput : WWWParamInput
{
	public long	_essenceIdx;
    /// <summary>
    /// Read back in Ack after the reply, because the output carries no close flag. The production
    /// chain and WWWGetEssence set it to true.
    /// </summary>
    public bool _isClose;
}

public class GetEssenceOffenseParamOutput : WWWParamOutput
{
    public long _essenceIdx;
    /// <summary>
    /// The returned offense count. Ack never reads it.
    /// </summary>
    public int _offenseCount = 0;
}

/// <summary>
/// Collects a site's offense result, and closes the site when _isClose is set.
/// </summary>
public class WWWGetEssenceOffense : WWWData
{
	string _baseURL = "content/essence/getEssenceOffense/";
	public GetEssenceOffenseParamInput _inputParam = new GetEssenceOffenseParamInput();
	public GetEssenceOffenseParamOutput _outputParam = new GetEssenceOffenseParamOutput();
	public WWWGetEssenceOffense()
	{
	}

	override public void Req()
	{
		// The user id is filled in here, so callers set only the essence index and the close flag.
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack), false, 3, true, string.Empty);
		base.Req();
	}
	public WWWParamOutput Ack(string response)
	{
        _outputParam = JsonUtility.FromJson<GetEssenceOffenseParamOutput>(response);

        // Null when no inventory world holds this essence. Every later use of the world sits
        // inside that null check.
        World findEssenceWorld = Global.Instance.GetInventory().GetWorldByEssenceIdx(_outputParam._essenceIdx);

        // Check Response Result
        if (_outputParam._result == STATE.STATE_ESSENCE_UPDATE)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, new MsgBox.PopupMessage(OnUpdateEssence));

            if (null != findEssenceWorld)
            {
                // Update Essence
                WWWUpdateEssence www = WebConnector.Instance.Add<WWWUpdateEssence>();

                www._inputParam._worldIdx = findEssenceWorld._idx;
                www._inputParam._worldId = findEssenceWorld._worldId;
                www.Req();
            }

            // The result is rewritten to success after the update request is queued, so the
            // caller's normal path runs while the essence data is refreshed.
            _outputParam._result = STATE.STATE_SUCCESS;
            return _outputParam;
        }
        else if (_outputParam._result == STATE.STATE_ESSENCE_DEFENCE_NOT_YET)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, new MsgBox.PopupMessage(OnUpdateEssence));

            if (null != findEssenceWorld)
            {
                // Update Essence
                WWWUpdateEssence www = WebConnector.Instance.Add<WWWUpdateEssence>();

                www._inputParam._worldIdx = findEssenceWorld._idx;
                www._inputParam._worldId = findEssenceWorld._worldId;
                www.Req();
            }

            _outputParam._result = STATE.STATE_SUCCESS;
            return _outputParam;
        }
        else if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

        if (null != findEssenceWorld)
        {
            Essence findEssence = Global.Instance.GetInventory().GetEssence(findEssenceWorld._findEssenceIdx);
            // The current user keeps ownership: clear the pending offense and store the essence.
            // Any other owner: show the message and request a refresh.
            if (Global.Instance._GameData._userId == findEssence._owner._userId)
            {
                findEssence._owner._getOffense = 0;
                Global.Instance.GetInventory().SetEssence(findEssence);

                if (SceneDirector.GetLastScene().Equals("World"))
                {
                    // Now Update
                    WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
                    if (null != worldScene)
                    {
                        WorldManager worldManager = worldScene.GetWorldManager();
                        if (null != worldManager)
                        {
                            worldManager.UpdateWorldEssenceState(findEssenceWorld._worldId);
                            InstanceMsg.Instance.AddMsg(53703, InstanceMsg.Position.Top, 1.0f);
                        }
                    }
                }
            }
            else
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, new MsgBox.PopupMessage(OnUpdateEssence));

                // Update Essence
                WWWUpdateEssence www = WebConnector.Instance.Add<WWWUpdateEssence>();

                www._inputParam._worldIdx = findEssenceWorld._idx;
                www._inputParam._worldId = findEssenceWorld._worldId;
                www.Req();
            }

            // The close is queued whether or not ownership changed. It is the last request this
            // reply can start.
            if (true == _inputParam._isClose)
            {
                WWWCloseEssence www = WebConnector.Instance.Add<WWWCloseEssence>();

                www._inputParam._worldIdx = findEssenceWorld._idx;
                www._inputParam._worldId = findEssenceWorld._worldId;
                www.Req();
            }
        }

        return _outputParam;
	}

	public void OnUpdateEssence(GameObject popupObj, UIButton btn)
	{
		MsgBox.Instance.Close(popupObj);
	}
}
