/*
 * Shows the reward popup for a dimension event, with one of two table strings as the caption and a
 * card for the first item of a reward list from the shared game data. InitPopup serves the normal
 * reward list and InitPopupFragment the fragment reward list; both then play the "Ani_GetMail"
 * sequence. Closing tells both dimension scenes to show their next effect and, after a first
 * reward only, may start a scenario.
 */
using UnityEngine;

public class PopupDimensionRewardGet : PopupBase
{
	private bool _isFirst = false;

	public void InitPopup(bool isFirst)
	{
		_isFirst = isFirst;

		// The flag picks the caption and is kept, because Message reads it again on close to
		// decide on the scenario check.
		if(_isFirst)
		{
			transform.Find("Label").GetComponent<UILabel>().text = TableManager.String(64312);
		}
		else
		{
			transform.Find("Label").GetComponent<UILabel>().text = TableManager.String(64313);
		}

		// The loop breaks after its first pass, so only the first reward gets a card, and an empty
		// list shows none.
		foreach(Item v in Global.Instance._GameData._dimensionRewardList)
		{
			GameObject obj = NGUITools.AddChild(transform.Find("ItemPosition").gameObject ,ResManager.GetObject("Prefab/Object/" , "Prefab_ItemCard"));
			ItemCard card = obj.GetComponent<ItemCard>();
			card.setCard(v, BaseCard.CardType.Item_Normal, false);
			break;
		}
		
		var ani = gameObject.AddComponent<AnimationSequence>();
		ani.PlaySequence("Ani_GetMail", AnimationEnd);
	}
	
	public void InitPopupFragment()
	{
		// Fragment rewards are always treated as not first, so closing this popup never runs the
		// scenario check.
		_isFirst = false;
		
		transform.Find("Label").GetComponent<UILabel>().text = TableManager.String(64313);
		
		foreach(Item v in Global.Instance._GameData._dimensionFragmentRewardList)
		{
			GameObject obj = NGUITools.AddChild(transform.Find("ItemPosition").gameObject ,ResManager.GetObject("Prefab/Object/" , "Prefab_ItemCard"));
			ItemCard card = obj.GetComponent<ItemCard>();
			card.setCard(v, BaseCard.CardType.Item_Normal, false);
			break;
		}
		
		var ani = gameObject.AddComponent<AnimationSequence>();
		ani.PlaySequence("Ani_GetMail", AnimationEnd);
	}

	void AnimationEnd(GameObject obj)
	{

	}
	
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			DimensionTowerScene.NextShowEffect();
			DimensionFragmentScene.NextShowEffect();

			// The design row is looked up by the current event ID plus the last level and floor; a
			// _scenario of zero or less means there is nothing to play.
			if(_isFirst)
			{
				DesignDimension design = TableManager.Instance.GetDimension(Global.Instance._GameData._curDimensionEventID, Global.Instance._GameData._dimensionLastLevel, Global.Instance._GameData._dimensionLastFloor);
				if(design != null && design._scenario > 0)
				{
					Scenario.CheckScenario(design._scenario);
				}
			}

			PopupManager.Instance.Close(this.gameObject);
		}
	}
}
