/*
 * Result popup for a cube battle. InitPopup shows every Item in the shared
 * _dimensionCubeRewardList as a card, adding an effect for items whose _magicId is 1 or 2. It
 * picks the win or lose view by whether the list has any items, then empties the list. Close asks
 * both cube scenes to show their next effect.
 */
using UnityEngine;
using System;

/// <summary>
/// PopupDimensionCubeReward 팝업 클래스
/// </summary>
public class PopupDimensionCubeReward : PopupBase
{
	public PopupDimensionCubeReward() : base() {
	}

	/// <summary>
	/// 팝업 초기화.
	/// </summary>
	public void InitPopup()
	{
		UIGrid grid = transform.Find("Reward").Find("Grid").GetComponent<UIGrid>();

		GameObject magic = null;

		GameObject prefabGetItem = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		ItemCard itemScript = null;

		// Read before the loop; an empty list shows the lose label and hides the reward grid.
		bool isReward = (Global.Instance._GameData._dimensionCubeRewardList.Count > 0);

		foreach( Item obj in Global.Instance._GameData._dimensionCubeRewardList )
		{
			GameObject newItem = NGUITools.AddChild(grid.gameObject, prefabGetItem);
			itemScript = newItem.GetComponent<ItemCard>();

			magic = null;
			// A _magicId of 1 or 2 picks an effect prefab attached under the card, and other
			// values add none; the id is then zeroed on the shared Item before it is set on the
			// card.
			if(obj._magicId > 0)
			{
				if(obj._magicId == 1)
					magic = ResManager.GetObject("FxData/", "Prefab_Fx_GetItem4");
				else if(obj._magicId == 2)
					magic = ResManager.GetObject("FxData/", "Prefab_Fx_GetItem5");
			}

			if(magic != null)
			{
				NGUITools.AddChild(newItem, magic);
			}

			obj._magicId = 0;
			itemScript.setCard(obj, BaseCard.CardType.Item_Normal, false, null);
		}

		grid.Reposition();

		transform.Find("Reward").gameObject.SetActive(isReward);
		transform.Find("WinLabel").gameObject.SetActive(isReward);
		transform.Find("LoseLabel").gameObject.SetActive(!isReward);

		// Clearing happens last so the same rewards are not shown again the next time the popup
		// opens.
		Global.Instance._GameData._dimensionCubeRewardList.Clear();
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
			DimensionEventCubeScene.NextShowEffect();
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}
}
