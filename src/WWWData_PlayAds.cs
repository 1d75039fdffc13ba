/*
 * Reports a watched ad to the server and applies the reward its reply carries, chosen by ad type.
 * Req only adds the user id. Ack parses the reply, using the dungeon-negotiation subclass when the
 * request type is 9, and first clears a matching monster event. Two limit results and any other
 * failure notify every open ad-capable popup and return early. Success sends mission and union
 * progress, runs the branch for the type, updates shop buy counts, redraws shop lists and requests
 * the storage count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class PlayAdsParamInput : WWWParamInput
{
    /// <summary>
    /// Ack uses this request value to pick the reply class (9 or not), while the reward branch is
    /// chosen by the reply's _type.
    /// </summary>
    public int _type;
    /// <summary>
    /// Also read in Ack to find the shop table row whose buy counts are stored.
    /// </summary>
    public int _shopId;
    public long _dungeonIdx;
}

public class PlayAdsParamOutput : WWWParamOutput
{
    public int _type;

    public int _shopId;

    public int _eventCash;
    public short _actionPoint;
    public long _gold;

    /// <summary>
    /// Filled in by Ack from _updateTimeDouble for type 5; JsonUtility does not fill DateTime
    /// fields.
    /// </summary>
    public DateTime _updateTime;
    public double _updateTimeDouble;

    public int _intimacy;
    public int _intimacyWorld;

    public long _dungeonIdx;
    /// <summary>
    /// Ack removes the monster event whose _idx equals this value from the global list, whatever
    /// the result.
    /// </summary>
    public long _monsterEventIdx;
    public int _monsterEventId;

    public List<GetPubPramOutPutData> _charList = new List<GetPubPramOutPutData>();

    public List<BattleOpenRegionMonsterPramOutPutData> _listMonData = new List<BattleOpenRegionMonsterPramOutPutData>();
    public List<Item> _itemList = new List<Item>();

    public List<ExpeditionReward> _rewardList = new List<ExpeditionReward>();

    public GetShopBuyCountData _dataShopBuyCount = new GetShopBuyCountData();
    public GetShopBuyCountForStepData _dataShopBuyCountForStep = new GetShopBuyCountForStepData();
}

/// <summary>
/// Reply shape for type 9 ads; it adds the world data that a dungeon negotiation changes.
/// </summary>
public class PlayAdsDungeonNegoParamOutput : PlayAdsParamOutput
{
    public long _worldIdx;
    public int _worldId;
    public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();

    // 시간데이터 세팅
    public void ToDateTime()
    {
        // Converts the three raw time values of the world data through Util.gettimeof64bit; Ack
        // calls this before storing _data.
        _data._findDungeonLimit = Util.gettimeof64bit(_data._findDungeonLimitDouble);
        _data._findMonsterLimit = Util.gettimeof64bit(_data._findMonsterLimitDouble);
        _data._findEssenceUpdate = Util.gettimeof64bit(_data._findEssenceUpdateDouble);
    }
}



public class WWWPlayAds : WWWData
{
    private string _baseURL = "content/ads/playAds/";

    public PlayAdsParamInput _inputParam = new PlayAdsParamInput();
    /// <summary>
    /// Ack replaces this with a freshly parsed object, so any reference taken before Ack still
    /// points to the old one.
    /// </summary>
    public PlayAdsParamOutput _outputParam = new PlayAdsParamOutput();

    public WWWPlayAds() : base()
    {

    }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        // The subclass is parsed here so that the type 9 branch below can cast _outputParam; a
        // base-class object would make that cast yield null.
        if (_inputParam._type == 9)
        {
            _outputParam = JsonUtility.FromJson<PlayAdsDungeonNegoParamOutput>(response);
        }
        else
        {
            _outputParam = JsonUtility.FromJson<PlayAdsParamOutput>(response);
        }

        // 제한시간 이벤트가 사라진 경우
        foreach (KeyValuePair<int, MonsterEventData> item in Global.Instance._GameData._monsterEventList)
        {
            // The break right after Remove matters, because continuing a foreach over a dictionary
            // just modified would throw. Only the first match is removed, keyed by its world id.
            // This runs before the result check, so it also happens on failures.
            if (item.Value._idx == _outputParam._monsterEventIdx)
            {
                Global.Instance._GameData._monsterEventList.Remove(item.Value._worldId);
                break;
            }
        }

        // On a buy-limit reply the user sees message 53583, and each open popup that can play ads
        // gets OnAdsFail. The shop confirm popup then has its ad flag cleared and is closed.
        if (_outputParam._result == STATE.STATE_SHOP_BUYLIMIT)
        {
            InstanceMsg.Instance.AddMsg(53583, InstanceMsg.Position.Top);
            
            PopupPub popupPub = PopupManager.Instance.GetPopupScript<PopupPub>(PopupManager.PopupType.Pub);
            if (null != popupPub)
            {
                popupPub.OnAdsFail();
            }
            PopupGeneralStore popupGeneralStore = PopupManager.Instance.GetPopupScript<PopupGeneralStore>(PopupManager.PopupType.GeneralStore);
            if (null != popupGeneralStore)
            {
                popupGeneralStore.OnAdsFail();
            }
            PopupBattleResult popupBattleResult = PopupManager.Instance.GetPopupScript<PopupBattleResult>(PopupManager.PopupType.BattleResult);
            if (null != popupBattleResult)
            {
                popupBattleResult.OnAdsFail();
            }
            PopupMonsterGetAds popupMonsterAds = PopupManager.Instance.GetPopupScript<PopupMonsterGetAds>(PopupManager.PopupType.MonsterGet_Ads);
            if (null != popupMonsterAds)
            {
                popupMonsterAds.OnAdsFail();
            }
            PopupDungeonEventAttacked popupDungeonAttacked = PopupManager.Instance.GetPopupScript<PopupDungeonEventAttacked>(PopupManager.PopupType.DungeonEvent_Attacked);
            if (null != popupDungeonAttacked)
            {
                popupDungeonAttacked.OnAdsFail();
            }
            PopupDungeonEventCollapse popupDungeonCollapse = PopupManager.Instance.GetPopupScript<PopupDungeonEventCollapse>(PopupManager.PopupType.DungeonEvent_Collapse);
            if (null != popupDungeonCollapse)
            {
                popupDungeonCollapse.OnAdsFail();
            }
            PopupDungeonEventStrike popupDungeonStrike = PopupManager.Instance.GetPopupScript<PopupDungeonEventStrike>(PopupManager.PopupType.DungeonEvent_Strike);
            if (null != popupDungeonStrike)
            {
                popupDungeonStrike.OnAdsFail();
            }

            PopupExpeditionBattleResult popupExpedition = PopupManager.Instance.GetPopupScript<PopupExpeditionBattleResult>(PopupManager.PopupType.ExpeditionBattleResult);
            if (null != popupExpedition)
            {
                popupExpedition.OnAdsFail();
            }

            PopupShopConfirm popup = PopupManager.Instance.GetPopupScript<PopupShopConfirm>(PopupManager.PopupType.ShopConfirm);
            if (null != popup)
            {
                popup.setIsAds(false);
            }
            PopupManager.Instance.Close(PopupManager.PopupType.ShopConfirm);
            // From here the returned object reports STATE_SUCCESS, although no reward, progress or
            // shop count step below has run.
            _outputParam._result = STATE.STATE_SUCCESS;

            return _outputParam;
        }
        else if (_outputParam._result == STATE.STATE_ADS_SHOP_COUNTPERDAY)
        {
            // Handled the same way as the buy-limit case, including the rewrite of the result to
            // success.
            InstanceMsg.Instance.AddMsg(53583, InstanceMsg.Position.Top);
            
            PopupPub popupPub = PopupManager.Instance.GetPopupScript<PopupPub>(PopupManager.PopupType.Pub);
            if (null != popupPub)
            {
                popupPub.OnAdsFail();
            }
            PopupGeneralStore popupGeneralStore = PopupManager.Instance.GetPopupScript<PopupGeneralStore>(PopupManager.PopupType.GeneralStore);
            if (null != popupGeneralStore)
            {
                popupGeneralStore.OnAdsFail();
            }
            PopupBattleResult popupBattleResult = PopupManager.Instance.GetPopupScript<PopupBattleResult>(PopupManager.PopupType.BattleResult);
            if (null != popupBattleResult)
            {
                popupBattleResult.OnAdsFail();
            }
            PopupMonsterGetAds popupMonsterAds = PopupManager.Instance.GetPopupScript<PopupMonsterGetAds>(PopupManager.PopupType.MonsterGet_Ads);
            if (null != popupMonsterAds)
            {
                popupMonsterAds.OnAdsFail();
            }
            PopupDungeonEventAttacked popupDungeonAttacked = PopupManager.Instance.GetPopupScript<PopupDungeonEventAttacked>(PopupManager.PopupType.DungeonEvent_Attacked);
            if (null != popupDungeonAttacked)
            {
                popupDungeonAttacked.OnAdsFail();
            }
            PopupDungeonEventCollapse popupDungeonCollapse = PopupManager.Instance.GetPopupScript<PopupDungeonEventCollapse>(PopupManager.PopupType.DungeonEvent_Collapse);
            if (null != popupDungeonCollapse)
            {
                popupDungeonCollapse.OnAdsFail();
            }
            PopupDungeonEventStrike popupDungeonStrike = PopupManager.Instance.GetPopupScript<PopupDungeonEventStrike>(PopupManager.PopupType.DungeonEvent_Strike);
            if (null != popupDungeonStrike)
            {
                popupDungeonStrike.OnAdsFail();
            }
            PopupExpeditionBattleResult popupExpedition = PopupManager.Instance.GetPopupScript<PopupExpeditionBattleResult>(PopupManager.PopupType.ExpeditionBattleResult);
            if (null != popupExpedition)
            {
                popupExpedition.OnAdsFail();
            }
            PopupShopConfirm popup = PopupManager.Instance.GetPopupScript<PopupShopConfirm>(PopupManager.PopupType.ShopConfirm);
            if (null != popup)
            {
                popup.setIsAds(false);
            }
            PopupManager.Instance.Close(PopupManager.PopupType.ShopConfirm);
            _outputParam._result = STATE.STATE_SUCCESS;

            return _outputParam;
        }
        else if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            // Any other failure notifies the same popups. Unlike the two limit cases, it keeps the
            // failed result and leaves the shop confirm popup alone.
            Log.Error("response content error");

            PopupPub popupPub = PopupManager.Instance.GetPopupScript<PopupPub>(PopupManager.PopupType.Pub);
            if (null != popupPub)
            {
                popupPub.OnAdsFail();
            }
            PopupGeneralStore popupGeneralStore = PopupManager.Instance.GetPopupScript<PopupGeneralStore>(PopupManager.PopupType.GeneralStore);
            if (null != popupGeneralStore)
            {
                popupGeneralStore.OnAdsFail();
            }
            PopupBattleResult popupBattleResult = PopupManager.Instance.GetPopupScript<PopupBattleResult>(PopupManager.PopupType.BattleResult);
            if (null != popupBattleResult)
            {
                popupBattleResult.OnAdsFail();
            }
            PopupMonsterGetAds popupMonsterAds = PopupManager.Instance.GetPopupScript<PopupMonsterGetAds>(PopupManager.PopupType.MonsterGet_Ads);
            if (null != popupMonsterAds)
            {
                popupMonsterAds.OnAdsFail();
            }
            PopupDungeonEventAttacked popupDungeonAttacked = PopupManager.Instance.GetPopupScript<PopupDungeonEventAttacked>(PopupManager.PopupType.DungeonEvent_Attacked);
            if (null != popupDungeonAttacked)
            {
                popupDungeonAttacked.OnAdsFail();
            }
            PopupDungeonEventCollapse popupDungeonCollapse = PopupManager.Instance.GetPopupScript<PopupDungeonEventCollapse>(PopupManager.PopupType.DungeonEvent_Collapse);
            if (null != popupDungeonCollapse)
            {
                popupDungeonCollapse.OnAdsFail();
            }
            PopupDungeonEventStrike popupDungeonStrike = PopupManager.Instance.GetPopupScript<PopupDungeonEventStrike>(PopupManager.PopupType.DungeonEvent_Strike);
            if (null != popupDungeonStrike)
            {
                popupDungeonStrike.OnAdsFail();
            }
            PopupExpeditionBattleResult popupExpedition = PopupManager.Instance.GetPopupScript<PopupExpeditionBattleResult>(PopupManager.PopupType.ExpeditionBattleResult);
            if (null != popupExpedition)
            {
                popupExpedition.OnAdsFail();
            }
            return _outputParam;
        }

        // Reached only on success; each reply counts as one ad, whatever its type.
        WWWMissionProgress.SendProgress(DesignMission.Condition.Show_Ads, 1);
        UnionManager.Instance.SendProgress(DesignUnion.Condition.Show_Ads);

        // Types 0, 1 and 2 each replace one currency with the server's total rather than adding to
        // it. For type 1, an _actionPoint of 40 sets the stored action point to 40 whatever it was
        // before.
        if (_outputParam._type == 0 || _outputParam._type == 1 || _outputParam._type == 2)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 62005);
            if (_outputParam._type == 0)
                Global.Instance._GameData._eventCash = _outputParam._eventCash;
            else if (_outputParam._type == 1)
                Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
            else if (_outputParam._type == 2)
                Global.Instance._GameData._gold = _outputParam._gold;

            // Refreshes the money display after the stored currency has changed.
            SceneDirector.Instance.UpdateMoneyInfo();

            PopupShopConfirm popup = PopupManager.Instance.GetPopupScript<PopupShopConfirm>(PopupManager.PopupType.ShopConfirm);
            if (null != popup)
            {
                popup.setIsAds(false);
            }
            PopupManager.Instance.Close(PopupManager.PopupType.ShopConfirm);
        }
        else if (_outputParam._type == 5)
        {
            // A pub time below 1 ms becomes a default DateTime; otherwise the milliseconds are
            // added to 1970-01-01, so 3600000 gives 1970-01-01 01:00. Both the DateTime and the
            // raw double are passed on.
            _outputParam._updateTime = 1 > _outputParam._updateTimeDouble ? new DateTime() : (new DateTime(1970, 1, 1)).AddMilliseconds(_outputParam._updateTimeDouble);
            Global.Instance._GameData._inventory.setPubUpdateTime(_outputParam._updateTime, _outputParam._updateTimeDouble);
            Global.Instance._GameData._inventory.setPubListData(_outputParam._charList);

            PopupPub popupPub = PopupManager.Instance.GetPopupScript<PopupPub>(PopupManager.PopupType.Pub);
            if (null != popupPub)
            {
                popupPub.OnAdsRefresh();
            }

            TownScene townScene = (SceneDirector.GetCurScene() as TownScene);
            if (townScene != null) townScene.UpdatePubNew();
        }
        else if (_outputParam._type == 4)
        {
            // Type 4 marks the general store for refresh and clears all ten of its numbered flags
            // before the store popup redraws.
            Global.Instance._GameData._isGeneralStoreRefresh = true;
            Global.Instance.GetInventory()._generalStore._isGeneralStore1 = false;
            Global.Instance.GetInventory()._generalStore._isGeneralStore2 = false;
            Global.Instance.GetInventory()._generalStore._isGeneralStore3 = false;
            Global.Instance.GetInventory()._generalStore._isGeneralStore4 = false;
            Global.Instance.GetInventory()._generalStore._isGeneralStore5 = false;
            Global.Instance.GetInventory()._generalStore._isGeneralStore6 = false;
            Global.Instance.GetInventory()._generalStore._isGeneralStore7 = false;
            Global.Instance.GetInventory()._generalStore._isGeneralStore8 = false;
            Global.Instance.GetInventory()._generalStore._isGeneralStore9 = false;
            Global.Instance.GetInventory()._generalStore._isGeneralStore10 = false;

            PopupGeneralStore popupGeneralStore = PopupManager.Instance.GetPopupScript<PopupGeneralStore>(PopupManager.PopupType.GeneralStore);
            if (null != popupGeneralStore)
            {
                popupGeneralStore.OnAdsRefresh();
            }
        }
        else if (_outputParam._type == 7)
        {
            PopupBattleResult popupBattleResult = PopupManager.Instance.GetPopupScript<PopupBattleResult>(PopupManager.PopupType.BattleResult);
            if (null != popupBattleResult)
            {
                popupBattleResult.OnAdsIntimacy();
            }

            World world = Global.Instance.GetInventory().GetWorld(_outputParam._intimacyWorld);
            // A world id that is not in the inventory skips the intimacy update, but the battle
            // result popup has already been told.
            if (null != world)
            {
                // Intimacy only rises: with 30 stored, a reply of 25 leaves the world as it is,
                // while 35 raises it and stores the world again.
                if (world._intimacy < _outputParam._intimacy)
                {
                    world._intimacy = _outputParam._intimacy;
                    Global.Instance.GetInventory().SetWorld(world);
                }
            }
        }
        else if (_outputParam._type == 6)
        {
            foreach (BattleOpenRegionMonsterPramOutPutData monsterData in _outputParam._listMonData)
            {
                // Each monster's first-met time is converted the same way as the pub time, before
                // the list goes into the inventory.
                monsterData._firstmetTime = 1 > monsterData._firstmetTimeDouble ? new DateTime() : (new DateTime(1970, 1, 1)).AddMilliseconds(monsterData._firstmetTimeDouble);
            }

            Global.Instance._GameData._inventory.addMonsterListData(_outputParam._listMonData);
            // Both caught-monster lists are emptied and then refilled with only this reply's
            // monsters, so they describe the latest catch, with idx and id at matching positions.
            Global.Instance._GameData._getMonsterIdxs.Clear();
            Global.Instance._GameData._getMonsterIDList.Clear();

            DesignMonster designMonster = null;
            foreach (BattleOpenRegionMonsterPramOutPutData item in _outputParam._listMonData)
            {
                Global.Instance._GameData._getMonsterIdxs.Add(item._idx);
                Global.Instance._GameData._getMonsterIDList.Add(item._monsterId);

                designMonster = TableManager.Instance.GetMonster(item._monsterId);
                // Each monster counts once toward the grade mission with its table grade, and it
                // updates the collection with its enchant level.
                WWWMissionProgress.SendProgress(DesignMission.Condition.Monster_Catch_Grade, 1, false, designMonster._grade);
                CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eMonster, item._monsterId, 0, 0, item._enchantLevel);
            }

            // The catch type and the general catch progress are set once per reply, and only when
            // at least one monster came back.
            if (0 < Global.Instance._GameData._getMonsterIDList.Count)
            {
                Global.Instance._GameData._getMonsterType = PopupMonsterGet.eType.CatchMonster;
                WWWMissionProgress.SendProgress(DesignMission.Condition.Monster_Catch, 1);
                UnionManager.Instance.SendProgress(DesignUnion.Condition.Monster_Catch);
            }
               
            PopupMonsterGetAds popupMonsterAds = PopupManager.Instance.GetPopupScript<PopupMonsterGetAds>(PopupManager.PopupType.MonsterGet_Ads);
            if (null != popupMonsterAds)
            {
                popupMonsterAds.OnAdsGet();
            }
        }
        else if (_outputParam._type == 3)
        {
            PopupDungeonEventAttacked popupDungeonAttacked = PopupManager.Instance.GetPopupScript<PopupDungeonEventAttacked>(PopupManager.PopupType.DungeonEvent_Attacked);
            if (null != popupDungeonAttacked)
            {
                popupDungeonAttacked.OnAdsResolve();
            }
            PopupDungeonEventCollapse popupDungeonCollapse = PopupManager.Instance.GetPopupScript<PopupDungeonEventCollapse>(PopupManager.PopupType.DungeonEvent_Collapse);
            if (null != popupDungeonCollapse)
            {
                popupDungeonCollapse.OnAdsResolve();
            }
            PopupDungeonEventStrike popupDungeonStrike = PopupManager.Instance.GetPopupScript<PopupDungeonEventStrike>(PopupManager.PopupType.DungeonEvent_Strike);
            if (null != popupDungeonStrike)
            {
                popupDungeonStrike.OnAdsResolve();
            }

            // Town state is refreshed only when the current scene is a world scene.
            WorldScene worldScene = (SceneDirector.GetCurScene() as WorldScene);
            if (worldScene != null)
            {
                WorldManager worldManager = worldScene.GetWorldManager();
                worldManager.UpdateTownState();
            }
        }
        else if (_outputParam._type == 8)
        {
            Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
            // The stored reward list becomes the reply's list itself, and the expedition ad flag
            // is cleared before the popup shows the reward.
            Global.Instance.GetInventory()._expeditionRewardList = _outputParam._rewardList;
            Global.Instance.GetInventory()._expeditionIsAds = false;

            PopupExpeditionBattleResult popupExpedition = PopupManager.Instance.GetPopupScript<PopupExpeditionBattleResult>(PopupManager.PopupType.ExpeditionBattleResult);
            if (null != popupExpedition)
            {
                popupExpedition.OnAdsReward();
            }
        }
        else if (_outputParam._type == 9)
        {
            // This branch is picked by the reply's _type, but the parse was picked by the
            // request's _type, so the two must both be 9 for outputParam to be non-null.
            PlayAdsDungeonNegoParamOutput outputParam = _outputParam as PlayAdsDungeonNegoParamOutput;
            outputParam.ToDateTime();

            // The world is read before SetWorld, so the dungeon used for analytics and the reward
            // popup is the one held before this reply.
            World world = Global.Instance.GetInventory().GetWorld(outputParam._worldId);
            DesignDungeon dungeon = TableManager.Instance.GetDungeon(world._findDungeonId);
            AnalyticsIntegration.Instance.LogRetention("battle_occupydungeon_negotiation", TableManager.String(dungeon._name));

            Global.Instance._GameData._inventory.SetWorld(outputParam._data);

            Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

            // Unlike the cancel-occupy reply, this path removes the world's ad entry without
            // checking any flag.
            Global.Instance._GameData._dungeonAdsList.Remove(outputParam._worldId);

            PopupSearchReport searchReport = PopupManager.Instance.GetPopupScript<PopupSearchReport>(PopupManager.PopupType.SearchReport);
            if (null != searchReport)
                searchReport.UpdateReportState();

            PopupDungeonDestroy popupDestroy = PopupManager.Instance.GetPopupScript<PopupDungeonDestroy>(PopupManager.PopupType.DungeonDestroy);
            if (null != popupDestroy)
                popupDestroy.OnAdsNegotiate();

            PopupManager.Instance.Close(PopupManager.PopupType.DungeonOccupy);
            PopupManager.Instance.Close(PopupManager.PopupType.DungeonFortressOccupy);
            PopupManager.Instance.Close(PopupManager.PopupType.DungeonDestroy);

            // This call adds a third true that the non-ad negotiation path does not pass.
            PopupDungeonDestroyReward popup = PopupManager.Instance.Show<PopupDungeonDestroyReward>(PopupManager.PopupType.DungeonDestroyReward, Define.PopupAnimation.None, true);
            popup.InitPopup(true, dungeon._index, true);

            WWWMissionProgress.SendProgress(DesignMission.Condition.Dungeon_Nagotiate, 1);
        }

        // Buy counts use the request's shop id, and an id with no table row skips both updates.
        // Only Count and TimeCount shops store the plain buy count, while the step count is stored
        // for any shop found.
        DesignShop designShop = TableManager.Instance.getShop(_inputParam._shopId);
        if (designShop != null)
        {
            if (designShop._limitedType == DesignShop.LimitedType.Count || designShop._limitedType == DesignShop.LimitedType.TimeCount)
                Global.Instance.GetInventory().SetShopBuyCount(_outputParam._dataShopBuyCount);

            Global.Instance.GetInventory().SetShopBuyCountForStep(_outputParam._dataShopBuyCountForStep);
        }

        // Each open shop list redraws so that it shows the buy counts just stored.
        PopupShop popupShop = PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop);
        if (null != popupShop)
        {
            popupShop.UpdateList();
        }

        PopupShopSpecial popupShopSpecial = PopupManager.Instance.GetPopupScript<PopupShopSpecial>(PopupManager.PopupType.ShopSpecial);
        if (null != popupShopSpecial)
        {
            popupShopSpecial.UpdateList();
        }

        PopupQuickShopList popupQuickShopList = PopupManager.Instance.GetPopupScript<PopupQuickShopList>(PopupManager.PopupType.QuickShopList);
        if (null != popupQuickShopList)
        {
            popupQuickShopList.UpdateList();
        }

        // Every success path ends by requesting the storage count.
        WWWGetStorageCount www2 = WebConnector.Instance.Add<WWWGetStorageCount>();
        www2.Req();

        return _outputParam;
    }
}
