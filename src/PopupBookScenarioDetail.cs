/*
 * Lists the entries of one scenario group, either story scenarios through InitPopup or tutorials
 * through InitPopupTutorial, as rows built from the same prefab. Each row is named by an id that
 * the click handler, Select or SelectWebLink, parses back from the ViewBtn's parent. A scenario
 * row hides ViewBtn and shows Off unless replay is allowed or the scenario is complete; tutorial
 * rows are always viewable.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupBookScenarioDetail : PopupBase {

	public PopupBookScenarioDetail() {
	}

	public void InitPopup( int group ) {
		DesignScenarioTap group_data = TableManager.Instance.GetScenarioTab( group );

		UILabel lb = null;
		lb = transform.Find( "Title" ).Find( "Label" ).GetComponent<UILabel>();
		lb.text = TableManager.String( group_data._groupName );

		List<int> scenarioList = TableManager.Instance.GetScenarioTabGroupList( group );
		// Sorts by the _tabGroupOrder of each scenario's last step, through sortScenarioOrder.
		scenarioList.Sort( sortScenarioOrder );

		GameObject prefab_data = ResManager.GetObject( "Prefab/Object/", "Prefab_BookScenarioDetailSet" );
		UIScrollView scrollView = transform.Find( "List" ).Find( "ScrollView" ).GetComponent<UIScrollView>();
		UIGrid grid = scrollView.transform.Find( "Grid" ).GetComponent<UIGrid>();

		// Clears earlier rows so opening the popup again does not stack them.
		Util.RemoveChild( grid.transform, true );

		GameObject dataObj = null;
		DesignScenario scenario = null;

		GameObject viewBtn = null;
		GameObject off = null;
		
		foreach( int s in scenarioList ) {
			// Each row takes its name and replay flag from the scenario's last-step row.
			scenario = TableManager.Instance.getScenarioLastStep( s );

			dataObj = NGUITools.AddChild( grid.gameObject, prefab_data );
			dataObj.name = s.ToString();

			lb = dataObj.transform.Find( "Label" ).GetComponent<UILabel>();
			lb.text = TableManager.String( scenario._tabName );

			viewBtn = dataObj.transform.Find( "ViewBtn" ).gameObject;
			off = dataObj.transform.Find( "Off" ).gameObject;

			// A row is locked only when replay is off and the scenario is not complete; with
			// replay off but the scenario done, ViewBtn is shown.
			if( !scenario._openReplay && !Scenario.IsScenarioComplete( s ) ) {
				viewBtn.SetActive( false );
				off.SetActive( true );
			}
			else {
				viewBtn.SetActive( true );
				off.SetActive( false );
			}
		}

		// Select acts only on ViewBtn, so clicks on other buttons in a row do nothing.
		SceneDirector.BuildButtonMessage( grid.gameObject, this, "Select" );

		grid.Reposition();
		scrollView.ResetPosition();
	}

	public void InitPopupTutorial( int group ) {
		DesignScenarioTap group_data = TableManager.Instance.GetScenarioTab( group );

		UILabel lb = null;
		lb = transform.Find( "Title" ).Find( "Label" ).GetComponent<UILabel>();
		lb.text = TableManager.String( group_data._groupName );

		// Tutorials are shown in the order this lookup returns them.
		List<DesignTutorial> scenarioList = TableManager.Instance.getTutorialGroupList( group );

		GameObject prefab_data = ResManager.GetObject( "Prefab/Object/", "Prefab_BookScenarioDetailSet" );
		UIScrollView scrollView = transform.Find( "List" ).Find( "ScrollView" ).GetComponent<UIScrollView>();
		UIGrid grid = scrollView.transform.Find( "Grid" ).GetComponent<UIGrid>();

		Util.RemoveChild( grid.transform, true );

		GameObject dataObj = null;

		GameObject viewBtn = null;
		GameObject off = null;
		
		foreach( DesignTutorial t in scenarioList ) {
			dataObj = NGUITools.AddChild( grid.gameObject, prefab_data );
			// Rows are named by tutorial _group, which SelectWebLink passes to ShowWebLink.
			dataObj.name = t._group.ToString();

			lb = dataObj.transform.Find( "Label" ).GetComponent<UILabel>();
			lb.text = TableManager.String( t._tabName );

			viewBtn = dataObj.transform.Find( "ViewBtn" ).gameObject;
			off = dataObj.transform.Find( "Off" ).gameObject;

			viewBtn.SetActive( true );
			off.SetActive( false );
		}

		SceneDirector.BuildButtonMessage( grid.gameObject, this, "SelectWebLink" );

		grid.Reposition();
		scrollView.ResetPosition();
	}

	private void Select( UIButton btn ) {
		if( btn.gameObject.name.Equals( "ViewBtn" ) ) {
			int groupValue = int.Parse( btn.transform.parent.name );
			Scenario.CheckScenario( groupValue );
		}
	}

	private void SelectWebLink( UIButton btn ) {
		if( btn.gameObject.name.Equals( "ViewBtn" ) ) {
			int groupValue = int.Parse( btn.transform.parent.name );
			Tutorial.Instance.ShowWebLink( groupValue );
		}
	}

	public override void Message( UIButton btn ) {
		if( btn.gameObject.name.Equals( "Close" ) ) {
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}
	}

	/// <summary>
	/// Comparison for List.Sort, ascending by _tabGroupOrder; List.Sort is unstable, so rows with
	/// equal orders can come out in any order.
	/// </summary>
	private int sortScenarioOrder( int a, int b ) {
		DesignScenario scenarioA = TableManager.Instance.getScenarioLastStep( a );
		DesignScenario scenarioB = TableManager.Instance.getScenarioLastStep( b );

		return scenarioA._tabGroupOrder.CompareTo( scenarioB._tabGroupOrder );
	}

	private int sortTutorialOrder( DesignTutorial a, DesignTutorial b ) {
		return a._tabOrder.CompareTo( b._tabOrder );
	}
}
