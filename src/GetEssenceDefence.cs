/*
 * Asks the server to collect the defence result of an essence site and applies the reply to local
 * state. Req fills in the current user id and queues the call with Ack as its callback. Ack parses
 * the JSON, finds the world holding that essence and branches on the result code. The
 * essence-update and defence-not-yet codes show a message, queue a WWWUpdateEssence and are passed
 * back as success. On real success, gold is taken from the reply, the owner's pending defence is
 * cleared, the world view is refreshed, and a close request may follow.
 */
using UnityEngine;
using System;

public class GetEssenceDefenceParamInput : WWWParamInput
{
	public long	_essenceIdx;
    /// <summary>
    /// Sent with the request. Ack reads the close flag from the reply, not from this field.
    /// </summary>
    public bool _isClose;
}

public class GetEssenceDefenceParamOutput : WWWParamOutput
{
    public long _essenceIdx;
    public bool _isClose;
    /// <summary>
    /// Collected defence count and gold. The world effect needs both to be above zero; the gold
    /// message needs only gold.
    /// </summary>
    public int _defenceCount = 0;
    public int _defenceGold = 0;
	/// <summary>
	/// The user's gold total after collection. It is copied over the local total, not added to it.
	/// </summary>
	public long _gold = 0;
}

public class WWWGetEssenceDefence : WWWData
{
	string _baseURL = "content/essence/getEssenceDefence/";
	public GetEssenceDefenceParamInput _inputParam = new GetEssenceDefenceParamInput();
	public GetEssenceDefenceParamOutput _outputParam = new GetEssenceDefenceParamOutput();
	public WWWGetEssenceDefence()
	{
	}

	override public void Req()
	{
		// The user id is filled in here, so callers only set _essenceIdx and _isClose before
		// calling Req.
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack), false, 3, true, string.Empty);
		base.Req();
	}
	public WWWParamOutput Ack(string response)
	{
		// FromJson builds a new output object that replaces the default one. The world lookup
		// below returns null when no inventory world holds the essence.
		_outputParam = JsonUtility.FromJson<GetEssenceDefenceParamOutput>(response);

        World findEssenceWorld = Global.Instance.GetInventory().GetWorldByEssenceIdx(_outputParam._essenceIdx);

        // Check Response Result
        if (_outputParam._result == STATE.STATE_ESSENCE_UPDATE)
		{
			// This branch and the next one show the same message id and queue an essence update
			// when the world is known. They then turn the result into success, so callers go on as
			// normal.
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
		else if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// 획득하면서 바뀐 골드 데이터를 적용
		Global.Instance._GameData._gold = _outputParam._gold;

		if (null != findEssenceWorld)
		{
			Essence findEssence = Global.Instance.GetInventory().GetEssence(findEssenceWorld._findEssenceIdx);
			// Ownership decides the path. If the site still belongs to this user, the pending
			// defence is cleared and the essence is stored. Otherwise the message is shown and a
			// fresh copy is requested.
			if(Global.Instance._GameData._userId == findEssence._owner._userId)
			{
                findEssence._owner._getDefence = 0;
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

						    if (0 < _outputParam._defenceCount && 0 < _outputParam._defenceGold)
						    {
							    worldManager.AddWorldEssenceDefenceGetFx(findEssenceWorld._worldId, _outputParam._defenceCount, _outputParam._defenceGold);
						    }

						    if (0 < _outputParam._defenceGold)
						    {
							    InstanceMsg.Instance.AddMsg(string.Format(TableManager.String(53597), _outputParam._defenceGold), InstanceMsg.Position.Center, 1.0f);
						    }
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

			// This flag comes from the reply, unlike in the offense call. The close is queued
			// whether or not ownership changed.
			if(true == _outputParam._isClose)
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
