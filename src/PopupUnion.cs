/*
 * Shows a popup listing the established unions, with the player's gold and combined cash at the
 * top and one card per union in a scrolling grid. InitPopup caches the child widgets, loads the
 * card prefab and fills the fixed texts, then calls UpdateUnionList. UpdateUnionList creates each
 * card through AddItem or refreshes an existing one through UpdateItem. Each card is named after
 * its union id and wired to SelectUnionCard, which parses that name back to open the detail popup.
 * CanUpgrade decides whether a card shows its level-up badge by comparing the next level's
 * required items with the inventory.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupUnion : PopupBase
{
    private UIScrollView _scrollView;

    private UILabel _countLabel;

    private UILabel _money;

    private UILabel _cash;

    private UIGrid _grid;

    /// <summary>
    /// Card template loaded once in InitPopup and cloned by AddItem for each union.
    /// </summary>
    private GameObject _prefabUnionSet;

    /// <summary>
    /// Must run before UpdateUnionList, which uses _countLabel, _grid and the card prefab without
    /// null checks; the prefab is loaded above the UpdateUnionList call for that reason.
    /// </summary>
    public void InitPopup()
    {
        _scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
        _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
        _money = transform.Find("Money").Find("Count").GetComponent<UILabel>();
        _cash = transform.Find("Cash").Find("Count").GetComponent<UILabel>();

        _prefabUnionSet = ResManager.GetObject("Prefab/Object/", "Prefab_UnionSet");

        _countLabel = transform.Find("UinonCountLabel").GetComponent<UILabel>();

        var title = transform.Find("Title");
        var titleText = title.Find("Label").GetComponent<UILabel>();
        var titleDescText = title.Find("Desc").GetComponent<UILabel>();
        titleText.text = TableManager.String(90201);
        titleDescText.text = TableManager.String(90202);

        var makeUnion = transform.Find("MakeUnion");
        var makeUnionText = makeUnion.Find("Label").GetComponent<UILabel>();
        makeUnionText.text = TableManager.String(90204);

        var noUnionDescText = transform.Find("NoUnion").Find("Desc").GetComponent<UILabel>();
        noUnionDescText.text = TableManager.String(90205);

        UpdateUnionList();
        UnionManager.Instance.UpdateState();
    }

    public void UpdateUnionList()
    {
        // N0 formats with group separators and no decimals, e.g. 1234567 becomes 1,234,567 under
        // an English culture.
        if (null != _money)
            _money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);

        // Cash shown is the sum of regular cash and event cash.
        if (null != _cash)
            _cash.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);

        List<UnionDataParam> unionList = UnionManager.Instance.GetEstablishedUnionList();

        var newIcon = transform.Find("MakeUnion").Find("New");
        var noUnion = transform.Find("NoUnion").gameObject;

        // The New marker on the MakeUnion button shows whenever at least one union can be
        // established.
        newIcon.gameObject.SetActive(UnionManager.Instance.GetCanEstablishUnionList().Count > 0);

        _countLabel.text = string.Format(TableManager.String(90203), unionList.Count);

        // With no established unions only the NoUnion notice is shown, and the method returns
        // before touching the grid or calling Reposition.
        if (unionList.Count == 0)
        {
            noUnion.SetActive(true);
            return;
        }
        else
        {
            noUnion.SetActive(false);
        }

        Util.RemoveChild(_grid.transform, true);

        foreach (UnionDataParam union in unionList)
        {
            // Cards are named by union id in AddItem, so this lookup by name decides between
            // refreshing an existing card and creating a new one.
            Transform item = _grid.transform.Find(string.Empty + union._unionId);
            if (null == item)
            {
                AddItem(union);
            }
            else
            {
                UpdateItem(item.gameObject, union);
            }
        }

        // Lays out the grid again after cards were added or changed.
        _grid.Reposition();
    }

    /// <summary>
    /// Builds one card from the prefab under the grid; returns null without creating anything when
    /// union is null.
    /// </summary>
    private GameObject AddItem(UnionDataParam union)
    {
        if (union == null)
        {
            return null;
        }

        GameObject obj = NGUITools.AddChild(_grid.gameObject, _prefabUnionSet);

        UISprite unionMark = obj.transform.Find("UnionMark").GetComponent<UISprite>();
        UISprite tab = obj.transform.Find("Tab").GetComponent<UISprite>();
        UILabel unionNameText = obj.transform.Find("Name").GetComponent<UILabel>();
        UILabel unionLvText = obj.transform.Find("LV").GetComponent<UILabel>();
        
        DesignUnion designUnion = TableManager.Instance.GetDesignUnion(union._unionId);
        DesignUnionLevel designUnionLevel = TableManager.Instance.GetDesignUnionLevel(union._unionId);

        unionMark.atlas = ResManager.GetAtlas(designUnion._folder, designUnion._atlas);
        unionMark.spriteName = designUnion._image;
        
        tab.atlas = ResManager.GetAtlas(designUnion._folder2, designUnion._atlas2);
        tab.spriteName = designUnion._image2;
        tab.gameObject.SetActive(true);

        unionNameText.text = TableManager.String(designUnion._name);
        // Level text is the current level over the number of entries in the level table, e.g.
        // level 2 with 5 entries shows 2/5.
        unionLvText.text = string.Format("{0}/{1}",union._level, designUnionLevel._InvestList.Count);

        // UpdateUnionList searches for this name, and SelectUnionCard parses it back into the id.
        obj.name = string.Empty + union._unionId;

        var invest = new DesignUnionLevel.DesignInvest();
        // The level table is keyed by level; with no entry for the next level the union is at its
        // top level and gets the Max badge instead.
        if (designUnionLevel._InvestList.TryGetValue(union._level + 1, out invest))
        {
            // The LevelUp badge appears only when the player holds every item required for the
            // next level.
            if (CanUpgrade(invest))
            {
                Transform lvUp = obj.transform.Find("LevelUp");
                lvUp.gameObject.SetActive(true);
            }
        }
        else
        {
            Transform maxLevel = obj.transform.Find("Max");
            maxLevel.gameObject.SetActive(true);
        }
        SceneDirector.BuildButtonMessage(obj, this, "SelectUnionCard");

        return obj;
    }

    /// <summary>
    /// Refreshes an existing card in place; unlike AddItem it also turns the LevelUp badge off when
    /// the items no longer suffice, and it leaves the Tab sprite as it is.
    /// </summary>
    private GameObject UpdateItem(GameObject unionItem, UnionDataParam union)
    {
        if (union == null || null == unionItem)
        {
            return null;
        }

        UISprite unionMark = unionItem.transform.Find("UnionMark").GetComponent<UISprite>();
        UILabel unionNameText = unionItem.transform.Find("Name").GetComponent<UILabel>();
        UILabel unionLvText = unionItem.transform.Find("LV").GetComponent<UILabel>();

        DesignUnion designUnion = TableManager.Instance.GetDesignUnion(union._unionId);
        DesignUnionLevel designUnionLevel = TableManager.Instance.GetDesignUnionLevel(union._unionId);
        
        unionMark.atlas = ResManager.GetAtlas(designUnion._folder, designUnion._atlas);
        unionMark.spriteName = designUnion._image;
        unionNameText.text = TableManager.String(designUnion._name);
        unionLvText.text = string.Format("{0}/{1}",union._level, designUnionLevel._InvestList.Count);

        var invest = new DesignUnionLevel.DesignInvest();
        if (designUnionLevel._InvestList.TryGetValue(union._level + 1, out invest))
        {
            Transform lvUp = unionItem.transform.Find("LevelUp");
            lvUp.gameObject.SetActive(CanUpgrade(invest));
        }
        else
        {
            Transform maxLevel = unionItem.transform.Find("Max");
            maxLevel.gameObject.SetActive(true);
        }
        return unionItem;
    }

    /// <summary>
    /// Dispatches by the pressed button's GameObject name; any other name does nothing here.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("MakeUnion"))
        {
            PopupUnionMake popup = PopupManager.Instance.Show<PopupUnionMake>(PopupManager.PopupType.UnionMake, Define.PopupAnimation.Open, true);
            popup.InitPopup();
        }
    }

    /// <summary>
    /// Handler named in AddItem's BuildButtonMessage call; the button's transform name is the union
    /// id, and if the manager has no union for it no popup opens.
    /// </summary>
    private void SelectUnionCard(UIButton btn)
    {
        var unionId = int.Parse(btn.transform.name);
        UnionDataParam union = UnionManager.Instance.GetUnion(unionId);
        if (union == null)
        {
            return;
        }

        PopupUnionDetail popup = PopupManager.Instance.Show<PopupUnionDetail>(PopupManager.PopupType.UnionDetail, Define.PopupAnimation.Open, true);
        popup.InitPopup(union);
    }

    /// <summary>
    /// Returns false at the first required item whose inventory count is below the needed amount,
    /// e.g. needing 10 while holding 7; an empty requirement list returns true.
    /// </summary>
    private bool CanUpgrade(DesignUnionLevel.DesignInvest invest)
    {
        foreach (var item in invest._needItemList)
        {
            long count = Global.Instance.GetInventory().GetItemCount(item.Key);

            if (count < item.Value)
                return false;
        }

        return true;
    }
}
