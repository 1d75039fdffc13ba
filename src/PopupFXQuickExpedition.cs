/*
 * Plays the quick-expedition animation and closes when it ends. No or Close buttons close it
 * sooner.
 */
using UnityEngine;

public class PopupFXQuickExpedition : PopupBase
{
    public PopupFXQuickExpedition()
    {
    }

    public void InitPopup()
    {
        AnimationSequence sequence = transform.gameObject.AddComponent<AnimationSequence>();
        sequence.PlaySequence("Ani_QuickExpedition", AnimationEnd);
    }

    private void AnimationEnd(GameObject obj)
    {
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
