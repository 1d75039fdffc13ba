/*
 * Shows the rewards of one collection. InitPopup looks up the id in the collection table and then
 * in the event collections, and closes itself if neither has it. Otherwise it shows the
 * collection's name and one item card per reward.
 */
using UnityEngine;

public class PopupCollectionGetReward : PopupBase {

	public PopupCollectionGetReward()
    {
    }

    public void InitPopup(int collectionId)
    {
        DesignCollection data = TableManager.Instance.GetCollection(collectionId);
        if (data == null)
        {
            if (Global.Instance._GameData._eventCollections.ContainsKey(collectionId) == false)
            {
                PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
                return;
            }
            else
                Global.Instance._GameData._eventCollections.TryGetValue(collectionId, out data);
        }

        UILabel label = transform.Find("NameLabel").GetComponent<UILabel>();
        label.text = TableManager.String(data._name);

        GameObject itemPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        UIGrid rewardGrid = transform.Find("RewardList").Find("Grid").GetComponent<UIGrid>();

        // Each reward's _type is an item design id and its _value the count. Rewards whose id has
        // no item design are skipped.
        foreach (DesignCollection.DataReward reward in data._rewards)
        {
            DesignItem itemData = TableManager.Instance.GetDesignItem(reward._type);
            if (itemData != null)
            {
                GameObject card = NGUITools.AddChild(rewardGrid.gameObject, itemPrefab);
                ItemCard itemCard = card.GetComponent<ItemCard>();
                Item item = new Item();
                item._designId = reward._type;
                item._count = reward._value;
                item._isCondition = true;
                itemCard.setCard(item, BaseCard.CardType.Item_Normal, false, null);
            }
        }

        // Lays out the cards once all of them are added.
        rewardGrid.Reposition();
    }

    public override void Message(UIButton btn)
    {
        // No and Close both just close the popup.
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
    }
}
