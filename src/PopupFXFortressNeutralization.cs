/*
 * Shows the fortress named by the game data's pending neutralization id, plays an animation and
 * then clears that id. The animation end and the No or Close buttons both go through ClosePopup,
 * so the reset and OtherWorldScene.NextShowEffect happen however the popup ends.
 */
using UnityEngine;

public class PopupFXFortressNeutralization : PopupBase
{
    public PopupFXFortressNeutralization()
    {
    }

    public void InitPopup()
    {
        // The fortress comes from shared game data rather than a parameter, so the id must be set
        // before InitPopup.
        DesignFort fort = TableManager.Instance.getFort(Global.Instance._GameData._fortressNeutralizationID);

        UISprite icon = transform.Find("back").Find("IconPosition").GetComponent<UISprite>();

        icon.atlas = ResManager.GetAtlas(fort._folder, fort._atlas);
        icon.spriteName = fort._image;

        UILabel name = transform.Find("text_line_mid").Find("Label").GetComponent<UILabel>();
        name.text = string.Format(TableManager.String(106209), TableManager.String(fort._name));

        AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
        sequence.PlaySequence("Ani_Fortress_Neutralization", AnimationEnd);
    }

    private void AnimationEnd(GameObject obj)
    {
        ClosePopup();
    }

    /// <summary>
    /// This is the one shared exit path. It resets the id, advances the other-world scene effect
    /// and closes the popup.
    /// </summary>
    private void ClosePopup()
    {
        // Setting the id to 0 clears the pending neutralization, so this fortress is not shown
        // again.
        Global.Instance._GameData._fortressNeutralizationID = 0;

        OtherWorldScene.NextShowEffect();

        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            ClosePopup();
        }
    }
}
