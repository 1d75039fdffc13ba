/*
 * Shows the player's characters in a scrolling list next to a detail panel for the selected
 * character. The panel holds job-dependent stats, equipment and skill slots, the sale currency
 * icon and the character's current assignment. InitPopup builds every child object once and gives
 * the list SelectCharacter as its selection callback. SelectCharacter stores the pick in
 * _infoCharacter and calls UpdateCharacterInfo, which redraws the panel from that one field.
 * Assignment text is written as "[url=type,idx]" markup, and its link callback moveUrl parses the
 * pair and opens the matching popup or scene. Message routes button clicks by GameObject name, and
 * its cancel branch checks assignments in the same order UpdateCharacterInfo does, then sends the
 * matching server request.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupCharacterInfo : PopupBase
{
    /// <summary>
    /// List component created in InitPopup; its selection callback is SelectCharacter, and
    /// getCharacterList hands it out to other code.
    /// </summary>
    private CharacterList _listScript;
    /// <summary>
    /// Character currently shown in the panel. Null means nothing is selected, and
    /// UpdateCharacterInfo then blanks every widget. Most click handlers read this field.
    /// </summary>
    private Character _infoCharacter;
    /// <summary>
    /// Spine view of the selected character. It is hidden while nothing is selected, and several
    /// handlers check it together with _infoCharacter before acting.
    /// </summary>
    private ObjectSpine _InfoCard;
    /// <summary>
    /// Tooltip component added to this popup in InitPopup and handed to every equipment card, so a
    /// hover can show item details.
    /// </summary>
    private ItemCardToolTip _itemToolTip;
    /// <summary>
    /// Tooltip handed to skill cards that hold a skill; empty skill slots get no tooltip.
    /// </summary>
    private SkillCardToolTip _skillToolTip;
    /// <summary>
    /// Sprite under the "Sell" object that shows which currency the selected character sells for.
    /// It is looked up in InitPopup before the first UpdateCharacterInfo call.
    /// </summary>
    private UISprite _sellIcon;
    /// <summary>
    /// Tooltip opened by the button named "On" to show the selected character's battle stats.
    /// </summary>
    private BattleStatToolTip _battleStatToolTip;

    /// <summary>
    /// Five equipment cards in grid order. Position i shows the character's _itemSlot(i+1) field.
    /// </summary>
    private List<ItemCard> _equipList = new List<ItemCard>();
    /// <summary>
    /// Five skill cards in grid order. Position i shows skill slot i+1, because setSkillSlot counts
    /// slots from 1.
    /// </summary>
    private List<SkillCard> _skillList = new List<SkillCard>();
    /// <summary>
    /// Copied from InitPopup's argument. It changes the title, the list card type and which action
    /// buttons OnSellBack shows.
    /// </summary>
    private bool _isFriendLeaderSelect = false;

    /// <summary>
    /// Set to true in the cancel branch just before an essence deployment request is sent.
    /// InitPopup and the essence link (moveUrl type 8) set it back to false.
    /// </summary>
    public bool _isEssenceChange = false;

    /// <summary>
    /// Builds the popup's children and shows the first state. Each call adds a new list and five
    /// more cards to each grid, so it is expected to run once per popup instance. The steps must
    /// stay in order: the cards and the sell icon have to exist before UpdateCharacterInfo writes
    /// to them, and the list has to exist before OnSellBack schedules its first selection.
    /// </summary>
    public void InitPopup(bool isFriendLeaderSelect = false)
    {
        _isFriendLeaderSelect = isFriendLeaderSelect;

        // The list prefab is instantiated under "PositionList" and renamed, so the object has a
        // fixed name in the hierarchy.
        GameObject listObj = NGUITools.AddChild(transform.Find("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList"));
        listObj.name = "CharacterList";

        // The spine object starts inactive; UpdateCharacterInfo turns it on only once a character
        // is selected.
        GameObject charObj = NGUITools.AddChild(transform.Find("Info").Find("PositionCharacterCard").gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
        charObj.name = "CharacterSpine";
        charObj.SetActive(false);
        _InfoCard = charObj.GetComponent<ObjectSpine>();
        
        // The three tooltips are added as components on this popup's own GameObject rather than on
        // the cards.
        _itemToolTip = gameObject.AddComponent<ItemCardToolTip>();
        _skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
        _battleStatToolTip = gameObject.AddComponent<BattleStatToolTip>();
        // Raises the battle stat tooltip's depth by the popup panel's depth plus 5, so it draws
        // above this popup's widgets.
        _battleStatToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

        // Both grids are found by fixed path, so the prefab must keep the Info/Item/Grid and
        // Info/Skill/Grid hierarchy.
        UIGrid equipGrid = transform.Find("Info").Find("Item").Find("Grid").GetComponent<UIGrid>();
        UIGrid skillGrid = transform.Find("Info").Find("Skill").Find("Grid").GetComponent<UIGrid>();

        // Five cards, one for each of the _itemSlot1.._itemSlot5 fields that setEquipSlot reads.
        for (int i = 0; i < 5; i++)
        {
            GameObject itemObj = NGUITools.AddChild(equipGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
            itemObj.name = string.Format("itemCard{0}", i + 1);
            ItemCard itemCard = itemObj.GetComponent<ItemCard>();
            _equipList.Add(itemCard);
            // A click on any equipment card is routed to onEquip by method name.
            SceneDirector.BuildButtonMessage(itemObj, this, "onEquip");
        }

        for (int i = 0; i < 5; i++)
        {
            // Builds five skill cards, matching the five skill slots setSkillSlot fills.
            GameObject skillObj = NGUITools.AddChild(skillGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
            skillObj.name = string.Format("skillCard{0}", i + 1);
            SkillCard skillCard = skillObj.GetComponent<SkillCard>();
            _skillList.Add(skillCard);
            // A click on any skill card is routed to onSkillEnchant by method name.
            SceneDirector.BuildButtonMessage(skillObj, this, "onSkillEnchant");
        }

        // The list component is added only after the cards exist and is initialised right below.
        _listScript = listObj.AddComponent<CharacterList>();

        // Leader-select mode replaces the title text and uses the leader card type. Both modes
        // give the list SelectCharacter as its callback.
        if(_isFriendLeaderSelect == true)
        {
            UILabel titleLabel = transform.Find("Title").Find("Label").GetComponent<UILabel>();
            titleLabel.text = TableManager.String(63251);

            _listScript.init(BaseCard.CardType.Character_Inventory_Leader_SelectItem, 5, 1, new ObjectList.selectDelegate(SelectCharacter), false, 0, 0, 0, 0);
        }
        else
        {
            _listScript.init(BaseCard.CardType.Character_Inventory_SelectItem, 5, 1, new ObjectList.selectDelegate(SelectCharacter), false, 0, 0, 0, 0);
        }

        // Turns on the list's new-mark check for the cards it shows.
        _listScript._isCheckNewMark = true;

        UIPanel panel = gameObject.GetComponent<UIPanel>();
        // Turns the list panel's relative depth into one above this popup. For example, a popup at
        // depth 10 with a list panel at 2 gives the list 12.
        _listScript.getScrollView().panel.depth = panel.depth + _listScript.getScrollView().panel.depth;

        // The skill and item tooltips are offset by the list's final depth so they draw above the
        // scrolling list. This has to run after the list depth is set.
        _skillToolTip._panelDepth += _listScript.getScrollView().panel.depth;
        _itemToolTip._panelDepth += _listScript.getScrollView().panel.depth;

        // Looked up before UpdateCharacterInfo, which writes its spriteName in both branches.
        _sellIcon = transform.Find("Sell").GetComponent<UISprite>();

        // With no selection yet, this first call blanks the panel and clears the equipment slots.
        UpdateCharacterInfo();
        // Sets which action buttons are visible and, when there are characters to show, schedules
        // the list's FirstCardSelect.
        OnSellBack();

        _isEssenceChange = false;
    }

    /// <summary>
    /// Selection callback given to the list. The "as" cast turns any data that is not a Character
    /// into null, which UpdateCharacterInfo shows as an empty panel.
    /// </summary>
    public void SelectCharacter(UIButton btn, BaseObject data)
    {
        _infoCharacter = data as Character;
        UpdateCharacterInfo();
    }

    /// <summary>
    /// Link callback of the mission label's TextLink. It receives the "type,idx" text that
    /// UpdateCharacterInfo writes inside [url=...]. A null or empty string does nothing.
    /// </summary>
    private void moveUrl(string url)
    {
        if (url == null) return;

        if (url.Length < 1) return;

        // Empty pieces are dropped, so "2,,15" reads the same as "2,15". Only the first two pieces
        // are used. A missing second piece leaves idx at 0. A first piece that is not a number
        // from 0 to 255 makes byte.Parse throw.
        string[] split = url.Split(new string[] { ",", }, System.StringSplitOptions.RemoveEmptyEntries);

        byte type = 0;
        long idx = 0;
        for (int i = 0; i < split.Length; ++i)
        {
            if (i == 0)
            {
                type = byte.Parse(split[0]);
            }
            else if (i == 1)
            {
                idx = long.Parse(split[1]);
            }
        }

        // Type 1 opens the search popup for the world whose id is idx; nothing opens if no world
        // row matches. Example: "1,3" opens the search popup for world 3.
        if (type == 1)
        {
            DesignWorld design = TableManager.Instance.GetWorld((int)idx);
            if (design != null)
            {
                PopupSearch popup = PopupManager.Instance.Show<PopupSearch>(PopupManager.PopupType.Search, Define.PopupAnimation.Open, true);
                popup.InitPopup(design._index);
            }
        }
        else if (type == 2 || type == 6)
        {
            Dungeon d = Global.Instance.GetInventory().GetDungeon(idx);
            DesignDungeon dDungeon = d.GetDesignDungeon();
            if (dDungeon._type == DesignDungeon.Type.Normal || dDungeon._type == DesignDungeon.Type.Special)
            {
                PopupDungeon popup = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open, true);
                popup.InitPopup(idx);
            }
            else if (dDungeon._type == DesignDungeon.Type.Fortress)
            {
                PopupDungeonFortress popup = PopupManager.Instance.Show<PopupDungeonFortress>(PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Open, true);
                popup.InitPopup(idx);
            }
        }
        else if (type == 5)
        {
            DesignFacility design = TableManager.Instance.GetFacility((int)idx);
            if (design._type == 11)
            {
                PopupFacility2 popup = PopupManager.Instance.Show<PopupFacility2>(PopupManager.PopupType.Facility2, Define.PopupAnimation.Open, true);
                popup.InitPopup((int)idx);
            }
            else if (design._type == 8)
            {
                PopupAlchemy popup = PopupManager.Instance.Show<PopupAlchemy>(PopupManager.PopupType.Alchemy, Define.PopupAnimation.Open, true);
                popup.InitPopup((int)idx);
            }
            else
            {
                PopupFacility popup = PopupManager.Instance.Show<PopupFacility>(PopupManager.PopupType.Facility, Define.PopupAnimation.Open, true);
                popup.InitPopup((int)idx);
            }
        }
        else if (type == 7)
        {
            PopupPvp popup = PopupManager.Instance.Show<PopupPvp>(PopupManager.PopupType.Pvp, Define.PopupAnimation.Open, true);
            popup.InitPopup();
        }
        else if (type == 8)
        {
            _isEssenceChange = false;
            WWWGetEssence www = WebConnector.Instance.Add<WWWGetEssence>();
            www._inputParam._idxList.Add(idx);
            www._inputParam._openPopup = true;
            www.isCreateIndicator = true;
            www.Req();
        }
        else if (type == 10)
        {
            Global.Instance._GameData._initShopTab = (PopupShop.Tab)((int)idx);
            SceneDirector.ChangeScene("Shop", SceneDirector.LoadingType.FadeEffect);
        }
        else if (type == 0)
        {
            SceneDirector.ChangeScene("Town", SceneDirector.LoadingType.Fade);
        }
        else if (type == 11)
        {
            DesignDimension design = TableManager.Instance.GetDimension((int)idx);
            Global.Instance._GameData._lastDimensionFloor = 0;
            Global.Instance._GameData._curDimensionEventID = design._eventID;
            SceneDirector.ChangeScene("DimensionTower", SceneDirector.LoadingType.Fade);
        }
        else if (type == 12)
        {
            SceneDirector.ChangeScene("DimensionCube", SceneDirector.LoadingType.Fade);
        }
        else if (type == 13)
        {
            PopupCampInfo popup = PopupManager.Instance.Show<PopupCampInfo>(PopupManager.PopupType.CampInfo, Define.PopupAnimation.Open, true);
            popup.InitPopup((int)idx);
        }
        else if (type == 14)
        {
            PopupSuppressor popup = PopupManager.Instance.Show<PopupSuppressor>(PopupManager.PopupType.Suppressor, Define.PopupAnimation.Open, true);
            popup.InitPopup((int)idx);
        }
		else if (type == 15)
        {
            WWWGetEventEssenceDetail www = WebConnector.Instance.Add<WWWGetEventEssenceDetail>();
            www._inputParam._eventEssenceIdx = idx;
            www.isCreateIndicator = true;
            www.Req();
        }
        else if (type == 16)
        {
            WWWGetEventEssenceDetail www = WebConnector.Instance.Add<WWWGetEventEssenceDetail>();
            www._inputParam._eventEssenceIdx = idx;
            www.isCreateIndicator = true;
            www.Req();
        }
    }

    /// <summary>
    /// Redraws the whole panel from _infoCharacter. A nonzero deleteIdx that equals the shown
    /// character's idx clears the selection first. For example, UpdateCharacterInfo(42) while
    /// character 42 is shown leaves a blank panel, and 0 means nothing was deleted.
    /// </summary>
    public void UpdateCharacterInfo(long deleteIdx = 0)
    {
        if (deleteIdx != 0 && null != _infoCharacter && _infoCharacter._idx == deleteIdx)
            _infoCharacter = null;

        // Every widget is found by path on each call, so renaming a child in the prefab breaks
        // this method.
        Transform topLabel = transform.Find("Info").Find("TopLabel").transform;
        Transform statGroup = transform.Find("Info").Find("Stat").transform;

        UILabel labelName = topLabel.Find("Name").GetComponent<UILabel>();
        UILabel labelGrade = topLabel.Find("Grade").GetComponent<UILabel>();
        UILabel labelJob = topLabel.Find("Job").GetComponent<UILabel>();
        UILabel labelEnchant = topLabel.Find("Ing").GetComponent<UILabel>();
        UILabel labelMission = topLabel.Find("Location").GetComponent<UILabel>();
        UILabel labelEnhance = topLabel.Find("Enchant2Label").GetComponent<UILabel>();
        Transform lockOn = topLabel.Find("Lock").Find("On");
        Transform lockOff = topLabel.Find("Lock").Find("Off");

        //임무 중일 시 텍스트 링크 추가
        TextLink mission = labelMission.gameObject.GetComponent<TextLink>();
        // The TextLink is added only on the first call; later calls reuse it, so its callback is
        // set once.
        if (null == mission)
        {
            mission = labelMission.gameObject.AddComponent<TextLink>();
            mission._callback = moveUrl;
        }

        UIButton upgrade = transform.Find("Upgrade").GetComponent<UIButton>();
        UIButton promotion = transform.Find("Promotion").GetComponent<UIButton>();
        UIButton sell = transform.Find("Sell").GetComponent<UIButton>();
        UIButton btnCancel = topLabel.Find("CancelBtn").GetComponent<UIButton>();
        // The cancel button starts hidden on each redraw and is shown again only when an
        // assignment with a link is found.
        btnCancel.gameObject.SetActive(false);

        UISprite characterBack = transform.Find("Info").Find("CharacterBack").GetComponent<UISprite>();
        UISprite fameTag = transform.Find("Info").Find("FameTag").GetComponent<UISprite>();

        // Empty state: texts are cleared and the stat rows, background, frame, spine, lock and
        // leader mark are hidden.
        if (null == _infoCharacter)
        {
            _sellIcon.spriteName = string.Empty;
            labelName.text = string.Empty;
            labelGrade.text = string.Empty;
            labelJob.text = string.Empty;
            labelEnchant.gameObject.SetActive(false);
            labelMission.text = string.Empty;
            labelEnhance.text = string.Empty;

            statGroup.Find("StatName1").gameObject.SetActive(false);
            statGroup.Find("StatName2").gameObject.SetActive(false);
            statGroup.Find("StatName3").gameObject.SetActive(false);

            // Setting enabled to false makes the buttons ignore input but leaves them visible;
            // OnSellBack controls whether they are shown.
            upgrade.enabled = false;
            promotion.enabled = false;
            sell.enabled = false;

            btnCancel.gameObject.SetActive(false);
            characterBack.gameObject.SetActive(false);
            fameTag.gameObject.SetActive(false);
            _InfoCard.gameObject.SetActive(false);

            lockOn.gameObject.SetActive(false);
            lockOff.gameObject.SetActive(false);

            transform.Find("Info").Find("LeaderMark").gameObject.SetActive(false);
        }
        else
        {
            // The job-grade row is keyed by the job's grade group together with the character's
            // grade, and it supplies the fallback background and the frame.
            DesignCharacter dCharacter = TableManager.Instance.GetDesignCharacter(_infoCharacter._designId);
            DesignCharacterJob dJob = TableManager.Instance.GetDesignCharacterJob(dCharacter._job);
            DesignCharacterGrade dGrade = TableManager.Instance.GetDesignCharacterGrade(_infoCharacter._grade);
            DesignCharacterJobGrade dJobGrade = TableManager.Instance.GetDesignCharacterJobGrade(dJob._jobGrade, _infoCharacter._grade);
            DesignCharacterRecruit dCharacterRecruit = TableManager.Instance.GetCharacterRecruit(_infoCharacter._designId, (byte)_infoCharacter._grade);

            TownState townState = Global.Instance.GetInventory()._townState;

            // The sale currency comes from the recruit row, and a missing row counts as type 1
            // (gold). Type 2 is gems. Types 201 to 205 map by itemType minus 200 to the colored
            // gem sprites, so 203 gives 3 and "gem-crom". Types outside 1, 2 and 201 to 210 clear
            // the icon.
            int itemType = dCharacterRecruit == null ? 1 : dCharacterRecruit._saleItemType;
            if (itemType == 1)
            {
                _sellIcon.spriteName = "resourceicon-gold";
            }
            else if (itemType == 2)
            {
                _sellIcon.spriteName = "resourceicon-gem";
            }
            else if (200 < itemType && 211 > itemType)
            {
                if (itemType - 200 == 1)
                    _sellIcon.spriteName = "gem-red";
                else if (itemType - 200 == 2)
                    _sellIcon.spriteName = "gem-green";
                else if (itemType - 200 == 3)
                    _sellIcon.spriteName = "gem-crom";
                else if (itemType - 200 == 4)
                    _sellIcon.spriteName = "gem-purple";
                else if (itemType - 200 == 5)
                    _sellIcon.spriteName = "gem-blue";
            }
            else
            {
                _sellIcon.spriteName = string.Empty;
            }

            // Produces text such as "LV.12. " followed by the localized character name.
            labelName.text = string.Format("LV.{0}. {1}", _infoCharacter._level, TableManager.String(dCharacter._name));
            labelGrade.text = TableManager.String(dGrade._name);
            labelJob.text = TableManager.String(dJob._name);
            // The localized format string receives the character's enchant level as its single
            // argument.
            labelEnhance.text = string.Format(TableManager.String(52695), _infoCharacter._enchantLevel);

            // Each of the three stat rows uses the same pattern. Job type 1 shows hp, attack and
            // defense; type 2 shows mobility, lucky and search; type 3 shows produce, excavate and
            // transport. The value label shows the base stat, and the plus label shows total minus
            // base only when that is positive. Example: base hp 1200 and getHp 1350 give "1,200"
            // and "+ 150".
            UILabel statLabel1 = null;
            UILabel valueLabel1 = null;
            UILabel plusStat1 = null;

            statLabel1 = statGroup.Find("StatName1").GetComponent<UILabel>();
            statLabel1.gameObject.SetActive(true);
            valueLabel1 = statLabel1.transform.Find("Stat1").GetComponent<UILabel>();
            plusStat1 = statLabel1.transform.Find("PlusStat1").GetComponent<UILabel>();

            if (dJob._type == 1)
            {
                statLabel1.text = TableManager.String(25004);
                // N0 formats with no decimals and the culture's group separator.
                valueLabel1.text = string.Format("{0:N0}", _infoCharacter.getHpBase());
                int plus = _infoCharacter.getHp() - _infoCharacter.getHpBase();
                // A bonus of zero or less hides the plus label rather than showing "+ 0".
                if (0 < plus)
                {
                    plusStat1.text = string.Format("+ {0:N0}", plus);
                    plusStat1.gameObject.SetActive(true);
                }
                else
                {
                    plusStat1.gameObject.SetActive(false);
                }
            }
            else if (dJob._type == 2)
            {
                statLabel1.text = TableManager.String(25008);
                valueLabel1.text = string.Format("{0:N0}", _infoCharacter.getMobilityBase());
                int plus = _infoCharacter.getMobility() - _infoCharacter.getMobilityBase();
                if (0 < plus)
                {
                    plusStat1.text = string.Format("+ {0:N0}", plus);
                    plusStat1.gameObject.SetActive(true);
                }
                else
                {
                    plusStat1.gameObject.SetActive(false);
                }
            }
            else if (dJob._type == 3)
            {
                statLabel1.text = TableManager.String(25011);
                valueLabel1.text = string.Format("{0:N0}", _infoCharacter.getProduceBase());
                int plus = _infoCharacter.getProduce() - _infoCharacter.getProduceBase();
                if (0 < plus)
                {
                    plusStat1.text = string.Format("+ {0:N0}", plus);
                    plusStat1.gameObject.SetActive(true);
                }
                else
                {
                    plusStat1.gameObject.SetActive(false);
                } 
            }

            // Second row, where the stat depends on job type.
            UILabel statLabel2 = null;
            UILabel valueLabel2 = null;
            UILabel plusStat2 = null;

            statLabel2 = statGroup.Find("StatName2").GetComponent<UILabel>();
            statLabel2.gameObject.SetActive(true);
            valueLabel2 = statLabel2.transform.Find("Stat2").GetComponent<UILabel>();
            plusStat2 = statLabel2.transform.Find("PlusStat2").GetComponent<UILabel>();

            if (dJob._type == 1)
            {
                // For job type 1, the label text depends on the character's attack type: 1 picks
                // one string and any other value picks the other.
                if (1 == dCharacter._attackType)
                    statLabel2.text = TableManager.String(25005);
                else
                    statLabel2.text = TableManager.String(25006);

                valueLabel2.text = string.Format("{0:N0}", _infoCharacter.getAttackBase());
                int plus = _infoCharacter.getAttack() - _infoCharacter.getAttackBase();
                if (0 < plus)
                {
                    plusStat2.text = string.Format("+ {0:N0}", plus);
                    plusStat2.gameObject.SetActive(true);
                }
                else
                {
                    plusStat2.gameObject.SetActive(false);
                }
            }
            else if (dJob._type == 2)
            {
                statLabel2.text = TableManager.String(25009);
                valueLabel2.text = string.Format("{0:N0}", _infoCharacter.getLuckyBase());
                int plus = _infoCharacter.getLucky() - _infoCharacter.getLuckyBase();
                if (0 < plus)
                {
                    plusStat2.text = string.Format("+ {0:N0}", plus);
                    plusStat2.gameObject.SetActive(true);
                }
                else
                {
                    plusStat2.gameObject.SetActive(false);
                }
            }
            else if (dJob._type == 3)
            {
                statLabel2.text = TableManager.String(25012);
                valueLabel2.text = string.Format("{0:N0}", _infoCharacter.getExcavateBase());
                int plus = _infoCharacter.getExcavate() - _infoCharacter.getExcavateBase();
                if (0 < plus)
                {
                    plusStat2.text = string.Format("+ {0:N0}", plus);
                    plusStat2.gameObject.SetActive(true);
                }
                else
                {
                    plusStat2.gameObject.SetActive(false);
                }
            }

            // Third row, where the stat depends on job type.
            UILabel statLabel3 = null;
            UILabel valueLabel3 = null;
            UILabel plusStat3 = null;

            statLabel3 = statGroup.Find("StatName3").GetComponent<UILabel>();
            statLabel3.gameObject.SetActive(true);
            valueLabel3 = statLabel3.transform.Find("Stat3").GetComponent<UILabel>();
            plusStat3 = statLabel3.transform.Find("PlusStat3").GetComponent<UILabel>();

            if (dJob._type == 1)
            {
                statLabel3.text = TableManager.String(25007);
                valueLabel3.text = string.Format("{0:N0}", _infoCharacter.getDefenseBase());
                int plus = _infoCharacter.getDefense() - _infoCharacter.getDefenseBase();
                if (0 < plus)
                {
                    plusStat3.text = string.Format("+ {0:N0}", plus);
                    plusStat3.gameObject.SetActive(true);
                }
                else
                {
                    plusStat3.gameObject.SetActive(false);
                }
            }
            else if (dJob._type == 2)
            {
                statLabel3.text = TableManager.String(25010);
                valueLabel3.text = string.Format("{0:N0}", _infoCharacter.getSearchBase());
                int plus = _infoCharacter.getSearch() - _infoCharacter.getSearchBase();
                if (0 < plus)
                {
                    plusStat3.text = string.Format("+ {0:N0}", plus);
                    plusStat3.gameObject.SetActive(true);
                }
                else
                {
                    plusStat3.gameObject.SetActive(false);
                }
            }
            else if (dJob._type == 3)
            {
                statLabel3.text = TableManager.String(25013);
                valueLabel3.text = string.Format("{0:N0}", _infoCharacter.getTransportBase());
                int plus = _infoCharacter.getTransport() - _infoCharacter.getTransportBase();
                if (0 < plus)
                {
                    plusStat3.text = string.Format("+ {0:N0}", plus);
                    plusStat3.gameObject.SetActive(true);
                }
                else
                {
                    plusStat3.gameObject.SetActive(false);
                }
            }

            Transform statDetail = statGroup.Find("StatDetail");
            // Only job type 1 shows the StatDetail "On" object; every other job type shows "Off".
            bool isWarrior = 1 == dJob._type;
            statDetail.Find("On").gameObject.SetActive(isWarrior);
            statDetail.Find("Off").gameObject.SetActive(!isWarrior);


            // The status label is hidden and the mission text is cleared before the search. Each
            // check below runs only while the status label is still inactive, so the first match
            // wins. The order is town, dungeon, exploration, essence, camp, sanctum, event
            // essence, event invite, guard post, suppressor, then facility build support.
            // activeInHierarchy is true only while the label and all its parents are active.
            labelEnchant.gameObject.SetActive(false);
            labelMission.text = string.Empty;

            // The character counts as placed in town when its idx equals any of the ten town
            // slots.
            if (townState._charSlot1 == _infoCharacter._idx || townState._charSlot2 == _infoCharacter._idx || townState._charSlot3 == _infoCharacter._idx
                || townState._charSlot4 == _infoCharacter._idx || townState._charSlot5 == _infoCharacter._idx || townState._charSlot6 == _infoCharacter._idx
                || townState._charSlot7 == _infoCharacter._idx || townState._charSlot8 == _infoCharacter._idx || townState._charSlot9 == _infoCharacter._idx
                || townState._charSlot10 == _infoCharacter._idx)
            {
                DesignTown dTown = TableManager.Instance.GetTown(townState._townId);

                labelEnchant.text = TableManager.String(52710);
                labelEnchant.gameObject.SetActive(true);
                // Writes an underlined link "0,0", which moveUrl treats as type 0 and answers by
                // loading the Town scene.
                labelMission.text = string.Format("[u][url={0},{1}]{2}[/url][/u]", 0, 0, TableManager.String(dTown._name));

                btnCancel.gameObject.SetActive(true);
            }
            
            if (false == labelEnchant.gameObject.activeInHierarchy)
            {
                Dungeon dungeon = Global.Instance.GetInventory().getCharacterDungeon(_infoCharacter._idx);
                if (null != dungeon)
                {
                    DesignDungeon dDungeon = dungeon.GetDesignDungeon();
                    labelEnchant.text = TableManager.String(52710);
                    labelEnchant.gameObject.SetActive(true);
                    // Dungeon link: type 2 with the dungeon's inventory idx, which moveUrl uses to
                    // open the dungeon or fortress popup.
                    labelMission.text = string.Format("[u][url={0},{1}]{2}[/url][/u]", 2, dungeon._idx, TableManager.String(dDungeon._name));
                    btnCancel.gameObject.SetActive(true);
                }
            }

            if (false == labelEnchant.gameObject.activeInHierarchy)
            {
                World World = Global.Instance.GetInventory().getCharacterExplore(_infoCharacter._idx);
                if (null != World)
                {
                    DesignWorld dWorld = World.GetDesignWorld();
                    labelEnchant.text = TableManager.String(52742);
                    labelEnchant.gameObject.SetActive(true);
                    // Exploration link: type 1 with the world id, which moveUrl uses to open the
                    // world search popup.
                    labelMission.text = string.Format("[u][url={0},{1}]{2}[/url][/u]", 1, World._worldId, TableManager.String(dWorld._name));
                    btnCancel.gameObject.SetActive(true);
                }
            }

            if (false == labelEnchant.gameObject.activeInHierarchy)
            {
                Essence Essence = Global.Instance.GetInventory().getCharacterEssence(_infoCharacter._idx);
                if (null != Essence)
                {
                    DesignEssenceProduction dEssenceProduction = Essence.GetDesignEssenceProduction();
                    labelEnchant.text = TableManager.String(52710);
                    labelEnchant.gameObject.SetActive(true);
                    // Essence link: type 8 with the essence idx, which moveUrl sends in an essence
                    // request.
                    labelMission.text = string.Format("[u][url={0},{1}]{2}[/url][/u]", 8, Essence._idx, TableManager.String(dEssenceProduction._name));
                    btnCancel.gameObject.SetActive(true);
                }
            }

            if (false == labelEnchant.gameObject.activeInHierarchy)
            {
                WorldCamp WorldCamp = Global.Instance.GetInventory().getCharacterCamp(_infoCharacter._idx);
                if (null != WorldCamp)
                {
                    labelEnchant.text = TableManager.String(52710);
                    labelEnchant.gameObject.SetActive(true);
                    World world = Global.Instance.GetInventory().GetWorld(WorldCamp._worldId);
                    DesignWorldCamp dWorldCamp = TableManager.Instance.GetDesignWorldCamp(WorldCamp._campId);
                    // Camp link: type 13 carrying the world id of the camp's world, while the name
                    // comes from the camp design row.
                    labelMission.text = string.Format("[u][url={0},{1}]{2}[/url][/u]", 13, world._worldId, TableManager.String(dWorldCamp._name));
                    btnCancel.gameObject.SetActive(true);
                }
            }

            if (false == labelEnchant.gameObject.activeInHierarchy)
            {
                NewEssenceData newData = Global.Instance.GetInventory().getCharacterSanctum(_infoCharacter._idx);
                if (newData != null)
                {
                    labelEnchant.text = TableManager.String(52710);
                    labelEnchant.gameObject.SetActive(true);
                    DesignNewEssenceProduction dDesign = TableManager.Instance.getNewEssenceProduction(newData._essenceId);
                    // Sanctum assignments show the production name as plain text, without a link.
                    labelMission.text = string.Format("{0}", TableManager.String(dDesign._name));
                    btnCancel.gameObject.SetActive(true);
                }
            }
            
            if (false == labelEnchant.gameObject.activeInHierarchy)
            {
                NewEssenceData newData = Global.Instance.GetInventory().getCharacterEventEssence(_infoCharacter._idx);
                if (newData != null)
                {
                    labelEnchant.text = TableManager.String(52710);
                    labelEnchant.gameObject.SetActive(true);
                    DesignEventEssenceProduction dDesign = TableManager.Instance.getEventEssenceProduction(newData._essenceId);

                    // The link and the cancel button are set only when the event production row
                    // exists. Without it the status label still shows, which ends the search.
                    if(dDesign != null)
                    {
                        labelMission.text = string.Format("[u][url={0},{1}]{2}[/url][/u]", 15, newData._idx, TableManager.String(dDesign._name));
                        btnCancel.gameObject.SetActive(true);
                    }
                }
            }

            if (false == labelEnchant.gameObject.activeInHierarchy)
            {
                NewEssenceData newData = Global.Instance.GetInventory().getCharacterEventEssenceInvite(_infoCharacter._idx);
                if (newData != null)
                {
                    // Invite assignments use a different status string and link type 16.
                    labelEnchant.text = TableManager.String(64675);
                    labelEnchant.gameObject.SetActive(true);
                    DesignEventEssenceInvite dDesign = TableManager.Instance.getEventEssenceInvite(newData._essenceId);

                    if (dDesign != null)
                    {
                        labelMission.text = string.Format("[u][url={0},{1}]{2}[/url][/u]", 16, newData._idx, TableManager.String(dDesign._name));
                        btnCancel.gameObject.SetActive(true);
                    }
                }
            }

            if (false == labelEnchant.gameObject.activeInHierarchy)
            {
                GuardPost guardPost = Global.Instance.GetInventory().getCharacterGuardpost(_infoCharacter._idx);

                if (null != guardPost)
                {
                    labelEnchant.text = TableManager.String(52710);
                    labelEnchant.gameObject.SetActive(true);

                    DesignGuardPost designGuardPost = guardPost.GetDesignGuardPost();
                    // Guard post assignments show the post's name as plain text, without a link.
                    labelMission.text = string.Format("{0}", TableManager.String(designGuardPost._name));
                    btnCancel.gameObject.SetActive(true);
                }
            }

            if (false == labelEnchant.gameObject.activeInHierarchy)
            {
                SuppressorData suppressor = Global.Instance.GetInventory().GetCharacterSuppressor(_infoCharacter._idx);

                if (null != suppressor)
                {
                    labelEnchant.text = TableManager.String(52710);
                    labelEnchant.gameObject.SetActive(true);

                    // Suppressor link: type 14 with the suppressor's world id and a fixed string
                    // as its text.
                    labelMission.text = string.Format("[u][url={0},{1}]{2}[/url][/u]", 14, suppressor._worldId, TableManager.String(106521));
                    btnCancel.gameObject.SetActive(true);
                }
            }

            if (false == labelEnchant.gameObject.activeInHierarchy)
            {
                // Facility build support only sets the status text. The mission text stays empty
                // and no cancel button is shown.
                if (Global.Instance._GameData._agit._facilityBuildSupporterCharacterList.ContainsValue(_infoCharacter._idx) == true)
                {
                    labelEnchant.text = TableManager.String(106964);
                    labelEnchant.gameObject.SetActive(true);
                }
            }

            // Buttons are enabled whenever a character is shown, whatever its assignment.
            upgrade.enabled = true;
            promotion.enabled = true;
            sell.enabled = true;

            characterBack.gameObject.SetActive(true);
            // The character's own background is used when its image name is not empty; otherwise
            // the job-grade background is used.
            if (dCharacter._backgroundImage.Length > 0)
            {
                characterBack.atlas = ResManager.GetAtlas(dCharacter._backgroundFolder, dCharacter._backgroundAtlas);
                characterBack.spriteName = dCharacter._backgroundImage;
            }
            else
            {
                characterBack.atlas = ResManager.GetAtlas(dJobGrade._jobGradeBackgroundFolder, dJobGrade._jobGradeBackgroundAtlas);
                characterBack.spriteName = dJobGrade._jobGradeBackground;
            }

            fameTag.gameObject.SetActive(true);
            fameTag.atlas = ResManager.GetAtlas(dJobGrade._jobGradeFrameFolder, dJobGrade._jobGradeFrameAtlas);
            fameTag.spriteName = dJobGrade._jobGradeFrame;
            
            _InfoCard.gameObject.SetActive(true);
            // The spine is activated before Init and receives the background sprite. The render
            // queue and scale are applied after Init.
            _InfoCard.Init(dCharacter._spineFolder, dCharacter._spineData, dCharacter._characterAniOnce,
                dCharacter._characterSkinOnce, dCharacter._characterAniLoop, dCharacter._characterSkinLoop, characterBack);
            _InfoCard.SetRenderQValue(6);
            _InfoCard.SetScale(220, 170);

            // The leader mark shows only when this character's idx equals the player's leader
            // character idx.
            transform.Find("Info").Find("LeaderMark").gameObject.SetActive(Global.Instance._GameData._myLeaderInfo._characterIdx == _infoCharacter._idx);

            // Exactly one of the two lock sprites is active, following _isLock.
            lockOn.gameObject.SetActive(_infoCharacter._isLock);
            lockOff.gameObject.SetActive(!_infoCharacter._isLock);
        }

        // Runs for both branches; with a null character both methods take their empty path.
        setEquipSlot(_infoCharacter);
        setSkillSlot(_infoCharacter);
    }

    /// <summary>
    /// Fills the skill cards with slots numbered from 1. All five cards are activated in both
    /// paths.
    /// </summary>
    private void setSkillSlot(Character data)
    {
        if (data == null)
        {
            foreach (SkillCard skillCard in _skillList)
            {
                skillCard.gameObject.SetActive(true);
            }
        }
        else
        {
            int slot = 1;
            foreach (SkillCard skillCard in _skillList)
            {
                skillCard.gameObject.SetActive(true);
                DesignSkill design = null;
                // The skill for the current slot number is read from _infoCharacter, which is the
                // same object that UpdateCharacterInfo passes as data.
                design = _infoCharacter.getDesignSkill(slot, false);

                if (null != design)
                {
                    skillCard.setCard(design, BaseCard.CardType.Skill_CharacterInfo, false, _skillToolTip);

                    // A skill in a slot above the character's maximum skill slot count is marked
                    // as prohibited. Example: with a maximum of 3, skills in slots 4 and 5 are
                    // marked.
                    int skillMaxSlot = data.getMaxSkillSlot();
                    if (slot > skillMaxSlot)
                    {
                        skillCard.setProhibition(true);
                    }
                }
                else
                {
                    // An empty slot is set with no design and no tooltip.
                    skillCard.setCard(null, BaseCard.CardType.Skill_CharacterInfo, false, null);
                }

                slot++;
            }
        }
    }

    /// <summary>
    /// Fills the equipment cards with slots numbered from 0. Cards at or past getMaxItemSlot are
    /// hidden. Example: a maximum of 3 shows _itemSlot1 to _itemSlot3 and hides the last two cards.
    /// </summary>
    private void setEquipSlot(Character data)
    {
        if (data == null)
        {
            // With no character, every card is set empty but keeps its tooltip.
            foreach (ItemCard ItemCard in _equipList)
            {
                ItemCard.setCard(null, BaseCard.CardType.Item_Character_Inventory, false, _itemToolTip);
            }
        }
        else
        {
            int max = data.getMaxItemSlot();
            int slot = 0;
            foreach (ItemCard ItemCard in _equipList)
            {
                if (slot < max)
                {
                    ItemCard.gameObject.SetActive(true);
                    if (slot == 0)
                    {
                        ItemCard.setCard(data._itemSlot1, BaseCard.CardType.Item_Character_Inventory, false, _itemToolTip);
                    }
                    else if (slot == 1)
                    {
                        ItemCard.setCard(data._itemSlot2, BaseCard.CardType.Item_Character_Inventory, false, _itemToolTip);
                    }
                    else if (slot == 2)
                    {
                        ItemCard.setCard(data._itemSlot3, BaseCard.CardType.Item_Character_Inventory, false, _itemToolTip);
                    }
                    else if (slot == 3)
                    {
                        ItemCard.setCard(data._itemSlot4, BaseCard.CardType.Item_Character_Inventory, false, _itemToolTip);
                    }
                    else if (slot == 4)
                    {
                        ItemCard.setCard(data._itemSlot5, BaseCard.CardType.Item_Character_Inventory, false, _itemToolTip);
                    }
                }
                else
                {
                    ItemCard.gameObject.SetActive(false);
                }
                slot++;
            }
        }
    }

    /// <summary>
    /// Returns the list component, typed as ObjectList, so callers can refresh it; the cancel
    /// branch uses it to reinitialise the list.
    /// </summary>
    public ObjectList getCharacterList()
    {
        return _listScript;
    }

    /// <summary>
    /// Refreshes the list's contents, reapplies sorting and filtering with listFilter.max, then
    /// selects the first card again. The selection is redone after the refresh.
    /// </summary>
    public void UpdateCharacterList()
    {
        _listScript.UpdateViewList(false, false, false, 0, 0, 0, 0);
        _listScript.onSortAndFilter(CharacterListSort.listFilter.max);
        _listScript.FirstCardSelect();
    }

    /// <summary>
    /// Click handler that routes on the clicked GameObject's name. Names with no branch only reach
    /// the log at the end, and branches that return early skip the log.
    /// </summary>
    public override void Message(UIButton btn)
    {
        // "Close" and "Exit" both close this popup with the close animation.
        if(btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("Exit"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if(btn.gameObject.name.Equals("Combine"))
        {
            // Combine opens its own popup and needs no selection.
            PopupCharacterCombine popup = PopupManager.Instance.Show<PopupCharacterCombine>(PopupManager.PopupType.CharacterCombine, Define.PopupAnimation.Open, true);
            popup.InitPopup();
        }
        else if (btn.gameObject.name.Equals("Upgrade"))
        {
            // Upgrade opens only when the character can level up; otherwise a one-button message
            // box is shown and nothing else happens.
            if (!_infoCharacter.isNextLevel())
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53532));
                return;
            }

            PopupCharacterUpgrade popup = PopupManager.Instance.Show<PopupCharacterUpgrade>(PopupManager.PopupType.CharacterUpgrade, Define.PopupAnimation.Open, true);
            popup.InitPopup(_infoCharacter);
        }
        else if(btn.gameObject.name.Equals("Promotion"))
        {
            // Promotion opens only when a next grade exists, and it passes both the current
            // character and its next-grade form.
            if (!_infoCharacter.isNextGrade())
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53533));
                return;
            }

            PopupCharacterPromotion popup = PopupManager.Instance.Show<PopupCharacterPromotion>(PopupManager.PopupType.CharacterPromotion, Define.PopupAnimation.Open, true);
            popup.InitPopup(_infoCharacter, _infoCharacter.getNextGradeCharacter());
        }
        else if(btn.gameObject.name.Equals("Sell"))
        {
            // The sell popup gets no character, only its own initialisation.
            PopupCharacterSell popup = PopupManager.Instance.Show<PopupCharacterSell>(PopupManager.PopupType.CharacterSell, Define.PopupAnimation.Open, true);
            popup.InitPopup();
        }
        else if(btn.gameObject.name.Equals("Enchant"))
        {
            // Enchant needs both the spine view and a selection. When no further enchant is
            // possible, a short message shows at the top for one second instead of the popup.
            if (null == _InfoCard || _infoCharacter == null)
                return;

            if (_infoCharacter.isNextEnchant())
            {
                PopupEnchant popup = PopupManager.Instance.Show<PopupEnchant>(PopupManager.PopupType.Enchant, Define.PopupAnimation.Open, true);
                popup.InitPopup(_infoCharacter);
            }
            else
            {
                InstanceMsg.Instance.AddMsg(53567, InstanceMsg.Position.Top, 1f);
            }
        }
        else if (btn.gameObject.name.Equals("CancelBtn"))
        {
            if (null != _infoCharacter)
            {
                TownState townState = Global.Instance.GetInventory()._townState;
                if (townState._charSlot1 == _infoCharacter._idx || townState._charSlot2 == _infoCharacter._idx || townState._charSlot3 == _infoCharacter._idx
                    || townState._charSlot4 == _infoCharacter._idx || townState._charSlot5 == _infoCharacter._idx || townState._charSlot6 == _infoCharacter._idx
                    || townState._charSlot7 == _infoCharacter._idx || townState._charSlot8 == _infoCharacter._idx || townState._charSlot9 == _infoCharacter._idx || townState._charSlot10 == _infoCharacter._idx)
                {
                    // The town deployment is re-sent with every other nonzero slot. Example: slots
                    // 5, 9 and 0 with character 9 selected send the list [5]. The confirmation
                    // message is shown right after Req, without waiting for the server's answer.
                    WWWDeployTown www = WebConnector.Instance.Add<WWWDeployTown>();
                    www._inputParam._townId = townState._townId;
                    if (0 < townState._charSlot1 && townState._charSlot1 != _infoCharacter._idx)
                        www._inputParam._charList.Add(townState._charSlot1);
                    if (0 < townState._charSlot2 && townState._charSlot2 != _infoCharacter._idx)
                        www._inputParam._charList.Add(townState._charSlot2);
                    if (0 < townState._charSlot3 && townState._charSlot3 != _infoCharacter._idx)
                        www._inputParam._charList.Add(townState._charSlot3);
                    if (0 < townState._charSlot4 && townState._charSlot4 != _infoCharacter._idx)
                        www._inputParam._charList.Add(townState._charSlot4);
                    if (0 < townState._charSlot5 && townState._charSlot5 != _infoCharacter._idx)
                        www._inputParam._charList.Add(townState._charSlot5);
                    if (0 < townState._charSlot6 && townState._charSlot6 != _infoCharacter._idx)
                        www._inputParam._charList.Add(townState._charSlot6);
                    if (0 < townState._charSlot7 && townState._charSlot7 != _infoCharacter._idx)
                        www._inputParam._charList.Add(townState._charSlot7);
                    if (0 < townState._charSlot8 && townState._charSlot8 != _infoCharacter._idx)
                        www._inputParam._charList.Add(townState._charSlot8);
                    if (0 < townState._charSlot9 && townState._charSlot9 != _infoCharacter._idx)
                        www._inputParam._charList.Add(townState._charSlot9);
                    if (0 < townState._charSlot10 && townState._charSlot10 != _infoCharacter._idx)
                        www._inputParam._charList.Add(townState._charSlot10);

                    www._reqButton = btn;
                    www.Req();

                    DesignTown design = TableManager.Instance.GetTown(townState._townId);
                    InstanceMsg.Instance.AddMsg(string.Format(TableManager.String(52741), TableManager.String(design._name)), InstanceMsg.Position.Center, 1f);
                }
                else
                {
                    Dungeon dungeon = Global.Instance._GameData._inventory.getCharacterDungeon(_infoCharacter._idx);
                    if (null != dungeon)
                    {
                        // A dungeon with an event entry that is currently in its event time cannot
                        // be cancelled, and no request is sent.
                        if (Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey(dungeon._idx))
                        {
                            DungeonEvent dungeonEvent = Global.Instance._GameData._inventory._dicDungeonEvent[dungeon._idx];

                            if (dungeonEvent.isEventTime())
                            {
                                InstanceMsg.Instance.AddMsg(TableManager.String(53545), InstanceMsg.Position.Center, 1f); // 이벤트 던전은 파견 못함.
                                return;
                            }
                        }

                        // The dungeon deployment is re-sent with its three monster slots kept and
                        // the character slot set to 0.
                        WWWDeployDungeon www = WebConnector.Instance.Add<WWWDeployDungeon>();
                        www._inputParam._dungeonIdx = dungeon._idx;
                        www._inputParam._dungeonId = dungeon._dungeonId;
                        www._inputParam._monSlot1 = dungeon._monSlot1;
                        www._inputParam._monSlot2 = dungeon._monSlot2;
                        www._inputParam._monSlot3 = dungeon._monSlot3;
                        www._inputParam._charSlot1 = 0;
                        www._reqButton = btn;
                        www.Req();

                        DesignDungeon design = TableManager.Instance.GetDungeon(dungeon._dungeonId);
                        InstanceMsg.Instance.AddMsg(string.Format(TableManager.String(52741), TableManager.String(design._name)), InstanceMsg.Position.Center, 1f);
                    }
                    else
                    {
                        World world = Global.Instance._GameData._inventory.getCharacterExplore(_infoCharacter._idx);
                        if (null != world)
                        {
                            // An exploration is cancelled using the world entry's own world and
                            // character fields.
                            WWWCancelExploreWorld www = WebConnector.Instance.Add<WWWCancelExploreWorld>();
                            www._inputParam._worldIdx = world._idx;
                            www._inputParam._worldId = world._worldId;
                            www._inputParam._charIdx = world._charIdx;
                            www._inputParam._charId = world._charId;
                            www._reqButton = btn;
                            www.Req();
                        }
                        else
                        {
                            Essence essence = Global.Instance.GetInventory().getCharacterEssence(_infoCharacter._idx);
                            if (null != essence)
                            {
                                DesignEssenceProduction dEssenceProduction = essence.GetDesignEssenceProduction();

                                // The essence has to belong to a world. If none is found, a
                                // message box is shown, the list and panel are refreshed, and no
                                // request is sent.
                                world = Global.Instance.GetInventory().GetWorldByEssenceIdx(essence._idx);
                                if (world == null)
                                {
                                    MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307);
                                    getCharacterList().initList();
                                    UpdateCharacterInfo();
                                    return;
                                }

                                // Set before the request is sent. InitPopup and moveUrl type 8 are
                                // the places that clear it.
                                _isEssenceChange = true;

                                WWWDeployEssence www = WebConnector.Instance.Add<WWWDeployEssence>();
                                www._inputParam._worldIdx = world._idx;
                                www._inputParam._worldId = world._worldId;
                                // The manager check uses the same comparison as the manager slot
                                // below. If this character is the manager, the slot is sent as 0.
                                www._inputParam._isManager = essence._owner._manager._mngSlot1 == _infoCharacter._idx;

                                // Up to five defender entries are copied into the request. This
                                // character's own non-monster entry becomes empty (false, 0) and
                                // the others are copied unchanged. Example: defenders monster 3,
                                // character 42 and character 7, with 42 selected, give isMon true,
                                // false, false and defSlot 3, 0, 7.
                                int index = 0;
                                foreach (EssenceDefencer defencer in essence._owner._defencer)
                                {
                                    if (index >= 5)
                                        break;

                                    if (defencer._isMon == false && defencer._defSlot == _infoCharacter._idx)
                                    {
                                        www._inputParam._isMon[index] = false;
                                        www._inputParam._defSlot[index] = 0;
                                    }
                                    else
                                    {
                                        www._inputParam._isMon[index] = defencer._isMon;
                                        www._inputParam._defSlot[index] = defencer._defSlot;
                                    }

                                    index++;
                                }
                                www._inputParam._mngSlot1 = (essence._owner._manager._mngSlot1 == _infoCharacter._idx) ? 0 : essence._owner._manager._mngSlot1;
                                www._reqButton = btn;
                                www.Req();

                                InstanceMsg.Instance.AddMsg(string.Format(TableManager.String(52741), TableManager.String(dEssenceProduction._name)), InstanceMsg.Position.Center, 1f);
                            }
                            else
                            {
                                WorldCamp worldCamp = Global.Instance.GetInventory().getCharacterCamp(_infoCharacter._idx);
                                if (null != worldCamp)
                                {
                                    // The camp is re-sent with character idx 0, which empties its
                                    // character.
                                    WWWChangeCharacterWorldCamp www = WebConnector.Instance.Add<WWWChangeCharacterWorldCamp>();
                                    www._inputParam._campId = worldCamp._campId;
                                    www._inputParam._campIdx = worldCamp._campIdx;
                                    www._inputParam._characterIdx = 0;
                                    www._inputParam._worldId = worldCamp._worldId;
                                    www._reqButton = btn;
                                    www.Req();
                                }
                                else
                                {
                                    NewEssenceData newData = Global.Instance.GetInventory().getCharacterSanctum(_infoCharacter._idx);
                                    if (newData != null)
                                    {
                                        // The sanctum is re-sent with both character fields set to
                                        // 0.
                                        WWWDeployNewEssence www = WebConnector.Instance.Add<WWWDeployNewEssence>();
                                        www._inputParam._newEssenceIdx = newData._idx;
                                        www._inputParam._newEssenceId = newData._essenceId;
                                        www._inputParam._charIdx = 0;
                                        www._inputParam._charId = 0;
                                        www._reqButton = btn;
                                        www.Req();
                                    }
                                    else
                                    {
                                        NewEssenceData newEventData = Global.Instance.GetInventory().getCharacterEventEssence(_infoCharacter._idx);
                                        if (newEventData != null)
                                        {
                                            // Event essence and invite assignments both use the
                                            // event essence deployment request, with the character
                                            // fields set to 0.
                                            WWWDeployEventEssence www = WebConnector.Instance.Add<WWWDeployEventEssence>();
                                            www._inputParam._eventEssenceIdx = newEventData._idx;
                                            www._inputParam._eventEssenceId = newEventData._essenceId;
                                            www._inputParam._charIdx = 0;
                                            www._inputParam._charId = 0;
                                            www._reqButton = btn;
                                            www.Req();
                                        }
                                        else
                                        {
                                            NewEssenceData newEssenceData = Global.Instance.GetInventory().getCharacterEventEssenceInvite(_infoCharacter._idx);
                                            if (newEssenceData != null)
                                            {
                                                WWWDeployEventEssence www = WebConnector.Instance.Add<WWWDeployEventEssence>();
                                                www._inputParam._eventEssenceIdx = newEssenceData._idx;
                                                www._inputParam._eventEssenceId = newEssenceData._essenceId;
                                                www._inputParam._charIdx = 0;
                                                www._inputParam._charId = 0;
                                                www._reqButton = btn;
                                                www.Req();
                                            }
                                            else
                                            {
                                                GuardPost guardPost = Global.Instance.GetInventory().getCharacterGuardpost(_infoCharacter._idx);
                                                if (null != guardPost)
                                                {
                                                    // The guard post is re-sent with its position and
                                                    // ids and with both character fields set to 0.
                                                    WWWDeployGuardpost www = WebConnector.Instance.Add<WWWDeployGuardpost>();
                                                    www._inputParam._worldId = guardPost._worldId;
                                                    www._inputParam._cityId = guardPost._cityId;
                                                    www._inputParam._tileId = guardPost._tileId;
                                                    www._inputParam._guardpostIdx = guardPost._idx;
                                                    www._inputParam._guardpostId = guardPost._guardpostId;
                                                    www._inputParam._charIdx = 0;
                                                    www._inputParam._charId = 0;
                                                    www._reqButton = btn;
                                                    www.Req();
                                                }
                                                else
                                                {
                                                    SuppressorData suppressor = Global.Instance.GetInventory().GetCharacterSuppressor(_infoCharacter._idx);
                                                    if (null != suppressor)
                                                    {
                                                        // A suppressor is not cleared at once. A two-button
                                                        // box asks first, and WarningSuppressorEmptyDeploy
                                                        // sends the request only on Yes.
                                                        MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53712, WarningSuppressorEmptyDeploy);
                                                        
                                                    }
                                                    else
                                                    {
                                                        // No assignment was found, so the list is
                                                        // reinitialised and the panel redrawn to match the
                                                        // current data.
                                                        getCharacterList().initList();
                                                        UpdateCharacterInfo();
                                                    }                                                    
                                                }

                                            }
                                        }

                                    }

                                }
                            }
                        }
                    }
                }
            }
        }
        else if(btn.gameObject.name.Equals("BookCharacter"))
        {
            // The book detail popup is keyed by the character's design id, not its inventory idx.
            if (null == _InfoCard || _infoCharacter == null)
                return;

            PopupBookCharacterDetail popup = PopupManager.Instance.Show<PopupBookCharacterDetail>(PopupManager.PopupType.BookCharacterDetail, Define.PopupAnimation.Open, true);
            popup.InitPopup(_infoCharacter._designId);
        }
        else if (btn.gameObject.name.Equals("On"))
        {
            // Opens the battle stat tooltip for the shown character.
            _battleStatToolTip.show(_infoCharacter);
        }
        else if (btn.gameObject.name.Equals("HonorVestiture"))
        {
            if (null == _InfoCard || _infoCharacter == null)
                return;

            PopupHonorVestiture popup = PopupManager.Instance.Show<PopupHonorVestiture>(PopupManager.PopupType.HonorVestiture, Define.PopupAnimation.Open, true);
            popup.InitPopup(_infoCharacter._idx);
        }
        else if (btn.gameObject.name.Equals("Lock"))
        {
            // Locking is sent at once. Unlocking first asks in a two-button box whose answer goes
            // to UnLock.
            if (null == _InfoCard || _infoCharacter == null)
                return;

            if (_infoCharacter._isLock == false)
            {
                WWWLockCharacter wwwLockCharacter = WebConnector.Instance.Add<WWWLockCharacter>();
                wwwLockCharacter._inputParam._Idx = this._infoCharacter._idx;
                wwwLockCharacter._inputParam._type = LockCharacterParamInput.eType.eLock;
                wwwLockCharacter.Req();
            }
            else if (_infoCharacter._isLock == true)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 52796, UnLock);
            }
        }
        else if(btn.gameObject.name.Equals("LeaderSetting"))
        {
            // Sets the shown character as leader with monster idx 0, the current honor points and
            // the user name, then closes this popup right after sending the request.
            if (null == _InfoCard || _infoCharacter == null)
                return;

            WWWSetLeader www = WebConnector.Instance.Add<WWWSetLeader>();
            www._inputParam._characterIdx = _infoCharacter._idx;
            www._inputParam._monsterIdx = 0;
            www._inputParam._honorPoint = Global.Instance._GameData._honorPoint;
            www._inputParam._userName = Global.Instance._GameData._userName;
            www._reqButton = btn;
            www.Req();
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }

        Log.Normal(btn.name);
    }

    /// <summary>
    /// Answer callback for the unlock box. Only the "Yes" button sends the unlock request, and the
    /// box is closed for every answer.
    /// </summary>
    private void UnLock(GameObject obj, UIButton btn)
    {
        if (null != this._infoCharacter)
        {
            if (btn.gameObject.name.Equals("Yes"))
            {
                WWWLockCharacter wwwLockCharacter = WebConnector.Instance.Add<WWWLockCharacter>();
                wwwLockCharacter._inputParam._Idx = this._infoCharacter._idx;
                wwwLockCharacter._inputParam._type = LockCharacterParamInput.eType.eUnLock;
                wwwLockCharacter.Req();
            }
        }
        MsgBox.Instance.Close(obj);
    }

    /// <summary>
    /// Opens the equipment popup for the shown character. The clicked card is not passed on, so any
    /// of the five slots opens the same popup.
    /// </summary>
    private void onEquip(UIButton btn)
    {
        if(null != _infoCharacter)
        {
            PopupItemEquip popup = PopupManager.Instance.Show<PopupItemEquip>(PopupManager.PopupType.ItemEquip, Define.PopupAnimation.Open, true);
            popup.InitPopup(_infoCharacter);
        }
    }

    /// <summary>
    /// Opens skill enchanting for the shown character whichever skill card was clicked, but only
    /// when both the spine view and a selection exist.
    /// </summary>
    private void onSkillEnchant(UIButton btn)
    {
        if (null == _InfoCard || _infoCharacter == null)
            return;

        PopupEnchantSkill popup = PopupManager.Instance.Show<PopupEnchantSkill>(PopupManager.PopupType.EnchantSkill, Define.PopupAnimation.Open, true);
        popup.InitPopup(_infoCharacter);
    }

    /// <summary>
    /// Sets which action buttons are visible. Leader-select mode shows only LeaderSetting among
    /// them. Normal mode hides LeaderSetting and then depends on the inventory: with no characters,
    /// "NoCharacter" replaces the info panel and every action button is hidden.
    /// </summary>
    public void OnSellBack()
    {
        if (_isFriendLeaderSelect == true)
        {
            transform.Find("LeaderSetting").gameObject.SetActive(true);
            transform.Find("Sell").gameObject.SetActive(false);
            transform.Find("Combine").gameObject.SetActive(false);
            transform.Find("BookCharacter").gameObject.SetActive(false);
            transform.Find("HonorVestiture").gameObject.SetActive(false);
            transform.Find("Enchant").gameObject.SetActive(false);
            transform.Find("Upgrade").gameObject.SetActive(false);
            transform.Find("Promotion").gameObject.SetActive(false);

            // Invoke calls the list's FirstCardSelect by name after 0.21 seconds.
            _listScript.Invoke("FirstCardSelect", 0.21f);
        }
        else
        {
            transform.Find("LeaderSetting").gameObject.SetActive(false);

            if (Global.Instance.GetInventory().getCharacterList(Inventory.CharacterListSort.None).Count < 1)
            {
                transform.Find("NoCharacter").gameObject.SetActive(true);
                transform.Find("Info").gameObject.SetActive(false);
                transform.Find("Sell").gameObject.SetActive(false);
                transform.Find("Upgrade").gameObject.SetActive(false);
                transform.Find("Promotion").gameObject.SetActive(false);
                transform.Find("Enchant").gameObject.SetActive(false);
                transform.Find("HonorVestiture").gameObject.SetActive(false);
                transform.Find("BookCharacter").gameObject.SetActive(false);
                transform.Find("Combine").gameObject.SetActive(false);
            }
            else
            {
                transform.Find("NoCharacter").gameObject.SetActive(false);
                transform.Find("Info").gameObject.SetActive(true);
                transform.Find("Sell").gameObject.SetActive(true);
                transform.Find("Upgrade").gameObject.SetActive(true);
                transform.Find("Promotion").gameObject.SetActive(true);
                transform.Find("Enchant").gameObject.SetActive(true);
                transform.Find("HonorVestiture").gameObject.SetActive(true);
                transform.Find("BookCharacter").gameObject.SetActive(true);
                transform.Find("Combine").gameObject.SetActive(true);

                // The first card is selected only when characters exist; in the empty branch
                // nothing is selected.
                _listScript.Invoke("FirstCardSelect", 0.21f);
            }
        }
    }

    /// <summary>
    /// Answer callback for the suppressor confirmation. On "Yes" it looks the suppressor up again
    /// for the shown character and, if one is still found, re-sends it with character idx 0. The
    /// box is closed for every answer.
    /// </summary>
    private void WarningSuppressorEmptyDeploy(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            SuppressorData suppressor = Global.Instance.GetInventory().GetCharacterSuppressor(_infoCharacter._idx);
            if (null != suppressor)
            {
                WWWDeploySuppressor www = WebConnector.Instance.Add<WWWDeploySuppressor>();
                www._inputParam._idx = suppressor._idx;
                www._inputParam._suppressorId = suppressor._suppressorId;
                www._inputParam._worldIdx = suppressor._worldIdx;
                www._inputParam._worldId = suppressor._worldId;
                www._inputParam._characterIdx = 0;
                www.Req();
            }

        }

        MsgBox.Instance.Close(popupObj);
    }

}
