/*
 * Builds a scrollable list of the places a given item can be obtained from, and turns the linked
 * entries into navigation. InitPopup walks ten numbered source categories and writes one localized
 * line per source. It sorts those lines into three buckets by whether the player already owns the
 * source, then joins them into one label whose clickable parts carry tags of the form
 * [url=category,key]. When a link is clicked, the label's TextLink component passes that
 * category,key pair to moveUrl, which opens the matching popup or scene. The category numbers
 * written by InitPopup and the numbers tested in moveUrl must therefore stay in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupBookItemDrop : PopupBase {
    /// <summary>
    /// Item design id from the last successful InitPopup; moveUrl passes it on to the facility
    /// popups.
    /// </summary>
    int _id;

    public PopupBookItemDrop() {
    }

    /// <summary>
    /// Fills the popup for item id. If the item is not in the design table it returns before
    /// touching _id or any widget, so the popup stays as it was.
    /// </summary>
    public void InitPopup(int id)
    {
        DesignItem itemInfo = TableManager.Instance.GetDesignItem(id);
        if (itemInfo == null) return;

        _id = id;

        UIPanel panel = gameObject.GetComponent<UIPanel>();

        UIScrollView scrollView = transform.FindChild("ScrollView").GetComponent<UIScrollView>();
        // Puts the scroll view's panel ten depth steps above the popup's own panel so the list
        // draws over the popup background.
        scrollView.panel.depth = panel.depth + 10;

        UILabel label = scrollView.transform.Find("Label").GetComponent<UILabel>();
        // Lets the label's box collider follow the text size, so a click on a link anywhere in the
        // grown text reaches the label.
        label.autoResizeBoxCollider = true;

        TextLink texklink = label.gameObject.GetComponent<TextLink>();

        // Reuses an existing TextLink on the label and adds one only when it is absent, so
        // components do not stack; either way the callback is set to moveUrl.
        if (null == texklink)
        {
            texklink = label.gameObject.AddComponent<TextLink>();
        }

        texklink._callback = moveUrl;

        // Info_A collects lines whose source the player owns and can jump to. Info_B collects
        // lines flagged hasInven without canMove, plus the ranking and shop links. Info_C collects
        // the rest. The final text lists them in that order.
        List<string> Info_A = new List<string>();
        List<string> Info_B = new List<string>();
        List<string> Info_C = new List<string>();

        bool canMove = false;
        int stringID = 0;
        // Total dungeon and world counts. A source list exactly this long means the item comes
        // from everywhere, and it is shown as one generic line instead.
        int dungeonCount = TableManager.Instance.GetDungeonCount();
        int worldCount = TableManager.Instance.GetWorldCount();

        bool hasInven = false;
        string foundType = string.Empty;

        // Each value of i is one source category, and it is also written as the first field of
        // every link so moveUrl can route the click. Categories 3, 4 and 9 never produce links.
        for (int i = 1; i <= 10; i++)
        {
            if (i == 1)
            {
                Dictionary<int, DesignWorld> world = TableManager.Instance.GetExploreItemFromItemIdToWorldList(itemInfo._index);
                foreach (KeyValuePair<int, DesignWorld> loop in world)
                {
                    // Default text for a world source; it changes to 62521 below only when the
                    // player has that world.
                    stringID = 62501;
                    // 수색지역 
                    canMove = false;
                    // Flags and text are reset for each entry so values from the previous world do
                    // not carry over.
                    hasInven = false;
                    foundType = string.Empty;

                    // When the item drops in every world, one generic line replaces the list and
                    // the break below ends the loop after it. Because hasInven is still false,
                    // that line lands in Info_C.
                    if (world.Count == worldCount) // 모든 던전에서 가능한 경우 
                    {
                        foundType = string.Format(TableManager.Instance.GetLanguage(62598).GetString());
                    }
                    else
                    {
                        // Every world outside the all-worlds case is marked hasInven. It therefore
                        // gets a link and goes at least to Info_B, even when the player does not
                        // own it.
                        hasInven = true;
                        // Link tag such as [u][url=1,4001]name[/url][/u] for world key 4001;
                        // moveUrl splits the url part on the comma into type 1 and value 4001.
                        foundType = string.Format("[u][url={0},{1}]{2}[/url][/u]", i, loop.Key, TableManager.Instance.GetLanguage(loop.Value._name).GetString());

                        // Owning the world upgrades the entry to the 62521 text and moves it to
                        // Info_A.
                        if (null != Global.Instance._GameData._inventory.GetWorld(loop.Key))
                        {
                            stringID = 62521;
                            canMove = true;
                        }
                    }

                    // Picks the bucket: canMove goes to Info_A, otherwise hasInven goes to Info_B,
                    // otherwise Info_C. The language string is a format whose {0} receives
                    // foundType. The other categories repeat this pattern.
                    if (canMove)
                    {
                        Info_A.Add(string.Format(TableManager.Instance.GetLanguage(stringID).GetString(), foundType));
                    }
                    else if (hasInven)
                    {
                        Info_B.Add(string.Format(TableManager.Instance.GetLanguage(stringID).GetString(), foundType));
                    }
                    else
                    {
                        Info_C.Add(string.Format(TableManager.Instance.GetLanguage(stringID).GetString(), foundType));
                    }

                    if (world.Count == worldCount)
                    {
                        break;
                    }
                }
            }
                //2,6 은 동일한 를 구성하는 던전 3은 탐험 던전으로 분리 
            else if (i == 2 || i == 6)
            {
                Dictionary<int, DesignDungeon> dungeon = null;
                if (i == 2)
                {
                    // Category 2 merges the resource-type and relic-type dungeon lists into a
                    // fresh dictionary. A dungeon found in both keeps its resource-type entry and
                    // appears only once.
                    dungeon = new Dictionary<int, DesignDungeon>();
                    Dictionary<int, DesignDungeon> dungeon1 = null;

                    dungeon1 = TableManager.Instance.GetResourceTypeFromItemIdToDungeonList(itemInfo._index);
                    foreach (KeyValuePair<int, DesignDungeon> loop in dungeon1)
                    {
                        if (!dungeon.ContainsKey(loop.Key))
                        {
                            dungeon.Add(loop.Key, loop.Value);
                        }
                    }

                    dungeon1 = TableManager.Instance.GetRelicTypeFromItemIdToDungeonList(itemInfo._index);
                    foreach (KeyValuePair<int, DesignDungeon> loop in dungeon1)
                    {
                        if (!dungeon.ContainsKey(loop.Key))
                        {
                            dungeon.Add(loop.Key, loop.Value);
                        }
                    }
                }
                else if (i == 6)
                {
                    // Category 6 takes the closed-dungeon list for the item as it is.
                    dungeon = TableManager.Instance.GetDungeonCloseFromItemIdToDungeonList(itemInfo._index);
                }

                foreach (KeyValuePair<int, DesignDungeon> loop in dungeon)
                {
                    canMove = false;
                    hasInven = false;
                    foundType = string.Empty;

                    if(i == 2)
                    {
                        stringID = 62502;
                    }
                    else if(i == 6)
                    {
                        stringID = 62506;
                    }                 

                    // Same all-dungeons shortcut as for worlds, using the generic 62599 text. The
                    // line goes to Info_C and the loop stops after it.
                    if (dungeon.Count == dungeonCount) // 모든 던전에서 가능한 경우
                    {
                        foundType = string.Format(TableManager.Instance.GetLanguage(62599).GetString());
                    }
                    else
                    {
                        // Ownership is checked by design id in the inventory. canMove and hasInven
                        // are set together here, so a dungeon line goes to Info_A when owned and
                        // to Info_C otherwise, never to Info_B.
                        Dungeon invenItem = Global.Instance.GetInventory().GetDungeonByDesignId(loop.Key);

                        if (null != invenItem)
                        {
                            hasInven = true;

                            if (i == 2)
                            {
                                stringID = 62522;
                            }
                            else if(i == 6)
                            {
                                stringID = 62526;
                            }

                            canMove = true;
                        }

                        // Category 2 dungeons are linked even when not owned, and moveUrl then
                        // opens the dungeon book for them. Category 6 names stay plain unless the
                        // dungeon is owned.
                        if (i == 2 || hasInven)
                        {
                            foundType = string.Format("[u][url={0},{1}]{2}[/url][/u]", i, loop.Key, TableManager.Instance.GetLanguage(loop.Value._name).GetString());
                        }
                        else
                        {
                            foundType = string.Format(TableManager.Instance.GetLanguage(loop.Value._name).GetString());
                        }
                    }

                    if (canMove)
                    {
                        Info_A.Add(string.Format(TableManager.Instance.GetLanguage(stringID).GetString(), foundType));
                    }
                    else if (hasInven)
                    {
                        Info_B.Add(string.Format(TableManager.Instance.GetLanguage(stringID).GetString(), foundType));
                    }
                    else
                    {
                        Info_C.Add(string.Format(TableManager.Instance.GetLanguage(stringID).GetString(), foundType));
                    }

                    if (dungeon.Count == dungeonCount)
                    {
                        break;
                    }
                }
            }
            else if(i == 3) // 탐험
            {
                // Expedition dungeons appear only as plain names. Their flags stay false, so every
                // line goes to Info_C.
                Dictionary<int, DesignDungeon> dungeon = TableManager.Instance.GetDungeonExpeditionFromItemIdToDungeonList(itemInfo._index);
                foreach (KeyValuePair<int, DesignDungeon> loop in dungeon)
                {
                    stringID = 62503;
                    canMove = false;
                    hasInven = false;
                    foundType = string.Empty;

                    if (dungeon.Count == dungeonCount)// 모든 던전에서 가능한 경우
                    {
                        foundType = string.Format(TableManager.Instance.GetLanguage(62599).GetString());
                    }
                    else
                    {
                        foundType = string.Format(TableManager.Instance.GetLanguage(loop.Value._name).GetString());
                    }

                    if (canMove)
                    {
                        Info_A.Add(string.Format(TableManager.Instance.GetLanguage(stringID).GetString(), foundType));
                    }
                    else if (hasInven)
                    {
                        Info_B.Add(string.Format(TableManager.Instance.GetLanguage(stringID).GetString(), foundType));
                    }
                    else
                    {
                        Info_C.Add(string.Format(TableManager.Instance.GetLanguage(stringID).GetString(), foundType));
                    }

                    if (dungeon.Count == dungeonCount)
                    {
                        break;
                    }
                }
            }
            else if(i == 4) // 몬스터
            {
                Dictionary<int, DesignBossMonster> bossMonster = TableManager.Instance.getBossMonsterFromItemIdToBossList(itemInfo._index);
                foreach (KeyValuePair<int, DesignBossMonster> loop in bossMonster)
                {
                    stringID = 62504;
                    canMove = false;
                    hasInven = false;
                    foundType = string.Empty;

                    DesignMonster monsterInfo = TableManager.Instance.GetMonster(loop.Key);

                    if(null == monsterInfo)
                    {
                        // 일반 몬스터가 아닌 보스 몬스터가 출현하는 경우 처리 불가
                        continue;
                    }

                    // Only the regular monster's name is used; monster lines are never linked and
                    // always go to Info_C.
                    foundType = string.Format(TableManager.Instance.GetLanguage(monsterInfo._name).GetString());

                    if (canMove)
                    {
                        Info_A.Add(string.Format(TableManager.Instance.GetLanguage(stringID).GetString(), foundType));
                    }
                    else if (hasInven)
                    {
                        Info_B.Add(string.Format(TableManager.Instance.GetLanguage(stringID).GetString(), foundType));
                    }
                    else
                    {
                        Info_C.Add(string.Format(TableManager.Instance.GetLanguage(stringID).GetString(), foundType));
                    }
                }
            }
            else if(i == 5) // 시설
            {
                Dictionary<int, DesignFacility> facility = TableManager.Instance.GetProductionFromItemIdToFacilityList(itemInfo._index);
                foreach (KeyValuePair<int, DesignFacility> loop in facility)
                {
                    stringID = 62505;
                    canMove = false;
                    hasInven = false;
                    foundType = string.Empty;

                    // A facility counts as owned when the town entry returned for its key has an
                    // _idx above zero. Owned facilities get a link and the 62525 text in Info_A;
                    // the others get a plain name in Info_C.
                    Town invenItem = Global.Instance.GetInventory().GetTownFacility(loop.Key);

                    if (invenItem._idx > 0) 
                    {
                        hasInven = true;
                    }

                    if(hasInven)
                    {
                        stringID = 62525;
                        foundType = string.Format("[u][url={0},{1}]{2}[/url][/u]", i, loop.Key, TableManager.Instance.GetLanguage(loop.Value._name).GetString());
                        canMove = true;
                    }
                    else
                    {
                        foundType = string.Format(TableManager.Instance.GetLanguage(loop.Value._name).GetString());
                    }

                    if (canMove)
                    {
                        Info_A.Add(string.Format(TableManager.Instance.GetLanguage(stringID).GetString(), foundType));
                    }
                    else if (hasInven)
                    {
                        Info_B.Add(string.Format(TableManager.Instance.GetLanguage(stringID).GetString(), foundType));
                    }
                    else
                    {
                        Info_C.Add(string.Format(TableManager.Instance.GetLanguage(stringID).GetString(), foundType));
                    }
                }
            }
            else if(i == 7) // 랭킹 보상
            {
                Dictionary<int, DesignRankingReward> rankerReward = TableManager.Instance.getRankRewardFromItemIdToRankingRewardList(itemInfo._index);
                foreach (KeyValuePair<int, DesignRankingReward> loop in rankerReward)
                {
                    canMove = false;
                    hasInven = false;
                    foundType = string.Empty;

                    // However many ranking rows match, a single link with value 0 and the 62507
                    // text is added straight to Info_B without a format string; for type 7,
                    // moveUrl opens the PvP popup.
                    foundType += string.Format("[u][url={0},{1}]{2}[/url][/u]", i, 0, TableManager.Instance.GetLanguage(62507).GetString());

                    Info_B.Add(foundType);

                    break; // 첫번째 항목만 텍스트 추가
                }
            }
            else if(i == 8) // 정수
            {
                Dictionary<int, DesignEssenceProduction> essenceProduction = TableManager.Instance.getEssenceProductionFromItemIdToEssenceProductionList(itemInfo._index);
                foreach (KeyValuePair<int, DesignEssenceProduction> loop in essenceProduction)
                {
                    stringID = 62508;
                    canMove = false;
                    hasInven = false;
                    foundType = string.Empty;

                    // Essence lines start as plain names. An owned essence switches to the 62528
                    // text and a link keyed by the row's _id rather than the dictionary key, which
                    // matches the GetEssenceByDesignId lookup that moveUrl makes.
                    foundType = TableManager.String(loop.Value._name);

                    Essence owned = Global.Instance.GetInventory().GetEssenceByDesignId(loop.Value._id);
                    if (null != owned)
                    {   
                        stringID = 62528;
                        canMove = true;
                        foundType = string.Format("[u][url={0},{1}]{2}[/url][/u]", i, loop.Value._id, TableManager.String(loop.Value._name));
                    }

                    if (canMove)
                    {
                        Info_A.Add(string.Format(TableManager.String(stringID), foundType));
                    }
                    else if (hasInven)
                    {
                        Info_B.Add(string.Format(TableManager.String(stringID), foundType));
                    }
                    else
                    {
                        Info_C.Add(string.Format(TableManager.String(stringID), foundType));
                    }
                }
            }
            else if(i == 9) // 포획 몬스터
            {
                Dictionary<int, DesignMonster> monster = TableManager.Instance.GetMonsterFromItemIdToMonsterList(itemInfo._index);
                foreach(KeyValuePair<int, DesignMonster> loop in monster)
                {
                    stringID = 62509;
                    canMove = false;
                    hasInven = false;
                    foundType = string.Empty;

                    // Capture monsters are always plain names in Info_C.
                    foundType = TableManager.String(loop.Value._name);

                    if (canMove)
                    {
                        Info_A.Add(string.Format(TableManager.String(stringID), foundType));
                    }
                    else if (hasInven)
                    {
                        Info_B.Add(string.Format(TableManager.String(stringID), foundType));
                    }
                    else
                    {
                        Info_C.Add(string.Format(TableManager.String(stringID), foundType));
                    }
                }
            }
            else if(i == 10)
            {
                Dictionary<int, DesignShop> shop = TableManager.Instance.getShopFromItemIdToShopList(itemInfo._index);
                if(0 < shop.Count)
                {
                    DesignShop logIn = null;
                    // Only the first shop row the dictionary enumeration yields is used, and its
                    // _category becomes the link value that moveUrl turns into the shop tab.
                    foreach (KeyValuePair<int, DesignShop> loop in shop)
                    {
                        logIn = loop.Value;
                        break;  
                    }

                    if(null != logIn)
                    {
                        canMove = false;
                        hasInven = false;

                        // The casts do not change the digits written, so category 3 gives a tag
                        // reading 10,3 that parses back in moveUrl.
                        foundType = string.Format("[u][url={0},{1}]{2}[/url][/u]", (byte)i, (long)logIn._category, TableManager.String(62530));

                        Info_B.Add(foundType);
                    }

                }
            }
        }

        // Joins bucket A, then B, then C, with a newline after every entry including the last, so
        // owned sources come first.
        string text = string.Empty;
        foreach (string loop in Info_A)
        {
            text = text + loop + "\n";
        }

        foreach (string loop in Info_B)
        {
            text = text + loop + "\n";
        }

        foreach(string loop in Info_C)
        {
            text = text + loop + "\n";
        }

        label.text = text;

        // Resets the scroll view to its start position for the new text.
        scrollView.ResetPosition();

        // With 13 entries or fewer the scroll view is switched off; with 14 or more it stays
        // scrollable.
        if (14 > Info_A.Count + Info_B.Count + Info_C.Count) // 항목 수가 중앙 정렬에 수월하도록 스크롤뷰 비활성화
        {
            scrollView.enabled = false;
        }
        else
        {
            scrollView.enabled = true;
        }
    }
    
    /// <summary>
    /// Only buttons named No or Close react, closing this popup with the close animation; every
    /// other button is ignored.
    /// </summary>
    public override void Message(UIButton btn) {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close")) {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }

    /// <summary>
    /// Handles a clicked link of the form type,value as written by InitPopup and opens the popup or
    /// scene for that category; this popup itself stays open.
    /// </summary>
    private void moveUrl(string url)
    {
        if (url == null) return;
        if (url.Length < 1) return;

        // Empty fields are dropped. The first field parses as the category byte and the second as
        // the key. A missing second field leaves value at 0, and fields after the second are
        // ignored. For 2,1203, type is 2 and value 1203.
        string[] text = url.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
        byte type = 0;
        long value = 0;

        for (int i = 0; i < text.Length; i++)
        {
            if (i == 0)
            {
                type = byte.Parse(text[0]);
            }
            else if (i == 1)
            {
                value = long.Parse(text[1]);
            }
        }

        if (1 == type)
        {
            // A world link opens the search popup only if its id still resolves in the world
            // table.
            DesignWorld world = TableManager.Instance.GetWorld((int)value);

            if (null != world)
            {
                PopupSearch popup = PopupManager.Instance.Show<PopupSearch>(PopupManager.PopupType.Search, Define.PopupAnimation.Open, true);
                popup.InitPopup(world._index);
            }
        }
        else if (2 == type || 6 == type)
        {
            // An owned dungeon opens its own popup on the Production tab by inventory _idx. An
            // unowned one, reachable only from category 2 links, opens the dungeon book by design
            // id.
            Dungeon dungeon = Global.Instance.GetInventory().GetDungeonByDesignId((int)value);

            if ( null != dungeon)
            { 
                PopupDungeon popup = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open, true);
                popup.InitPopup(dungeon._idx, false, PopupDungeon.Tab.Production);
            }
            else
            {
                PopupBookDungeon popup = PopupManager.Instance.Show<PopupBookDungeon>(PopupManager.PopupType.BookDungeon, Define.PopupAnimation.Open, true);
                popup.InitPopup((int)value);
            }
        }
        else if(5 == type)
        {
			// Facility popups receive both the facility key and the item this popup was opened
			// for; a key of 98 routes to PopupFacility2 instead of PopupFacility.
			int itemID = _id;
            if (value == 98) {
                PopupFacility2 popup = PopupManager.Instance.Show<PopupFacility2>(PopupManager.PopupType.Facility2, Define.PopupAnimation.Open, true);
                popup.InitPopup((int)value, itemID);
            } else {
                PopupFacility popup = PopupManager.Instance.Show<PopupFacility>(PopupManager.PopupType.Facility, Define.PopupAnimation.Open, true);
                popup.InitPopup((int)value, itemID);
            }	
			
        }
        else if (7 == type)
        {
            PopupPvp popup = PopupManager.Instance.Show<PopupPvp>(PopupManager.PopupType.Pvp, Define.PopupAnimation.Open, true);
            popup.InitPopup();
        }
        else if (8 == type)
        {
            // Sends a request for the owned essence by its inventory _idx, with _openPopup set and
            // a loading indicator. Nothing is opened directly here, and nothing happens if the
            // essence is no longer owned.
            Essence owned = Global.Instance.GetInventory().GetEssenceByDesignId((int)value);

            if (null != owned)
            {
                WWWGetEssence www = Global.Instance._webConnector.gameObject.AddComponent<WWWGetEssence>();
                www._inputParam._idxList.Add(owned._idx);
                www._inputParam._openPopup = true;
                www.isCreateIndicator = true;
                www.Req();
            }
        }
        else if (10 == type)
        {
            // The tab is written to shared game data before the scene change; this is the only way
            // this code passes the tab to the Shop scene.
            Global.Instance._GameData._initShopTab = (PopupShop.Tab)value;
            SceneDirector.ChangeScene("Shop");
        }
        else if (0 == type)
        {
            SceneDirector.ChangeScene("Town");
        }

        // After any link, including unrecognized types, an open auction popup is refreshed with
        // UpdateInformation(0, null, 1).
        PopupAuction popupAuction = PopupManager.Instance.GetPopupScript<PopupAuction>(PopupManager.PopupType.Auction);
        if (null != popupAuction)
        {
            popupAuction.UpdateInformation(0, null, 1);
        }
    }
}
