/*
 * Links the account to a platform login and routes the reply to the screen that asked. Req fills
 * the user id, link type and link key from Global. Ack accepts success and the two "already
 * linked" results, and logs any other result. The accepted reply goes to the options popup, the
 * friends popup or the world scene's global menu, picked by _requestType. The result is then
 * forced to success.
 */
using UnityEngine.SceneManagement;

public class IntergrationParamInput : WWWParamInput
{
    /// <summary>
    /// Set by Req from Global, so any value assigned before Req is replaced.
    /// </summary>
    public ConnectParamInput.LoginType _intergrationType;
    public string _intergrationKey;

    //0 - option, 1 - friends, 2 - global
    public int _requestType = 0;
}

public class IntergrationParamOutput : WWWParamOutput
{
    public string _baseKey;
}

public class WWWIntergration : WWWData
{
    private string _baseURL = "content/account/intergration/";
	public IntergrationParamInput _inputParam = new IntergrationParamInput();
	public IntergrationParamOutput _outputParam = new IntergrationParamOutput();
	public WWWIntergration()
	{

	}

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        // Both link values are read when the request is made, so they must be set in Global before
        // Req.
        _inputParam._intergrationType = Global.Instance._intergrationType;
        _inputParam._intergrationKey = Global.Instance._intergrationID;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = UnityEngine.JsonUtility.FromJson<IntergrationParamOutput>(response);

        // The two "already linked" results are valid outcomes here and go on to the handlers.
        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS && _outputParam._result != WWWData.STATE.STATE_ALREADY_PLATFORM_INTERGRATION
            && _outputParam._result != WWWData.STATE.STATE_ALREADY_PLATFORM_INTERGRATION_SELF)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // A _requestType other than 0, 1 or 2 reaches no handler, but still ends in success.
        if (_inputParam._requestType == 0)
        {
            PopupOption script = PopupManager.Instance.GetPopupScript<PopupOption>(PopupManager.PopupType.Option);
            if (script != null)
            {
                script.IntergrationAck(_outputParam);
            }
        }
        else if (_inputParam._requestType == 1)
        {
            PopupFriends script = PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends);
            if(script != null)
            {
                script.IntergrationAck(_outputParam);
            }
        }
        else if (_inputParam._requestType == 2)
        {
            // The cast gives null when the current scene is not a WorldScene, and the reply is
            // then dropped.
            WorldScene world_scene = SceneDirector.GetCurScene() as WorldScene;
            if(world_scene != null)
            {
                world_scene._globalMenu.IntergrationAck(_outputParam);
            }
        }
        
        // Handlers see the original result, so they can tell "already linked" apart; only after
        // that does the caller get success.
        _outputParam._result = WWWData.STATE.STATE_SUCCESS;

        return _outputParam;
    }
}
