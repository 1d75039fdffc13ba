/*
 * Plays a quick notice animation and closes the popup when it finishes. Buttons do nothing.
 */
using UnityEngine;

public class PopupFXIndustryComplete : PopupBase
{
    public PopupFXIndustryComplete()
    {
    }

    public void InitPopup()
    {
        AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
        sequence.PlaySequence("Ani_Quick_Notice", AnimationEnd);
    }

    private void AnimationEnd(GameObject obj)
    {
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
    }

    public override void Message(UIButton btn)
    {
    }
}
