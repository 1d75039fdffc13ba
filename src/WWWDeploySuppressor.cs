/*
 * Assigns a character to a suppressor and applies the result. Req stamps the user id and sends. On
 * success, Ack reads the suppressor's current entry and stores the returned data. It then closes
 * the character picker, plays the effect, refreshes the suppressor popup, and reselects the
 * character that held the suppressor before.
 */
using UnityEngine;

//-------------------------------------------------------------
public class DeploySuppressorParamInput : WWWParamInput
{
	public long	_idx;
	public int	_suppressorId;
    public long _worldIdx;
    public int  _worldId;
	public long	_characterIdx;
}

//-------------------------------------------------------------
public class DeploySuppressorParamOutput : WWWParamOutput
{
	public SuppressorData	_data = new SuppressorData();
}

//-------------------------------------------------------------
public class WWWDeploySuppressor : WWWData
{
    private string _baseURL     = "content/suppressor/deploySuppressor/";
    
	public DeploySuppressorParamInput	_inputParam  = new DeploySuppressorParamInput();  
	public DeploySuppressorParamOutput	_outputParam = new DeploySuppressorParamOutput();   

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

        base.Req();
    }

	public WWWParamOutput Ack(string response)
    {
		_outputParam = JsonUtility.FromJson<DeploySuppressorParamOutput>(response);

		if ( _outputParam._result != STATE.STATE_SUCCESS ) {
			Log.Error("response content error");
			return _outputParam;
		}

		// The current entry is fetched by the index the reply returns, before that entry is
		// overwritten.
		SuppressorData wasCharacterDeployData = Global.Instance.GetInventory().GetSuppressor(_outputParam._data._idx);

		// The previous character index has to be captured before SetSuppressorData stores the
		// reply, because the character-info view later reselects that character.
		long prevCharIdx = wasCharacterDeployData._characterIdx;

		Global.Instance.GetInventory().SetSuppressorData(_outputParam._data);

		PopupManager.Instance.Close(PopupManager.PopupType.SuppressorCharacter, Define.PopupAnimation.Close);

		PopupSuppressor popupSuppressor = PopupManager.Instance.GetPopupScript<PopupSuppressor>(PopupManager.PopupType.Suppressor);
		if(null != popupSuppressor)
		{
			popupSuppressor.ShowEffect();
			popupSuppressor.UpdateInfo();
		}

		// 캐릭터 정보
		PopupCharacterInfo popupCharInfo = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		if( popupCharInfo != null )
		{
			popupCharInfo.getCharacterList().initList();
			popupCharInfo.UpdateCharacterInfo(0);

            // The character that was deployed before this change is looked up by the saved index
            // and selected in the rebuilt list.
            Character targetCharacter = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(prevCharIdx);
            popupCharInfo.SelectCharacter(null, targetCharacter);
		}


		return _outputParam;
    }
}
