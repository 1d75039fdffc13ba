/*
 * Lists five shield purchase options taken from comma-separated time and price game configs, and
 * shows how long the essence's current protection still lasts. A click on an option checks the
 * player's cash and the site's limit time, then opens a buy confirmation whose Ok sends the
 * purchase request with the chosen slot. InitPopup must run before Message, because it fills the
 * lists that the slot index reads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupSupplierShieldShop : PopupBase
{
    UILabel _remainTimeLabel;

    string[] _strTimeList;
    string[] _strCostList;
    Essence _essence;
    Dictionary<int, GameObject> _list = new Dictionary<int, GameObject>();
    /// <summary>
    /// Index of the last option clicked; Buy sends it as the purchase slot.
    /// </summary>
    int _slot = -1;

    public void InitPopup(Essence essence)
    {
        _essence = essence;

        _remainTimeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();

        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_SupplierShieldShopItem");
        UIGrid grid = transform.Find("ItemPosition/Grid").GetComponent<UIGrid>();

        string time = TableManager.Instance.GetGameConfig("ESSENSPRODUCTION_SHIELDITEMTIME");
        string cost = TableManager.Instance.GetGameConfig("ESSENSPRODUCTION_SHIELDITEMPRICE");
        // Empty entries are dropped, and the loop below reads indexes 0 to 4, so each config needs
        // at least five values.
        _strTimeList = time.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        _strCostList = cost.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < 5; ++i)
        {
            GameObject item = NGUITools.AddChild(grid.gameObject, prefab);
            // Each item is named by its index, and Message parses the clicked button's name back
            // into that index.
            item.name = string.Format("{0}", i);

            UILabel costLabel = item.transform.Find("Cost").Find("Label").GetComponent<UILabel>();
            UILabel timeLabel = item.transform.Find("TimeLabel").GetComponent<UILabel>();

            costLabel.text = _strCostList[i].ToString();
            timeLabel.text = string.Format(TableManager.String(55510), _strTimeList[i]);

            _list.Add(i, item);
        }

        SceneDirector.BuildButtonMessage(grid.gameObject, this, "Message");

        UpdateInformation(essence);
    }

    public void UpdateInformation(Essence essence)
    {
        _essence = essence;

        // Uses UTC plus nine hours. Once protection has passed, a fixed string is shown. Two or
        // more hours show whole hours, and under an hour shows the Minutes component.
        TimeSpan timeSubtract = essence._protectionTime - DateTime.UtcNow.AddHours(9.0);
        if (timeSubtract.TotalMilliseconds < 0) _remainTimeLabel.text = TableManager.String(102535);
        else if (1 <= timeSubtract.TotalHours) _remainTimeLabel.text = string.Format(TableManager.String(102532), (int)timeSubtract.TotalHours);
        else if (1 <= timeSubtract.TotalMinutes) _remainTimeLabel.text = string.Format(TableManager.String(102533), timeSubtract.Minutes);
        else _remainTimeLabel.text = string.Format(TableManager.String(102534));
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject);
        }
        else
        {
            _slot = Convert.ToInt32(btn.name);

            int cost = Convert.ToInt32(_strCostList[_slot]);
            // Regular cash and event cash are added together before comparing them with the price.
            if (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash < cost)
            {
                InstanceMsg.Instance.AddMsg(53625);
                return;
            }

            int time = Convert.ToInt32(_strTimeList[_slot]);
            // Refuses an option when the current protection end plus its minutes plus 5 reaches
            // the limit. For example, protection ending at 10:00 with a 60-minute option gives
            // 11:05, which is refused against a limit of 11:04.
            if (_essence._protectionTime.AddMinutes((time + 5)) >= _essence._limitTime)
            {
                InstanceMsg.Instance.AddMsg(102518);
                return;
            }

            PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell);
            popup._callBack = Buy;
            // The confirmation calls Buy with the name of the button pressed.
            popup.InitPopup(PopupBuySell.eType.SupplierShieldShop, cost, 2);
        }
    }

    public void Buy(string btnName)
    {
        // Only "Ok" sends the request; if the world is no longer found, a message is shown
        // instead.
        if (btnName.Equals("Ok"))
        {
            World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
            if (world == null)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307);
                return;
            }

            WWWBuyEssenceShieldTime instance = WebConnector.Instance.Add<WWWBuyEssenceShieldTime>();
            instance._inputParam._worldIdx = world._idx;
            instance._inputParam._worldId = world._worldId;
            instance._inputParam._essenceId = _essence._essenceId;
            instance._inputParam._slot = _slot;
            instance.Req();
        }
    }
}
