/*
 * Runs the bottom menu bar of the other-world scene. Awake caches the child objects it will later
 * toggle, picks the backbar sprites from a config flag, and sets the starting agit notice and boss
 * icon. Each click reaches Message, which routes on the clicked object's name. The four tab
 * buttons open their submenu group and close the other three; the other buttons open a popup, send
 * a web request or change scene. Update lets work through about once per second of game time, to
 * refresh the free-gacha badge and an editor-only schedule label. The public refresh methods
 * re-read Global game data and show or hide badge objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OtherWorldGlobalMenu : MonoBehaviour
{
    /// <summary>
    /// Parent of the Domain, Control, Guild and Shop submenu groups; ToggleMenu, HideToggleMenu and
    /// the Control badge code find their children here by name.
    /// </summary>
    Transform _subMenus;
    /// <summary>
    /// Reward mark on the main Guild button; UpdateBossIcon sets it and _subNewBossReward from the
    /// same flag.
    /// </summary>
    GameObject _newBossReward;
    GameObject _subNewBossReward;
    /// <summary>
    /// Free-gacha badge on the Shop button, shown or hidden by UpdateCharacterGachaFree.
    /// </summary>
    GameObject _characterGachaFree;
    /// <summary>
    /// Shown and filled only in the editor; both Awake and UpdateSchedule check
    /// Application.isEditor.
    /// </summary>
    UILabel _scheduleLabel;
    /// <summary>
    /// Agit notice on the main Guild button and in the Guild submenu, kept in step by
    /// UpdateAgitNotice.
    /// </summary>
    GameObject _agitNotice;
    GameObject _agitSubNotice;

    //시간계산 포인트
    int prevSeconds = -1;

    void Awake()
    {
        // Registers Message as the click handler for this object's buttons; Message then tells
        // them apart only by GameObject name.
        SceneDirector.BuildButtonMessage(this.gameObject, this, "Message");

        Transform backgroundObj = transform.Find("Background");

        //WorldMap으로 부터 가지고 오는 background
        Transform cloneBackground = backgroundObj.Find("Background");

        var backbar1 = cloneBackground.Find("Backbar1").GetComponent<UISprite>();
        // The sprite names set below are looked up in this atlas, so the atlas must be assigned
        // first.
        backbar1.atlas = ResManager.GetAtlas("World/Atlas/", "Prefab_MainUI");

        var backbar2 = cloneBackground.Find("Backbar2").GetComponent<UISprite>();
        backbar2.atlas = ResManager.GetAtlas("World/Atlas/", "Prefab_MainUI");

        //던전에 들어갔는지
        bool isDungeon = (int.Parse(TableManager.GameConfig("DESCENT")) == 1) ? true : false;

        // DESCENT is read with int.Parse, so a non-numeric value throws; 1 picks the dungeon bars
        // and any other number picks the normal ones.
        if(isDungeon)
        {
            backbar1.spriteName = "underbar-left";
            backbar2.spriteName = "underbar-right";
        }
        else
        {
            backbar1.spriteName = "underbar-normal-left";
            backbar2.spriteName = "underbar-normal-right";
        }

        _subMenus = backgroundObj.Find("SubMenus");

        //개발용 메뉴
        transform.Find("DevelopTest").gameObject.SetActive(Application.isEditor);

        // The label's parent holds the whole schedule display, so hiding the parent outside the
        // editor hides it all.
        _scheduleLabel = backgroundObj.Find("Schedule").Find("Label").GetComponent<UILabel>();
        _scheduleLabel.transform.parent.gameObject.SetActive(Application.isEditor);

        _newBossReward = backgroundObj.Find("Menus").Find("Guild").Find("NewBoss").gameObject;
        _subNewBossReward = backgroundObj.Find("SubMenus").Find("Guild").Find("GuildMenu").Find("NewBoss").gameObject;
        
        _characterGachaFree = backgroundObj.Find("Menus").Find("Shop").Find("Free").gameObject;

        //친구버튼
        bool isFriend = TableManager.Instance.GetGameConfig("BUTTON_FRIEND") == "1" ? true : false;
        backgroundObj.Find("Menus").Find("Friends").gameObject.SetActive(isFriend);

        _agitNotice = backgroundObj.Find("Menus").Find("Guild").Find("AgitNotice").gameObject;
        _agitSubNotice = backgroundObj.Find("SubMenus").Find("Guild").Find("Agit").Find("AgitNotice").gameObject;
        // Both calls must come after the fields above are assigned, because they use the cached
        // notice and reward objects.
        this.UpdateAgitNotice();
        this.UpdateBossIcon();
    }

    // Update is called once per frame
    void Update()
    {
        // Time.time is cut to whole seconds. The first frame always runs because prevSeconds
        // starts at -1. Later, if prevSeconds is 12, a frame at 12.9 returns early, and a frame at
        // 13.1 runs and stores 13.
        if (-1 == prevSeconds || 1 <= (int)(Math.Truncate(Time.time)) - prevSeconds)
            prevSeconds = (int)(Math.Truncate(Time.time));

        else
            return;

        this.UpdateCharacterGachaFree();

         UpdateSchedule();        
    }

    void UpdateSchedule()
    {
        if (false == Application.isEditor)
            return;

        if (null == _scheduleLabel)
            return;

        // Current time moved to a fixed UTC+9 offset, the same shift UpdateCharacterGachaFree
        // uses.
        DateTime now = DateTime.UtcNow.AddHours(9);
        TimeSpan changeTime = now - Scheduler.Instance._data._lastChangeTime;

        // Shows the scheduler's year, cycle, month, turn and total turn, its pivot time, its last
        // change time and the time since then.
        _scheduleLabel.text = string.Format("{0}y {1}c {2}m {3}t = {4}tt, {5}, {6}, {7}", 
            Scheduler.Instance._data._year, 
            Scheduler.Instance._data._cycle,
            Scheduler.Instance._data._month,
            Scheduler.Instance._data._turn, Scheduler.Instance._data._totalTurn,
            Scheduler._turnPivotTime, Scheduler.Instance._data._lastChangeTime, changeTime);
    }

    /// <summary>
    /// An unknown name is ignored. A child that is found must carry a GlobalSubMenu, or
    /// GetComponent returns null and the call throws.
    /// </summary>
    void ToggleMenu(string menu)													
    {
        Transform obj = _subMenus.Find(menu);

        if (null == obj)
            return;

        GlobalSubMenu subMenu = obj.GetComponent<GlobalSubMenu>();
        subMenu.ToggleMenu();
    }

    void HideToggleMenu(string menu)
    {
        Transform obj = _subMenus.Find(menu);

        if (null == obj)
            return;

        GlobalSubMenu subMenu = obj.GetComponent<GlobalSubMenu>();
        subMenu.HideMenu();
    }


    /// <summary>
    /// Each branch compares the button's GameObject name exactly; a name that matches no branch
    /// does nothing.
    /// </summary>
    void Message(UIButton btn)
    {
        // 탭관련 버튼
        if (btn.gameObject.name.Equals("Domain"))
        {
            // Each tab button hides the other three groups before toggling its own, so opening one
            // tab closes the rest.
            HideToggleMenu("Control");
            HideToggleMenu("Guild");
            HideToggleMenu("Shop");
            ToggleMenu(btn.gameObject.name);
        }
        else if (btn.gameObject.name.Equals("Control"))
        {
            HideToggleMenu("Domain");
            HideToggleMenu("Guild");
            HideToggleMenu("Shop");
            ToggleMenu(btn.gameObject.name);

            // The Industry and Union lock displays are refreshed on every click of the Control
            // tab, whether it opens or closes.
            Transform control = _subMenus.Find(btn.gameObject.name);

            if (null != control)
            {
                Transform industryLock = control.Find("Industry").Find("Lock");

                //경영 오픈 조건 명시
                DesignHonor currentHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
                // MENUOPEN_INDUSTRY holds an honor grade index. If the player's grade index is 3
                // and the open grade's index is 5, the lock is shown; at 5 or above it is hidden.
                int industryOpenGradeIdx = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_INDUSTRY"));
                DesignHonor industryOpenGrade = TableManager.Instance.GetDesignHonor(industryOpenGradeIdx);

                // With no open grade configured, the lock is hidden and the menu counts as open.
                // The Industry button handler below treats a missing openGrade the same way.
                if (null == industryOpenGrade)
                    industryLock.gameObject.SetActive(false);
                else
                {
                    UILabel label = industryLock.Find("Label").GetComponent<UILabel>();
                    // String 50046 is a format string filled with the open grade's name and
                    // sub-name.
                    label.text = string.Format(TableManager.String(50046),
                        string.Format("{0} {1}", TableManager.String(industryOpenGrade._name), TableManager.String(industryOpenGrade._subName)));
                    industryLock.gameObject.SetActive(currentHonor._index < industryOpenGrade._index);
                }

                // The Industry label is shown exactly when the lock is hidden.
                control.Find("Industry").Find("Label").gameObject.SetActive(
                    !industryLock.gameObject.activeSelf);

                CheckOpenMenuUnion(control);
            }
        }
        else if (btn.gameObject.name.Equals("Guild"))
        {
            HideToggleMenu("Domain");
            HideToggleMenu("Control");
            HideToggleMenu("Shop");
            ToggleMenu(btn.gameObject.name);

            Transform guild = _subMenus.Find(btn.gameObject.name);

            if (null != guild)
            {
                UIButton agit = guild.Find("Agit").GetComponent<UIButton>();
                UILabel label = agit.transform.Find("Label").GetComponent<UILabel>();

                // Only a player with a guild id above 0 can use the Agit button; otherwise it is
                // disabled and its label is grayed.
                if (Global.Instance._GameData._guildId > 0)
                {
                    agit.isEnabled = true;
                    label.color = Color.white;
                }
                else
                {
                    agit.isEnabled = false;
                    label.color = Color.gray;
                }
            }
        }

        // 메뉴 열기
        else if (btn.gameObject.name.Equals("Auction"))
        {
            PopupAuction popup = PopupManager.Instance.Show<PopupAuction>(PopupManager.PopupType.Auction, Define.PopupAnimation.Open, true);
            // The Auction popup opens on its sell tab.
            popup.InitPopup(PopupAuction.eTab.sell);
        }
        else if (btn.gameObject.name.Equals("Shop"))
        {
            HideToggleMenu("Control");
            HideToggleMenu("Domain");
            HideToggleMenu("Guild");
            ToggleMenu(btn.gameObject.name);
        }
        else if (btn.gameObject.name.Equals("Menu"))
        {
            var popup = PopupManager.Instance.Show<PopupMenu>(PopupManager.PopupType.Menu, Define.PopupAnimation.Open, false);
            popup.InitPopup();
        }
        else if (btn.gameObject.name.Equals("Friends"))
        {
            var popup = PopupManager.Instance.Show<PopupFriends>(PopupManager.PopupType.Friends, Define.PopupAnimation.Open, true);
            popup.InitPopup(PopupFriends.Tab.TabFriendsList);
        }
        else if (btn.gameObject.name.Equals("Search"))
        {
            var popup = PopupManager.Instance.Show<PopupSearch>(PopupManager.PopupType.Search, Define.PopupAnimation.Open, true);
            popup.InitPopup(-1);
        }
        else if (btn.gameObject.name.Equals("Town"))
        {
            SceneDirector.ChangeScene("Town", SceneDirector.LoadingType.Fade);
        }
        else if (btn.gameObject.name.Equals("Dungeon"))
        {
            PopupDungeonManage popup = PopupManager.Instance.Show<PopupDungeonManage>(PopupManager.PopupType.DungeonManage, Define.PopupAnimation.Open, true);
            popup.InitPopup();

        }
        else if (btn.gameObject.name.Equals("Supplier"))
        {
            PopupSupplierManage popup = PopupManager.Instance.Show<PopupSupplierManage>(PopupManager.PopupType.SupplierManage, Define.PopupAnimation.Open, true);
            popup.InitPopup();
        }
        else if (btn.gameObject.name.Equals("Inventory"))
        {
            PopupCharacterInfo popup = PopupManager.Instance.Show<PopupCharacterInfo>(
                PopupManager.PopupType.CharacterInfo, Define.PopupAnimation.Open, true);
            popup.InitPopup(false);
        }
        else if (btn.gameObject.name.Equals("Monster"))
        {
            PopupMonster popup = PopupManager.Instance.Show<PopupMonster>(PopupManager.PopupType.Monster, Define.PopupAnimation.Open, true);
            popup.InitPopup();
        }
        else if (btn.gameObject.name.Equals("Item"))
        {
            PopupItemInfo popup = PopupManager.Instance.Show<PopupItemInfo>(
                PopupManager.PopupType.ItemInfo, Define.PopupAnimation.Open, true);
            popup.InitPopup(false);
        }
        else if (btn.gameObject.name.Equals("Industry"))
        {
            DesignHonor currentHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            // Same rule as the Control tab's lock display: while locked, the click does nothing.
            int openGradeIdx = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_INDUSTRY"));
            DesignHonor openGrade = TableManager.Instance.GetDesignHonor(openGradeIdx);

            //오픈가능할 때만 연결
            if (null == openGrade || currentHonor._index >= openGrade._index)
            {
                PopupIndustry popup = PopupManager.Instance.Show<PopupIndustry>(PopupManager.PopupType.Industry, Define.PopupAnimation.Open, true);
                popup.InitPopup();
            }
        }
        else if (btn.gameObject.name.Equals("Union"))
        {
            DesignHonor currentHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            // Same as Industry, but with the MENUOPEN_UNION grade, which CheckOpenMenuUnion uses
            // for its lock.
            int openGradeIdx = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_UNION"));
            DesignHonor openGrade = TableManager.Instance.GetDesignHonor(openGradeIdx);

            //오픈가능할 때만 연결
            if (null == openGrade || currentHonor._index >= openGrade._index)
            {
                var popup = PopupManager.Instance.Show<PopupUnion_New>(PopupManager.PopupType.Union_New, Define.PopupAnimation.Open, true);
                popup.InitPopup();
            }
        }
        else if (btn.gameObject.name.Equals("Mail"))
        {
            var popup = PopupManager.Instance.Show<PopupMail>(PopupManager.PopupType.Mail, Define.PopupAnimation.Open, true);
            popup.InitPopup();
        }
        else if (btn.gameObject.name.Equals("DevelopTest"))
        {
            PopupDevelopTest popup = PopupManager.Instance.Show<PopupDevelopTest>(PopupManager.PopupType.DevelopTest, Define.PopupAnimation.Open, true);
            popup.InitPopup();
        }
        else if (btn.gameObject.name.Equals("WorldMap"))
        {
            PopupWorldMap popup = PopupManager.Instance.Show<PopupWorldMap>(PopupManager.PopupType.WorldMap, Define.PopupAnimation.None, true);
            popup.InitPopup();
        }
        else if (btn.gameObject.name.Equals("GuildMenu"))
        {
            // The guild menu is not opened here; a request is queued with _isOpenGuild set, and
            // the clicked button is passed along with it.
            WWWGetGuildId wwwGuildInfo = WebConnector.Instance.Add<WWWGetGuildId>();
            wwwGuildInfo._inputParam._isOpenGuild = true;
            wwwGuildInfo._reqButton = btn;
            wwwGuildInfo.Req();
        }
        else if (btn.gameObject.name.Equals("Agit"))
        {
            // The agit to load is set to the player's own guild before the GuildAgit scene loads.
            Global.Instance._GameData._agit._curGuildID = Global.Instance._GameData._guildId;
            SceneDirector.ChangeScene("GuildAgit", SceneDirector.LoadingType.Normal);
        }
        else if (btn.gameObject.name.Equals("Close"))
        {
            // All four other-world and city selections are cleared before returning to the World
            // scene.
            Global.Instance._GameData._otherWorldIdx = 0;
            Global.Instance._GameData._otherWorldID = 0;
            Global.Instance._GameData._otherWorldCityIdx = 0;
            Global.Instance._GameData._otherWorldCityID = 0;

            SceneDirector.ChangeScene("World", SceneDirector.LoadingType.Normal);
        }
        else if (btn.gameObject.name.Equals("Normal"))
        {
            SceneDirector.ChangeScene("Shop", SceneDirector.LoadingType.FadeEffect);
        }
        else if (btn.gameObject.name.Equals("Special"))
        {
            List<DesignShopEventList> shopEvents = TableManager.Instance.GetShopEventList();
            // With no shop events, message 59153 shows at the top for 1 second and the scene stays
            // as it is.
            if (shopEvents.Count <= 0)
            {
                InstanceMsg.Instance.AddMsg(59153, InstanceMsg.Position.Top, 1.0f);
                return;
            }

            SceneDirector.ChangeScene("ShopSpecial", SceneDirector.LoadingType.FadeEffect);
        }
        else if (btn.gameObject.name.Equals("Gatcha"))
        {
            // Sets the gacha flag, with gacha id 0, in game data before the Shop scene loads.
            Global.Instance._GameData._isGotoGatcha = true;
            Global.Instance._GameData._gachaId = 0;

            SceneDirector.ChangeScene("Shop", SceneDirector.LoadingType.Fade);
        }
    }

    /// <summary>
    /// Shows the Mail button's New badge when any of the three storages holds a newer last index
    /// than the one saved in PlayerPrefs for this user.
    /// </summary>
    public void checkNewStorage()
    {
        long nomralStorageLastIdx;
        long auctionStorageLastIdx;
        long masterStorageLastIdx;

        // Current last indices of the normal, auction and master storages.
        Global.Instance.GetInventory().getCurrentStorageLastIdx(out nomralStorageLastIdx, out auctionStorageLastIdx, out masterStorageLastIdx);

        // 유저별 아이템을 본경우 마지막 아이템 인덱스
        long bOpenStorageNormalLastIdx = Math.Max(0, Convert.ToInt64(PlayerPrefs.GetString("nomralStorageLastIdx" + Global.Instance._GameData._userId.ToString()).Length > 0 ? PlayerPrefs.GetString("nomralStorageLastIdx" + Global.Instance._GameData._userId.ToString()) : "0"));
        // Each key is the storage name plus the user id. A missing or empty value counts as "0",
        // Convert.ToInt64 throws on non-numeric text, and Math.Max raises negative values to 0.
        // For example, saved 120 and current 125 lights the badge.
        long bOpenStorageAuctionLastIdx = Math.Max(0, Convert.ToInt64(PlayerPrefs.GetString("auctionStorageLastIdx" + Global.Instance._GameData._userId.ToString()).Length > 0 ? PlayerPrefs.GetString("auctionStorageLastIdx" + Global.Instance._GameData._userId.ToString()) : "0"));
        long bOpenStorageMasterLastIdx = Math.Max(0, Convert.ToInt64(PlayerPrefs.GetString("masterStorageLastIdx" + Global.Instance._GameData._userId.ToString()).Length > 0 ? PlayerPrefs.GetString("masterStorageLastIdx" + Global.Instance._GameData._userId.ToString()) : "0"));
        // 신규
        bool bNew = ((nomralStorageLastIdx > bOpenStorageNormalLastIdx)
            || (auctionStorageLastIdx > bOpenStorageAuctionLastIdx)
            || (masterStorageLastIdx > bOpenStorageMasterLastIdx));

        transform.Find("Background").Find("Menus").Find("Mail").Find("New").gameObject.SetActive(bNew);
    }

    public void checkNewIndustryPoint()
    {
        // The same _newIndustryPoint flag drives the main Control button's badge and the Industry
        // submenu badge.
        transform.Find("Background").Find("Menus").Find("Control").Find("New").gameObject.SetActive(Global.Instance._GameData._newIndustryPoint);
        transform.Find("Background").Find("SubMenus").Find("Control").Find("Industry").Find("New").gameObject.SetActive(Global.Instance._GameData._newIndustryPoint);
    }

    public void UpdateUnionIconNew()
    {
        // While Union is locked, this returns early and leaves both badges as they were.
        int openGradeIdx = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_UNION"));
        DesignHonor openGrade = TableManager.Instance.GetDesignHonor(openGradeIdx);

        DesignHonor currentHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

        //오픈가능할 때만 연결
        if (null != openGrade && currentHonor._index < openGrade._index)
            return;

        //메뉴 안에 있는 버튼 
        var control = _subMenus.Find("Control");
        var union = control.Find("Union");

        // This writes the same main Control New badge as checkNewIndustryPoint, so whichever runs
        // last decides its state.
        transform.Find("Background").Find("Menus").Find("Control").Find("New").gameObject.SetActive(Global.Instance._GameData._isEstablishUnion);
        union.Find("New").gameObject.SetActive(Global.Instance._GameData._isEstablishUnion);
    }

    public void UpdateAgitNotice()
    {
        // Without a guild, both notices are hidden whatever the facility flag says.
        if (1 > Global.Instance._GameData._guildId)
        {
            _agitNotice.SetActive(false);
            _agitSubNotice.SetActive(false);
            return;
        }

        _agitNotice.SetActive(Global.Instance._GameData._agit._facilityDeactiveExist);
        _agitSubNotice.SetActive(Global.Instance._GameData._agit._facilityDeactiveExist);
    }

    private void UpdateCharacterGachaFree()
    {
        // The badge is lit when any free-gacha group with a non-zero cooldown has no recorded free
        // use or has passed its cooldown. Groups with a zero cooldown are skipped. A null list
        // hides the badge.
        bool isFreeGacha = false;

        var now = DateTime.UtcNow.AddHours(9);

        List<GachaGroup> freeGachaList = Global.Instance._gachaManager.GetFreeGachaList();

        if (null != freeGachaList)
        {
            GetGachaCharacterFreeTimeParamOutputData gitem = null;
            foreach (GachaGroup group in freeGachaList)
            {
                if (0 == group._freeSaleCoolTime)
                    continue;

                gitem = Global.Instance.GetInventory().GetCharacterGachaFreeTime(group._idx);
                // No recorded free use for this group counts as available now.
                if (null == gitem)
                {
                    isFreeGacha = true;
                    break;
                }

                // _buyTime is taken as milliseconds after 1970-01-01 and compared with now at
                // UTC+9.
                DateTime baseTime = new DateTime(1970, 1, 1).AddMilliseconds(gitem._buyTime);
                TimeSpan diff = now - baseTime;
                int coolTime = group._freeSaleCoolTime;
                {
                    // The base cooldown is adjusted by the union Free_Gacha_Time function. If the
                    // adjusted value is 3600, a use at 10:00:00 becomes free again at 11:00:00.
                    coolTime = UnionManager.CalcUnionValue(coolTime, DesignUnionLevel.FunctionType.Free_Gacha_Time, 0);
                }
                if (diff.TotalSeconds >= coolTime)
                {
                    isFreeGacha = true;
                    break;
                }
            }
        }

        _characterGachaFree.SetActive(isFreeGacha);
    }

    /// <summary>
    /// Works like the Industry lock on the Control tab, using the MENUOPEN_UNION grade; the Union
    /// label is shown only while its lock is hidden.
    /// </summary>
    private void CheckOpenMenuUnion(Transform findSubMenu)
    {
        Transform union = findSubMenu.Find("Union").Find("Lock");

        //연맹 오픈 조건 명시
        int unionOpenGradeIdx = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_UNION"));
        DesignHonor unionOpenGrade = TableManager.Instance.GetDesignHonor(unionOpenGradeIdx);

        //현재 대회급
        DesignHonor currentHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

        if (null == unionOpenGrade)
            union.gameObject.SetActive(false);
        else
        {
            UILabel label = union.Find("Label").GetComponent<UILabel>();
            label.text = string.Format(TableManager.String(50046),
                                        string.Format("{0} {1}", TableManager.String(unionOpenGrade._name), TableManager.String(unionOpenGrade._subName)));


            UILabel staticLabel = union.Find("StaticLabel").GetComponent<UILabel>();

            // String 50038 is formatted with no arguments.
            staticLabel.text = string.Format(TableManager.String(50038), new object[0]);

            union.gameObject.SetActive(currentHonor._index < unionOpenGrade._index);
        }

        findSubMenu.Find("Union").Find("Label").gameObject.SetActive(!union.gameObject.activeSelf);
    }

    public void UpdateBossIcon()
    {
        // All three icons are hidden first, then exactly one is shown. Without a guild, NormalIcon
        // is shown. With a guild, boss state 1 shows SearchIcon, 2 shows BossIcon and any other
        // value shows NormalIcon.
        GameObject cancelIcon = transform.Find("Background").Find("Menus").Find("Guild").Find("NormalIcon").gameObject;
        GameObject searchIcon = transform.Find("Background").Find("Menus").Find("Guild").Find("SearchIcon").gameObject;
        GameObject bossIcon = transform.Find("Background").Find("Menus").Find("Guild").Find("BossIcon").gameObject;

        cancelIcon.SetActive(false);
        searchIcon.SetActive(false);
        bossIcon.SetActive(false);

        if (0 < Global.Instance._GameData._guildId)
        {
            if (Global.Instance._GameData._newBossSchedule._state == 1)
            {
                searchIcon.SetActive(true);
            }
            else if (Global.Instance._GameData._newBossSchedule._state == 2)
            {
                bossIcon.SetActive(true);
            }
            else
            {
                cancelIcon.SetActive(true);
            }
        }
        else
        {
            cancelIcon.SetActive(true);
        }

        // The reward marks follow _isNewBossReward whether or not the player has a guild.
        _newBossReward.SetActive(Global.Instance._GameData._isNewBossReward);
        _subNewBossReward.SetActive(Global.Instance._GameData._isNewBossReward);
    }
}
