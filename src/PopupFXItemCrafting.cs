/*
 * Plays the item-crafting animation and closes the popup when it finishes. Buttons do nothing.
 */
using UnityEngine;

public class PopupFXItemCrafting : PopupBase
{
    public PopupFXItemCrafting()
    {
    }

    public void InitPopup()
    {
        AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
        sequence.PlaySequence("Ani_Item_Crafting", AnimationEnd);
    }

    private void AnimationEnd(GameObject obj)
    {
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
    }

    public override void Message(UIButton btn)
    {
    }
}
