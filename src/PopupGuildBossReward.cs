/*
 * Shows the guild boss rewards from one server output in five sections: level, participant count,
 * rage share, damage rank and a single extra card. Each section sets its label and then adds one
 * item card per reward to its grid before repositioning it.
 */
using UnityEngine;
using System;

public class PopupGuildBossReward : PopupBase
{
    public void InitPopup(GetGuildNewBossRewardParamOutput output)
    {
        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

        UILabel label = null;
        UIGrid grid = null;
        ItemCard itemCard = null;
        Transform parentTransform = null;

        parentTransform = base.transform.Find("LvReward");
        label = parentTransform.Find("Label").GetComponent<UILabel>();
        // Each section label shows the value its rewards depend on, here the boss level.
        label.text = string.Format("{0}", output._info._lv);
        grid = parentTransform.Find("ScrollView").Find("Grid").GetComponent<UIGrid>();
        foreach (var item in output._lvRewards)
        {
            // Each reward becomes an Item with design id, count and _isCondition set, and the same
            // steps repeat in every section.
            Item Data = new Item();
            Data._designId = item._id;
            Data._count = item._count;
            Data._isCondition = true;            
            itemCard = NGUITools.AddChild(grid.gameObject, prefab).GetComponent<ItemCard>();
            itemCard.setCard(Data, BaseCard.CardType.Item_Normal, false, null);
        }
        grid.Reposition();


        parentTransform = base.transform.Find("PeopleReward");
        label = parentTransform.Find("Label").GetComponent<UILabel>();
        // Number of guild members counted as taking part in the battle.
        label.text = string.Format("{0}", output._info._battleMemCnt);
        grid = parentTransform.Find("ScrollView").Find("Grid").GetComponent<UIGrid>();
        foreach (var item in output._battleRewards)
        {
            Item Data = new Item();
            Data._designId = item._id;
            Data._count = item._count;
            Data._isCondition = true;
            itemCard = NGUITools.AddChild(grid.gameObject, prefab).GetComponent<ItemCard>();
            itemCard.setCard(Data, BaseCard.CardType.Item_Normal, false, null);
        }
        grid.Reposition();

        
        parentTransform = base.transform.Find("RageReward");
        label = parentTransform.Find("Label").GetComponent<UILabel>();        
        // Rage share as a whole percent, truncated: _rage 37 of _sumRage 120 gives 30.83, shown as
        // 30.
        label.text = string.Format("{0}", (int)Math.Truncate(output._info._rage / (double)output._info._sumRage * 100));
        grid = parentTransform.Find("ScrollView").Find("Grid").GetComponent<UIGrid>();
        foreach (var item in output._rageRewards)
        {
            Item Data = new Item();
            Data._designId = item._id;
            Data._count = item._count;
            Data._isCondition = true;
            itemCard = NGUITools.AddChild(grid.gameObject, prefab).GetComponent<ItemCard>();
            itemCard.setCard(Data, BaseCard.CardType.Item_Normal, false, null);
        }
        grid.Reposition();
        

        parentTransform = base.transform.Find("DealReward");
        label = parentTransform.Find("Label").GetComponent<UILabel>();
        // Only ranks 1 to 3 are printed and rank 4 or below shows a dash, while the rank reward
        // cards are listed either way.
        if (output._info._rank <= 3)
        {           
            label.text = string.Format("{0}", output._info._rank);
        }
        else
        {            
            label.text = "-";
        }
        grid = parentTransform.Find("ScrollView").Find("Grid").GetComponent<UIGrid>();
        foreach (var item in output._rankRewards)
        {
            Item Data = new Item();
            Data._designId = item._id;
            Data._count = item._count;
            Data._isCondition = true;
            itemCard = NGUITools.AddChild(grid.gameObject, prefab).GetComponent<ItemCard>();
            itemCard.setCard(Data, BaseCard.CardType.Item_Normal, false, null);
        }
        grid.Reposition();


        parentTransform = base.transform.Find("MoreReward");
        grid = parentTransform.Find("ScrollView").Find("Grid").GetComponent<UIGrid>();

        // The last section has no label and holds one card of design id 206, with its count taken
        // from _medalReward.
        Item TData = new Item();
        TData._designId = 206;
        TData._count = output._medalReward;
        TData._isCondition = true;
        itemCard = NGUITools.AddChild(grid.gameObject, prefab).GetComponent<ItemCard>();
        itemCard.setCard(TData, BaseCard.CardType.Item_Normal, false, null);

        grid.Reposition();
    }

    public override void Message(UIButton btn)
    {
        if (btn.transform.name.Equals("Close"))
        {
            // 닫기
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.transform.name.Equals("OK"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
    }
}
