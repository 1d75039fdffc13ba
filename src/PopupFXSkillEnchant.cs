/*
 * Shows a skill card for an enchanted skill. The popup has no animation, so it stays open until a
 * button named Close is pressed.
 */
using UnityEngine;

public class PopupFXSkillEnchant : PopupBase
{
    private SkillCard _baseCard;

    public PopupFXSkillEnchant()
    {
    }

    public void InitPopup(DesignSkill enchantSkill)
    {
        GameObject objSkill = null;

        Transform itemPostion = transform.Find("ItemPosition");

        objSkill = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
        // A new card is added under ItemPosition on each InitPopup without clearing earlier
        // children, and _baseCard holds the latest one.
        _baseCard = NGUITools.AddChild(itemPostion.gameObject, objSkill).GetComponent<SkillCard>();

        _baseCard.setCard(enchantSkill, BaseCard.CardType.Skill_Normal, false, null);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
