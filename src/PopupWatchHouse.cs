/*
 * Shows a watch house popup for an other-world tile: the guard post on that tile, the area tiles
 * grouped under it, its search rates and explore points, and the character deployed there.
 * InitPopup stores the tile, builds the selected-character card once and then calls UpdateInfo.
 * UpdateInfo re-reads the guard post from the inventory and flows into UpdateBottomInfo and then
 * UpdateCharacterInfo, so calling UpdateInfo alone refreshes the whole popup. Tapping the card
 * opens PopupWatchHouseCharacter, and the Upgrade button opens PopupWatchHouseUpgrade; both are
 * keyed by the guard post index. The popup expects the current scene to be an OtherWorldScene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupWatchHouse : PopupBase {

	/// <summary>
	/// Set by InitPopup. Its _guardpostIdx is the key UpdateInfo uses to fetch the guard post, so
	/// it must be assigned before any Update method runs.
	/// </summary>
	public OtherWorldTile _otherWorldTile;
    DesignOtherWorldTile _designOtherWorldTile;
    /// <summary>
    /// _guardPost and the two design fields are refreshed together at the top of UpdateInfo.
    /// UpdateBottomInfo and UpdateCharacterInfo only read them, so calling those two directly shows
    /// data from the last UpdateInfo.
    /// </summary>
    GuardPost _guardPost;
    DesignGuardPost _designGuardPost;
    DesignGuardPostLevel _designGuardPostLevel;
    /// <summary>
    /// Created once in InitPopup under BottomInfo/Character/CardPosition and refilled by each
    /// UpdateCharacterInfo call.
    /// </summary>
    CharacterCard _characterCard;

    public void InitPopup(OtherWorldTile otherWorldTile) {
        _otherWorldTile = otherWorldTile;
        _designOtherWorldTile = _otherWorldTile.GetDesignOtherWorldTile();

        GameObject prefab = ResManager.GetObject ("Prefab/Object/", "Prefab_CharacterCard");
        GameObject clone = NGUITools.AddChild(transform.Find("BottomInfo").Find("Character").Find("CardPosition").gameObject, prefab);
        clone.name = "SelectedCard";
        _characterCard = clone.GetComponent<CharacterCard>();
        // The string names the private handler SelectCharacterCard below; keep the two in step
        // when renaming either.
        SceneDirector.BuildButtonMessage(clone, this, "SelectCharacterCard");

        // UpdateInfo must run after _otherWorldTile is set and _characterCard exists, because its
        // chain ends in UpdateCharacterInfo, which fills that card.
        UpdateInfo();
        // While the TouchWatchHouse tutorial group is incomplete, it is sent and the scene's
        // manager is told via UpdateWatchHouseTouch(false). The cast to OtherWorldScene is used
        // without a null check, so this popup must be opened from that scene.
        if (Tutorial.IsTutorialComplete(DesignTutorial.Group.TouchWatchHouse) == false) {
            Tutorial.SendTutorial (DesignTutorial.Group.TouchWatchHouse);

            OtherWorldScene scene = SceneDirector.GetCurScene() as OtherWorldScene;
            OtherWorldManager manager = scene.GetOtherWorldManager();
            manager.UpdateWatchHouseTouch(false);
        }

        // Runs on every open, whether or not the TouchWatchHouse branch above ran.
        Tutorial.CheckTutorial(DesignTutorial.Group.FirstWatchHouse, null);
    }

    public void UpdateInfo() {        
        // The guard post is re-read from the inventory on each call, so a refresh after a deploy
        // or upgrade shows the current level and character.
        _guardPost = Global.Instance.GetInventory().GetGuardPost(_otherWorldTile._guardpostIdx);
        _designGuardPost = _guardPost.GetDesignGuardPost();
        _designGuardPostLevel = _guardPost.GetDesignGuardPostLevel();

        OtherWorldScene scene = SceneDirector.GetCurScene() as OtherWorldScene;
        OtherWorldManager manager = scene.GetOtherWorldManager();

        // Watchhouse
        GameObject prefab = ResManager.GetObject ("OtherWorld/Prefab/", "Prefab_OtherWorldWatchhouse");
        Transform posWatchHouse = transform.Find("WatchHouseCardPosition");
        Util.RemoveChild (posWatchHouse, true);
        GameObject watchHouseCard = NGUITools.AddChild(posWatchHouse.gameObject, prefab);
        watchHouseCard.name = "WatchHouse";
        UISprite sprWatchhouse = watchHouseCard.transform.Find("Watchhouse").GetComponent<UISprite>();
        sprWatchhouse.atlas = ResManager.GetAtlas(_designGuardPost._folder, _designGuardPost._atlas);
        sprWatchhouse.spriteName = _designGuardPost._image;
        UILabel lblName = watchHouseCard.transform.Find("Name").GetComponent<UILabel>();
        // The header puts the level first and then the name text from TableManager.String, e.g.
        // "Lv3. " followed by the name.
        lblName.text = string.Format("Lv{0}. {1}", _guardPost._guardpostLevel, TableManager.String(_designGuardPost._name));

        // AreaGroup
        prefab = ResManager.GetObject ("OtherWorld/Prefab/", "Prefab_OtherWorldArea");
        Transform posAreaUnder10Grp = transform.Find("AreaPosition");
        Transform posAreaOver10Grp = transform.Find("AreaPosition10");
        Transform posAreaGrp;
        // Two layouts exist: up to 5 group tiles use AreaPosition, larger groups use
        // AreaPosition10. The loop below runs over the chosen layout's slots, not the tile list;
        // slots beyond the entries of _groupTileList are shown in their Off state.
        if (_designGuardPost._groupTileList.Count <= 5)
            posAreaGrp = posAreaUnder10Grp;
        else
            posAreaGrp = posAreaOver10Grp;

        for (int i = 0; i < posAreaGrp.childCount; ++i) {
            Transform posArea = posAreaGrp.GetChild (i);
            Util.RemoveChild(posArea, true);
            GameObject area = NGUITools.AddChild(posArea.gameObject, prefab);
            area.name = "Area" + (i+1);

            // Null marks a slot to show as Off. This happens when i is past the end of
            // _groupTileList or when the inventory returns no tile for that id.
            OtherWorldTile otherWorldTile = i < _designGuardPost._groupTileList.Count ? Global.Instance.GetInventory().GetOtherWorldTile(_designGuardPost._groupTileList[i]) : null;
            if (otherWorldTile == null) {
                area.transform.Find("Off").gameObject.SetActive(true);
                area.transform.Find("On").gameObject.SetActive(false);
            } else {
                area.transform.Find("Off").gameObject.SetActive(false);
                Transform posOn = area.transform.Find("On");
                posOn.gameObject.SetActive(true);

                sprWatchhouse = posOn.Find("TileImage").GetComponent<UISprite>();
                lblName = posOn.Find("Name").GetComponent<UILabel>();

                // The sprite and name are copied from the tile's scene component. When the manager
                // finds none, the On state keeps the prefab's default sprite and label.
                CompOtherWorldTile compOtherWorldTile = manager.FindCompOtherWorldTile(_designGuardPost._groupTileList[i]);
                if (compOtherWorldTile != null) {
                    sprWatchhouse.atlas = compOtherWorldTile.GetTileSprite().atlas;
                    sprWatchhouse.spriteName = compOtherWorldTile.GetTileSprite().spriteName;

                    DesignOtherWorldTile designOtherWorldTile = compOtherWorldTile.GetDesignOtherWorldTile();
                    lblName.text = TableManager.String(designOtherWorldTile._name);
                }
            }
        }

        UpdateBottomInfo();
    }

    public void UpdateBottomInfo() {
        Transform posBottom = transform.Find("BottomInfo");
        Transform search = posBottom.Find("Search");

        UILabel lblFindFortress = search.Find("FindFortressLabel").GetComponent<UILabel>();
        // Fortress and sanctum find rates pass through CalcIndustryValue, each with its own
        // function type, while the new-map rate below is shown as returned. Rates are held in
        // hundredths of the displayed number, so 1250 shows as 12.5.
        int fortressFindRate = Global.Instance.GetInventory().GetFortressFindRate(_guardPost._idx, _guardPost._charIdx);
        fortressFindRate = Global.Instance.GetInventory().CalcIndustryValue(fortressFindRate, DesignIndustry.FunctionType.Fortress_Find);
        lblFindFortress.text = string.Format(TableManager.String(105403), fortressFindRate / 100f);

        lblFindFortress = search.Find("FindSanctumLabel").GetComponent<UILabel>();
        int sanctumFindRate = Global.Instance.GetInventory().GetSanctumFindRate(_guardPost._idx, _guardPost._charIdx);
        sanctumFindRate = Global.Instance.GetInventory().CalcIndustryValue(sanctumFindRate, DesignIndustry.FunctionType.Sanctum_Find);
        lblFindFortress.text = string.Format(TableManager.String(105412), sanctumFindRate / 100d);

        UILabel lblFindMap = search.Find("FindNewMapLabel").GetComponent<UILabel>();
        lblFindMap.text = string.Format(TableManager.String(105404), Global.Instance.GetInventory().GetTileFindRate(_guardPost._idx, _guardPost._charIdx) / 100d);

        // 조사 수치 관련
        UILabel lblSearchInfo = search.Find("SearchInfoLabel").GetComponent<UILabel>();

        // The gain is the level's base explore points times the character bonus rate, truncated to
        // int: 100 x 1.25 = 125, and 101 x 1.25 = 126.25 becomes 126. The union bonus and the
        // industry step both start from that same truncated value. The label then adds the base
        // again, so it shows base + industry result + union bonus.
        float guardpostBonusRate = (float)Global.Instance.GetInventory().GetGuardpostCharacterBonusRate(_guardPost._idx, _guardPost._charIdx);
        int originExplorePoint = (int)(_designGuardPostLevel._explorePoint * guardpostBonusRate);

        // 유니온 수치 보너스
        int bonusUnionVal = (int)UnionManager.CalcUnionBonusValue(originExplorePoint, DesignUnionLevel.FunctionType.GuardPost_ExploreProfit, _guardPost._worldId);

        int explorePoint = Global.Instance.GetInventory().CalcIndustryValue(originExplorePoint, DesignIndustry.FunctionType.GuardPost_ExploreProfit);
        explorePoint += bonusUnionVal;
        lblSearchInfo.text = string.Format(TableManager.String(105405), _designGuardPostLevel._explorePoint + explorePoint);

        UISlider gauge = search.Find("Guage").GetComponent<UISlider>();
        // The fill fraction is current explore points over points needed, e.g. 30 / 120 gives
        // 0.25. The float cast keeps integer division from rounding every partial value down to 0.
        gauge.value = _guardPost._explorePoint / (float)_designGuardPost._needExplorePoint;
        UILabel lblGauge = search.Find("GuageLabel").GetComponent<UILabel>();
        lblGauge.text = string.Format(TableManager.String(105406), _guardPost._explorePoint, _designGuardPost._needExplorePoint);

        // 타일 타입
        DesignWorldType designWorldType = TableManager.Instance.GetWorldType(_designOtherWorldTile._type);
        // The type icon and name come from the world type of the tile the popup was opened for,
        // not from the tiles of the area group.
        UISprite sprType = search.Find("Type").GetComponent<UISprite>();
        sprType.atlas = ResManager.GetAtlas(designWorldType._folder, designWorldType._atlas);
        sprType.spriteName = designWorldType._image;
        lblGauge = search.Find("Type").Find("Label").GetComponent<UILabel>();
        lblGauge.text = TableManager.String(designWorldType._name);

        // 직업 보너스
        string text = TableManager.String(105411);

        string jobName = string.Empty;
        List<string> nameList = new List<string>();
        bool existName = false;
        // Appends job names after the 105411 prefix text, comma separated. A name is skipped when
        // any name already listed contains it as a substring, so repeated job ids add their name
        // once: jobs A, B, A produce prefix then "A, B".
        for (int i = 0; i < _designGuardPost._exploreBonusJob.Count; i ++)
		{
            DesignCharacterJob designCharacterJob = TableManager.Instance.GetDesignCharacterJob(_designGuardPost._exploreBonusJob[i]);
            jobName = TableManager.String(designCharacterJob._name);

            existName = false;
            foreach (var item in nameList) {
                if(item.Contains(jobName)) {
                    existName = true;
                    break;
                }
            }

            if(existName == true) {
                continue;
            }

            // The separator is written only before the second and later names, so the first name
            // follows the prefix directly.
            if(0 < nameList.Count) {
                text += ", ";
            }
            text += jobName;
            nameList.Add(jobName);
        }
        lblGauge = search.Find("JobLabel").GetComponent<UILabel>();
        lblGauge.text = text;

        UpdateCharacterInfo();
    }

    public void UpdateCharacterInfo() {
        Transform posCharacter = transform.Find("BottomInfo").Find("Character");

        // Character Info
        Character character = Global.Instance.GetInventory().GetCharacterData(_guardPost._charIdx);
        // The null checks below cover the case where no character is found for _charIdx. The card
        // is still handed that null, and the three stat labels fall back to empty text.
        _characterCard.setCard(character, BaseCard.CardType.Character_WatchHouse_Selected);

        UILabel lblChar;
        lblChar = posCharacter.Find("Stat1").GetComponent<UILabel>();
        lblChar.text = character == null ? string.Empty : character.getMobility().ToString();

        lblChar = posCharacter.Find("Stat2").GetComponent<UILabel>();
        lblChar.text = character == null ? string.Empty : character.getLucky().ToString();

        lblChar = posCharacter.Find("Stat3").GetComponent<UILabel>();
        lblChar.text = character == null ? string.Empty : character.getSearch().ToString();
    }

    /// <summary>
    /// Opens the character picker for the current guard post index. It reads _guardPost, so it
    /// relies on UpdateInfo having run.
    /// </summary>
    void SelectCharacterCard(UIButton btn) {
        PopupWatchHouseCharacter popup = PopupManager.Instance.Show<PopupWatchHouseCharacter>(PopupManager.PopupType.WatchHouseCharacter, Define.PopupAnimation.Open, true);
        popup.InitPopup(_guardPost._idx);
    }

    /// <summary>
    /// Buttons are told apart by GameObject name, so the names Close and Upgrade in the prefab must
    /// match these strings.
    /// </summary>
    public override void Message(UIButton btn) {
        if (btn.gameObject.name.Equals("Close")) {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        } else if(btn.gameObject.name.Equals("Upgrade")) {
            // At the maximum level, Upgrade shows a short top message and returns, so the upgrade
            // popup only opens when another level can be bought.
            if(_guardPost.IsMaxUpgrade()) {
                InstanceMsg.Instance.AddMsg (53514, InstanceMsg.Position.Top, 1f);
                return;
            }
            
            PopupWatchHouseUpgrade popup = PopupManager.Instance.Show<PopupWatchHouseUpgrade>(PopupManager.PopupType.WatchHouseUpgrade, Define.PopupAnimation.Open, true);
            popup.InitPopup(_guardPost._idx);
        }
    }
}
