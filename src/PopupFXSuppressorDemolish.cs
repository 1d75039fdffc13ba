/*
 * Plays a camp build or camp destroy notice, chosen by whether a world id was given. With a world
 * id other than -1 it shows the build text and animation, then opens PopupSuppressor for that
 * world. With -1 it shows the destroy text and only closes. No or Close close it directly, without
 * opening the follow-up popup.
 */
using UnityEngine;

public class PopupFXSuppressorDemolish : PopupBase
{
    /// <summary>
    /// -1 means "no world". It selects the destroy variant and stops AnimationEnd from opening
    /// PopupSuppressor.
    /// </summary>
    private int _worldID = -1;

    public PopupFXSuppressorDemolish()
    {
    }

    public void InitPopup(int worldID)
    {
        _worldID = worldID;

        UILabel empty1 = transform.Find("text_line_mid").Find("Label1").GetComponent<UILabel>();
        UILabel empty3 = transform.Find("text_line_mid").Find("Label3").GetComponent<UILabel>();
        // Only the middle label is used, and the two outer ones are cleared.
        empty1.text = string.Empty;
        empty3.text = string.Empty;

        UILabel name = transform.Find("text_line_mid").Find("Label2").GetComponent<UILabel>();
        // The same -1 test picks the text here and the sequence below, so the message and the
        // animation always match.
        name.text = (worldID != -1) ? TableManager.String(53717) : TableManager.String(53718);

        AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
        sequence.PlaySequence((_worldID != -1) ? "Ani_CampBuild" : "Ani_CampDestroy", AnimationEnd);
    }

    private void AnimationEnd(GameObject obj)
    {
        // The world id stored in InitPopup decides the follow-up, so PopupSuppressor opens only in
        // the build case.
        if (_worldID != -1)
        {
            PopupSuppressor popupSuppressor = PopupManager.Instance.Show<PopupSuppressor>(PopupManager.PopupType.Suppressor, Define.PopupAnimation.Open, true);
            popupSuppressor.InitPopup(_worldID);
        }
        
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
