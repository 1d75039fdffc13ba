/*
 * Collects produced essence from a site, merges the returned items into the inventory and, when
 * asked, drives the rest of the site's close chain. Req fills in the user id and queues the call
 * with Ack as its callback. Ack answers the essence-update and defence-not-yet codes by showing a
 * message, queuing a WWWUpdateEssence and reporting success. On real success it converts the last
 * production time, applies the item list, resets the owner's collected amount and refreshes the
 * world view. With the close flag it hands off to the defence, offense or close request, in that
 * order of preference.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GetEssenceProductionParamInput : WWWParamInput
{
	public long	_essenceIdx;
    public bool _isClose;
}

public class GetEssenceProductionParamOutput : WWWParamOutput
{
    public long _essenceIdx;
    public bool _isClose;
    /// <summary>
    /// Items changed by the collection. The whole list is passed to changeItemListData.
    /// </summary>
    public List<Item> _itemList = new List<Item>();
    /// <summary>
    /// The amount collected. Ack uses it only for the world effect.
    /// </summary>
    public long _getEssence = 0;
	public DateTime _lastProduceTime;
	/// <summary>
	/// The production time arrives as this number because JsonUtility does not fill DateTime
	/// fields. Ack converts it into _lastProduceTime.
	/// </summary>
	public double _lastProduceTimeDouble = 0.0f;
}

public class WWWGetEssenceProduction : WWWData
{
	string _baseURL = "content/essence/getEssenceProduction/";
	public GetEssenceProductionParamInput _inputParam = new GetEssenceProductionParamInput();
	public GetEssenceProductionParamOutput _outputParam = new GetEssenceProductionParamOutput();
	public WWWGetEssenceProduction()
	{
	}

	override public void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack), false, 3, true, string.Empty);
		base.Req();
	}
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetEssenceProductionParamOutput>(response);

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

        _outputParam._lastProduceTime = Util.gettimeof64bit(_outputParam._lastProduceTimeDouble);
		// Items are applied before the world lookup result is used, so they are stored even when
		// no world holds the essence.
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

		if (null != findEssenceWorld)
		{
			Essence findEssence = Global.Instance.GetInventory().GetEssence(findEssenceWorld._findEssenceIdx);
			if(Global.Instance._GameData._userId == findEssence._owner._userId)
			{
                // Resetting the collected amount and copying both time forms keeps the stored
                // manager in step with the server. WWWGetEssence uses _lastProduceTime and
                // _getEssence to estimate the next collection.
                findEssence._owner._manager._getEssence = 0;
                findEssence._owner._manager._lastProduceTime = _outputParam._lastProduceTime;
				findEssence._owner._manager._lastProduceTimeDouble = _outputParam._lastProduceTimeDouble;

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
							// The effect amount is the server's collected value, not a local
							// estimate.
							worldManager.AddWorldEssenceGetFx(findEssenceWorld._worldId, _outputParam._getEssence);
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

			// The close chain runs defence, then offense, then the close itself, one step per
			// response. The defence and offense requests carry the close flag so the chain
			// continues.
			// findEssence is read here without a null check.
			if(true == _outputParam._isClose)
			{
                // The owner check is repeated here because a reply for another owner skips
                // straight to the close request.
                if (Global.Instance._GameData._userId == findEssence._owner._userId && 0 < findEssence._owner._getDefence)
                {
                    WWWGetEssenceDefence www = WebConnector.Instance.Add<WWWGetEssenceDefence>();
                    www._inputParam._essenceIdx = findEssence._idx;
                    www._inputParam._isClose = true;
                    www.Req();
                }
                else if (Global.Instance._GameData._userId == findEssence._owner._userId && 0 < findEssence._owner._getOffense)
                {
                    WWWGetEssenceOffense www = WebConnector.Instance.Add<WWWGetEssenceOffense>();
                    www._inputParam._essenceIdx = findEssence._idx;
                    www._inputParam._isClose = true;
                    www.Req();
                }
                else
                {
                    WWWCloseEssence www = WebConnector.Instance.Add<WWWCloseEssence>();
				
                    www._inputParam._worldIdx = findEssenceWorld._idx;
                    www._inputParam._worldId = findEssenceWorld._worldId;
                    www.Req();
                }
            }
		}

		return _outputParam;
	}

	public void OnUpdateEssence(GameObject popupObj, UIButton btn)
	{
		MsgBox.Instance.Close(popupObj);
	}
}
