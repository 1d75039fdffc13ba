/*
 * Lets the player pick an item category and, inside it, an item type and subtype for the auction
 * search, then hands the choice to the auction popup on OK. InitPopup builds one scroll list per
 * category up front with CreateMainType, filling it from the item-type table, and then selects the
 * given category and type pair. Every list entry is named "type,subType". Clicks on entries are
 * parsed from that name, and UpdateSubType highlights the entry whose name matches the stored
 * pair. UpdateMainType shows only the active category's list and moves the selection to that
 * list's "0,0" entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupAuctionFilter : PopupBase
{
    /// <summary>
    /// Category order matches the Button1 to Button7 and Tab1 to Tab7 objects by index; max is the
    /// count that sizes the arrays below.
    /// </summary>
    public enum eMainType
    {
        all = 0,
        equip,
        mineral,
        treasure,
        relic,
        material,
        etc,

        max,
    }
    /// <summary>
    /// Starts at max so the first UpdateMainType call never hits its same-category early return.
    /// </summary>
    eMainType _mainType = eMainType.max;
    /// <summary>
    /// Selected type and subtype; together with _mainType they are what OK sends to the auction
    /// popup.
    /// </summary>
    int _type = 0;
    int _subType = 0;

    UISprite[] _btnSprite = new UISprite[(int)eMainType.max];
    UIButton[] _btn = new UIButton[(int)eMainType.max];
    UIScrollView[] _scrollview = new UIScrollView[(int)eMainType.max];
    UIGrid[] _grid = new UIGrid[(int)eMainType.max];
    GameObject _item = null;
    List<GameObject>[] _itemList = new List<GameObject>[(int)eMainType.max];
    /// <summary>
    /// Label format read once from the prefab's original label text, then used with each entry
    /// caption as argument {0}.
    /// </summary>
    string strSubTypeFormat = string.Empty;

    public PopupAuctionFilter()
    {

    }

    public void InitPopup(byte mainType, int type, int subType)
    {
        _btnSprite[0] = transform.Find("Filter1").Find("Button1").GetComponent<UISprite>();
        _btnSprite[1] = transform.Find("Filter1").Find("Button2").GetComponent<UISprite>();
        _btnSprite[2] = transform.Find("Filter1").Find("Button3").GetComponent<UISprite>();
        _btnSprite[3] = transform.Find("Filter1").Find("Button4").GetComponent<UISprite>();
        _btnSprite[4] = transform.Find("Filter1").Find("Button5").GetComponent<UISprite>();
        _btnSprite[5] = transform.Find("Filter1").Find("Button6").GetComponent<UISprite>();
        _btnSprite[6] = transform.Find("Filter1").Find("Button7").GetComponent<UISprite>();

        _btn[0] = transform.Find("Filter1").Find("Button1").GetComponent<UIButton>();
        _btn[1] = transform.Find("Filter1").Find("Button2").GetComponent<UIButton>();
        _btn[2] = transform.Find("Filter1").Find("Button3").GetComponent<UIButton>();
        _btn[3] = transform.Find("Filter1").Find("Button4").GetComponent<UIButton>();
        _btn[4] = transform.Find("Filter1").Find("Button5").GetComponent<UIButton>();
        _btn[5] = transform.Find("Filter1").Find("Button6").GetComponent<UIButton>();
        _btn[6] = transform.Find("Filter1").Find("Button7").GetComponent<UIButton>();

        // Entry prefab shared by every category list.
        _item = ResManager.GetObject("Prefab/Object/", "Prefab_AuctionFilterItem");

        // All lists are built before any category is selected, so switching categories only
        // toggles visibility.
        for (int i = 0; i < (int)eMainType.max; i++)
        {
            _scrollview[i] = transform.Find("Filter2").Find(string.Format("Tab{0}", i + 1)).GetComponent<UIScrollView>();
            _grid[i] = _scrollview[i].transform.Find("Position").GetComponent<UIGrid>();
            _itemList[i] = new List<GameObject>();
            CreateMainType((eMainType)i);
        }

        // Enum.Parse on the number's text yields the category with that value; for example, 2
        // gives mineral.
        UpdateMainType((eMainType)System.Enum.Parse(typeof(eMainType), mainType.ToString()));
        // UpdateMainType has just set the pair to 0,0, so passing 0,0 here changes nothing
        // further.
        UpdateSubType(type, subType);
    }

    /// <summary>
    /// 메시지.
    /// </summary>
    /// <param name="btn"></param>
    public override void Message(UIButton btn)
    {
        // Category buttons are matched by exact GameObject name. Clicks that match none of them
        // fall through to the entry branch at the end.
        if (btn.gameObject.name.Equals("Close") == true)
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        else if (btn.gameObject.name.Equals("OK") == true)
        {
            GameObject obj = PopupManager.Instance.GetPopup(PopupManager.PopupType.Auction);
            if (null != obj)
            {
                PopupAuction auction = obj.GetComponent<PopupAuction>();
                // Sends the category as a byte together with the selected pair.
                auction.UpdateFilter((byte)_mainType, _type, _subType);
            }
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Button1") == true)
            UpdateMainType(eMainType.all);
        else if (btn.gameObject.name.Equals("Button2") == true)
            UpdateMainType(eMainType.equip);
        else if (btn.gameObject.name.Equals("Button3") == true)
            UpdateMainType(eMainType.mineral);
        else if (btn.gameObject.name.Equals("Button4") == true)
            UpdateMainType(eMainType.treasure);
        else if (btn.gameObject.name.Equals("Button5") == true)
            UpdateMainType(eMainType.relic);
        else if (btn.gameObject.name.Equals("Button6") == true)
            UpdateMainType(eMainType.material);
        else if (btn.gameObject.name.Equals("Button7") == true)
            UpdateMainType(eMainType.etc);
        else if (btn.transform.parent.parent.name.Equals("Position") == true)
        {
            // An entry's button sits under the entry object inside the grid named Position, so its
            // parent's name carries the pair. For example, an entry named "3,12" selects type 3,
            // subtype 12, and the "0,0" entry selects the whole category.
            string[] parse = btn.transform.parent.name.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            int type = int.Parse(parse[0]);
            int subType = int.Parse(parse[1]);
            UpdateSubType(type, subType);
        }
    }

    /// <summary>
    /// 메인타입 선택.
    /// </summary>
    /// <param name="mainType"></param>
    public void UpdateMainType(eMainType mainType)
    {
        // Reselecting the active category keeps the current pair.
        if (_mainType == mainType)
            return;
        _mainType = mainType;

        // Changing category drops the type and subtype so a selection from another tab is not
        // carried over; the new tab's "0,0" entry (the whole category) is selected.
        _subType = 0; //메인타입 변경시  초기화

        // Each category button is blue only when its category is the active one. The color is set
        // both on the sprite shown now and on the button's normal sprite.
        _btnSprite[(int)eMainType.all].spriteName = (_mainType == eMainType.all) ? "bigbt01-blue" : "bigbt01-gray";
        _btnSprite[(int)eMainType.equip].spriteName = (_mainType == eMainType.equip) ? "bigbt01-blue" : "bigbt01-gray";
        _btnSprite[(int)eMainType.mineral].spriteName = (_mainType == eMainType.mineral) ? "bigbt01-blue" : "bigbt01-gray";
        _btnSprite[(int)eMainType.treasure].spriteName = (_mainType == eMainType.treasure) ? "bigbt01-blue" : "bigbt01-gray";
        _btnSprite[(int)eMainType.relic].spriteName = (_mainType == eMainType.relic) ? "bigbt01-blue" : "bigbt01-gray";
        _btnSprite[(int)eMainType.material].spriteName = (_mainType == eMainType.material) ? "bigbt01-blue" : "bigbt01-gray";
        _btnSprite[(int)eMainType.etc].spriteName = (_mainType == eMainType.etc) ? "bigbt01-blue" : "bigbt01-gray";

        _btn[(int)eMainType.all].normalSprite = (_mainType == eMainType.all) ? "bigbt01-blue" : "bigbt01-gray";
        _btn[(int)eMainType.equip].normalSprite = (_mainType == eMainType.equip) ? "bigbt01-blue" : "bigbt01-gray";
        _btn[(int)eMainType.mineral].normalSprite = (_mainType == eMainType.mineral) ? "bigbt01-blue" : "bigbt01-gray";
        _btn[(int)eMainType.treasure].normalSprite = (_mainType == eMainType.treasure) ? "bigbt01-blue" : "bigbt01-gray";
        _btn[(int)eMainType.relic].normalSprite = (_mainType == eMainType.relic) ? "bigbt01-blue" : "bigbt01-gray";
        _btn[(int)eMainType.material].normalSprite = (_mainType == eMainType.material) ? "bigbt01-blue" : "bigbt01-gray";
        _btn[(int)eMainType.etc].normalSprite = (_mainType == eMainType.etc) ? "bigbt01-blue" : "bigbt01-gray";

        for (int i = 0; i < (int)eMainType.max; i++)
        {
            // Only the active category's list stays visible.
            _scrollview[i].gameObject.SetActive(i == (int)_mainType);
        }

        // A value of -1 cannot match the 0,0 request below. So UpdateSubType always gets past its
        // early return and redraws this list's highlights, even if _type was already 0.
        _subType = -1;
        UpdateSubType(0, 0);
    }

    /// <summary>
    /// 메인타입 갱신.
    /// </summary>
    /// <param name="mainType"></param>
    public void CreateMainType(eMainType mainType)
    {
        // Destroys entries from any earlier build, so repeated calls do not stack duplicates.
        foreach (GameObject obj in _itemList[(int)mainType])
            GameObject.Destroy(obj);
        _itemList[(int)mainType].Clear();

        // The first entry, "0,0", stands for the whole category; it starts highlighted with a
        // white label.
        GameObject subObj = NGUITools.AddChild(_grid[(int)mainType].gameObject, _item);
        _itemList[(int)mainType].Add(subObj);
        subObj.name = string.Format("{0},{1}", 0, 0);

        Transform cachedTransform = subObj.transform.Find("Button");
        UISprite cachedSpriteButton = cachedTransform.GetComponent<UISprite>();
        UIButton cachedButton = cachedTransform.GetComponent<UIButton>();
        cachedSpriteButton.spriteName = "bigbt01-blue";
        cachedButton.normalSprite = "bigbt01-blue";

        cachedTransform = cachedTransform.Find("Label");
        UILabel cachedLabelSprite = cachedTransform.GetComponent<UILabel>();
        // The format is read from the first entry made from the prefab, before that entry's text
        // is replaced. It is then kept for all later builds.
        if(string.IsNullOrEmpty(strSubTypeFormat) == true)
            strSubTypeFormat = cachedLabelSprite.text;

        cachedLabelSprite.text = string.Format(strSubTypeFormat, TableManager.String(54201));
        cachedLabelSprite.color = new Color(1, 1, 1, 1);

        SceneDirector.BuildButtonMessage(subObj, this, "Message");

        // The all category holds only the whole-category entry.
        if (mainType == eMainType.all)
        {
        }
        else
        {
            Dictionary<int, DesignItemType> dicSubItem = null;
            // Item types of this category, keyed by integer; the eMainType value is used as the
            // table key.
            TableManager.Instance.GetItemTypeByType().TryGetValue((int)mainType, out dicSubItem);

            foreach (KeyValuePair<int, DesignItemType> subType in dicSubItem)
            {
                subObj = NGUITools.AddChild(_grid[(int)mainType].gameObject, _item);
                _itemList[(int)mainType].Add(subObj);
                // The name stores the pair from the table row, which Message and UpdateSubType
                // parse back.
                subObj.name = string.Format("{0},{1}", subType.Value._mainType, subType.Value._subType);
                
                cachedTransform = subObj.transform.Find("Button");
                cachedSpriteButton = cachedTransform.GetComponent<UISprite>();
                cachedButton = cachedTransform.GetComponent<UIButton>();
                cachedSpriteButton.spriteName = "bigbt01-gray";
                cachedButton.normalSprite = "bigbt01-gray";

                cachedTransform = cachedTransform.Find("Label");
                cachedLabelSprite = cachedTransform.GetComponent<UILabel>();

                cachedLabelSprite.text = string.Format(strSubTypeFormat, TableManager.String(subType.Value._subLanguageId));
                // Unselected entries get a gray button and a gray label.
                cachedLabelSprite.color = new Color(120.0f / 255.0f, 120.0f / 255.0f, 120.0f / 255.0f, 1);

                SceneDirector.BuildButtonMessage(subObj, this, "Message");
            }
        }

        // A trailing entry named "-1,-1" is laid out by Reposition and ResetPosition and only then
        // deactivated. Its name is parsed like the others, so it stays gray unless the pair is
        // -1,-1.
        subObj = NGUITools.AddChild(_grid[(int)mainType].gameObject, _item);
        _itemList[(int)mainType].Add(subObj);
        subObj.name = string.Format("{0},{1}", -1, -1);
        _grid[(int)mainType].Reposition();
        _scrollview[(int)mainType].ResetPosition();

        subObj.SetActive(false);
    }

    /// <summary>
    /// 서브아이템 갱신.
    /// </summary>
    /// <param name="type"></param>
    /// <param name="subType"></param>
    public void UpdateSubType(int type, int subType)
    {
        // Skips the redraw when the pair is unchanged.
        if (_type == type
            && _subType == subType)
            return;

        _type = type;
        _subType = subType;

        // Scans only the active category's entries, including the hidden trailing one.
        foreach (GameObject obj in _itemList[(int)_mainType])
        {
            Transform cachedTransform = obj.transform.Find("Button");
            UISprite cachedSpriteButton = cachedTransform.GetComponent<UISprite>();
            UIButton cachedButton = cachedTransform.GetComponent<UIButton>();
            UILabel cachedLabelSprite = cachedTransform.Find("Label").GetComponent<UILabel>();

            string[] name = obj.name.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            int thisType = int.Parse(name[0]);
            int thisSubType = int.Parse(name[1]);
            // An entry whose name equals the stored pair is highlighted; every other entry turns
            // gray.
            if (thisType == _type && thisSubType == _subType)
            {
                cachedSpriteButton.spriteName = "bigbt01-blue";
                cachedButton.normalSprite = "bigbt01-blue";
                cachedLabelSprite.color = new Color(1, 1, 1, 1);
            }
            else
            {
                cachedSpriteButton.spriteName = "bigbt01-gray";
                cachedButton.normalSprite = "bigbt01-gray";
                cachedLabelSprite.color = new Color(120.0f / 255.0f, 120.0f / 255.0f, 120.0f / 255.0f, 1);
            }
        }
    }
}
