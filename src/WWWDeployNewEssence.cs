/*
 * Deploys a new essence, optionally onto a character, and applies the server's reply on the
 * client. Req stamps the current user id, builds the web format with Ack as its callback, and
 * hands off to the base send. Ack parses the JSON and stops at any non-success result. Otherwise
 * it stores the returned essence data in the inventory, closes the essence enchant popup, and
 * refreshes the sanctum and character-info popups when they are open.
 */
using UnityEngine;
using System.Collections.Generic;

//-------------------------------------------------------------
public class DeployNewEssenceParamInput : WWWParamInput
{
	public int		_worldId;
	public long		_newEssenceIdx;
	public int		_newEssenceId;
	public long		_charIdx;	// 캐릭터에 장착할 경우
	public int		_charId;	// 캐릭터에 장착할 경우
}

//-------------------------------------------------------------
public class DeployNewEssenceParamOutput : WWWParamOutput
{
	public NewEssenceData				_essenceData = new NewEssenceData();
	public List<NewEssenceUserDetail>	_userList = new List<NewEssenceUserDetail>();
}

//-------------------------------------------------------------
public class WWWDeployNewEssence : WWWData
{
    private string _baseURL = "content/newEssence/deployNewEssence/";
    
	public DeployNewEssenceParamInput	_inputParam = new DeployNewEssenceParamInput();  
	public DeployNewEssenceParamOutput	_outputParam = new DeployNewEssenceParamOutput();   

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

        base.Req();
    }

	public WWWParamOutput Ack(string response)
    {
		_outputParam = JsonUtility.FromJson<DeployNewEssenceParamOutput>(response);

		// On failure the parsed output is still returned with its result code, and no inventory or
		// popup state is touched.
		if ( _outputParam._result != STATE.STATE_SUCCESS ) {
			Log.Error("response content error");
			return _outputParam;
		}

		// The inventory is written before any popup work, so the popups refreshed below run after
		// the essence data is stored.
		Global.Instance.GetInventory().SetNewEssence(_outputParam._essenceData);

		// popup

		// 신비한 물건 인챈트창
		GameObject popEssenceEnchant = PopupManager.Instance.GetPopup(PopupManager.PopupType.SacntumCharacter);
        if ( null != popEssenceEnchant )
        {
			PopupManager.Instance.Close(popEssenceEnchant.gameObject, Define.PopupAnimation.Close);
        }

		// 신비한 물건창
		PopupSanctum popSanctum = PopupManager.Instance.GetPopupScript<PopupSanctum>(PopupManager.PopupType.Sanctum);
		if ( null != popSanctum ) {
			// 갱신
			popSanctum.UpdateSanctumInfo(_outputParam._userList);
		}

		// 캐릭터 정보창
		GameObject popupCharInfo = PopupManager.Instance.GetPopup(PopupManager.PopupType.CharacterInfo);
		if ( null != popupCharInfo ) {
			PopupCharacterInfo popupCharaterInfoScipt = popupCharInfo.GetComponent<PopupCharacterInfo>();

			// The character list is rebuilt before UpdateCharacterInfo(0) runs, so the info view
			// refreshes against the rebuilt list.
			popupCharaterInfoScipt.getCharacterList().initList();
			popupCharaterInfoScipt.UpdateCharacterInfo(0);
		}

		return _outputParam;
    }
}
