/*
 * Fills the battle stat tooltip for a Character or Monster. show(BaseObject) stores the object,
 * then creates or reuses the panel from Prefab_BattleStatToolTip. Next it starts press tracking
 * from the mouse in the editor or from the first touch on a device, and finally fills the panel.
 * updateInfo chooses InitCharacter or InitMonster by runtime type name; each writes eight
 * base-and-bonus rows through SetStat and the elemental rows through SetAttribute, before the base
 * class makes the panel visible.
 */
using UnityEngine;

public class BattleStatToolTip : BaseCardToolTip {
    BaseObject _data;

    public override void show() {
        // Sets the lifetime before base.show, so the _time assigned afterwards in show(BaseObject)
        // is 0.1.
        _durationTime = 0.1f;

        if(null == _toolTipPrefab)
            _toolTipPrefab = ResManager.GetObject( "Prefab/", "Prefab_BattleStatToolTip" );

        base.show();
    }

    public override void updateInfo() {
        // Matches the exact runtime class name, so a subclass of Character or Monster with a
        // different name fills nothing, while base.updateInfo still shows the panel.
        if(_data.GetType().UnderlyingSystemType.Name.Equals("Character")) {
            InitCharacter(_data as Character);
        } else if(_data.GetType().UnderlyingSystemType.Name.Equals("Monster")) {
            InitMonster(_data as Monster);
        }

        base.updateInfo();
    }

    public void show(BaseObject data) {
        _data = data;
        _isMove = true;
        _pressState = true;

        // show() must create _toolTipObj before updatePosition and updateInfo use it.
        show();
        _time = _durationTime;

        // The editor reads the mouse; on a device touch 0 is read, so a touch must exist when this
        // is called.
        if(UnityEngine.Application.isEditor) {
            updatePosition(Input.mousePosition);
        } else {
            updatePosition(Input.GetTouch(0).position);
        }

        updateInfo();
    }

    /// <summary>
    /// Each row shows the base value and the bonus as current minus base; for example, HP base 800
    /// and current 950 shows 800 and + 150. The attack row's label is one of two strings, chosen by
    /// whether the design table marks the character as melee.
    /// </summary>
    private void InitCharacter(Character character) {
        DesignCharacter dc = TableManager.Instance.GetDesignCharacter(character._designId);

        decimal baseValue = 0, plusValue = 0;

        // HP
        baseValue = character.getHpBase();
        plusValue = character.getHp() - character.getHpBase();
        SetStat(1, TableManager.String(52782), baseValue, plusValue, 0);

        // AttackStat
        string attackName = string.Empty;
        if(dc._attackType == (int)DefineHelper.eATTACKTYPE.Melee) {
            attackName = TableManager.String(52783);
        } else {
            attackName = TableManager.String(52793);
        }
        baseValue = character.getAttackBase();
        plusValue = character.getAttack() - character.getAttackBase();
        SetStat(2, attackName, baseValue, plusValue, 0);

        // DefenseStat
        baseValue = character.getDefenseBase();
        plusValue = character.getDefense() - character.getDefenseBase();
        SetStat(3, TableManager.String(52784), baseValue, plusValue, 0);

        // MoveSpeed
        baseValue = (decimal)character.getMoveSpeedBase();
        plusValue = (decimal)(character.getMoveSpeed() - character.getMoveSpeedBase());
        SetStat(4, TableManager.String(52785), baseValue, plusValue, 1);

        // AttackSpeed
        baseValue = (decimal)character.getAttackSpeedBase();
        plusValue = (decimal)(character.getAttackSpeed2() - character.getAttackSpeedBase());
        SetStat(5, TableManager.String(52786), baseValue, plusValue, 1);

        // AttackRange
        baseValue = character.getAttackDistanceBase();
        plusValue = character.getAttackDistance() - character.getAttackDistanceBase();
        SetStat(6, TableManager.String(52787), baseValue, plusValue, 0);

        // CriticalChanceRate
        baseValue = character.getCriticalChanceBase() / 100.0m;
        plusValue = (character.getCriticalChance() - character.getCriticalChanceBase()) / 100.0m;
        SetStat(7, TableManager.String(52788), baseValue, plusValue, 2);

        // CriticalDamage
        baseValue = character.getCriticalDamageBase() / 100.0m;
        plusValue = (character.getCriticalDamage() - character.getCriticalDamageBase()) / 100.0m;
        SetStat(8, TableManager.String(52789), baseValue, plusValue, 2);

        // Attributes
        SetAttribute(character);
    }

