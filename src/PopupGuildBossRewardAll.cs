/*
 * Lists guild boss rewards, one row per boss with its card, reward type by rank, finder name, help
 * count, medals earned and dropped items. InitPopup stores the list, adds an item tooltip, swaps
 * the OK button for an inventory-full notice when the item inventory is full, and builds the rows.
 * After a boss battle, closing the popup also requests that boss's history and clears the stored
 * battle boss ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildBossRewardAll : PopupBase {
	private GameObject _list = null;
	private UIScrollView _listScrollView = null;
	private UIGrid _listGrid = null;
	private GameObject _listItem = null;

	private ItemCardToolTip _itemToolTip = null;

	/// <summary>
	/// Row objects created by UpdateList, kept so the next rebuild can destroy them.
	/// </summary>
	private List<GameObject> _itemList = new List<GameObject>();
	private List<GetGuildBossRewardPramOutPutData> _rewardList = new List<GetGuildBossRewardPramOutPutData>();

	public PopupGuildBossRewardAll() {
	}

	public void InitPopup(List<GetGuildBossRewardPramOutPutData> rewardList) {
		_rewardList = rewardList;

		_itemToolTip = this.gameObject.AddComponent<ItemCardToolTip>();
		var parentPanel = this.gameObject.GetComponent<UIPanel>();
		// Tooltip depth is the popup panel's depth plus 5, so it draws above this popup and its
		// rows.
		_itemToolTip._panelDepth += parentPanel.depth + 5;

		_listScrollView = this.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		_list = _listScrollView.transform.FindChild("Grid").gameObject;
		_listGrid = _list.GetComponent<UIGrid>();
		_listItem = ResManager.GetObject("Prefab/Object/", "Prefab_GulidBossRewardItem");

		// Item체크
		int maxCount = Global.Instance._GameData.getItemInventoryMax();
		int cntCount = Global.Instance._GameData._inventory.GetItemCount();
		// When the inventory count has reached the maximum, OK is hidden and the full notice is
		// shown with count and maximum filled into the label's own text pattern.
		if (maxCount <= cntCount) {
			this.transform.FindChild("OK").gameObject.SetActive(false);

			UILabel label = this.transform.FindChild("InvenFullRoot").FindChild("Label").GetComponent<UILabel>();
			label.text = string.Format(label.text, cntCount, maxCount);
			this.transform.FindChild("InvenFullRoot").gameObject.SetActive(true);
		} else {
			this.transform.FindChild("InvenFullRoot").gameObject.SetActive(false);
			this.transform.FindChild("OK").gameObject.SetActive(true);
		}

		UpdateList();
	}

	public override void Message(UIButton btn) {
		if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("OK")) {
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);

			// Only when the popup follows a boss battle; the stored boss index and id are read for
			// the history request before they are reset to 0.
			if (true == Global.Instance._isBossBattle) {
				Global.Instance._isBossBattle = false;

				WWWGetGuildBossHistory NetGuildBossHistory= Global.Instance._webConnector.gameObject.AddComponent<WWWGetGuildBossHistory>();
				NetGuildBossHistory._inputParam._bossIdx = Global.Instance._battleBossIdx;
				NetGuildBossHistory._inputParam._bossId = Global.Instance._battleBossId;
				NetGuildBossHistory.Req();

				Global.Instance._battleBossIdx = 0;
				Global.Instance._battleBossId = 0;
			}
		} else if (btn.gameObject.name.Equals("GoInvenBtn")) {
			Global.Instance._isBossBattle = false;

			PopupItemInfo popup = PopupManager.Instance.Show<PopupItemInfo>(PopupManager.PopupType.ItemInfo, Define.PopupAnimation.Open);
			popup.InitPopup(false);

			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}

	/// <summary>
	/// Destroys all previously built rows and builds new ones from _rewardList, so calling it again
	/// does not duplicate rows.
	/// </summary>
	public void UpdateList() {
		foreach (GameObject obj in _itemList)
			Object.DestroyImmediate(obj);
		_itemList.Clear();

		foreach (GetGuildBossRewardPramOutPutData data in _rewardList) {
			GameObject obj = NGUITools.AddChild(_list, _listItem);
			_itemList.Add(obj);
			obj.name = string.Format("{0}", data._helpIdx);

			DesignMonster monster = TableManager.Instance.GetMonster(data._monsterId);
			GameObject monsterLayout = obj.transform.FindChild("MonsterCard").gameObject;
			GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
			GameObject cardObj = NGUITools.AddChild(monsterLayout, prefab);
			MonsterCard card = cardObj.GetComponent<MonsterCard>();
			card.setCard(monster, BaseCard.CardType.Monster_Catch, false);

			UILabel label = obj.transform.FindChild("RewardTypeLabel").GetComponent<UILabel>();
			// Ranks 1 to 4 each have their own reward-type string; every other rank, including 0,
			// uses a shared one.
			if (1 == data._rank)
				label.text = TableManager.String(60479);
			else if (2 == data._rank)
				label.text = TableManager.String(60480);
			else if (3 == data._rank)
				label.text = TableManager.String(60481);
			else if (4 == data._rank)
				label.text = TableManager.String(60487);
			else
				label.text = TableManager.String(60482);

			// 유저이름
			label = obj.transform.FindChild("Finder").FindChild("Label").GetComponent<UILabel>();
			label.text = data._userName;

			// 토벌 횟수
			label = obj.transform.FindChild("Count").GetComponent<UILabel>();
			// These labels use their prefab text as the format pattern, so each row's label is
			// formatted once from a fresh copy.
			label.text = string.Format(label.text, data._helpCount);

			// 획득 포인트
			label = obj.transform.FindChild("Point").FindChild("Label").GetComponent<UILabel>();
			label.text = string.Format(label.text, data._getMedal);

			// 아이템 리스트

			UIGrid grid = obj.transform.FindChild("ItemSet").GetComponent<UIGrid>();
			prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
			
			// One item card per dropped item, carrying design id and count, with the shared
			// tooltip.
			foreach (ItemReportTownPramOutPutData item in data._resultItemList) {
				GameObject itemObj = NGUITools.AddChild(grid.gameObject, prefab);
				itemObj.name = string.Format("{0}", item._designId);
				ItemCard card2 = itemObj.GetComponent<ItemCard>();

				Item itemCard = new Item();
				itemCard._designId = item._designId;
				itemCard._count = item._count;
				itemCard._isCondition = true;
				card2.setCard(itemCard, BaseCard.CardType.Item_BossDrop, false, _itemToolTip);
			}

			grid.enabled = true;
		}

		// The outer grid and scroll view are reset once after all rows exist.
		_listGrid.Reposition();
		_listScrollView.ResetPosition();
	}
}
