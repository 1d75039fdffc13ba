/*
 * Sends an essence-production request for the current other world and, on success, folds the
 * returned items and essence data into the inventory. If the other-world map is showing, it then
 * refreshes the matching tile. Req fills the user and world ids from global game data, and the
 * caller sets the essence index and id on _inputParam beforehand. Ack is passed to the web layer
 * as the response callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetNewEssenceProductionParamInput : WWWParamInput
{
	public int		_worldId			= 0;
	public long		_newEssenceIdx		= 0;
	public int		_newEssenceId		= 0;
}

public class GetNewEssenceProductionParamOutput : WWWParamOutput
{
	public long						_getEssence		= 0;
	public NewEssenceData			_essenceData	= new NewEssenceData();
	public List<Item>				_itemList		= new List<Item>();
}

public class WWWGetNewEssenceProduction : WWWData 
{
	string					_baseURL		= "content/newEssence/getNewEssenceProduction/";

	public GetNewEssenceProductionParamInput	_inputParam	= new GetNewEssenceProductionParamInput();
	public GetNewEssenceProductionParamOutput	_outputParam	= new GetNewEssenceProductionParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._worldId = Global.Instance._GameData._otherWorldID;

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, false );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetNewEssenceProductionParamOutput>( response );
		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._inventory.changeItemListData( _outputParam._itemList );
		Global.Instance.GetInventory().SetNewEssence( _outputParam._essenceData );


		// The map is touched only when the current scene is an OtherWorldScene. In other scenes
		// only the inventory update above is kept.
		OtherWorldScene	scene	= SceneDirector.GetCurScene() as OtherWorldScene;
		if( scene != null )
		{
			OtherWorldManager	manager	= scene.GetOtherWorldManager();
			// The tile is found by the essence data's _idx after SetNewEssence has already stored
			// that data.
			OtherWorldTile	tile	= Global.Instance.GetInventory().GetOtherWorldBySanctumIdx( _outputParam._essenceData._idx );
			manager.UpdateWorldState( tile._tileId );
			manager.AddNewEssenceProduction( tile._tileId, _outputParam._essenceData._makeItemType, _outputParam._getEssence );
		}

		return _outputParam;
	}

}
