/*
 * Handles the global menu bar on the fragment map. Clicks are routed by button object name to
 * popups, scene changes or sub-menu toggles. checkNewStorage lights the Mail "New" marker when any
 * of three storages has a higher last index than the value saved per user in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DimensionFragmentGlobalMenu : MonoBehaviour
{
	private Transform _subMenus = null;
	
	void Awake ()
	{
		SceneDirector.BuildButtonMessage(gameObject, this, "Message");

		Transform menu = transform.Find("Background");
		_subMenus = menu.Find("SubMenus");

		// The Friends button is shown only when the game config value is exactly "1".
		bool showFriend = TableManager.Instance.GetGameConfig("BUTTON_FRIEND") == "1" ? true : false;
		menu.Find("Menus").Find("Friends").gameObject.SetActive(showFriend);
	}
	
	private void ToggleMenu(string menu)
	{
		// A sub-menu is looked up by the clicked button's name, and an unknown name is ignored.
		Transform p = _subMenus.Find(menu);
		if (p == null)
			return;

		GlobalSubMenu subMenu = p.GetComponent<GlobalSubMenu>();
		subMenu.ToggleMenu();
	}

	private void HideToggleMenu(string menu)
	{
		Transform p = _subMenus.Find(menu);
		if (p == null)
			return;
		
		GlobalSubMenu subMenu = p.GetComponent<GlobalSubMenu>();
		subMenu.HideMenu();
	}
	
	#region [Delegate]
	/// <summary>
	/// Buttons are matched by GameObject name. Names that match no branch do nothing.
	/// </summary>
	private void Message (UIButton btn)
	{
		if (btn.gameObject.name.Equals ("Shop") == true) {
			ToggleMenu(btn.gameObject.name);
		} else if (btn.gameObject.name.Equals ("Menu") == true) {
			PopupMenu popup = PopupManager.Instance.Show<PopupMenu> (PopupManager.PopupType.Menu, Define.PopupAnimation.Open, false);
			popup.InitPopup ();
		} else if (btn.gameObject.name.Equals ("Friends") == true) {
			PopupFriends popup = PopupManager.Instance.Show<PopupFriends> (PopupManager.PopupType.Friends, Define.PopupAnimation.Open);
			popup.InitPopup(PopupFriends.Tab.TabFriendsList);
		} else if (btn.gameObject.name.Equals ("Mail") == true) {
			PopupMail popup = PopupManager.Instance.Show<PopupMail> (PopupManager.PopupType.Mail, Define.PopupAnimation.Open);
			popup.InitPopup ();
		} else if (btn.gameObject.name.Equals("DevelopTest") == true) {
			PopupDevelopTest popup = PopupManager.Instance.Show<PopupDevelopTest>(PopupManager.PopupType.DevelopTest, Define.PopupAnimation.Open);
			popup.InitPopup();
		} else if (btn.gameObject.name.Equals ("Close") == true) {
			// The event ID is cleared before leaving. The fragment manager and top bar read this
			// ID to choose their event.
			Global.Instance._GameData._dimensionFragmentEventID = 0;
			SceneDirector.ChangeScene ("World", SceneDirector.LoadingType.Fade);
		} else if (btn.gameObject.name.Equals ("Normal") == true) {
			SceneDirector.ChangeScene ("Shop", SceneDirector.LoadingType.FadeEffect);
		} else if (btn.gameObject.name.Equals ("Special") == true) {
			List<DesignShopEventList> designShopEventList = TableManager.Instance.GetShopEventList();
			// With no special shop events, a table message is shown and the scene stays.
			if (designShopEventList.Count <= 0)
			{
				InstanceMsg.Instance.AddMsg(59153, InstanceMsg.Position.Top, 1.0f);
				return;
			}
			
			SceneDirector.ChangeScene ("ShopSpecial", SceneDirector.LoadingType.FadeEffect);
		} else if (btn.gameObject.name.Equals ("Gatcha") == true) {
			Global.Instance._GameData._isGotoGatcha = true;
			Global.Instance._GameData._gachaId = 0;
			SceneDirector.ChangeScene ("Shop", SceneDirector.LoadingType.Fade);
		}
	}

	#endregion
	public void checkNewStorage(){
		long normalStorageLastIdx;
		long auctionStorageLastIdx;
		long masterStorageLastIdx;
		
		// The current last indices arrive through out parameters. None of them is written back to
		// PlayerPrefs here.
		Global.Instance.GetInventory ().getCurrentStorageLastIdx (
			out normalStorageLastIdx, out auctionStorageLastIdx, out masterStorageLastIdx);
		
		// Each saved value sits under a key prefix plus the user ID. A missing or empty entry
		// reads as "0", and Math.Max raises a negative stored value to 0. Example: a saved "120"
		// and a current index of 125 turn the marker on.
		long oldNormalStorageLastIdx = Math.Max (0, Convert.ToInt64 (PlayerPrefs.GetString ("nomralStorageLastIdx" + Global.Instance._GameData._userId.ToString ()).Length > 0 ?
		                                                            PlayerPrefs.GetString ("nomralStorageLastIdx" + Global.Instance._GameData._userId.ToString ()) : "0"));
		long oldAuctionStorageLastIdx = Math.Max (0, Convert.ToInt64 (PlayerPrefs.GetString ("auctionStorageLastIdx" + Global.Instance._GameData._userId.ToString ()).Length > 0 ?
		                                                             PlayerPrefs.GetString ("auctionStorageLastIdx" + Global.Instance._GameData._userId.ToString ()) : "0"));
		long oldMasterStorageLastIdx = Math.Max (0, Convert.ToInt64 (PlayerPrefs.GetString ("masterStorageLastIdx" + Global.Instance._GameData._userId.ToString ()).Length > 0 ?
		                                                            PlayerPrefs.GetString ("masterStorageLastIdx" + Global.Instance._GameData._userId.ToString ()) : "0"));
		
		// Any one storage being newer is enough to show the marker.
		bool bNew = normalStorageLastIdx > oldNormalStorageLastIdx || auctionStorageLastIdx > oldAuctionStorageLastIdx || masterStorageLastIdx > oldMasterStorageLastIdx;

		transform.Find ("Background").Find("Menus").Find("Mail").Find("New").gameObject.SetActive (bNew);

	}
}
