/*
 * Shows a dungeon's pending attack event and lets the player fight it or skip it with an ad.
 * InitPopup reads the event stored in the inventory under the dungeon index, builds Monster
 * objects from up to five monster ids, then fills the time label and a grid of monster cards.
 * Message routes button presses by GameObject name. Fight starts a battle against those monsters,
 * or returns to the dungeon's own popup once the event window has closed. Ads starts an ad flow
 * whose isAds flag blocks every button until OnAds sees isShow 0, OnAdsResolve runs or OnAdsFail
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupDungeonEventAttacked : PopupBase {

    /// <summary>
    /// Set once by InitPopup and read by updateInfo and the Fight time check.
    /// </summary>
    private DungeonEventAttacked _data;
    private Dungeon _dungeon;
    private Transform _infoObj;

    /// <summary>
    /// Filled only by appending in InitPopup, so a second InitPopup call on the same instance would
    /// add the monsters again and duplicate the cards.
    /// </summary>
    private List<Monster> _monsterList = new List<Monster>();

	//-------------------------------------------------------------------------
	public PopupDungeonEventAttacked(){

	}

    //-------------------------------------------------------------------------
    public void InitPopup( Dungeon dungeon )
	{
        _dungeon = dungeon;
        // The dungeon index must be a key of the inventory event dictionary, or the indexer
        // throws. An event of another type makes the as-cast leave _data null.
        _data = Global.Instance._GameData._inventory._dicDungeonEvent[dungeon._idx] as DungeonEventAttacked;
        _infoObj = transform.Find( "Info" );
        
        // Slots 1 to 5 map to _monster1Id through _monster5Id, and ids below 1 mark empty slots
        // that are skipped. For example, ids 12, 0, 7, 0, 0 yield two monsters, in slot order.
        for( int i=1; i<=5; i++ )
        {
            int id = 0;
            if( i == 1 ) id = _data._monster1Id;
            else if( i == 2 ) id = _data._monster2Id;
            else if( i == 3 ) id = _data._monster3Id;
            else if( i == 4 ) id = _data._monster4Id;
            else if( i == 5 ) id = _data._monster5Id;

            if( id < 1 )
                continue;

            DesignMonster designMonster = TableManager.Instance.GetMonster(id);
            
            // The Monster stores the design table entry's own index rather than the raw slot id.
            Monster monster = new Monster();
            monster._designId = designMonster._index;
            _monsterList.Add(monster);
        }

        // Both read _infoObj and the filled _monsterList, so they run after the loop.
        updateInfo();
        updateMonster();
    }

    //-------------------------------------------------------------------------
    private void updateInfo()
    {
        UILabel lbl = _infoObj.Find("Time").GetComponent<UILabel>();

        // A positive hour component is shown with one table format. Otherwise minutes are shown,
        // and Math.Max clamps a span that has run past zero, such as -3 minutes, to 0.
        if (_data.getSpanTime().Hours > 0)
        {
            lbl.text = string.Format( TableManager.String( 60704 ), _data.getSpanTime().Hours );
        }
        else
        {
            lbl.text = string.Format(TableManager.String(60705), Math.Max(0, _data.getSpanTime().Minutes));
        }
    }

    //-------------------------------------------------------------------------
    private void updateMonster()
    {
        UIGrid grid = _infoObj.Find("Grid").GetComponent<UIGrid>();
        
        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

        int avgStat = 0;

        foreach (Monster monster in _monsterList)
        {
            avgStat += monster.getAvgStatA();

            // Each monster gets a fresh card instantiated under the grid. Reposition runs once
            // after the loop to lay all the cards out.
            GameObject monsterObj = NGUITools.AddChild(grid.gameObject, prefab);
            MonsterCard card = monsterObj.GetComponent<MonsterCard>();
            card.setCard( monster.getDesignData(), BaseCard.CardType.Monster_Battle_EnemyMonster, false );
        }

        grid.Reposition();
    }


    //-------------------------------------------------------------------------
    public void recvEnd()
    {
        // Closes itself first, then looks the dungeon up again in the inventory by index. It
        // reopens the popup matching the dungeon type on its State tab with the flag true. Types
        // other than Normal, Special and Fortress reopen nothing.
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
        // While an ad flow is pending, every button is ignored, Close included.
        if (isAds)
            return;
        
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Fight"))
        {
            // When the event window has ended, no battle starts: the popup closes, a notice shows,
            // and the dungeon popup reopens as in recvEnd but with the flag false.
            if (!_data.isEventTime(true))
            {
                PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);

                InstanceMsg.Instance.AddMsg(60708, InstanceMsg.Position.Top, 1f);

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

            // Only positive design ids reach the battle, in the same order as the cards.
            List<int> designIdList = new List<int>();

            foreach (Monster monster in _monsterList)
            {
                if (monster._designId > 0)
                    designIdList.Add(monster._designId);
            }

            PopupBattle popup_battle = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle, Define.PopupAnimation.Open, true);
            // This popup is not closed here; the battle popup opens on top with the enemy design
            // ids, the dungeon-attacked battle type and the dungeon index.
            popup_battle.InitPopup(0, designIdList, Battle.BattleType.Battle_DungeonEventAttacked, _dungeon._idx);
        }
        else if( btn.gameObject.name.Equals("Ads") )
        {
            // The flag is raised before the ad is shown, so presses arriving during the ad hit the
            // guard above.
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
        // Sends the same request as the last path of OnAds, then closes the message box that
        // called it. isAds stays set.
        WWWPlayAds req = WebConnector.Instance.Add<WWWPlayAds>();
        req._inputParam._type = 3;
        req._inputParam._dungeonIdx = _dungeon._idx;
        req.Req();

        MsgBox.Instance.Close(popupObj);
    }

    public void OnAds(int isShow)
    {
        // isShow 0 clears isAds and ends the flow with a message box. isShow 2 shows a message box
        // whose button calls OnAdsNotShow and leaves isAds set. Any other value sends the ad
        // request at once.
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
        // The completion flag is set and the scene check runs while the entry is still in the
        // dictionary; only afterwards is it removed. If the entry is already gone, only the flag
        // reset and the popup cleanup below run.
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

        // Closes every dungeon and event popup type, whichever event this was, then shows the
        // attack effect popup without animation.
        PopupManager.Instance.Close(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.DungeonManage, Define.PopupAnimation.Close);

        PopupManager.Instance.Close(PopupManager.PopupType.DungeonEvent_Attacked, Define.PopupAnimation.Close);

        PopupManager.Instance.Close(PopupManager.PopupType.DungeonEvent_Strike, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.DungeonEvent_Collapse, Define.PopupAnimation.Close);

        PopupFXDungeonEventAttacked popup = PopupManager.Instance.Show<PopupFXDungeonEventAttacked>(PopupManager.PopupType.FX_DungeonEvent_Attacked, Define.PopupAnimation.None, false);
        popup.InitPopup(_dungeon._idx);
    }

    public void OnAdsFail()
    {
        this.isAds = false;
    }
}
