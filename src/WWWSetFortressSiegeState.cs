/*
 * Asks the server to set a fortress into its siege state, then applies the returned fortress to
 * the inventory, the fortress popup and the other-world map. Req fills the user, world and city
 * ids from game data, and _fortressIdx and _fortressId are left for the caller to set. Ack merges
 * the returned items and stores _fortressData via SetFortress. It then updates the popup and the
 * map tile named by the fortress's _tileId.
 */
using UnityEngine;
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////////////////
//요새 공성중인 상태 요청
public class WWWSetFortressSiegeState : WWWData
{
	string _baseURL = "content/otherworld/setFortressSiegeState/";

	public SetFortressSiegeStateParamInput _inputParam = new SetFortressSiegeStateParamInput();
	public SetFortressSiegeStateParamOutput _outputParam = new SetFortressSiegeStateParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._worldId = Global.Instance._GameData._otherWorldID;
		_inputParam._cityId = Global.Instance._GameData._otherWorldCityID;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<SetFortressSiegeStateParamOutput>(response);
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance.GetInventory().SetFortress(_outputParam._fortressData);

		PopupFortress popup = PopupManager.Instance.GetPopupScript<PopupFortress>(PopupManager.PopupType.Fortress);
		if(null != popup)
		{
			popup.UpdateFortressData(_outputParam._fortressData);
			popup.UpdateSiegeState();
		}

		// The map refresh only happens when the current scene is an OtherWorldScene, and it
		// touches only the fortress's tile.
		OtherWorldScene curScene = SceneDirector.GetCurScene() as OtherWorldScene;
		if(curScene != null)
		{
			OtherWorldManager manager = curScene.GetOtherWorldManager();
			manager.UpdateWorldState(_outputParam._fortressData._tileId);
		}

		return _outputParam;
	}

}
//===============================================================================
//요새 공성중인 상태 요청.
public class SetFortressSiegeStateParamInput : WWWParamInput
{
	/// <summary>
	/// Req overwrites _worldId and _cityId from game data, so any values a caller sets here are
	/// replaced.
	/// </summary>
	public int _worldId;
	public int _cityId;
	public long _fortressIdx;
	public int _fortressId;
}

public class SetFortressSiegeStateParamOutput : WWWParamOutput
{
	public FortressData _fortressData = new FortressData();
	public List<Item> _itemList = new List<Item>();
}
//요새 공성중인 상태 요청.
///////////////////////////////////////////////////////////////////////////////////
