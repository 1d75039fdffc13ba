/*
 * Plays the scroll-crafting animation and closes the popup when it finishes. Buttons do nothing.
 */
using UnityEngine;

public class PopupFXScrollCrafting : PopupBase
{
    public PopupFXScrollCrafting()
    {
    }

    public void InitPopup()
    {
        AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
        sequence.PlaySequence("Ani_Scroll_Crafting", AnimationEnd);
    }

    private void AnimationEnd(GameObject obj)
    {
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
    }

    public override void Message(UIButton btn)
    {
    }
}
