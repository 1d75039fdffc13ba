/*
 * Skill tooltip: show fixes the display duration and loads the tooltip prefab on first use, and
 * updateInfo writes the skill's level, name and description before the base update runs.
 */
using System;
using UnityEngine;

public class SkillCardToolTip : BaseCardToolTip
{
    public SkillCardToolTip()
        : base()
    { }

    public override void show()
    {
        _durationTime = 0.1f;
        
        if(_toolTipPrefab == null)
        {
            _toolTipPrefab = ResManager.GetObject("Prefab/", "Prefab_SkillToolTip");
        }

        base.show();
    }

    public override void updateInfo()
    {
        SkillCard card = _cardData as SkillCard;
        // When the card is not a SkillCard or has no skill design, this returns before
        // base.updateInfo runs.
        if (null == card)
            return;

        DesignSkill skill = card._designSkill;
        if (skill == null)
            return;

        UILabel nameLabel = _toolTipObj.transform.Find("Info").Find("Name").GetComponent<UILabel>();
        // A level 2 skill gives "LV.2 " followed by the looked-up name.
        nameLabel.text = string.Format("LV.{0} {1}", skill._level, TableManager.String(skill._name));

        UILabel descLabel = _toolTipObj.transform.Find("Info").Find("DescLabel").GetComponent<UILabel>();
        descLabel.text = skill.FunctionDescription();

        base.updateInfo();
    }
}
