/*
 * Confirms a recipe change. Check toggles a mark that Yes saves as option 1, or 0 if clear; option
 * 1 makes the recipe popup skip this warning later. Yes then runs that popup's OnSelect and
 * closes.
 */
using UnityEngine;

public class PopupAlchemyWarning : PopupBase
{
    GameObject _check;

    public void InitPopup()
    {
        _check = transform.Find("Check").Find("On").gameObject;
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Check"))
        {
            _check.SetActive(!_check.activeSelf);
        }
        else if(btn.gameObject.name.Equals("Yes"))
        {
            Option.SetOption(Option.OptionType.AlchemyWarning,  _check.activeSelf ? 1 : 0);
            PopupAlchemySelectItem _popupAlchemySelectItem = PopupManager.Instance.GetPopupScript<PopupAlchemySelectItem>(PopupManager.PopupType.AlchemySelectItem);
            _popupAlchemySelectItem.OnSelect(btn);
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
