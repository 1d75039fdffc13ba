/*
 * Shows a dungeon's pending strike event and lets the player negotiate it away or skip it with an
 * ad. InitPopup collects up to three monster ids from the stored event and hands them to the
 * CheckConsumeDungeonEventStrike component under Info. It then fills the time label and a card
 * grid. Negotiation checks the event window first, then asks that component whether its consume
 * condition holds before sending a completion request. Ads starts an ad flow that blocks all
 * buttons through isAds. recvEnd reopens the dungeon's own popup, and OnAdsResolve completes and
 * removes the event, closes dungeon popups and shows the strike effect popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupDungeonEventStrike : PopupBase {

    /// <summary>
    /// Found under Info/ConsumeCondition in InitPopup. It receives the monster ids and this popup,
    /// and its check() result gates Negotiation.
    /// </summary>
    private CheckConsumeDungeonEventStrike _checkConsumeScript;

    private DungeonEventStrike _data;
    private Dungeon _dungeon;
    private Transform _infoObj;

    /// <summary>
    /// Positive monster ids in slot order. The list is only appended to, so a second InitPopup
    /// would duplicate them.
    /// </summary>
    private List<int> _monsterIdList = new List<int>();

	//-------------------------------------------------------------------------
	public PopupDungeonEventStrike(){

	}

    //-------------------------------------------------------------------------
    public void InitPopup( Dungeon dungeon )
	{
        _dungeon = dungeon;
        // Requires an event under dungeon._idx; a missing key throws, and an event of another type
        // leaves _data null.
        _data = Global.Instance._GameData._inventory._dicDungeonEvent[dungeon._idx] as DungeonEventStrike;
        _infoObj = transform.Find( "Info" );
        
        // Ids of 0 or less mark empty slots; ids 4, 0, 9 give the list [4, 9].
        if( _data._monster1Id > 0 )
            _monsterIdList.Add(_data._monster1Id);

        if( _data._monster2Id > 0 )
            _monsterIdList.Add(_data._monster2Id);

        if( _data._monster3Id > 0 )
            _monsterIdList.Add(_data._monster3Id);

        _checkConsumeScript = _infoObj.Find("ConsumeCondition").GetComponent<CheckConsumeDungeonEventStrike>();
        // init runs after the list is filled, so the component is given all collected ids.
        _checkConsumeScript.init(_monsterIdList, this);

        updateInfo();
    }

    //-------------------------------------------------------------------------
    private void updateInfo()
    {
        UILabel lbl = _infoObj.Find("Time").GetComponent<UILabel>();

        // A positive hour component shows hours. Otherwise minutes show, clamped at 0 once the
        // span has gone negative.
        if (_data.getSpanTime().Hours > 0)
        {
            lbl.text = string.Format( TableManager.String( 60745 ), _data.getSpanTime().Hours );
        }
        else
        {
            lbl.text = string.Format(TableManager.String(60746), Math.Max(0, _data.getSpanTime().Minutes));
        }

        // updateMonster is reached only through updateInfo, after the time label is set.
        updateMonster();
    }

    //-------------------------------------------------------------------------
    private void updateMonster()
    {
        UIGrid grid = _infoObj.Find("Grid").GetComponent<UIGrid>();
        
        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

        foreach (int monsterId in _monsterIdList)
        {
            // An id with no design entry gets no card, yet it stays in _monsterIdList, which the
            // consume component was given.
            DesignMonster monster = TableManager.Instance.GetMonster(monsterId);
            if (monster == null)
                continue;

            GameObject monsterObj = NGUITools.AddChild(grid.gameObject, prefab);
            MonsterCard card = monsterObj.GetComponent<MonsterCard>();
            // Cards use the normal monster card type, unlike the enemy battle type in the attacked
            // popup.
            card.setCard( monster, BaseCard.CardType.Monster_Normal, false );
        }

        grid.Reposition();
    }


    //-------------------------------------------------------------------------
    public void recvEnd()
    {
        // Closes itself, shows a notice, then reopens the popup that matches the type of the
        // dungeon looked up again by index, on its State tab with the flag true.
        PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);

        InstanceMsg.Instance.AddMsg(60707, InstanceMsg.Position.Top, 1f);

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
        // No button responds while an ad flow is pending.
        if (isAds)
            return;
        
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Negotiation"))
        {
            // When the event window is over, the popup closes and the dungeon popup reopens with
            // the flag false; nothing is sent.
            if (!_data.isEventTime(true))
            {
                PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);

                InstanceMsg.Instance.AddMsg(60749, InstanceMsg.Position.Top, 1f);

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

            CheckConsume.eResult result = _checkConsumeScript.check();

            // Any result other than result_Completed shows the notice and stops before a request
            // is built.
            if (result != CheckConsume.eResult.result_Completed)
            {
                InstanceMsg.Instance.AddMsg(53503, InstanceMsg.Position.Top, 1f);
                return;
            }

            // send
            WWWCompleteDungeonEvent req = WebConnector.Instance.Add<WWWCompleteDungeonEvent>();
            // The request carries the dungeon index, the strike event type and the pressed button.
            req._inputParam._dungeonIdx = _dungeon._idx;
            req._inputParam._type = DungeonEvent.eEventType.strike;
            req._reqButton = btn;
            req.Req();
        }
        else if (btn.gameObject.name.Equals("Ads"))
        {
            // Set before showing the ad, so the guard at the top drops presses during it.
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
        // Sends the same ad request as OnAds' last path, then closes the message box that called
        // it. isAds is left set.
        WWWPlayAds req = WebConnector.Instance.Add<WWWPlayAds>();
        req._inputParam._type = 3;
        req._inputParam._dungeonIdx = _dungeon._idx;
        req.Req();

        MsgBox.Instance.Close(popupObj);
    }
    public void OnAds(int isShow)
    {
        // isShow 0 clears isAds and shows a message box. isShow 2 shows a message box wired to
        // OnAdsNotShow. Other values send the ad request immediately.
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
        // Marks the event complete and runs the world scene check while the entry still exists,
        // then removes it. Without an entry, only the cleanup below happens.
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

        // Every dungeon and event popup type is closed, then the strike effect popup opens without
        // animation.
        PopupManager.Instance.Close(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.DungeonManage, Define.PopupAnimation.Close);

        PopupManager.Instance.Close(PopupManager.PopupType.DungeonEvent_Attacked, Define.PopupAnimation.Close);

        PopupManager.Instance.Close(PopupManager.PopupType.DungeonEvent_Strike, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.DungeonEvent_Collapse, Define.PopupAnimation.Close);

        PopupFXDungeonEventStrike popup = PopupManager.Instance.Show<PopupFXDungeonEventStrike>(PopupManager.PopupType.FX_DungeonEvent_Strike, Define.PopupAnimation.None, false);
        popup.InitPopup(_dungeon._idx);
    }

    public void OnAdsFail()
    {
        this.isAds = false;
    }
}
