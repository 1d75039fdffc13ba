/*
 * Runs the popup where the player picks a character to send exploring a chosen world. InitPopup
 * stores the world, builds a character list whose selection callback is SelectCharacter, and adds
 * a detail card. SelectCharacter fills the info panel from inventory and table lookups for that
 * character and world, or clears and hides the panel when given null. Message handles the buttons:
 * Searching runs a chain of checks and may send an explore request, then closes the popup, while
 * Close and Exit only close it. InitPopup must run first, because the other methods use the list,
 * card and world it sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupSearchCharacter : PopupBase
{
    /// <summary>
    /// Created in InitPopup and returned by getCharacterList.
    /// </summary>
    private CharacterList _listScript;
    private Transform _selectCharacterInfo;

    /// <summary>
    /// Card in the info panel; Message reads its _data to find the currently selected character.
    /// </summary>
    private CharacterCard _selectCharacter;
    private CompSearchWorld _selectWorld;

    /// <summary>
    /// Each label's own starting text is cached here as a format string the first time it is
    /// needed, because the label text is then overwritten; later calls reuse the cached format.
    /// </summary>
    private string _monsterRateFormat = string.Empty;
    private string _dungeonRateFormat = string.Empty;

    public void InitPopup(CompSearchWorld world)
    {
        _selectWorld = world;

        GameObject objListPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList");
        GameObject objCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");

        GameObject objList = NGUITools.AddChild(transform.Find("PositionCharacterList").gameObject, objListPrefab);
        objList.name = "CharacterList";
        _listScript = objList.AddComponent<CharacterList>();
        // The list is given the world ID before init is called on it.
        _listScript.UpdateSearchTurn(_selectWorld._worldID);
        // SelectCharacter is passed as the list's selection callback, so picking a card fills the
        // info panel below.
        _listScript.init(BaseCard.CardType.Character_Search_SelectItem, 5, 1, SelectCharacter);

        UIPanel panel = gameObject.GetComponent<UIPanel>();
        // The list's scroll panel depth is offset by this popup's panel depth, so it draws
        // relative to the popup; for example, popup depth 10 and list depth 2 give 12.
        _listScript.getScrollView().panel.depth = panel.depth + _listScript.getScrollView().panel.depth;

        // Calls the list's FirstCardSelect by name after 0.21 seconds, so it runs later rather
        // than during this setup.
        _listScript.Invoke("FirstCardSelect", 0.21f);

        Transform objInfo = transform.Find("SearchInfo");
        _selectCharacterInfo = objInfo.Find("CharacterInfo");

        GameObject objCard = NGUITools.AddChild(_selectCharacterInfo.Find("Card").gameObject, objCardPrefab);
        _selectCharacter = objCard.GetComponent<CharacterCard>();

        // The info panel stays hidden until SelectCharacter receives a character.
        objInfo.gameObject.SetActive(false);

        // With no entries in the list, the Searching button is swapped for the NoCharacter notice.
        if (0 == _listScript.GetViewListCount())
        {
            transform.Find("Searching").gameObject.SetActive(false);
            transform.Find("NoCharacter").gameObject.SetActive(true);
        }
    }

    public void SelectCharacter(UIButton btn, BaseObject data)
    {
        Transform objSearchInfo = transform.Find("SearchInfo");

        UILabel lbTurn = objSearchInfo.Find("SearchTurn").GetComponent<UILabel>();
        UILabel lbItem = objSearchInfo.Find("SearchItem").GetComponent<UILabel>();
        UILabel lbMonsterRate = objSearchInfo.Find("SearchChance").GetComponent<UILabel>();
        UILabel lbDungeonRate = objSearchInfo.Find("SearchDangerous").GetComponent<UILabel>();
        UIGrid gridReward = transform.Find("SearchInfo").Find("Resource").Find("RewardItem").Find("ItemSet").GetComponent<UIGrid>();

        // A null selection hides and blanks the panel.
        if (null == data)
        {
            objSearchInfo.gameObject.SetActive(false);

            lbTurn.text = string.Empty;
            lbItem.text = string.Empty;
            // The format is captured before the label is blanked; without this, a later selection
            // would have no format left to fill.
            if (string.IsNullOrEmpty(_monsterRateFormat))
            {
                _monsterRateFormat = lbMonsterRate.text;
            }
            lbMonsterRate.text = string.Empty;
            if (string.IsNullOrEmpty(_dungeonRateFormat))
            {
                _dungeonRateFormat = lbDungeonRate.text;
            }
            lbDungeonRate.text = string.Empty;
            Util.RemoveChild(gridReward.transform, true);
        }
        else
        {
            // Message later tests this card's _data to tell whether a character is chosen.
            _selectCharacter.setCard(data, BaseCard.CardType.Character_Search_Information, false);

            objSearchInfo.gameObject.SetActive(true);

            // This direct cast throws InvalidCastException for any data that is not a Character.
            Character character = (Character)data;

            UILabel lb = _selectCharacterInfo.Find("Name").GetComponent<UILabel>();
            lb.text = string.Format("LV.{0} {1}", character.getLevel(), character.getName());

            lb = _selectCharacterInfo.Find("Mobility").GetComponent<UILabel>();
            lb.text = string.Format("{0}", character.getMobility());

            lb = _selectCharacterInfo.Find("Search").GetComponent<UILabel>();
            lb.text = string.Format("{0}", character.getLucky());

            lb = _selectCharacterInfo.Find("Survival").GetComponent<UILabel>();
            lb.text = string.Format("{0}", character.getSearch());

            lb = _selectCharacterInfo.Find("Explore").GetComponent<UILabel>();
            lb.text = string.Format("{0}", character.getAvgStatB());

            lb = _selectCharacterInfo.Find("Job").GetComponent<UILabel>();
            DesignCharacterJob job = TableManager.Instance.GetDesignCharacterJob(character.getDesignData()._job);
            lb.text = string.Format("{0}", TableManager.String(job._name));

            // Turn, success count and both rates are looked up by this world's ID together with
            // the character's index.
            int nTurn = Global.Instance.GetInventory().GetExploreTurn(_selectWorld._worldID, data._idx);
            lbTurn.text = nTurn.ToString();

            int nCount = Global.Instance.GetInventory().GetExploreSuccessCount(_selectWorld._worldID, data._idx);
            lbItem.text = string.Format(TableManager.String(51268), nCount);

            int nMonsterRate = Global.Instance.GetInventory().GetExploreMonsterRate(_selectWorld._worldID, data._idx);
            if (string.IsNullOrEmpty(_monsterRateFormat))
            {
                _monsterRateFormat = lbMonsterRate.text;
            }
            // Stored rates are divided by 100, so a stored 2550 is passed to the format as 25.5.
            lbMonsterRate.text = string.Format(_monsterRateFormat, nMonsterRate / 100f);

            int nDungeonRate = Global.Instance.GetInventory().GetExploreDungeonRate(_selectWorld._worldID, data._idx);
            if (string.IsNullOrEmpty(_dungeonRateFormat))
            {
                _dungeonRateFormat = lbDungeonRate.text;
            }
            lbDungeonRate.text = string.Format(_dungeonRateFormat, nDungeonRate / 100f);

            DesignWorld designWorld = _selectWorld.GetDesignWorld();

            lb = _selectCharacterInfo.parent.Find("SearchCount").GetComponent<UILabel>();
            // The text is picked by comparing mobility with the world's requirement; with mobility
            // 3 and a requirement of 5 the first text is used, and with 5 and 5 the second.
            if (character.getMobility() < designWorld._needMobilityStat)
            {
                lb.text = string.Format(TableManager.String(51264), character.getMobility(), designWorld._needMobilityStat);
            }
            else
            {
                lb.text = string.Format(TableManager.String(51265), character.getMobility(), designWorld._needMobilityStat);
            }

            World world = Global.Instance.GetInventory().GetWorld(designWorld._index);
            // A world the inventory does not hold counts as intimacy 0.
            int intimacy = (null != world) ? world._intimacy : 0;

            // Uses the same type, intimacy and item lookups as the Item tab in
            // PopupSearchDropInfo.ChangeTab, so both show the same reward set.
            int type = TableManager.Instance.GetWorldRandomExploreTypeByIndex(designWorld._index, 5);
            int intimacyID = TableManager.Instance.GetIntimacyID(designWorld._index, intimacy);
            List<DesignExplore> list = TableManager.Instance.GetExploreItemSameType(type, 1);

            Util.RemoveChild(gridReward.transform, false);

            GameObject obj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

            foreach (DesignExplore designExplore in list)
            {
                // Entries with intimacy ID 0 get no icon.
                if (0 == designExplore._exploreIntimacyID)
                    continue;

                GameObject objIcon = NGUITools.AddChild(gridReward.gameObject, obj);
                ItemCard itemCard = objIcon.GetComponent<ItemCard>();

                Item rewardItem = new Item();
                rewardItem._designId = designExplore._id;
                rewardItem._count = designExplore._count;
                rewardItem._isCondition = true;

                itemCard.setCard(rewardItem, BaseCard.CardType.Item_ExploreReward);
                // Rewards that need a higher intimacy ID than the current one are marked; at
                // current ID 2, an entry needing 4 is marked and one needing 2 is not.
                if (intimacyID < designExplore._exploreIntimacyID)
                {
                    itemCard.setIntimacy(designExplore._exploreIntimacyID);
                }
            }

            // Lays out the icons just added to the grid.
            gridReward.Reposition();
        }
    }

    //==============================================================================
    // Get.
    //==============================================================================	
    public ObjectList getCharacterList()
    {
        return _listScript;
    }

    //==============================================================================
    // Sig Action.
    //==============================================================================
    public override void Message(UIButton btn)
    {
        // The checks run in order, and each failure shows a message and returns while the popup
        // stays open.
        if (btn.gameObject.name.Equals("Searching"))
        {
            if (null == _selectCharacter._data)
            {
                InstanceMsg.Instance.AddMsg("Not Select Character", InstanceMsg.Position.Center, 1.0f);
                return;
            }

            if (Global.Instance._GameData.isItemFull(0))
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53535), InstanceMsg.Position.Top, 1.0f);
                return;
            }

            int nCount = Global.Instance.GetInventory().GetSearchWorldCount();   // 탐색중인 모험 수
            int nMaxCount = Global.Instance.GetInventory().GetMaxSearchWorldCount(); // 탐색중인 모험 최대수

            // A new explore is blocked once the count of worlds being explored reaches the
            // maximum.
            if (nCount >= nMaxCount)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53541), InstanceMsg.Position.Top, 1.0f);
                return;
            }

            World world = Global.Instance.GetInventory().GetWorld(_selectWorld._worldID);
            DesignWorld designWorld = _selectWorld.GetDesignWorld(); // 게임 월드 정보.
            Character character = _selectCharacter._data as Character;

            if (character.getMobility() < designWorld._needMobilityStat)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53542), InstanceMsg.Position.Top, 1.0f);
                return;
            }

            // While WWWExploreWorld._prevExplore is set, only a message is shown and no request is
            // sent, but the popup still closes below.
            if (WWWExploreWorld._prevExplore)
            {
                InstanceMsg.Instance.AddMsg(53586, InstanceMsg.Position.Top, 1.0f);
            }
            else
            {
                WWWExploreWorld www = WebConnector.Instance.Add<WWWExploreWorld>();

                // A world missing from the inventory is sent as index 0.
                www._inputParam._worldIdx = (null == world) ? 0 : world._idx;
                www._inputParam._worldId = designWorld._index;
                www._inputParam._charIdx = character._idx;
                www._inputParam._charId = character._designId;

                // The popup closes right after sending, without waiting for the response.
                www.Req();
            }

            // 팝업 숨김
            PopupManager.Instance.Close(gameObject);
        }
        else if (btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("Exit"))
        {
            PopupManager.Instance.Close(gameObject);
        }
    }
}
