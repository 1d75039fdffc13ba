/*
 * Builds a scrollable list of cards, one for each world whose found monster is still active and is
 * not a boss find. It also routes button presses to closing, bulk greeting, bulk quick catch, an
 * options popup, or a detail popup for one world. InitPopup must run first, because
 * UpdateMonsterList instantiates the card prefab it loads. Greeting and quick catch start from the
 * same world filter as the list, narrow it with a bitmask option and monster design data, and send
 * one batched web request. When nothing qualifies they dispose of that request instead of sending
 * it. Each card object is named with its world id so the selection handler can read the world
 * back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupMonsterReport : PopupBase
{
    /// <summary>
    /// Loaded once in InitPopup and null before that, so UpdateMonsterList depends on InitPopup
    /// having run.
    /// </summary>
    GameObject _prefabMonsterCard;
    /// <summary>
    /// Handed to the search report manager by SaveGreetingRewardItem, which saves it only when it
    /// holds at least one item.
    /// </summary>
    List<Item> _rewardItemList = new List<Item>();
    
    public PopupMonsterReport()
	{
	}

    public void InitPopup()
    {
        _prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        UpdateMonsterList();
    }

    /// <summary>
    /// Rebuilds the grid from scratch: removes the existing children, adds one card per qualifying
    /// world, then calls Reposition so the grid lays out the new cards.
    /// </summary>
    public void UpdateMonsterList()
    {
        UIGrid grid = transform.Find("ScrollView").Find("Grid").GetComponent<UIGrid>();

        Util.RemoveChild(grid.transform, false);
        List<World> worldList = Global.Instance.GetInventory().GetWorldList();
        foreach(World world in worldList)
        {
            // Skips worlds with no found monster (id 0) and worlds whose remaining time has
            // dropped below zero.
            if (world._findMonsterId == 0 || world._findMonsterRemain.TotalSeconds < 0)
                continue;
            // Worlds with a boss find are left out of this list.
            if (world._findBossMonsterIdx > 0)
                continue;

            GameObject go = NGUITools.AddChild(grid.gameObject, _prefabMonsterCard);
            // SelectMonsterCard parses this name with int.Parse, so it must stay the plain numeric
            // world id.
            go.name = "" + world._worldId;
            SceneDirector.BuildButtonMessage(go, this, "SelectMonsterCard");

            DesignMonster monster = TableManager.Instance.GetMonster(world._findMonsterId);
            MonsterCard card = go.GetComponent<MonsterCard>();
            // This Monster is built from the design entry only to drive the card's display and is
            // not kept anywhere in this class.
            Monster m = new Monster();
            m._designId = world._findMonsterId;
            m._isCondition = true;
            m._enchantLevel = monster._enchantLevel;
            card.setCard(m, BaseCard.CardType.Monster_Catch);
            card.setChildSkipBattle();
            MonsterEventData eventMonsterData = null;
            // Event styling is applied only when the world has event data and that event's group
            // is also found in the table.
            if (Global.Instance._GameData.GetEventMonsterData(world._worldId, out eventMonsterData))
            {
                DesignMonsterEventGroup designMonsterEventGroup = null;
                if (TableManager.Instance.GetMonsterEventGroup(eventMonsterData._eventId, ref designMonsterEventGroup))
                {
                    card.SetMonsterEvent(designMonsterEventGroup);
                }
            }
        }
        grid.Reposition();
    }

    /// <summary>
    /// Dispatches on the button object's name; any other name does nothing.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);

            // After closing, refreshes the monster report in the world scene's global menu; on any
            // other scene the cast gives null and the refresh is skipped.
            WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
            if (worldScene != null)
            {
                worldScene._globalMenu.UpdateMonsterReport();
            }
        }
        else if (btn.name.Equals("Skip"))
        {
            QuickCatchMonster(btn);
        }
        else if (btn.name.Equals("GreetingAll"))
        {
            GreetingAll(btn);
        }
        else if (btn.name.Equals("Option"))
        {
            PopupSearchReportOption popup = PopupManager.Instance.Show<PopupSearchReportOption>(PopupManager.PopupType.SearchReportOption, Define.PopupAnimation.Open);
            popup.InitPopup();
        }
    }

    /// <summary>
    /// Gathers greetable worlds into one greeting request. A GreetingFilter value of 0 means no
    /// grade is selected, so it shows a message and returns without building a request.
    /// </summary>
    void GreetingAll(UIButton btn)
    {
        int filterValue = Option.GetOption(Option.OptionType.GreetingFilter);
        if (filterValue == 0)
        {
            InstanceMsg.Instance.AddMsg(53672, InstanceMsg.Position.Top, 1f);
            return;
        }

        bool chkIntimacy = Option.GetOption(Option.OptionType.CheckGreetingIntimacy) == 1 ? true : false;

        DesignWorld designworld = null;
        List<World> possibleWorldList = new List<World>();
        List<World> worldList = Global.Instance.GetInventory().GetWorldList();
        foreach (World world in worldList)
        {
            if (world._findMonsterId == 0 || world._findMonsterRemain.TotalSeconds < 0)
                continue;

            if (world._findBossMonsterIdx > 0)
                continue;

            // With the intimacy option on, worlds already at or above the design's fourth intimacy
            // threshold are dropped; for example, a threshold of 100 and an intimacy of 100
            // excludes the world.
            if (chkIntimacy)
            {
                designworld = world.GetDesignWorld();
                if (designworld._needIntimacyPoint4 <= world._intimacy)
                    continue;
            }
            possibleWorldList.Add(world);
        }

        WWWGreetingAll req = WebConnector.Instance.Add<WWWGreetingAll>();
        foreach (World world in possibleWorldList)
        {
            DesignMonster monster = TableManager.Instance.GetMonster(world._findMonsterId);

            // Bosses, monsters under a fallen event and monsters with zero intimacy gain are
            // excluded whatever the filter says.
            if (monster._isBoss != 0)
                continue;

            if (TableManager.Instance.CheckMonsterFallenEvent(monster._index))
                continue;

            if (monster._intimacyPlus == 0)
                continue;


            // A filter of exactly 1 accepts every remaining monster. Any other value is read as a
            // bitmask where bit n selects grade n; for example, 12 (bits 2 and 3) picks only
            // grades 2 and 3.
            if (filterValue == 1)
            {
                GreetingDataInput input = new GreetingDataInput();
                input._worldIdx = world._idx;
                input._worldId = world._worldId;
                MonsterEventData eventMonsterData = null;
                if (Global.Instance._GameData.GetEventMonsterData(world._worldId, out eventMonsterData))
                {
                    input._monsterEventIdx = eventMonsterData._idx;
                    input._monsterEventId = eventMonsterData._eventId;
                }
                req._inputParam._list.Add(input);
                continue;
            }

            if ((filterValue & (1 << monster._grade)) > 0)
            {
                GreetingDataInput input = new GreetingDataInput();
                input._worldIdx = world._idx;
                input._worldId = world._worldId;
                MonsterEventData eventMonsterData = null;
                if (Global.Instance._GameData.GetEventMonsterData(world._worldId, out eventMonsterData))
                {
                    input._monsterEventIdx = eventMonsterData._idx;
                    input._monsterEventId = eventMonsterData._eventId;
                }
                req._inputParam._list.Add(input);
            }
        }

        // An empty batch is disposed of instead of being sent, and a message is shown.
        if (req._inputParam._list.Count == 0)
        {
            InstanceMsg.Instance.AddMsg(53678, InstanceMsg.Position.Top, 1f);
            req.Dispose();
            return;
        }

        req._reqButton = btn;
        req.Req();
    }

    /// <summary>
    /// Returns early with a message when item storage or monster storage is full, or when no catch
    /// filter is set.
    /// </summary>
    void QuickCatchMonster(UIButton btn)
    {
        if (Global.Instance._GameData.isItemFull(0))
        {
            InstanceMsg.Instance.AddMsg(53562,InstanceMsg.Position.Center,1f);
            return;
        }

        if (Global.Instance._GameData.isMonsterFull(0))
        {
            InstanceMsg.Instance.AddMsg(53522, InstanceMsg.Position.Center, 1f);
            return;
        }

        int filterValue = Option.GetOption(Option.OptionType.CatchMonsterFilter);
        if (filterValue == 0)
        {
            InstanceMsg.Instance.AddMsg(53746, InstanceMsg.Position.Top, 1f);
            return;
        }

        bool chkIntimacy = Option.GetOption(Option.OptionType.CheckCatchMonsterIntimacy) == 1 ? true : false;

        DesignWorld designworld = null;
        List<World> possibleWorldList = new List<World>();
        List<World> worldList = Global.Instance.GetInventory().GetWorldList();
        foreach (World world in worldList)
        {
            if (world._findMonsterId == 0 || world._findMonsterRemain.TotalSeconds < 0)
                continue;
            if (world._findBossMonsterIdx > 0)
                continue;

            // This is the reverse of the greeting check: with the option on, only worlds that have
            // reached the fourth intimacy threshold can be quick caught.
            if (chkIntimacy)
            {
                designworld = world.GetDesignWorld();
                if (designworld._needIntimacyPoint4 > world._intimacy)
                    continue;
            }
            possibleWorldList.Add(world);
        }


        WWWQuickCatchMonster req = WebConnector.Instance.Add<WWWQuickCatchMonster>();
        foreach (World world in possibleWorldList)
        {
            DesignMonster monster = TableManager.Instance.GetMonster(world._findMonsterId);

            // A filter of 1 takes every world, bosses included, limited only by honor rank. Other
            // values skip bosses and apply the grade bitmask.
            if (filterValue == 1)
            {
                DesignHonor h2 = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
                GameObject skipok = transform.Find("On").Find("SkipOK").gameObject;
                // A monster qualifies only if its skip-battle requirement is no higher than the
                // index of the honor entry for the player's current honor points; for example, a
                // requirement of 3 with honor index 2 skips it.
                if (monster._skipBattle > h2._index)
                    continue;

                QuickCatchMonsterData data = new QuickCatchMonsterData();
                data._worldIdx = world._idx;
                data._worldId = world._worldId;
                data._monsterId = world._findMonsterId;
                MonsterEventData eventMonsterData = null;
                if (Global.Instance._GameData.GetEventMonsterData(world._worldId, out eventMonsterData))
                {
                    data._monsterEventIdx = eventMonsterData._idx;
                    data._monsterEventId = eventMonsterData._eventId;
                }
                req._inputParam._catchMonsterDataList.Add(data);
                continue;
            }
            if (monster._isBoss != 0)
                continue;

            if ((filterValue & (1 << monster._grade)) > 0)
            {
                DesignHonor h2 = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
                if (monster._skipBattle > h2._index)
                    continue;

                QuickCatchMonsterData data = new QuickCatchMonsterData();
                data._worldIdx = world._idx;
                data._worldId = world._worldId;
                data._monsterId = world._findMonsterId;
                MonsterEventData eventMonsterData = null;
                if (Global.Instance._GameData.GetEventMonsterData(world._worldId, out eventMonsterData))
                {
                    data._monsterEventIdx = eventMonsterData._idx;
                    data._monsterEventId = eventMonsterData._eventId;
                }
                req._inputParam._catchMonsterDataList.Add(data);
            }
        }

        // As with greeting, an empty batch is disposed of with a message instead of being sent.
        if (req._inputParam._catchMonsterDataList.Count == 0)
        {
            InstanceMsg.Instance.AddMsg(53696, InstanceMsg.Position.Top, 1f);
            req.Dispose();
            return;
        }

        req._reqButton = btn;
        req.Req();
    }

    /// <summary>
    /// Opens the detail popup for the world whose id is the card's name, but refuses with a message
    /// while an expedition is running.
    /// </summary>
    void SelectMonsterCard(UIButton btn)
    {
        if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
        {
            InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top, 1f);
            return;
        }

        if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
        {
            return;
        }

        // Depends on the name format set in UpdateMonsterList. If the world has left the
        // inventory, or its find was cleared after the list was built, the method returns quietly.
        int id = int.Parse(btn.name);
        World world = Global.Instance.GetInventory().GetWorld(id);
        if (world == null)
            return;
        if (world._findMonsterId == 0)
            return;

        PopupFindMonster popup = PopupManager.Instance.Show<PopupFindMonster>(PopupManager.PopupType.FindMonster, Define.PopupAnimation.Open);
        popup.InitPopup(world);
    }

    public void SaveGreetingRewardItem()
    {
        if (_rewardItemList.Count > 0)
        {
            Global.Instance._searchReportDataManager.SaveGreetingRewardItem(_rewardItemList);
        }
    }
}
