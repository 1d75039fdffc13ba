/*
 * Lets the player edit the PvP party: up to five units in total, characters from one bottom list
 * and monsters from another, with one list visible at a time. InitPopup builds both lists, fills
 * the player info labels, loads the saved party from game data into _selectList, and marks those
 * units as selected in their lists. Selecting or unselecting in a list, or tapping a filled slot,
 * updates _selectList and redraws the five slots. BattleStart sends the chosen indices to the
 * server, asking for confirmation when fewer than five are chosen, and AutoSave sends the toggled
 * option.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupPvpPartyChange : PopupBase
{
    /// <summary>
    /// Total party size, shared by characters and monsters; it is also the number of slots drawn.
    /// </summary>
    const int BattleStartAvailableCount = 5;
    /// <summary>
    /// Passed to the monster list as its selection limit.
    /// </summary>
    const int MonsterMaxCount = 1;

    // 대전파티 카드 리스트.
    UIGrid _grid;
    GameObject _prefabCard;
    GameObject _prefabMonsterCard;

    // 대전파티 카드 리스트.
    ObjectListBottom _characterList;
    ObjectListBottom _monsterList;

    CharacterCardToolTip _characterToolTip;
    MonsterCardToolTip _monsterToolTip;

    GameObject _objPvpAutoSave;

    /// <summary>
    /// The current party, characters and monsters mixed; the slot grid and the server request are
    /// both built from it.
    /// </summary>
    List<BaseObject> _selectList = new List<BaseObject>();

    public PopupPvpPartyChange()
    {

    }

    public void InitPopup()
    {
        Global.Instance._friendsManager.ClearFriendsBattleList();

        _prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
        _prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

        Transform tr;

        //캐릭터
        _characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();
        GameObject btm = NGUITools.AddChild(transform.Find("ObjectList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
        _characterList = btm.GetComponent<ObjectListBottom>();
        _characterList._toolTipScript = _characterToolTip;
        // 카드리스트 초기화.
        _characterList.init(BaseCard.CardType.Character_Battle_SelectItem, BattleStartAvailableCount, SelectCard, Inventory.CharacterListSort.Attack, false);
        // 하단버튼 셋팅.
        tr = _characterList.transform.Find("Button");
        tr.gameObject.SetActive(true);
        tr.Find("Character").gameObject.SetActive(false);
        tr.Find("Monster").gameObject.SetActive(true);

        // Routes the bottom buttons to Message, where Character and Monster both toggle which list
        // is visible.
        SceneDirector.BuildButtonMessage(tr.gameObject, this, "Message");

        //몬스터
        _monsterToolTip = gameObject.AddComponent<MonsterCardToolTip>();
        btm = NGUITools.AddChild(transform.Find("ObjectList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
        _monsterList = btm.GetComponent<ObjectListBottom>();
        _monsterList._toolTipScript = _monsterToolTip;
        // 카드리스트 초기화.
        _monsterList.init(BaseCard.CardType.Monster_Battle_Ready, MonsterMaxCount, SelectMonsterCard, Inventory.CharacterListSort.Attack, false);

        // The monster list starts hidden, so the character list shows first.
        _monsterList.gameObject.SetActive(false);

        // 하단버튼 셋팅.
        tr = _monsterList.transform.Find("Button");
        tr.gameObject.SetActive(true);
        tr.Find("Monster").gameObject.SetActive(false);
        tr.Find("Character").gameObject.SetActive(true);

        SceneDirector.BuildButtonMessage(tr.gameObject, this, "Message");

        // Both lists use a depth one above this popup's panel.
        _characterList.ChangeDepth(GetComponent<UIPanel>().depth + 1);
        _monsterList.ChangeDepth(GetComponent<UIPanel>().depth + 1);

        _grid = transform.Find("Character").Find("Grid").GetComponent<UIGrid>();


        UILabel title = transform.Find("Information").Find("TitleName").GetComponent<UILabel>();
        UILabel name = transform.Find("Information").Find("Name").GetComponent<UILabel>();
        UILabel rankingPoint = transform.Find("Information").Find("RankingPoint").GetComponent<UILabel>();
        UILabel grade = transform.Find("Information").Find("Ranking").GetComponent<UILabel>();
        UILabel recordVictory = transform.Find("Information").Find("Record").GetComponent<UILabel>();

        title.text = Global.Instance._GameData.GetTitleName();
        name.text = Global.Instance._GameData._userName;
        rankingPoint.text = string.Format(TableManager.String(58402), Global.Instance._GameData._curPvpInfo._rankPoint);
        grade.text = string.Format(TableManager.String(58403), Global.Instance._GameData._curPvpInfo._rank);
        recordVictory.text = string.Format(TableManager.String(58404), Global.Instance._GameData._curPvpInfo._winCount,
                                            Global.Instance._GameData._curPvpInfo._loseCount, Global.Instance._GameData._curPvpInfo._drawCount);

        // This call must come after both lists are created, because getPvpParty returns early
        // while either list is null.
        refreshPvpParty();

        _objPvpAutoSave = transform.Find("AutoSave").Find("On").gameObject;
        // Relies on _objPvpAutoSave being assigned on the line before.
        UpdatePvpAutoSave(Global.Instance._GameData._isPvpAutoSave);
    }

    public void refreshPvpParty()
    {
        getPvpParty();
        updateCharacter();
    }

    private void getPvpParty()
    {
        if (null == _characterList || null == _monsterList)
        {
            return;
        }

        // Rebuilt from the saved party each time. A saved index with no inventory entry is
        // skipped, so the list can hold fewer than five characters.
        _selectList.Clear();

        if (null != Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx1))
        {
            _selectList.Add(Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx1));
        }
        if (null != Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx2))
        {
            _selectList.Add(Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx2));
        }
        if (null != Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx3))
        {
            _selectList.Add(Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx3));
        }
        if (null != Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx4))
        {
            _selectList.Add(Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx4));
        }
        if (null != Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx5))
        {
            _selectList.Add(Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx5));
        }

        if (null != Global.Instance._GameData._inventory.GetMonsterData(Global.Instance._GameData._pvpParty._monsterIdx1))
        {
            _selectList.Add(Global.Instance._GameData._inventory.GetMonsterData(Global.Instance._GameData._pvpParty._monsterIdx1));
        }

        // Marks the saved units as selected in their own lists so that list state matches
        // _selectList.
        foreach (BaseObject data in _selectList)
        {
            if (data is Character)
            {
                _characterList.Select(data._idx);
            }
            else if (data is Monster)
            {
                _monsterList.Select(data._idx);
            }
        }
    }

    private void updateCharacter()
    {
        // All slot cards are destroyed and rebuilt on every update.
        Util.RemoveChild(_grid.transform, true);

        // SortByAvgStatA puts characters before monsters, so any monster comes after every
        // character in the list.
        _selectList.Sort(SortByAvgStatA);

        // Five empty character slots are made first, and the next loop fills them in _selectList
        // order.
        for (int j = 0; j < BattleStartAvailableCount; ++j)
        {
            GameObject obj = NGUITools.AddChild(_grid.gameObject, _prefabCard);

            obj.name = j.ToString();
            CharacterCard card = obj.GetComponent<CharacterCard>();
            card.setCard(null, BaseCard.CardType.Character_Battle_Selected);
        }

        // 카드 업데이트.
        for (int i = 0; i < BattleStartAvailableCount; ++i)
        {
            BaseObject data = null;

            if (_selectList.Count > i)
            {
                data = _selectList[i];
            }

            // For an index past the selection, the empty slot stays as it is.
            GameObject obj = _grid.GetChild(i).gameObject;

            BaseCard card = null;

            if (data is Character)
            {
                obj.name = i.ToString();
                card = obj.GetComponent<CharacterCard>();
                card.setCard(data, BaseCard.CardType.Character_Battle_Selected);
                // The slot name is its index into _selectList, and UnSelectCard parses it back.
                SceneDirector.BuildButtonMessage(obj, this, "UnSelectCard");
            }

            else if (data is Monster)
            {
                // A monster needs a different prefab, so the last grid child is destroyed and a
                // monster card is appended as the new last child. DestroyImmediate keeps the child
                // count at five for later GetChild calls. Example: with three characters and one
                // monster, slot 3 stays an empty character card and the monster card sits after
                // it, named "3", its list index.
                DestroyImmediate(_grid.GetChild(BattleStartAvailableCount - 1).gameObject);

                obj = NGUITools.AddChild(_grid.gameObject, _prefabMonsterCard);
                obj.name = i.ToString();
                card = obj.GetComponent<MonsterCard>();
                card.setCard(data, BaseCard.CardType.Monster_BattleScene);
                SceneDirector.BuildButtonMessage(obj, this, "UnSelectMonsterCard");
            }
        }

        _grid.Reposition();
    }

    public void SelectCard(BaseObject data, bool isSelect)
    {
        if (isSelect)
        {
            // When the party is full, the new pick is reverted in the list and a message is shown;
            // the slots are still redrawn.
            if (BattleStartAvailableCount <= _selectList.Count)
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

        updateCharacter();
    }

    private void UnSelectCard(UIButton btn)
    {
        if (_characterList.IsCardAnimation())
        {
            return;
        }

        // The name holds the slot index set in updateCharacter. Empty slots have an index at or
        // past the selection count and are ignored.
        int index = int.Parse(btn.gameObject.name);

        if (index >= _selectList.Count)
        {
            return;
        }

        BaseObject obj = _selectList[index];
        // The unit is unselected in the list first; SelectCard then removes it from _selectList
        // and redraws.
        _characterList.UnSelect(_selectList[index]._idx);

        SelectCard(obj, false);
    }

    public void SelectMonsterCard(BaseObject data, bool isSelect)
    {
        if (isSelect)
        {
            // The limit counts the whole _selectList, characters included, not monsters alone.
            if (BattleStartAvailableCount <= _selectList.Count)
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

        updateCharacter();
    }

    private void UnSelectMonsterCard(UIButton btn)
    {
        if (_monsterList.IsCardAnimation())
        {
            return;
        }

        int index = int.Parse(btn.gameObject.name);

        if (index >= _selectList.Count)
        {
            return;
        }

        BaseObject obj = _selectList[index];
        _monsterList.UnSelect(_selectList[index]._idx);

        SelectMonsterCard(obj, false);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Character") || btn.gameObject.name.Equals("Monster"))
        {
            // One toggle serves both buttons: the active list is hidden, and the other is shown
            // and plays its card animation.
            if (_monsterList.gameObject.activeInHierarchy)
            {
                _monsterList.gameObject.SetActive(false);
                _characterList.gameObject.SetActive(true);
                _characterList.StartCardAnimation();
            }
            else
            {
                _characterList.gameObject.SetActive(false);
                _monsterList.gameObject.SetActive(true);
                _monsterList.StartCardAnimation();
            }
        }
        else if (btn.gameObject.name.Equals("BattleStart"))
        {
            // An empty party is refused. A party of one to four asks for confirmation, and
            // callBackMsg sends the request on Yes.
            if (1 > _selectList.Count)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53515), InstanceMsg.Position.Center);
                return;
            }
            else if (_selectList.Count < BattleStartAvailableCount)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(58504), _selectList.Count), callBackMsg);
                return;
            }

            // Characters and monsters go to separate index lists, each in _selectList order.
            WWWPvpChangeParty req = WebConnector.Instance.Add<WWWPvpChangeParty>();

            foreach (BaseObject data in _selectList)
            {
                if (data is Character)
                {
                    req._inputParam._charIdxList.Add(data._idx);
                }
                else if (data is Monster)
                {
                    req._inputParam._monIdxList.Add(data._idx);
                }
            }

            req._reqButton = btn;
            req.Req();
        }

        else if (btn.gameObject.name.Equals("AutoSave"))
        {
            WWWUserOptionChange req = WebConnector.Instance.Add<WWWUserOptionChange>();
            // Sends the opposite of the stored flag. The flag and its indicator are not changed
            // here; UpdatePvpAutoSave sets the indicator.
            req._inputParam._isPvpAutoSave = !Global.Instance._GameData._isPvpAutoSave;
            req._reqButton = btn;
            req.Req();
        }
    }

    private void callBackMsg(GameObject obj, UIButton btn)
    {
        // Builds the same request as BattleStart, from the current selection.
        if (btn.gameObject.name.Equals("Yes"))
        {
            WWWPvpChangeParty req = WebConnector.Instance.Add<WWWPvpChangeParty>();

            foreach (BaseObject data in _selectList)
            {
                if (data is Character)
                {
                    req._inputParam._charIdxList.Add(data._idx);
                }
                else if (data is Monster)
                {
                    req._inputParam._monIdxList.Add(data._idx);
                }
            }

            req._reqButton = btn;
            req.Req();
        }

        // The box closes whichever button was pressed.
        MsgBox.Instance.Close(obj);
    }

    private int SortByAvgStatA(BaseObject a, BaseObject b)
    {
        int compare = 0;

        // false sorts before true, so characters come before monsters.
        compare = (a is Monster).CompareTo(b is Monster);

        if (0 == compare)
        {
            // b is compared with a, so a higher average stat comes first (120 before 90), and ties
            // go to the higher design id. The casts require every entry to be an AliveObject.
            compare = ((AliveObject)b).getAvgStatA().CompareTo(((AliveObject)a).getAvgStatA());
        }

        if (0 == compare)
        {
            compare = ((AliveObject)b)._designId.CompareTo(((AliveObject)a)._designId);
        }

        return compare;
    }

    public void UpdatePvpAutoSave(bool isPvpAutoSave)
    {
        _objPvpAutoSave.SetActive(isPvpAutoSave);
    }
}
