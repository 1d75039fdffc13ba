/*
 * Shows the two teams of a recorded PVP match. InitPopup fills the name and rank labels from the
 * record. LoadBattleParty then rebuilds each side's characters and monster from the record's flat
 * per-slot fields into _selectList (own side) and _monIdList (other side). The enemy and own card
 * rows are drawn from those lists, so the record must be stored and both lists filled before the
 * two update calls, which is the order InitPopup keeps. A result flag picks which of two win
 * markers is shown.
 */
using UnityEngine;

public class PopupPvpRecordParty : PopupBattle
{
    /// <summary>
    /// Match record passed to InitPopup; LoadBattleParty reads every field from it, so it must be
    /// set before that call.
    /// </summary>
    private pvpRecord _info;

    public PopupPvpRecordParty()
    {
    }

    /// <summary>
    /// Wires the popup to one record. Both rank labels use the same table format string with the
    /// rank point as argument {0}. Transform.Find returns null for a missing child, and the chained
    /// calls would then throw, so the prefab must contain MyTeamInfo and EnemyInfo, each with Name
    /// and RankingPoint children.
    /// </summary>
    public void InitPopup(pvpRecord info)
    {
        _info = info;
        _battleType = Battle.BattleType.Battle_PVP;
        // Prefabs are loaded here so UpdateCharacterList can draw; if the character card prefab is
        // null, that method draws nothing.
        _prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
        _prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        _myForm = transform.Find("MyTeam");
        _enemyForm = transform.Find("Enemy");
        UILabel titleName = transform.Find("MyTeamInfo").Find("Name").GetComponent<UILabel>();
        UILabel titleRank = transform.Find("MyTeamInfo").Find("RankingPoint").GetComponent<UILabel>();
        UILabel defenceName = transform.Find("EnemyInfo").Find("Name").GetComponent<UILabel>();
        UILabel defenceRank = transform.Find("EnemyInfo").Find("RankingPoint").GetComponent<UILabel>();
        // The own side's name comes from the current user's game data, not from the record; the
        // other side's name comes from the record.
        titleName.text = Global.Instance._GameData._userName;
        titleRank.text = string.Format(TableManager.String(58402), _info._rankPoint);
        defenceName.text = _info._otherName;
        defenceRank.text = string.Format(TableManager.String(58402), _info._otherRankPoint);
        // Order matters: both lists must be filled before the enemy and own rows are drawn from
        // them.
        LoadBattleParty();
        UpdateEnemyList();
        UpdateCharacterList();

        // Result 1 shows Win1 and hides Win2, result 2 the reverse; any other value leaves both
        // markers as the prefab has them.
        if (info._result == 1)
        {
            transform.Find("Win1").gameObject.SetActive(true);
            transform.Find("Win2").gameObject.SetActive(false);
        }
        else if (info._result == 2)
        {
            transform.Find("Win2").gameObject.SetActive(true);
            transform.Find("Win1").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Redraws the own team's five slots under MyTeam/Select from _selectList. Returns without
    /// drawing when the card prefab or the MyTeam node is missing. Select must have at least five
    /// children, since GetChild is called for indexes 0 to 4.
    /// </summary>
    protected override void UpdateCharacterList()
    {
        if (null == _prefabCard)
            return;

        if (null == _myForm)
            return;

        Transform myCard = _myForm.Find("Select");
        // Clears old cards from the five slots so repeated calls do not stack cards.
        for (int n = 0; n < 5; n++)
            Util.RemoveChild(myCard.GetChild(n), true);
        // The sort is in place, so _selectList keeps the new order after this call.
        _selectList.Sort(SortByAvgStatA);
        for (int i = 0; i < 5; ++i)
        {
            // Indexes past the end of the list get null, which leaves only the empty placeholder;
            // with three characters, slots 3 and 4 hold just placeholders.
            BaseObject baseObj = _selectList.Count > i ? _selectList[i] : null;
            // Every slot first gets a placeholder card set with null; it is replaced below when
            // the slot has an entry.
            GameObject cardObj = NGUITools.AddChild(myCard.GetChild(i).gameObject, _prefabCard);
            BaseCard myAllyCardScript = cardObj.GetComponent<CharacterCard>();
            myAllyCardScript.setCard(null, BaseCard.CardType.Character_Battle_Selected, false);
            if (baseObj is Character)
            {
                // For a character the placeholder is destroyed (Unity defers this to the end of
                // the frame) and a fresh card is added and named after the slot index.
                Destroy(cardObj);
                cardObj = NGUITools.AddChild(myCard.GetChild(i).gameObject, _prefabCard);
                cardObj.name = i.ToString();
                myAllyCardScript = cardObj.GetComponent<CharacterCard>();
                myAllyCardScript.setCard(baseObj, BaseCard.CardType.Character_Battle_Selected, false);
            }
            else if (baseObj is Monster)
            {
                // The placeholder at slot i is removed only when the list is full; with fewer than
                // five entries it stays.
                if (_selectList.Count == 5)
                    Destroy(cardObj);
                // A monster card always goes into the fifth slot (child 4), whatever its index i
                // in the sorted list. Example: four characters plus a monster sorted to index 4
                // destroy the slot-4 placeholder and put the monster card there.
                cardObj = NGUITools.AddChild(myCard.GetChild(4).gameObject, _prefabMonsterCard);
                cardObj.name = i.ToString();
                myAllyCardScript = cardObj.GetComponent<MonsterCard>();
                myAllyCardScript.setCard(baseObj, BaseCard.CardType.Monster_BattleScene, false);
            }
        }
    }

    /// <summary>
    /// Turns the record's flat fields into objects: up to five characters and one monster per side,
    /// appended in slot order. A slot is skipped when its id is zero or less, so the list is
    /// compacted; example: ids 11, 0, 13 for slots 1 to 3 give a two-entry list. Nothing is cleared
    /// first, so entries add to whatever the lists already hold.
    /// </summary>
    protected void LoadBattleParty()
    {
        if (_info._myCharacter1Id > 0)
        {
            // Each character copies design id, grade, level, enchant level and the six honor
            // vestiture values; _isCondition is set true on every object built here.
            Character c = new Character();
            c._designId = _info._myCharacter1Id;
            c._grade = _info._myCharacter1Grade;
            c._level = _info._myCharacter1Level;
            c._enchantLevel = _info._myCharacter1EnchantLevel;
            c._honorVestiture0 = _info._myCharacter1HonorVestiture0;
            c._honorVestiture1 = _info._myCharacter1HonorVestiture1;
            c._honorVestiture2 = _info._myCharacter1HonorVestiture2;
            c._honorVestiture3 = _info._myCharacter1HonorVestiture3;
            c._honorVestiture4 = _info._myCharacter1HonorVestiture4;
            c._honorVestiture5 = _info._myCharacter1HonorVestiture5;
            c._isCondition = true;

            _selectList.Add(c);
        }
        if (_info._myCharacter2Id > 0)
        {
            Character c = new Character();
            c._designId = _info._myCharacter2Id;
            c._grade = _info._myCharacter2Grade;
            c._level = _info._myCharacter2Level;
            c._enchantLevel = _info._myCharacter2EnchantLevel;
            c._honorVestiture0 = _info._myCharacter2HonorVestiture0;
            c._honorVestiture1 = _info._myCharacter2HonorVestiture1;
            c._honorVestiture2 = _info._myCharacter2HonorVestiture2;
            c._honorVestiture3 = _info._myCharacter2HonorVestiture3;
            c._honorVestiture4 = _info._myCharacter2HonorVestiture4;
            c._honorVestiture5 = _info._myCharacter2HonorVestiture5;
            c._isCondition = true;

            _selectList.Add(c);
        }
        if (_info._myCharacter3Id > 0)
        {
            Character c = new Character();
            c._designId = _info._myCharacter3Id;
            c._grade = _info._myCharacter3Grade;
            c._level = _info._myCharacter3Level;
            c._enchantLevel = _info._myCharacter3EnchantLevel;
            c._honorVestiture0 = _info._myCharacter3HonorVestiture0;
            c._honorVestiture1 = _info._myCharacter3HonorVestiture1;
            c._honorVestiture2 = _info._myCharacter3HonorVestiture2;
            c._honorVestiture3 = _info._myCharacter3HonorVestiture3;
            c._honorVestiture4 = _info._myCharacter3HonorVestiture4;
            c._honorVestiture5 = _info._myCharacter3HonorVestiture5;
            c._isCondition = true;

            _selectList.Add(c);
        }
        if (_info._myCharacter4Id > 0)
        {
            Character c = new Character();
            c._designId = _info._myCharacter4Id;
            c._grade = _info._myCharacter4Grade;
            c._level = _info._myCharacter4Level;
            c._enchantLevel = _info._myCharacter4EnchantLevel;
            c._honorVestiture0 = _info._myCharacter4HonorVestiture0;
            c._honorVestiture1 = _info._myCharacter4HonorVestiture1;
            c._honorVestiture2 = _info._myCharacter4HonorVestiture2;
            c._honorVestiture3 = _info._myCharacter4HonorVestiture3;
            c._honorVestiture4 = _info._myCharacter4HonorVestiture4;
            c._honorVestiture5 = _info._myCharacter4HonorVestiture5;
            c._isCondition = true;

            _selectList.Add(c);
        }
        if (_info._myCharacter5Id > 0)
        {
            Character c = new Character();
            c._designId = _info._myCharacter5Id;
            c._grade = _info._myCharacter5Grade;
            c._level = _info._myCharacter5Level;
            c._enchantLevel = _info._myCharacter5EnchantLevel;
            c._honorVestiture0 = _info._myCharacter5HonorVestiture0;
            c._honorVestiture1 = _info._myCharacter5HonorVestiture1;
            c._honorVestiture2 = _info._myCharacter5HonorVestiture2;
            c._honorVestiture3 = _info._myCharacter5HonorVestiture3;
            c._honorVestiture4 = _info._myCharacter5HonorVestiture4;
            c._honorVestiture5 = _info._myCharacter5HonorVestiture5;
            c._isCondition = true;

            _selectList.Add(c);
        }
        // The monster carries only design id and enchant level; grade, level and honor values are
        // not set here.
        if (_info._myMonster1Id > 0)
        {
            Monster m = new Monster();
            m._designId = _info._myMonster1Id;
            m._enchantLevel = _info._myMonster1EnchantLevel;
            m._isCondition = true;

            _selectList.Add(m);
        }

        // Other side: the same per-slot pattern, collected in _monIdList, which therefore holds
        // characters as well as the monster.
        if (_info._otherCharacter1Id > 0)
        {
            Character c = new Character();
            c._designId = _info._otherCharacter1Id;
            c._grade = _info._otherCharacter1Grade;
            c._level = _info._otherCharacter1Level;
            c._enchantLevel = _info._otherCharacter1EnchantLevel;
            c._honorVestiture0 = _info._otherCharacter1HonorVestiture0;
            c._honorVestiture1 = _info._otherCharacter1HonorVestiture1;
            c._honorVestiture2 = _info._otherCharacter1HonorVestiture2;
            c._honorVestiture3 = _info._otherCharacter1HonorVestiture3;
            c._honorVestiture4 = _info._otherCharacter1HonorVestiture4;
            c._honorVestiture5 = _info._otherCharacter1HonorVestiture5;
            c._isCondition = true;
            _monIdList.Add(c);
        }
        if (_info._otherCharacter2Id > 0)
        {
            Character c = new Character();
            c._designId = _info._otherCharacter2Id;
            c._grade = _info._otherCharacter2Grade;
            c._level = _info._otherCharacter2Level;
            c._enchantLevel = _info._otherCharacter2EnchantLevel;
            c._honorVestiture0 = _info._otherCharacter2HonorVestiture0;
            c._honorVestiture1 = _info._otherCharacter2HonorVestiture1;
            c._honorVestiture2 = _info._otherCharacter2HonorVestiture2;
            c._honorVestiture3 = _info._otherCharacter2HonorVestiture3;
            c._honorVestiture4 = _info._otherCharacter2HonorVestiture4;
            c._honorVestiture5 = _info._otherCharacter2HonorVestiture5;
            c._isCondition = true;
            _monIdList.Add(c);
        }
        if (_info._otherCharacter3Id > 0)
        {
            Character c = new Character();
            c._designId = _info._otherCharacter3Id;
            c._grade = _info._otherCharacter3Grade;
            c._level = _info._otherCharacter3Level;
            c._enchantLevel = _info._otherCharacter3EnchantLevel;
            c._honorVestiture0 = _info._otherCharacter3HonorVestiture0;
            c._honorVestiture1 = _info._otherCharacter3HonorVestiture1;
            c._honorVestiture2 = _info._otherCharacter3HonorVestiture2;
            c._honorVestiture3 = _info._otherCharacter3HonorVestiture3;
            c._honorVestiture4 = _info._otherCharacter3HonorVestiture4;
            c._honorVestiture5 = _info._otherCharacter3HonorVestiture5;
            c._isCondition = true;

            _monIdList.Add(c);
        }
        if (_info._otherCharacter4Id > 0)
        {
            Character c = new Character();
            c._designId = _info._otherCharacter4Id;
            c._grade = _info._otherCharacter4Grade;
            c._level = _info._otherCharacter4Level;
            c._enchantLevel = _info._otherCharacter4EnchantLevel;
            c._honorVestiture0 = _info._otherCharacter4HonorVestiture0;
            c._honorVestiture1 = _info._otherCharacter4HonorVestiture1;
            c._honorVestiture2 = _info._otherCharacter4HonorVestiture2;
            c._honorVestiture3 = _info._otherCharacter4HonorVestiture3;
            c._honorVestiture4 = _info._otherCharacter4HonorVestiture4;
            c._honorVestiture5 = _info._otherCharacter4HonorVestiture5;
            c._isCondition = true;

            _monIdList.Add(c);
        }
        if (_info._otherCharacter5Id > 0)
        {
            Character c = new Character();
            c._designId = _info._otherCharacter5Id;
            c._grade = _info._otherCharacter5Grade;
            c._level = _info._otherCharacter5Level;
            c._enchantLevel = _info._otherCharacter5EnchantLevel;
            c._honorVestiture0 = _info._otherCharacter5HonorVestiture0;
            c._honorVestiture1 = _info._otherCharacter5HonorVestiture1;
            c._honorVestiture2 = _info._otherCharacter5HonorVestiture2;
            c._honorVestiture3 = _info._otherCharacter5HonorVestiture3;
            c._honorVestiture4 = _info._otherCharacter5HonorVestiture4;
            c._honorVestiture5 = _info._otherCharacter5HonorVestiture5;
            c._isCondition = true;
            _monIdList.Add(c);
        }
        if (_info._otherMonster1Id > 0)
        {
            Monster m = new Monster();
            m._designId = _info._otherMonster1Id;
            m._enchantLevel = _info._otherMonster1EnchantLevel;
            m._isCondition = true;

            _monIdList.Add(m);
        }       
    }

    /// <summary>
    /// Both Close and Back close the popup; other button names are ignored.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("Back"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
