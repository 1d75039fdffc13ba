/*
 * Shows the options for removing a dungeon occupied in a world, identified by its design id: fight
 * its default monsters, pay gold to negotiate, or watch an ad when the world has an ad entry.
 * InitPopup draws the occupying monsters, the gold cost and two reward grids: a base grid and one
 * that adds the negotiation bonus. Message checks gold and inventory space before starting the
 * battle, purchase-confirmation or ad flow. OnAds and OnAdsNotShow send the ad-play request keyed
 * by the dungeon index stored for this world id. SendNegotiationCancelOccupyDungeon sends the
 * negotiation request with that same entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDungeonDestroy : PopupBase {
	
    /// <summary>
    /// The world index and id are kept for the battle, the ad lookups and the negotiation request.
    /// </summary>
    private long _worldIdx;
    private int _worldId;
	private DesignDungeon _designDungeon;

    public void InitPopup(long worldIdx, int worldId, int dungeonID) {
        _worldIdx = worldIdx;
        _worldId = worldId;
        _designDungeon = TableManager.Instance.GetDungeon(dungeonID);

        UISprite spriteScript = null;
        UILabel labelScript = null;
        UIGrid gridScript = null;

        // 몬스터 초기화
        Transform findTrScript = transform.Find("MonsterInfo").Find("Monster");
        GameObject monsterPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        GameObject itemPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        MonsterCard monsterCard = null;
        DesignMonster designMonster = null;
        GameObject monsterObj = null;

        // Monster slots are named Monster1, Monster2 and so on, so the counter starts at 1.
        int i = 1;
        foreach(int monsterIdx in _designDungeon._defaultMonsterList) {
            // 점령 몬스터를 생성해야 능력치 올림 적용된 것 같음
            Monster tempMonster = new Monster();
			tempMonster._designId= monsterIdx;
            tempMonster._isCondition = true;
            designMonster = tempMonster.getDesignData();
            // Enchant and skill levels are copied from the design row only when they are positive;
            // a missing design row leaves them unset.
            if(designMonster != null && designMonster._enchantLevel > 0) {
                tempMonster._enchantLevel = designMonster._enchantLevel;
            }
            if(designMonster != null && designMonster._skillLevel > 0) {
                // One skill level is applied to all five skill slots.
                tempMonster._skill1EnchantLevel = designMonster._skillLevel;
                tempMonster._skill2EnchantLevel = designMonster._skillLevel;
                tempMonster._skill3EnchantLevel = designMonster._skillLevel;
                tempMonster._skill4EnchantLevel = designMonster._skillLevel;
                tempMonster._skill5EnchantLevel = designMonster._skillLevel;
            }

            monsterObj = NGUITools.AddChild(findTrScript.Find("Monster"+i).gameObject, monsterPrefab);
            monsterCard = monsterObj.GetComponent<MonsterCard>();
            monsterCard.setCard(tempMonster, BaseCard.CardType.Monster_DugeonOccupy, false, null);
            ++ i;
        }

        // 협상 재화 보상
        findTrScript = transform.Find("GiftInfo");
        // 골드 아이콘
        spriteScript = findTrScript.Find("Icon").GetComponent<UISprite>();
        spriteScript.spriteName = "resourceicon-gold";
        // 골드 보상
        labelScript = findTrScript.Find("Cost").GetComponent<UILabel>();
        // N0 formats the cost with group separators and no decimals, e.g. 12500 becomes 12,500 in
        // an English culture.
        labelScript.text = string.Format("{0:N0}", _designDungeon._needCloseGold);
        
        // 1번 최소 수량 제공 보상 세팅
        findTrScript = transform.Find("ItemInfo1");
        gridScript = findTrScript.Find("Grid").GetComponent<UIGrid>();
        foreach(KeyValuePair<int, int> element in _designDungeon._getCloseItemList) {
            GameObject itemObj = NGUITools.AddChild(gridScript.gameObject, itemPrefab);
            ItemCard itemCard = itemObj.GetComponent<ItemCard>();
            // 보상 산업의 영향을 받도록
            int value = Global.Instance.GetInventory().CalcIndustryValue(element.Value, DesignIndustry.FunctionType.Dungeon_Destory_Reward);

            Item item = new Item();
            item._designId = element.Key;
            item._count = value;
            item._isCondition = true;
            itemCard.setCard(item, BaseCard.CardType.Item_Normal, false);
        }
        // Reposition lays out the grid's children after all of them have been added.
        gridScript.Reposition();

        // 2번 최대 수량 제공 보상 세팅
        findTrScript = transform.Find("ItemInfo2");
        gridScript = findTrScript.Find("Grid").GetComponent<UIGrid>();
        foreach(KeyValuePair<int, int> element in _designDungeon._getCloseItemList) {
            GameObject itemObj = NGUITools.AddChild(gridScript.gameObject, itemPrefab);
            ItemCard itemCard = itemObj.GetComponent<ItemCard>();
            // 보상 산업의 영향을 받도록
            int value = Global.Instance.GetInventory().CalcIndustryValue(element.Value, DesignIndustry.FunctionType.Dungeon_Destory_Reward);

            Item item = new Item();
            item._designId = element.Key;
            item._count = value;
            item._isCondition = true;            
            itemCard.setCard(item, BaseCard.CardType.Item_Normal, false);
        }
        // The second grid repeats the base items and then appends the bonus items, so an id found
        // in both lists appears as two cards here.
        foreach(KeyValuePair<int, int> element in _designDungeon._getCloseBonusItemType) {
            GameObject itemObj = NGUITools.AddChild(gridScript.gameObject, itemPrefab);
            ItemCard itemCard = itemObj.GetComponent<ItemCard>();
            // 보상 산업의 영향을 받도록
            int value = Global.Instance.GetInventory().CalcIndustryValue(element.Value, DesignIndustry.FunctionType.Dungeon_Destory_Reward);

            Item item = new Item();
            item._designId = element.Key;
            item._count = value;
            item._isCondition = true;            
            itemCard.setCard(item, BaseCard.CardType.Item_Normal, false);
        }
        gridScript.Reposition();

        // 미전투승리 광고 여부
        if (Global.Instance._GameData._dungeonAdsList.ContainsKey(_worldId))
        {
            Transform adsButtonTr = transform.Find("Ads");
            adsButtonTr.gameObject.SetActive(true);
        }
    }

	public override void Message(UIButton btn) {  
		if(btn.gameObject.name.Equals("Close")) {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        } else if (btn.gameObject.name.Equals("Destroy")) {
            // Each action refuses with a centered message when the item inventory is full, and the
            // popup stays open.
            if (Global.Instance._GameData.isItemFull(0)) {
				InstanceMsg.Instance.AddMsg(TableManager.String(53647), InstanceMsg.Position.Center, 1f);
				return;
			}

            PopupBattle popup = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle, Define.PopupAnimation.Open);
            // The battle receives the dungeon's default monsters and design index; the remaining
            // arguments are 0 and nulls.
            popup.InitPopup(_worldId, _designDungeon._defaultMonsterList, Battle.BattleType.Battle_CoercionCancelOccupyDungeon, _designDungeon._index, 0, null, null);            
        } else if (btn.gameObject.name.Equals("Nagotiate")) {
            // Gold is checked before inventory space, so a player short on both sees the gold
            // message.
            if(Global.Instance._GameData._gold < _designDungeon._needCloseGold) {
                InstanceMsg.Instance.AddMsg(TableManager.String(53503), InstanceMsg.Position.Center, 1f);
                return;
            }
            if (Global.Instance._GameData.isItemFull(0)) {
				InstanceMsg.Instance.AddMsg(TableManager.String(53647), InstanceMsg.Position.Center, 1f);
				return;
			}

			// 협상 성공 확인 팝업
            PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open);
			// Negotiation is confirmed through a purchase popup for the gold cost, with quantity
			// 1.
			popup.InitPopup(PopupBuySell.eType.negotiationCancelOccupyDungeon, _designDungeon._needCloseGold, 1);
        } else if (btn.gameObject.name.Equals("Ads")) {
            if(Global.Instance._GameData.isItemFull(0))			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53647), InstanceMsg.Position.Center, 1f);
				return;
			}

			// OnAds receives the ad result code.
			AdsIntegration.Instance.Show(AdsIntegration.eType.dungeon_nagotiate, new AdsIntegration.ADsMessage(OnAds));
        }
    }

	//광고 사용안함시 처리 
	public void OnAdsNotShow(GameObject popupObj, UIButton btn)
	{
		long dungeonIdx = 0;
		// The request is sent only when this world has an ad entry; the message box closes either
		// way.
		if (Global.Instance._GameData._dungeonAdsList.TryGetValue(_worldId, out dungeonIdx))
		{
			WWWPlayAds www = WebConnector.Instance.Add<WWWPlayAds>();
			www._inputParam._type = (int)AdsIntegration.eType.dungeon_nagotiate;
			www._inputParam._dungeonIdx = dungeonIdx;
			www.Req();
		}
		
		MsgBox.Instance.Close(popupObj);
	}

	public void OnAds(int isShow){

		
		// Result codes: 0 shows one message and stops; 2 shows a message whose button leads to
		// OnAdsNotShow; any other value sends the ad-play request right away.
		if (isShow == 0) {
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53603);
				return;
			}
		
			if (isShow == 2){
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53604, new MsgBox.PopupMessage(OnAdsNotShow));
				return;
			}
			long dungeonIdx = 0;
			// Nothing is sent when there is no entry for this world.
			if(!Global.Instance._GameData._dungeonAdsList.TryGetValue(_worldId,out dungeonIdx))
			{
				return;
			}
			WWWPlayAds www = WebConnector.Instance.Add<WWWPlayAds>();
			www._inputParam._type = (int)AdsIntegration.eType.dungeon_nagotiate;
			www._inputParam._dungeonIdx = dungeonIdx;
			www.Req();

	}

	public void OnAdsNegotiate(){
	}
	public void OnAdsFail(){
	}

    public void SendNegotiationCancelOccupyDungeon() {
        WWWNegotiationCancelOccupyDungeon www = WebConnector.Instance.Add<WWWNegotiationCancelOccupyDungeon>();
        www._inputParam._worldIdx = _worldIdx;
        www._inputParam._worldId = _worldId;
        // TryGetValue writes the stored dungeon index into _closeAds, or 0 when the world has no
        // entry.
        Global.Instance._GameData._dungeonAdsList.TryGetValue(_worldId, out www._inputParam._closeAds);
        www.Req();
    }
}
