/*
 * Lets the player drag a character onto a world to start exploring it quickly. SetupData creates a
 * spine card with a collider, rigidbody and trigger, plus a hidden tooltip, and hides the
 * FastSearch popup. Update then moves the card to the first touch each frame and calls GoSearch on
 * the first frame with no touch. SelectWorld is given the world under the card: it highlights that
 * world and, for plain worlds, fills the tooltip and counts the unmet entry conditions in
 * _checkCondition. GoSearch reuses that count and the selection, runs its checks, and either shows
 * a message, asks for confirmation, or sends a WWWExploreWorld request. Most paths end with
 * SetupData(null, null), which tears everything down and shows the popup again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompFastSearch : MonoBehaviour
{
    /// <summary>
    /// Static, so all instances share it. When it is non-null a drag is in progress, and Update
    /// acts on it.
    /// </summary>
    public static GameObject _characterCardObj = null;

    /// <summary>
    /// Holds the most recently awakened instance.
    /// </summary>
    public static CompFastSearch _instance;
    private Character _character;

    private CompWorld _selectWorld;
    private GameObject _toolTip;

    /// <summary>
    /// Set while the battle-character confirmation box is open. It makes Update skip all drag and
    /// release handling until the callback clears it.
    /// </summary>
    private bool _isBattleCharacterCheck = false;

    /// <summary>
    /// Any value other than None marks a world where a search cannot start. GoSearch shows a
    /// different message for each value instead of sending a request.
    /// </summary>
    public enum SelectWorldType
    {
        None = 0,
        MonsterDefence = 1,
        SearchCharacter = 2,
        Town = 3,
        ImPossibleSearchWorld = 4,
        Camp = 5,
        Suppressor = 6,
    }

    void Awake()
    {
        _instance = this;
    }

    void Update()
    {
        if (_isBattleCharacterCheck == true)
            return;

        // Any frame without a touch counts as the release of the card.
        if (_characterCardObj != null)
        {
            if (Input.touchCount > 0)
            {
                UpdatePosition(Input.GetTouch(0).position);
            }
            else
            {
                GoSearch();
            }
        }
    }

    private void UpdatePosition(Vector3 data)
    {
        // Converts the touch from screen space through the NGUI UI camera. z is zeroed so the card
        // stays on the UI plane.
        Vector3 position = UICamera.mainCamera.ScreenToWorldPoint(data);
        position.z = 0;
        _characterCardObj.transform.position = position;

        if (_toolTip.activeInHierarchy == true)
        {
            // The tooltip is offset toward the centre of the parent's local space. For example, a
            // card at local (-300, 100) puts the tooltip at (-80, 30).
            float x = _characterCardObj.transform.localPosition.x < 0 ? _characterCardObj.transform.localPosition.x + 220 : _characterCardObj.transform.localPosition.x - 220;
            float y = _characterCardObj.transform.localPosition.y < 0 ? _characterCardObj.transform.localPosition.y + 70 : _characterCardObj.transform.localPosition.y - 70;
            _toolTip.transform.localPosition = new Vector3(x, y, 0);
        }
    }

    /// <summary>
    /// A null character is the reset path: it destroys the card and tooltip, clears the selection
    /// and shows the popup again. Any other character builds a new drag card. The card argument is
    /// not read.
    /// </summary>
    public void SetupData(Character data, CharacterCard card)
    {
        _character = data;

        PopupFastSearch popup = PopupManager.Instance.GetPopupScript<PopupFastSearch>(PopupManager.PopupType.FastSearch);

        if (_character == null)
        {
            if (_characterCardObj != null)
            {
                Destroy(_characterCardObj);
            }

            _characterCardObj = null;

            if (_toolTip != null)
            {
                Destroy(_toolTip);
            }

            _toolTip = null;
            _selectWorld = null;

            if (popup != null)
            {
                popup.Show(true);
            }

            return;
        }

        GameObject origin = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
        _characterCardObj = NGUITools.AddChild(gameObject, origin);
        _characterCardObj.name = "FastSearchCharacterCard";
        // Parks the new card far from the visible area until the first UpdatePosition moves it
        // under the finger.
        _characterCardObj.transform.position = new Vector3(5000, 5000, 0.0f);

        BoxCollider collider = _characterCardObj.AddComponent<BoxCollider>();
        collider.size = new Vector3(1, 1, 0.0f);
        collider.center = Vector3.zero;
        
        DesignCharacter designData = data.getDesignData();
        ObjectSpine spine = _characterCardObj.GetComponent<ObjectSpine>();
        // popup is dereferenced here before the null check further down, so this path expects the
        // FastSearch popup to be open.
        spine.Init(designData._spineFolder, designData._spineData, ObjectSpine.Animation.idle, popup._fastSearchSpineTarget);
        spine.SetScaleSquare(192.0f);
        spine.SetRenderQValue(4000);

        // Unity only reports trigger contacts when one of the colliders has a Rigidbody. Gravity
        // is off and rotation is frozen so the card stays where the touch puts it.
        Rigidbody rigidbody = _characterCardObj.AddComponent<Rigidbody>();
        rigidbody.useGravity = false;
        rigidbody.angularDrag = 0.0f;
        rigidbody.freezeRotation = true;
        _characterCardObj.AddComponent<WorldFastSearchTrigger>();

        GameObject origin1 = ResManager.GetObject("Prefab/", "Prefab_FastSearchToolTip");
        _toolTip = NGUITools.AddChild(gameObject, origin1);
        _toolTip.name = "ToolTip";
        _toolTip.SetActive(false);

        if (popup != null)
        {
            popup.Show(false);
        }
    }

    /// <summary>
    /// The previous world is always deselected first. The new one is highlighted, together with a
    /// tooltip only when it is a plain world.
    /// </summary>
    public void SelectWorld(CompWorld compWorld, SelectWorldType selectWorldType = SelectWorldType.None)
    {
        if (_selectWorld != null)
        {
            _selectWorld.SelectFastSearch(false, SelectWorldType.None);
        }

        _selectWorld = compWorld; 
        _curSelectWorldType = selectWorldType;

        bool isToolTip = _selectWorld != null ? true : false;

        // A world with _worldID 1, or a world with a blocking type, gets no tooltip.
        if (_selectWorld != null && _selectWorld._worldID == 1)
        {
            isToolTip = false;
        }

        if (selectWorldType != SelectWorldType.None)
        {
            isToolTip = false;
        }

        // _toolTip must already exist, so this relies on SetupData having run with a character.
        _toolTip.SetActive(isToolTip);

        if (isToolTip == false)
        {
            // Clearing the count here means the condition check in GoSearch cannot block a drop on
            // a world without a tooltip.
            _checkCondition = 0;

            if (_selectWorld != null)
            {
                _selectWorld.SelectFastSearch(true, selectWorldType);
            }

            return;
        }

        if (isToolTip == true)
        {
            _selectWorld.SelectFastSearch(true, selectWorldType);

            World world = _selectWorld.GetWorld();
            DesignWorld designWorld = _selectWorld.GetDesignWorld();

            UILabel label = null;
            Util.ActiveChild(_toolTip.transform, false);
            Transform parent = null;

            // World state 3, or a world the player has no entry for, uses the "None" layout. Any
            // other state uses "Normal".
            if (world != null)
            {
                if (world._state == 3)
                {
                    parent = _toolTip.transform.Find("None");
                }
                else
                {
                    parent = _toolTip.transform.Find("Normal");
                }
            }
            else
            {
                parent = _toolTip.transform.Find("None");
            }

            parent.gameObject.SetActive(true);

            label = parent.Find("Desc").GetComponent<UILabel>();
            label.text = TableManager.String(designWorld._name);

            int turn = Global.Instance.GetInventory().GetExploreTurn(_selectWorld._worldID, _character._idx);
            label = parent.Find("SearchTurn").GetComponent<UILabel>();

            // If the character's mobility is too low, an alternate message replaces the turn
            // count. The required stat below also turns red.
            if (_character.getMobility() < designWorld._needMobilityStat)
            {
                label.text = string.Format(TableManager.String(51266));
            }
            else
            {
                label.text = string.Format(TableManager.String(51105), turn);
            }
            label = parent.Find("SearchStat").GetComponent<UILabel>();
            label.text = designWorld._needMobilityStat.ToString();

            if (_character.getMobility() < designWorld._needMobilityStat)
            {
                label.color = Color.red;
            }
            else
            {
                label.color = Color.white;
            }

            // _checkCondition first counts the required conditions and then loses one for each met
            // condition, so it ends as the number still unmet. For example, a world needing honor
            // and mobility where only honor is met ends at 1, and maxCheck is 2.
            _checkCondition = 0;

            if (designWorld._needHonor > 0)
                _checkCondition++;

            if (designWorld._needIntimacyType > 0)
                _checkCondition++;

            if (designWorld._needMobilityStat > 0)
                _checkCondition++;

            int maxCheck = _checkCondition;

            DesignHonor designHonor = null;
            DesignHonor playerHonor = null;
            string honor = string.Empty;

            if (designWorld._needHonor > 0)
            {
                designHonor = TableManager.Instance.GetDesignHonor(designWorld._needHonor);
                playerHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

                // Honor is compared by table index. An unmet requirement is wrapped in NGUI's
                // [ff0000]…[-] colour tags so it shows in red.
                if (playerHonor._index < designWorld._needHonor)
                {
                    honor = string.Format("[ff0000]{0} {1}[-]", TableManager.String(designHonor._name), TableManager.String(designHonor._subName));
                }
                else
                {
                    honor = string.Format("{0} {1}", TableManager.String(designHonor._name), TableManager.String(designHonor._subName));
                    _checkCondition--;
                }
            }

            string intimacy = string.Empty;

            if (designWorld._needIntimacyType > 0)
            {
                World checkIntimacyWorld = Global.Instance.GetInventory().GetWorld(designWorld._needIntimacyType);
                DesignWorld checkIntimacyData = TableManager.Instance.GetWorld(designWorld._needIntimacyType);
                // The player's intimacy with the required world is 0 when they have no entry for
                // it. That value is turned into a level id and compared with the needed value.
                int intimacyID = TableManager.Instance.GetIntimacyID(designWorld._needIntimacyType, checkIntimacyWorld != null ? checkIntimacyWorld._intimacy : 0);

                if (designWorld._needIntimacyValue > intimacyID)
                {
                    intimacy = string.Format("[ff0000]{0}[-]", (TableManager.String(checkIntimacyData._name) + " " + TableManager.Instance.GetIntimacyString(designWorld._needIntimacyValue)));
                }
                else
                {
                    intimacy = string.Format("{0}", (TableManager.String(checkIntimacyData._name) + " " + TableManager.Instance.GetIntimacyString(designWorld._needIntimacyValue)));
                    _checkCondition--;
                }
            }

            // The mobility condition counts as met when the character's mobility reaches the
            // required stat, and it is checked only when a stat is required.
            if (designWorld._needMobilityStat > 0 && designWorld._needMobilityStat <= _character.getMobility())
            {
                _checkCondition--;
            }

            Transform intimacyParent = null;
            intimacyParent = parent.Find("Intimacy");

            Transform typeParent = null;
            typeParent = parent.Find("Type");

            Transform resourceParent = null;
            resourceParent = parent.Find("Resource");

            Transform itemParent = null;
            itemParent = parent.Find("SearchItem");

            Transform chanceParent = null;
            chanceParent = parent.Find("SearchChance");

            Transform dangerousParent = null;
            dangerousParent = parent.Find("SearchDangerous");

            // Each section below is filled only if the active tooltip layout contains a child with
            // that name.
            if (null != intimacyParent)
            {
                intimacyParent.gameObject.SetActive(true);

                // Converts this world's raw intimacy (0 without an entry) into a level id, which
                // gives both the text and the gauge.
                int _designID = TableManager.Instance.GetIntimacyID(designWorld._index, world != null ? world._intimacy : 0);

                label = intimacyParent.Find("Desc").GetComponent<UILabel>();
                label.text = TableManager.Instance.GetIntimacyString(_designID);

                label = intimacyParent.Find("Label").GetComponent<UILabel>();
                UISlider slider = intimacyParent.Find("Guage").GetComponent<UISlider>();
                TableManager.Instance.ChangeIntimacyValue(designWorld._index, world != null ? world._intimacy : 0, label, slider);
            }

            if (null != typeParent)
            {
                DesignWorldType designWorldType = TableManager.Instance.GetWorldType(designWorld._type);

                UISprite sprite = parent.Find("Type").GetComponent<UISprite>();
                sprite.atlas = ResManager.GetAtlas(designWorldType._folder, designWorldType._atlas);
                sprite.spriteName = designWorldType._image;

                label = parent.Find("Type").Find("Label").GetComponent<UILabel>();
                label.text = TableManager.String(designWorldType._name);
            }

            if(null != resourceParent)
            {
                int intimacy_ = world != null ? world._intimacy : 0;
                int exploreItemType = TableManager.Instance.GetWorldRandomExploreTypeByIndex(designWorld._index, 5);
                int intimacyID = TableManager.Instance.GetIntimacyID(designWorld._index, intimacy_);                

                List<DesignExplore> explore = TableManager.Instance.GetExploreItemSameType(exploreItemType, 1);

                Transform rewardItemParent = resourceParent.Find("RewardItem").Find("ItemSet");

                // Clears every reward slot before refilling, so slots left empty this time do not
                // keep cards from an earlier world.
                for (int i = 0; i < rewardItemParent.childCount; i++)
                { 
                    Util.RemoveChild(rewardItemParent.GetChild(i), false); 
                }

                int count = 0;
                GameObject origin = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

                // Entries with _exploreIntimacyID 0 are skipped. Every other entry takes the next
                // slot in order, so there must not be more of them than ItemSet has children.
                foreach(DesignExplore data in explore)
                {
                    if(data._exploreIntimacyID == 0)
                    { continue; }

                    GameObject child = NGUITools.AddChild(rewardItemParent.GetChild(count++).gameObject, origin);
                    ItemCard card = child.GetComponent<ItemCard>();

                    Item conditionItem = new Item();
                    conditionItem._designId = data._id;
                    conditionItem._count = data._count;
                    conditionItem._isCondition = true;
                    card.setCard(conditionItem, BaseCard.CardType.Item_ExploreReward, false, null);

                    // Marks rewards whose required intimacy level is above the player's current
                    // level for this world.
                    if (intimacyID < data._exploreIntimacyID)
                    {
                        card.setIntimacy(data._exploreIntimacyID);
                    }
                }
            }

            if(null != itemParent)
            {
                int count = Global.Instance.GetInventory().GetExploreSuccessCount(designWorld._index, _character._idx);
                label = itemParent.GetComponent<UILabel>();
                label.text = string.Format(TableManager.String(51268), count);
            }

            if (null != chanceParent)
            {
                int count = Global.Instance.GetInventory().GetExploreMonsterRate(designWorld._index, _character._idx, null);
                label = chanceParent.GetComponent<UILabel>();
				// The label's original text is cached as a format string on first use, because the
				// text is overwritten right after. The rate is divided by 100 for display, so 2550
				// shows as 25.5.
				if(string.IsNullOrEmpty(_monsterRateFormat))
				{
					_monsterRateFormat = label.text;
				}
                label.text = string.Format(_monsterRateFormat, (count / 100.0f));
            }

            if(null != dangerousParent)
            {
                int count = Global.Instance.GetInventory().GetExploreDungeonRate(designWorld._index, _character._idx, null);
                label = dangerousParent.GetComponent<UILabel>();
				if(string.IsNullOrEmpty(_dungeonRateFormat))
				{
					_dungeonRateFormat = label.text;
				}
				label.text = string.Format(_dungeonRateFormat, (count / 100.0f));
            }

            // A world the player has no entry for hides the intimacy section, then shows the
            // condition summary and the list of required conditions.
            if (world == null)
            {
                if (null != intimacyParent)
                {
                    intimacyParent.gameObject.SetActive(false);
                }

                parent = parent.Find("Condition");

                // The cached format takes a status string, the met count and the total. With
                // maxCheck 3 and _checkCondition 1 it shows 2 of 3 in red.
                label = parent.Find("Condition").GetComponent<UILabel>();
                if(string.IsNullOrEmpty(_formatConditionCount))
                {
                    _formatConditionCount = label.text;
                }

                if (_checkCondition == 0)
                {
                    //조건이 충족될 경우에는 조건이 완료된 format으로 사용합니다.
                    label.text = string.Format("[00C42F]{0}[-]", string.Format(_formatConditionCount, TableManager.String(50305), (maxCheck - _checkCondition), maxCheck));
                }
                else
                {
                    label.text = string.Format("[FF0000]{0}[-]", string.Format(_formatConditionCount, TableManager.String(50306), (maxCheck - _checkCondition), maxCheck));
                }

                label = parent.Find("Honor").GetComponent<UILabel>();
                if(string.IsNullOrEmpty(_formatCondition))
                {
                    _formatCondition = label.text;
                }

                // The text is cleared first, so the first required condition takes the branch
                // without a newline and later ones are appended on new lines.
                label.text = string.Empty;

                if (designWorld._needHonor > 0)
                {
                    if (string.IsNullOrEmpty(label.text))
                    {
                        label.text = string.Format("{0}", string.Format(_formatCondition, TableManager.String(50302), honor));
                    }
                    else
                    {
                        label.text = string.Format("{0}\n{1}", label.text, string.Format(_formatCondition, TableManager.String(50302), honor));
                    }
                }

                if (designWorld._needIntimacyType > 0)
                {
                    if (string.IsNullOrEmpty(label.text))
                    {
                        label.text = string.Format("{0}", string.Format(_formatCondition, TableManager.String(50307), intimacy));
                    }
                    else
                    {
                        label.text = string.Format("{0}\n{1}", label.text, string.Format(_formatCondition, TableManager.String(50307), intimacy));
                    }
                }                
            }
            else if (world._state == 3)
            {
                // A world in state 3 shows the same condition summary as a missing world, but
                // keeps the intimacy section visible.
                parent = parent.Find("Condition");

                label = parent.Find("Condition").GetComponent<UILabel>();
                if (string.IsNullOrEmpty(_formatConditionCount))
                {
                    _formatConditionCount = label.text;
                }

                if (_checkCondition == 0)
                {
                    //조건이 충족될 경우에는 조건이 완료된 format으로 사용합니다.
                    label.text = string.Format("[00C42F]{0}[-]", string.Format(_formatConditionCount, TableManager.String(50305), (maxCheck - _checkCondition), maxCheck));
                }
                else
                {
                    label.text = string.Format("[FF0000]{0}[-]", string.Format(_formatConditionCount, TableManager.String(50306), (maxCheck - _checkCondition), maxCheck));
                }

                label = parent.Find("Honor").GetComponent<UILabel>();
                if (string.IsNullOrEmpty(_formatCondition))
                {
                    _formatCondition = label.text;
                }
                label.text = string.Empty;

                if (designWorld._needHonor > 0)
                {
                    if (string.IsNullOrEmpty(label.text))
                    {
                        label.text = string.Format("{0}", string.Format(_formatCondition, TableManager.String(50302), honor));
                    }
                    else
                    {
                        label.text = string.Format("{0}\n{1}", label.text, string.Format(_formatCondition, TableManager.String(50302), honor));
                    }
                }

                if (designWorld._needIntimacyType > 0)
                {
                    if (string.IsNullOrEmpty(label.text))
                    {
                        label.text = string.Format("{0}", string.Format(_formatCondition, TableManager.String(50307), intimacy));
                    }
                    else
                    {
                        label.text = string.Format("{0}\n{1}", label.text, string.Format(_formatCondition, TableManager.String(50307), intimacy));                        
                    }
                }
            }
            else
            {
                // Worlds in any other state have no entry conditions, so GoSearch will not block
                // on the count.
                _checkCondition = 0;
            }                   
        }
    }

    public void GoSearch()
    {
        if (_selectWorld != null)
        {
            // The world is unhighlighted first, but _selectWorld is kept for the checks below and
            // for the confirmation callback.
            _selectWorld.SelectFastSearch(false, SelectWorldType.None);
        }

        // A blocking world type only shows its message, and then the card is reset.
        if (_selectWorld != null && _curSelectWorldType != SelectWorldType.None)
        {
            if (_curSelectWorldType == SelectWorldType.MonsterDefence)
            {
                InstanceMsg.Instance.AddMsg(53581, InstanceMsg.Position.Top, 1.0f);
            }
            else if (_curSelectWorldType == SelectWorldType.SearchCharacter)
            {
                InstanceMsg.Instance.AddMsg(53506, InstanceMsg.Position.Top, 1.0f);
            }
            else if (_curSelectWorldType == SelectWorldType.Town)
            {
                InstanceMsg.Instance.AddMsg(53580, InstanceMsg.Position.Top, 1.0f);
            }
            else if (_curSelectWorldType == SelectWorldType.ImPossibleSearchWorld)
            {
                InstanceMsg.Instance.AddMsg(53582, InstanceMsg.Position.Top, 1.0f);
            }
            else if (_curSelectWorldType == SelectWorldType.Camp)
            {
                InstanceMsg.Instance.AddMsg(53634, InstanceMsg.Position.Top, 1.0f);
            }
            else if (_curSelectWorldType == SelectWorldType.Suppressor)
            {
                InstanceMsg.Instance.AddMsg(53711, InstanceMsg.Position.Top, 1.0f);
            }

            _selectWorld = null;
            SetupData(null, null); //임시로 원래 위치로 돌림;;
            return;
        }
        else if (_selectWorld != null && _character != null)
        {
            // The checks run in this order: full inventory, character mobility, unmet conditions,
            // and a world already explored by a character (_charIdx above 0). Each failure shows a
            // message and resets the card.
            if (Global.Instance._GameData.isItemFull(0) == true)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53535), InstanceMsg.Position.Center, 1.0f);
                SetupData(null, null); //임시로 원래 위치로 돌림;;
                return;
            }

            DesignWorld designWorld = _selectWorld.GetDesignWorld();

            if (_character.getMobility() < designWorld._needMobilityStat)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53542), InstanceMsg.Position.Top, 1.0f);
                SetupData(null, null); //임시로 원래 위치로 돌림;;
                return;
            }

            if (_checkCondition != 0)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53504), InstanceMsg.Position.Center, 1.0f);
                SetupData(null, null); //임시로 원래 위치로 돌림;;
                return;
            }

            World world = _selectWorld.GetWorld();
            if (world != null && world._charIdx > 0)
            {
                InstanceMsg.Instance.AddMsg(53506, InstanceMsg.Position.Top, 1.0f);
                SetupData(null, null); //임시로 원래 위치로 돌림;;
                return;
            }

            string str = string.Empty;
            str = Option.GetOption(Option.OptionType.BattleCharList, string.Empty);

            if (string.IsNullOrEmpty(str) == false)
            {
                // The option is a comma-separated list of character ids. RemoveEmptyEntries drops
                // empty items, so "100,105," gives two ids. An item that is not numeric makes
                // long.Parse throw.
                string[] list = str.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);//[100,105,101]

                foreach(string data in list)
                {
                    if(long.Parse(data) == _character._idx)
                    {
                        // A character in the saved battle list or any of the five PvP party slots
                        // needs confirmation. Only the card is destroyed here. The tooltip and the
                        // selection stay until callbackBattleCharacterSearch resets them.
                        Destroy(_characterCardObj);
                        _characterCardObj = null;
                        _isBattleCharacterCheck = true;
                        MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53005), callbackBattleCharacterSearch);
                        return;
                    }
                }
            }

            if(Global.Instance._GameData._pvpParty._characterIdx1 == _character._idx)
            {
                Destroy(_characterCardObj);
                _characterCardObj = null;
                _isBattleCharacterCheck = true;
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53005), callbackBattleCharacterSearch);
                return;
            }

            if (Global.Instance._GameData._pvpParty._characterIdx2 == _character._idx)
            {
                Destroy(_characterCardObj);
                _characterCardObj = null;
                _isBattleCharacterCheck = true;
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53005), callbackBattleCharacterSearch);
                return;
            }

            if (Global.Instance._GameData._pvpParty._characterIdx3 == _character._idx)
            {
                Destroy(_characterCardObj);
                _characterCardObj = null;
                _isBattleCharacterCheck = true;
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53005), callbackBattleCharacterSearch);
                return;
            }

            if (Global.Instance._GameData._pvpParty._characterIdx4 == _character._idx)
            {
                Destroy(_characterCardObj);
                _characterCardObj = null;
                _isBattleCharacterCheck = true;
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53005), callbackBattleCharacterSearch);
                return;
            }

            if (Global.Instance._GameData._pvpParty._characterIdx5 == _character._idx)
            {
                Destroy(_characterCardObj);
                _characterCardObj = null;
                _isBattleCharacterCheck = true;
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53005), callbackBattleCharacterSearch);
                return;
            }

            int currSearchingWorldCount = Global.Instance.GetInventory().GetSearchWorldCount();
            int maxSearchingWorldCount = Global.Instance.GetInventory().GetMaxSearchWorldCount();

            // Stops when the number of worlds being searched has reached the allowed maximum.
            if (currSearchingWorldCount >= maxSearchingWorldCount)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53541), InstanceMsg.Position.Top, 1.0f);
                SetupData(null, null); //임시로 원래 위치로 돌림;;
                return;
            }

            // While an earlier explore request is flagged as pending, only a message is shown and
            // no new request is built.
            if (WWWExploreWorld._prevExplore == true)
            {
                InstanceMsg.Instance.AddMsg (53586, InstanceMsg.Position.Top, 1.0f);
            }
            else
            {
				WWWExploreWorld www= WebConnector.Instance.Add<WWWExploreWorld>();
				// A world the player has no entry for is sent with world index 0, together with
				// the design world id and the character's index and design id.
				www._inputParam._worldIdx = world != null ? world._idx : 0;
				www._inputParam._worldId = _selectWorld._worldID;
				www._inputParam._charIdx = _character._idx;
				www._inputParam._charId = _character._designId;
				www._inputParam._isTutorialCheck = true;
				www.Req();
            }
        }

        // Also reached when nothing was selected under the card on release. Every path ends with
        // the card torn down and the popup shown again.
        SetupData(null, null); //임시로 원래 위치로 돌림;;
    }

    /// <summary>
    /// Sends the same request as GoSearch, but only when the "Yes" button is pressed. It relies on
    /// _selectWorld and _character being left in place by GoSearch's early return.
    /// </summary>
    void callbackBattleCharacterSearch(GameObject obj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            World world = _selectWorld.GetWorld();

            if (WWWExploreWorld._prevExplore == true)
            {
                InstanceMsg.Instance.AddMsg(53586, InstanceMsg.Position.Top, 1.0f);
            }
            else
            {
				WWWExploreWorld www= WebConnector.Instance.Add<WWWExploreWorld>();
				www._inputParam._worldIdx = world != null ? world._idx : 0;
				www._inputParam._worldId = _selectWorld._worldID;
				www._inputParam._charIdx = _character._idx;
				www._inputParam._charId = _character._designId;
				www._inputParam._isTutorialCheck = true;
				www.Req();
            }
        }

        // Any button press re-enables Update, resets the card and closes the box.
        _isBattleCharacterCheck = false;

        SetupData(null, null); //임시로 원래 위치로 돌림;;
        MsgBox.Instance.Close(obj);
    }

    /// <summary>
    /// Holds the type passed to the last SelectWorld call, which GoSearch uses to choose its
    /// blocking message.
    /// </summary>
    SelectWorldType _curSelectWorldType = SelectWorldType.None;

    /// <summary>
    /// Holds the number of entry conditions left unmet for the selected world, as computed in
    /// SelectWorld. A value of 0 lets GoSearch continue.
    /// </summary>
    int _checkCondition = 0;

    /// <summary>
    /// These format strings are cached from the tooltip labels' original text on first use, because
    /// the labels are overwritten afterwards.
    /// </summary>
    string _formatConditionCount = string.Empty;
    string _formatCondition = string.Empty;

    string _monsterRateFormat = string.Empty;
    string _dungeonRateFormat = string.Empty;
}
