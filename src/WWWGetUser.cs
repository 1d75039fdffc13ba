/*
 * Looks up another user by name and, if found, opens a chained world-user request for them. Req
 * stamps the caller's ID; _userName must be filled beforehand. Ack shows a message when no user
 * matches. Otherwise it shows a wait popup and sends WWWGetWorldUser, picking the request type
 * from whether the income ranking popup is open.
 */
using UnityEngine;


public class GetUserParamInput : WWWParamInput
{
    public string _userName;
}

public class GetUserParamOutput : WWWParamOutput
{
    public int _OtherUserId;    
}

public class WWWGetUser : WWWData
{
	private string _baseURL = "content/world/getUser/";

    public GetUserParamInput _inputParam = new GetUserParamInput();
    public GetUserParamOutput _outputParam = new GetUserParamOutput();
    
    public override void Req()
	{
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<GetUserParamOutput>(response);

        if (STATE.STATE_SUCCESS != _outputParam._result)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Any ID below 1 means no usable match. The special value -1 gets its own message and
        // returns at once.
        if(1 > _outputParam._OtherUserId)
        {
            if (_outputParam._OtherUserId == -1)
            {
                // 현재 월드에 접속되어 있는 사용자가 없음
                InstanceMsg.Instance.AddMsg(53660, InstanceMsg.Position.Top, 1);
                return _outputParam;
            }
            
            // The message depends on the configured search type. int.Parse throws if the
            // USER_SEARCHTYPE config is not a whole number, and any other type shows no message.
            PopupInput.InputType eState = (PopupInput.InputType)int.Parse(TableManager.Instance.GetGameConfig("USER_SEARCHTYPE"));            

            if(eState == PopupInput.InputType.UserName)
            {
                InstanceMsg.Instance.AddMsg(53659, InstanceMsg.Position.Top, 1);
            }else if(eState == PopupInput.InputType.UserCode)
            {
                InstanceMsg.Instance.AddMsg(63515, InstanceMsg.Position.Top, 1);
            }

            return _outputParam;
        }

        // The wait popup is shown before the follow-up request is sent. It is checked here whether
        // the income ranking popup is open, because that decides the request type.
        PopupManager.Instance.Show<PopupInteractionWait>(PopupManager.PopupType.InteractionWait, Define.PopupAnimation.None, false);
        bool isIncomeRanking = PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.IncomeRanking);
        
        // The follow-up request is created through WebConnector.Instance.Add and sent at once with
        // step 1 and the found user's ID.
        WWWGetWorldUser wwwGetWorldUser = WebConnector.Instance.Add<WWWGetWorldUser>();
        wwwGetWorldUser._inputParam._otherUserId = _outputParam._OtherUserId;
        wwwGetWorldUser._inputParam._step = 1;

        if(isIncomeRanking)
        {
            wwwGetWorldUser._inputParam._type = 4; //스탯
        }
        else
        {
            wwwGetWorldUser._inputParam._type = 5; //검색
        }
        wwwGetWorldUser.Req();


        return _outputParam; 
    }       
}
