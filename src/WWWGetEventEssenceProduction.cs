/*
 * Collects produced items from an event essence and shows the gain in the current world view. Req
 * sends the user id and whatever essence index and id the caller set. On success Ack applies the
 * returned items to the inventory and stores the updated essence record. It then routes the
 * production display either to the invite sanctum list popup or to the world that holds the
 * essence. A failed reply is logged and returned with no state change.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetEventEssenceProductionParamInput : WWWParamInput
{
	public long _eventEssenceIdx;
	public int _eventEssenceId;
}

public class GetEventEssenceProductionParamOutput : WWWParamOutput
{
	public List<Item> _itemList						= new List<Item>();
	/// <summary>
	/// The amount gained, passed on unchanged to whichever production display is chosen below.
	/// </summary>
	public long _getEssence							= 0;
	public NewEssenceData _essenceData				= new NewEssenceData();
}

public class WWWGetEventEssenceProduction : WWWData
{
	private string _baseURL = "content/eventEssence/getEventEssenceProduction/";
	public GetEventEssenceProductionParamInput _inputParam = new GetEventEssenceProductionParamInput();
	public GetEventEssenceProductionParamOutput _outputParam = new GetEventEssenceProductionParamOutput();

	public override void Req() {
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, new WebConnector.WebResult( Ack ) );

		// 베이스 호출
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetEventEssenceProductionParamOutput>( response );
		if ( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			
			return _outputParam;
		}
		
		Global.Instance._GameData._inventory.changeItemListData( _outputParam._itemList );
		Global.Instance.GetInventory().SetEventEssence(_outputParam._essenceData);

		
		// Display updates happen only while a world scene with a world manager is current;
		// elsewhere only the inventory is updated.
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if(null != worldScene)
		{
			WorldManager worldManager = worldScene.GetWorldManager();
			if(null != worldManager)
			{
				// An essence found among the invite request data belongs to the invite list popup,
				// which is updated only if it is open; otherwise the essence is matched to one of
				// the player's worlds.
				NewEssenceData newEssence = Global.Instance._GameData.FindEventEssenceInviteRequestData(_outputParam._essenceData._idx);
				if(null != newEssence)
				{
					PopupInviteSanctumList popup = PopupManager.Instance.GetPopupScript<PopupInviteSanctumList>( PopupManager.PopupType.InviteSanctumList );
					if( popup != null )
					{
						popup.AddNewEssenceProduction(_outputParam._essenceData._idx, _outputParam._essenceData._makeItemType, _outputParam._getEssence);
					}
				}
				else
				{				
					// With no world holding this essence index, nothing is shown.
					World world = Global.Instance.GetInventory().GetWorldByEventEssenceIdx(_outputParam._essenceData._idx);
					if(null != world)
					{
						worldManager.UpdateWorldEventEssenceState(world._worldId);
						worldManager.AddNewEssenceProduction(world._worldId, _outputParam._essenceData._makeItemType, _outputParam._getEssence);
					}
				}
			}
		}

		
		return _outputParam;
	}
}
