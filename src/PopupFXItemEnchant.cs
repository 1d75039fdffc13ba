/*
 * Shows an enchant result on an item card, then lets the upgrade popup finish. InitPopup builds a
 * display-only Item from the given values, renders it, and sets the label and sequence by success
 * or failure. When the animation ends, PopupItemUpgrade.EndUpgrade is called if that popup is
 * open, and this popup closes.
 */
using UnityEngine;

public class PopupFXItemEnchant : PopupBase
{
    public PopupFXItemEnchant()
    {
    }

    public void InitPopup(bool isSuccess, int designId, byte enchantLevel, int magicID, int magicClientId, bool isAttribution)
    {
        Transform parent = gameObject.transform.Find("camera").Find("IconPosition");
        // Removes any card already under the icon slot, so repeated calls show a single card.
        Util.RemoveChild(parent, true);

        GameObject item = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        ItemCard _baseCard = NGUITools.AddChild(parent.gameObject, item).GetComponent<ItemCard>();

        // This Item exists only to feed the card. Index 1 and count 1 are fixed, and the other
        // fields come from the caller.
        Item setItem = new Item();
        setItem._idx = 1;
        setItem._designId = designId;
        setItem._count = 1;
        setItem._enchantLevel = enchantLevel;
        setItem._magicId = magicID;
        setItem._magicClientId = magicClientId;
        setItem._isAttribution = isAttribution;
        setItem._isCondition = true;

        _baseCard.setCard(setItem, BaseCard.CardType.Item_Normal, false, null);

        UILabel name = gameObject.transform.Find("camera").Find("text_line_mid").Find("Label").GetComponent<UILabel>();
        if (isSuccess)
        {
            name.text = TableManager.String(56513);
        }
        else
        {
            name.text = TableManager.String(56514);
        }

        AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
        // The sequence name is picked by the same success flag as the label text, so the two
        // always agree.
        sequence.PlaySequence(isSuccess ? "Prefab_Popup_FX_ItemEnchant_Success" : "Prefab_Popup_FX_ItemEnchant_Fail", AnimationEnd);
    }

    private void AnimationEnd(GameObject obj)
    {
        // GetPopupScript may return null here, for example when the upgrade popup is not open; the
        // null check skips EndUpgrade in that case.
        PopupItemUpgrade itemUpgrade = PopupManager.Instance.GetPopupScript<PopupItemUpgrade>(PopupManager.PopupType.ItemUpgrade);
        if (itemUpgrade != null)
        {
            itemUpgrade.EndUpgrade();
        }

        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
    }

    public override void Message(UIButton btn)
    {
    }
}
