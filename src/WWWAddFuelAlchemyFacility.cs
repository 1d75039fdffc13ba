/*
 * Adds items as fuel to an alchemy facility; on success the reply's town and item data go to the
 * inventory, and each fuel popup, alchemy popup or town scene that is present is refreshed.
 * WebConnector calls Ack with the reply and destroys this component afterwards.
 */
using UnityEngine;

/// <summary>
/// Puts items into an alchemy facility as fuel.
/// </summary>
public class WWWAddFuelAlchemyFacility : WWWData
{
	private string _baseURL = "content/town/AddFuelAlchemyFacility/";

	public AddFuelAlchemyFacilityParamInput _inputParam = new AddFuelAlchemyFacilityParamInput();
	public AddFuelAlchemyFacilityParamOutput _outputParam = new AddFuelAlchemyFacilityParamOutput();

	public override void Req()
	{
		// Must come before getWebFormat, which serializes _inputParam into the request body right
		// away.
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack), false);

		base.Req();
	}

	public WWWParamOutput Ack(string jsonData)
	{
		_outputParam = JsonUtility.FromJson<AddFuelAlchemyFacilityParamOutput>(jsonData);

		// A non-success result is returned without touching the inventory; WebConnector then
		// resets and sends the player back to Login.
		if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().SetTown(_outputParam._data);
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);

		// The fuel slots are emptied and the list shows the remaining items.
		PopupAlchemyFuel fuelPopup = PopupManager.Instance.GetPopupScript<PopupAlchemyFuel>(PopupManager.PopupType.AlchemyFuel);
		if (null != fuelPopup)
		{
			fuelPopup.endSell();
			fuelPopup.initList();
		}

		PopupAlchemy alchemyPopup = PopupManager.Instance.GetPopupScript<PopupAlchemy>(PopupManager.PopupType.Alchemy);
		if (null != alchemyPopup)
		{
			alchemyPopup.UpdateInfo();
		}

		TownScene scene = SceneDirector.GetCurScene() as TownScene;
		if (null != scene)
		{
			scene.UpdateFacilityList();
		}
		return _outputParam;
	}
}
