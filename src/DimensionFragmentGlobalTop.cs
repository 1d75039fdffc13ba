/*
 * Keeps the top bar up to date with gold, cash and the fragment event's ticket count and refill
 * timer. Awake resolves the current event once and skins the ticket icon from that event's
 * required item. Without an event, _ticket stays null and the ticket display is never updated.
 * Update refreshes only the ticket part about once a second, while UpdateTop refreshes everything.
 */
using System;
using UnityEngine;
using Spine;

public class DimensionFragmentGlobalTop : MonoBehaviour
{
    UILabel _money;
    UILabel _cash;
    UILabel _ticket;
    UILabel _ticketTime;

    float _time;
    float _refreshTime = 1.0f;

    /// <summary>
    /// Resolved once in Awake from the global event ID. It is null when no event matches, and the
    /// ticket setup is then skipped.
    /// </summary>
    DesignFragmentEvent _designFragmentEvent = null;
    
    void Awake ()
    {
        SceneDirector.BuildButtonMessage (gameObject, this, "Message");

        _designFragmentEvent = TableManager.Instance.GetFragmentEvent(Global.Instance._GameData._dimensionFragmentEventID);

        Transform menu = transform.Find ("Background");

        // gold
        _money = menu.Find ("Money").Find ("Count").GetComponent<UILabel> ();
        // Cash
        _cash = menu.Find ("Cash").Find ("Count").GetComponent<UILabel> ();
        if (_designFragmentEvent != null) {
            DesignItem ticketItem = TableManager.Instance.GetDesignItem (_designFragmentEvent._needItemType);
            UISprite ticketSprite = menu.Find ("Ticket").GetComponent<UISprite> ();
            ticketSprite.atlas = ResManager.GetAtlas (ticketItem._roundFolder, ticketItem._roundAtlas);
            ticketSprite.spriteName = ticketItem._roundImage;
            UIButton ticketButton = ticketSprite.gameObject.GetComponent<UIButton>();
            ticketButton.normalSprite = ticketItem._roundImage;
            _ticket = ticketSprite.transform.Find ("Count").GetComponent<UILabel> ();
        }
        // Ticket Time
        _ticketTime = menu.transform.Find ("Ticket").Find ("Time").GetComponent<UILabel> ();
    }

    void Update ()
    {
        _time += Time.deltaTime;

        // The interval is subtracted rather than reset, so leftover time carries over. For
        // example, 0.98 + 0.05 = 1.03 triggers a refresh and leaves 0.03.
        if (_time > _refreshTime) {
            UpdateTicket ();
            _time -= _refreshTime;
        }
    }

    #region [UI]
    public void UpdateTop ()
    {
        UpdateMoney ();
        UpdateCash ();
        UpdateTicket ();
    }

    public void UpdateMoney ()
    {
        // "N0" adds group separators and drops decimals, for example 1234567 gives "1,234,567" in
        // cultures that use commas.
        _money.text = string.Format ("{0:N0}", Global.Instance._GameData._gold);
    }

    public void UpdateCash ()
    {
        // The shown cash is the sum of normal and event cash.
        _cash.text = string.Format ("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
    }

    public void UpdateTicket ()
    {
        if (_ticket == null || _ticketTime == null) {
            return;
        }

        int remainTicketCount = Global.Instance._GameData._dimensionFragmentAPCount;
        int maxTicketCount = Global.Instance._GameData._dimensionFragmentAPMax;

        // Count
        _ticket.text = string.Format ("{0} / {1}", remainTicketCount, maxTicketCount);

        // Time
        if (remainTicketCount < maxTicketCount) {
            _ticketTime.text = string.Format ("{0:00}:{1:00}", Global.Instance._GameData._dimensionFragmentAPRemainTime.Minutes, Global.Instance._GameData._dimensionFragmentAPRemainTime.Seconds);
        } else {
            _ticketTime.text = TableManager.String (64317);
        }
    }
    #endregion

    #region [Delegate]
    void Message (UIButton btn)
    {
        if (btn.gameObject.name.Equals ("Money") == true) {
            PopupQuickShopList.QuickShop (1);
        } else if (btn.gameObject.name.Equals ("Cash") == true) {
            PopupQuickShopList.QuickShop (2);
        } else if (btn.gameObject.name.Equals ("Ticket") == true) {
            // The ticket button opens the quick shop for the event's required item type.
            PopupQuickShopList.QuickShop (_designFragmentEvent._needItemType);
        }
    }
    #endregion
}
