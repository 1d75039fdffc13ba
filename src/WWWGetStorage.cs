/*
 * Pages mail-storage items from the server into the inventory. The parameterless Req clears the
 * inventory, resets every tab's page counter, stamps a fresh inquiry time and asks for all tabs.
 * Req(tab) asks for the next page of one tab and reuses that same inquiry time. Ack advances the
 * page counters, sets PopupMail's "no more pages" flags from how many items arrived, stores the
 * items and counts in the inventory, and tells an open mail popup that the page has arrived.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class GetStorageParamInput : WWWParamInput
{
    public byte _type;
    /// <summary>
    /// Req assigns Global.Instance._loadedPageNumber here; arrays are reference types, so this is
    /// the same array Ack increments, not a copy.
    /// </summary>
    public int[] loadedPageNumber;
    public double _inquiryTimeDouble;
}

public class GetStorageParamOutput : WWWParamOutput
{
    public byte _type;

    public int _normalStorageCount;    
    public int _auctionStorageCount;
    public int _masterStorageCount;

    public int _normalStorageLastIdx;
    public int _auctionStorageLastIdx;
    public int _masterStorageLastIdx;

    public List<Storage> _listData = new List<Storage>();
}

public class WWWGetStorage : WWWData
{
	private string _baseURL = "content/Storage/getStorage/";

    public GetStorageParamInput _inputParam = new GetStorageParamInput();
    public GetStorageParamOutput _outputParam = new GetStorageParamOutput();

    public override void Req()
    {
        // A full reload first clears the inventory and sets every tab's page counter to 0, so
        // paging starts again from the first page.
        Global.Instance.GetInventory().inventoryClear();

        for (PopupMail.eTab tab = PopupMail.eTab.eNormal; tab < PopupMail.eTab.size; tab++)
            Global.Instance._loadedPageNumber[(int)tab] = 0;

        _inputParam._userId = Global.Instance._GameData._userId;
        _inputParam._type = (byte)PopupMail.eTab.size;
        _inputParam.loadedPageNumber = Global.Instance._loadedPageNumber;

        // The inquiry time is kept in Global so that every later Req(tab) sends the same timestamp
        // as this first full request.
        Global.Instance._inquiryTime = System.DateTime.UtcNow.AddHours(9); // JPin
        // Milliseconds since 1970-01-01; any time before that gives a negative value and is sent
        // as 0. For example, 1970-01-01 00:00:01 gives 1000.
        _inputParam._inquiryTimeDouble = 1 > (Global.Instance._inquiryTime - new DateTime(1970, 1, 1)).TotalMilliseconds ? 0 : (Global.Instance._inquiryTime - new DateTime(1970, 1, 1)).TotalMilliseconds;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    /// <summary>
    /// Loads one more page for a single tab without clearing anything. If no full Req has run,
    /// _inquiryTime is the default DateTime, the difference is negative, and 0 is sent.
    /// </summary>
    public void Req(PopupMail.eTab tab)
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _inputParam._type = (byte)tab;
        _inputParam.loadedPageNumber = Global.Instance._loadedPageNumber;
        _inputParam._inquiryTimeDouble = 1 > (Global.Instance._inquiryTime - new DateTime(1970, 1, 1)).TotalMilliseconds ? 0 : (Global.Instance._inquiryTime - new DateTime(1970, 1, 1)).TotalMilliseconds;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<GetStorageParamOutput>(response);

        // This time-interval result is logged at normal level rather than as an error, and no
        // counters, flags or inventory data are changed.
        if (_outputParam._result == STATE.STATE_TIME_INTERVAL_ABNORMAL_STORAGE)
        {
            Log.Normal("response content error - STATE_TIME_INTERVAL_ABNORMAL");
            return _outputParam;
        }
        else if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Type 2 is handled as a combined page covering tabs 0 and 1: both counters advance, and
        // the items are counted by storage type. A type with fewer than 20 items has no further
        // page. For example, 20 normal and 5 auction items set the Normal flag false and the
        // Auction flag true.
        if (_inputParam._type == 2)
        {
            Global.Instance._loadedPageNumber[0]++;
            Global.Instance._loadedPageNumber[1]++;

            int cntN = 0, cntA = 0, cntM = 0;
            foreach (Storage storage in _outputParam._listData)
            {
                if (storage._type == Storage.eType.eNormal) cntN++;
                else if (storage._type == Storage.eType.eAuction) cntA++;
                else if (storage._type == Storage.eType.eMaster) cntM++;
            }

            PopupMail.isLastCount_NotEnough_Normal = 20 > cntN;
            PopupMail.isLastCount_NotEnough_Auction = 20 > cntA;
        }
        else if (_inputParam._type == 0)
        {
            Global.Instance._loadedPageNumber[0]++;
            // A single-tab reply of 12 items is under the page size of 20, so the tab is marked as
            // having no further page.
            PopupMail.isLastCount_NotEnough_Normal = 20 > _outputParam._listData.Count;
        }
        else if (_inputParam._type == 1)
        {
            Global.Instance._loadedPageNumber[1]++;
            PopupMail.isLastCount_NotEnough_Auction = 20 > _outputParam._listData.Count;
        }

        Global.Instance._GameData._inventory.setStorageListData(_outputParam._listData);

        // The mail popup is notified only when items arrived and the popup and its PopupMail
        // component exist; _type is cast back to the tab enum for it.
        if (_outputParam._listData.Count > 0)
        {
            GameObject popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.Mail);
            if (null != popup)
            {
                PopupMail mailPopup = popup.gameObject.GetComponent<PopupMail>();
                if (null != mailPopup)
                {
                    mailPopup.nextStorageEnd((PopupMail.eTab)_inputParam._type, _outputParam._listData.Count);
                }
            }
        }

        // Counts and last indices are stored on every successful reply, including one with an
        // empty list.
        Global.Instance.GetInventory().setStorageCount(
            _outputParam._normalStorageCount,
            _outputParam._auctionStorageCount,
            _outputParam._masterStorageCount,
            _outputParam._normalStorageLastIdx,
            _outputParam._auctionStorageLastIdx,
            _outputParam._masterStorageLastIdx);

        return _outputParam;
    }
}
