/*
 * Asks for confirmation before repeating an expedition from the battle result screen, and stores
 * the state of its checkbox as an option.
 */
using UnityEngine;

public class PopupExpeditionAgainWarning : PopupBase
{
    private GameObject _check;

    //---------------------------------------------------------------------------------------------------
    // 초기화
    //---------------------------------------------------------------------------------------------------
    public void InitPopup()
    {
        // The checkbox starts as the prefab sets it, not from the saved option.
        _check = transform.Find("Check").Find("On").gameObject;
    }
    
    //---------------------------------------------------------------------------------------------------
    // 버튼 메시지
    //---------------------------------------------------------------------------------------------------
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Check"))
        {
            _check.SetActive(!_check.activeSelf);
        }
        else if (btn.gameObject.name.Equals("Yes"))
        {
            // Saving 1 makes PopupExpeditionBattleResult show this warning again on the next
            // re-search, while 0 lets it send at once. The repeat is then started on the battle
            // result popup with no button, so that popup must be open.
            Option.SetOption(Option.OptionType.ExpeditionAgainWarning, _check.activeSelf ? 1 : 0);
            PopupExpeditionBattleResult popup = PopupManager.Instance.GetPopupScript<PopupExpeditionBattleResult>(PopupManager.PopupType.ExpeditionBattleResult);
            popup.OnExpeditionAgain(null);
        }
    }
}
