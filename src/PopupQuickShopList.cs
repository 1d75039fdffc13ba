/*
 * Lists the shop entries that sell one item id and passes the chosen one on to the right purchase
 * confirmation popup. Ids 2 and 9 are treated as a pair, so asking for either one also shows
 * entries for the other. The static QuickShop entry point gathers the same entries first: with
 * none it shows a message, with exactly one it skips the list and opens the confirmation directly,
 * and with more it opens this popup. InitPopup sets the id, caches the UI parts and builds the
 * list through UpdateList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopupQuickShopList : PopupBase
{
    private UIScrollView _scrollView;
    private UIGrid _grid;
    private UILabel _cashLabel;

    private int _itemId;
    private List<DesignShop> _shopList = new List<DesignShop>();

    /// <summary>
    /// Shared across all instances and the static QuickShop; it is loaded once by whichever path
    /// runs first and kept inactive as a template.
    /// </summary>
    public static GameObject _prefabShopItem = null;

    public void InitPopup(int itemID)
    {
        // Purchasing is set up before the list is built, since selecting an entry can lead
        // straight to a purchase.
        SceneDirector.Instance.InitIAP();

        _itemId = itemID;

        if (_prefabShopItem == null)
        {
            _prefabShopItem = ResManager.GetObject("Prefab/Object/", "Prefab_ShopItem");
            _prefabShopItem.SetActive(false);
        }

        _scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
        _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
        _cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>();

        UpdateList();
        _scrollView.ResetPosition();
    }

    public void UpdateList()
    {
        Dictionary<int, DesignShop> shopList = TableManager.Instance.getShopFromItemIdToShopList(_itemId);
        _shopList.Clear();
        foreach (DesignShop v in shopList.Values)
        {
            _shopList.Add(v);
        }

        // For ids 2 or 9 the partner id's entries are merged in; entries already in the list are
        // skipped by Contains, so shared entries are not shown twice.
        if (_itemId == 2 || _itemId == 9) {
            shopList = TableManager.Instance.getShopFromItemIdToShopList(_itemId == 2 ? 9 : 2);
            foreach (KeyValuePair<int, DesignShop> item in shopList)
            {
                if (_shopList.Contains(item.Value))
                    continue;
                _shopList.Add(item.Value);
            }
        }

		// Orders entries by category, then by order within a category (see SortShop).
		_shopList.Sort( new Comparison<DesignShop>(SortShop) );
        // Existing rows are removed before rebuilding, so calling UpdateList again does not
        // duplicate them.
        Util.RemoveChild(_grid.transform);

        GameObject child = null;

        foreach (var item in _shopList)
        {
            child = NGUITools.AddChild(_grid.gameObject, _prefabShopItem);
            child.SetActive(true);
            // The row is named after the shop id, which SelectShop parses back with
            // Convert.ToInt32.
            child.name = item._id.ToString();
            PopupShop.UpdateShopInfo(child.transform, item);
            SceneDirector.BuildButtonMessage(child, this, "SelectShop");
        }
        _grid.enabled = true;

        UpdateMoneyInfo();
    }

    public void UpdateMoneyInfo()
    {
        // Shows paid cash and event cash added together, with thousands separators.
        _cashLabel.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
    }

    private void SelectShop(UIButton btn)
    {
        int id = Convert.ToInt32(btn.name);
        // An id with no shop design entry is ignored without feedback.
        DesignShop designShop = TableManager.Instance.getShop(id);
        if (designShop == null)
        {
            return;
        }

        // Monthly items get their own confirmation; entries with no package items use the plain
        // confirmation, and all others use the package confirmation.
        if (designShop._functionType == DesignShop.FunctionType.Montyly)
        {
            PopupShopMonthlyConfirm popup = PopupManager.Instance.Show<PopupShopMonthlyConfirm>(PopupManager.PopupType.ShopMonthlyConfirm, Define.PopupAnimation.Open, true);
            popup.InitPopup(designShop, btn.gameObject);
        }
        else if (designShop._packageItem.Count == 0)
        {
            PopupShopConfirm popup = PopupManager.Instance.Show<PopupShopConfirm>(PopupManager.PopupType.ShopConfirm, Define.PopupAnimation.Open, true);
            popup.InitPopup(designShop, btn.gameObject);
        }
        else
        {
            PopupShopPackageConfirm popup = PopupManager.Instance.Show<PopupShopPackageConfirm>(PopupManager.PopupType.ShopPackageConfirm, Define.PopupAnimation.Open, true);
            popup.InitPopup(designShop, btn.gameObject);
        }
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }

    private int SortShop(DesignShop a, DesignShop b)
    {
        int result = 0;
        result = a._category.CompareTo(b._category);
        if (result == 0)
        {
            result = a._order.CompareTo(b._order);
        }
        return result;
    }

    /// <summary>
    /// Callable without an open popup: it picks a path by how many shop entries sell itemID (with
    /// the 2/9 pairing).
    /// </summary>
    public static void QuickShop(int itemID)
    {
        Dictionary<int, DesignShop> shopList = new Dictionary<int, DesignShop>();
        Dictionary<int, DesignShop> tmp;

        tmp = TableManager.Instance.getShopFromItemIdToShopList(itemID);
        foreach (KeyValuePair<int, DesignShop> item in tmp)
        {
            // Keys come from the table lookup; the partner merge below skips keys already present,
            // so Add never meets a duplicate key.
            shopList.Add(item.Key, item.Value);
        }
        if (itemID == 2 || itemID == 9)
        {
            tmp = TableManager.Instance.getShopFromItemIdToShopList(itemID == 2 ? 9 : 2);
            foreach (KeyValuePair<int, DesignShop> item in tmp)
            {
                if (shopList.ContainsKey(item.Key))
                    continue;
                shopList.Add(item.Key, item.Value);
            }
        }
        if (shopList.Count == 0)
        {
            InstanceMsg.Instance.AddMsg(60040, InstanceMsg.Position.Top);
            return;
        }
        if (shopList.Count == 1)
        {
            // With a single entry the shared template object is filled with its info and handed to
            // the confirmation popup, in place of a list row.
            DesignShop designShop = shopList.Values.ToList()[0];
            if (_prefabShopItem == null)
            {
                _prefabShopItem = ResManager.GetObject_Inst("Prefab/Object/", "Prefab_ShopItem");
                _prefabShopItem.SetActive(false);
            }
            PopupShop.UpdateShopInfo(_prefabShopItem.transform, designShop);

            if (designShop._functionType == DesignShop.FunctionType.Montyly)
            {
                PopupShopMonthlyConfirm popup = PopupManager.Instance.Show<PopupShopMonthlyConfirm>(PopupManager.PopupType.ShopMonthlyConfirm, Define.PopupAnimation.Open, true);
                popup.InitPopup(designShop, _prefabShopItem);
            }
            else if (designShop._packageItem.Count == 0)
            {
                PopupShopConfirm popup = PopupManager.Instance.Show<PopupShopConfirm>(PopupManager.PopupType.ShopConfirm, Define.PopupAnimation.Open, true);
                popup.InitPopup(designShop, _prefabShopItem);
            }
            else
            {
                PopupShopPackageConfirm popup = PopupManager.Instance.Show<PopupShopPackageConfirm>(PopupManager.PopupType.ShopPackageConfirm, Define.PopupAnimation.Open, true);
                popup.InitPopup(designShop, _prefabShopItem);
            }

            
        }
        else
        {
            PopupQuickShopList popup = PopupManager.Instance.Show<PopupQuickShopList>(PopupManager.PopupType.QuickShopList, Define.PopupAnimation.Open, true);
            popup.InitPopup(itemID);
        }
    }
}
