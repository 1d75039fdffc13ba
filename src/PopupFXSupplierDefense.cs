/*
 * Shows the given count in format string 102657 as a quick notice, then closes when the animation
 * ends. No or Close buttons close it sooner.
 */
using UnityEngine;

public class PopupFXSupplierDefense : PopupBase
{
    public PopupFXSupplierDefense()
    {
    }

    public void InitPopup(int count)
    {
        UILabel label = transform.Find("text_line_mid").Find("Label").GetComponent<UILabel>();
        label.text = string.Format(TableManager.String(102657), count);

        AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
        sequence.PlaySequence("Ani_Quick_Notice", AnimationEnd);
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
