/*
 * Shows one player-owned supplier essence: its level, name, description, remaining essence, limit
 * time and shield, the defence skill, five defender slots with hide toggles, the fuel count and
 * the manager's production figures. InitPopup builds every widget once and caches the labels and
 * toggle objects that UpdateInformation, UpdateSkill, UpdateBlind and UpdateFuel later rewrite.
 * Update reruns UpdateInformation about once a second after InitPopup sets _initialize. Button
 * presses arrive in Message, which opens sub-popups or queues server requests. The Update methods
 * re-read the essence from the inventory and close the supplier popups when it is gone or owned by
 * another user.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;

public class PopupSupplier : PopupBase
{
	/// <summary>
	/// Set at the end of InitPopup; Update does nothing until then, since UpdateInformation needs
	/// _essence to be assigned.
	/// </summary>
	private bool _initialize;
	protected SkillCardToolTip _skillToolTip;
	private SkillCard _skillCard;
	private UILabel _blindCount;
	private UILabel _materialCount;
	private GameObject _noFuel;
	private Essence _essence;
	private UILabel _timeLabel;

	/// <summary>
	/// Number of hidden defender slots, recounted by InitPopup and UpdateBlind and checked against
	/// _owner._maxBlind before a hide request in Message.
	/// </summary>
	private byte _cntBlind;
	/// <summary>
	/// On and Off objects of the five HideBtn children, indexed by slot minus one; filled in
	/// InitPopup and reused by UpdateBlind, so UpdateBlind must not run first.
	/// </summary>
	private GameObject[] _blindOn = new GameObject[5];
	private GameObject[] _blindOff = new GameObject[5];

	/// <summary>
	/// Must run before Update, UpdateSkill, UpdateBlind or UpdateFuel, since it fills _essence and
	/// the cached labels, toggle objects and NoFuel marker they use.
	/// </summary>
	public void InitPopup(Essence essence, Essence prevEssence, World prevWorld)
    {
        _essence = essence;

        _skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
        // Adds this popup's panel depth to the tooltip's depth, so the tooltip's depth is relative
        // to this panel.
        _skillToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;

        DesignEssenceProduction  essenceData = _essence.GetDesignEssenceProduction();
		GameObject iconResObj = ResManager.GetObject("World/", "Prefab_AreaSupplier");
		GameObject iconObj = NGUITools.AddChild( transform.Find("SupplierIcon").gameObject, iconResObj);
        essenceData.UpdateIcon(iconObj.transform.Find("Supplier"));

        Transform _topTr = transform.Find("SupplierInfo");
		_topTr.Find("LV").GetComponent<UILabel>().text = string.Format(TableManager.String(102113), essenceData._level);
        _topTr.Find("Name").GetComponent<UILabel>().text = TableManager.String(essenceData._name);
        _topTr.Find("Show").Find ("Label").GetComponent<UILabel>().text = TableManager.String(essenceData._shareDescription);

		// Fills the time and shield labels now instead of waiting for the first Update refresh.
		UpdateInformation();

		// Remaining essence and its share of the maximum drive both the text and the slider; for
		// example a maximum of 1000 with _essence at 250 gives remain 750 and percent 0.75.
		long remain = _essence._maxEssence - _essence._essence;
		float percent = (float)remain / _essence._maxEssence;
		_topTr.Find("EssenceSum").Find("Label").GetComponent<UILabel>().text = string.Format(TableManager.String(102105), remain, percent);
		_topTr.Find ("Slider").GetComponent<UISlider>().value = percent;
        _topTr.Find("SliderLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(66108),remain,_essence._maxEssence);

        Transform _centerTr = transform.Find("CharacterInfo");

		UIGrid iconGrid = _centerTr.Find("Buff").Find("SkillCardPosition").Find("Grid").GetComponent<UIGrid>();
		// The skill card is created only when the owner's defence skill has a level-1 entry;
		// otherwise _skillCard stays null until UpdateSkill creates it.
		DesignSkill designSkill = TableManager.Instance.GetLevel1Skill(_essence._owner._defSkill);
		if (designSkill != null)
		{
			GameObject cardResObj = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
			GameObject cardObj = NGUITools.AddChild( iconGrid.gameObject, cardResObj );
			_skillCard = cardObj.GetComponent<SkillCard>();
			_skillCard.setCard( designSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip );
		}

		UIGrid grid = _centerTr.Find("CharacterPosition").Find("Grid").GetComponent<UIGrid>();
		// Five defender slots are read unconditionally, so _owner._defencer must hold at least
		// five entries. Cards are named "1" to "5" after their slot.
		for (int i = 0; i < 5; ++i) {
			EssenceDefencer defencer = _essence._owner._defencer[i];
			// A grade of 0 with a positive id marks a monster defender, looked up by _defSlot; a
			// missing monster falls back to an empty character-style card. Hidden is applied to
			// every monster card.
			if ( defencer._charGrade == 0 && 0 < defencer._charId ) {
				Monster monster = Global.Instance.GetInventory().GetMonsterData(defencer._defSlot);
				GameObject cardObj = NGUITools.AddChild(grid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard"));
				cardObj.name = string.Format("{0}", (i+1));
				MonsterCard monsterCard = cardObj.GetComponent<MonsterCard>();
				if (monster == null) {
					monsterCard.setCard(null, BaseCard.CardType.Character_Essence_Selected, false, null);
				} else {
					monsterCard.setCard(monster, BaseCard.CardType.Monster_Essence_Selected, false, null);
				}

				monsterCard.Hidden( defencer._isBlind );
			} else {
				GameObject cardObj = NGUITools.AddChild(grid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
				cardObj.name = string.Format("{0}", (i+1));
				CharacterCard characterCard = cardObj.GetComponent<CharacterCard>();
				if (defencer._charId < 1) {
					characterCard.setCard(null, BaseCard.CardType.Character_Essence_Selected, false, null);
				} else {
					Character character = Global.Instance.GetInventory().GetCharacterData(defencer._defSlot);
					if (character == null) {
						characterCard.setCard(null, BaseCard.CardType.Character_Essence_Selected, false, null);
					} else {
						characterCard.setCard(character, BaseCard.CardType.Character_Essence_Selected, false, null);
					}

					characterCard.Hidden( defencer._isBlind );
				}
			}
		}

		// Repositions once after all five cards are added, so the grid lays them out together.
		grid.Reposition();

        // Hooks the defender cards to Message, where a button whose grandparent is
        // CharacterPosition opens the defence party popup.
        SceneDirector.BuildButtonMessage(
				grid.gameObject,
				this, "Message"
				);

		// Each HideBtn child "1" to "5" has an On and an Off object, and exactly one is active: On
		// when the slot is hidden. The number of hidden slots becomes _cntBlind.
		_cntBlind = 0;
		for (int i = 0 ; i < 5 ; ++i) {

            EssenceDefencer defencer = _essence._owner._defencer[i];

            Transform _trButton = _centerTr.Find("HideBtn").Find(string.Format("{0}", (i + 1)));
            _blindOn[i] = _trButton.Find("On").gameObject;
            _blindOn[i].SetActive( defencer._isBlind );

            _blindOff[i] = _trButton.Find("Off").gameObject;
            _blindOff[i].SetActive( !defencer._isBlind );

			if ( defencer._isBlind ) {
				_cntBlind++;
			}
		}
		// Shows hidden slots against the owner's limit, e.g. 2 of 3.
		_blindCount = _centerTr.Find("HideCount").Find("Label").GetComponent<UILabel>();
		_blindCount.text = string.Format( TableManager.String( 102505 ), _cntBlind, _essence._owner._maxBlind );

		// All three production figures stay 0 when the inventory has no character for _mngSlot1.
		Character manageCharacter = Global.Instance.GetInventory().GetCharacterData(_essence._owner._manager._mngSlot1);
		long tempSeconds = 0;
		long tempEssence = 0;
		long currentEssence = 0;
		if ( manageCharacter != null ) {
			// Time value: the configured base minus the manager's produce stat divided by a
			// balance value, truncated and floored at 10. With base 600, balance 10 and produce
			// 200 this gives 580.
			double max = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKETIMEVALUE"));
			double statBalance = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKETIMESTATBALANCE"));
			double seconds = max - (manageCharacter.getProduce() / statBalance);
			tempSeconds = (long)Math.Truncate(seconds);
			tempSeconds = Math.Max(10, tempSeconds);
			long original = tempSeconds;
			// Each matching skill subtracts original times (1 - value), so skills stack additively
			// instead of compounding: one skill of value 0.5 on 580 subtracts 290. The industry
			// bonus is also applied to original, and its difference is subtracted.
			List<DesignSkillFunction> skillList = Character.GetSkill(manageCharacter, DesignSkill.eSkill.deploy_essence_production_time_condition, essence.GetDesignEssenceProduction()._type);
			foreach (DesignSkillFunction skill in skillList)
			{
				tempSeconds -= (long)Math.Truncate(original * (1.0f - skill.getValue()));
			}

			long temp = original;
			temp = manageCharacter.CalcIndustryValue((int)temp, DesignIndustry.FunctionType.Essence_Production_Time, 0, false);
			tempSeconds -= original - temp;

			// Accumulation amount: ((1000 + transport stat) / balance) raised to a configured
			// power, truncated. Each skill adds original times (value - 1), the industry bonus
			// adds its difference, and a positive _productionPenalty divides the total. With
			// balance 100, power 2 and transport 0 the base is 100; a 1.2 skill adds 20; a penalty
			// of 2 gives 60.
			double maxStatBalance = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKEMAXSTATBALANCE"));
			double maxCharBalance = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKEMAXCHARACTERBALANCE"));

			double value = Math.Pow((1000 + manageCharacter.getTransport()) / maxStatBalance, maxCharBalance);
			tempEssence = (long)Math.Truncate(value);
			original = tempEssence;
			skillList = Character.GetSkill(manageCharacter, DesignSkill.eSkill.deploy_essence_production_accum_condition, essence.GetDesignEssenceProduction()._type);
			foreach (DesignSkillFunction skill in skillList)
			{
				tempEssence += (long)Math.Truncate(original * (skill.getValue() - 1));
			}

			temp = original;
			temp = manageCharacter.CalcIndustryValue((int)temp, DesignIndustry.FunctionType.Essence_Production_Accum, 0, false);
			tempEssence += temp - original;

			if (0 < essence.GetDesignEssenceProduction()._productionPenalty) {
				tempEssence = (long)Math.Truncate((double)tempEssence/essence.GetDesignEssenceProduction()._productionPenalty);
			}

			// The count amount follows the same steps with the excavate stat and the count skill
			// and industry types; it and tempSeconds are the two values written into EssenceInfo.
			double statBalcance = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKESTATBALANCE"));
			double charBalance = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKECHARACTERBALANCE"));

			value = Math.Pow((1000 + manageCharacter.getExcavate()) / statBalcance, charBalance);
			currentEssence = (long)Math.Truncate(value);
			original = currentEssence;
			skillList = Character.GetSkill(manageCharacter, DesignSkill.eSkill.deploy_essence_production_count_condition, essence.GetDesignEssenceProduction()._type);
			foreach (DesignSkillFunction skill in skillList)
			{
				currentEssence += (long)Math.Truncate(original * (skill.getValue() - 1));
			}

			temp = original;
			temp = manageCharacter.CalcIndustryValue((int)temp, DesignIndustry.FunctionType.Essence_Production_Count, 0, false);
			currentEssence += temp - original;

			if (0 < essence.GetDesignEssenceProduction()._productionPenalty) {
				currentEssence = (long)Math.Truncate((double)currentEssence/essence.GetDesignEssenceProduction()._productionPenalty);
			}
		}

		Transform _infoTr = transform.Find("EssenceInfo");
		_infoTr.Find("TimeLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(102507), tempSeconds);
		_infoTr.Find("AmountLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(102508), currentEssence);
			
		// _noFuel and _materialCount are cached here for UpdateFuel.
		_noFuel = _infoTr.Find("NoFuel").gameObject;
		Transform fuelBtn = _infoTr.Find("Fuel");
		_materialCount = fuelBtn.Find("Label").GetComponent<UILabel>();
		// N0 groups thousands and drops decimals, using the current culture.
		_materialCount.text = string.Format("{0:N0}", _essence._owner._manager._setMaterial);

		Transform trCharacter = _infoTr.Find("CharacterPosition");
		GameObject charObj = NGUITools.AddChild(trCharacter.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
		charObj.name = string.Format("{0}", 1);
		CharacterCard charCharacter = charObj.GetComponent<CharacterCard>();
		if ( manageCharacter == null ) {
			charCharacter.setCard(null, BaseCard.CardType.Character_Essence_Selected, false, null);
		} else {
			// The card gets a new Character carrying only design id, grade, level and enchant
			// level, with _isCondition forced true, rather than the inventory object itself.
			Character character = new Character();
			character._designId = manageCharacter._designId;
			character._grade = manageCharacter._grade;
			character._level = manageCharacter._level;
			character._enchantLevel = manageCharacter._enchantLevel;
			character._isCondition = true;

			charCharacter.setCard(character, BaseCard.CardType.Character_Essence_Selected, false, null);
		}

		// Hooks the manager card to Message. Its parent is CharacterPosition directly, which
		// Message tells apart from the defender cards one level deeper; it answers with the
		// character popup.
		SceneDirector.BuildButtonMessage(
			trCharacter.gameObject,
			this, "Message"
		);

        // Marks the cached widgets ready, which turns on Update's per-second refresh.
        _initialize = true;

        // A fuel count below 1 shows the NoFuel marker; activeSelf is checked so SetActive is
        // called only on a real change. UpdateFuel repeats this rule.
        if (1 > _essence._owner._manager._setMaterial)
        {
            if (!_noFuel.activeSelf)
                _noFuel.SetActive(true);
        }
        else
        {
            if (_noFuel.activeSelf)
                _noFuel.SetActive(false);
        }

		// The defence effect popup opens only when a previous essence is given and its owner's
		// _getDefence is positive, and it receives that value.
		if (prevEssence != null && 0 < prevEssence._owner._getDefence) {
			PopupFXSupplierDefense popup = PopupManager.Instance.Show<PopupFXSupplierDefense>( PopupManager.PopupType.FX_SupplierDefense, Define.PopupAnimation.Open, true );
			popup.InitPopup( prevEssence._owner._getDefence );
		}

		// The pending occupy index is cleared before the defence party popup opens, so it opens
		// once for that index and not on every later build of this popup.
		if ( 0 < Global.Instance._GameData._occupyEssenceIdx ) {
			Global.Instance._GameData._occupyEssenceIdx = 0;

			PopupSupplierDefenseParty partyPopup = PopupManager.Instance.Show<PopupSupplierDefenseParty>( PopupManager.PopupType.SupplierDefenseParty, Define.PopupAnimation.Open, true );
			partyPopup.InitPopup( _essence, true );
		}

		Tutorial.CheckTutorial(DesignTutorial.Group.FirstEssence, null);
	}

	/// <summary>
	/// Whole second of Time.time at the last refresh; -1 means none yet, so the first frame after
	/// init refreshes at once.
	/// </summary>
	private int prevSeconds = -1;
	void Update()
	{
		if ( false == _initialize ) {
			return;
		}

		// 현재 초가 변경되었을때만 흘러내리는 판으로 숫자가 움직이도록 한다
		if ( -1 == prevSeconds || 1 <= (int)Math.Truncate(Time.time) - prevSeconds ) {
			prevSeconds = (int)Math.Truncate(Time.time);
		} else {
			return;
		}

		UpdateInformation();
	}

	//	Information Update
	public void UpdateInformation(Essence essence = null)
    {
        // Passing an essence replaces the cached one; Update passes none and keeps the current
        // _essence.
        if (null != essence)
        {
            _essence = essence;
        }

        // 남은시간
        System.DateTime cur = System.DateTime.UtcNow.AddHours(9);
        // Remaining time is measured against UTC shifted by nine hours, so _limitTime is compared
        // in that offset. Only the largest whole unit is shown: 1 day 5 hours shows 1 day, 23
        // hours 59 minutes shows 23 hours, and anything under a minute, including a limit already
        // passed, shows the fixed string.
        TimeSpan remain = _essence._limitTime - cur;
        string text = string.Empty;
        if (1.0f <= remain.TotalDays)
        {
            // 2 일
           text = string.Format(TableManager.String(102106), (int)(remain.TotalDays));
           
        }
        else if (1.0f <= remain.TotalHours)
        {
            // 3 시간 
            text = string.Format(TableManager.String(102107), (int)(remain.TotalHours));
        }
        else if (1.0f <= remain.TotalMinutes)
        {
            //4 (분)
            text = string.Format(TableManager.String(102108), (int)(remain.TotalMinutes));
        }
        else
        {
            //5 한정시간이 얼마 남지 않았습니다.
            text = TableManager.String(102109);
        }

        // Found once and cached, since this method runs every second.
        if (null == _timeLabel)
        {
            Transform _topTr = transform.Find("SupplierInfo");
            _timeLabel = _topTr.Find("TimeLabel").GetComponent<UILabel>();
        }
        _timeLabel.text = text;

		// A negative span means _protectionTime has passed. Otherwise the largest unit is shown:
		// whole total hours, then the minutes component, then the seconds component, so 45 minutes
		// 30 seconds shows 45.
		UILabel label = transform.Find("SupplierInfo").Find("ShieldLabel").Find("Label").GetComponent<UILabel>();
		TimeSpan sheild = _essence._protectionTime - System.DateTime.UtcNow.AddHours(9);
		if ( 0 > sheild.TotalMilliseconds ) {
			label.text = TableManager.String(102535); // "[5c5c5c]방패가 없습니다"
		} else if ( 1 <= sheild.TotalHours ) {
			label.text = string.Format( TableManager.String(102515), (int)sheild.TotalHours );
		} else if ( 1 <= sheild.TotalMinutes ) {
			label.text = string.Format( TableManager.String(102516), sheild.Minutes );
		} else {
			label.text = string.Format( TableManager.String(102517), sheild.Seconds );
		}
	}

    //	Update Ui
    public void UpdateSkill()
    {
        // Re-reads the world and essence by _idx before touching the UI. If either is gone or the
        // owner is another user, a one-button box whose handler OnUpdateEssence closes the
        // supplier popups is shown, and a refresh request is queued when the world is still known.
        // UpdateBlind and UpdateFuel use the same guard.
        World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
        _essence = Global.Instance.GetInventory().GetEssence(_essence._idx);
        if (world == null || _essence == null
            || Global.Instance._GameData._userId != _essence._owner._userId)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
            if (world != null)
            {
                WWWUpdateEssence cPacket = WebConnector.Instance.Add<WWWUpdateEssence>();
                cPacket._inputParam._worldIdx = world._idx;
                cPacket._inputParam._worldId = world._worldId;
                cPacket.Req();
            }
            return;
        }

        DesignSkill designSkill = TableManager.Instance.GetLevel1Skill(_essence._owner._defSkill);
        if (designSkill != null)
        {
            // _skillCard is created here if InitPopup did not create one.
            if (_skillCard == null)
            {
                GameObject gridObj = transform.Find("CharacterInfo").Find("Buff").Find("SkillCardPosition").Find("Grid").gameObject;
                _skillCard = NGUITools.AddChild(gridObj, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard")).GetComponent<SkillCard>();
            }
            // setCard runs on new and existing cards alike, so a changed defence skill replaces
            // the one shown.
            _skillCard.setCard(designSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
        }
    }

	//	Update Ui
	public void UpdateBlind()
	{
        World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
        _essence = Global.Instance.GetInventory().GetEssence(_essence._idx);
        if (world == null || _essence == null
            || Global.Instance._GameData._userId != _essence._owner._userId)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
            if (world != null)
            {
                WWWUpdateEssence cPacket = WebConnector.Instance.Add<WWWUpdateEssence>();
                cPacket._inputParam._worldIdx = world._idx;
                cPacket._inputParam._worldId = world._worldId;
                cPacket.Req();
            }
            return;
        }

		// Same recount as InitPopup, reusing the cached _blindOn and _blindOff objects.
		_cntBlind = 0;
		for (int i = 0 ; i < 5 ; ++i) {
            EssenceDefencer defencer = _essence._owner._defencer[i];

            _blindOn[i].SetActive(defencer._isBlind);
            _blindOff[i].SetActive(!defencer._isBlind);

			if ( defencer._isBlind ) {
				_cntBlind++;
			}
		}
		_blindCount.text = string.Format( TableManager.String( 102505 ), _cntBlind, _essence._owner._maxBlind );
	}

	public void UpdateFuel()
    {
        World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
        _essence = Global.Instance.GetInventory().GetEssence(_essence._idx);
        if (world == null || _essence == null
            || Global.Instance._GameData._userId != _essence._owner._userId)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
            if (world != null)
            {
                WWWUpdateEssence cPacket = WebConnector.Instance.Add<WWWUpdateEssence>();
                cPacket._inputParam._worldIdx = world._idx;
                cPacket._inputParam._worldId = world._worldId;
                cPacket.Req();
            }
            return;
        }
        // Rewrites the fuel count and the NoFuel marker with the same below-1 rule as InitPopup.
        _materialCount.text = string.Format("{0:N0}", _essence._owner._manager._setMaterial);

        if (1 > _essence._owner._manager._setMaterial)
        {
            if (!_noFuel.activeSelf)
                _noFuel.SetActive(true);
        }
        else
        {
            if (_noFuel.activeSelf)
                _noFuel.SetActive(false);
        }
    }

    /// <summary>
    /// Closes the supplier, old supplier, buff and fuel popups by type, then the message box that
    /// invoked this handler.
    /// </summary>
    public void OnUpdateEssence(GameObject popupObj, UIButton btn)
    {
        PopupManager.Instance.Close(PopupManager.PopupType.Supplier, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierBuff, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierFuel, Define.PopupAnimation.Close);
        MsgBox.Instance.Close(popupObj);
        return;
    }

    /// <summary>
    /// Queues the request to extend the hide limit for _essence in its world; a missing world shows
    /// the same box as the update guard instead.
    /// </summary>
    public void SendExtendHide() {
		World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
        if (world == null)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
            return;
        }

		WWWExtendEssenceHide cPacket2 = WebConnector.Instance.Add<WWWExtendEssenceHide>();
		cPacket2._inputParam._worldIdx = world._idx;
		cPacket2._inputParam._worldId = world._worldId;
		cPacket2._inputParam._essenceId = _essence._essenceId;
		cPacket2.Req();
	}

    /// <summary>
    /// Dispatches on the pressed button's own name or on its parent or grandparent name. The first
    /// matching branch wins, so the order matters for any button that could match more than one.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") ||
			btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
		else if ( btn.gameObject.name.Equals("Cancel") ) {
			// Giving up asks for confirmation first; OnCancel acts on the answer.
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 102656, OnCancel);
		}
        else if (btn.transform.parent.name.Equals("Buff"))
        {
            PopupSupplierBuff popup = PopupManager.Instance.Show<PopupSupplierBuff>(PopupManager.PopupType.SupplierBuff, Define.PopupAnimation.Open, true);
            popup.InitPopup(_essence);
        }
		else if (btn.transform.parent.parent.name.Equals("HideBtn"))
		{
			// The parent name is the slot 1 to 5, and the button name gives the current state,
			// since On is active when the slot is hidden. Hiding (pressing Off) is refused once
			// _cntBlind reaches _maxBlind, while unhiding skips that check. The request carries
			// only the slot, not the direction.
			int nSlot = int.Parse(btn.transform.parent.name);
			bool bOn = btn.transform.name.Equals("On");

			if ( false == bOn && _cntBlind >= _essence._owner._maxBlind ) {
				InstanceMsg.Instance.AddMsg(102652, InstanceMsg.Position.Top, 1f);
				return;
			}

            World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
            if (world == null)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
                return;
            }

			WWWHideEssenceDefencer cPacket2 = WebConnector.Instance.Add<WWWHideEssenceDefencer>();
			cPacket2._inputParam._worldIdx = world._idx;
			cPacket2._inputParam._worldId = world._worldId;
			cPacket2._inputParam._slot = (byte)nSlot;
			cPacket2._reqButton = btn;
			cPacket2.Req();
		}
		else if (btn.transform.parent.name.Equals("HideCount"))
		{
			// Extension is refused when the price list has fewer entries than the current limit or
			// the limit is already 5. Otherwise the price is the entry at _maxBlind - 1, so a
			// limit of 2 uses the second price, and a buy popup opens with it.
			DesignEssenceProduction design = _essence.GetDesignEssenceProduction();
			if (design._hiddenExtendPrice.Count < _essence._owner._maxBlind || 5 <= _essence._owner._maxBlind )
			{
				InstanceMsg.Instance.AddMsg(102658, InstanceMsg.Position.Top, 1.0f);
				return;
			}
			int extendPrice = design._hiddenExtendPrice[_essence._owner._maxBlind-1];

			PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>( PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true );
			popup.InitPopup(PopupBuySell.eType.extendEssenceHide, extendPrice, 1);
		}
		else if (btn.transform.parent.parent.name.Equals("CharacterPosition"))
		{
			PopupSupplierDefenseParty popup = PopupManager.Instance.Show<PopupSupplierDefenseParty>( PopupManager.PopupType.SupplierDefenseParty, Define.PopupAnimation.Open, true );
			popup.InitPopup(_essence, false);
		}
		else if (btn.transform.parent.name.Equals("CharacterPosition"))
		{
			PopupSupplierCharacter popup = PopupManager.Instance.Show<PopupSupplierCharacter>( PopupManager.PopupType.SupplierCharacter, Define.PopupAnimation.Open, true );
			popup.InitPopup(_essence);
		}
        else if (btn.gameObject.name.Equals("FuelBtn"))
        {
            PopupSupplierFuel popup = PopupManager.Instance.Show<PopupSupplierFuel>(PopupManager.PopupType.SupplierFuel, Define.PopupAnimation.Open, true);
            popup.InitPopup(_essence);
        }
		else if (btn.gameObject.name.Equals("Shield"))
		{
			PopupSupplierShieldShop popup = PopupManager.Instance.Show<PopupSupplierShieldShop>( PopupManager.PopupType.SupplierShieldShop, Define.PopupAnimation.Open, true );
			popup.InitPopup(_essence);
		}
	}

	/// <summary>
	/// Only Yes sends the give-up request, flagged as the essence owner, and only when the world is
	/// still found; the message box closes for either answer.
	/// </summary>
	public void OnCancel(GameObject popupObj, UIButton btn) {
		if ( btn.gameObject.name.Equals("Yes") ) {
			World currWorld = Global.Instance.GetInventory().GetWorldByEssenceIdx( _essence._idx );
			if ( currWorld != null ) {
				WWWGiveUpEssence cPacket = WebConnector.Instance.Add<WWWGiveUpEssence>();
				cPacket._inputParam._worldIdx = currWorld._idx;
				cPacket._inputParam._worldId = currWorld._worldId;
				cPacket._inputParam._isEssenceOwner = true;
				cPacket.Req();
			}
		}

		MsgBox.Instance.Close(popupObj);
	}
}
