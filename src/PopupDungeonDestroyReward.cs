/*
 * Shows the items granted after a dungeon is removed, merging duplicates by item id. The base
 * close items are always included, and the bonus items only when isNegotiationCancel is true.
 * Every count passes through the industry adjustment before it is summed. The label text depends
 * on isAds, and closing the popup triggers the world scene's next effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupDungeonDestroyReward : PopupBase
{
	UIGrid _grid;
	GameObject _prefab;

	public void InitPopup(bool isNegotiationCancel, int dungeonID, bool isAds = false)
	{
		DesignDungeon designDungeon = TableManager.Instance.GetDungeon(dungeonID);

		_grid = transform.Find("Reward").Find("Grid").GetComponent<UIGrid>();
		_prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

		//협상 전 아이템 보상 출력
		Dictionary<int, Item> itemList = new Dictionary<int, Item>();
		Item tempItem = null;
		foreach (KeyValuePair<int, int> element in designDungeon._getCloseItemList)
		{
				//중복되는 보상 정리
				int incomeValue = Global.Instance.GetInventory().CalcIndustryValue(element.Value, DesignIndustry.FunctionType.Dungeon_Destory_Reward);
				// An id already collected gets its adjusted count added. For example, 3 from the
				// base list and 2 from the bonus list give one card of 5.
				if (itemList.TryGetValue(element.Key, out tempItem))
				{
					tempItem._count += incomeValue;
				}
				else
				{
					tempItem = new Item();
					tempItem._designId = element.Key;
					tempItem._count = incomeValue;
					tempItem._isCondition = true;
					itemList.Add(element.Key, tempItem);
				}
		}
		

		//협상 성공 보상 출력 
		if (isNegotiationCancel)
		{
			foreach (KeyValuePair<int, int> element in designDungeon._getCloseBonusItemType)
			{
				//중복되는 보상 정리
				int incomeValue = Global.Instance.GetInventory().CalcIndustryValue(element.Value, DesignIndustry.FunctionType.Dungeon_Destory_Reward);

				if (itemList.TryGetValue(element.Key, out tempItem))
				{
					tempItem._count += incomeValue;
				}
				else
				{
					tempItem = new Item();
					tempItem._designId = element.Key;
					tempItem._count = incomeValue;
					tempItem._isCondition = true;
					itemList.Add(element.Key, tempItem);
				}
				
			}// end of foreach
		}
		


		// One card per distinct id, in dictionary enumeration order.
		foreach (KeyValuePair<int, Item> element in itemList)
		{
			GameObject itemObj = NGUITools.AddChild(_grid.gameObject, _prefab);
			ItemCard itemCard = itemObj.GetComponent<ItemCard>();
			itemCard.setCard(element.Value, BaseCard.CardType.Item_Normal, false);

		}// end of foreach

		_grid.Reposition();

		UILabel label = transform.Find("Label").GetComponent<UILabel>();
		label.text = TableManager.String(isAds ? 52253 : 52252);

	}// end of InitPopup() 


	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			WorldScene.NextShowEffect();
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}
}
