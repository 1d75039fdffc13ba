/*
 * Lists the monsters captured in a fortress battle and lets the player sell them all at once.
 * InitPopup reads the shared capture list, shows a card for each monster, and fills three parallel
 * lists with the captures that were found in the inventory. It then clears the shared list. Sell
 * totals the sale value and opens the sale popup, and OnSell and OnSellConfirm send the sale
 * request for the kept indexes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupFortressGetMonster : PopupBase
{
    /// <summary>
    /// These three lists hold matching entries at the same positions, one per captured monster
    /// found in the inventory.
    /// </summary>
    private List<long> _monsterIdxs = new List<long>();
    private List<int> _monsterIds = new List<int>();
    private List<BaseObject> _monsterDatas = new List<BaseObject>();

    public void InitPopup()
    {        
		GameObject itemCardObject = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        MonsterCard card = null;
        DesignMonster desMonster = null;
        UIGrid UIparent = base.transform.Find("Reward").Find("Grid").GetComponent<UIGrid>();

        foreach (BattleOpenRegionMonsterPramOutPutData monster in Global.Instance._GameData._fortressGetMonsterList)
        {
            desMonster = TableManager.Instance.GetMonster(monster._monsterId);
            card = NGUITools.AddChild(UIparent.gameObject, itemCardObject).GetComponent<MonsterCard>();            
			card.setCard(desMonster, BaseCard.CardType.Monster_Catch);
            Monster userMonster = Global.Instance.GetInventory().GetMonsterData(monster._idx);
            // A card is shown for every capture, but only captures that resolve to an inventory
            // monster can be sold.
            if (null != userMonster)
            {
                _monsterIdxs.Add(monster._idx);
                _monsterIds.Add(userMonster._designId);
                _monsterDatas.Add(userMonster);
            }
        }

        UIparent.Reposition();
        Global.Instance._GameData._fortressGetMonsterList.Clear();
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            OtherWorldScene.NextShowEffect();
            PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.None);
        }
        else if (btn.gameObject.name.Equals("Sell"))
        {
            OnBuySell();
			return;
        }
    }

    public void OnBuySell()
    {
        // With nothing sellable, a short top message is shown and no popup opens.
        if (_monsterIds.Count<1)
        {
            InstanceMsg.Instance.AddMsg(51554, InstanceMsg.Position.Top, 1.0f);
            return;
        }

        // Each monster's design sale price goes through the inventory's industry adjustment for
        // monster sales, and the results are added up. Monsters without a design row add nothing.
        int dollarPrice = 0;
        foreach (int monster in _monsterIds)
        {
            DesignMonster desMonster = TableManager.Instance.GetMonster(monster);
            if (null == desMonster)
                continue;

            dollarPrice += Global.Instance.GetInventory().CalcIndustryValue(desMonster._salePrice, DesignIndustry.FunctionType.Monster_Sell);
        }

        PopupBuySell buyPopup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell);
        buyPopup.InitPopup(PopupBuySell.eType.monsterSell, dollarPrice, 204);
    }

    public void OnSell()
    {
        // The full monster list goes to the deletion check. The sale continues only through
        // OnSellConfirm with a true result.
        CheckDeleteObject.Check(_monsterDatas, null, OnSellConfirm);
    }

    public void OnSellConfirm(bool result)
    {
        if (result)
        {
            WWWSellMonster webObj = WebConnector.Instance.Add<WWWSellMonster>();

            // Every kept index is sold in one request, and the popup then closes without waiting
            // for the response.
            webObj._inputParam._listData.AddRange(_monsterIdxs);

            webObj.Req();
            OtherWorldScene.NextShowEffect();
            PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.None);
        }
    }

}
