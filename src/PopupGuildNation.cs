/*
 * Shows a selectable list of nations built from the nation table, and passes the chosen nation to
 * other open guild popups. InitPopup caches the scroll view, grid and row prefab, then UpdateList
 * builds one row per table entry, keyed and named by the nation index. Message handles every
 * button. A row click moves the highlight by switching the "On" child of the old and new rows. OK
 * pushes _nationId to the create and detail popups, if they exist, before closing.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildNation : PopupBase {
	GameObject _list = null;
	UIScrollView _listScrollView = null;
	UIGrid _listGrid = null;
	GameObject _listItem = null;

	/// <summary>
	/// Rows are keyed by nation index, so the highlighted row can be found again from _nationId
	/// without searching.
	/// </summary>
	Dictionary<int, GameObject> _itemList = new Dictionary<int, GameObject>();
	/// <summary>
	/// Index of the selected nation. InitPopup overwrites it, and UpdateList uses it to decide
	/// which row starts highlighted.
	/// </summary>
	int _nationId = 1;

	public void InitPopup(int nationId) {
		_nationId = nationId;
		_listScrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
		_list = _listScrollView.transform.Find("Grid").gameObject;
		_listGrid = _list.GetComponent<UIGrid>();
		_listItem = ResManager.GetObject("Prefab/Object/", "Prefab_GuildNationItem");

		UpdateList();
	}

	public override void Message(UIButton btn) {
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		} else if(btn.gameObject.name.Equals("OK")) {

			GameObject _g = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildCreate);
			if(null != _g) {
				PopupGuildCreate _c = _g.GetComponent<PopupGuildCreate>();
				_c.SetNationId(_nationId);
			} 

			_g = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildDetail);
			if(null != _g) {
				PopupGuildDetail _c = _g.GetComponent<PopupGuildDetail>();
				_c.SetNationId(_nationId);
			} 

			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
			
		} else if(btn.transform.parent.name.Equals("Grid")) {

			// UpdateList names each row with its nation index, so the button name parses back to
			// it; for example, a row named "3" selects nation 3.
			int _setNationId = int.Parse(btn.name);
			GameObject _gObj = null;
			// Turns off the old row's highlight before _nationId changes; if no row has the old
			// index, nothing is cleared.
			if(true == _itemList.TryGetValue(_nationId, out _gObj)){
				_gObj = _gObj.transform.Find("On").gameObject;
				_gObj.SetActive(false);
			}

			_nationId = _setNationId;

			if(true == _itemList.TryGetValue(_nationId, out _gObj)){
				_gObj = _gObj.transform.Find("On").gameObject;
				_gObj.SetActive(true);
			}
		}
	}

	public void UpdateList() {
		foreach(KeyValuePair<int, GameObject> _item in _itemList) {
			Destroy(_item.Value);
		}
		_itemList.Clear();

		GameObject _setItem = _listItem;
		Dictionary<int, DesignNation> _designList = TableManager.Instance.getNationList();
		foreach(KeyValuePair<int, DesignNation> _item in _designList) {
			DesignNation _designNation = _item.Value;
			GameObject _nation = NGUITools.AddChild(_list, _setItem);
			_itemList.Add(_designNation._index, _nation);

			_nation.name = string.Format("{0}", _designNation._index);
			// Name
			UILabel _nationName = _nation.transform.Find("Label").GetComponent<UILabel>();
			_nationName.text = TableManager.String(_designNation._name);

			// Nation
			UISprite _nationSprite = _nation.transform.Find("NationFlag").GetComponent<UISprite>();
			_nationSprite.atlas = ResManager.GetAtlas(_designNation._folder, _designNation._atlas);
			_nationSprite.spriteName = _designNation._image;

			// Index 1 shows its name label instead of a flag; every other nation shows only its
			// flag sprite.
			if(1 == _designNation._index) {
				_nationName.gameObject.SetActive(true);
				_nationSprite.gameObject.SetActive(false);
			} else {
				_nationName.gameObject.SetActive(false);
				_nationSprite.gameObject.SetActive(true);
			}

			// On
			GameObject _onObject = _nation.transform.Find("On").gameObject;
			_onObject.SetActive(_nationId == _designNation._index ? true : false);

			SceneDirector.BuildButtonMessage(_nation, this, "Message");
		}
		
		// Lays out the new children and scrolls back to the start after the rebuild.
		_listGrid.Reposition();
		_listScrollView.ResetPosition();
	}
}
