/*
 * Shows the agit buff skills active for a given battle type and monster id list as a grid of skill
 * cards, plus a label with the description of the selected card. InitPopup fetches the skill list,
 * clears the grid, adds one card per skill named by its position, and wires each card's button to
 * Select. Select turns that name back into an index for SelectIndex, which highlights the card and
 * fills the label.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildAgitBuffList : PopupBase
{
    List<DesignSkill> _skillList = null;

    List<SkillCard> _skillCardList = new List<SkillCard>();

    UILabel _skillDesc = null;

    public void InitPopup(Battle.BattleType battleType, List<int> monsterIds)
    {
        Transform tr = transform.Find("Info");

        _skillDesc = tr.Find("Skill").Find("SkillDesc").GetComponent<UILabel>();
        _skillDesc.text = string.Empty;

        _skillList = Global.Instance._GameData._agit.GetActiveSkillList(battleType, monsterIds);
        
        UIGrid tGrid = tr.Find("SkillList").Find("Grid").GetComponent<UIGrid>();
        // remove child
        Util.RemoveChild(tGrid.transform, true);

        GameObject tPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");


        int index = 0;
        SkillCard tCard = null;
        foreach (DesignSkill tDesignSkill in _skillList)
        {
            // initialize card
            tCard = NGUITools.AddChild(tGrid.gameObject, tPrefab).GetComponent<SkillCard>();
            tCard.setCard(tDesignSkill, BaseCard.CardType.Skill_Normal, false, null);
            // The card's name is its list index, which Select parses back; a name that is not an
            // integer would make int.Parse throw.
            tCard.name = index.ToString();
            _skillCardList.Add(tCard);

            SceneDirector.BuildButtonMessage(tCard.gameObject, this, "Select");

            index++;
        }

        // With no active skills no card is selected, since indexing an empty _skillList would
        // throw.
        if(index > 0)
        {
            SelectIndex(0);
        }
    }

    void Select(UIButton btn)
    {
        SelectIndex(int.Parse(btn.name));
    }


    void SelectIndex(int index)
    {
        DesignSkill tSkill = _skillList[index];

        foreach (SkillCard tCard in _skillCardList)
        {
            // Cards match by skill _index, so every card sharing that index is highlighted
            // together.
            tCard.Select(tCard._designSkill._index == tSkill._index ? true : false);
        }

        _skillDesc.text = tSkill.FunctionDescription();
    }
    
    public override void Message(UIButton btn)
    {

        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, global::Define.PopupAnimation.Close);
        }

}
}
