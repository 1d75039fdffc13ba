/*
 * Runs the popup that assigns one character as manager of an essence production site and previews
 * what that character would produce. InitPopup builds a character list and an info card, then
 * preselects the current manager if one is set. Each pick in the list goes through SelectCharacter
 * into the shared _infoCharacter field, and UpdateCharacterInfo redraws the job stats and the
 * production estimates from it. The "Setting" button sends a deploy request that keeps the site's
 * defenders and changes only the manager slot.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupSupplierCharacter : PopupBase
{
	/// <summary>
	/// List of the player's characters; SelectCharacter is its selection callback, and the card
	/// button uses it to clear a selection.
	/// </summary>
	private CharacterList _listScript;
	/// <summary>
	/// Character currently shown and the one "Setting" submits as manager; null means no manager is
	/// chosen.
	/// </summary>
	private Character _infoCharacter;
	/// <summary>
	/// Large card showing _infoCharacter; its button routes to Message under the name
	/// "CharacterSpine".
	/// </summary>
	private CharacterCard _infoCard;
	/// <summary>
	/// Root of the job label, the three stat rows and the card holder, found once in InitPopup;
	/// UpdateCharacterInfo needs it, so InitPopup must run first.
	/// </summary>
	private Transform _charRoot;

	/// <summary>
	/// Essence site being edited; its owner supplies the current manager and defenders, and its
	/// production design supplies skill types and the penalty.
	/// </summary>
	private Essence _essence;

	public void InitPopup(Essence essence)
	{
		_essence = essence;

		GameObject listObj;
		listObj = NGUITools.AddChild(transform.Find("PositionCharacterList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList"));
		listObj.name = "CharacterList";	// gameObject name standardization

		_charRoot = transform.Find("Character");


		GameObject tempObj;
		tempObj = NGUITools.AddChild(_charRoot.Find("Card").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
		// Message matches on this exact name to release the list selection, so renaming the object
		// breaks that branch.
		tempObj.name = "CharacterSpine";
		SceneDirector.BuildButtonMessage(tempObj, this, "Message");
		_infoCard = tempObj.GetComponent<CharacterCard>();

		_listScript = listObj.AddComponent<CharacterList>();
		_listScript.init(BaseCard.CardType.Character_Essence_SelectItem, 
										5,
										1,
										SelectCharacter,
										true,
										0,
										_essence._idx,
										0,
										0);
		_listScript._isCheckNewMark = true;
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		// Adds the list panel's own depth to the popup's depth, so the scroll view draws above
		// this popup and keeps its own relative order.
		_listScript.getScrollView().panel.depth = panel.depth + _listScript.getScrollView().panel.depth;

		// A manager slot of 0 means no manager is assigned, so nothing is preselected and the
		// popup opens in its "NoCharacter" state.
		if (_essence._owner._manager._mngSlot1 > 0)
		{
			_listScript.SelectListFromObjectIdx(_essence._owner._manager._mngSlot1);
		}

		UpdateCharacterInfo();
	}

	/// <summary>
	/// Picking the character that is already shown clears the selection: with character 7 shown,
	/// clicking 7 again sets _infoCharacter to null, while clicking 9 shows 9.
	/// </summary>
	public void SelectCharacter(UIButton btn, BaseObject data)
	{
		Character old = _infoCharacter;

		_infoCharacter = data as Character;
		if (old != null && old._idx == _infoCharacter._idx)
		{
			_infoCharacter = null;
		}

		UpdateCharacterInfo();
	}

	/// <summary>
	/// Redraws the panel from _infoCharacter: a null character hides every stat row and blanks the
	/// estimates, and any other character gets three job-specific stat rows and the three
	/// production estimates.
	/// </summary>
	public void UpdateCharacterInfo()
	{
		UILabel jobLabel = _charRoot.Find("Job").GetComponent<UILabel>();
		if (_infoCharacter == null)
		{
			transform.Find("NoCharacter").gameObject.SetActive(true);
			transform.Find("EssenceInfo").gameObject.SetActive(false);

			jobLabel.text = string.Empty;
			_charRoot.Find("StaticLabel1").Find("Stat1").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel1").Find("PlusStat1").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel2").Find("Stat2").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel2").Find("PlusStat2").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel3").Find("Stat3").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel3").Find("PlusStat3").gameObject.SetActive(false);
			_infoCard.setCard(null, BaseCard.CardType.Character_Essence_Selected, false, null);

			Transform essenceInfoTrans = transform.Find("EssenceInfo");
			essenceInfoTrans.Find("TimeLabel").GetComponent<UILabel>().text = string.Empty;
			essenceInfoTrans.Find("AmountLabel").GetComponent<UILabel>().text = string.Empty;
			essenceInfoTrans.Find("MaxLabel").GetComponent<UILabel>().text = string.Empty;
			return;
		}

		transform.Find("NoCharacter").gameObject.SetActive(false);
		transform.Find("EssenceInfo").gameObject.SetActive(true);
		DesignCharacter data = TableManager.Instance.GetDesignCharacter(_infoCharacter._designId);
		DesignCharacterJob job = TableManager.Instance.GetDesignCharacterJob(data._job);
		jobLabel.text = string.Format("{0}", TableManager.String(job._name));

		// Each of the three rows shows a base stat and, only when the current value exceeds the
		// base, a "+ N" bonus; job type 1 uses HP/attack/defense, 2 uses mobility/lucky/search, 3
		// uses produce/excavate/transport.
		UILabel statLabel = null;
		UILabel statLabelValue = null;
		UILabel plusStat = null;
		statLabel = _charRoot.Find("StaticLabel1").GetComponent<UILabel>();
		statLabel.gameObject.SetActive(true);
		statLabelValue = statLabel.transform.Find("Stat1").GetComponent<UILabel>();
		statLabelValue.gameObject.SetActive(true);
		plusStat = statLabel.transform.Find("PlusStat1").GetComponent<UILabel>();
		plusStat.gameObject.SetActive(true);
		if (job._type == 1)
		{
			statLabel.text = TableManager.String(25004);
			statLabelValue.text = string.Format("{0:N0}", _infoCharacter.getHpBase());
			int plus = _infoCharacter.getHp() - _infoCharacter.getHpBase();
			// Zero or negative bonuses hide the plus label, so a stat of 120 over base 100 shows
			// "+ 20", while 100 over 100 shows nothing.
			if (0 < plus)
			{
				plusStat.text = "+ " + string.Format("{0:N0}", plus);
				plusStat.gameObject.SetActive(true);
			}
			else
			{
				plusStat.gameObject.SetActive(false);
			}
		}
		else if (job._type == 2)
		{
			statLabel.text = TableManager.String(25008);
			statLabelValue.text = string.Format("{0:N0}", _infoCharacter.getMobilityBase());
			int plus = _infoCharacter.getMobility() - _infoCharacter.getMobilityBase();
			if (0 < plus)
			{
				plusStat.text = "+ " + string.Format("{0:N0}", plus);
				plusStat.gameObject.SetActive(true);
			}
			else
			{
				plusStat.gameObject.SetActive(false);
			}
		}
		else if (job._type == 3)
		{
			statLabel.text = TableManager.String(25011);
			statLabelValue.text = string.Format("{0:N0}", _infoCharacter.getProduceBase());
			int plus = _infoCharacter.getProduce() - _infoCharacter.getProduceBase();
			if (0 < plus)
			{
				plusStat.text = "+ " + string.Format("{0:N0}", plus);
				plusStat.gameObject.SetActive(true);
			}
			else
			{
				plusStat.gameObject.SetActive(false);
			}
		}

		statLabel = _charRoot.Find("StaticLabel2").GetComponent<UILabel>();
		statLabel.gameObject.SetActive(true);
		statLabelValue = statLabel.transform.Find("Stat2").GetComponent<UILabel>();
		statLabelValue.gameObject.SetActive(true);
		plusStat = statLabel.transform.Find("PlusStat2").GetComponent<UILabel>();
		plusStat.gameObject.SetActive(true);
		if (job._type == 1)
		{
			// Type-1 jobs pick one of two captions for the attack row from the design's attack
			// type; the value shown is the same attack stat either way.
			if (data._attackType == 1)
			{
				statLabel.text = TableManager.String(25005);
			}
			else
			{
				statLabel.text = TableManager.String(25006);
			}
			statLabelValue.text = string.Format("{0:N0}", _infoCharacter.getAttackBase());
			int plus = _infoCharacter.getAttack() - _infoCharacter.getAttackBase();
			if (0 < plus)
			{
				plusStat.text = "+ " + string.Format("{0:N0}", plus);
				plusStat.gameObject.SetActive(true);
			}
			else
			{
				plusStat.gameObject.SetActive(false);
			}
		}
		else if (job._type == 2)
		{
			statLabel.text = TableManager.String(25009);
			statLabelValue.text = string.Format("{0:N0}", _infoCharacter.getLuckyBase());
			int plus = _infoCharacter.getLucky() - _infoCharacter.getLuckyBase();
			if (0 < plus)
			{
				plusStat.text = "+ " + string.Format("{0:N0}", plus);
				plusStat.gameObject.SetActive(true);
			}
			else
			{
				plusStat.gameObject.SetActive(false);
			}
		}
		else if (job._type == 3)
		{
			statLabel.text = TableManager.String(25012);
			statLabelValue.text = string.Format("{0:N0}", _infoCharacter.getExcavateBase());
			int plus = _infoCharacter.getExcavate() - _infoCharacter.getExcavateBase();
			if (0 < plus)
			{
				plusStat.text = "+ " + string.Format("{0:N0}", plus);
				plusStat.gameObject.SetActive(true);
			}
			else
			{
				plusStat.gameObject.SetActive(false);
			}
		}

		statLabel = _charRoot.Find("StaticLabel3").GetComponent<UILabel>();
		statLabel.gameObject.SetActive(true);
		statLabelValue = statLabel.transform.Find("Stat3").GetComponent<UILabel>();
		statLabelValue.gameObject.SetActive(true);
		plusStat = statLabel.transform.Find("PlusStat3").GetComponent<UILabel>();
		plusStat.gameObject.SetActive(true);
		if (job._type == 1)
		{
			statLabel.text = TableManager.String(25007);
			statLabelValue.text = string.Format("{0:N0}", _infoCharacter.getDefenseBase());
			int plus = _infoCharacter.getDefense() - _infoCharacter.getDefenseBase();
			if (0 < plus)
			{
				plusStat.text = "+ " + string.Format("{0:N0}", plus);
				plusStat.gameObject.SetActive(true);
			}
			else
			{
				plusStat.gameObject.SetActive(false);
			}
		}
		else if (job._type == 2)
		{
			statLabel.text = TableManager.String(25010);
			statLabelValue.text = string.Format("{0:N0}", _infoCharacter.getSearchBase());
			int plus = _infoCharacter.getSearch() - _infoCharacter.getSearchBase();
			if (0 < plus)
			{
				plusStat.text = "+ " + string.Format("{0:N0}", plus);
				plusStat.gameObject.SetActive(true);
			}
			else
			{
				plusStat.gameObject.SetActive(false);
			}
		}
		else if (job._type == 3)
		{
			statLabel.text = TableManager.String(25013);
			statLabelValue.text = string.Format("{0:N0}", _infoCharacter.getTransportBase());
			int plus = _infoCharacter.getTransport() - _infoCharacter.getTransportBase();
			if (0 < plus)
			{
				plusStat.text = "+ " + string.Format("{0:N0}", plus);
				plusStat.gameObject.SetActive(true);
			}
			else
			{
				plusStat.gameObject.SetActive(false);
			}
		}
		_infoCard.setCard(_infoCharacter, BaseCard.CardType.Character_Essence_Selected, false, null);

		#region essence make(info)
		// The three estimates start from sentinel values, but the null case has already returned
		// above, so this block always computes them.
		Character character = _infoCharacter;
		long timeReduce = 1;
		long amountReduce = 0;
		long maxReduce = 0;
		if (null != character)
		{
			double baseTime = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKETIMEVALUE"));
			double baseBalance = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKETIMESTATBALANCE"));
			// Production time falls as the produce stat rises: with base time 600, balance 10 and
			// produce 250, this gives 600 - 25 = 575.
			double tempValue = baseTime - (character.getProduce() / baseBalance);

			timeReduce = (long)Math.Truncate(tempValue);
			timeReduce = Math.Max(10L, timeReduce);//최소 10초.
			// Skill and industry deductions are all measured against this clamped base, not
			// compounded: with 575 and one skill value 0.9, truncate(575 * 0.1) = 57 is removed,
			// giving 518.
			long orgValue = timeReduce;
			List<DesignSkillFunction> list = Character.GetSkill(character, DesignSkill.eSkill.deploy_essence_production_time_condition,
									_essence.GetDesignEssenceProduction()._type);
			foreach (DesignSkillFunction option in list)
			{
				long value = (long)Math.Truncate(orgValue * (1d - option.getValue()));
				timeReduce = timeReduce - value;
			}

			long tempInt = orgValue;
			tempInt = character.CalcIndustryValue((int)tempInt, DesignIndustry.FunctionType.Essence_Production_Time);//산업 반영.
			// Industry changes the base through CalcIndustryValue, and only the difference is
			// subtracted; the 10-second floor above is not reapplied after these deductions.
			timeReduce = timeReduce - (orgValue - tempInt);


			double basePeopleChange = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKEMAXSTATBALANCE"));
			// The capacity estimate grows with transport: ((1000 + transport) / stat balance)
			// raised to a configured exponent, truncated.
			tempValue = Math.Pow((1000 + character.getTransport())/basePeopleChange, double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKEMAXCHARACTERBALANCE")));
			maxReduce = (long)Math.Truncate(tempValue);
			orgValue = maxReduce;
			list = Character.GetSkill(character, DesignSkill.eSkill.deploy_essence_production_accum_condition,
									_essence.GetDesignEssenceProduction()._type);
			foreach (DesignSkillFunction option in list)
			{
				// Accumulation skills add their excess over 1 times the base, so a value of 1.2 on
				// a base of 100 adds 20.
				long value = (long)Math.Truncate(orgValue * (option.getValue() - 1d));
				maxReduce = maxReduce + value;
			}

			tempInt = orgValue;
			tempInt = character.CalcIndustryValue((int)tempInt, DesignIndustry.FunctionType.Essence_Production_Accum);//산업 반영.
			maxReduce = maxReduce + (tempInt - orgValue);

			// A positive production penalty divides the final capacity, for example 120 with
			// penalty 2 becomes 60; zero or less leaves it unchanged.
			if(0 < _essence.GetDesignEssenceProduction()._productionPenalty)
			{
				maxReduce = (long)Math.Truncate(maxReduce / (double)_essence.GetDesignEssenceProduction()._productionPenalty);
			}


			double reduceBalance = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKESTATBALANCE"));
			// The amount estimate follows the same pattern as capacity but uses the excavate stat
			// and its own pair of config values.
			tempValue = Math.Pow((1000 + character.getExcavate())/ reduceBalance, double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKECHARACTERBALANCE")));
			amountReduce = (long)Math.Truncate(tempValue);

			orgValue = amountReduce;
			list = Character.GetSkill(character, DesignSkill.eSkill.deploy_essence_production_count_condition,
									_essence.GetDesignEssenceProduction()._type);
			foreach (DesignSkillFunction option in list)
			{
				long value = (long)Math.Truncate(orgValue * (option.getValue() - 1d));
				amountReduce = amountReduce + value;
			}

			tempInt = orgValue;
			tempInt = character.CalcIndustryValue((int)tempInt, DesignIndustry.FunctionType.Essence_Production_Count);//산업 반영.
			amountReduce = amountReduce + (tempInt - orgValue);

			if(0 < _essence.GetDesignEssenceProduction()._productionPenalty)
			{
				amountReduce = (long)Math.Truncate(amountReduce / (double)_essence.GetDesignEssenceProduction()._productionPenalty);
			}
		}
		Transform essenceInfo = transform.Find("EssenceInfo");
		essenceInfo.Find("TimeLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(102507), timeReduce);
		essenceInfo.Find("AmountLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(102508), amountReduce);
		essenceInfo.Find("MaxLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(102510), maxReduce);
		#endregion
	}

	/// <summary>
	/// Message-box callback used when the essence's world can no longer be found; it closes every
	/// supplier popup along with the box itself.
	/// </summary>
	public void OnUpdateEssence(GameObject popupObj, UIButton btn)
	{
		PopupManager.Instance.Close(PopupManager.PopupType.Supplier);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierDefenseParty);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierCharacter);
		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// Dispatches on the clicked button's object name: No/Close closes, Setting submits the
	/// manager, and CharacterSpine clears the current pick.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject);
		}
		else if (btn.gameObject.name.Equals("Setting"))
		{
			// Without the world entry for this essence no request can be built, so the user is
			// told and all supplier popups close.
			World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
			if(null == world)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
				return;
			}

			WWWDeployEssence req = WebConnector.Instance.Add<WWWDeployEssence>();
			req._inputParam._worldIdx = world._idx;
			req._inputParam._worldId = world._worldId;
			req._inputParam._isManager = true;
			// Copies at most five existing defenders unchanged, in their stored order, so this
			// request changes only the manager slot.
			int i = 0;
			foreach (EssenceDefencer defencer in _essence._owner._defencer)
			{
				if(5 <= i)
				{
					break;
				}
				req._inputParam._isMon[i] = defencer._isMon;
				req._inputParam._defSlot[i] = defencer._defSlot;
				++i;
			}
			// Sending 0 when nothing is selected clears the manager slot.
			req._inputParam._mngSlot1 = (null == _infoCharacter ? 0 : _infoCharacter._idx);
			req._reqButton = btn;
			req.Req();
		}
		else if (btn.gameObject.name.Equals("CharacterSpine"))
		{
			if (null != _infoCharacter)
			{
				long character_id = _infoCharacter._idx;
				// Clicking the big card deselects the character in the list; any redraw then
				// depends on the list's handling of that release.
				_listScript.releaseSeletedCard(character_id);
			}
		}
	}
}
