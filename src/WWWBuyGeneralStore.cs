/*
 * Buys a general-store slot and applies the result. An STATE_EVENT_NOT_SYNC reply shows a notice,
 * is rewritten to success and triggers a WWWGetEventBuff refresh without applying anything; other
 * failures are logged. On success Ack logs analytics, overwrites items and every balance, replaces
 * the store record and parses its time strings. It then refreshes the store popup and world scene,
 * reports union progress, and fetches storage counts when the server flags a storage reward.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyGeneralStoreInput : WWWParamInput
{
	/// <summary>
	/// A byte, so slot numbers range from 0 to 255.
	/// </summary>
	public byte _slot;
    public int _reqCost;
};

public class BuyGeneralStoreOutput : WWWParamOutput
{
    public long _gold;
    public int _cash;
    public int _eventCash;
    public short _actionPoint;
    public short _pvpActionPoint;

    public bool _isStorageReward;

	public List<Item> _listData = new List<Item>();
	public GeneralStore _generalStoreData = new GeneralStore();
}

public class WWWBuyGeneralStore : WWWData
{
	private string _baseURL = "content/item/buyGeneralStore/";

    public BuyGeneralStoreInput _inputParam = new BuyGeneralStoreInput();
    public BuyGeneralStoreOutput _outputParam = new BuyGeneralStoreOutput();

    public override void Req()
    {
        this._inputParam._userId = Global.Instance._GameData._userId;

		this._webFormat = WebConnector.getWebFormat( this._baseURL, this._inputParam, new WebConnector.WebResult( this.Ack ), false, 3, true, string.Empty );

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        this._outputParam = JsonUtility.FromJson<BuyGeneralStoreOutput>(response);

		if( this._outputParam._result == WWWData.STATE.STATE_EVENT_NOT_SYNC )
		{
			InstanceMsg.Instance.AddMsg( 53778, InstanceMsg.Position.Top );
			this._outputParam._result = WWWData.STATE.STATE_SUCCESS;

			WWWGetEventBuff reqEventBuff = WebConnector.Instance.Add<WWWGetEventBuff>();
			reqEventBuff.Req();

			return this._outputParam;
		}
        else if( this._outputParam._result != WWWData.STATE.STATE_SUCCESS )
        {
            Log.Error( "response content error" );
            return this._outputParam;
        }

        // Exactly one returned item logs its localized name; zero or several items log the event
        // without one.
        if (this._outputParam._listData.Count != 1)
        {
            AnalyticsIntegration.Instance.LogRetention("generalstore_buy");
        }
        else
        {
            DesignItem item = this._outputParam._listData[0].getDesignData();
            AnalyticsIntegration.Instance.LogRetention("generalstore_buy", TableManager.String(item._name));
        }

        Global.Instance._GameData._inventory.changeItemListData(this._outputParam._listData);

        Global.Instance._GameData._gold = this._outputParam._gold;
        Global.Instance._GameData._cash = this._outputParam._cash;
        Global.Instance._GameData._eventCash = this._outputParam._eventCash;

        Global.Instance._GameData._actionPoint = this._outputParam._actionPoint;
        Global.Instance._GameData._pvpActionPoint = this._outputParam._pvpActionPoint;

        Global.Instance._GameData._inventory._generalStore = this._outputParam._generalStoreData;
		// The stored store object is the response instance itself. Convert.ToDateTime parses its
		// strings with the current culture, throws FormatException on unparseable text and gives
		// DateTime.MinValue for null.
		Global.Instance._GameData._inventory._generalStore._startTime = System.Convert.ToDateTime( Global.Instance._GameData._inventory._generalStore._strStartTime );
        Global.Instance._GameData._inventory._generalStore._endTime = System.Convert.ToDateTime(Global.Instance._GameData._inventory._generalStore._strEndTime);

        // Popup and scene refreshes run after the new store and its times are in place.
        PopupGeneralStore popup = PopupManager.Instance.GetPopupScript<PopupGeneralStore>(PopupManager.PopupType.GeneralStore);
        if (popup != null)
        {
            popup.recvEnd();
        }

        WorldScene ws = SceneDirector.GetCurScene() as WorldScene;
        if (ws != null)
        {
            ws.CheckDungeonEvent();
            ws.CheckGeneralStore();
        }

        MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 62005);

        UnionManager.Instance.SendProgress(DesignUnion.Condition.Buy_GeneralStore, 0, 1);

        // Storage counts are refetched only when the server sets _isStorageReward.
        if( this._outputParam._isStorageReward == true )
        {
            WWWGetStorageCount reqStorageReward = WebConnector.Instance.Add<WWWGetStorageCount>();
            reqStorageReward.Req();
        }

        return this._outputParam;
    }
}
