/*
 * Shows the monsters the player has just obtained, or an inventory-full notice instead, and offers
 * to sell them all at once. InitPopup reads the pending design ids and inventory indices from the
 * global game data, pairs them by position, builds a card for each pair and keeps the ones found
 * in the inventory for selling. It then empties both global lists. Message sends Sell to
 * OnBuySell, which prices the kept monsters; OnSell and OnSellConfirm send all of them in one sell
 * request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupMonsterGet : PopupBase {
    /// <summary>
    /// Each value is also a string table id; InitPopup passes it to TableManager.String for the
    /// title text.
    /// </summary>
    public enum eType {
        none = 0,
        CatchMonster = 51258,
        OccupyDungeon = 52068,
    }
    private eType _monsterGetType;
    private bool _checkInvenFull;
    /// <summary>
    /// Parallel lists, filled together for each monster found in the inventory: server index,
    /// design id and inventory object.
    /// </summary>
    private List<long> _monsterIdxs = new List<long>();
    private List<int> _monsterIds = new List<int>();
    private List<BaseObject> _monsterDatas = new List<BaseObject>();

    #region Init

    public void InitPopup() {
        _monsterGetType = Global.Instance._GameData._getMonsterType; // 몬스터 습득 방법

        // When the inventory is full, InvenFullRoot is shown instead of GetRoot, and the cards go
        // under whichever root was chosen.
        if (Global.Instance._GameData.isMonsterFull(0))
        {
            _checkInvenFull = true;            
        }

        Transform pos = null;
        if (_checkInvenFull)
        {
            pos = transform.Find("GetRoot");
            pos.gameObject.SetActive(false);
            pos = transform.Find("InvenFullRoot");
            pos.gameObject.SetActive(true);

            UILabel labelTitle = pos.Find("Label1").GetComponent<UILabel>();
            labelTitle.text = string.Format(TableManager.String((int)_monsterGetType), new object[0]);
            labelTitle = pos.Find("Label2").GetComponent<UILabel>();
            labelTitle.text = string.Format(TableManager.String(52069),
                Global.Instance.GetInventory().GetMonsterCount(),
                Global.Instance._GameData.getMonsterInventoryMax()
                );
        }
        else
        {
            pos = transform.Find("InvenFullRoot");
            pos.gameObject.SetActive(false);
            pos = transform.Find("GetRoot");
            pos.gameObject.SetActive(true);

            UILabel labelTitle = pos.Find("Label").GetComponent<UILabel>();
            labelTitle.text = string.Format(TableManager.String((int)_monsterGetType),
                Global.Instance.GetInventory().GetMonsterCount(),
                Global.Instance._GameData.getMonsterInventoryMax()
                );
        }

        UIGrid grid = pos.Find("Monster").GetComponent<UIGrid>();

        GameObject monsterCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        MonsterCard monsterCard = null;
        GameObject inst = null;
        DesignMonster monster = null;

        // The shorter list bounds the loop, so ids and indices pair by position. For example, 3
        // ids and 2 indices show 2 cards.
        int count = Math.Min(Global.Instance._GameData._getMonsterIDList.Count, Global.Instance._GameData._getMonsterIdxs.Count);

        for (int i = 0; i < count; i++)
        {
            long idx = Global.Instance._GameData._getMonsterIdxs[i];
            int index = Global.Instance._GameData._getMonsterIDList[i];
            monster = TableManager.Instance.GetMonster(index);
            inst = NGUITools.AddChild(grid.gameObject, monsterCardPrefab);
            monsterCard = inst.GetComponent<MonsterCard>();
            monsterCard.setCard(monster, BaseCard.CardType.Monster_Catch, false, null);

            Monster monsterData = Global.Instance.GetInventory().GetMonsterData(idx);

            // A monster that is not found in the inventory still gets a card but is left out of
            // the sale lists.
            if (monsterData != null)
            {
                _monsterIdxs.Add(idx);
                _monsterIds.Add(monsterData._designId);
                _monsterDatas.Add(monsterData);
            }
        }
        // Reports one catch per popup, however many monsters arrived.
        if (Global.Instance._GameData._getMonsterIDList.Count > 0) {
            GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.catching, 1);
        }

        grid.Reposition();

        // Clearing the global lists consumes them, so a later popup does not show the same
        // monsters again.
        Global.Instance._GameData._getMonsterIdxs.Clear();
        Global.Instance._GameData._getMonsterIDList.Clear();        
    }
    #endregion Init

    #region Unite
    #endregion Unite

    #region Select
    #endregion Select

    public override void Message(UIButton btn) {
        // Close and OK do nothing themselves and fall through to the shared close at the end.
        if (btn.gameObject.name.Equals("Close"))
        {
        } else if (btn.gameObject.name.Equals("OK")) {
        }
        else if (btn.gameObject.name.Equals("Inventory"))
        {
            PopupMonster popup = PopupManager.Instance.Show<PopupMonster>(PopupManager.PopupType.Monster, Define.PopupAnimation.Open);
            popup.InitPopup();
        }
        else if (btn.gameObject.name.Equals("Sell")) {
            // Sell returns early, so this popup stays open behind the sale dialog.
            OnBuySell();
            return;
        }
        WorldScene.NextShowEffect();
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
    }

    public void OnBuySell() {
        // With nothing to sell, a message is shown and no dialog opens.
        if (_monsterIds.Count < 1) {
            InstanceMsg.Instance.AddMsg(51554, InstanceMsg.Position.Top);
            return;
        }
        int price = 0;
        // The total is the sum of each monster's sale price after CalcIndustryValue; designs that
        // are not found are skipped. For example, two monsters adjusted to 100 and 150 give 250.
        foreach (int v in _monsterIds) {
            DesignMonster monsterData = TableManager.Instance.GetMonster(v);
            if (monsterData == null) {
                continue;
            }
            price += Global.Instance.GetInventory().CalcIndustryValue(monsterData._salePrice, DesignIndustry.FunctionType.Monster_Sell);;
        }
        
        PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open);
        popup.InitPopup(PopupBuySell.eType.monsterSell, price, 204);
    }

    public void OnSell() {
        CheckDeleteObject.Check(_monsterDatas, null, OnSellConfirm);
    }

    /// <summary>
    /// Sends every kept index in one request and closes without waiting for the reply. A declined
    /// confirmation leaves the popup open.
    /// </summary>
    public void OnSellConfirm(bool result) {
        if (result) {
            WWWSellMonster www = WebConnector.Instance.Add<WWWSellMonster>();
            www._inputParam._listData.AddRange(_monsterIdxs);
            www.Req();

            WorldScene.NextShowEffect();
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
        }
    }

}
