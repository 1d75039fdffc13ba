/*
 * Shows a confirmation popup for closing one of the player's dungeons. It lists the dungeon's
 * icon, name, level, grade, type, attribute, four star gauges and the items that closing it
 * yields. InitPopup looks the dungeon up by index and fills every widget; Message then either
 * sends the close request or just dismisses. Both buttons end by closing the popup, unless the
 * item inventory is full when Delete is pressed.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDungeonDelete : PopupBase {

	private Dungeon _dungeon;

	public void InitPopup(long dungeonIdx){
		_dungeon = Global.Instance.GetInventory().GetDungeon(dungeonIdx);
        DesignDungeon designDungeon = _dungeon.GetDesignDungeon();
        DesignDungeonGrade dungeonGrade = designDungeon.GetDesignDungeonGrade();

        UISprite spriteScript = null;
        UILabel labelScript = null;

        // 아이콘
        spriteScript = transform.Find("DungeonIcon").GetComponent<UISprite>();
        designDungeon.SetDungeonIcon(spriteScript);
        designDungeon.AddFallenEvent(spriteScript.gameObject);

        // 이름
        labelScript = transform.Find("Name").GetComponent<UILabel>();
        labelScript.text = TableManager.String(designDungeon._name);
                
        // 레벨
        labelScript = transform.Find("Level").GetComponent<UILabel>();
        // Dungeons with a positive extend item type show current and maximum extension, e.g. "2 /
        // 5"; other dungeons show a fixed table string.
        if(designDungeon._needExtendItemType > 0) {
            labelScript.text = string.Format("{0} / {1}", _dungeon._extend.ToString(), dungeonGrade._maxExtend);
        } else {
            labelScript.text = TableManager.String(52093);
        }

        // 등급 
        labelScript = transform.Find("Grade").GetComponent<UILabel>();
        labelScript.text = TableManager.String(dungeonGrade._name);

        // 타입
        labelScript = transform.Find("Type").GetComponent<UILabel>();
        labelScript.text = designDungeon._dungeonType.ToString();

        // 속성
        spriteScript = transform.Find("Attribute").Find("Icon").GetComponent<UISprite>();
        spriteScript.spriteName = designDungeon.GetAttributeSpriteName();

        // 레벨 기반 수치
        StarGauge gaugeScript = null;

        // 규모
        gaugeScript = transform.Find("Size").Find("Gauge").GetComponent<StarGauge>();
        // Each gauge gets the current extension, the grade's maximum extension, and that stat's
        // base and growth values.
        gaugeScript.SetGauge(DesignDungeonStat.StatType.Size, _dungeon._extend, dungeonGrade._maxExtend, designDungeon._size, designDungeon._growSize);

        // 분위기
        gaugeScript = transform.Find("Style").Find("Gauge").GetComponent<StarGauge>();
        gaugeScript.SetGauge(DesignDungeonStat.StatType.Style, _dungeon._extend, dungeonGrade._maxExtend, designDungeon._style, designDungeon._growStyle);

        // 풍부함
        gaugeScript = transform.Find("Resource").Find("Gauge").GetComponent<StarGauge>();
        gaugeScript.SetGauge(DesignDungeonStat.StatType.Resource, _dungeon._extend, dungeonGrade._maxExtend, designDungeon._resource, designDungeon._growResource);

        // 유물
        gaugeScript = transform.Find("Relic").Find("Gauge").GetComponent<StarGauge>();
        gaugeScript.SetGauge(DesignDungeonStat.StatType.Relic, _dungeon._extend, dungeonGrade._maxExtend, designDungeon._relic, designDungeon._growRelic);
        
        // 획득보상
        Transform gridTR = transform.Find("Reward").Find("Grid");
        // There are six fixed reward slots; rewards fill them in dictionary enumeration order, one
        // slot per entry.
        List<Transform> rewardTrList = new List<Transform>();
        rewardTrList.Add(gridTR.Find("Item1"));
        rewardTrList.Add(gridTR.Find("Item2"));
        rewardTrList.Add(gridTR.Find("Item3"));
        rewardTrList.Add(gridTR.Find("Item4"));
        rewardTrList.Add(gridTR.Find("Item5"));
        rewardTrList.Add(gridTR.Find("Item6"));

        int gridIndex = 0;
        GameObject itemPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        foreach(KeyValuePair<int, int> element in designDungeon._getCloseItemList) {
            GameObject itemObj = NGUITools.AddChild(rewardTrList[gridIndex++].gameObject, itemPrefab);
            ItemCard itemCard = itemObj.GetComponent<ItemCard>();
            // 보상 산업의 영향을 받도록
            int value = Global.Instance.GetInventory().CalcIndustryValue(element.Value, DesignIndustry.FunctionType.Dungeon_Destory_Reward);

            Item item = new Item();
            item._designId = element.Key;
            item._count = value;
            item._isCondition = true;
            itemCard.setCard(item, BaseCard.CardType.Item_Normal, false, null);
        }
    }

	public override void Message(UIButton btn) {  
		// Close has an empty branch and falls through to the shared close at the end.
		if(btn.gameObject.name.Equals("Close")) {
		} else if (btn.gameObject.name.Equals("Delete")) {
			// A full inventory returns early, so the popup stays open while the message is shown.
			if(Global.Instance._GameData.isItemFull(0)) {
				InstanceMsg.Instance.AddMsg(TableManager.String(55702), InstanceMsg.Position.Center, 1f);
				return;
			}
			
			// The request also needs the owning world's index and id, which are looked up from the
			// dungeon index.
			World world = Global.Instance.GetInventory().GetWorldByDungeonIdx(_dungeon._idx);

            WWWCloseDungeon www = WebConnector.Instance.Add<WWWCloseDungeon>();
            www._inputParam._dungeonIdx = _dungeon._idx;
            www._inputParam._dungeonId = _dungeon._dungeonId;
            www._inputParam._worldIdx = world._idx;
            www._inputParam._worldId = world._worldId;
            www.Req();
		} 

		// Reached after Close and after Delete has issued its request.
		PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
	}
}
