/*
 * Runs the popup shown during automatic PvP. InitPopup shows only the child panel named after the
 * chosen Type. GotoSearching opens the searching popup while action points remain, and CallReady
 * starts a battle through the ready popup once five units are selected. CancelAuto is the shared
 * exit: it can report the run's tallies, resets them, clears the auto checkbox on the PvP popup,
 * and closes this popup after dropping its pending Invoke calls.
 */
using UnityEngine;

public class PopupPvpAuto : PopupBase
{
    public enum Type { Normal, Battle }

    public PopupPvpAuto()
    {

    }

    public void InitPopup(Type type)
    {
        // Every child is hidden first so that only one panel stays visible; child names must equal
        // the enum names "Normal" and "Battle", or Find returns null and the next call throws.
        Util.ActiveChild(gameObject, false);
        transform.Find(type.ToString()).gameObject.SetActive(true);
    }

    void GotoSearching()
    {
        // With zero or negative points the run stops, with the tally message, before any search
        // popup opens.
        if (Global.Instance._GameData._pvpActionPoint <= 0)
        {
            CancelAuto();
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 58486);
            return;
        }

        PopupPvpSearching popupSearching = PopupManager.Instance.Show<PopupPvpSearching>(PopupManager.PopupType.PvpSearching, Define.PopupAnimation.Open, true);
        popupSearching.InitPopup(PopupPvpReady.eMatchType.pvp, PvpMatchingInput.eConsumeType.ap);
    }

    void CallReady()
    {
        PopupPvpReady popupReady = PopupManager.Instance.GetPopupScript<PopupPvpReady>(PopupManager.PopupType.PvpReady);

        int monsterCount = popupReady.getSelectList().Count;

        // Below five selected units the run ends, but with showMsg false, so only this error box
        // appears and not the tally message.
        if (monsterCount < 5)
        {
            CancelAuto(false);
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 58487);
            return;
        }

        // onBattle is called by name with zero delay, so renaming that method breaks this call
        // without any compile error.
        popupReady.Invoke("onBattle", 0.0f);
    }

    //ブーストの横の数値変更
    public void ChangeBoostLabel(float boost)
    {
        UILabel count = transform.Find("Battle").Find("Boost").Find("Label").GetComponent<UILabel>();
        // The cast truncates, so a boost of 2.9 shows as "x 2".
        count.text = string.Format("x {0}", (int)boost);
    }

    /// <summary>
    /// Static, so any code can call it; popups are located through PopupManager rather than through
    /// an instance.
    /// </summary>
    public static void CancelAuto(bool showMsg = true)
    {
        if (showMsg)
        {
            string msg = string.Format(TableManager.String(58484),
                Global.Instance._GameData._autoPVPCount,// 対戦数
                Global.Instance._GameData._autoPVPWinCount,// 勝ち数
                Global.Instance._GameData._autoPVPLoseCount,// 負け数
                Global.Instance._GameData._autoPVPDrawCount);//　引き分け数
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, msg);
        }

        // The reset comes after the message string is built, so the message shows the final
        // tallies.
        Global.Instance._GameData.ResetAutoPVP();

        //通常戦のほうのチェックはずす
        PopupPvp popup = PopupManager.Instance.GetPopupScript<PopupPvp>(PopupManager.PopupType.Pvp);
        if (popup != null)
        {
            popup._autoPVPCheck.SetActive(false);
        }

        PopupPvpAuto _this = PopupManager.Instance.GetPopupScript<PopupPvpAuto>(PopupManager.PopupType.PvpAuto);
        // CancelInvoke drops this popup's pending Invoke calls before it closes, so no scheduled
        // step runs after the cancel.
        if (_this != null)
        {
            //自身の処理を止める
            _this.CancelInvoke();
            PopupManager.Instance.Close(_this.gameObject, Define.PopupAnimation.None);
        }
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            CancelAuto();
        }
        else if (btn.gameObject.name.Equals("Boost"))
        {
            BattleScene battleScene = SceneDirector.GetCurScene() as BattleScene;

            if (battleScene != null)
            {
                // When the current scene is not a BattleScene, pressing Boost does nothing.
                battleScene.Invoke("Boost", 0.0f);
            }
        }
    }
}
