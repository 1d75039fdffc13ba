/*
 * Builds a menu popup and routes its button presses. InitPopup shows or hides entries using game
 * config values, the player's honor rank and collection state. Message dispatches on the pressed
 * object's name. Most entries open another popup through PopupManager, initialise it and then
 * close this menu. Help and Scenario open theirs on top and leave the menu open, while Notice and
 * Event only call out to GLink. The collection New and Event markers are only ever switched on in
 * InitPopup, never off.
 */
using UnityEngine;

public class PopupMenu : PopupBase {

	public void InitPopup() {

        // Both grids are looked up by child name, so a renamed child makes Find return null and
        // the following GetComponent call throw.
        UIGrid grid_top = transform.Find("Grid_Top").GetComponent<UIGrid>();
        UIGrid grid_bottom = transform.Find("Grid_Bottom").GetComponent<UIGrid>();

        // Help
        bool isHelp = (TableManager.Instance.GetGameConfig("BUTTON_HELP") == "1") ? true : false;
		// Help is shown only when BUTTON_HELP equals the string "1"; any other value, including
		// null, hides it.
		grid_top.transform.Find("Help").gameObject.SetActive(isHelp);
		// Notice
		grid_top.transform.Find("Notice").Find("StaticLabel").GetComponent<UILabel>().text = TableManager.String(50055);

		// Event
		grid_top.transform.Find("Event").gameObject.SetActive(false);
		// Reposition runs after the Event entry is hidden so the top grid lays out its children
		// again.
		grid_top.Reposition();

		// 요새 버튼.
        int lockHonor = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_SUPPRESSOR"));
        // FortressBook appears once the honor row matching the player's points has an index at
        // least MENUOPEN_SUPPRESSOR. For example, a threshold of 3 with row index 2 hides it, and
        // index 3 shows it. int.Parse throws if that config value is not an integer.
        DesignHonor design = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        grid_bottom.transform.Find("FortressBook").gameObject.SetActive(lockHonor <= design._index);
        grid_bottom.Reposition();

		// 콜렉션 New 처리.
		if( CollectionFunc.isRewardExists() )
			transform.Find("Grid_Bottom2").Find("Collection").Find("New").gameObject.SetActive(true);

		// 콜렉션 이벤트 처리
		if( CollectionFunc.isEventExists() )
			transform.Find("Grid_Bottom2").Find("Collection").Find("Event").gameObject.SetActive(true);        
    }

	/// <summary>
	/// Matching is exact and case-sensitive on the button GameObject name; a name that matches no
	/// branch does nothing.
	/// </summary>
	public override void Message(UIButton btn) {
        if( btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close") ) {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if( btn.gameObject.name.Equals("Notice") ) {
			// GLink is called only on mobile platforms, but the Open_Notice union progress is sent
			// on every platform.
			if( Application.isMobilePlatform ) GLink.sharedInstance().executeHome();

			UnionManager.Instance.SendProgress( DesignUnion.Condition.Open_Notice, 0, 1 );
		}
		else if( btn.gameObject.name.Equals("Event") ) {
			// Event performs the same mobile-only GLink call but reports no progress.
			if( Application.isMobilePlatform ) GLink.sharedInstance().executeHome();   
			
        } else if( btn.gameObject.name.Equals("Option") ) {
			// Each branch that closes the menu shows and initialises the next popup first, then
			// closes this one.
			PopupOption popup = PopupManager.Instance.Show<PopupOption>(PopupManager.PopupType.Option, Define.PopupAnimation.Open);
			popup.InitPopup();
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		} else if( btn.gameObject.name.Equals("DungeonBook") ) {
			PopupBookDungeon popup = PopupManager.Instance.Show<PopupBookDungeon>(PopupManager.PopupType.BookDungeon, Define.PopupAnimation.Open);
			popup.InitPopup(0, false);
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		} else if( btn.gameObject.name.Equals("ItemBook") ) {
			PopupBookItem popup = PopupManager.Instance.Show<PopupBookItem>(PopupManager.PopupType.BookItem, Define.PopupAnimation.Open);
			popup.InitPopup(0);
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		} else if( btn.gameObject.name.Equals("MonsterBook") ) {
			PopupBookMonster popup = PopupManager.Instance.Show<PopupBookMonster>(PopupManager.PopupType.BookMonster, Define.PopupAnimation.Open);
			popup.InitPopup();
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		} else if( btn.gameObject.name.Equals("CharacterBook") ) {
			PopupBookCharacter popup = PopupManager.Instance.Show<PopupBookCharacter>(PopupManager.PopupType.BookCharacter, Define.PopupAnimation.Open);
			popup.InitPopup();
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		} else if( btn.gameObject.name.Equals("Help") ) {
			string HELP_LINK = TableManager.Instance.GetGameConfig("LINK_HELP");
			// Help opens a web view of the LINK_HELP config URL with no animation and keeps the
			// menu open beneath it.
			PopupUniWebView popup = PopupManager.Instance.Show<PopupUniWebView>(PopupManager.PopupType.WebView, Define.PopupAnimation.None);
			popup.InitPopup(HELP_LINK);
		} else if( btn.gameObject.name.Equals("FortressBook") ) {
            PopupBookFortress popup = PopupManager.Instance.Show<PopupBookFortress>(PopupManager.PopupType.BookFortress, Define.PopupAnimation.Open);
            popup.InitPopup(0, false);
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		} else if( btn.gameObject.name.Equals("Scenario") ) {
			// 시나리오.
			PopupBookScenario popup = PopupManager.Instance.Show<PopupBookScenario>(PopupManager.PopupType.BookScenario, Define.PopupAnimation.Open);
			// Scenario does not close the menu, unlike the other book entries.
			popup.InitPopup();
		} else if( btn.gameObject.name.Equals("Collection") ) {
			// 컬랙션
			PopupCollection popup = PopupManager.Instance.Show<PopupCollection>(PopupManager.PopupType.Collection, Define.PopupAnimation.Open);
			// The collection popup opens on its character category.
			popup.InitPopup(DesignCollection.eType.eCharacter);
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}
	}
}
