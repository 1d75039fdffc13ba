/*
 * Shows a dungeon's pending collapse event and lets the player pay to repair it or skip it with an
 * ad. InitPopup reads the event from the inventory by dungeon index and fills the remaining-time
 * and repair-cost labels. In Message, Repair checks the event window and the player's gold against
 * the industry-adjusted cost before sending a completion request. Ads starts an ad flow, and the
 * isAds flag blocks all buttons meanwhile. recvEnd closes the popup and reopens the dungeon's own
 * popup. OnAdsResolve completes and removes the event, closes all dungeon popups and shows the
 * collapse effect popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupDungeonEventCollapse : PopupBase {

    private DungeonEventCollapse _data;
    private Dungeon _dungeon;
    private Transform _infoObj;
    
	//-------------------------------------------------------------------------
	public PopupDungeonEventCollapse(){

	}

    //-------------------------------------------------------------------------
    public void InitPopup( Dungeon dungeon )
	{
        _dungeon = dungeon;
        // The dungeon index must be a key of the event dictionary; an event of another type leaves
        // _data null through the as-cast.
        _data = Global.Instance._GameData._inventory._dicDungeonEvent[dungeon._idx] as DungeonEventCollapse;
        _infoObj = transform.Find( "Info" );

        updateInfo();
    }

    //-------------------------------------------------------------------------
    private void updateInfo()
    {
        UILabel lbl = _infoObj.Find("Time").GetComponent<UILabel>();

        // Hours are shown when the hour component is positive. Otherwise minutes are shown,
        // clamped at 0 so an elapsed span never shows a negative count.
        if (_data.getSpanTime().Hours > 0)
        {
            lbl.text = string.Format( TableManager.String( 60724 ), _data.getSpanTime().Hours );
        }
        else
        {
            lbl.text = string.Format(TableManager.String(60725), Math.Max(0, _data.getSpanTime().Minutes));
        }

        UILabel cost = _infoObj.Find("Cost").GetComponent<UILabel>();
        // The raw _repaireCost is adjusted through CalcIndustryValue with the dungeon-cost
        // function type. Message recomputes it the same way, so the shown cost and the checked
        // cost use the same calculation.
        int costValue = Global.Instance.GetInventory().CalcIndustryValue(_data._repaireCost, DesignIndustry.FunctionType.Dungeon_Cost);
        // The label's own text serves as the format template, so its placeholder is used up on the
        // first call. updateInfo is called only from InitPopup.
        cost.text = string.Format( cost.text, costValue );
    }

    //-------------------------------------------------------------------------
    public void recvEnd()
    {
        // Closes this popup, shows a notice, and reopens the dungeon or fortress popup on its
        // State tab with the flag true, based on the type of the dungeon looked up again by index.
        PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);

        InstanceMsg.Instance.AddMsg(60727, InstanceMsg.Position.Top, 1f);

        Dungeon dungeon = Global.Instance.GetInventory().GetDungeon( _dungeon._idx );
        DesignDungeon designDungeon = dungeon.GetDesignDungeon();

        if (designDungeon._type == DesignDungeon.Type.Normal || designDungeon._type == DesignDungeon.Type.Special)
        {
            PopupDungeon popup = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open, true);
            popup.InitPopup(_dungeon._idx, true, PopupDungeon.Tab.State);
        }
        else if (designDungeon._type == DesignDungeon.Type.Fortress)
        {
            PopupDungeonFortress popup = PopupManager.Instance.Show<PopupDungeonFortress>(PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Open, true);
            popup.InitPopup(_dungeon._idx, true, PopupDungeonFortress.Tab.State);
        }
    }

    //-------------------------------------------------------------------------
    //메시지수신
    private bool isAds = false;
    public override void Message(UIButton btn)
    {
        // Every button, Close included, is ignored while an ad flow is pending.
        if (isAds)
            return;
        
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Repair"))
        {
            // When the event window is over, no repair is attempted: the popup closes and the
            // dungeon popup reopens with the flag false.
            if (!_data.isEventTime(true))
            {
                PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);

                InstanceMsg.Instance.AddMsg(60728, InstanceMsg.Position.Top, 1f);

                Dungeon dungeon = Global.Instance.GetInventory().GetDungeon( _dungeon._idx );
                DesignDungeon designDungeon = dungeon.GetDesignDungeon();

                if (designDungeon._type == DesignDungeon.Type.Normal || designDungeon._type == DesignDungeon.Type.Special)
                {
                    PopupDungeon popup = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open, true);
                    popup.InitPopup(_dungeon._idx, false, PopupDungeon.Tab.State);
                }
                else if (designDungeon._type == DesignDungeon.Type.Fortress)
                {
                    PopupDungeonFortress popup = PopupManager.Instance.Show<PopupDungeonFortress>(PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Open, true);
                    popup.InitPopup(_dungeon._idx, false, PopupDungeonFortress.Tab.State);
                }

                return;
            }

            int cost = Global.Instance.GetInventory().CalcIndustryValue(_data._repaireCost, DesignIndustry.FunctionType.Dungeon_Cost);

            // Gold equal to the cost passes. With a cost of 500, gold of 500 sends the request,
            // while gold of 499 shows the notice and stops.
            if (cost > Global.Instance._GameData._gold)
            {
                InstanceMsg.Instance.AddMsg(53503, InstanceMsg.Position.Top, 1f);
                return;
            }

            // send
            WWWCompleteDungeonEvent req = WebConnector.Instance.Add<WWWCompleteDungeonEvent>();
            // No gold is deducted here; the request carries the dungeon index, the collapse event
            // type and the pressed button.
            req._inputParam._dungeonIdx = _dungeon._idx;
            req._inputParam._type = DungeonEvent.eEventType.collapse;
            req._reqButton = btn;
            req.Req();
        }
        else if( btn.gameObject.name.Equals("Ads") )
        {
            // Raised before the ad opens so the guard drops presses made during it.
            isAds = true;
            // 광고 열기
            AdsIntegration.Instance.Show(AdsIntegration.eType.dungeon_event, OnAds);
        }
    }

    /// <summary>
    /// 광고없이 넘어가기
    /// </summary>
    public void OnAdsNotShow(GameObject popupObj, UIButton btn)
    {
        // Sends the same ad request as OnAds' fallthrough path and closes the calling message box,
        // leaving isAds set.
        WWWPlayAds req = WebConnector.Instance.Add<WWWPlayAds>();
        req._inputParam._type = 3;
        req._inputParam._dungeonIdx = _dungeon._idx;
        req.Req();

        MsgBox.Instance.Close(popupObj);
    }
    public void OnAds(int isShow)
    {
        // isShow 0 clears isAds and shows a message. isShow 2 defers to a message box wired to
        // OnAdsNotShow. Any other value sends the request directly.
        if (isShow == 0)
        {
            isAds = false;
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53603);
            return;
        }
        else if (isShow == 2)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53604, OnAdsNotShow);
            return;
        }

        WWWPlayAds req = WebConnector.Instance.Add<WWWPlayAds>();
        req._inputParam._type = 3;
        req._inputParam._dungeonIdx = _dungeon._idx;

        req.Req();
    }
    public void OnAdsResolve()
    {
        // The event is flagged complete and the world scene is checked before the dictionary entry
        // is removed. With no entry, only the cleanup below runs.
        if (Global.Instance.GetInventory()._dicDungeonEvent.ContainsKey(_dungeon._idx))
        {
            DungeonEvent eventData = Global.Instance._GameData._inventory._dicDungeonEvent[_dungeon._idx];
            eventData._isCompleted = true;

            WorldScene scene = SceneDirector.GetCurScene() as WorldScene;

            if (scene != null)
            {
                scene.CheckDungeonEvent();
            }

            Global.Instance._GameData._inventory._dicDungeonEvent.Remove(_dungeon._idx);
        }

        this.isAds = false;

        // All dungeon and event popups close regardless of which event this popup showed, and the
        // collapse effect popup then opens without animation.
        PopupManager.Instance.Close(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.DungeonManage, Define.PopupAnimation.Close);

        PopupManager.Instance.Close(PopupManager.PopupType.DungeonEvent_Attacked, Define.PopupAnimation.Close);

        PopupManager.Instance.Close(PopupManager.PopupType.DungeonEvent_Strike, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.DungeonEvent_Collapse, Define.PopupAnimation.Close);

        PopupFXDungeonEventCollapse popup = PopupManager.Instance.Show<PopupFXDungeonEventCollapse>(PopupManager.PopupType.FX_DungeonEvent_Collapse, Define.PopupAnimation.None, false);
        popup.InitPopup(_dungeon._idx);
    }

    public void OnAdsFail()
    {
        this.isAds = false;
    }
}
