/*
 * Builds a popup that shows one supplier essence before the player attacks it, and handles the
 * attack and give-up buttons. InitPopup must run first: it stores the essence, fills the supplier,
 * defender, skill and resource widgets, then sets a flag that lets Update refresh the countdown
 * labels about once per second through UpdateInformation. Message routes button presses by the
 * button object's name. Occupy opens the battle popup for this essence, and Cancel asks for
 * confirmation before OnCancel sends a give-up request.
 */
using UnityEngine;
using System;

public class PopupSupplierOccupy : PopupBase
{
	private bool _initialize;

	protected SkillCardToolTip _skillToolTip;
	private Essence _essence;

	private UILabel _timeLabel;
	/// <summary>
	/// Whole-second value of Time.time at the last refresh, or -1 before the first refresh.
	/// </summary>
	private int prevSeconds = -1;

	public void InitPopup(Essence essence, Essence prevEssence, World prevWorld)
	{
		_essence = essence;
		// A new tooltip component is added on each call, and its depth is offset by this popup's
		// panel depth.
		_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
		_skillToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;

		// The message is queued only if all of these hold: a previous essence exists, the world
		// records a last owner, that owner is not the local user, and that owner is not the
		// previous essence's owner.
		if (prevEssence != null
			// 전 world정보로 전에 누가 점령중이였는지 구한다 ( 내 정보면 또는 이미 공개된 월드이면 안띄움 )
			&& prevWorld._findEssenceLastOwner > 0
			&& prevWorld._findEssenceLastOwner != Global.Instance._GameData._userId
			&& prevWorld._findEssenceLastOwner != prevEssence._owner._userId)
		{
			InstanceMsg.Instance.AddMsg(102654);
		}

		DesignEssenceProduction designProduction = _essence.GetDesignEssenceProduction();

		GameObject AreaSupplier = ResManager.GetObject("World/", "Prefab_AreaSupplier");
		GameObject SupplierObj = NGUITools.AddChild(transform.Find("SupplierIcon").gameObject, AreaSupplier);
		designProduction.UpdateIcon(SupplierObj.transform.Find("Supplier"));

		Transform SupplierInfo = transform.Find("SupplierInfo");
		SupplierInfo.Find("LV").GetComponent<UILabel>().text = string.Format(TableManager.String(102113), designProduction._level);
		SupplierInfo.Find("Name").GetComponent<UILabel>().text = TableManager.String(designProduction._name);
		SupplierInfo.Find("Owner").GetComponent<UILabel>().text = (0 < essence._owner._userId) ? string.Format(TableManager.String(102103), _essence._owner._userName) : TableManager.String(8201);

		UpdateInformation();

		// Example: with a max of 1000 and 250 essence, diff is 750 and perc is 0.75, which sets
		// both the label and the slider fill.
		long diff = essence._maxEssence - essence._essence;
		float perc = diff / (float)essence._maxEssence;

		SupplierInfo.Find("EssenceSum").Find("Label").GetComponent<UILabel>().text = string.Format(TableManager.String(102105), diff, perc);
		SupplierInfo.Find("Slider").GetComponent<UISlider>().value = perc;
        
		SupplierInfo.Find("SliderLabel").GetComponent<UILabel >().text = string.Format(TableManager.String(66108), diff, essence._maxEssence);

		#region bs code
		// An unowned essence (user id 0) gets its defence filled from the production design: the
		// first buff skill and up to five defender slots.
		if (_essence._owner._userId == 0)
		{
			_essence._owner._defSkill = designProduction._buffSkillList[0];

			for (int i = 0; i < 5; ++i)
			{
				int chkId = 0;
				// Slots past the end of the design monster list get id 0. For example, with three
				// monsters, slots 3 and 4 stay empty.
				if (i + 1 <= designProduction._defenseMonsterList.Count)
				{
					chkId = designProduction._defenseMonsterList[i];
				}

				_essence._owner._defencer[i]._defSlot = 0;
				// _isMon ends up true only for empty slots (id 0) and false whenever a monster id
				// is present.
				_essence._owner._defencer[i]._isMon = (0 < chkId) ? false : true;
				_essence._owner._defencer[i]._isBlind = false;
				_essence._owner._defencer[i]._charId = chkId;
				_essence._owner._defencer[i]._charGrade = 0;
				_essence._owner._defencer[i]._charLv = 0;
				_essence._owner._defencer[i]._charEnchantLv = 0;
			}
		}
		#endregion

		Transform charInfo = transform.Find("CharacterInfo");
		UIGrid dungeonBuffGrid = charInfo.Find("DungeonBuff").Find("SkillCardPosition").Find("Grid").GetComponent<UIGrid>();

		// The buff skill card is added only when the level-1 skill lookup returns a result.
		DesignSkill designSkill = TableManager.Instance.GetLevel1Skill(_essence._owner._defSkill);
		if (designSkill != null)
		{
			GameObject SkillObj = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
			GameObject SkillChild = NGUITools.AddChild(dungeonBuffGrid.gameObject, SkillObj);
			SkillCard _skillCard = SkillChild.GetComponent<SkillCard>();
			_skillCard.setCard(designSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
		}

		UIGrid characterGrid = charInfo.Find("CharacterPosition").Find("Grid").GetComponent<UIGrid>();

		for (int i = 0; i < 5; ++i)
		{
			EssenceDefencer defenser = _essence._owner._defencer[i];
			// Grade 0 with a positive id is drawn as a monster card, so the unowned defaults above
			// always show as monsters. Every other slot gets a character card.
			if (defenser._charGrade == 0
				&& 0 < defenser._charId)
			{
				GameObject monsterObj = NGUITools.AddChild(characterGrid.gameObject
															, ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard"));
				MonsterCard monsterCard = monsterObj.GetComponent<MonsterCard>();

				Monster monster = new Monster();
				monster._designId = defenser._charId;
				monster._enchantLevel = defenser._charEnchantLv;
				monster._isCondition = true;

				if (defenser._isBlind)
				{
					monsterCard.setCard(null, BaseCard.CardType.Monster_Essence_Occupy_Selected, false, null);
					monsterCard.Hide(true);
				}
				else
				{
					monsterCard.setCard(monster, BaseCard.CardType.Monster_Essence_Occupy_Selected, false, null);
				}
			}
			else
			{
				GameObject characterObj = NGUITools.AddChild(characterGrid.gameObject
															, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
				CharacterCard characterCard = characterObj.GetComponent<CharacterCard>();

				// Ids below 1 give an empty character card. Blind slots still get a card, but it
				// is set with null data and hidden.
				if (defenser._charId < 1)
				{
					characterCard.setCard(null, BaseCard.CardType.Character_Normal, false, null);
				}
				else
				{
					Character chk = new Character();
					chk._designId = defenser._charId;
					chk._grade = defenser._charGrade;
					chk._level = defenser._charLv;
					chk._enchantLevel = defenser._charEnchantLv;
					chk._honorVestiture0 = defenser._honorVestiture0;
					chk._honorVestiture1 = defenser._honorVestiture1;
					chk._honorVestiture2 = defenser._honorVestiture2;
					chk._honorVestiture3 = defenser._honorVestiture3;
					chk._honorVestiture4 = defenser._honorVestiture4;
					chk._honorVestiture5 = defenser._honorVestiture5;
					chk._isCondition = true;

					if (defenser._isBlind)
					{
						characterCard.setCard(null, BaseCard.CardType.Character_Essence_Occupy_Selected, false, null);
						characterCard.Hide(true);
					}
					else
					{
						characterCard.setCard(chk, BaseCard.CardType.Character_Essence_Occupy_Selected, false, null);
					}
				}
			}
		}

		// Called once after all five cards are added, so the grid lays them out together.
		characterGrid.Reposition();

		Transform essenceInfo = transform.Find("EssenceInfo");
		UISprite icon = essenceInfo.Find("Icon").GetComponent<UISprite>();

		icon.atlas = _essence.GetEssenceAtlas();
		icon.spriteName = _essence.GetEssenceSpriteName();

		// N0 formatting adds group separators and drops decimals.
		essenceInfo.Find("KeepResource").Find("Label").GetComponent<UILabel>().text = string.Format("{0:N0}", essence._owner._manager._getEssence);
		// The plunder amount is the stored essence times a config factor, rounded down. For
		// example, 1000 with a factor of 0.3 shows 300.
		essenceInfo.Find("OccupyResource").Find("Label").GetComponent<UILabel>().text = string.Format("{0:N0}", System.Math.Floor(essence._owner._manager._getEssence * System.Convert.ToSingle(TableManager.Instance.GetGameConfig("ESSENSPRODUCTION_PLUNDERVALUE"))));

		// 보관함 & 소유에 설정된 아이템이 있는지 체크
		if( essence._owner._manager._setMaterial > 0 && 0 < essence._owner._manager._mngSlot1 )
		{
			// Both the set material and the first slot must be positive. If either is zero, the
			// other label is used.
			essenceInfo.Find("StaticLabel").GetComponent<UILabel>().text = TableManager.String(102203);
		}
		else
		{
			essenceInfo.Find("StaticLabel").GetComponent<UILabel>().text = TableManager.String(102204);
		}

		// Set only at the end, so Update does nothing until the popup is fully built.
		_initialize = true;

		Tutorial.CheckTutorial(DesignTutorial.Group.FindEssence);
	}

	void Update()
	{
		if (_initialize == false) return;

		// Example: a refresh at Time.time 10.7 stores 10. At 10.99 the difference is 0 and the
		// call returns. At 11.01 the difference is 1, so the labels refresh.
		if (prevSeconds == -1 || 1 <= (int)System.Math.Truncate(Time.time) - prevSeconds)
			prevSeconds = (int)System.Math.Truncate(Time.time);
		else
			return;

		UpdateInformation();
	}

	public void UpdateInformation()
	{
		// The current time is UTC shifted by nine hours, the same offset used for the protection
		// checks below and in Message.
		DateTime currDate = DateTime.UtcNow.AddHours(9);
		TimeSpan diffSpan = _essence._limitTime - currDate;
		string timeStr = string.Empty;

		// Shows the largest unit that reaches at least 1, truncated. For example, 1 day 5 hours
		// shows 1 day, and 50 minutes shows 50. Under a minute, or already past, falls through to
		// the last string.
		if (1 <= diffSpan.TotalDays) timeStr = string.Format(TableManager.String(102106), (int)diffSpan.TotalDays);
		else if (1 <= diffSpan.TotalHours) timeStr = string.Format(TableManager.String(102107), (int)diffSpan.TotalHours);
		else if (1 <= diffSpan.TotalMinutes) timeStr = string.Format(TableManager.String(102108), (int)diffSpan.TotalMinutes);
		else timeStr = TableManager.String(102109);

		// The time label is looked up once and cached. The shield label is looked up on every
		// call.
		if (null == _timeLabel)
		{
			Transform SupplierInfo = transform.Find("SupplierInfo");
			_timeLabel = SupplierInfo.Find("TimeLabel").GetComponent<UILabel>();
		}

		_timeLabel.text = timeStr;


		//----------------------------------------------
		// 정찰실패 보호막
		UILabel protectionLabel = transform.Find("SupplierInfo").Find("ShieldLabel").Find("Label").GetComponent<UILabel>();

		TimeSpan leftTime = _essence._protectionTime - DateTime.UtcNow.AddHours(9);

		// A negative span means protection has already ended.
		if (leftTime.TotalMilliseconds < 0)
		{
			protectionLabel.text = TableManager.String(102535);
		}
		else if (leftTime.TotalHours >= 1)
		{
			protectionLabel.text = string.Format(TableManager.String(102515), (int)leftTime.TotalHours);
		}
		else if (leftTime.TotalMinutes >= 1)
		{
			// Below one hour, the Minutes and Seconds components equal the remaining whole minutes
			// and seconds.
			protectionLabel.text = string.Format(TableManager.String(102516), leftTime.Minutes);
		}
		else
		{
			protectionLabel.text = string.Format(TableManager.String(102517), leftTime.Seconds);
		}
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("No") || 
			btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("Cancel"))
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 102656, OnCancel);
		}
		else if (btn.gameObject.name.Equals("Occupy"))
		{
			// Attacking stays blocked until five seconds after protection ends. For example, if
			// protection ends at 12:00:00, the button is refused through 12:00:05.
			if (_essence._protectionTime.AddSeconds(5) >= DateTime.UtcNow.AddHours(9))
			{
				InstanceMsg.Instance.AddMsg(102308);	//공격 불가 지역입니다.
				return;
			}

			// An essence holding less than 1 stored essence cannot be occupied.
			if (_essence._owner._manager._getEssence < 1)
			{
				InstanceMsg.Instance.AddMsg(53705);
				return;
			}

            // The battle popup is opened and given this essence before this popup closes itself.
            PopupBattle pop = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle, Define.PopupAnimation.Open, true);
			pop.InitOccupyEssencePopup(_essence);
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}

	/// <summary>
	/// Callback for the confirmation box. Only "Yes" sends the give-up request, and only when a
	/// world holding this essence index is found. The box is closed in every case.
	/// </summary>
	public void OnCancel(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			World worldChk = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
			if (null != worldChk)
			{
				WWWGiveUpEssence web = WebConnector.Instance.Add<WWWGiveUpEssence>();
				web._inputParam._worldIdx = worldChk._idx;
				web._inputParam._worldId = worldChk._worldId;
				// The request is always sent with _isEssenceOwner set to false.
				web._inputParam._isEssenceOwner = false;
				web.Req();
			}
		}

		MsgBox.Instance.Close(popupObj);
	}
}
