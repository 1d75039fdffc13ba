/*
 * Lists where a monster can be found and shows the result in one scrollable label whose url markup
 * works as tappable links. InitPopup sorts world entries and fort entries into three lists, joins
 * them in a fixed order into the label, and locks scrolling when there are fewer than 11 entries.
 * The label's TextLink sends taps to moveUrl, which parses a "type,index" link and opens the
 * search popup only for type 1, a world.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupBookMonsterDrop : PopupBase {

	public PopupBookMonsterDrop() {
	}

	// 드롭 정보.
	public void InitPopup( int id ) {

		UIPanel panel = gameObject.GetComponent<UIPanel>();
		UIScrollView scrollView = transform.Find( "ScrollView" ).GetComponent<UIScrollView>();
		// The scroll view's panel is set 10 above this popup's panel so the list draws over the
		// popup.
		scrollView.panel.depth = panel.depth + 10;

		UILabel dropLabel = scrollView.transform.Find( "Label" ).GetComponent<UILabel>();
		// The box collider follows the label's size, so taps anywhere on the link text are caught.
		dropLabel.autoResizeBoxCollider = true;

		TextLink textLink = dropLabel.gameObject.GetComponent<TextLink>();
		// Uses the TextLink already on the label if there is one, otherwise adds one; in both
		// cases the callback is replaced with moveUrl.
		if( null == textLink ) {
			textLink = dropLabel.gameObject.AddComponent<TextLink>();
		}
		
		textLink._callback = moveUrl;

		int worldCnt = TableManager.Instance.GetWorldCount();
		List<string> strFindMonsterWorldList = new List<string>();
		List<string> strExploreMonsterWorld = new List<string>();
		List<string> strFindMonsterMine = new List<string>();

		bool bivited = false;
		bool isConquered = false;
		int key = 0;
		string strBookWorld = string.Empty;

		// 월드 드롭 정보.
		Dictionary<int, DesignWorld> monsterList = TableManager.Instance.GetExploreMonsterFromMonsterIdToWorldList( id );

        foreach ( KeyValuePair<int, DesignWorld> kv in monsterList )
		{
			int type = 1;
			int index = kv.Key;
			key = 62501;
			DesignWorld designData = TableManager.Instance.GetWorld(index);
			if(designData == null && index != 0)
				continue;

			// If the monster appears in every world (list size equals world count), one
			// string-62598 entry is added and the loop stops after its first pass.
			if( monsterList.Count == worldCnt ) {
				strBookWorld = TableManager.String(62598);
			}
			else {
				bool isWorldVisit = false;
				// A world counts as visited only if the inventory has it and its _charIdx is above
				// 0; that adds string 62600 after the link.
				World world = Global.Instance._GameData._inventory.GetWorld( kv.Key );
				if (world != null)
				{
					if (0 < world._charIdx)
						isWorldVisit = true;
				}

				// bivited, and isConquered below, are declared outside this loop and not reset
				// inside it, so once set they stay true for the worlds after it.
				bivited = true;

				// For world index 12 this gives "[u][url=1,12]Name[/url][/u] " plus any visit
				// suffix, and a tap sends "1,12" to moveUrl.
				strBookWorld = string.Format("[u][url={0},{1}]{2}[/url][/u] {3}",
					type, index, TableManager.String(designData._name), isWorldVisit ? TableManager.String(62600) : string.Empty);

				if(Global.Instance._GameData._inventory.GetWorld(index) != null)
				{
					// Owning the world switches the template to string 62521 and files the entry
					// in the first list.
					key = 62521;
					isConquered = true;
				}
			}

			if(isConquered == true)
			{
				// The key string is used as a format template, with the world text as {0}.
				strFindMonsterWorldList.Add(string.Format(TableManager.String(key), strBookWorld));
			}
			else if(bivited == true)
			{
				strExploreMonsterWorld.Add(string.Format(TableManager.String(key), strBookWorld));
			}
			else
			{
				strFindMonsterMine.Add(string.Format(TableManager.String(key), strBookWorld));
			}

			if( monsterList.Count == worldCnt ) break;
		}

		// 탑 드롭 정보.
		Dictionary<int, DesignFort> fortList = TableManager.Instance.getFortFromMonsterIdToFortList( id );

        // Each fort entry uses template 62535 and clears both flags, so it always goes to the
        // third list.
        foreach ( KeyValuePair<int, DesignFort> kv in fortList ) {

        	key = 62535;
			isConquered = false;
			bivited = false;

			strBookWorld = TableManager.String(kv.Value._name);
			
			if(isConquered == true)
			{
				strFindMonsterWorldList.Add(string.Format(TableManager.String(key), strBookWorld));
			}
			else if(bivited == true)
			{
				strExploreMonsterWorld.Add(string.Format(TableManager.String(key), strBookWorld));
			}
			else
			{
				strFindMonsterMine.Add(string.Format(TableManager.String(key), strBookWorld));
			}
        }

		// Output order is first-list entries, then visited-world entries, then the rest including
		// forts; each line ends with a newline.
		string body = string.Empty;

		foreach(string value in strFindMonsterWorldList) {
			body += value + "\n";
		}

		foreach(string value in strExploreMonsterWorld) {
			body += value + "\n";
		}

		foreach(string value in strFindMonsterMine) {
			body += value + "\n";
		}

		dropLabel.text = body;
		scrollView.ResetPosition();

		// 텍스트 갯수가 11개 미만인경우는 스크롤을 잠근다.
		if( 11 > strFindMonsterWorldList.Count + strExploreMonsterWorld.Count + strFindMonsterMine.Count ) {
			scrollView.enabled = false;
		}
		else {
			scrollView.enabled = true;
		}
		
	}

	public override void Message( UIButton btn ) {
		if( btn.gameObject.name.Equals( "No" ) || btn.gameObject.name.Equals( "Close" ) ) {
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}
	}

	private void moveUrl( string url ) {

		if( null == url ) return;
		if( url.Length < 1 ) return;

		// Empty parts are dropped, so "1,,12" gives "1" and "12"; a non-numeric part makes the
		// parse throw.
		string[] values = url.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );

		byte type = 0;
		long idx = 0;

		for( int i = 0; i < values.Length; ++i ) {
        	if( 0 == i ) {
				type = byte.Parse( values[0] );
        	}
        	else if( 1 == i ) {
				idx = long.Parse( values[1] );
        	}
        }
		
		// 월드인 경우.
		if( 1 == type ) {
			DesignWorld worldDesignData = TableManager.Instance.GetWorld( (int)idx );
			if( null != worldDesignData ) {
				PopupSearch popup = PopupManager.Instance.Show<PopupSearch>( PopupManager.PopupType.Search , Define.PopupAnimation.Open, true );
				popup.InitPopup( worldDesignData._index );
			}
		}
	}
}
