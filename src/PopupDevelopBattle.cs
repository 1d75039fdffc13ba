/*
 * Sets up a two-sided test battle in a popup. Each side picks up to five characters or monsters
 * from its own bottom list. The picks fill five slots with a summed attack value, are saved to
 * options as comma-separated ids, and are sent as a WWWBattleTest request on Start. Each side's
 * state lives in its own DevelopPlayer, and the private properties send every read and write to
 * one of them according to _isPlayer1, so the same selection and display methods serve both sides.
 * InitPopup must run before any button or list callback, because it loads the saved picks and
 * builds every list and slot those callbacks touch.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupDevelopBattle : PopupBase
{
    /// <summary>
    /// Card prefabs, loaded once in InitPopup and cloned into the slots each time
    /// UpdateCharacterList rebuilds them.
    /// </summary>
    GameObject _prefabCard;
    GameObject _prefabMonsterCard;
    /// <summary>
    /// One tooltip component of each kind is added to this object and shared by both sides' lists.
    /// </summary>
    CharacterCardToolTip _characterToolTip;
    MonsterCardToolTip _monsterToolTip;

    /// <summary>
    /// State for one side: its character and monster bottom lists, its slot root (Player1 or
    /// Player2), its current picks in display order, and a monster list read by GetEnemyAttack.
    /// </summary>
    public class DevelopPlayer
    {
        public ObjectListBottom     _characterList;
        public ObjectListBottom     _monsterList;
        public Transform   _character;
        public List<BaseObject> _selectList = new List<BaseObject>();
        public List<Monster> _monIdList = new List<Monster>();
    }
    /// <summary>
    /// Chooses which DevelopPlayer the properties below read and write; the Change button flips it,
    /// and InitPopup sets it to false for a while to build side 2.
    /// </summary>
    bool _isPlayer1 = true;
    DevelopPlayer _player1 = new DevelopPlayer();
    DevelopPlayer _player2 = new DevelopPlayer();
    /// <summary>
    /// Each property forwards to _player1 or _player2 by _isPlayer1, including its setter, so
    /// assigning _characterList while _isPlayer1 is false stores it on _player2.
    /// </summary>
    List<Monster>       _monIdList      { get { return _isPlayer1 ? _player1._monIdList    : _player2._monIdList   ; } set { if (_isPlayer1) _player1._monIdList = value; else _player2._monIdList = value; } }
    List<BaseObject>       _selectList     { get { return _isPlayer1 ? _player1._selectList   : _player2._selectList  ; } set { if (_isPlayer1) _player1._selectList = value; else _player2._selectList = value; } }
    public ObjectListBottom     _characterList  { get { return _isPlayer1 ? _player1._characterList: _player2._characterList ; } set { if (_isPlayer1) _player1._characterList = value; else _player2._characterList = value; } }
    public ObjectListBottom     _monsterList  { get { return _isPlayer1 ? _player1._monsterList: _player2._monsterList ; } set { if (_isPlayer1) _player1._monsterList = value; else _player2._monsterList = value; } }
    Transform   _character      { get { return _isPlayer1 ? _player1._character     : _player2._character    ; } set { if (_isPlayer1) _player1._character = value; else _player2._character = value; } }

    /// <summary>
    /// Sums getAvgStatA over the active side's _monIdList, giving 0 when that list is empty.
    /// </summary>
    public int GetEnemyAttack()
    {
        int attack = 0;
        foreach(var iter in _monIdList)
        {
            attack += iter.getAvgStatA();
        }
        return attack;
    }

    /// <summary>
    /// Order matters here: saved picks are loaded before any UpdateCharacterList call, because that
    /// method writes both sides' picks back to options and would otherwise overwrite them with
    /// empty strings.
    /// </summary>
    public void InitPopup()
    {
        Global.Instance._friendsManager.ClearFriendsBattleList();
        this._prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
        this._prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        // _isPlayer1 is still true here, so this sorts side 1's monster list.
        _monIdList.Sort(SortByAvgStatA);
        // Puts an empty character card into each of the five slots of both sides as placeholders;
        // UpdateCharacterList clears and refills them later.
        for (int i = 0; i < 5; i++)
        {
            GameObject card = NGUITools.AddChild(this.transform.Find("Player1").Find("Select").GetChild(i).gameObject, _prefabCard);
            CharacterCard characterCardScript = card.GetComponent<CharacterCard>();
            characterCardScript.setCard(null, BaseCard.CardType.Character_Battle_Selected);
            card = NGUITools.AddChild(this.transform.Find("Player2").Find("Select").GetChild(i).gameObject, _prefabCard);
            characterCardScript = card.GetComponent<CharacterCard>();
            characterCardScript.setCard(null, BaseCard.CardType.Character_Battle_Selected);
        }

        getOptionData();

        _characterToolTip = this.gameObject.AddComponent<CharacterCardToolTip>();

        // Side 1's character list: five columns, sorted by attack, with the header button set to
        // show "Monster" so that pressing it switches to the monster list.
        GameObject objCharacterList = NGUITools.AddChild(this.transform.Find("ObjectListPlayer1").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
        _characterList = objCharacterList.GetComponent<ObjectListBottom>();
        _characterList._toolTipScript = _characterToolTip;
        _characterList.init(BaseCard.CardType.Character_Battle_SelectItem, 5, SelectCard, Inventory.CharacterListSort.Attack, true);
        _characterList.transform.Find("Button").gameObject.SetActive(true);
        _characterList.transform.Find("Button").Find("Character").gameObject.SetActive(false);
        _characterList.transform.Find("Button").Find("Monster").gameObject.SetActive(true);
        SceneDirector.BuildButtonMessage(_characterList.transform.Find("Button").gameObject, this, "Message");

        _monsterToolTip = this.gameObject.AddComponent<MonsterCardToolTip>();
        // Side 1's monster list sits in the same container but starts hidden, and its button shows
        // "Character" for the switch back.
        objCharacterList = NGUITools.AddChild(this.transform.Find("ObjectListPlayer1").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
        _monsterList = objCharacterList.GetComponent<ObjectListBottom>();
        _monsterList._toolTipScript = _monsterToolTip;
        _monsterList.init(BaseCard.CardType.Monster_Battle_Ready, 5, SelectMonsterCard, Inventory.CharacterListSort.Attack, true);
        _monsterList.gameObject.SetActive(false);
        _monsterList.transform.Find("Button").gameObject.SetActive(true);
        _monsterList.transform.Find("Button").Find("Monster").gameObject.SetActive(false);
        _monsterList.transform.Find("Button").Find("Character").gameObject.SetActive(true);
        SceneDirector.BuildButtonMessage(_monsterList.transform.Find("Button").gameObject, this, "Message");

        // One above the popup's panel depth, so both lists draw over the popup.
        _characterList.ChangeDepth(this.transform.GetComponent<UIPanel>().depth + 1);
        _monsterList.ChangeDepth(this.transform.GetComponent<UIPanel>().depth + 1);
        // UpdateCharacterList draws into _character, so the side's slot root must be assigned
        // before the call.
        _character = this.transform.Find("Player1");

        UpdateCharacterList();

        // From here the properties point at _player2, so the same build steps fill side 2's lists
        // and slot root.
        _isPlayer1 = false;
        objCharacterList = NGUITools.AddChild(this.transform.Find("ObjectListPlayer2").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
        _characterList = objCharacterList.GetComponent<ObjectListBottom>();
        _characterList._toolTipScript = _characterToolTip;
        _characterList.init(BaseCard.CardType.Character_Battle_SelectItem, 5, SelectCard, Inventory.CharacterListSort.Attack, true);
        _characterList.transform.Find("Button").gameObject.SetActive(true);
        _characterList.transform.Find("Button").Find("Character").gameObject.SetActive(false);
        _characterList.transform.Find("Button").Find("Monster").gameObject.SetActive(true);
        SceneDirector.BuildButtonMessage(_characterList.transform.Find("Button").gameObject, this, "Message");

        objCharacterList = NGUITools.AddChild(this.transform.Find("ObjectListPlayer2").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
        _monsterList = objCharacterList.GetComponent<ObjectListBottom>();
        _monsterList._toolTipScript = _monsterToolTip;
        _monsterList.init(BaseCard.CardType.Monster_Battle_Ready, 5, SelectMonsterCard, Inventory.CharacterListSort.Attack, true);
        _monsterList.gameObject.SetActive(false);
        _monsterList.transform.Find("Button").gameObject.SetActive(true);
        _monsterList.transform.Find("Button").Find("Monster").gameObject.SetActive(false);
        _monsterList.transform.Find("Button").Find("Character").gameObject.SetActive(true);
        SceneDirector.BuildButtonMessage(_monsterList.transform.Find("Button").gameObject, this, "Message");

        // Hides side 2's list container, so the popup opens showing side 1's lists.
        this.transform.Find("ObjectListPlayer2").gameObject.SetActive(false);
        _characterList.ChangeDepth(this.transform.GetComponent<UIPanel>().depth + 1);
        _monsterList.ChangeDepth(this.transform.GetComponent<UIPanel>().depth + 1);
        _character = this.transform.Find("Player2");

        UpdateCharacterList();
        // Puts side 1 back as active, then marks each restored pick as selected in the list of its
        // own kind, for both sides.
        _isPlayer1 = true;
        if(null != _player1._characterList)
        {
            foreach(var iter in _player1._selectList)
            {
                if(iter is Character)
                    _player1._characterList.Select(iter._idx);
                else if(iter is Monster)
                    _player1._monsterList.Select(iter._idx);
            }
        }
        if(null != _player2._characterList)
        {
            foreach(var iter in _player2._selectList)
            {
                if(iter is Character)
                    _player2._characterList.Select(iter._idx);
                else if(iter is Monster)
                    _player2._monsterList.Select(iter._idx);
            }
        }
    }

    /// <summary>
    /// Reads the four saved id lists (characters and monsters for each side) and adds the matching
    /// owned objects to that side's _selectList, characters before monsters. For example, "12,,34"
    /// splits into 12 and 34 because empty entries are dropped. An id with no match from the
    /// inventory lookup is skipped, and a non-numeric entry makes long.Parse throw. No limit of
    /// five is applied here.
    /// </summary>
    void getOptionData()
    {
        string selects = string.Empty;
        selects = Option.GetOption(Option.OptionType.BattleTestChar1List, string.Empty);
        List<long> selectChars = new List<long>();
        if(!string.IsNullOrEmpty(selects))
        {
            string[] chars = selects.Split(new string[]{","}, System.StringSplitOptions.RemoveEmptyEntries);
            foreach(string c in chars)
            {
                selectChars.Add(long.Parse(c));
            }
        }
        selects = string.Empty;
        selects = Option.GetOption(Option.OptionType.BattleTestMon1List, string.Empty);
        List<long> selectMons = new List<long>();
        if(!string.IsNullOrEmpty(selects))
        {
            string[] mons = selects.Split(new string[]{","}, System.StringSplitOptions.RemoveEmptyEntries);
            foreach(string m in mons)
            {
                selectMons.Add(long.Parse(m));
            }
        }
        
        // Same lookup for side 1's monsters follows; the id lists are then cleared and reused for
        // side 2.
        if(0 < selectChars.Count)
        {
            foreach(var iter in selectChars)
            {
                Character character = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(iter);
                if(null != character)
                    _player1._selectList.Add(character);
            }
        }
        if(0 < selectMons.Count)
        {
            foreach(var iter in selectMons)
            {
                Monster monster = Global.Instance._GameData._inventory.GetMonsterDataOnlyOwner(iter);
                if(null != monster)
                    _player1._selectList.Add(monster);
            }
        }

        selects = string.Empty;
        selects = Option.GetOption(Option.OptionType.BattleTestChar2List, string.Empty);
        selectChars.Clear();
        if(!string.IsNullOrEmpty(selects))
        {
            string[] chars = selects.Split(new string[]{","}, System.StringSplitOptions.RemoveEmptyEntries);
            foreach(string c in chars)
            {
                selectChars.Add(long.Parse(c));
            }
        }
        selects = string.Empty;
        selects = Option.GetOption(Option.OptionType.BattleTestMon2List, string.Empty);
        selectMons.Clear();
        if(!string.IsNullOrEmpty(selects))
        {
            string[] mons = selects.Split(new string[]{","}, System.StringSplitOptions.RemoveEmptyEntries);
            foreach(string m in mons)
            {
                selectMons.Add(long.Parse(m));
            }
        }
        if(0 < selectChars.Count)
        {
            foreach(var iter in selectChars)
            {
                Character character = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(iter);
                if(null != character)
                    _player2._selectList.Add(character);
            }
        }
        if(0 < selectMons.Count)
        {
            foreach(var iter in selectMons)
            {
                Monster monster = Global.Instance._GameData._inventory.GetMonsterDataOnlyOwner(iter);
                if(null != monster)
                    _player2._selectList.Add(monster);
            }
        }
    }

    /// <summary>
    /// Writes each side's picks back as two comma-joined id strings. For example, picks [character
    /// 3, monster 7, character 9] give "3,9" and "7". Anything not a Character goes into the
    /// monster string, and a side with no picks stores empty strings.
    /// </summary>
    void setOptionData()
    {
        string selectChar = string.Empty;
        string selectMons = string.Empty;
        foreach(var iter in _player1._selectList)
        {
            if(iter is Character)
            {
                if(string.IsNullOrEmpty(selectChar))
                    selectChar = string.Format("{0}", iter._idx);
                else
                    selectChar = string.Format("{0},{1}", selectChar, iter._idx);
            }
            else
            {
                if(string.IsNullOrEmpty(selectMons))
                    selectMons = string.Format("{0}", iter._idx);
                else
                    selectMons = string.Format("{0},{1}", selectMons, iter._idx);
            }
        }
        Option.SetOption(Option.OptionType.BattleTestChar1List, selectChar);
        Option.SetOption(Option.OptionType.BattleTestMon1List, selectMons);
        selectChar = string.Empty;
        selectMons = string.Empty;
        foreach(var iter in _player2._selectList)
        {
            if(iter is Character)
            {
                if(string.IsNullOrEmpty(selectChar))
                    selectChar = string.Format("{0}", iter._idx);
                else
                    selectChar = string.Format("{0},{1}", selectChar, iter._idx);
            }
            else
            {
                if(string.IsNullOrEmpty(selectMons))
                    selectMons = string.Format("{0}", iter._idx);
                else
                    selectMons = string.Format("{0},{1}", selectMons, iter._idx);
            }
        }
        Option.SetOption(Option.OptionType.BattleTestChar2List, selectChar);
        Option.SetOption(Option.OptionType.BattleTestMon2List, selectMons);
    }

    /// <summary>
    /// Handles every button of the popup, dispatched by the button's object name.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if(btn.name.Equals("Close"))
        {
            // When the popup closes over the world scene, the world manager's OpenEffect is
            // started after 0.4 seconds; the battle-100 flag on WWWBattleTest is also reset.
            WorldScene world = SceneDirector.GetCurScene() as WorldScene;
            if(null != world)
                world.GetWorldManager().Invoke("OpenEffect", 0.4f);
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
            WWWBattleTest._isBattle100 = false;
        }
        else if(btn.name.Equals("Character") || btn.name.Equals("Monster"))
        {
            // Swaps which of the active side's two lists is visible, then starts the card
            // animation on whichever one is now shown.
            if(_monsterList.gameObject.activeInHierarchy)
            {
                _monsterList.gameObject.SetActive(false);
                _characterList.gameObject.SetActive(true);
            }
            else
            {
                _characterList.gameObject.SetActive(false);
                _monsterList.gameObject.SetActive(true);
            }
            
            if(_monsterList.gameObject.activeInHierarchy)
                _monsterList.StartCardAnimation();
            else
                _characterList.StartCardAnimation();
        }
        else if(btn.name.Equals("Start"))
        {
            // Both sides need at least one pick; otherwise a table message is shown and nothing is
            // sent.
            if(_player1._selectList.Count <= 0 || _player2._selectList.Count <= 0)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53515), InstanceMsg.Position.Center);
                return;
            }

            // Copies each side's pick ids into separate character and monster index lists on the
            // request, keeping their sort order.
            var battleWWW = WebConnector.Instance.Add<WWWBattleTest>();

            foreach(var iter in _player1._selectList)
            {
                if(iter is Character)
                    battleWWW._inputParam._charIdxList.Add(iter._idx);
                else if(iter is Monster)
                    battleWWW._inputParam._monIdxList.Add(iter._idx);
            }
            foreach(var iter in _player2._selectList)
            {
                if(iter is Character)
                    battleWWW._inputParam._charIdxList2.Add(iter._idx);
                else if(iter is Monster)
                    battleWWW._inputParam._monIdxList2.Add(iter._idx);
            }

            // The request is stored globally, marked as not PVE, and the Battle scene is loaded to
            // run it.
            Global.Instance._GameData._isBattlePVE = false;
            Global.Instance._battleWWWData = battleWWW;
            SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);
        }
        else if(btn.name.Equals("Change"))
        {
            // Flips the active side, then shows that side's slot highlight and list container and
            // hides the other's. The animation afterward runs on the new side's visible list,
            // since the properties now point at it.
            _isPlayer1 = !_isPlayer1;
            if(_isPlayer1)
            {
                this.transform.Find("Player1").Find("SelectRound").gameObject.SetActive(true);
                this.transform.Find("Player2").Find("SelectRound").gameObject.SetActive(false);
                this.transform.Find("ObjectListPlayer1").gameObject.SetActive(true);
                this.transform.Find("ObjectListPlayer2").gameObject.SetActive(false);
            }
            else
            {
                this.transform.Find("Player2").Find("SelectRound").gameObject.SetActive(true);
                this.transform.Find("Player1").Find("SelectRound").gameObject.SetActive(false);
                this.transform.Find("ObjectListPlayer2").gameObject.SetActive(true);
                this.transform.Find("ObjectListPlayer1").gameObject.SetActive(false);
            }
            if(_monsterList.gameObject.activeInHierarchy)
                _monsterList.StartCardAnimation();
            else
                _characterList.StartCardAnimation();
        }
    }

    /// <summary>
    /// Rebuilds the active side's five slots from its _selectList. It saves both sides' picks
    /// first, empties every slot, sorts the picks, and puts a filled card or an empty placeholder
    /// in each slot. The attack label becomes the sum of getAvgStatA over the shown entries. Every
    /// entry must be an AliveObject, because of the cast in the sum.
    /// </summary>
    void UpdateCharacterList()
    {
        setOptionData();
        
        UILabel attack = null;
        int attackTotal = 0;
        
        attack = _character.Find("Attack").GetComponent<UILabel>();
        var select = _character.Find("Select");
        for (int i = 0; i < 5; i++)
        {
            Util.RemoveChild(select.GetChild(i));
        }

        // Sorting before the cards are named keeps slot index equal to list index, which
        // UnSelectCard and UnSelectMonsterCard rely on when they parse the card name.
        _selectList.Sort(SortByAvgStatA);
        for (int nIndex = 0; nIndex < 5; nIndex++)
        {
            // Only the first five picks are shown or summed; slots past the end of the list keep
            // the empty placeholder.
            BaseObject obj = _selectList.Count > nIndex ? _selectList[nIndex] : null;
            if (null != obj)
            {
                attackTotal += (obj as AliveObject).getAvgStatA();
            }
            GameObject card = NGUITools.AddChild(select.GetChild(nIndex).gameObject, _prefabCard);
            BaseCard cardScript = card.GetComponent<CharacterCard>();
            cardScript.setCard(null, BaseCard.CardType.Character_Battle_Selected);

            if (obj is Character)
            {
                // A filled slot replaces the placeholder with a card named after its slot index
                // and wired to the unselect handler for its kind. Monsters use the monster prefab
                // and the Monster_BattleScene card type.
                Destroy(card);
                card = NGUITools.AddChild(select.GetChild(nIndex).gameObject, _prefabCard);
                card.name = nIndex.ToString();
                cardScript = card.GetComponent<CharacterCard>();
                cardScript.setCard(obj, BaseCard.CardType.Character_Battle_Selected);
                SceneDirector.BuildButtonMessage(card, this, "UnSelectCard");
            }
            else if (obj is Monster)
            {
                Destroy(card);
                card = NGUITools.AddChild(select.GetChild(nIndex).gameObject, _prefabMonsterCard);
                card.name= nIndex.ToString();
                cardScript = card.GetComponent<MonsterCard>();
                cardScript.setCard(obj, BaseCard.CardType.Monster_BattleScene);
                SceneDirector.BuildButtonMessage(card, this, "UnSelectMonsterCard");
            }
        }
        attack.text = attackTotal.ToString();
    }

    /// <summary>
    /// Callback from the character list. A new pick is refused when the side already has five, and
    /// the list's own selection is then undone so list and slots stay in step. A deselect removes
    /// the entry. The slots are redrawn in both cases.
    /// </summary>
    public void SelectCard(BaseObject data, bool isSelect)
    {
        if (isSelect)
        {
            if(_selectList.Count >= 5)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53526), InstanceMsg.Position.Center);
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

    /// <summary>
    /// Tapping a filled slot card deselects that pick in the list and in _selectList. Taps during
    /// the list's card animation are ignored, and an index beyond the current picks does nothing.
    /// </summary>
    private void UnSelectCard(UIButton btn)
    {
        if (_characterList.IsCardAnimation())
        {
            return;
        }

        int index = int.Parse(btn.name);
        if (index >= _selectList.Count)
        {
            return;
        }

        BaseObject data = _selectList[index];
        _characterList.UnSelect(_selectList[index]._idx);
        SelectCard(data, false);
    }

    /// <summary>
    /// Same rules as SelectCard, but a refused pick is undone in the monster list.
    /// </summary>
    public void SelectMonsterCard(BaseObject data, bool isSelect)
    {
        if (isSelect)
        {
            if(_selectList.Count >= 5)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53526), InstanceMsg.Position.Center);
                _monsterList.UnSelect(data._idx);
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

    /// <summary>
    /// Monster counterpart of UnSelectCard, checking the monster list's animation instead.
    /// </summary>
    private void UnSelectMonsterCard(UIButton btn)
    {
        if (_monsterList.IsCardAnimation())
        {
            return;
        }

        int index = int.Parse(btn.name);
        if (index >= _selectList.Count)
        {
            return;
        }

        BaseObject data = _selectList[index];
        _monsterList.UnSelect(_selectList[index]._idx);
        SelectMonsterCard(data, false);
    }

    /// <summary>
    /// Comparison for List.Sort that puts characters before monsters (false sorts before true).
    /// Within each kind, higher getAvgStatA comes first, then higher level, then higher _designId.
    /// For example, characters with 100 and 120 and a monster with 200 sort as 120, 100, then the
    /// monster.
    /// </summary>
    int SortByAvgStatA(BaseObject a, BaseObject b)
    {
        int compare = 0;
        compare = (a is Monster).CompareTo(b is Monster);
        if (0 == compare)
        {
            compare = (b as AliveObject).getAvgStatA().CompareTo((a as AliveObject).getAvgStatA());
            if (0 == compare)
            {
                compare = (b as AliveObject).getLevel().CompareTo((a as AliveObject).getLevel());
                if (0 == compare)
                {
                    compare = (b as AliveObject)._designId.CompareTo((a as AliveObject)._designId);
                }
            }
        }
        return compare;
    }
}
