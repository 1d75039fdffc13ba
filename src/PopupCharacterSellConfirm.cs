/*
 * Shows the sell count and the three gem totals passed from the sell popup, and on Ok calls that
 * popup's OnSell before closing itself.
 */
using UnityEngine;

public class PopupCharacterSellConfirm : PopupBase  
{
    public PopupCharacterSellConfirm()
    {

    }

    /// <summary>
    /// Each price label's current text serves as the format string and is then overwritten, so the
    /// labels must still hold their prefab format when this runs.
    /// </summary>
    public void InitPopup(int sellCount, int getRed, int getGreen, int getWhite)
    {
        UILabel label       = transform.Find("Label").GetComponent<UILabel>();

        label.text          = string.Format(TableManager.String(103055), sellCount);

        Transform price     = transform.Find("Price");
        UILabel getRedLabel = price.Find("Red/Count").GetComponent<UILabel>();

        getRedLabel.text    = string.Format(getRedLabel.text, getRed);

        UILabel getGreenLabel = price.Find("Green/Count").GetComponent<UILabel>();

        getGreenLabel.text      = string.Format(getGreenLabel.text, getGreen);

        UILabel getWhiteLabel   = price.Find("White/Count").GetComponent<UILabel>();

        getWhiteLabel.text      = string.Format(getWhiteLabel.text, getWhite);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject);
        }
        else if (btn.gameObject.name.Equals("Ok"))
        {
            // The sell popup must be open here, because its script is used without a null test.
            PopupCharacterSell instance = PopupManager.Instance.GetPopupScript<PopupCharacterSell>(PopupManager.PopupType.CharacterSell);

            instance.OnSell();

            PopupManager.Instance.Close(gameObject);
        }
    }
}
