/*
 * Shows a lord's tooltip with the level and name, three stats with base and bonus values, and a
 * grid of skill cards. updateInfo builds the skill cards on its first call and reuses them
 * afterwards. setSkillSlot then fills the cards and selects the first one through SkillSlot, which
 * also shows that skill's description. Message opens the lord info popup, or opens the upgrade
 * popup after checking that a next level exists and that enough guard posts are owned.
 */
using UnityEngine;
using System.Collections.Generic;

public class LordCardToolTip : BaseCardToolTip
{
	/// <summary>
	/// 技能卡
	/// </summary>
	private UILabel					_skillDesc;
	private List<SkillCard>			_skillList = new List<SkillCard>();

	/// <summary>
	/// 顯示
	/// </summary>
	public override void show()
	{
		_durationTime = .1f;
		// 顯示資料
		if(_toolTipPrefab == null)
			_toolTipPrefab		= ResManager.GetObject("OtherWorld/Prefab/", "Prefab_LordToolTip");
		// The tooltip prefab is loaded only on the first show and then kept for later calls.
		base.show();
	}

	/// <summary>
	/// 更新資訊
	/// </summary>
	public override void updateInfo()
	{
		// Only card data holding a Character fills the tooltip. Any other data leaves it
		// unchanged.
		if(_cardData == null || !(_cardData._data is Character))
			return;
		Character data						= (Character)_cardData._data;
		DesignCharacter designCharacter		= data.getDesignData();
		if(designCharacter == null)
			return;
		DesignCharacterJob designJobData	= TableManager.Instance.GetDesignCharacterJob(designCharacter._job);
		DesignCharacterGrade designGradeData= TableManager.Instance.GetDesignCharacterGrade(data._grade);
		if(designCharacter == null || designJobData == null || designGradeData == null)
			return;
		// 顯示各項數值
		Transform topLabel		= _toolTipObj.transform.Find("Info").Find("TopLabel");
		UILabel name			= topLabel.Find("Name").GetComponent<UILabel>();
		// For example, level 12 gives "LV.12 " followed by the name looked up from the table.
		name.text				= string.Format("LV.{0} {1}", data._level, TableManager.String(designCharacter._name));

		Transform statTransform	= _toolTipObj.transform.Find("Info").Find("Stat");
		UILabel statName		= null;
		UILabel statValue		= null;
		UILabel statValueAdd	= null;
		statName				= statTransform.Find("StatName1").GetComponent<UILabel>();
		statName.gameObject.SetActive(true);
		statValue				= statName.transform.Find("Stat1").GetComponent<UILabel>();
		statValueAdd			= statName.transform.Find("PlusStat1").GetComponent<UILabel>();
		statName.text			= TableManager.String(25004);
		statValue.text			= string.Format("{0:N0}", data.getHpBase());
		// The bonus is the total minus the base value. With HP 1200 and base 1000, the row shows
		// "1,000" and "+ 200". A bonus of zero or less hides the plus label.
		int plus				= data.getHp() - data.getHpBase();
		if(plus > 0)
		{
			statValueAdd.text	= string.Format("+ {0:N0}", plus);
			statValueAdd.gameObject.SetActive(true);
		}
		else
		{
			statValueAdd.gameObject.SetActive(false);
		}

		statName				= statTransform.Find("StatName2").GetComponent<UILabel>();
		statName.gameObject.SetActive(true);
		statValue				= statName.transform.Find("Stat2").GetComponent<UILabel>();
		statValueAdd			= statName.transform.Find("PlusStat2").GetComponent<UILabel>();
		// Attack type 1 selects one label string, and every other value selects the other.
		if(designCharacter._attackType == 1)
			statName.text		= TableManager.String(25005);
		else
			statName.text		= TableManager.String(25006);
		statValue.text			= string.Format("{0:N0}", data.getAttackBase());
		plus					= data.getAttack() - data.getAttackBase();
		if(plus > 0)
		{
			statValueAdd.text	= string.Format("+ {0:N0}", plus);
			statValueAdd.gameObject.SetActive(true);
		}
		else
		{
			statValueAdd.gameObject.SetActive(false);
		}

		statName				= statTransform.Find("StatName3").GetComponent<UILabel>();
		statName.gameObject.SetActive(true);
		statValue				= statName.transform.Find("Stat3").GetComponent<UILabel>();
		statValueAdd			= statName.transform.Find("PlusStat3").GetComponent<UILabel>();
		statName.text			= TableManager.String(25007);
		statValue.text			= string.Format("{0:N0}", data.getDefenseBase());
		plus					= data.getDefense() - data.getDefenseBase();
		if(plus > 0)
		{
			statValueAdd.text	= string.Format("+ {0:N0}", plus);
			statValueAdd.gameObject.SetActive(true);
		}
		else
		{
			statValueAdd.gameObject.SetActive(false);
		}

		// 生成裝備卡和技能卡 START
		UIGrid gridItem			= _toolTipObj.transform.Find("Info").Find("Item").Find("Grid").GetComponent<UIGrid>();
		UIGrid gridSkill		= _toolTipObj.transform.Find("Info").Find("Skill").Find("Grid").GetComponent<UIGrid>();
		_skillDesc				= _toolTipObj.transform.Find("Info").Find("Skill").Find("SkillDesc").GetComponent<UILabel>();
		_skillDesc.text			= string.Empty;
		// The first call creates ten cards named skillCard1 to skillCard10. Later calls reuse
		// them, so the list always holds ten cards.
		if(_skillList.Count < 1)
		{
			for(int i=0; i<10; ++i)
			{
				GameObject instant	= NGUITools.AddChild(gridSkill.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
				instant.name		= string.Format("skillCard{0}", i+1);
				SkillCard skill		= instant.GetComponent<SkillCard>();
				_skillList.Add(skill);
			}
		}
		else	// 要先設定Unselect, 不然之前設為Select的卡片無法設為Unselect
		{
			foreach(SkillCard skill in _skillList)
				skill.Select(false);
		}
		// The grids are repositioned so that newly added cards are laid out.
		gridItem.Reposition();
		gridSkill.Reposition();

		setEquipSlot(data);
		setSkillSlot(data);
		SceneDirector.BuildButtonMessage(gridSkill.gameObject, this, "SkillSlot");
		// 生成裝備卡和技能卡 END
		base.updateInfo();
	}

	/// <summary>
	/// 設定技能欄位
	/// </summary>
	private void setSkillSlot(Character data)
	{
		if(data == null)
			return;
		// The index is 1-based, so the first card takes design skill 1 and the tenth card takes
		// skill 10.
		int _index			= 1;
		LordData lordData	= Global.Instance.GetInventory().GetOtherTownParam()._lordData;
		if(lordData == null)
			return;
		foreach(SkillCard skill in _skillList)
		{
			skill.gameObject.SetActive(true);
			DesignSkill designSkill		= null;
			designSkill					= data.getDesignSkill(_index);
			if(designSkill != null)
			{
				// 設定已學會的技能
				skill.setCard(designSkill, BaseCard.CardType.Skill_Lord);

				int _max				= data.getMaxSkillSlot();
				// A skill is marked in use when it matches any of the lord's five active skill
				// ids.
				if(skill._designSkill._index == lordData._activeSkillId1 || skill._designSkill._index == lordData._activeSkillId2 ||
					skill._designSkill._index == lordData._activeSkillId3 || skill._designSkill._index == lordData._activeSkillId4 ||
					skill._designSkill._index == lordData._activeSkillId5)
					skill.setUse(true);
				else
					skill.setUse(false);

				// Skills past the character's slot count are shown as prohibited. For example,
				// with a maximum of 3, learned skills on cards 4 to 10 are prohibited.
				if(_index > _max)
					skill.setProhibition(true);			// 禁用技能顯示
			}
			else
			{
				skill.setCard(null, BaseCard.CardType.Skill_Lord);	// 背景技能,在Item_Player表裡有設定
			}
			_index	+= 1;
		}
		// The first card is always selected after filling. If it has no skill, SkillSlot leaves
		// the selection and the description unchanged.
		SkillSlot(_skillList[0].GetComponent<UIButton>());
	}

	/// <summary>
	/// 設定裝備欄位
	/// </summary>
	private void setEquipSlot(Character data)
	{
	}

	/// <summary>
	/// 技能卡被點
	/// </summary>
	/// <param name="btn"></param>
	void SkillSlot(UIButton btn)
	{
		SkillCard _card	= btn.gameObject.GetComponent<SkillCard>();
		if(_card != null && _card._designSkill != null)
		{
			foreach(SkillCard skill in _skillList)
			{
				// Only the clicked card ends up selected, and every other card is deselected.
				skill.Select((_card == skill)?true:false);
			}
			_skillDesc.text = _card._designSkill.FunctionDescription();
		}
	}
	
	/// <summary>
	/// 訊息
	/// </summary>
	public override void Message(UIButton btn)
	{
		// 彈出主公個人資訊
		Character data	= _cardData._data as Character;
		if(data == null)
			return;
		if((btn).gameObject.name.Equals("LordInfo"))
		{
			PopupLordInfo window	= PopupManager.Instance.Show<PopupLordInfo>(PopupManager.PopupType.LordInfo, Define.PopupAnimation.Open, true);
			window.InitPopup(Global.Instance._GameData._otherWorldCityID);
		}
		else if((btn).gameObject.name.Equals("Upgrade"))
		{
			LordData	_data	= Global.Instance.GetInventory().GetOtherTownParam()._lordData;
			if(_data == null)
				return;
			// Looks up the table row for the level after the current one. A missing row shows
			// message 53532 and stops.
			DesignLordLevel.LordData designData	= TableManager.Instance.getDesignLordLevel(_data._lordId, _data._level + 1);
			if(designData == null)
			{
				InstanceMsg.Instance.AddMsg(53532, InstanceMsg.Position.Top, 1.0f);
				return;
			}
			int _ownerCount	= Global.Instance.GetInventory().GetGuardPostCount(Global.Instance._GameData._otherWorldID);
			// For example, if 5 guard posts are needed and 4 are owned, message 104406 is shown
			// and no popup opens.
			bool _keep		= (_ownerCount >= designData._needGuardPost);
			if(!_keep)
			{
				InstanceMsg.Instance.AddMsg(104406, InstanceMsg.Position.Top, 1.0f);
				return;
			}

			PopupLordLVUP window	= PopupManager.Instance.Show<PopupLordLVUP>(PopupManager.PopupType.LordLVUP, Define.PopupAnimation.Open, true);
			window.InitPopup(Global.Instance._GameData._otherWorldCityID);
		}
	}
}
