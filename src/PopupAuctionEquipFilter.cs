/*
 * Edits the auction's equipment search options on a private copy of the shared game-data filter: a
 * price range, an upgrade range and an enchant state. It writes that copy back only when OK is
 * pressed. InitPopup must run first, because it takes the copy, binds the four text inputs to
 * their change handlers and collects the enchant buttons. Each input handler parses its text into
 * the copy, switches that range on, and redraws labels and sprites through UpdateFilterInfoMin or
 * UpdateFilterInfoMax. Message handles the buttons: Close drops the copy, while OK orders each
 * range, stores the copy and asks the auction popup to refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupAuctionEquipFilter : PopupBase
{
    UIButton _btnEnablePrice = null;
    UIInput _minPriceInput = null;
    UIInput _maxPriceInput = null;
    UIButton _btnEnableUpgrade = null;
    UIInput _minUpgradeInput = null;
    UIInput _maxUpgradeInput = null;
    /// <summary>
    /// Working copy edited by the popup; the shared filter in game data is written only by the OK
    /// branch of Message, so closing any other way discards these edits.
    /// </summary>
    AuctionFilter _changeFilter = new AuctionFilter();

    /// <summary>
    /// Enchant buttons, indexed by the integer value of AuctionFilter.EnchantFilter and filled in
    /// InitPopup.
    /// </summary>
    List<UIButton> _enchantFilter = new List<UIButton>();

    public PopupAuctionEquipFilter()
    {
    }

    public void InitPopup()
    {
        // The values are copied into the working filter instead of referencing the shared one, so
        // edits stay local until OK.
        _changeFilter.Copy(Global.Instance._GameData._auctionFilter);

        EventDelegate delegateTemp;
        Transform tr = transform.Find("PriceFilter");
        _btnEnablePrice = tr.Find("EnablePrice").GetComponent<UIButton>();
        _minPriceInput = tr.Find("MinimumPrice").GetComponent<UIInput>();
        _minPriceInput.defaultText = TableManager.String(54335);
        // Clearing before adding leaves a single handler on the input. EventDelegate binds by
        // method name, so the handler methods must keep these names.
        _minPriceInput.onChange.Clear();
        delegateTemp = new EventDelegate(this, "OnSubmitMinPrice");
        _minPriceInput.onChange.Add(delegateTemp);
        _maxPriceInput = tr.Find("MaximumPrice").GetComponent<UIInput>();
        _maxPriceInput.defaultText = TableManager.String(54336);
        _maxPriceInput.onChange.Clear();
        delegateTemp = new EventDelegate(this, "OnSubmitMaxPrice");
        _maxPriceInput.onChange.Add(delegateTemp);

        tr = transform.Find("UpgradeFilter");
        _btnEnableUpgrade = tr.Find("EnableUpgrade").GetComponent<UIButton>();
        _minUpgradeInput = tr.Find("MinimumUpgrade").GetComponent<UIInput>();
        _minUpgradeInput.defaultText = TableManager.String(54338);
        _minUpgradeInput.onChange.Clear();
        delegateTemp = new EventDelegate(this, "OnSubmitMinUpgrade");
        _minUpgradeInput.onChange.Add(delegateTemp);
        _maxUpgradeInput = tr.Find("MaximumUpgrade").GetComponent<UIInput>();
        _maxUpgradeInput.defaultText = TableManager.String(54339);
        _maxUpgradeInput.onChange.Clear();
        delegateTemp = new EventDelegate(this, "OnSubmitMaxUpgrade");
        _maxUpgradeInput.onChange.Add(delegateTemp);

        tr = transform.Find("EnchantFilter").Find("BG");
        // The add order must follow the integer values of EnchantFilter, because
        // UpdateEnchantFilter indexes this list by each value cast to int.
        _enchantFilter.Add(tr.Find("EnchantAll").GetComponent<UIButton>());
        _enchantFilter.Add(tr.Find("EnchantOnly").GetComponent<UIButton>());
        _enchantFilter.Add(tr.Find("EnchantNo").GetComponent<UIButton>());

        // Both calls are needed to fill all four labels; each one also redraws the toggle and
        // enchant buttons.
        UpdateFilterInfoMin();
        UpdateFilterInfoMax();
    }

    /// <summary>
    /// Shows the lower bounds. An enabled range shows its stored number and a disabled range shows
    /// the placeholder from the string table; then the toggle and enchant sprites are redrawn.
    /// </summary>
    public void UpdateFilterInfoMin()
    {
        string strTemp = string.Empty;
        if (_changeFilter._enablePrice == true)
        {
            strTemp = _changeFilter._minPrice.ToString();
            if (string.IsNullOrEmpty(strTemp) == false)
                _minPriceInput.label.text = strTemp;
        }
        else
            _minPriceInput.label.text = TableManager.String(54335);

        if (_changeFilter._enableUpgrade == true)
        {
            strTemp = _changeFilter._minUpgrade.ToString();
            if (string.IsNullOrEmpty(strTemp) == false)
                _minUpgradeInput.label.text = strTemp;
        }
        else
            _minUpgradeInput.label.text = TableManager.String(54338);

        UpdateEnableButton();
        UpdateEnchantFilter();
    }

    /// <summary>
    /// Same as UpdateFilterInfoMin, but for the upper bounds and their placeholders.
    /// </summary>
    public void UpdateFilterInfoMax()
    {
        string strTemp = string.Empty;
        if (_changeFilter._enablePrice == true)
        {
            strTemp = _changeFilter._maxPrice.ToString();
            if (string.IsNullOrEmpty(strTemp) == false)
                _maxPriceInput.label.text = strTemp;
        }
        else
            _maxPriceInput.label.text = TableManager.String(54336);

        if (_changeFilter._enableUpgrade == true)
        {
            strTemp = _changeFilter._maxUpgrade.ToString();
            if (string.IsNullOrEmpty(strTemp) == false)
                _maxUpgradeInput.label.text = strTemp;
        }
        else
            _maxUpgradeInput.label.text = TableManager.String(54339);

        UpdateEnableButton();
        UpdateEnchantFilter();
    }

    void UpdateEnableButton()
    {
        // Blue marks an enabled range and gray a disabled one.
        _btnEnablePrice.normalSprite = (_changeFilter._enablePrice == true) ? "bigbt01-blue" : "bigbt01-gray";
        _btnEnableUpgrade.normalSprite = (_changeFilter._enableUpgrade == true) ? "bigbt01-blue" : "bigbt01-gray";
    }

    void UpdateEnchantFilter()
    {
        UIButton btnTemp = null;
        // Walks the three enchant states; only the button of the chosen state turns blue.
        for (AuctionFilter.EnchantFilter ench = AuctionFilter.EnchantFilter.All; (int)ench < 3; ench++)
        {
            btnTemp = _enchantFilter[(int)ench];
            if (_changeFilter._enchantFilter == ench)
                btnTemp.normalSprite = "bigbt01-blue";
            else
                btnTemp.normalSprite = "bigbt01-gray";
        }
    }

    /// <summary>
    /// 최초가격 엔터.
    /// </summary>
    public void OnSubmitMinPrice()
    {
        // Runs on each change of the input and reads the label text. Empty or unparsable text sets
        // the minimum to 0 and leaves the enable flag as it is. A number such as 1500 is stored,
        // switches the price range on and redraws the lower labels, so the label then shows the
        // number as long.ToString prints it.
        string strTemp = _minPriceInput.label.text;
        if (string.IsNullOrEmpty(strTemp) == true)
            _changeFilter._minPrice = 0;
        else
        {
            long nIndex = 0;
            if (long.TryParse(strTemp, out nIndex) == false)
                _changeFilter._minPrice = 0;
            else
            {
                _changeFilter._minPrice = nIndex;
                _changeFilter._enablePrice = true;
                UpdateFilterInfoMin();
            }
        }

        // Syncs the input value with the label text, which UpdateFilterInfoMin may have just
        // rewritten.
        _minPriceInput.value = _minPriceInput.label.text;
    }

    /// <summary>
    /// 최대가격 엔터.
    /// </summary>
    public void OnSubmitMaxPrice()
    {
        // Mirror of OnSubmitMinPrice for the upper bound, redrawing through UpdateFilterInfoMax.
        string strTemp = _maxPriceInput.label.text;
        if (string.IsNullOrEmpty(strTemp) == true)
            _changeFilter._maxPrice = 0;
        else
        {
            long nIndex = 0;
            if (long.TryParse(strTemp, out nIndex) == false)
                _changeFilter._maxPrice = 0;
            else
            {
                _changeFilter._maxPrice = nIndex;
                _changeFilter._enablePrice = true;
                UpdateFilterInfoMax();
            }
        }

        _maxPriceInput.value = _maxPriceInput.label.text;
    }



    /// <summary>
    /// 최초 강화도 엔터.
    /// </summary>
    public void OnSubmitMinUpgrade()
    {
        // Works like the price handlers but parses a byte, so only 0 to 255 is accepted. Input
        // such as 300 or -1 fails to parse and sets the minimum to 0.
        string strTemp = _minUpgradeInput.label.text;
        if (string.IsNullOrEmpty(strTemp) == true)
            _changeFilter._minUpgrade = 0;
        else
        {
            byte nIndex = 0;
            if (byte.TryParse(strTemp, out nIndex) == false)
                _changeFilter._minUpgrade = 0;
            else
            {
                _changeFilter._minUpgrade = nIndex;
                _changeFilter._enableUpgrade = true;
                UpdateFilterInfoMin();
            }
        }

        _minUpgradeInput.value = _minUpgradeInput.label.text;
    }

    /// <summary>
    /// 최대 강화도 엔터.
    /// </summary>
    public void OnSubmitMaxUpgrade()
    {
        // Byte-parsed mirror of OnSubmitMinUpgrade for the upper upgrade bound.
        string strTemp = _maxUpgradeInput.label.text;
        if (string.IsNullOrEmpty(strTemp) == true)
            _changeFilter._maxUpgrade = 0;
        else
        {
            byte nIndex = 0;
            if (byte.TryParse(strTemp, out nIndex) == false)
                _changeFilter._maxUpgrade = 0;
            else
            {
                _changeFilter._maxUpgrade = nIndex;
                _changeFilter._enableUpgrade = true;
                UpdateFilterInfoMax();
            }
        }
        _maxUpgradeInput.value = _maxUpgradeInput.label.text;
    }

    /// <summary>
    /// 메시지.
    /// </summary>
    /// <param name="btn"></param>
    public override void Message(UIButton btn)
    {
        // Buttons are told apart by GameObject name, so these strings must match the names in the
        // popup hierarchy.
        if (btn.gameObject.name.Equals("Close") == true)
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        else if(btn.gameObject.name.Equals("OK") == true)
        {
            // Raises a maximum that is below its minimum: a minimum of 500 with a maximum of 100
            // becomes 500 and 500. A maximum left at 0 with a minimum set is raised the same way.
            if (_changeFilter._maxPrice < _changeFilter._minPrice)
                _changeFilter._maxPrice = _changeFilter._minPrice;

            if (_changeFilter._maxUpgrade < _changeFilter._minUpgrade)
                _changeFilter._maxUpgrade = _changeFilter._minUpgrade;

            // This is the only place where the shared filter is overwritten.
            Global.Instance._GameData._auctionFilter.Copy(_changeFilter);

            // The auction popup may not be open; in that case only the stored filter changes.
            PopupAuction popupAuction = PopupManager.Instance.GetPopupScript<PopupAuction>(PopupManager.PopupType.Auction);
            if (popupAuction != null)
                popupAuction.UpdateEquipFilter();

            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("EnablePrice") == true)
        {
            // Turning a range off also zeroes both of its bounds, so re-enabling it later starts
            // from 0.
            _changeFilter._enablePrice = !_changeFilter._enablePrice;
            if (_changeFilter._enablePrice == false)
            {
                _changeFilter._minPrice = 0;
                _changeFilter._maxPrice = 0;
            }
            UpdateFilterInfoMin();
            UpdateFilterInfoMax();
        }
        else if (btn.gameObject.name.Equals("EnableUpgrade") == true)
        {
            _changeFilter._enableUpgrade = !_changeFilter._enableUpgrade;
            if (_changeFilter._enableUpgrade == false)
            {
                _changeFilter._minUpgrade = 0;
                _changeFilter._maxUpgrade = 0;
            }
            UpdateFilterInfoMin();
            UpdateFilterInfoMax();
        }
        else if (btn.gameObject.name.Equals("EnchantAll") == true)
        {
            // Only the enchant button sprites need redrawing here.
            _changeFilter._enchantFilter = AuctionFilter.EnchantFilter.All;
            UpdateEnchantFilter();
        }
        else if (btn.gameObject.name.Equals("EnchantOnly") == true)
        {
            _changeFilter._enchantFilter = AuctionFilter.EnchantFilter.OnlyEnchant;
            UpdateEnchantFilter();
        }
        else if(btn.gameObject.name.Equals("EnchantNo") == true)
        {
            _changeFilter._enchantFilter = AuctionFilter.EnchantFilter.NotEnchant;
            UpdateEnchantFilter();
        }
    }
}
