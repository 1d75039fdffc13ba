/*
 * Runs the pub popup. InitPopup fills the header from the pub facility row and the player's town
 * facility. It then either asks the server for a free pub change or draws the list at once through
 * PubUpdate. PubUpdate rebuilds one card per pub character and selects the first.
 * UpdateInformation fills the detail panel with that character's card, three job-based stats, five
 * skill slots and the cost checker. Message routes clicks by object name. After init, Update
 * re-evaluates the Ads button about once a second, and isAds blocks closing and repeat ad requests
 * while an ad is running.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupPub : PopupBase
{
	void Update()
	{
        if(!_initialize)
            return;

		// Throttles to whole seconds of Time.time. For example, with prevSeconds 12 and Time.time
		// 12.8 the difference is 0 and the method returns; at 13.1 the difference is 1, so
		// prevSeconds becomes 13 and the button is updated.
		if(prevSeconds == -1 || 1 <= (int)System.Math.Truncate(Time.time) - prevSeconds)
			prevSeconds = (int)System.Math.Truncate(Time.time);
	    else
			return;
		
		UpdateAdsButton();
	}

	/// <summary>
	/// These three objects are the alternative states of the information panel: selected character
	/// detail, nothing selected, and empty pub.
	/// </summary>
	private Transform		_infoOn;
	private Transform 		_infoOff;
	private GameObject		_NoComming;

	/// <summary>
	/// Cards are named after each value's _slot, and that slot number is what _selectedSlot, card
	/// clicks and the get request use.
	/// </summary>
	private Dictionary<int, PubCharacter> _pubCharacterList;


	/// <summary>
	/// Zero means nothing is selected; UpdateInformation and the get button both treat it as no
	/// selection.
	/// </summary>
	private int _selectedSlot;
	private UIButton _selectedSlotButton;
	/// <summary>
	/// The detail card and skill cards are kept so the next UpdateInformation can destroy them
	/// before creating new ones under the same roots.
	/// </summary>
	private GameObject _selectedCard;
	private List<GameObject> _selectedSkillList = new List<GameObject>();

	private CheckConsumePub _checkConsumeScript;

	private GameObject		_ads;
	private bool				_initialize = false;
	
	private UILabel _moneyLabel;
	private UILabel _cashLabel;
	
	/// <summary>
	/// isAdsButtonUpdate stays false until the first PubUpdate, so the Ads button is not touched
	/// before then; isEnableAdsButtonSeconds at -1 means the config threshold has not been read
	/// yet.
	/// </summary>
	bool	isAdsButtonUpdate = false;
	int		isEnableAdsButtonSeconds = -1;
	int		prevSeconds = -1;

	SkillCardToolTip _skillToolTip;
	
	/// <summary>
	/// Must run before the other methods: UpdateMoneyInfo, PubUpdate and UpdateInformation use the
	/// transforms, labels and checker it looks up here.
	/// </summary>
	public void InitPopup()
	{
		// 초기화 중이면 업데이트 체크를 하지 않는다.
		_initialize = false;
		
        // 마을 시설정보
		DesignFacility designFacility = TableManager.Instance.GetFacilityPub();
		Town facility = Global.Instance.GetInventory().GetTownFacility(designFacility._index); 

        // 시설 타이틀정보
		UILabel LabelObject = transform.Find("Title").Find("Label").GetComponent<UILabel>();
		LabelObject.text = TableManager.String(designFacility._name);

        // 시설 아이콘
		UISprite spriteObject = transform.Find("TopInfo").Find("FacilityIcon").GetComponent<UISprite>();
		spriteObject.atlas = ResManager.GetAtlas(designFacility._folder, designFacility._atlas);
		spriteObject.spriteName = designFacility._image;

		LabelObject = transform.Find("TopInfo").Find("FacilityIcon").Find("Label").GetComponent<UILabel>();
		LabelObject.text = TableManager.String(designFacility._name);

        // 가능조건 설정 스크립트
		_checkConsumeScript = transform.Find("Infomation").Find("On").Find("Resource").Find("ConsumeCondition").GetComponent<CheckConsumePub>();
		
        // 시설 레벨정보
		LabelObject = transform.Find("TopInfo").Find("Level").Find("Label").GetComponent<UILabel>();
		LabelObject.text = string.Format("{0}", facility._level);
		
		_infoOn = transform.Find("Infomation").Find("On");
		// Only NoComming starts visible; PubUpdate or UpdateInformation later switch to On, Off or
		// keep NoComming.
		_infoOn.gameObject.SetActive(false);
		
		_infoOff = transform.Find("Infomation").Find("Off");
		_infoOff.gameObject.SetActive(false);

		_NoComming = transform.Find("Infomation").Find("NoComming").gameObject;
		_NoComming.SetActive(true);
		
		_ads = transform.Find("Ads").gameObject;

		// When a pub update is due, the refresh label shows string 52602 and a free change is
		// requested with no list drawn here; otherwise the current list is drawn immediately.
		if(Global.Instance._GameData._inventory.isPubUpdate()) {
			LabelObject = transform.Find("TopInfo").Find("RefrashLabel").GetComponent<UILabel>();
			LabelObject.text = string.Format(TableManager.String(52602));

			WWWChangePub www = WebConnector.Instance.Add<WWWChangePub>();
			// False marks this as the free change; OnUseCash sends the same request with true for
			// the paid refresh.
			www._inputParam._useCash = false;
			www.Req();
		} else {
			PubUpdate();
		}

        _moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
		_cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
        UpdateMoneyInfo();

		_initialize = true;
	}

    /// <summary>
    /// The cash shown is paid plus event cash, the same sum OnUseCash compares against the refresh
    /// price. N0 adds group separators, so 1234567 shows as 1,234,567 under an English culture.
    /// </summary>
    public void UpdateMoneyInfo()
	{
		_moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
		_cashLabel.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
	}

	// 시설 레벨업시 
	public void OnPubLevelUp()
	{
		// Only the level label is refreshed; the title, icon and pub list stay as InitPopup built
		// them.
		DesignFacility designFacility = TableManager.Instance.GetFacilityPub();
		Town facility = Global.Instance.GetInventory().GetTownFacility(designFacility._index);
		
        // 시설 레벨정보
		UILabel LabelObject = transform.Find("TopInfo").Find("Level").Find("Label").GetComponent<UILabel>();
        LabelObject.text = string.Format("{0}", facility._level);
	}

	public void UpdateAdsButton()
	{
		if(!isAdsButtonUpdate)
			return;

		// 시간이 안되어있을때 테이블 세팅
		if(0 > isEnableAdsButtonSeconds) {
			// The threshold is read from the config once and cached in the field; int.Parse throws
			// if the entry is not an integer.
			isEnableAdsButtonSeconds = int.Parse(TableManager.GameConfig("ADS_PUB_REFRESH_1HOUR"));
		}

		System.DateTime nextPubUpdate = Global.Instance._GameData._inventory.getNextPubUpdate();
		// Time left until the next pub update, measured against UtcNow moved forward nine hours.
		System.TimeSpan subDate = nextPubUpdate - System.DateTime.UtcNow.AddHours(9);

		// The button is shown when the remaining seconds are at most the threshold. With 3600, 50
		// minutes left (3000 s) shows it, 90 minutes (5400 s) hides it, and a passed time
		// (negative seconds) shows it. SetActive runs only when the state changes.
		if(isEnableAdsButtonSeconds >= subDate.TotalSeconds) {
			if(!_ads.activeSelf)
				_ads.SetActive(true);
		} else {
			if(_ads.activeSelf)
				_ads.SetActive(false);
		}
	}
	
	/// <summary>
	/// With isFirstSelect true, the first entry in the dictionary's enumeration order is selected
	/// and shown. With false, nothing is selected and the Off or NoComming panel is shown.
	/// </summary>
	public void PubUpdate(bool isFirstSelect = true)
	{
		System.DateTime nextPubUpdate = Global.Instance._GameData._inventory.getNextPubUpdate();
		System.TimeSpan subDate = nextPubUpdate - System.DateTime.UtcNow.AddHours(9);

		UILabel refreshLabelObject = transform.Find("TopInfo").Find("RefrashLabel").GetComponent<UILabel>();

		// At 1 minute or less (including a passed time), string 52602 is used. Up to 60 minutes,
		// 52601 gets TotalMinutes. Beyond that, 52531 gets TotalHours, e.g. 150 minutes passes
		// 2.5.
		if(1 >= subDate.TotalMinutes) {
			refreshLabelObject.text = string.Format(TableManager.String(52602));
		} else if(60 >= subDate.TotalMinutes) {
			refreshLabelObject.text = string.Format(TableManager.String(52601), subDate.TotalMinutes);
		} else {
			refreshLabelObject.text = string.Format(TableManager.String(52531), subDate.TotalHours);
		}

		_selectedSlot = 0;
		_selectedSlotButton = null;


        // The tooltip component is added once and reused by every rebuild. Its panel depth is
        // raised by this popup's UIPanel depth so it sits above the popup.
        if (null == _skillToolTip)
        {
            _skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
            UIPanel pn = gameObject.GetComponent<UIPanel>();
            _skillToolTip._panelDepth += pn.depth;
        }

        _pubCharacterList = Global.Instance._GameData._inventory.GetPubCharacterList();
		
		GameObject Obj = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");

		UIGrid ObjTable = transform.Find("CharacterList").Find("Grid").GetComponent<UIGrid>();
		// Old cards are removed first so repeated refreshes don't stack duplicates in the grid.
		Util.RemoveChild(ObjTable.transform, true);

		foreach(KeyValuePair<int, PubCharacter> pubCharacter in _pubCharacterList) {
			GameObject card = NGUITools.AddChild(ObjTable.gameObject, Obj);

			// The card name carries the slot; Message parses it back with int.Parse when the card
			// is clicked.
			card.name = string.Format("{0}", pubCharacter.Value._slot);

			CharacterCard characterCard = card.GetComponent<CharacterCard>();

			// Pub characters are previewed as level 1 characters built only from design id and
			// grade.
			Character data = new Character();
			data._designId = pubCharacter.Value._id;
			data._grade = pubCharacter.Value._grade;
			data._level = 1;
			data._isCondition = true;

			characterCard.setCard(data, BaseCard.CardType.Character_Pub, false, null);

			UIButton button = card.GetComponent<UIButton>();
			// Each card's click calls Message with its own button, and Message recognises it by
			// the parent being Grid.
			EventDelegate dc = new EventDelegate(this, "Message");
			dc.parameters[0] = Util.MakeParameter(button, typeof(UIButton));
			button.onClick.Add(dc);


			// Only the first card enters this block, because the flag is cleared at its end.
			if(isFirstSelect) {
				if(0 != _selectedSlot) {
					characterCard = _selectedSlotButton.transform.GetComponent<CharacterCard>();
					characterCard.Select(false);
				}

				_selectedSlot = pubCharacter.Value._slot;
				_selectedSlotButton = button;

				characterCard = _selectedSlotButton.transform.GetComponent<CharacterCard>();
				characterCard.Select(true);

				UpdateInformation();

				isFirstSelect = false;
			}
		}

		//Pub가 비어있으면...
        if (_pubCharacterList.Count < 1)
		{
			_NoComming.SetActive(true);
			_infoOff.gameObject.SetActive(false);
		}
		else
		{
			_NoComming.SetActive(false);
			_infoOff.gameObject.SetActive(true);
		}

		// Lays out the newly added cards in the grid.
		ObjTable.Reposition();

		UpdateInformation();
		
		// From now on Update may drive the Ads button, and it is evaluated immediately for the new
		// refresh time.
		isAdsButtonUpdate = true;
		UpdateAdsButton();
	}

	/// <summary>
	/// Falls back when needed. With no selection it shows Off or NoComming depending on the list. A
	/// slot missing from the inventory clears the selection and shows Off.
	/// </summary>
	public void UpdateInformation()
	{
		if(0 == _selectedSlot) {
			_infoOn.gameObject.SetActive(false);
			//pub가 있는 경우와 없는 경우 체크하여 없는 경우 빌트인 등장...

            if (_pubCharacterList.Count < 1)
			{
				_NoComming.SetActive(true);
				_infoOff.gameObject.SetActive(false);
			}
			else
			{
				_NoComming.SetActive(false);
				_infoOff.gameObject.SetActive(true);
			}

			return;
		}

		PubCharacter pubCharacter = Global.Instance._GameData._inventory.GetPub(_selectedSlot);

		if(null == pubCharacter) {
			_selectedSlot = 0;
			_selectedSlotButton = null;

			_infoOn.gameObject.SetActive(false);
			
			_NoComming.SetActive(false);
			_infoOff.gameObject.SetActive(true);

			return;
		}

		// The job row's _type picks the three stats: 1 shows HP, attack and defense; 2 shows
		// mobility, luck and search; 3 shows produce, excavate and transport. For other types the
		// labels keep their previous text.
		DesignCharacter designCharacter = TableManager.Instance.GetDesignCharacter(pubCharacter._id);
        DesignCharacterJob designJob = TableManager.Instance.GetDesignCharacterJob(designCharacter._job);

		UILabel contentObject = _infoOn.Find("Name").Find("Label").GetComponent<UILabel>();
		contentObject.text = TableManager.String(designCharacter._name);

		GameObject Obj = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");

		Transform CardRoot = _infoOn.Find("CharacterInfo").Find("CharacterCard");

		// The previous detail card is destroyed so only one card sits under CardRoot.
		if(null != _selectedCard)
			Object.Destroy(_selectedCard);

		GameObject card = NGUITools.AddChild(CardRoot.gameObject, Obj);
		_selectedCard = card;
		
		card.name = string.Format("{0}", _selectedSlot);

		CharacterCard characterCard = card.GetComponent<CharacterCard>();
		
		Character data = new Character();
		data._designId = pubCharacter._id;
		data._grade = pubCharacter._grade;
		data._level = 1;
		data._isCondition = true;
		
		characterCard.setCard(data, BaseCard.CardType.Character_Pub, false, null);

		Transform statInfo = _infoOn.Find("Stat");

		UILabel statNameLabel = null;
		UILabel statLabel = null;
		UILabel statPlusLabel = null;

		statNameLabel = statInfo.Find("StatName1").GetComponent<UILabel>();
		statNameLabel.gameObject.SetActive(true);
		statLabel = statNameLabel.transform.Find("Stat1").GetComponent<UILabel>();
		statPlusLabel = statNameLabel.transform.Find("PlusStat1").GetComponent<UILabel>();
		// The label shows the base value. The plus label is written only when the full value
		// exceeds the base; e.g. 120 against base 100 writes "+ 20".
		if(1 == designJob._type) {
			statNameLabel.text = TableManager.String(25004);
			statLabel.text = string.Format("{0:N0}", data.getHpBase());
			int result = data.getHp() - data.getHpBase();
			if(0 < result)
				statPlusLabel.text = string.Format("+ {0:N0}", result);

			statPlusLabel.gameObject.SetActive(false);
		} else if(2 == designJob._type) {
			statNameLabel.text = TableManager.String(25008);
			statLabel.text = string.Format("{0:N0}", data.getMobilityBase());
			int result = data.getMobility() - data.getMobilityBase();
			if(0 < result)
				statPlusLabel.text = string.Format("+ {0:N0}", result);

			statPlusLabel.gameObject.SetActive(false);
		} else if(3 == designJob._type) {
			statNameLabel.text = TableManager.String(25011);
			statLabel.text = string.Format("{0:N0}", data.getProduceBase());
			int result = data.getProduce() - data.getProduceBase();
			if(0 < result)
				statPlusLabel.text = string.Format("+ {0:N0}", result);

			statPlusLabel.gameObject.SetActive(false);
		}

		statNameLabel = statInfo.Find("StatName2").GetComponent<UILabel>();
		statNameLabel.gameObject.SetActive(true);
		statLabel = statNameLabel.transform.Find("Stat2").GetComponent<UILabel>();
		statPlusLabel = statNameLabel.transform.Find("PlusStat2").GetComponent<UILabel>();
		if(1 == designJob._type) {
			// For job 1 the second stat's name depends on the design _attackType: 1 uses string
			// 25005, anything else 25006.
			if(1 == designCharacter._attackType) {
				statNameLabel.text = TableManager.String(25005);
			} else {
				statNameLabel.text = TableManager.String(25006);
			}

			statLabel.text = string.Format("{0:N0}", data.getAttackBase());
			int result = data.getAttack() - data.getAttackBase();
			if(0 < result)
				statPlusLabel.text = string.Format("+ {0:N0}", result);

			statPlusLabel.gameObject.SetActive(false);
		} else if(2 == designJob._type) {
			statNameLabel.text = TableManager.String(25009);
			statLabel.text = string.Format("{0:N0}", data.getLuckyBase());
			int result = data.getLucky() - data.getLuckyBase();
			if(0 < result)
				statPlusLabel.text = string.Format("+ {0:N0}", result);

			statPlusLabel.gameObject.SetActive(false);
		} else if(3 == designJob._type) {
			statNameLabel.text = TableManager.String(25012);
			statLabel.text = string.Format("{0:N0}", data.getExcavateBase());
			int result = data.getExcavate() - data.getExcavateBase();
			if(0 < result)
				statPlusLabel.text = string.Format("+ {0:N0}", result);

			statPlusLabel.gameObject.SetActive(false);
		}


		statNameLabel = statInfo.Find("StatName3").GetComponent<UILabel>();
		statNameLabel.gameObject.SetActive(true);
		statLabel = statNameLabel.transform.Find("Stat3").GetComponent<UILabel>();
		statPlusLabel = statNameLabel.transform.Find("PlusStat3").GetComponent<UILabel>();
		if(1 == designJob._type) {
			statNameLabel.text = TableManager.String(25007);
			statLabel.text = string.Format("{0:N0}", data.getDefenseBase());
			int result = data.getDefense() - data.getDefenseBase();
			if(0 < result)
				statPlusLabel.text = string.Format("+ {0:N0}", result);

			statPlusLabel.gameObject.SetActive(false);
		} else if(2 == designJob._type) {
			statNameLabel.text = TableManager.String(25010);
			statLabel.text = string.Format("{0:N0}", data.getSearchBase());
			int result = data.getSearch() - data.getSearchBase();
			if(0 < result)
				statPlusLabel.text = string.Format("+ {0:N0}", result);
			statPlusLabel.gameObject.SetActive(false);
		} else if(3 == designJob._type) {
			statNameLabel.text = TableManager.String(25013);
			statLabel.text = string.Format("{0:N0}", data.getTransportBase());
			int result = data.getTransport() - data.getTransportBase();
			if(0 < result)
				statPlusLabel.text = string.Format("+ {0:N0}", result);

			statPlusLabel.gameObject.SetActive(false);
		}
		
		// Skill cards of the previous selection are destroyed, and the list is cleared so it holds
		// only the five created below.
		foreach (GameObject skillCard in _selectedSkillList)
			Object.Destroy(skillCard);
		
		_selectedSkillList.Clear();

		List<Transform> skillSlotList = new List<Transform>();
		CardRoot = _infoOn.Find("Skill").Find("SkillSet").Find("Position1");
		skillSlotList.Add(CardRoot);
		CardRoot = _infoOn.Find("Skill").Find("SkillSet").Find("Position2");
		skillSlotList.Add(CardRoot);
		CardRoot = _infoOn.Find("Skill").Find("SkillSet").Find("Position3");
		skillSlotList.Add(CardRoot);
		CardRoot = _infoOn.Find("Skill").Find("SkillSet").Find("Position4");
		skillSlotList.Add(CardRoot);
		CardRoot = _infoOn.Find("Skill").Find("SkillSet").Find("Position5");
		skillSlotList.Add(CardRoot);

		// cardSlot runs 1 to 5 alongside Position1 to Position5, so getDesignSkill is queried with
		// 1-based slots.
		int cardSlot = 0;
		Obj = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");

		foreach(Transform skillSlot in skillSlotList) {
			++cardSlot;

			GameObject skillObj = NGUITools.AddChild(skillSlot.gameObject, Obj);
			_selectedSkillList.Add(skillObj);

			SkillCard skillCard = skillObj.GetComponent<SkillCard>();
			if(null == skillCard) {
				skillCard = skillObj.AddComponent<SkillCard>();
			}

			DesignSkill designSkill = data.getDesignSkill(cardSlot);
			if(null != designSkill) {
                skillCard.setCard(designSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);

				// For example, if getMaxSkillSlot returns 3, skills in cards 4 and 5 are marked
				// prohibited and cards 1 to 3 stay normal.
				int maxSkillSlot = data.getMaxSkillSlot();
				// A skill past the character's slot count marks the skill card as prohibited
				// instead of hiding the skill.
				if(cardSlot > maxSkillSlot) {
					skillCard.setProhibition(true);
				}
			} else {
				// A slot without a skill still gets a card, set with a null skill.
				skillCard.setCard(null, BaseCard.CardType.Skill_Normal, false);
			}
		}

		// The checker gets the design row, grade and this popup; Message calls its check() before
		// allowing a recruit.
		_checkConsumeScript.init(designCharacter, pubCharacter._grade, this);

		_infoOn.gameObject.SetActive(true);
		_infoOff.gameObject.SetActive(false);
	}

	/// <summary>
	/// Most buttons are matched by GameObject name. Character cards are matched by their parent
	/// Grid and carry their slot as their name.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close")) {
			// Close is ignored while an ad is in progress, until OnAds with 0, OnAdsRefresh or
			// OnAdsFail clears isAds.
			if(isAds)
				return;

			PopupManager.Instance.Close(gameObject);
		} else if(btn.gameObject.name.Equals("CharacterGetBtn")) {
			// Checks run in order: no selection, full roster, then cost. Only when all pass does a
			// two-button box ask for confirmation, and OnGet sends the request.
			if(1 > _selectedSlot) {
				string contents = TableManager.String(53528);

				InstanceMsg.Instance.AddMsg(contents, InstanceMsg.Position.Center, 1.0f);
				return;
			}

			if(Global.Instance._GameData.isCharacterFull(0)) {
				string contents = TableManager.String(52740);

				InstanceMsg.Instance.AddMsg(contents, InstanceMsg.Position.Center, 1.0f);
				return;
			}

			CheckConsume.eResult result = _checkConsumeScript.check();
			if(CheckConsume.eResult.result_Completed != result) {
				string contents = TableManager.String(53503);

				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, contents);
				return;
			}

			string message = TableManager.String(53508);
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, message, OnGet);
		} else if(btn.transform.parent.name.Equals("Grid")) {
			int slot = int.Parse(btn.gameObject.name);

			// Clicking the already selected card does nothing; otherwise the old card is
			// deselected before the new one is selected and shown.
			if(slot != _selectedSlot) {
				CharacterCard characterCard = null;

				if(0 != _selectedSlot) {
					characterCard = _selectedSlotButton.transform.GetComponent<CharacterCard>();
					characterCard.Select(false);
				}

				_selectedSlot = slot;
				_selectedSlotButton = btn;

				characterCard = _selectedSlotButton.transform.GetComponent<CharacterCard>();
				characterCard.Select(true);

				UpdateInformation();
			}
		} else if(btn.gameObject.name.Equals("Upgrade")) {
			DesignFacility designFacility = TableManager.Instance.GetFacilityPub();
			Town facility = Global.Instance.GetInventory().GetTownFacility(designFacility._index);

			int targetLevel = TableManager.Instance.GetFacilityMaxLevel(designFacility._index);
			// Upgrading opens only while the facility level is below the table's maximum for this
			// facility.
			if(targetLevel <= facility._level) {
				InstanceMsg.Instance.AddMsg(53554, InstanceMsg.Position.Top, 1.0f);
				return;
			}

			PopupFacilityUpgrade popupFacilityUpgrade = PopupManager.Instance.Show<PopupFacilityUpgrade>(PopupManager.PopupType.FacilityUpgrade, Define.PopupAnimation.Open, true);
			popupFacilityUpgrade.InitPopup(facility._slot);
		} else if(btn.gameObject.name.Equals("Refrash")) {
			 PopupBuySell popupBuySell = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);
			 // The price comes from the PUB_RESETPRICE config, and int.Parse throws if it is not
			 // an integer.
			 popupBuySell.InitPopup(PopupBuySell.eType.pubRefresh, int.Parse(TableManager.Instance.GetGameConfig("PUB_RESETPRICE")), 2);
		} else if(btn.gameObject.name.Equals("Ads")) {
			if(isAds)
				return;
			
			// The flag is set before Show, so further Ads or Close clicks are ignored until a
			// callback resets it.
			isAds = true;
			AdsIntegration.Instance.Show(AdsIntegration.eType.pub_refresh_1hour, OnAds);
		}
        else if (btn.gameObject.name.Equals("AllGetBtn"))
        {
            PopupPubAllGet popupPubAllGet = PopupManager.Instance.Show<PopupPubAllGet>(PopupManager.PopupType.PubAllGet, Define.PopupAnimation.Open, true);
            popupPubAllGet.InitPopup();
        }
	}

	/// <summary>
	/// True from the Ads click until OnAds receives 0, or OnAdsRefresh or OnAdsFail runs.
	/// </summary>
	private bool isAds;

	/// <summary>
	/// Handler of the box OnAds shows for result 2. It sends the same type 5 ads request as a
	/// completed ad and closes the box.
	/// </summary>
	public void OnAdsNotShow(GameObject popupObj, UIButton btn)
	{
		WWWPlayAds www = WebConnector.Instance.Add<WWWPlayAds>();
		www._inputParam._type = 5;
		www.Req();

		MsgBox.Instance.Close(popupObj);
	}

	#region Ads
	public void OnAds(int isShow)
	{
		// Result 0 releases isAds and shows 53603. Result 2 shows 53604 with OnAdsNotShow and
		// keeps isAds set. Any other value sends the type 5 request at once.
		if(0 == isShow) {
			isAds = false;
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53603);
			return;
		}

		if(2 == isShow) {
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53604, OnAdsNotShow);
			return;
		}

		WWWPlayAds www = WebConnector.Instance.Add<WWWPlayAds>();
		www._inputParam._type = 5;
		www.Req();
	}

public void OnAdsRefresh()
{
    // Rebuilds the list with the first card selected, recalculates the Ads button, then releases
    // isAds.
    PubUpdate(true);
    UpdateAdsButton ();
    isAds = false;
}

public void OnAdsFail()
{
    isAds = false;
}
	#endregion

	// Cash 갱신
	public void OnUseCash()
	{
		// Currency labels are refreshed first. If a free update is already due, only a message is
		// shown and nothing is sent.
		UpdateMoneyInfo();

		if(Global.Instance._GameData._inventory.isPubUpdate()) {
			InstanceMsg.Instance.AddMsg(TableManager.String(53560), InstanceMsg.Position.Center, 1.0f);
			return;
		}

		// The price is compared with paid plus event cash. With price 50, 30 cash and 10 event
		// cash (40 total), the quick shop offer via OnNotEnoughCash is shown instead.
		if(int.Parse(TableManager.Instance.GetGameConfig("PUB_RESETPRICE")) > Global.Instance._GameData._cash + Global.Instance._GameData._eventCash) {
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 60010, OnNotEnoughCash);
			return;
		}

		UILabel LabelObject = transform.Find("TopInfo").Find("RefrashLabel").GetComponent<UILabel>();
		LabelObject.text = string.Format(TableManager.String(52602));

		WWWChangePub www = WebConnector.Instance.Add<WWWChangePub>();
		www._inputParam._useCash = true;
		www.Req();
	}

	public void OnNotEnoughCash(GameObject popupObj, UIButton btn)
	{
        // Only Yes opens the cash quick shop, but any button closes the box.
        if (btn.gameObject.name.Equals("Yes"))
        {
            PopupQuickShopList.QuickShop(QuickShopCell.eEffectType.Cash_Quantity);
        }

        MsgBox.Instance.Close(popupObj);
	}

	private void OnGet(GameObject popupObj, UIButton btn)
	{
		// Only Yes sends the recruit request for the selected slot, which is sent as a byte; any
		// button closes the box.
		if(btn.gameObject.name.Equals("Yes")) {
			WWWGachaPubCharacter www = WebConnector.Instance.Add<WWWGachaPubCharacter>();
			www._inputParam._slot = (byte)_selectedSlot;
			www.Req();
		}

		MsgBox.Instance.Close(popupObj);
	}
}