    /// <summary>
    /// Writes the same eight rows as InitCharacter, with the attack type read from the monster
    /// design table.
    /// </summary>
    private void InitMonster(Monster monster) {
        DesignMonster dm = TableManager.Instance.GetMonster(monster._designId);

        decimal baseValue = 0, plusValue = 0;

        // HP
        baseValue = monster.getHpBase();
        plusValue = monster.getHp() - monster.getHpBase();
        SetStat(1, TableManager.String(52782), baseValue, plusValue, 0);

        // AttackStat
        string attackName = string.Empty;
        if(dm._attackType == (int)DefineHelper.eATTACKTYPE.Melee) {
            attackName = TableManager.String(52783);
        } else {
            attackName = TableManager.String(52793);
        }
        baseValue = monster.getAttackBase();
        plusValue = monster.getAttack() - monster.getAttackBase();
        SetStat(2, attackName, baseValue, plusValue, 0);

        // DefenseStat
        baseValue = monster.getDefenseBase();
        plusValue = monster.getDefense() - monster.getDefenseBase();
        SetStat(3, TableManager.String(52784), baseValue, plusValue, 0);

        // MoveSpeed
        baseValue = (decimal)monster.getMoveSpeedBase();
        plusValue = (decimal)(monster.getMoveSpeed() - monster.getMoveSpeedBase());
        SetStat(4, TableManager.String(52785), baseValue, plusValue, 1);

        // AttackSpeed
        baseValue = (decimal)monster.getAttackSpeedBase();
        plusValue = (decimal)(monster.getAttackSpeed2() - monster.getAttackSpeedBase());
        SetStat(5, TableManager.String(52786), baseValue, plusValue, 1);

        // AttackRange
        baseValue = monster.getAttackDistanceBase();
        plusValue = monster.getAttackDistance() - monster.getAttackDistanceBase();
        SetStat(6, TableManager.String(52787), baseValue, plusValue, 0);

        // CriticalChanceRate
        baseValue = monster.getCriticalChanceBase() / 100.0m;
        plusValue = (monster.getCriticalChance() - monster.getCriticalChanceBase()) / 100.0m;
        SetStat(7, TableManager.String(52788), baseValue, plusValue, 2);

        // CriticalDamage
        baseValue = monster.getCriticalDamageBase() / 100.0m;
        plusValue = (monster.getCriticalDamage() - monster.getCriticalDamageBase()) / 100.0m;
        SetStat(8, TableManager.String(52789), baseValue, plusValue, 2);

        SetAttribute(monster);
    }

    /// <summary>
    /// Writes row statNumber under Info/Stat. The label StatName{n} takes the name, and its
    /// children Stat{n} and PlusStat{n} take the base and the bonus. A missing row is skipped, but
    /// a row needs both children.
    /// </summary>
    private void SetStat(int statNumber, string name, decimal statBase, decimal statPlus, int formatType = 0) {
        Transform dialogTransform = _toolTipObj.transform.Find("Info");
        Transform statTransform = dialogTransform.Find("Stat");
        Transform stat = statTransform.Find("StatName"+statNumber);

        if(null == stat) {
            return;
        }

        UILabel statLabel = stat.GetComponent<UILabel>();

        UILabel numberLabel = stat.Find("Stat" + statNumber).GetComponent<UILabel>();
        UILabel plusLabel = stat.Find("PlusStat" + statNumber).GetComponent<UILabel>();

        string defaultFormatString = string.Empty;
        string plusFormatString = string.Empty;

        // Format 0 gives whole numbers with group separators, 1 gives two decimals, and 2 gives
        // two decimals with a percent sign; for example, statPlus 0.25 with format 1 shows + 0.25.
        // Any other value leaves both formats empty, so the value labels become empty.
        switch(formatType) {
        case 0:
            defaultFormatString = "{0:N0}";
            plusFormatString = "+ {0:N0}";
            break;
        case 1:
            defaultFormatString = "{0:F2}";
            plusFormatString = "+ {0:F2}";
            break;
        case 2:
            defaultFormatString = "{0:F2}%";
            plusFormatString = "+ {0:F2}%";
            break;
        }

        // 이름
        if(null != statLabel) {
            statLabel.text = name;
        }

        // Value
        if(null != numberLabel) {
            numberLabel.text = string.Format(defaultFormatString, statBase);
        }

        // 추가 Value
        if(null != plusLabel) {
            plusLabel.text = string.Format(plusFormatString, statPlus);
        }
    }

    /// <summary>
    /// For every attribute in the design table that has a matching Attribute{_index} row, sets the
    /// icon and writes the attack and defence values. A value of zero shows -, a positive value is
    /// green and a negative one red.
    /// </summary>
    private void SetAttribute(AliveObject obj) {
        if(null == _toolTipObj) {
            return;
        }

        Transform dialogTransform = _toolTipObj.transform.Find("AttributeStat").Find("Attribute").Find("Info");
        System.Collections.Generic.List<DesignAttribute> attributeList = TableManager.Instance.GetAttributeList();

        Transform trans = null;
        UISprite iconSprite = null;
        UILabel attackLabel = null;
        UILabel defLabel = null;
        int index = 0;
        foreach(DesignAttribute attribute in attributeList) {
            trans = dialogTransform.Find("Attribute" + attribute._index);
            if(null == trans) {
                continue;
            }

            iconSprite = trans.Find("Icon").GetComponent<UISprite>();
            iconSprite.atlas = ResManager.GetAtlas(attribute._folder, attribute._atlas);
            iconSprite.spriteName = attribute._image;

            attackLabel = trans.Find("AtkLabel").GetComponent<UILabel>();
            index = obj.getAttributeAttk(attribute._index);
            if(index != 0) {
                attackLabel.text = index.ToString();
                attackLabel.color = index > 0 ? Color.green : Color.red;
            } else {
                attackLabel.text = "-";
            }

            defLabel = trans.Find("DefLabel").GetComponent<UILabel>();
            index = obj.getAttributeDef(attribute._index);
            if(index != 0) {
                // Defence is divided by 100 in integer arithmetic, truncating toward zero: 2550
                // shows 25%, -150 shows -1%, and 50 shows 0% yet stays green.
                defLabel.text = (index/100).ToString() + "%";
                defLabel.color = index > 0 ? Color.green : Color.red;
            } else {
                defLabel.text = "-";
            }
        }
    }
}
