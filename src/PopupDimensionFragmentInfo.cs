/*
 * Shows the details of one stage of a fragment event: its name, a countdown to the event's end,
 * defense skills, start conditions, clear reward and purchasable buffs. InitPopup must run first,
 * because it loads the event and stage rows and finds the label and form that UpdateTime and
 * UpdatePurchaseBuff use. Buff choices are kept in a bool array on the global game data, one flag
 * per buff skill, and each init clears them. Taps on buff cards toggle these flags, and the start
 * button reads them to pick between the buff purchase popup and battle.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDimensionFragmentInfo : PopupBase {
	DesignFragmentEvent _designFragmentEvent;
	DesignFragment _designFragment;

	UILabel _timeLabel;
	Transform _purchaseBuffForm;
	/// <summary>
	/// Seconds gathered since the last countdown refresh; Update redraws the countdown each time
	/// this passes _refreshTime.
	/// </summary>
	float _time = 0.0f;
	float _refreshTime = 1f;
	
	SkillCardToolTip _skillToolTip;
	ItemCardToolTip _itemToolTip;

	void Update() {
		_time += Time.deltaTime;
		
		if(_time > _refreshTime) {
			UpdateTime();
			
			// Subtracting instead of zeroing keeps the overshoot, so refreshes do not drift; 1.02
			// leaves 0.02 for the next interval.
			_time -= _refreshTime;
		}
	}
	
	public void InitPopup(bool checkOpen, int eventID, short stage) {
		_designFragmentEvent = TableManager.Instance.GetFragmentEvent(eventID);
		_designFragment = TableManager.Instance.GetFragment(eventID, stage);
		
		_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
		// Each tooltip's depth is offset by the depth of the UIPanel on this popup's GameObject.
		_skillToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;
		_itemToolTip = gameObject.AddComponent<ItemCardToolTip>();
		_itemToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;
		
		UILabel label = null;
		Transform tf = null;

		label = transform.Find("FloorLabel").GetComponent<UILabel>();
		label.text = TableManager.String(_designFragmentEvent._name);

		_timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();

		tf = transform.Find("ConditionInfo");

		UIGrid grid = tf.Find("BuffGrid").GetComponent<UIGrid>();
		Util.RemoveChild(grid.transform, true);
		GameObject cardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
		
		SkillCard card = null;
		
		// Defense skills are looked up at level 1, and ids with no row get no card.
		foreach(int skillId in _designFragment._defenseSkillID) {
			DesignSkill skill = TableManager.Instance.GetLevel1Skill(skillId);
			if(skill == null) {
				continue;
			}
		
			card = NGUITools.AddChild(grid.gameObject, cardPrefab).GetComponent<SkillCard>();
			card.setCard(skill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
		}
		
		grid.Reposition();
		

		grid = tf.Find("IconGrid").GetComponent<UIGrid>();
		//이벤트를 시작하기 위해 필요한 조건 아이콘
		_designFragment.SetConditionIcon(grid);

		// NoCondition is shown only when the stage has no start conditions.
		tf.Find("NoCondition").gameObject.SetActive((_designFragment._startCondition.Count==0)?true:false);
		//이벤트를 시작하기 위해 필요한 조건 설명
		label = tf.Find("Desc").GetComponent<UILabel>();
		label.text = TableManager.String(_designFragment._desc);

		//클리어 보상
		tf = transform.Find("Reward").Find("ItemCard");
		Util.RemoveChild(tf, true);

		int rewardType = _designFragment._rewardType;
		long rewardValue =  _designFragment._rewardValue;
		
		// A reward card is built only for a positive type; the type becomes the item's design id
		// and the value its count.
		if(rewardType > 0) {
			GameObject card1Prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
			GameObject card1 = NGUITools.AddChild(tf.gameObject, card1Prefab);
		
			ItemCard itemCard = card1.GetComponent<ItemCard>();
		
			Item item = new Item();
			item._designId = rewardType;
			item._count = rewardValue;
			item._isCondition = true;
		
			itemCard.setCard(item, BaseCard.CardType.Item_Normal, false, _itemToolTip);
		}

		_purchaseBuffForm = transform.Find("PurchaseBuff");

		Util.RemoveChild(_purchaseBuffForm, true);

		grid = _purchaseBuffForm.GetComponent<UIGrid>();

		// Replaced on every init with one false flag per buff skill, so choices made in an earlier
		// popup do not carry over.
		Global.Instance._GameData._dimensionFragmentPurchaseBuff = new bool[_designFragment._buffSkill.Count];
		for(int i = 0; i < _designFragment._buffSkill.Count; i++) {
			Global.Instance._GameData._dimensionFragmentPurchaseBuff[i] = false;
		
			DesignSkill skill = TableManager.Instance.GetSkill(_designFragment._buffSkill[i], 1);
			if(skill == null) {
				continue;
			}
		
			card = NGUITools.AddChild(grid.gameObject, cardPrefab).GetComponent<SkillCard>();
			// The card is named by its buff index, and SelectPurchaseBuff parses that name back to
			// find the flag to toggle.
			card.gameObject.name = i.ToString();
			card.setCard(skill, BaseCard.CardType.Skill_Normal, false, null);
		}
		
		grid.Reposition();
		
		SceneDirector.BuildButtonMessage(grid.gameObject, this, "SelectPurchaseBuff");

		UpdatePurchaseBuff();

		transform.Find("StartBtn").gameObject.SetActive(checkOpen);
		transform.Find("CantStartBtn").gameObject.SetActive(!checkOpen);

		// Fills the time label now instead of waiting for the first one-second tick.
		UpdateTime();
	}

	void UpdateTime(){
		// The end date is compared against UTC shifted forward by nine hours.
		System.DateTime ServerTime = System.DateTime.UtcNow.AddHours(9);
		System.TimeSpan timeDifference = _designFragmentEvent._endDate - ServerTime;
		
		// Shows the largest whole unit, truncated: 90000 seconds gives 1, 7200 gives 2 with the
		// hours string, and 150 gives 2 minutes. At 60 seconds or less, including an end date
		// already past, it shows 0 with the minutes string.
		if(timeDifference.TotalSeconds > 86400) {	
			//24시간
			_timeLabel.text = string.Format(TableManager.String(59906), (int)(timeDifference.TotalSeconds / 86400));
		}
		else if(timeDifference.TotalSeconds > 3600) {
			//60분
			_timeLabel.text = string.Format(TableManager.String(59907), (int)(timeDifference.TotalSeconds / 3600));
		}
		else if(timeDifference.TotalSeconds > 60) {
			//60초
			_timeLabel.text = string.Format(TableManager.String(59908), (int)(timeDifference.TotalSeconds / 60));
		}
		else {
			//0분
			_timeLabel.text = string.Format(TableManager.String(59908), 0);
		}
	}

	void UpdatePurchaseBuff() {
		SkillCard card = null;
		for(int i = 0; i < _designFragment._buffSkill.Count; i++) {
			// Assumes child i of the buff form is the card for buff i, in the order InitPopup
			// created them.
			card = _purchaseBuffForm.GetChild(i).GetComponent<SkillCard>();
			card.Select(Global.Instance._GameData._dimensionFragmentPurchaseBuff[i]);
		}
	}

	void SelectPurchaseBuff(UIButton btn) {
		int index = int.Parse(btn.gameObject.name);
		
		// A toggle, so a second tap on the same card clears its flag.
		Global.Instance._GameData._dimensionFragmentPurchaseBuff[index] = !Global.Instance._GameData._dimensionFragmentPurchaseBuff[index];

		UpdatePurchaseBuff();
	}

	public override void Message(UIButton btn) {
		if(btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		
		if(btn.gameObject.name.Equals("StartBtn")) {
			// If any buff is selected, the purchase popup for this stage opens and battle does
			// not; battle opens directly only when no buff is selected.
			foreach(bool buyBuff in Global.Instance._GameData._dimensionFragmentPurchaseBuff) {
				if(buyBuff == true) {
					PopupDimensionFragmentBuffBuy popup = PopupManager.Instance.Show<PopupDimensionFragmentBuffBuy>(PopupManager.PopupType.DimensionFragmentBuffBuy, Define.PopupAnimation.Open, true);
					popup.InitPopup(_designFragment);
					
					return;
				}
			}

			PopupBattle popupBattle = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle, Define.PopupAnimation.Open, true);
			// Copies the stage's monsters into a new list for the battle popup.
			List<int> monsterList = new List<int>();
			monsterList.AddRange(_designFragment._monsterList);
			popupBattle.InitPopup(
				_designFragment._id
				, monsterList
				, Battle.BattleType.Battle_DimensionFragment
			 	, 0
				, 0
				, null
				, _designFragment._defenseSkillID
            );
		}
	}
}
