/*
 * Shows a skill-book result: setType adds a result prefab under this object, writes a string-table
 * text into its label, and places an item card for the received item in its ItemPosition slot.
 */
using System;
using UnityEngine;

public class GetSkillBook : MonoBehaviour
{
    /// <summary>
    /// Each value is cast to int and used as a string-table id; unassigned members count up by one
    /// from the previous value.
    /// </summary>
    public enum eType
    {
        greet = 53572,
        missCatch,

        // failed
        greet_failed,
        missCatch_failed,
    }

    public GetSkillBook()
    {
    }

    public void setType(eType type, Item getItem)
    {
        GameObject cardObj = NGUITools.AddChild(this.gameObject, ResManager.GetObject("Prefab/", "Prefab_SkillBookGet"));

        UILabel _label = cardObj.transform.Find("Info").Find("Position").Find("Label").GetComponent<UILabel>();
        ItemCard _card = NGUITools.AddChild(cardObj.transform.Find("Info").Find("Position").Find("ItemPosition").gameObject , ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard")).GetComponent<ItemCard>();

        _label.text = TableManager.String((int)type);
        _card.setCard(getItem, BaseCard.CardType.Item_Normal, false, null);
    }

}
