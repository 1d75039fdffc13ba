/*
 * Deploys a set of characters to a registration in another world's city and mirrors the server's
 * list on the client. Req stamps the user id and sends, and Ack runs on the reply. After a
 * successful reply, Ack looks up the world's registration entry or creates one. It then refills
 * that entry and the other-town registration data with the same character indices. Finally it
 * refreshes the town popup named by the city's back-prefab setting.
 */
using UnityEngine;
using System.Collections.Generic;

//-------------------------------------------------------------
public class DeployRegistrationParamInput : WWWParamInput
{
	public int			_worldId;
	public int			_cityId;
	public long			_registrationIdx;
	public int			_registrationId;
	public List<long>	_characterList = new List<long>();
}

//-------------------------------------------------------------
public class DeployRegistrationParamOutput : WWWParamOutput
{
	public int			_worldId;
	public int			_cityId;
	public long			_registrationIdx;
	public int			_registrationId;
	public List<long>	_characterList = new List<long>();
}

//-------------------------------------------------------------
public class WWWDeployRegistration : WWWData
{
    private string _baseURL = "content/otherworld/deployRegistration/";
    
	public DeployRegistrationParamInput	_inputParam = new DeployRegistrationParamInput();  
	public DeployRegistrationParamOutput	_outputParam = new DeployRegistrationParamOutput();   

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

        base.Req();
    }

	public WWWParamOutput Ack(string response)
    {
		_outputParam = JsonUtility.FromJson<DeployRegistrationParamOutput>(response);

		// A failed result returns early, so neither registration list is cleared.
		if ( _outputParam._result != STATE.STATE_SUCCESS ) {
			Log.Error("response content error");
			return _outputParam;
		}

		// An existing entry is emptied, and a missing one is created with the reply's world and
		// city ids and added to the inventory, so the loop below fills it with exactly the
		// server's list.
		RegistrationParam param = Global.Instance.GetInventory().GetRegistration(_outputParam._worldId);
		if ( param != null ) {
			param._registrationData._characterList.Clear();
		}
		else {
			param = new RegistrationParam();
			param._worldId = _outputParam._worldId;
			param._cityId = _outputParam._cityId;
			Global.Instance.GetInventory().SetRegistration(param);
		}
		// The other-town registration list is replaced with the same indices, keeping the two
		// copies in step; for example, a reply of [11, 42] leaves both lists holding 11 and then
		// 42, and an empty reply leaves both empty.
		CharacterRegistrationData registrationData = Global.Instance.GetInventory().GetOtherTownParam()._registrationData;
		registrationData._characterList.Clear();
		foreach ( long charIdx in _outputParam._characterList ) {
			registrationData._characterList.Add(charIdx);
			param._registrationData._characterList.Add(charIdx);
		}

		DesignCity city = TableManager.Instance.getCity(_outputParam._cityId);
		// backPrefab에 PopupManager.PopupType가 있으면 해당 팝업을 업데이트 한다.
		PopupManager.PopupType popupType = Util.FindEnumValue<PopupManager.PopupType>(city._popupbackPrefab);
		if ( popupType != PopupManager.PopupType.None ) {
			PopupOtherWorldTown script = PopupManager.Instance.GetPopupScript<PopupOtherWorldTown>(popupType);
			if ( script != null && null != script ) {
				script.UpdateInfo();
			}
		}

		return _outputParam;
    }
}
