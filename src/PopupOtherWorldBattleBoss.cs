/*
 * Builds the pre-battle popup for attacking the boss of an other-world fortress tile, and sends
 * the player from it into the battle. InitPopup looks up the tile, its city design, the lord data,
 * the fortress and the world registration in the global inventory, then fills the UI: it restores
 * the saved party from options, shows the boss's spine, HP gauge and skills, and shows the buff
 * panels. The bottom list reports picks through SelectCard, and UnSelectCard removes a unit by its
 * slot index; both keep _selectList in step and redraw the slots. Occupy turns the selection into
 * a WWWBattleFortress request, stores it in Global and changes to the Battle scene. InitPopup must
 * run first, because every other member reads the fields it sets.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public class PopupOtherWorldBattleBoss : PopupBase
{
    /// <summary>
    /// Set by InitPopup. It decides whether the battle-skip checkbox is shown and saved, and it is
    /// passed to the agit buff queries; the request built in Message sets its own battle type.
    /// </summary>
    public Battle.BattleType _battleType;
    private UILabel _money;
    protected GameObject _prefabCard;
    protected GameObject _prefabMonsterCard;
    protected Transform _myForm;
    protected Transform _enemyForm;
    protected ObjectListBottom _characterList;
    protected CharacterCardToolTip _characterToolTip;
    protected MonsterCardToolTip _monsterToolTip;
    protected LordCardToolTip _lordToolTip;
    protected SkillCardToolTip _skillToolTip;
    protected MonsterAttributeStatToolTip _monsterAttributeStatToolTip;
    /// <summary>
    /// Holds Character or Monster objects. UpdateCharacterList sorts it so that each list index
    /// matches the slot index stored in that slot's card name.
    /// </summary>
    public List<BaseObject> _selectList = new List<BaseObject>(); // 선택한 죄인들
    public List<AliveObject> _monIdList = new List<AliveObject>(); // 앵겨붙을 몬스터들의 리스트

    /// <summary>
    /// A copy of the ids passed to InitPopup, rebuilt on every UpdateAdditionSkill call. It also
    /// keeps ids that have no level-1 skill.
    /// </summary>
    public List<int> _player1AdditionSkillList = new List<int>();

    public long _infoID;
    private GameObject _battleSkip;
    private bool _isBattleSkip = false;
    private OtherWorldTile _otherWorldTile;
    private DesignCity _designCity;
    private LordData _lordData;
    private RegistrationParam _registrationInfo;
    private FortressData _fort;
    /// <summary>
    /// Read from the label's own text the first time only, so running InitPopup again formats from
    /// the template and not from text that was already formatted.
    /// </summary>
    private string _stageLabelFormat = string.Empty;

    /// <summary>
    /// While this is true, the Occupy button does nothing.
    /// </summary>
    public bool _isBattleStart = false;

    /// <summary>
    /// The lord card in select slot 4, created once by UpdateCharacterList and refreshed in place
    /// by UpdateLordCard.
    /// </summary>
    private GameObject _lord;

    /// <summary>
    /// The order matters. Tooltips are created before LoadBattleOption and UpdateEnemyList hand
    /// them to cards, and the tile, fortress and registration fields are resolved before those
    /// loaders read _worldId, _registrationInfo and _fort.
    /// </summary>
    public void InitPopup(Battle.BattleType type, long infoID, List<int> player1AdditionSkillList = null, List<int> player2AdditionSkillList = null)
    {
        // Clears the global friends battle list as the popup opens.
        Global.Instance._friendsManager.ClearFriendsBattleList();

        _battleType = type;
        _infoID = infoID;
        _characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();
        _monsterToolTip = gameObject.AddComponent<MonsterCardToolTip>();
        _skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
        _lordToolTip = NGUITools.AddChild<LordCardToolTip>(gameObject);
        // Raises each tooltip's depth above the popup panel, by panel depth plus 5 here and plus 6
        // below. With a panel depth of 10, for example, this _panelDepth grows by 15.
        _lordToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;
        _monsterAttributeStatToolTip = gameObject.AddComponent<MonsterAttributeStatToolTip>();
        _monsterAttributeStatToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 6;

        _monIdList.Clear();

        // infoID is narrowed to int for the tile lookup. The same id is used again when Occupy
        // builds its request.
        _otherWorldTile = Global.Instance.GetInventory().GetOtherWorldTile((int)infoID);
        _designCity = _otherWorldTile.GetDesignCity();
        _lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
        _fort = Global.Instance.GetInventory().GetFortress(_otherWorldTile._fortIdx);
        _registrationInfo = Global.Instance.GetInventory().GetRegistration(_otherWorldTile._worldId);

        UILabel stageLabel = transform.Find("StageLabel").GetComponent<UILabel>();
        if ( string.IsNullOrEmpty(_stageLabelFormat) == true )
        {
            _stageLabelFormat = stageLabel.text;
        }
        // With a template such as "Stage {0}" and a fortress stage level of 12, the label reads
        // "Stage 12".
        stageLabel.text = string.Format(_stageLabelFormat, _fort._stageLevel);
        stageLabel.gameObject.SetActive(true);

        _money = transform.Find("Money").Find("Count").GetComponent<UILabel>();
        _prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
        _prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        _myForm = transform.Find("Character");
        _enemyForm = transform.Find("Monster");
        _battleSkip = transform.Find("BattleSkip").gameObject;

        // LoadBattleOption calls UpdateCharacterList, so _prefabCard and _myForm, set just above,
        // must already exist.
        LoadBattleOption();
        LoadBattleSkip();
        UpdateEnemyList();
        UpdateMoney();
        UpdateAdditionSkill(player1AdditionSkillList, player2AdditionSkillList);

        // The skill tooltip depth is raised only after the skill cards are built. The card setup
        // calls received the same tooltip object.
        _skillToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;


        UpdateAgitSkillBuff();

    }
   
    /// <summary>
    /// Only the first list is read. The DungeonBuff panel is hidden when no card could be built,
    /// and nothing here shows it again.
    /// </summary>
    void UpdateAdditionSkill(List<int> player1AdditionSkillList, List<int> player2AdditionSkillList)
    {
        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");

        Transform myberTransform = transform.Find("Character").Find("DungeonBuff");
        UIGrid myGrid = myberTransform.Find("SkillCardPosition").Find("Grid").GetComponent<UIGrid>();

        // Removes the cards from an earlier call so that repeated calls do not pile up cards.
        Util.RemoveChild(myGrid.transform, true);
        _player1AdditionSkillList.Clear();

        if (player1AdditionSkillList != null)
        {
            foreach (int skillId in player1AdditionSkillList)
            {
                // The id is recorded before the table lookup, so ids without a level-1 skill stay
                // in the stored list but get no card.
                _player1AdditionSkillList.Add(skillId);
                DesignSkill skill = TableManager.Instance.GetLevel1Skill(skillId);
                if (skill == null)
                    continue;

                GameObject go = NGUITools.AddChild(myGrid.gameObject, prefab);
                SkillCard card = go.GetComponent<SkillCard>();
                card.setCard(skill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
            }
        }
        if (myGrid.transform.childCount < 1)
        {
            myberTransform.gameObject.SetActive(false);
        }
        else
        {
            myGrid.Reposition();
        }

    }
    /// <summary>
    /// Shows a count of the active agit skills for this battle type against the boss. The AgitBuff
    /// object is hidden when that count is zero.
    /// </summary>
    void UpdateAgitSkillBuff()
    {
        // 보스 몬스터는 하나 뿐이다
        List<int> monsters = new List<int>();
        // The fortress has a single boss, taken as the first monster entry. An empty monster list
        // makes this index throw.
        monsters.Add(_fort._fortressMonsterList[0]._monsterId);

        Transform guildAgitBuff = transform.Find("AgitBuff");
        List<DesignSkill> agitSkillList = Global.Instance._GameData._agit.GetActiveSkillList(_battleType, monsters);
        if (agitSkillList.Count > 0)
        {
            guildAgitBuff.gameObject.SetActive(true);
            UILabel guildCount = guildAgitBuff.Find("Count").GetComponent<UILabel>();
            guildCount.text = agitSkillList.Count.ToString();
        }
        else
        {
            guildAgitBuff.gameObject.SetActive(false);
        }
    }
    void Update()
    {
    }
    public void UpdateMoney()
    {
        // N0 adds group separators and no decimals under the current culture; 1234567 gold shows
        // as "1,234,567" in an English culture.
        _money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
    }
    /// <summary>
    /// Rebuilds the bottom character list from a fresh prefab, filtered by the registration info
    /// and sorted by attack. Each pick or unpick calls back into SelectCard.
    /// </summary>
    protected void InitList()
    {
        Transform list = transform.Find("ObjectList");
        Util.RemoveChild(list, true);

        GameObject pList = NGUITools.AddChild(list.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
        _characterList = pList.GetComponent<ObjectListBottom>();
        _characterList._toolTipScript = _characterToolTip;
        _characterList.init(BaseCard.CardType.Character_Registration_BattleSelectItem, 4, SelectCard, _registrationInfo, Inventory.CharacterListSort.Attack);
        _characterList.transform.Find("Button").gameObject.SetActive(true);
        _characterList.transform.Find("Button").Find("Character").gameObject.SetActive(false);
        _characterList.transform.Find("Button").Find("Monster").gameObject.SetActive(false);

        // Sends presses on the list's button object to this popup's Message.
        SceneDirector.BuildButtonMessage(_characterList.transform.Find("Button").gameObject, this, "Message");

        // Marks the restored picks in the fresh list. Only Character entries are marked.
        foreach (BaseObject data in _selectList)
        {
            if (data is Character)
            {
                _characterList.Select(data._idx);
            }
        }
        // One above the popup panel so that the list draws over the popup.
        _characterList.ChangeDepth(GetComponent<UIPanel>().depth + 1);

    }
    /// <summary>
    /// The saved party is a comma-separated list of character ids, stored per world. For example,
    /// "101,,205" yields 101 and 205, because empty entries are dropped. long.Parse throws on a
    /// non-numeric entry.
    /// </summary>
    protected void LoadBattleOption()
    {
        // option.
        string obj = Option.GetOption("BattleOtherWorldCharList" + _otherWorldTile._worldId, string.Empty);

        _selectList.Clear();
        List<long> ids = new List<long>();
        if (!string.IsNullOrEmpty(obj))
        {
            string[] objectArray = obj.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in objectArray)
            {
                ids.Add(long.Parse(s));    
            }
        }
        if (0 < ids.Count)
        {
            // Walks backwards so that a removal cannot shift entries not yet visited. An id is
            // dropped if it is not registered in this world, or if it has a pending battle wait
            // time.
            for (int i = ids.Count - 1; i >= 0; --i)
            {
                long id = ids[i];
                if (!_registrationInfo._registrationData._characterList.Contains(id))
                {
                    ids.Remove(id);
                }

                if (Global.Instance.GetInventory().GetWaitBattleTime(id) != null) // 전투중이라면 
                {
                    ids.Remove(id);
                }
            }

            foreach (long id in ids)
            {
                // The owner-only lookup can return null for ids the player no longer owns; those
                // ids are skipped.
                Character character = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(id);
                if (character != null)
                {
                    _selectList.Add(character);
                }
            }
        }

        // The slots are drawn and sorted before InitList marks the same picks in the bottom list.
        UpdateCharacterList();
        InitList();

    }
    /// <summary>
    /// The checkbox appears only for the two fortress battle types, and its state is restored from
    /// the saved option, where "1" means on. For every other type the checkbox is hidden and skip
    /// is off.
    /// </summary>
    private void LoadBattleSkip()
    {
        _isBattleSkip = false;

        if (_battleType == Battle.BattleType.Battle_Other_Fortress ||
            _battleType == Battle.BattleType.Battle_Other_Fortress_Boss)
        {
            _battleSkip.SetActive(true);
            _isBattleSkip = Option.GetOption(Option.OptionType.BattleSkip_Fortress, "0") == "1" ? true : false;
        }
        else
        {
            _battleSkip.SetActive(false);
        }

        UpdateBattleSkip();
    }
    /// <summary>
    /// Does nothing while the checkbox object is missing or inactive in the hierarchy, so a hidden
    /// checkbox keeps its old tick state.
    /// </summary>
    void UpdateBattleSkip()
    {
        if (null == _battleSkip)
        {
            return;
        }
        if (false == _battleSkip.activeInHierarchy)
        {
            return;
        }

        _battleSkip.transform.Find("CheckOn").gameObject.SetActive(_isBattleSkip);
    }

    /// <summary>
    /// Saves the option and copies the flag into global game data for the battle. If the checkbox
    /// is hidden, it returns early and leaves the global flag as it was.
    /// </summary>
    void SaveBattleSkip()
    {
        if (null == _battleSkip)
        {
            return;
        }
        if (false == _battleSkip.activeInHierarchy)
        {
            return;
        }

        if (_battleType == Battle.BattleType.Battle_Other_Fortress ||
            _battleType == Battle.BattleType.Battle_Other_Fortress_Boss)
        {
            Option.SetOption(Option.OptionType.BattleSkip_Fortress, (_isBattleSkip == true) ? "1" : "0");
            Global.Instance._GameData._isBattleSkip = _isBattleSkip;
        }
        else
        {
            Global.Instance._GameData._isBattleSkip = false;
        }

    }
    #region subclass
    /// <summary>
    /// Returns the live list, so a caller's changes alter the popup's selection directly.
    /// </summary>
    public List<BaseObject> getSelectList()
    {
        return _selectList;
    }

    /// <summary>
    /// Dispatches on the pressed button's object name, and for "On" also on its parent's name.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Occupy"))
        {
            // The skip choice is saved before the guards below, so it is kept even when the start
            // is refused.
            SaveBattleSkip();
            if (_isBattleStart == true)
                return;

            // At least one unit must be selected; otherwise the code shows a message and stops.
            if (1 > _selectList.Count)
            {
                //localize 
                InstanceMsg.Instance.AddMsg(53515, InstanceMsg.Position.Center, 1f);
                return;
            }
            // The battle will not start while the item inventory is full.
            if (true == Global.Instance._GameData.isItemFull())
            {
                //localize 
                InstanceMsg.Instance.AddMsg(62203, InstanceMsg.Position.Center, 1f);                
                return;
            }

            // WWW 구현 - 전투수행
            {
                // Looks up the tile again by _infoID, and the city info by the tile's city id.
                OtherWorldTile otherWorldTile = Global.Instance.GetInventory().GetOtherWorldTile((int)_infoID);
                CityInfoData field = Global.Instance.GetInventory().GetCityInfo(otherWorldTile._cityId);

                WWWBattleFortress www = WebConnector.Instance.Add<WWWBattleFortress>();
                www._inputParam._worldIdx = field._worldIdx;
                www._inputParam._worldId = otherWorldTile._worldId;
                www._inputParam._cityIdx = field._worldIdx;
                www._inputParam._cityId = otherWorldTile._cityId;
                www._inputParam._tileIdx = otherWorldTile._idx;
                www._inputParam._tileId = otherWorldTile._tileId;
                www._inputParam._fortressIdx = otherWorldTile._fortIdx;
                www._inputParam._fortressId = otherWorldTile._fortId;

                // Because _isboss is set to true just here, the branch below picks the boss battle
                // type.
                www._inputParam._isboss = true;
                // Characters and monsters go into separate index lists. The lord is not in
                // _selectList and is sent through _lordIdx.
                foreach (BaseObject char0 in _selectList)
                {
                    if (char0 is Character)
                    {
                        www._inputParam._charIdxList.Add(char0._idx);
                    }
                    else if (char0 is Monster)
                    {
                        www._inputParam._monIdxList.Add(char0._idx);
                    }
                }
                www._inputParam._lordIdx = _lordData._lordIdx;

                if (www._inputParam._isboss == true)
                {
                    www._inputParam._battleType = Battle.BattleType.Battle_Other_Fortress_Boss;
                }
                else
                {
                    www._inputParam._battleType = Battle.BattleType.Battle_Other_Fortress;
                }

                Global.Instance._GameData._isBattlePVE = true;

                // The request is handed to the Battle scene through Global, and the scene change
                // follows.
                Global.Instance._battleWWWData = www;
                SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);

            }

            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);

            return;
        }
        else if (btn.gameObject.name.Equals("CheckBox"))
        {
            // The toggle changes only the in-memory flag. Occupy persists it through
            // SaveBattleSkip.
            _isBattleSkip = !_isBattleSkip;
            UpdateBattleSkip();
        }
        else if (btn.gameObject.name.Equals("AgitBuff"))
        {
            // Uses the same single-boss monster list as UpdateAgitSkillBuff.
            List<int> monsters = new List<int>();
            monsters.Add(_fort._fortressMonsterList[0]._monsterId);

            PopupGuildAgitBuffList pop = PopupManager.Instance.Show<PopupGuildAgitBuffList>(PopupManager.PopupType.GuildAgitBuffList, Define.PopupAnimation.Open, true);
            pop.InitPopup(_battleType, monsters);
        }
        else if (btn.gameObject.name.Equals("On") && btn.transform.parent.name.Equals("StatDetail"))
        {
            // Builds a temporary Monster from the boss's design data only to show its stats
            // tooltip. Enchant and skill levels are copied only when positive, and all five skill
            // enchant levels share the design's _skillLevel.
            DesignMonster dMon = TableManager.Instance.GetMonster(_fort._fortressMonsterList[0]._monsterId);
            if (dMon != null)
            {
                Monster monster = new Monster();
                monster._designId = dMon._index;
                monster._isCondition = true;
                if (dMon._enchantLevel > 0)
                    monster._enchantLevel = dMon._enchantLevel;
                if (dMon._skillLevel > 0)
                {
                    monster._skill1EnchantLevel = dMon._skillLevel;
                    monster._skill2EnchantLevel = dMon._skillLevel;
                    monster._skill3EnchantLevel = dMon._skillLevel;
                    monster._skill4EnchantLevel = dMon._skillLevel;
                    monster._skill5EnchantLevel = dMon._skillLevel;
                }
                _monsterAttributeStatToolTip.show(monster);                
            }    
        }
    }

    /// <summary>
    /// If the boss design is missing, the method returns before any enemy visuals are built.
    /// </summary>
    protected virtual void UpdateEnemyList()
    {
        DesignMonster dMon = TableManager.Instance.GetMonster(_fort._fortressMonsterList[0]._monsterId);
        if (dMon == null)
            return;

        UISprite bg = transform.Find("Background").GetComponent<UISprite>();

        GameObject pSpine = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");

        ObjectSpine script_Spine = null;
        script_Spine = NGUITools.AddChild(_enemyForm.Find("SpinePosition").gameObject, pSpine).GetComponent<ObjectSpine>();
        script_Spine.Init(dMon._spineFolder, dMon._spineData, ObjectSpine.Animation.victory, bg);
        script_Spine.SetRenderQValue(3);

        UISlider gauge_HP = _enemyForm.Find("HP").Find("Guage").GetComponent<UISlider>();
        // Current HP over design HP scaled by the HP_BALANCE config. For example, a design HP of
        // 1000 with a balance of 1.5 gives a maximum of 1500, so 750 current HP sets the gauge to
        // 0.5.
        gauge_HP.value = _fort._fortressMonsterList[0]._monsterHp
            /(float)(dMon._hp * System.Convert.ToDouble(TableManager.Instance.GetGameConfig("HP_BALANCE")));

        UIGrid skillGrid = _enemyForm.Find("SkillSet").GetComponent<UIGrid>();
        Util.RemoveChild(skillGrid.transform, true);

        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");

        // Each of the five design skill ids that resolves to a level-1 skill becomes a card, and
        // the rest are skipped.
        List<int> skillList = new List<int>();
        skillList.Add(dMon._skill1);
        skillList.Add(dMon._skill2);
        skillList.Add(dMon._skill3);
        skillList.Add(dMon._skill4);
        skillList.Add(dMon._skill5);

        foreach (int skillId in skillList)
        {
            DesignSkill skill = TableManager.Instance.GetLevel1Skill(skillId);
            if (skill == null)
                continue;

            GameObject go = NGUITools.AddChild(skillGrid.gameObject, prefab);
            SkillCard card = go.GetComponent<SkillCard>();
            card.setCard(skill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
        }
        skillGrid.Reposition();
    }

    /// <summary>
    /// Redraws select slots 0 to 3 from the sorted _selectList; slot 4 holds the lord. Entries past
    /// index 3 get no slot, and Monster entries leave an empty placeholder card.
    /// </summary>
    protected virtual void UpdateCharacterList()
    {
        if (null == _prefabCard)
        {
            return;
        }
        if (null == _myForm)
        {
            return;
        }

        // Card Object Select 순서.
        {
            Transform sel = _myForm.Find("Select");
            for (int i = 0; i < 4; i++)
                Util.RemoveChild(sel.GetChild(i), true);
        }

        // Sorting before drawing keeps slot i showing _selectList[i], which UnSelectCard relies
        // on.
        _selectList.Sort(SortByAvgStatA);

        GameObject objCard = null;
        BaseCard card = null;

        for (int i = 0; i < 4; i++)
        {
            BaseObject data = (_selectList.Count > i) ? _selectList[i] : null;
            objCard = NGUITools.AddChild(_myForm.Find("Select").GetChild(i).gameObject, _prefabCard);
            card = objCard.GetComponent<CharacterCard>();
            card.setCard(null, BaseCard.CardType.Character_Battle_Selected, false, null);

            
            if (data is Character)
            {
                // Replaces the empty placeholder with a real card. Its name is the slot index,
                // which UnSelectCard parses back.
                Destroy(objCard);
                objCard = NGUITools.AddChild(_myForm.Find("Select").GetChild(i).gameObject, _prefabCard);
                objCard.name = i.ToString();
                card = objCard.GetComponent<CharacterCard>();
                card.setCard(data, BaseCard.CardType.Character_Battle_Selected, false, _characterToolTip);
                SceneDirector.BuildButtonMessage(objCard, this, "UnSelectCard");
            }

        }

        // Slot 4 is not cleared by the loop above, so the lord card is built only once.
        // UpdateLordCard refreshes its data later.
        if (null == _lord)
        {
            _lord = NGUITools.AddChild(_myForm.Find("Select").GetChild(4).gameObject, _prefabCard);
            _lord.name = 4.ToString();
            card = _lord.GetComponent<CharacterCard>();
            Character character = new Character();
            character._designId = _designCity._lordId;
            // The lord card gets a fixed grade of 7 and takes its level, skill levels and active
            // skills from _lordData.
            character._grade = 7;
            character._level = _lordData._level;
            character._isCondition = true; 
            character._skill1EnchantLevel = (byte)_lordData._skillLevel1;
            character._skill2EnchantLevel = (byte)_lordData._skillLevel2;
            character._skill3EnchantLevel = (byte)_lordData._skillLevel3;
            character._skill4EnchantLevel = (byte)_lordData._skillLevel4;
            character._skill5EnchantLevel = (byte)_lordData._skillLevel5;
            character._skill6EnchantLevel = (byte)_lordData._skillLevel6;
            character._skill7EnchantLevel = (byte)_lordData._skillLevel7;
            character._skill8EnchantLevel = (byte)_lordData._skillLevel8;
            character._skill9EnchantLevel = (byte)_lordData._skillLevel9;
            character._skill10EnchantLevel = (byte)_lordData._skillLevel10;

            // active
            List<int> activeSkillList = new List<int>();
            activeSkillList.Add(_lordData._activeSkillId1);
            activeSkillList.Add(_lordData._activeSkillId2);
            activeSkillList.Add(_lordData._activeSkillId3);
            activeSkillList.Add(_lordData._activeSkillId4);
            activeSkillList.Add(_lordData._activeSkillId5);
            character.SetActiveSkillList(activeSkillList);

            card.setCard(character, BaseCard.CardType.Character_Battle_Selected, false, _lordToolTip);
        }
    }

    // Select에서 Touch시.
    protected void SelectCard(BaseObject data, bool isSelect)
    {
        // The limit is five units. A sixth pick shows a message and is reverted in the bottom
        // list, so the list and _selectList stay in step.
        if (isSelect)
        {
            if (_selectList.Count >= 5)
            {
                //Localize
                InstanceMsg.Instance.AddMsg(TableManager.String(53526), InstanceMsg.Position.Center, 1f);
                _characterList.UnSelect(data._idx);
            }
            else
            {
                _selectList.Add(data);
            }
        }
        else
        {
            _selectList.Remove(data);
        }

        UpdateCharacterList();
    }

    // Touch to UnselectCard
    protected void UnSelectCard(UIButton btn)
    {
        // Ignores taps while the bottom list is animating a card.
        if (_characterList.IsCardAnimation())
        {
            return;
        }

        // The card name set in UpdateCharacterList gives the slot index. An index past the list's
        // end, such as an empty slot, is ignored.
        int sel = int.Parse(btn.gameObject.name);
        if (sel >= _selectList.Count)
        {
            return;
        }
        BaseObject ch = _selectList[sel];
        // Unselects in the bottom list first, then removes the unit through SelectCard, which
        // redraws the slots.
        _characterList.UnSelect(_selectList[sel]._idx);
        SelectCard(ch, false);
    }

    /// <summary>
    /// Because false sorts before true, non-monsters come first; within each group, a higher
    /// average stat comes first. For example, characters with averages of 50 and 80 give
    /// 80.CompareTo(50) = 1, so the 80 one goes first.
    /// </summary>
    protected int SortByAvgStatA(BaseObject a, BaseObject b)
    {
        int ret = 0;

        // 몬스터 사용이 가능해짐에.. 항상 캐릭터가 먼저 배치되도록 한다.
        ret = (a is Monster).CompareTo(b is Monster);
        if (0 == ret)
            ret = (b as AliveObject).getAvgStatA().CompareTo((a as AliveObject).getAvgStatA());

        return ret; 
    }


    /// <summary>
    /// Reloads the lord data and rewrites the first lord card found among the select slots in
    /// place, using the same field mapping as its creation. Slots holding non-lord or non-character
    /// cards are skipped.
    /// </summary>
    public void UpdateLordCard()
    {
        Transform sel = _myForm.Find("Select");
        _lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;

        CharacterCard[] cards = sel.GetComponentsInChildren<CharacterCard>();
        foreach (CharacterCard card in cards)
        {
            BaseObject data = card._data;

            if (!(data is Character))
            {
                continue;
            }
            Character character = data as Character;
            if (character.isLord() == false)
            {
                continue;
            }
            {
                character._designId = _designCity._lordId;
                character._grade = 7;
                character._level = _lordData._level;
                character._isCondition = true;
                character._skill1EnchantLevel = (byte)_lordData._skillLevel1;
                character._skill2EnchantLevel = (byte)_lordData._skillLevel2;
                character._skill3EnchantLevel = (byte)_lordData._skillLevel3;
                character._skill4EnchantLevel = (byte)_lordData._skillLevel4;
                character._skill5EnchantLevel = (byte)_lordData._skillLevel5;
                character._skill6EnchantLevel = (byte)_lordData._skillLevel6;
                character._skill7EnchantLevel = (byte)_lordData._skillLevel7;
                character._skill8EnchantLevel = (byte)_lordData._skillLevel8;
                character._skill9EnchantLevel = (byte)_lordData._skillLevel9;
                character._skill10EnchantLevel = (byte)_lordData._skillLevel10;
            }

            // active
            List<int> activeSkillList = new List<int>();
            activeSkillList.Add(_lordData._activeSkillId1);
            activeSkillList.Add(_lordData._activeSkillId2);
            activeSkillList.Add(_lordData._activeSkillId3);
            activeSkillList.Add(_lordData._activeSkillId4);
            activeSkillList.Add(_lordData._activeSkillId5);
            character.SetActiveSkillList(activeSkillList);

            // update
            card.setCard(character, BaseCard.CardType.Character_Battle_Selected, false, _lordToolTip);
            break;
        }

    }
    #endregion subclass
}
