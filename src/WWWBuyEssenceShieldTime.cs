/*
 * Buys shield time for an essence and syncs the local copy. Ack handles two kinds of stale state
 * the same way. One is the server reporting the essence as changed or not yet defensible; the
 * other is a success where the essence's owner is not the current user. Both show a message whose
 * callback closes the supplier popups, and both queue a WWWUpdateEssence for the world. Only when
 * the current user owns the essence is the new protection time stored and shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyEssenceShieldTimeParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
	public long _essenceId;
    public int _slot;
}

public class BuyEssenceShieldTimeParamOutput : WWWParamOutput
{
	public long _worldIdx;
	public int _worldId;

	public System.DateTime _protectionTime;
	public double _protectionTimeDouble;

	public List<Item> _listData = new List<Item>();
}

public class WWWBuyEssenceShieldTime : WWWData
{
	private string _baseURL = "content/essence/buyEssenceShieldTime/";

    public BuyEssenceShieldTimeParamInput _inputParam = new BuyEssenceShieldTimeParamInput();
    public BuyEssenceShieldTimeParamOutput _outputParam = new BuyEssenceShieldTimeParamOutput();

    public override void Req()
    {
        this._inputParam._userId = Global.Instance._GameData._userId;

		this._webFormat = WebConnector.getWebFormat( this._baseURL, this._inputParam, new WebConnector.WebResult( this.Ack ), false, 3, true, string.Empty );

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        this._outputParam = JsonUtility.FromJson<BuyEssenceShieldTimeParamOutput>(response);

		// These two states are rewritten to STATE_SUCCESS after the refresh is queued. The
		// follow-up request uses the world index and id echoed in the response.
		if( this._outputParam._result == WWWData.STATE.STATE_ESSENCE_UPDATE || this._outputParam._result == WWWData.STATE.STATE_ESSENCE_DEFENCE_NOT_YET )
		{
			MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence );

			WWWUpdateEssence wwwEssence = WebConnector.Instance.Add<WWWUpdateEssence>(); 
			wwwEssence._inputParam._worldIdx = this._outputParam._worldIdx;
			wwwEssence._inputParam._worldId = this._outputParam._worldId;
			wwwEssence.Req();

			this._outputParam._result = WWWData.STATE.STATE_SUCCESS;
			return this._outputParam;
		}
        else if( this._outputParam._result != WWWData.STATE.STATE_SUCCESS )
        {
            Log.Error( "response content error" );

            return this._outputParam;
        }

        Global.Instance._GameData._inventory.changeItemListData(this._outputParam._listData);

		// The essence is found through the world's _findEssenceIdx, not through the requested
		// _essenceId.
		World world = Global.Instance.GetInventory().GetWorld( this._outputParam._worldId );

		Essence dData = Global.Instance.GetInventory().GetEssence( world._findEssenceIdx );

		if( Global.Instance._GameData._userId == dData._owner._userId )
		{
			dData._protectionTimeDouble = this._outputParam._protectionTimeDouble;

			// Values below 1, including fractions such as 0.5, mean no protection and give a
			// default DateTime. Larger values are milliseconds since the epoch used here, so
			// 86400000 adds exactly one day.
			if( 1 > dData._protectionTimeDouble )
			{
				dData._protectionTime = new System.DateTime();
			}
			else
			{
				dData._protectionTime = new System.DateTime( 1970, 1, 1 ).AddMilliseconds( dData._protectionTimeDouble );
			}

			Global.Instance.GetInventory().SetEssence( dData );

			PopupSupplierShieldShop popupShieldShop = PopupManager.Instance.GetPopupScript<PopupSupplierShieldShop>(PopupManager.PopupType.SupplierShieldShop);
			
			if(null != popupShieldShop)
			{
				popupShieldShop.UpdateInformation( dData );
			}
			
			PopupSupplier popup = PopupManager.Instance.GetPopupScript<PopupSupplier>(PopupManager.PopupType.Supplier);
			
			if(null != popup)
			{
                popup.UpdateInformation(dData);
			}

            // The world map is refreshed only when the last scene name is "World" and the current
            // scene is a WorldScene with a manager.
            if( SceneDirector.GetLastScene().Equals("World") )
            {
                WorldScene ws = SceneDirector.GetCurScene() as WorldScene;
            
                if( null != ws )
                {
                    WorldManager wm = ws.GetWorldManager();

                    if( null != wm )
                    {
                        wm.UpdateWorldEssenceState( world._worldId );
                    }
                }       
            }
		}
		else
		{
			// When the owner differs, this shows the same message and queues the same refresh as
			// the stale-state path, but the result stays as the server returned it.
			MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence );

			WWWUpdateEssence wwwEssence = WebConnector.Instance.Add<WWWUpdateEssence>();
			wwwEssence._inputParam._worldIdx = this._outputParam._worldIdx;
			wwwEssence._inputParam._worldId = this._outputParam._worldId;
			wwwEssence.Req();
		}

        return this._outputParam;
    }

    /// <summary>
    /// Closes both supplier popups before the message box that invoked it.
    /// </summary>
    public void OnUpdateEssence( GameObject popupObj, UIButton btn )
    {
        PopupManager.Instance.Close(PopupManager.PopupType.Supplier, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierShieldShop, Define.PopupAnimation.Close);
        MsgBox.Instance.Close(popupObj);
    }
}
