/*
 * Shows the result of a quick expedition using values left in global game data: up to three
 * rewards, the added turns, the visited dungeon's card, and the visited user's name and honor
 * title. It then clears those values so the result is not shown twice.
 */
using UnityEngine;
using System;

public class PopupExpeditionReport : PopupBase 
{

	public void InitPopup(int addTurn)
	{
		// The warning shows when isItemFull(0) reports the item space as full.
		if (Global.Instance._GameData.isItemFull(0))
		{
			transform.Find("Warning").gameObject.SetActive(true);
		}
		else
		{
			transform.Find("Warning").gameObject.SetActive(false);
		}


		Transform	mainTr		= transform.Find("Info");

		// At most three rewards are shown, placed in the children named "1" to "3". Example: 5
		// rewards shows the first 3.
		int count = Math.Min(3, Global.Instance._GameData._rewardList.Count);
		GameObject	prefab			= ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

		for( int i = 0; i < count; ++i )
		{
			ExpeditionReward	info	= Global.Instance._GameData._rewardList[i];
			
			DesignItem info2	= TableManager.Instance.GetDesignItem(info._itemId);
			// A reward with no item design is skipped, leaving its position empty.
			if (info2 == null) continue;
			
			GameObject newObject 		= NGUITools.AddChild(mainTr.Find("RewardInfo").Find("Reward").Find((i+1).ToString()).gameObject, prefab);
			ItemCard itemIcon	 = newObject.GetComponent<ItemCard>();
			
			Item item	 = new Item();
			itemIcon._equipStackCount = true;
			item._designId	 = info._itemId;
			item._count	 = info._itemCount;
			item._isCondition = true;
			itemIcon.setCard(item, BaseCard.CardType.Item_Normal);
			
		}

		mainTr.Find("TurnLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(62251), addTurn);
			
		Transform visitDungeon = mainTr.Find("VisitDungeon");
		{
			DesignDungeon dungeon = TableManager.Instance.GetDungeon(Global.Instance._GameData._expeditionQuick_dungeonId);
			// The dungeon card is added only when the stored dungeon id matches a design entry.
			if (dungeon != null)
			{
				GameObject newObject = NGUITools.AddChild(visitDungeon.Find("CardPosition").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_DungeonCard"));
				UISprite	icon	= newObject.transform.Find("Icon").GetComponent<UISprite>();
				icon.atlas			= ResManager.GetAtlas(dungeon._folder, dungeon._atlas);		
				icon.spriteName		= dungeon._image;
				icon				= newObject.transform.Find("Grade").GetComponent<UISprite>();
				if (dungeon._dungeonGrade == 1 || dungeon._type == DesignDungeon.Type.Fortress)
				{
					icon.enabled = false;
				}
				else
				{
					icon.enabled = true;
					DesignDungeonGrade gradeTable = TableManager.Instance.GetDungeonGrade(dungeon._dungeonGrade);
					icon.atlas = ResManager.GetAtlas(gradeTable._folder, gradeTable._atlas);
					icon.spriteName = gradeTable._image;
				}

				UILabel		nameLabel	= newObject.transform.Find("Name").GetComponent<UILabel>();
				nameLabel.text			= TableManager.String(dungeon._name);
				
				// 이벤트 정보
				dungeon.AddFallenEvent(newObject);
			}
		}

		visitDungeon.Find("Name").Find("Label").GetComponent<UILabel>().text = string.Format(TableManager.String(60471), Global.Instance._GameData._expeditionQuick_userName);
		DesignHonor label = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._expeditionQuick_honorPoint);
		visitDungeon.Find("Level").Find("Label").GetComponent<UILabel>().text
			 = string
				.Format( "{0} {1}"
						, TableManager.String(label._name)
						, TableManager.String(label._subName)
						);
		
		// The values are reset only after every read above, so this must stay at the end of
		// InitPopup.
		Global.Instance._GameData._rewardList.Clear();
		Global.Instance._GameData._expeditionQuick_dungeonId		= 0;
		Global.Instance._GameData._expeditionQuick_userName			= string.Empty;
		Global.Instance._GameData._expeditionQuick_honorPoint		= 0;
	}

	public override void Message( UIButton btn )
	{
		if( btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close")
		|| btn.gameObject.name.Equals("OK") )
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}

}
