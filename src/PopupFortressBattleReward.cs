/*
 * Shows the fortress battle rewards queued in the shared game data, then consumes them. InitPopup
 * builds one item card with a pickup effect per queued reward and then empties the list, so the
 * list's contents are shown once. Close resets the neutralization id and advances the scene's
 * effect sequence.
 */
using UnityEngine;

public class PopupFortressBattleReward : PopupBase
{
    
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            // Clearing the id to 0 before NextShowEffect means the scene no longer sees a fortress
            // neutralization as pending.
            Global.Instance._GameData._fortressNeutralizationID = 0;
            OtherWorldScene.NextShowEffect();
            PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.Close);
        }
    }

    public void InitPopup()
    {
        GameObject goFx = ResManager.GetObject("FxData/", "Prefab_Fx_GetItem");
        GameObject itemCardObject = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        UIGrid UIparent = base.transform.Find("Reward").Find("Grid").GetComponent<UIGrid>();
        GameObject cardGameObject = null;
        ItemCard card = null;
        foreach (FortressReward fortressReward in Global.Instance._GameData._fortressRewardList)
        {
            cardGameObject = NGUITools.AddChild(UIparent.gameObject, itemCardObject);
            card = cardGameObject.GetComponent<ItemCard>();
            // Each card gets a fresh Item built from the reward's id and count, not an inventory
            // item.
            Item item = new Item();
            item._designId = fortressReward._itemId;
            item._count = fortressReward._itemCount;
            item._isCondition = true;
            card.setCard(item, BaseCard.CardType.Item_Normal);
            NGUITools.AddChild(cardGameObject, goFx);
        }

        // The extra marker appears only with four or more rewards, and it must be checked before
        // the list is cleared below.
        if(Global.Instance._GameData._fortressRewardList.Count > 3)
            base.transform.Find("RewardPlus").gameObject.SetActive(true);

        Global.Instance._GameData._fortressRewardList.Clear();
    }
}
