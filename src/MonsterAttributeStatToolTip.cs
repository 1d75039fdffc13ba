/*
 * Shows a monster's elemental attack and defence values in a tooltip built from
 * Prefab_MonsterAttributeStatToolTip. It follows the same show(BaseObject) sequence as
 * BattleStatToolTip: store the object, create or reuse the panel, start press tracking, then fill
 * the panel and let the base class make it visible.
 */
using UnityEngine;

public class MonsterAttributeStatToolTip : BaseCardToolTip {
    BaseObject _data;

    public override void show() {
        _durationTime = 0.1f;

        if(null == _toolTipPrefab)
            _toolTipPrefab = ResManager.GetObject( "Prefab/", "Prefab_MonsterAttributeStatToolTip" );

        base.show();
    }

    public override void updateInfo() {
        DesignMonster dm = TableManager.Instance.GetMonster(_data._designId);

        // _data must be a Monster; otherwise the as cast gives null and SetAttribute fails at the
        // first matching row.
        SetAttribute(_data as Monster);
        base.updateInfo();
    }

    public void show(BaseObject data) {
        _data = data;
        _isMove = true;
        _pressState = true;

        // show() must run first so that _toolTipObj exists for updatePosition and updateInfo.
        // _time is set after it because show() sets the 0.1 second lifetime.
        show();
        _time = _durationTime;

        if(UnityEngine.Application.isEditor) {
            updatePosition(Input.mousePosition);
        } else {
            updatePosition(Input.GetTouch(0).position);
        }

        updateInfo();
    }

    /// <summary>
    /// Fills rows the same way as BattleStatToolTip.SetAttribute: zero shows -, the sign picks
    /// green or red, and defence is integer-divided by 100, so 2550 shows 25%.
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
                defLabel.text = (index / 100).ToString() + "%";
                defLabel.color = index > 0 ? Color.green : Color.red;
            } else {
                defLabel.text = "-";
            }
        }
    }
}
