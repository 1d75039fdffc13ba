/*
 * Shows the detail popup for one special facility in a town slot. InitPopup looks up the built
 * facility and its design row, then fills the icon, the description, a reward panel and a grid of
 * visitor requirements. The reward panel shows either a skill effect or a turn-based item reward
 * with its progress. Message handles Close and Demolish; Demolish asks for confirmation, and
 * OnDemolish sends the removal request using the slot and facility id that InitPopup stored, so
 * InitPopup must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupFacilityInfoSpecial : PopupBase {
	/// <summary>
	/// Set in InitPopup from the inventory entry's _idx: a positive index is treated as a facility
	/// actually built in the slot.
	/// </summary>
	bool		_existFacility;
	Town		_facility;
	int			_facilityId;
	short		_slot;

	public PopupFacilityInfoSpecial()
	{
	}

	public void InitPopup( int facilityId , short slot)
	{
		_facilityId = facilityId;
		_slot = slot;

		_facility = Global.Instance.GetInventory().GetTownFacility(_slot , facilityId);
		// An _idx of zero or less counts as no built facility, and the progress text then falls
		// back to the full turn count.
		if( _facility._idx > 0 ) {
			_existFacility = true;
		} else {
			_existFacility = false;
		}

		
		DesignFacility data = TableManager.Instance.GetFacility(_facilityId);

		//철거가능 여부
		if (true == data._canDemolish) {
			transform.Find("Demolish").gameObject.SetActive(true);		
		}else{
			transform.Find("Demolish").gameObject.SetActive(false);		
		}


		// Icon영역
		Transform TransIcon = transform.Find("Iconposition");
		GameObject Prefab_FacilityCard = ResManager.GetObject("Prefab/Object/" , "Prefab_FacilityCard");
		GameObject GoItem = NGUITools.AddChild(TransIcon.gameObject, Prefab_FacilityCard);
		GoItem.name = "icon";
		UISprite sprite = GoItem.transform.Find("Icon").GetComponent<UISprite>();
		sprite.atlas = ResManager.GetAtlas(data._folder , data._atlas);
		sprite.spriteName = data._image;
		UILabel label = GoItem.transform.Find("Name").GetComponent<UILabel>();
		label.text = TableManager.String(data._name);


		// 설명
		label = transform.Find("DescLabel").GetComponent<UILabel>();
		label.text = TableManager.String(data._description);
		

		// 보상시간에 대한 정보.
		Transform TransRewardEffectFacility = transform.Find("RewardEffectFacility");
		Transform TransRewardItemFacility = transform.Find("RewardItemFacility");
		// 보상아이템만 있는경우 보상효과는 OFF
		TransRewardEffectFacility.gameObject.SetActive((0==data._rewardTurn)?true:false);
		// 보상시간이 있는경우 보상아이템만 ON
		TransRewardItemFacility.gameObject.SetActive((0<data._rewardTurn)?true:false);

		// A _rewardTurn of zero shows the effect panel with the level-1 skill description, and a
		// positive value shows the item reward panel instead.
		if(0==data._rewardTurn) {
			label = TransRewardEffectFacility.Find("Label").GetComponent<UILabel>();
			DesignSkill skill = TableManager.Instance.GetLevel1Skill(data._skillId);
			// Without a skill row the label keeps whatever text the prefab had.
			if (null!=skill) {
				label.text = skill.getFunctionDescription();
			}
		}
		else {
			// 보상까지 남은 턴수에 대한 정보(건물 건설보상이 들어가 있어야함)
			label = TransRewardItemFacility.Find("TurnLabel").GetComponent<UILabel>();
			label.text = string.Format(TableManager.String(51105),data._rewardTurn );
			// 보상 진행상황에 대한 정보(건물 보상확률에 대한 정보가 들어가 있어야함) 
			label = TransRewardItemFacility.Find("ProgressLabel").GetComponent<UILabel>();
			if(_existFacility) {
				// Progress is shown as turns left over total turns: with _rewardTurn 10 and
				// _period 3, the values passed are 7 and 10.
				label.text = string.Format(TableManager.String(52655),data._rewardTurn-((int)_facility._period),data._rewardTurn);			
			}
			else {
				label.text = string.Format(TableManager.String(52655),data._rewardTurn,data._rewardTurn);			
			}

			// 보상아이템
			Transform ParentRewardItem = TransRewardItemFacility.Find("ItemCardPosition");
			// Earlier reward cards are destroyed first, so repeated calls leave a single card.
			Util.RemoveChild(ParentRewardItem, true);
			Item rewardItem = new Item();
			rewardItem._designId = data._rewardItemType;
			rewardItem._count = data._rewardItemValue;
			rewardItem._isCondition = true;
			GameObject prefab = ResManager.GetObject("Prefab/Object/" , "Prefab_ItemCard");
			ItemCard card = NGUITools.AddChild(ParentRewardItem.gameObject, prefab).GetComponent<ItemCard>();
			card.setCard(rewardItem, BaseCard.CardType.Item_Normal, false, null);
		}
		

		// 방문자 정보
		Transform TransVisitorInfo = transform.Find("FacilityVisitor");

		// 방문자별 활성화 여부
		label = TransVisitorInfo.Find("OnOffLabel").GetComponent<UILabel>();
		// The active or inactive text comes from the static PopupTownStatInfo._town, so that town
		// state must already exist when this popup opens.
		label.text = (PopupTownStatInfo._town.IsActiveFacilitySpecial(data))?TableManager.String(52656):TableManager.String(52657);

		GameObject Prefab_FacilitySpecialVisitor = ResManager.GetObject("Prefab/Object/" , "Prefab_FacilitySpecialVisitor");
		UIGrid grid = TransVisitorInfo.Find("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(grid.transform, true);

		int count = 0;
		PopupTownStatInfo.Adventurer adventurer = null;
		DesignAdventurer designAdventurer = null;
		GameObject obj = null;
		UISpriteAnimation animation = null;
		// Adds one grid entry per required adventurer type, keyed by adventurer design id with the
		// needed demand as the value.
		foreach( KeyValuePair<int,int> visitorData in data._needAdventurer ) {

			count = 0;
			designAdventurer = TableManager.Instance.GetAdventurer(visitorData.Key);
			// An adventurer type missing from the town's table counts as zero demand.
			if( PopupTownStatInfo._town._adventurer.TryGetValue(visitorData.Key, out adventurer)) {
				count = adventurer._demand;
			}
			
			obj = NGUITools.AddChild(grid.gameObject, Prefab_FacilitySpecialVisitor);
			obj.name = visitorData.Key.ToString();
			
			label = obj.transform.Find("Count").Find("Label").GetComponent<UILabel>();
			label.text = string.Format("{0} / {1}",count,visitorData.Value);
			
			// A shortfall is shown in red: demand 2 against 5 needed shows "2 / 5" in red, while 5
			// / 5 is shown in black.
			if( count < visitorData.Value) {
				label.color = Color.red;
			}
			else {
				label.color = Color.black;
			}
			
			label = obj.transform.Find("Name").Find("Label").GetComponent<UILabel>();
			label.text = TableManager.String(designAdventurer._name);
			
			sprite = obj.transform.Find("Icon").GetComponent<UISprite>();
			sprite.atlas = ResManager.GetAtlas(designAdventurer._folder, designAdventurer._atlas);
			
			// The icon is animated: the name prefix picks the adventurer's frames, and
			// ResetToBeginning restarts the animation from its first frame.
			animation = sprite.gameObject.GetComponent<UISpriteAnimation>();
			animation.namePrefix = designAdventurer._image;
			animation.ResetToBeginning();
		}

		// Lays out the newly added entries once the loop has finished.
		grid.Reposition();
	}

	public override void Message(UIButton btn)
	{
		// Buttons are told apart only by their GameObject name.
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if( btn.gameObject.name.Equals("Demolish") )
		{
			// Opens a two-button confirmation, and OnDemolish receives whichever button is
			// pressed.
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53555, OnDemolish);			
		}
	}

	public void OnDemolish(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{			
			// The inventory is read again instead of reusing _facility, so the request reflects
			// what the slot holds now; an empty slot closes the box without sending anything.
			Town TownData = Global.Instance.GetInventory().GetTownFacility( _slot , _facilityId );
			if (TownData == null || TownData._idx == 0)
			{
				MsgBox.Instance.Close(popupObj);
				return;
			}
			// The request copies the index, slot, design id and level from the inventory entry;
			// this method does not wait for or read the response.
			WWWDestoryFacility www = WebConnector.Instance.Add<WWWDestoryFacility>();
			www._inputParam._data._idx = TownData._idx;
			www._inputParam._data._slot = TownData._slot;
			www._inputParam._data._facilityId = TownData._facilityId;
			www._inputParam._data._level = TownData._level;
			www.Req();
		}
		// Reached after No and after a sent request alike, so the box closes in every case.
		MsgBox.Instance.Close(popupObj);
	}


}
