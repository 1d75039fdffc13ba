/*
 * Shows a short upgrade notice and closes itself when the animation ends. Each of the four Init
 * methods fills the same label from a different format string and plays the same sequence. The
 * first builds its text from facility build data, and the other three take only a level number. No
 * or Close buttons close it early.
 */
using UnityEngine;

public class PopupFXFacilityUpgrade : PopupBase
{
    public PopupFXFacilityUpgrade()
    {
    }

    public void InitPopup(GetTownPramOutPutData data)
    {
        DesignFacility facility = TableManager.Instance.GetFacility(data._facilityId);

        // For example, level 3 passes through format 66301, and the result is followed by a space
        // and the facility's localized name. That text then fills format 66002.
        string facilityName = string.Format("{0} {1}", string.Format(TableManager.String(66301), data._level), TableManager.String(facility._name));
        UILabel name = transform.Find("text_line_mid").Find("Label").GetComponent<UILabel>();
        name.text = string.Format(TableManager.String(66002), facilityName);

        AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
        sequence.PlaySequence("Ani_Quick_Notice", AnimationEnd);
    }

    /// <summary>
    /// This variant formats the level straight into string 105204, with no facility lookup.
    /// </summary>
    public void InitPopupTradeCenter(int level)
    {
        UILabel name = transform.Find("text_line_mid").Find("Label").GetComponent<UILabel>();
        name.text = string.Format(TableManager.String(105204), level);

        AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
        sequence.PlaySequence("Ani_Quick_Notice", AnimationEnd);
    }

    /// <summary>
    /// Like the trade-center variant, but it uses format string 105802.
    /// </summary>
    public void InitPopupWatchHouse(int level)
    {
        UILabel name = transform.Find("text_line_mid").Find("Label").GetComponent<UILabel>();
        name.text = string.Format(TableManager.String(105802), level);

        AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
        sequence.PlaySequence("Ani_Quick_Notice", AnimationEnd);
    }

    /// <summary>
    /// Like the trade-center variant, but it uses format string 104804.
    /// </summary>
    public void InitPopupRegistration(int level)
    {
        UILabel name = transform.Find("text_line_mid").Find("Label").GetComponent<UILabel>();
        name.text = string.Format(TableManager.String(104804), level);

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
