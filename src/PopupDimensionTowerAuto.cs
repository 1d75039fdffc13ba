/*
 * Runs the overlay shown during automatic dimension tower play. GotoBattle and CallReady are
 * reached only by name through Unity's Invoke; the count popup schedules CallReady two seconds
 * after auto play starts. The static CancelAuto is the shared shutdown path: it can show the end
 * popup, resets the auto state in the game data, clears the battle popup's auto check and closes
 * this overlay.
 */
using UnityEngine;

public class PopupDimensionTowerAuto : PopupBase
{
	public enum Type
	{
		Normal = 0,
		Battle,
	}

	public void InitPopup(Type type)
	{
		// Hides every child and then shows the one named after the enum value, so the children
		// must be named "Normal" and "Battle".
		Util.ActiveChild(gameObject , false);
		transform.Find(type.ToString()).gameObject.SetActive(true);
	}

	void GotoBattle()
	{
		// Auto play stops once the dimension AP reaches zero or below, or once the runs played
		// reach the chosen count.
		if (Global.Instance._GameData._dimensionAP <= 0) {
			CancelAuto ();
			return;
		}

		if(Global.Instance._GameData._autoCurDimensionPlayCount >= Global.Instance._GameData._autoDimensionPlayCount)
		{
			CancelAuto();
			return;
		}

		DimensionTowerScene curScene = (SceneDirector.GetCurScene () as DimensionTowerScene);

		if (curScene != null) {
			curScene.Invoke ("BattleStart", 0.0f);
		}
	}

	void CallReady()
	{
		PopupBattle battle = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);

		int count = battle.getSelectList().Count;
		// Five selected entries are needed; with fewer, auto play is cancelled without the end
		// popup, since a message box is shown instead.
		if (count < 5) {
			CancelAuto (false);
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53609);
			return;
		}
		battle.Invoke ("OnAutoPlayDimension", 0.0f);
	}

	public void ChangeBoostLabel(float boost)
	{
		UILabel boostLabel = transform.Find("Battle").Find("Boost").Find("Label").GetComponent<UILabel> ();;
		// The boost is truncated for display, so 1.5 shows as "x 1".
		boostLabel.text = string.Format ("x {0}" , (int)boost);
	}

	public static void CancelAuto(bool showMsg = true)
	{
		if (showMsg) {
			// The end popup is built before ResetAutoDimensionPlay, so it reads the play count and
			// reward totals as they stand.
			PopupDimensionTowerAutoEnd popup = PopupManager.Instance.Show<PopupDimensionTowerAutoEnd>( PopupManager.PopupType.DimensionTower_AutoEnd ,Define.PopupAnimation.Open, true );
			popup.InitPopup (false);
		}

		Global.Instance._GameData.ResetAutoDimensionPlay ();

		PopupBattle battle = PopupManager.Instance.GetPopupScript<PopupBattle> (PopupManager.PopupType.Battle);
		if (battle != null) {
			battle._autoPlayCheck.SetActive(false);
		}

		PopupDimensionTowerAuto autoPopup = PopupManager.Instance.GetPopupScript<PopupDimensionTowerAuto>( PopupManager.PopupType.DimensionTowerAuto );
		
		if (autoPopup != null) {
			// CancelInvoke drops any pending CallReady or GotoBattle call on the overlay before it
			// is closed.
			autoPopup.CancelInvoke ();
			PopupManager.Instance.Close (autoPopup.gameObject, Define.PopupAnimation.None);
		}
	}

	void PauseAuto()
	{
		PopupDimensionTowerAutoEnd popup = PopupManager.Instance.Show<PopupDimensionTowerAutoEnd>( PopupManager.PopupType.DimensionTower_AutoEnd ,Define.PopupAnimation.Open, true );
		// Pausing only shows the end popup in pause mode; the auto state stays until that popup's
		// Yes button resets it.
		popup.InitPopup (true);
	}

	public override void Message(UIButton btn)
	{
		if( btn.gameObject.name.Equals("Close") )
		{
			PauseAuto();
		}
		else if(btn.gameObject.name.Equals("Boost"))
		{
			BattleScene curScene = SceneDirector.GetCurScene() as BattleScene;

			if(curScene != null)
			{
				curScene.Invoke("Boost" , 0.0f);
			}
		}
	}
}
