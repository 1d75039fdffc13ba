/*
 * Display-only list of the random rewards for a normal or event cube level. Both public InitPopup
 * overloads pass the table row's reward list to one private builder that fills a scroll grid with
 * item cards. Closing calls DimensionCubeScene.NextShowEffect before the popup closes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// PopupDimensionCubeDropInfo 팝업 클래스
/// </summary>
public class PopupDimensionCubeDropInfo : PopupBase
{
	public PopupDimensionCubeDropInfo() : base() {
	}

	/// <summary>
	/// 팝업 초기화.
	/// </summary>
	public void InitPopup(DesignCube designCube)
	{
		InitPopup(designCube._randomRewardList);
	}

	public void InitPopup(DesignEventCube designEventCube)
	{
		InitPopup(designEventCube._randomRewardList);
	}

	void InitPopup(List<DesignCubeRandomReward> rewardList)
	{
		UIScrollView scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
		UIGrid grid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();

		GameObject prefabGetItem = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		ItemCard itemScript = null;

		foreach( DesignCubeRandomReward obj in rewardList )
		{
			// Each reward becomes a display-only Item carrying the design id and count, with
			// _isCondition set before the card is built.
			Item item = new Item();
			item._designId = obj._itemId;
			item._count = obj._itemCount;
			item._isCondition = true;

			itemScript = NGUITools.AddChild(grid.gameObject, prefabGetItem).GetComponent<ItemCard>();
			itemScript.setCard(item, BaseCard.CardType.Item_Normal, false, null);
		}

		// Layout and the scroll reset run once after all cards are added, so the grid is arranged
		// and the view starts at the top of the list.
		grid.Reposition();
		scrollView.ResetPosition();
	}

	/// <summary>
	/// 메지시 보내기용 callback
	/// </summary>
	/// <param name="btn">UIButton.</param>
	public override void Message(UIButton btn)
	{
		if( btn.gameObject.name.Equals("Close") )
		{
			DimensionCubeScene.NextShowEffect();
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}
}
