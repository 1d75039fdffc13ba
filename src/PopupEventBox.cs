/*
 * Lists an event's random boxes for a check time, shows which are opened or cooling down, and
 * opens the selected one. InitPopup builds one button per table entry, keeps each entry's select
 * marker by box id, selects the first box and then enables a once-per-second refresh. UpdateBox
 * works out the time since the latest open from the shared open list and labels every box;
 * SelectBox fills the reward grid and the consume checker for one box. Message checks opened
 * state, cooldown and cost before sending the open request, or hands moonstone opens to a buy
 * popup; OpenCash sends the cash variant.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupEventBox : PopupBase
{
    private DateTime _checkTime;
    /// <summary>
    /// The box table for _checkTime, keyed by box id; every loop here walks it and matches its keys
    /// against the open list.
    /// </summary>
    private Dictionary<int, DesignRandomboxEvent> _list;
    private UIScrollView _scrollView; 
    private UIGrid _grid;
    private ItemCardToolTip _itemToolTip;
    private UILabel _label;
    private CheckConsumeRandomboxEvent _checkConsume;
    private GameObject _normalBoxOpen;
    private GameObject _cashBoxOpen;
    private UILabel _cashLabel;
    private bool _isInit;
    private int _remainCount;
    /// <summary>
    /// Time since the latest open, as computed by the last UpdateBox; Message compares cooldowns
    /// against it, so it can lag by up to a second.
    /// </summary>
    private TimeSpan _distTime;
    /// <summary>
    /// The selected box id; it stays 0 until SelectBox accepts an id, and Message treats any value
    /// below 1 as no selection.
    /// </summary>
    private int _lastId;
    /// <summary>
    /// Maps each box id to its holder's "select" child, which serves both as the selection marker
    /// and, through its parent, as the way back to the holder.
    /// </summary>
    private Dictionary<int, GameObject> _selectList = new Dictionary<int, GameObject>();

    /// <summary>
    /// The whole second of Time.time at the last refresh; -1 makes the first Update refresh at
    /// once.
    /// </summary>
    private int prevSeconds = -1;


    public void InitPopup(System.DateTime checkTime)
    {
        _checkTime = checkTime;
        _list = TableManager.Instance.getBoxEvent(_checkTime);

        UIScrollView scrollView = transform.Find("BoxScrollView").GetComponent<UIScrollView>();
        UIGrid grid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();
        GameObject boxResource = ResManager.GetObject("Prefab/Object/", "Prefab_EventBox");
        int selectId = 0;
        foreach(KeyValuePair<int, DesignRandomboxEvent> pair in _list)
        {
            GameObject holder = NGUITools.AddChild(grid.gameObject, boxResource);
            // The holder is named with its box id; Message parses this name from the parent of a
            // clicked Icon.
            holder.gameObject.name = string.Format("{0}", pair.Value._id);

            UILabel label = holder.transform.Find("Label").GetComponent<UILabel>();
            label.text = string.Empty;
            _selectList.Add(pair.Value._id, holder.transform.Find("select").gameObject);
            SceneDirector.BuildButtonMessage(holder, this, "Message");
            // The first id visited becomes the initial selection; with an empty table it stays 0
            // and SelectBox(0) returns early unless 0 is a box id.
            if (selectId == 0) selectId = pair.Value._id;
        }
        grid.Reposition();
        scrollView.ResetPosition();

        _scrollView = transform.Find("RewardScrollView").GetComponent<UIScrollView>();
        _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
        
        _itemToolTip = gameObject.AddComponent<ItemCardToolTip>();
        // The tooltip's panel depth is raised by this popup's panel depth plus 5, so the tooltip
        // sorts above the popup in NGUI.
        _itemToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

        _label = transform.Find("BoxCountLabel").GetComponent<UILabel>();

        _checkConsume = transform.Find("Condition").Find("ConsumeCondition").GetComponent<CheckConsumeRandomboxEvent>();

        _normalBoxOpen = transform.Find("BoxOpen").gameObject;
        _cashBoxOpen = transform.Find("NoResource").gameObject;
        _cashLabel = _cashBoxOpen.transform.Find("MoonstoneOpen").Find("Label").GetComponent<UILabel>();
        // _isInit is set only after SelectBox and UpdateBox, so Update never runs before the
        // fields are assigned.
        SelectBox(selectId);
        UpdateBox();
        _isInit = true;
    }

    void Update()
    {
        if(!_isInit)
            return;

        // Refreshes at most once per whole second: with prevSeconds 10, a Time.time of 10.9
        // truncates to 10 and returns, while 11.0 gives a difference of 1 and refreshes.
        if (prevSeconds == -1 || 1 <= (int)Math.Truncate(Time.time) - prevSeconds)
            prevSeconds = (int)Math.Truncate(Time.time);
        else
            return;

        UpdateBox();
    }

    public void UpdateBox()
    {
        // Starts one day before now on the same shifted clock as now; any later open time replaces
        // it, so dist is at most about a day. A box opened 20.5 minutes ago gives 20.5 minutes,
        // and no open within the day gives 1440.
        DateTime recentTime = DateTime.UtcNow.AddHours(9).AddDays(-1);
        foreach (KeyValuePair<int, DesignRandomboxEvent> pair in _list)
        {
            // Only opened boxes can move the reference time.
            if (!Global.Instance._GameData._randomboxEventOpenList.ContainsKey(pair.Key)) continue;
            RandomboxEventPramOutPutData temp;
            Global.Instance._GameData._randomboxEventOpenList.TryGetValue(pair.Key, out temp);
            if (recentTime < temp._openTime) recentTime = temp._openTime;
        }
        DateTime now = DateTime.UtcNow.AddHours(9);
        TimeSpan dist = now-recentTime;
        _distTime = dist;

        int count = 0;
        foreach (KeyValuePair<int, DesignRandomboxEvent> pair in _list)
        {
            bool isOpen = false;
            if (Global.Instance._GameData._randomboxEventOpenList.ContainsKey(pair.Key))
            {
                count++;
                isOpen = true;
            }

            GameObject selectButton;
            // Every _list key has a select entry, because InitPopup builds both from the same
            // table.
            _selectList.TryGetValue(pair.Key, out selectButton);
            UILabel label = selectButton.transform.parent.Find("Label").GetComponent<UILabel>();
            if (isOpen)
            {
                selectButton.transform.parent.Find("Icon").gameObject.SetActive(false);
                selectButton.transform.parent.Find("AfterIcon").gameObject.SetActive(true);
                label.text = string.Format(TableManager.String(100309));
            }
            else
            {
                selectButton.transform.parent.Find("Icon").gameObject.SetActive(true);
                selectButton.transform.parent.Find("AfterIcon").gameObject.SetActive(false);
                // Remaining minutes are truncated and clamped to at least 1: a cooldown of 60 with
                // dist 20.5 shows 39, and with dist 59.7 the 0.3 truncates to 0 and shows 1.
                if (pair.Value._coolTime > dist.TotalMinutes)
                {
                    label.text = string.Format(TableManager.String(100310),
                        Math.Max(1, (int) (pair.Value._coolTime - dist.TotalMinutes)));
                }
                else
                {
                    label.text = string.Format(TableManager.String(100308));
                }
            }
        }

        // Remaining means unopened boxes, clamped at zero; the label shows remaining out of total.
        _remainCount = Math.Max(0, _list.Count - count);
        _label.text = string.Format(TableManager.String(100306), _remainCount, _list.Count);
    }

	//---------------------------------------------------------------------------------------------------
	public override void Message (UIButton btn)
	{
	    // Closing also requests the storage count.
	    if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
	    {
	        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
	        WWWGetStorageCount www = WebConnector.Instance.Add<WWWGetStorageCount>();
	        www.Req();
	    }
	    else if (btn.gameObject.name.Equals("Icon"))
	    {
	        int id = int.Parse(btn.transform.parent.name);
	        SelectBox(id);
	    }
	    else if (btn.gameObject.name.Equals("BoxOpen"))
	    {
            // Guards in order: no selection, already opened, missing table row or cooldown not yet
            // over, then consumption.
            if (1 > _lastId) return;
            if (Global.Instance._GameData._randomboxEventOpenList.ContainsKey(_lastId))
            {
                InstanceMsg.Instance.AddMsg(53675, InstanceMsg.Position.Top, 1.0f);
                return;
            }
            DesignRandomboxEvent table = TableManager.Instance.getBoxEvent(_lastId);
	        // Uses the same cooldown rule as UpdateBox's label, applied to the stored _distTime.
	        if (null == table || table._coolTime > _distTime.TotalMinutes)
	        {
                InstanceMsg.Instance.AddMsg(53676, InstanceMsg.Position.Top, 1.0f);
                return;
	        }

            CheckConsume.eResult consume = _checkConsume.check();
            if (CheckConsume.eResult.result_Completed != consume)
            {
                InstanceMsg.Instance.AddMsg(53503, InstanceMsg.Position.Top, 1.0f);
                return;
            }

	        WWWEventRandomboxOpen www = WebConnector.Instance.Add<WWWEventRandomboxOpen>();
	        www._inputParam._checkTime = _checkTime;
	        www._inputParam._checkTimeDouble = Util.gettimeof64bit(_checkTime);
	        www._inputParam._boxId = _lastId;
	        // false marks a normal open; OpenCash sends the same request with true.
	        www._inputParam._isCashOpen = false;
            www._reqButton = btn;
	        www.Req();
	    }
	    else if (btn.gameObject.name.Equals("MoonstoneOpen"))
	    {
            if (1 > _lastId) return;
            if (Global.Instance._GameData._randomboxEventOpenList.ContainsKey(_lastId))
            {
                InstanceMsg.Instance.AddMsg(53675, InstanceMsg.Position.Top, 1.0f);
                return;
            }
            // Applies the same opened and cooldown guards as BoxOpen, but not the consume check.
            DesignRandomboxEvent table = TableManager.Instance.getBoxEvent(_lastId);
            if (null == table || table._coolTime > _distTime.TotalMinutes)
            {
                InstanceMsg.Instance.AddMsg(53676, InstanceMsg.Position.Top, 1.0f);
                return;
            }
            PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);
            // Instead of sending a request here, this passes the box's moonstone cost to the buy
            // popup.
            popup.InitPopup(PopupBuySell.eType.OpenEventBoxCash, table._openMoonstone, 2);
	    }
	}

    /// <summary>
    /// Ignores ids not in the table; otherwise it moves the selection marker, rebuilds the reward
    /// grid, picks the open button and re-inits the consume checker for the box.
    /// </summary>
    public void SelectBox(int id)
    {
        if (!_list.ContainsKey(id))
            return;

        GameObject oldSelection;
        // Skipped on the first call, when _lastId is not yet a box id.
        if (_selectList.ContainsKey(_lastId))
        {
            _selectList.TryGetValue(_lastId, out oldSelection);
            oldSelection.SetActive(false);
        }
        _lastId = id;

        // The grid is cleared so that rewards of the previous box do not remain.
        Util.RemoveChild(_grid.transform, true);
        DesignRandomboxEvent table;
        _list.TryGetValue(_lastId, out table);
        // A cost of zero shows the normal open button and a positive cost shows the moonstone
        // button.
        _normalBoxOpen.SetActive(table._openMoonstone == 0 ? true : false);
        _cashBoxOpen.SetActive(table._openMoonstone > 0 ? true : false);
        _cashLabel.text = string.Format("{0:N0}", table._openMoonstone);

        GameObject cardResource = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        foreach (DesignRandomboxEvent.RandomItem item in table._randomItemList)
        {
            GameObject card = NGUITools.AddChild(_grid.gameObject, cardResource);
            ItemCard itemCard = card.GetComponent<ItemCard>();
            Item tableItem = new Item();
            tableItem._designId = item._itemId;
            tableItem._count = item._itemCount;
            tableItem._isCondition = true;
            itemCard.setCard(tableItem, BaseCard.CardType.Item_Normal);
        }
        _grid.Reposition();
        _scrollView.ResetPosition();

        // The checker is re-inited so that the BoxOpen check uses this box's requirements.
        _checkConsume.init(table, this);

        // oldSelection is reused to hold the new box's marker.
        _selectList.TryGetValue(_lastId, out oldSelection);
        oldSelection.SetActive(true);
    }

    /// <summary>
    /// Sends the open request with the cash flag for _lastId as it is at call time. It runs none of
    /// Message's guards and attaches no button.
    /// </summary>
    public void OpenCash()
    {

        WWWEventRandomboxOpen www = WebConnector.Instance.Add<WWWEventRandomboxOpen>();
        www._inputParam._checkTime = _checkTime;
        www._inputParam._checkTimeDouble = Util.gettimeof64bit(_checkTime);
        www._inputParam._boxId = _lastId;
        www._inputParam._isCashOpen = true;
        www.Req();
    }
}
