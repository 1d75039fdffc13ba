/*
 * Runs a shop popup for building either a camp or a suppressor on one world, split into Camp and
 * ETC tabs. InitPopup caches the world's inventory record and design row, loads prefabs and
 * labels, and fills both card grids through InitList before opening the Camp tab. Switching tabs
 * through UpdateCampList selects the first card of the visible grid, and selecting a card fills
 * the shared FacilityInfo panel through UpdateCampInfo or UpdateEtcInfo. On Construct, the
 * matching CheckConfirm chain must pass before a construct request is sent. _tab and _selectedCard
 * are the state that tab switching, card selection and construction share.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class PopupCampShop : PopupBase {
    /// <summary>
    /// None is only the value before InitPopup opens the Camp tab; with it, FirstSelect selects
    /// nothing and both lists are hidden.
    /// </summary>
    public enum Tab
    {
        None = 0,
        Camp = 1,
        Etc = 2,
    }

    Tab _tab = Tab.None;
    /// <summary>
    /// Stays 0 when InitPopup returns early on a negative ID; CheckIntimacy reads this rather than
    /// _world._worldId.
    /// </summary>
    int _worldID = 0;

    /// <summary>
    /// Treated as possibly null: the info panels and both confirm chains test it before reading
    /// world fields.
    /// </summary>
    World _world;
    DesignWorld _designWorld;

    UIScrollView _campScrollView;
    UIScrollView _etcScrollView;

    UILabel _money;
    UILabel _cash;

    GameObject _prefabCampShopCard;
    GameObject _prefabCampItem;
    
    /// <summary>
    /// Holds the "Select" highlight child of the chosen card, not the card itself, so Message reads
    /// its parent's name to get the camp ID.
    /// </summary>
    Transform _selectedCard;

    public void InitPopup(int selectWorldID) {

        // A negative ID returns before any reference, grid or tab is set up, leaving the popup
        // empty.
        if (selectWorldID < 0) return;

        _worldID = selectWorldID;
        _world = Global.Instance.GetInventory().GetWorld(_worldID);
        _designWorld = TableManager.Instance.GetWorld(_worldID);

        _prefabCampShopCard = ResManager.GetObject("Prefab/Object/", "Prefab_CampShopCard");
		_prefabCampItem = ResManager.GetObject("Prefab/Object/", "Prefab_CampItem");
		
		_money = transform.Find("Money").Find("Count").GetComponent<UILabel>();
		_cash = transform.Find("Cash").Find("Count").GetComponent<UILabel>();

		_campScrollView = transform.Find("CampList").Find("ScrollView").GetComponent<UIScrollView>();
        _etcScrollView = transform.Find("ETCList").Find("ScrollView").GetComponent<UIScrollView>();

        // The MENUOPEN_SUPPRESSOR config is parsed as an honor index; zero or below always hides
        // the ETC tab, otherwise the tab appears only when the player's honor index reaches it,
        // e.g. config 3 with player index 2 stays hidden. int.Parse throws if the config is not
        // numeric.
        int honorIndex = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_SUPPRESSOR"));
        if( 0 < honorIndex )
        {
            DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            transform.Find("TabETC").gameObject.SetActive( honorIndex <= honor._index );
        }
        else
        {
            transform.Find("TabETC").gameObject.SetActive( false );
        }

		// Must run before UpdateCampList, because FirstSelect takes child 0 of the grid that
		// InitList fills.
		InitList();

		UpdateMoneyInfo();

		UpdateCampList(Tab.Camp);
	}

	/// <summary>
	/// Public and null-checked so it can refresh the labels before or after InitPopup has found
	/// them.
	/// </summary>
	public void UpdateMoneyInfo() {
		if (null != _money) {
			_money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
		}

        if( null != _cash )
        {
            // Cash shows paid plus event cash combined, e.g. 1000 and 250 display as 1,250 under
            // the N0 format.
            _cash.text = string.Format( "{0:N0}", ( Global.Instance._GameData._cash + Global.Instance._GameData._eventCash ) );
        }
    }

    void InitList()
    {
        UIGrid grid = _campScrollView.transform.Find( "Grid" ).GetComponent<UIGrid>();
        // Clears earlier cards so rebuilding the list does not duplicate them.
        Util.RemoveChild( grid.transform, true );

        // Camps buildable in this world's group come first, the rest after; see
        // GetDesignSortWorldCampList.
        List<DesignWorldCamp> cardDataList = GetDesignSortWorldCampList( _designWorld._group );

        foreach( DesignWorldCamp designCamp in cardDataList )
        {
            AddCampCard( grid, designCamp );
        }

        // Lays out the grid once, after every card has been added.
        grid.Reposition();


        // The ETC grid always holds exactly one card, named SuppressorCard, built from the world's
        // suppressor data rather than a camp row.
        grid = _etcScrollView.transform.Find("Grid").GetComponent<UIGrid>();
        Util.RemoveChild(grid.transform, true);
        {
            GameObject cardInstance = NGUITools.AddChild( grid.gameObject, _prefabCampShopCard);
            cardInstance.name = "SuppressorCard";

            GameObject campItemInstance = NGUITools.AddChild( cardInstance.transform.Find("CampPosition").gameObject, _prefabCampItem);

            Transform iconObj = campItemInstance.transform.Find("CampIcon");

            UISprite icon = iconObj.Find( "Icon" ).GetComponent<UISprite>();
            icon.atlas  = ResManager.GetAtlas("Popup/Atlas/", "Prefab_Popup_DungeonIcon_Atlas");
            icon.spriteName = "Suppressor";

            UILabel name = iconObj.Find("Name").GetComponent<UILabel>();
            name.text = TableManager.String(106521);

            UILabel level = iconObj.Find("Lv").GetComponent<UILabel>();
            // The suppressor card shows no level, unlike camp cards, which show 1.
            level.text = "";

            UILabel cost = cardInstance.transform.Find( "Cost" ).GetComponent<UILabel>();
            // Uses the raw suppressor price, without the industry adjustment camp prices get in
            // GetCampBuildPrice.
            cost.text = string.Format( "{0:N0}", _designWorld._suppressorBuildPrice );

            SceneDirector.BuildButtonMessage( cardInstance, this, "SelectEtcCard" );
        }
        grid.Reposition();
    }

    /// <summary>
    /// Hides the old highlight, toggles the On/Off art of both tab buttons and the two lists, then
    /// auto-selects the first card of the shown tab.
    /// </summary>
    private void UpdateCampList(Tab tab)
    {
        if ( null != _selectedCard ) _selectedCard.gameObject.SetActive(false);

		_tab = tab;

		bool showCampTab = (_tab == Tab.Camp);
		transform.Find("TabCamp").Find("On").gameObject.SetActive( showCampTab );
        transform.Find("TabCamp").Find("Off").gameObject.SetActive(!showCampTab);

        bool showEtcTab = (_tab == Tab.Etc);
        transform.Find("TabETC").Find("On").gameObject.SetActive( showEtcTab );
        transform.Find("TabETC").Find("Off").gameObject.SetActive(!showEtcTab);
        
        transform.Find("CampList").gameObject.SetActive( showCampTab );
        transform.Find("ETCList").gameObject.SetActive(  showEtcTab );

		FirstSelect();
	}

    /// <summary>
    /// Requires at least one card in the chosen grid; Transform.GetChild(0) throws on an empty
    /// grid.
    /// </summary>
    void FirstSelect()
    {
        Transform tab = null;
        if ( _tab == Tab.Camp )
        {
            tab = _campScrollView.transform.Find( "Grid" );
            Transform child = tab.GetChild( 0 );

            SelectCampCard( child.GetComponent<UIButton>() );
        }
        else if ( _tab == Tab.Etc )
        {
            tab = _etcScrollView.transform.Find("Grid");

            Transform child = tab.GetChild(0);

            SelectEtcCard(child.GetComponent<UIButton>());
        }
    }

    /// <summary>
    /// Rebuilds the info panel for one camp, appending one condition line per check; unmet
    /// conditions are wrapped in [FF0000]...[-], NGUI's red colour markup.
    /// </summary>
    private void UpdateCampInfo(int campId)
    {
        DesignWorldCamp designCamp = TableManager.Instance.GetDesignWorldCamp( campId );

        Transform infoTransform = transform.Find("FacilityInfo");

        UILabel name = infoTransform.Find("Name").GetComponentInChildren<UILabel>();
        name.text = TableManager.String(designCamp._name);

        UILabel desc = infoTransform.Find( "CampDesc" ).GetComponentInChildren<UILabel>();
        DesignWorldGroup designWorldGroup = TableManager.Instance.GetWorldGroup( designCamp._buildWorldGroup );
        // The description format gets the name of the world group the camp can be built in as its
        // {0} argument.
        desc.text = string.Format( TableManager.String( designCamp._description ), TableManager.String( designWorldGroup._name ) );

        Transform conditionTransform = infoTransform.Find("Condition");

        UILabel condition = conditionTransform.Find("Condition").GetComponent<UILabel>();
        condition.text = "";

        int campCountLimit = Util.getMaxCampCount();
        int campListCount = Global.Instance.GetInventory().GetWorldCampList().Count;
        string value = "";
        // Shown red once the limit is reached, e.g. 3 camps with a limit of 5 stays plain, 5 of 5
        // turns red.
        if ( CheckMaxCount() ) value =  string.Format( TableManager.String(51603), campListCount, campCountLimit);
        else                   value =  string.Format("[FF0000]" + TableManager.String(51603) + "[-]", campListCount, campCountLimit);

        string limitedCampCount = string.Format("{0} {1}", TableManager.String(51602), value);
        condition.text += limitedCampCount;


        int nowWorldCount = Global.Instance.GetInventory().GetSearchWorldCount();
        int maxWorldCount = Global.Instance.GetInventory().GetMaxSearchWorldCount();
        // The searched-world line turns red at or above the maximum, matching the last check in
        // CheckConfirm.
        if( nowWorldCount >= maxWorldCount )
        {
            condition.text += string.Format("\n{0} [FF0000]{1}/{2}[-]", TableManager.String(51612), nowWorldCount, maxWorldCount);
        }

        else
        {
            condition.text += string.Format("\n{0} {1}/{2}", TableManager.String(51612), nowWorldCount, maxWorldCount);
        }
       


        // The intimacy, found-monster and searching lines appear only when the world exists and
        // the inventory reports it as searchable.
        if (_world != null && Global.Instance.GetInventory().PossibleSearchWorld(_world._worldId))
        {
            int intimacyID = TableManager.Instance.GetIntimacyID( _world._worldId, _world._intimacy );
            string intimacyName = TableManager.Instance.GetIntimacyString( intimacyID );

            if (CheckIntimacy()) value = string.Format(TableManager.String(51605), intimacyName);
            else                 value = string.Format("[FF0000]" + TableManager.String(51605) + "[-]", intimacyName);
            condition.text += string.Format("\n{0} {1}", TableManager.String(51604), value);

            // The appended [-] closes an NGUI colour tag after the found-monster and searching
            // texts.
            if (IsFindMonster()) value = TableManager.String(51608) + "[-]";
            else                 value = TableManager.String(51607);
            string findMonster = string.Format(TableManager.String(51606), value);
            condition.text = condition.text + "\n" + findMonster;

            if (IsSearching()) value = TableManager.String(51611) + "[-]";
            else               value = TableManager.String(51610);
            string exploring = string.Format(TableManager.String(51609), value);
            condition.text = condition.text + "\n" + exploring;
        }

        UILabel price = infoTransform.Find("Cost").Find("Cost").GetComponent<UILabel>();
        // Uses the same adjusted price as the card's cost label and CheckCost.
        price.text = string.Format("{0:N0}", GetCampBuildPrice( campId ));
    }

    /// <summary>
    /// Fills the same FacilityInfo panel for the suppressor; it shows an honor requirement line
    /// instead of the camp-count and searched-world lines.
    /// </summary>
    private void UpdateEtcInfo()
    {
        Transform infoTransform = transform.Find("FacilityInfo");

        UILabel name = infoTransform.Find("Name").GetComponentInChildren<UILabel>();
        name.text = TableManager.String(106521);

        UILabel desc = infoTransform.Find("CampDesc").GetComponentInChildren<UILabel>();
        desc.text = TableManager.String(106529);

        Transform conditionTransform = infoTransform.Find("Condition");

        UILabel condition = conditionTransform.Find("Condition").GetComponent<UILabel>();
        condition.text = "";

        string value = "";

        int honorIndex = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_SUPPRESSOR"));
        if( 0 < honorIndex )
        {
            DesignHonor designHonor = TableManager.Instance.GetDesignHonor(honorIndex);
            DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            // Red when the player's current honor index is below the one the config requires.
            if (honor._index < designHonor._index) value = string.Format("[ff0000]{0} {1}[-]", TableManager.String(designHonor._name), TableManager.String(designHonor._subName));
            else value = string.Format("{0} {1}", TableManager.String(designHonor._name), TableManager.String(designHonor._subName));

            // Assigns rather than appends, so the honor line is always the first line; the nested
            // format yields "label: value".
            condition.text = string.Format("{0}", string.Format("{0}: {1}", TableManager.String(50302), value));
        }

        if (_world != null && Global.Instance.GetInventory().PossibleSearchWorld(_world._worldId))
        {
            int intimacyID = TableManager.Instance.GetIntimacyID(_world._worldId, _world._intimacy);
            string intimacyName = TableManager.Instance.GetIntimacyString(intimacyID);

            if (CheckIntimacy()) value = string.Format(TableManager.String(51605), intimacyName);
            else value = string.Format("[FF0000]" + TableManager.String(51605) + "[-]", intimacyName);
            condition.text += string.Format("\n{0} {1}", TableManager.String(51604), value);

            if (IsFindMonster()) value = TableManager.String(51608) + "[-]";
            else value = TableManager.String(51607);
            string findMonster = string.Format(TableManager.String(51606), value);
            condition.text = condition.text + "\n" + findMonster;

            if (IsSearching()) value = TableManager.String(51611) + "[-]";
            else value = TableManager.String(51610);
            string exploring = string.Format(TableManager.String(51609), value);
            condition.text = condition.text + "\n" + exploring;
        }

        UILabel price = infoTransform.Find("Cost").Find("Cost").GetComponent<UILabel>();
        // Matches the ETC card's unadjusted suppressor price.
        price.text = string.Format("{0:N0}", _designWorld._suppressorBuildPrice);
    }

	/// <summary>
	/// Dispatches by button name; Construct acts on whichever tab is open, and tab buttons are
	/// recognised by their parent's name.
	/// </summary>
	public override void Message(UIButton btn){
        if (btn.gameObject.name.Equals("Construct"))
        {
            if( _tab == Tab.Camp )
            {
                // The parent card was named with the camp ID in AddCampCard, so int.Parse relies
                // on that naming.
                int campID = int.Parse(_selectedCard.parent.name);
                if (CheckConfirm(campID))
                {
                    // Reached only after CheckConfirm, whose first check rejects a null _world, so
                    // the world fields below can be read.
                    WWWConstructWorldCamp www = WebConnector.Instance.Add<WWWConstructWorldCamp>();
                    www._inputParam._campId = int.Parse(_selectedCard.parent.name);
                    www._inputParam._worldIdx = _world._idx;
                    www._inputParam._worldId = _world._worldId;

                    www.Req();
                }
            }
            else if( _tab == Tab.Etc )
            {
                if (CheckConfirmSuppressor())
                {
                    WWWConstructSuppressor www = WebConnector.Instance.Add<WWWConstructSuppressor>();
                    www._inputParam._worldIdx = _world._idx;
                    www._inputParam._worldId = _world._worldId;
                    // The suppressor ID sent is always 0.
                    www._inputParam._suppressorId = 0;

                    www.Req();
                }
            }
        }
        else if( btn.gameObject.name.Equals("Close") )
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
		else if( null != btn.transform.parent )
		{
			if (btn.transform.parent.name.Equals("TabCamp")) UpdateCampList(Tab.Camp);
            else if(btn.transform.parent.name.Equals("TabETC")) UpdateCampList( Tab.Etc );
        }
	}

    bool IsSearching()
    {
        // A positive _charIdx counts as searching and blocks both kinds of construction.
        return _world._charIdx > 0;
    }

    bool IsFindMonster()
    {
        return _world._findMonsterId > 0;
    }

    bool CheckMaxCount()
    {
        // True only while the camp count is strictly below the limit, e.g. 4 of 5 passes and 5 of
        // 5 fails.
        int count = Global.Instance.GetInventory().GetWorldCampList().Count;
        int maxCount = Util.getMaxCampCount();
        return (count < maxCount);
    }

    bool CheckIntimacy()
    {
        // Passes when the intimacy ID for this world and intimacy value is 5 or more.
        int intimacyID = TableManager.Instance.GetIntimacyID(_worldID, _world._intimacy);
        return (intimacyID >= 5);
    }

    bool HasCamp()
    {
        return _world._campId > 0;
    }

    bool HasSuppressor()
    {
        return _world._suppressorIdx > 0;
    }

    bool CheckCost(int campId)
    {
        // Compares the industry-adjusted camp price against the player's gold.
        return GetCampBuildPrice( campId ) <= Global.Instance._GameData.gold;
    }

    bool CheckCostSuppressor()
    {
        return _designWorld._suppressorBuildPrice <= Global.Instance._GameData.gold;
    }

    bool CheckArea( int campId )
    {
        DesignWorldCamp designCamp = TableManager.Instance.GetDesignWorldCamp( campId );
        // A camp is buildable only in the world group named by its own build group.
        return _designWorld._group == designCamp._buildWorldGroup;
    }

    bool CheckHonor()
    {
        DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        // Passes when the configured honor index is at or below the player's; InitPopup applies
        // the same comparison when showing the ETC tab.
        int designIndex = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_SUPPRESSOR"));

        return (designIndex <= honor._index);
    }

    /// <summary>
    /// Adds one camp card named by its camp ID; cards for other world groups get the Disable
    /// overlay but still route clicks to SelectCampCard.
    /// </summary>
    void AddCampCard( UIGrid grid, DesignWorldCamp designCamp )
    {
        DesignWorldCamp designWorldCamp = TableManager.Instance.GetDesignWorldCamp( designCamp._id );

        GameObject cardInstance = NGUITools.AddChild(grid.gameObject, _prefabCampShopCard);
        cardInstance.name = "" + designCamp._id;

        GameObject campItemInstance = NGUITools.AddChild(cardInstance.transform.Find("CampPosition").gameObject, _prefabCampItem);

        Transform iconObj = campItemInstance.transform.Find("CampIcon");

        UISprite icon = iconObj.Find( "Icon" ).GetComponent<UISprite>();
        // Icon atlas, folder and sprite all come from the camp's design row.
        icon.atlas  = ResManager.GetAtlas( designWorldCamp._folder, designWorldCamp._atlas);
        icon.spriteName = designWorldCamp._image;

        UILabel name = iconObj.Find("Name").GetComponent<UILabel>();
        name.text = TableManager.String(designWorldCamp._name);

        UILabel level = iconObj.Find("Lv").GetComponent<UILabel>();
        // A newly built camp starts at level 1, so every shop card shows 1.
        level.text = "1";

        UILabel cost = cardInstance.transform.Find("Cost").GetComponent<UILabel>();
        cost.text = string.Format("{0:N0}", GetCampBuildPrice( designCamp._id ));

        if ( _designWorld._group != designWorldCamp._buildWorldGroup )
        {
            Transform disable = cardInstance.transform.Find("Disable");
            disable.gameObject.SetActive( true );
        }

        SceneDirector.BuildButtonMessage( cardInstance, this, "SelectCampCard" );
    }

    /// <summary>
    /// Checks run in a fixed order and only the first failure's message is shown for 1 second, e.g.
    /// a world that already has a camp and is also searching reports only the has-camp text.
    /// Returns true when no check failed.
    /// </summary>
    bool CheckConfirm(int campId)
    {
        string str = string.Empty;

        // Read before the null test since these counts come from the inventory, not from _world.
        int nowWorldCount = Global.Instance.GetInventory().GetSearchWorldCount();
        int maxWorldCount = Global.Instance.GetInventory().GetMaxSearchWorldCount();
        // Must stay first so the later checks can read _world without a null test.
        if (null == _world) {
            str = TableManager.String(51009);
        } else if (HasCamp()) {
            str = TableManager.String(53622);
        } else if( HasSuppressor() ) {
            str = TableManager.String(53710);
        }else if (!CheckMaxCount()) {
            str = TableManager.String(53623);
        } else if (!CheckArea(campId)) {
            str = TableManager.String(53651);
        } else if (!CheckIntimacy()) {
            str = TableManager.String(53624);
        } else if (!CheckCost(campId)) {
            str = TableManager.String(53625);
        } else if( IsSearching() ) {
            str = TableManager.String(53626);
        } else if( IsFindMonster() ) {
            str = TableManager.String(53627);
        } 
        else if (nowWorldCount >= maxWorldCount) {
            str = TableManager.String(51613);
        }

        if (str.Length > 0)
        {
            InstanceMsg.Instance.AddMsg(str, InstanceMsg.Position.Center, 1.0f);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Same first-failure scheme as CheckConfirm, but it adds honor and stability checks and skips
    /// the camp-count, area and searched-world checks.
    /// </summary>
    bool CheckConfirmSuppressor()
    {
        string str = string.Empty;

        if (null == _world)
        {
            str = TableManager.String(51009);
        }
        else if (HasCamp())
        {
            str = TableManager.String(53622);
        }
        else if (HasSuppressor())
        {
            str = TableManager.String(53710);
        }
        else if (!CheckIntimacy())
        {
            str = TableManager.String(53624);
        }
        else if (!CheckCostSuppressor())
        {
            str = TableManager.String(53625);
        }
        else if (IsSearching())
        {
            str = TableManager.String(53626);
        }
        else if (IsFindMonster())
        {
            str = TableManager.String(53627);
        }
        else if( !CheckHonor() )
        {
            str = TableManager.String(53552);
        }
        else if ( _world != null && _world._stabilityLevel >= _designWorld._needSuppressorValueList.Count)
        {
            str = TableManager.String(53719);
        }

        if (str.Length > 0)
        {
            InstanceMsg.Instance.AddMsg(str, InstanceMsg.Position.Center, 1.0f);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Turns off the previous highlight before showing this card's, so only one highlight is
    /// visible, then parses the card name as the camp ID.
    /// </summary>
    void SelectCampCard( UIButton btn ) 
    {
        if ( null != _selectedCard )
        {
            _selectedCard.gameObject.SetActive( false );
        }

        _selectedCard = btn.transform.Find( "Select" );

        if ( null != _selectedCard )
        {
            _selectedCard.gameObject.SetActive( true );
        }

        int campId = int.Parse( btn.transform.name );

        UpdateCampInfo( campId );
    }

    /// <summary>
    /// The ETC grid has a single card, and UpdateCampList has already hidden the previous highlight
    /// before this runs.
    /// </summary>
    void SelectEtcCard(UIButton btn)
    {
        _selectedCard = btn.transform.Find("Select");

        if (null != _selectedCard)
        {
            _selectedCard.gameObject.SetActive(true);
        }

        UpdateEtcInfo();
    }

    /// <summary>
    /// Two passes keep dictionary order within each part: camps of this group first, then the rest,
    /// e.g. A(g1), B(g2), C(g1) for group 1 gives A, C, B.
    /// </summary>
    List<DesignWorldCamp> GetDesignSortWorldCampList( int worldGroup )
    {
        List<DesignWorldCamp> array = new List<DesignWorldCamp>();

        Dictionary<int, DesignWorldCamp> dic = TableManager.Instance.GetDesignWorldCampList();

        foreach (KeyValuePair<int, DesignWorldCamp> pair in dic) {
            DesignWorldCamp designCamp = pair.Value;
            if (worldGroup == designCamp._buildWorldGroup) array.Add(designCamp);
        }

        // The second pass is skipped when every camp already matched the group.
        if (array.Count != dic.Count)
        {
            foreach (KeyValuePair<int, DesignWorldCamp> pair in dic)
            {
                DesignWorldCamp designCamp = pair.Value;

                if (worldGroup != designCamp._buildWorldGroup) array.Add(designCamp);
            }
        }

        return array;
    }

    /// <summary>
    /// The table's base build price goes through the inventory's industry calculation for
    /// Camp_BuildPrice, and that adjusted value is used for display and cost checks.
    /// </summary>
    int GetCampBuildPrice( int campId )
    {
        DesignWorldCamp designWorldCamp = TableManager.Instance.GetDesignWorldCamp( campId );

        int scarcityBuildPrice = Global.Instance.GetInventory().CalcIndustryValue(designWorldCamp._buildPrice, DesignIndustry.FunctionType.Camp_BuildPrice);

        return scarcityBuildPrice;
    }
}
