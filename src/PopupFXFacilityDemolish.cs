/*
 * Shows a short notice that a facility was demolished and closes itself when the animation ends.
 * The label is built from the facility's level and name, and No or Close buttons also close it.
 */
using UnityEngine;

public class PopupFXFacilityDemolish : PopupBase
{
    public PopupFXFacilityDemolish()
    {
    }

    public void InitPopup(GetTownPramOutPutData data)
    {
        DesignFacility facility = TableManager.Instance.GetFacility(data._facilityId);

        // The level is formatted with string 66301 and joined by a space to the localized facility
        // name. The result then fills format string 66003.
        string facilityName = string.Format("{0} {1}", string.Format(TableManager.String(66301), data._level), TableManager.String(facility._name));
        UILabel name = transform.Find("text_line_mid").Find("Label").GetComponent<UILabel>();
        name.text = string.Format(TableManager.String(66003), facilityName);

        AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
        // AnimationEnd only closes the popup, so nothing opens after this notice.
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
