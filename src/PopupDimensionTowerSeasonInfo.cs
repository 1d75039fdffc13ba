/*
 * Lists every dimension season as a card in a scroll view and greys out every card but the one
 * whose key matches the player's last level. After a short delay it scrolls to that card, and both
 * Close and OK simply close the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDimensionTowerSeasonInfo : PopupBase {
	UIScrollView _scrollView;
	UIGrid _grid;
	
	public void InitPopup() {
		Dictionary<int, DesignDimensionSeason> seasonList = TableManager.Instance.GetDimensionSeasonList();
		GameObject dimensionEventCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_DimensionTowerMini");

		_scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
		_grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(_grid.transform, true);

		UISprite img = null;
		UILabel label = null;
		GameObject card = null;

		foreach(KeyValuePair<int, DesignDimensionSeason> kvp in seasonList) {
			card = NGUITools.AddChild(_grid.gameObject, dimensionEventCardPrefab);
			// Each card is named by its season key, so FirstFocus can find the current season's
			// card by name.
			card.name = kvp.Key.ToString();

			label = card.transform.Find("Label").GetComponent<UILabel>();
			label.text = TableManager.String(kvp.Value._name);

			if(kvp.Key != Global.Instance._GameData._dimensionLastLevel) {
				img = card.transform.Find("Img").GetComponent<UISprite>();
				img.color = Util.GetColor(75, 75, 75);
			}
		}

		_grid.Reposition();
		_scrollView.ResetPosition();

		// FirstFocus runs 0.2 seconds later, after the grid has been repositioned and the view
		// reset.
		Invoke("FirstFocus", 0.2f);
	}

	void FirstFocus() {
		Transform tf = _grid.transform.Find(Global.Instance._GameData._dimensionLastLevel.ToString());
		// If no card matches the last level, the view stays where ResetPosition left it.
		if(tf != null) {
			Util.MoveScrollView(_scrollView, tf, false, true);
		}
	}

	public override void Message(UIButton btn) {

		if(btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("OK")) {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}
}
