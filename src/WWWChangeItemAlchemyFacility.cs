/*
 * Sends an item choice for an alchemy facility and applies the returned town and item changes. On
 * success, Ack stores the town data and item list and refreshes the money display. It then closes
 * the item selection popup and refreshes the alchemy popup and the town facility list when they
 * are present.
 */
using LitJson;
using UnityEngine;
using System.Collections.Generic;

public class ChangeItemAlchemyFacilityParamInput : WWWParamInput
{
	public int _productionId = 0;
	public GetTownPramOutPutData _data = new GetTownPramOutPutData();
}

public class ChangeItemAlchemyFacilityParamOutput : WWWParamOutput
{
	public GetTownPramOutPutData _data = new GetTownPramOutPutData();
	public List<Item> _itemList = new List<Item>();
}

public class WWWChangeItemAlchemyFacility : WWWData
{
	private string _baseURL = "content/town/ChangeItemAlchemyFacility/";
	
	public ChangeItemAlchemyFacilityParamInput _inputParam = new ChangeItemAlchemyFacilityParamInput();
	public ChangeItemAlchemyFacilityParamOutput _outputParam = new ChangeItemAlchemyFacilityParamOutput();
	
	public WWWChangeItemAlchemyFacility()
	{
	}
	
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		
		
		_webFormat = WebConnector.getWebFormat(_baseURL, 
		                                       _inputParam, new WebConnector.WebResult(Ack), false
		                                       );
		
		
		base.Req();
	}
	
	public WWWParamOutput Ack(string jsonData)
	{
		_outputParam = JsonUtility.FromJson<ChangeItemAlchemyFacilityParamOutput>(jsonData);

		// This local points to the same object as _outputParam; both names read the same response.
		ChangeItemAlchemyFacilityParamOutput outputParam = _outputParam;
		
		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}
		
		{
			// Town and items are stored before the popups refresh, so the alchemy popup and
			// facility list read the new state.
			Global.Instance.GetInventory().SetTown(outputParam._data);
			Global.Instance.GetInventory().changeItemListData(outputParam._itemList);
			SceneDirector.Instance.UpdateMoneyInfo ();
		}

		PopupManager.Instance.Close(PopupManager.PopupType.AlchemySelectItem);
		
		PopupAlchemy script = PopupManager.Instance.GetPopupScript<PopupAlchemy>(PopupManager.PopupType.Alchemy);
		if( null != script )
		{
			script.UpdateInfo();
		}

		TownScene scene = SceneDirector.GetCurScene() as TownScene;
		if( null != scene )
		{
			scene.UpdateFacilityList();
		}
		return _outputParam;
	}
}
