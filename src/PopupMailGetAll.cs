/*
 * Shows a summary of rewards received in bulk. Items with certain design ids are removed, and the
 * rest are merged by design id. They are then laid out in rows of five cards in a wrap-content
 * scroll view, and gold, cash and ap counts go to labels. InitPopup filters the list, builds the
 * row template, merges, and only then calls updateInfo to build the view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupMailGetAll : PopupBase
{
    GameObject _prefabMailSet;
    UIScrollView _scrollView;

    public long _gold;
    public int _cash;
    public int _ap;
    public int _pvpAp;

    List<Item> _recvList = new List<Item>();

    public void InitPopup(List<Item> recvList, long gold = 0, int cash = 0, int ap = 0, int pvpAp = 0)
    {
        // The field holds the caller's list object, so the removals below act on that list.
        _recvList = recvList;

        // The loop walks a copy because removing items from a list while enumerating it with
        // foreach throws.
        foreach (Item item in new List<Item>(_recvList))
        {
            switch (item._designId)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 9:
                    _recvList.Remove(item);
                    break;
            }
        }

        _gold = gold;
        _cash = cash;
        _ap = ap;
        _pvpAp = pvpAp;

        // Clones the existing Row under ScrollView/Col as the template and gives it five card
        // children, which UpdateList reaches by child index 0 to 4.
        _prefabMailSet = NGUITools.AddChild(gameObject, transform.Find("ScrollView").Find("Col").Find("Row").gameObject);
        UIGrid rowGrid = _prefabMailSet.GetComponent<UIGrid>();
        for (int i = 0; i < 5; ++i)
        {
            NGUITools.AddChild(_prefabMailSet, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
        }
        rowGrid.Reposition();

        _prefabMailSet.SetActive(false);

        _scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();

        // DistinctItemId
        distinctItemId();

        updateInfo();
    }


    void updateInfo()
    {
        // Row count rounds up, e.g. 12 items give 12/5 = 2 plus 1 for the remainder = 3 rows. An
        // empty list still yields one row, with all its cards hidden.
        int count = this._recvList.Count / 5;
        if (this._recvList.Count % 5 != 0)
        {
            ++count;
        }
        count = System.Math.Max(count, 1);
        UILabel moneyCount = transform.Find("Money").Find("Count").GetComponent<UILabel>();
        UILabel cashCount = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
        UILabel ticketCount = transform.Find("Ticket").Find("Count").GetComponent<UILabel>();

        moneyCount.text = string.Format("{0:N0}", _gold);
        cashCount.text = string.Format("{0:N0}", _cash);
        ticketCount.text = string.Format("{0:N0}", _ap);

        Util.SetupWrapContentItem(_scrollView, _prefabMailSet, count, new UIWrapContent.OnInitializeItem(UpdateList));
    }

    void UpdateList(GameObject obj, int wrapIndex, int realIndex)
    {
        int index = Mathf.Abs(realIndex);
        // Row 2 covers items 10 to 14; with 12 items only cards 10 and 11 are filled.
        int originIndex = index * 5;

        obj.name = index.ToString();

        Transform childTransform = null;
        for (int i = 0; i < 5; ++i)
        {
            childTransform = obj.transform.GetChild(i);
            // Cards are renamed with their item index in the list.
            childTransform.name = System.Convert.ToString(originIndex + i);

            BaseCard baseCard = childTransform.GetComponent<BaseCard>();
            BaseObject baseObject = null;

            if (originIndex + i < this._recvList.Count)
            {
                baseObject = this._recvList[originIndex + i];
                baseCard.gameObject.SetActive(true);
                baseCard.setCard(baseObject, BaseCard.CardType.Item_Normal);
            }
            else
            {
                // Empty slots in the last row are hidden. They are re-activated when the row is
                // reused for a full row.
                baseCard.gameObject.SetActive(false);
            }
        }
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("OK"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
    }


    /// <summary>
    /// Items whose design _type is 1 stay separate, keeping enchant and magic fields. Other items
    /// are merged per design id with counts summed. E.g. [A x2, B(type 1), A x3] becomes [B, A x5],
    /// with separate items first and merged ones after.
    /// </summary>
    void distinctItemId()
    {
        Dictionary<int, Item> _itemIdTOItem = new Dictionary<int, Item>();
        List<Item> arrangedList = new List<Item>();
        
        foreach( Item item in _recvList )
        {
            Item originItem = null;
            if (item.getDesignData()._type == 1)
            {
                originItem = new Item();
                originItem._designId = item._designId;
                originItem._isCondition = true;
                originItem._enchantLevel = item._enchantLevel;
                originItem._magicId = item._magicId;
                originItem._magicClientId = item._magicClientId;
                arrangedList.Add(originItem);
            }
            else if(_itemIdTOItem.ContainsKey(item._designId))
            {
                _itemIdTOItem.TryGetValue(item._designId, out originItem);
            }
            else
            {
                originItem = new Item();
                originItem._designId = item._designId;
                originItem._isCondition = true;
                _itemIdTOItem.Add(item._designId, originItem);
            }
            // Separate and merged entries alike start at count 0, so this sets or adds the item's
            // count.
            originItem._count += item._count;


        }
        foreach(KeyValuePair<int, Item> iter in _itemIdTOItem)
        {
            arrangedList.Add( iter.Value );
        }

        _recvList = arrangedList;
    }
}
