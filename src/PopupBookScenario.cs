/*
 * Shows scenario groups sorted into tabs. InitPopup loads the tab data into _tabList keyed by tab
 * id, builds one tab button per key with the key as its name, and selects the first key it
 * enumerates. ChangeTab switches each tab's On and Off children by comparing its name with _curTab
 * and rebuilds the group grid. SelectTab and SelectGroup are wired as click handlers through
 * SceneDirector.BuildButtonMessage and get their ids by parsing GameObject names. SelectGroup
 * opens the detail popup in tutorial mode when the tab's first entry has _type 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupBookScenario : PopupBase {

	/// <summary>
	/// Maps a tab id to its entries; each list's first element gives the tab's label and, in
	/// SelectGroup, the tab's type.
	/// </summary>
	private Dictionary<int, List<DesignScenarioTap>> _tabList = new Dictionary<int, List<DesignScenarioTap>>();

	/// <summary>
	/// Group card prefab, loaded once in InitPopup and reused by every ChangeTab.
	/// </summary>
	private GameObject _prefabSet = null;

	private int _curTab = 0;
	private UIGrid _filterGrid = null;
	private UIScrollView _scrollView = null;
	private UIGrid _grid = null;

	public PopupBookScenario() {
	}

	public void InitPopup() {

		_prefabSet = ResManager.GetObject( "Prefab/Object/", "Prefab_BookScenarioSet" );

		_tabList.Clear();
		TableManager.Instance.GetScenarioTabList( ref _tabList );

		_filterGrid = transform.Find( "Filter" ).GetComponent<UIGrid>();
		_scrollView = transform.Find( "List" ).Find( "ScrollView" ).GetComponent<UIScrollView>();
		_grid = _scrollView.transform.Find( "Grid" ).GetComponent<UIGrid>();

		GameObject prefab_tab = transform.Find("Prefab_Tab").gameObject;

		// Removes old tab children first, so running InitPopup again does not duplicate tabs.
		Util.RemoveChild( _filterGrid.transform, true );

		UILabel lb = null;

		GameObject tabObj = null;
		int selectTab = 0;
		foreach( KeyValuePair<int, List<DesignScenarioTap>> kv in _tabList ) {
			tabObj = NGUITools.AddChild( _filterGrid.gameObject, prefab_tab );
			tabObj.name = kv.Key.ToString();
			tabObj.SetActive( true );
			
			// 0 means unset, so the first enumerated nonzero key is kept; with keys 0 and 3,
			// selectTab becomes 3.
			if( 0 == selectTab ) {
				selectTab = kv.Key;
			}

			lb = tabObj.transform.Find( "On" ).Find( "Label" ).GetComponent<UILabel>();
			lb.text = TableManager.String( kv.Value[0]._tabName );

			lb = tabObj.transform.Find( "Off" ).Find( "Label" ).GetComponent<UILabel>();
			lb.text = TableManager.String( kv.Value[0]._tabName );
		}

		_filterGrid.Reposition();

		// Sends clicks on the tab buttons to SelectTab, which is named by string, so renaming the
		// method breaks the wiring.
		SceneDirector.BuildButtonMessage( _filterGrid.gameObject, this, "SelectTab" );
		
		ChangeTab( selectTab );
	}

	private void ChangeTab( int tabID ) {
		_curTab = tabID;

		int tabValue = 0;
		Transform tabObj = null;
		int max = _filterGrid.transform.childCount;
		for( int i = 0; i < max; ++i ) {
			tabObj = _filterGrid.transform.GetChild( i );
			// The tab id is parsed back from the name InitPopup gave the object, so tab names must
			// stay numeric.
			tabValue = int.Parse( tabObj.gameObject.name );
			
			tabObj.Find( "On" ).gameObject.SetActive( ( tabValue == _curTab ) );
			tabObj.Find( "Off" ).gameObject.SetActive( !( tabValue == _curTab ) );
		}

		Util.RemoveChild( _grid.transform, true );

		List<DesignScenarioTap> scenarioList = null;
		// If _curTab has no entry, scenarioList stays null for the loop below.
		_tabList.TryGetValue( _curTab, out scenarioList );

		GameObject scenarioObj = null;
		UILabel nameLB = null;
		UISprite bg = null;
		UIButton btnBg = null;
		foreach( DesignScenarioTap d in scenarioList ) {

			scenarioObj = NGUITools.AddChild( _grid.gameObject, _prefabSet );
			// The card is named by group id; SelectGroup reads that name from the clicked button's
			// parent, so the button must be a direct child of the card.
			scenarioObj.name = d._group.ToString();
			
			nameLB = scenarioObj.transform.Find( "Label" ).GetComponent<UILabel>();
			nameLB.text = TableManager.String( d._groupName );

			bg = scenarioObj.transform.Find( "BG" ).GetComponent<UISprite>();
			bg.atlas = ResManager.GetAtlas( d._groupImgFolder, d._groupImgAtlas );
			bg.spriteName = d._groupImgImage;

			btnBg = scenarioObj.transform.Find( "BG" ).GetComponent<UIButton>();
			// normalSprite is set to the same image so the button's normal state shows this
			// group's picture.
			btnBg.normalSprite = d._groupImgImage;
			
		}

		_grid.Reposition();

		_scrollView.ResetPosition();

		// Wiring is redone after each rebuild because the cards are new objects.
		SceneDirector.BuildButtonMessage( _grid.gameObject, this, "SelectGroup" );
	}

	private void SelectTab( UIButton btn ) {
		int tabValue = int.Parse( btn.gameObject.name );
		ChangeTab( tabValue );
		
	}

	private void SelectGroup( UIButton btn ) {

		List<DesignScenarioTap> scenarioList = null;
		_tabList.TryGetValue( _curTab, out scenarioList );

		// A tab with an empty list opens nothing.
		if( 0 == scenarioList.Count ) return;

		int groupValue = int.Parse( btn.transform.parent.name );

		PopupBookScenarioDetail popup = PopupManager.Instance.Show<PopupBookScenarioDetail>( PopupManager.PopupType.BookScenarioDetail , Define.PopupAnimation.Open, true );
		// The type of the first entry decides for the whole tab; 2 sends the group to the tutorial
		// list.
		if( 2 == scenarioList[0]._type ) {
			popup.InitPopupTutorial( groupValue );
			return;
		}
		
		popup.InitPopup( groupValue );
		
	}

	public override void Message( UIButton btn ) {
		if( btn.gameObject.name.Equals( "Close" ) ) {
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}
	}
}
