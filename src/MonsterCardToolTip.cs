/*
 * Fills a monster card tooltip. show loads the tooltip prefab once. updateInfo then reads the
 * card's Monster and its design-table rows and writes the name, the attribute and condition icons,
 * three stats with their enchant bonuses, the feature labels and a row of skill cards. The five
 * skill cards are built on the first update and reused after that. setSkillSlot loads each slot's
 * skill and selects the first one, and SkillSlot, registered as the grid's button handler,
 * highlights the pressed card and shows its description. Message opens a separate attribute-stat
 * tooltip on the same object.
 */
using System.Collections.Generic;
using UnityEngine;


public class MonsterCardToolTip : BaseCardToolTip
{
	/// <summary>
	/// Label for the selected skill's description. It is looked up again on every updateInfo and
	/// written by SkillSlot, so SkillSlot needs updateInfo to have run first.
	/// </summary>
	UILabel _skillDesc;
	/// <summary>
	/// Skill cards created under the grid. An empty list means they have not been built yet, which
	/// is how updateInfo builds them only once per tooltip instance.
	/// </summary>
	List<SkillCard> _skillList = new List<SkillCard>();
	
	public MonsterCardToolTip()
	{
	}
	
	public override void show()
	{
		// The duration and prefab are both set before base.show runs. The prefab is loaded only
		// while none is assigned, so later shows reuse it.
		_durationTime = 0.1f;
		if( null == _toolTipPrefab )
		{
			_toolTipPrefab = ResManager.GetObject("Prefab/", "Prefab_MonsterToolTip");			
		}
		
		base.show();		
	}
	
	public override void updateInfo()
	{
		// Non-Monster data returns here, which leaves the panel unchanged and skips
		// base.updateInfo.
		if(!(_cardData._data is Monster)) return;
		
		Monster monster = _cardData._data as Monster;
		DesignMonster monsterData = TableManager.Instance.GetMonster(_cardData._data._designId);
		DesignMonsterNature designMonsterNature = TableManager.Instance.GetMonsterNature (monsterData._nature);
		DesignMonsterSize designMonsterSize = TableManager.Instance.GetMonsterSize (monsterData._size);
		DesignMonsterType designMonsterType = TableManager.Instance.GetMonsterType (monsterData._type);
		DesignAttribute designAttribute = TableManager.Instance.GetAttribute (monsterData._attribute);
		DesignCamp designCamp = TableManager.Instance.GetCamp (monsterData._camp);

		Transform top = _toolTipObj.transform.Find ("Info").Find ("TopLabel");
		Transform stat = _toolTipObj.transform.Find ("Info").Find ("Stat");
		
		DesignMonsterConditionPenalty monsterConditionPenalty = null;
		// The condition penalty is looked up only when _isCondition is false. Otherwise it stays
		// null and the condition icon is hidden further down.
		if (!monster._isCondition) {
			// GetMonsterCondition uses the condition id and first-met time, and its result is
			// converted to the int key of the penalty table.
			int conditionID = System.Convert.ToInt32 (Monster.GetMonsterCondition (monster._conditionId, monster._firstmetTime));
			monsterConditionPenalty = TableManager.Instance.GetMonsterConditionPenalty (conditionID);
		}
		
		// 이름 
		UILabel name = top.Find("Name").GetComponent<UILabel>();
		name.text = string.Format("LV.{0} {1}",monsterData._level ,TableManager.String(monsterData._name));
		// The enchant level is appended only when it is positive. For example, level 10 with
		// enchant 3 gives "LV.10 <name>   + 3".
		if (0 < monster._enchantLevel) {
			name.text = name.text + "   + " + monster._enchantLevel;
		}
	
		//속성 아이콘
		top.Find("Attr").Find("Icon").GetComponent<UISprite>().spriteName = designAttribute._image;
		top.Find("Attr").Find("Icon").gameObject.SetActive(true);
	
		if(null != monsterConditionPenalty){	
		//상태 아이콘
			top.Find("Cond").Find("Icon").GetComponent<UISprite>().spriteName = monsterConditionPenalty._image;
			top.Find("Cond").Find("Icon").gameObject.SetActive(true);
		}else{
			top.Find("Cond").Find("Icon").gameObject.SetActive(false);
		}
		
        UILabel statName = null;
        UILabel statValue = null;

        // 스탯 (체력)
        statName = stat.Find("StatName1").GetComponent<UILabel>();
        statName.gameObject.SetActive(true);
        statValue = statName.transform.Find("Stat1").GetComponent<UILabel>();
        statName.text = TableManager.String( 25004 );
        statValue.text = string.Format( "{0:N0}", monster.getHpBase() );

        UILabel plusStat = statName.transform.Find("PlusStat1").GetComponent<UILabel>();
        // The bonus is current HP minus base HP. With getHp 1200 and getHpBase 1000, the tooltip
        // shows "1,000" and "+ 200" ({0:N0} adds culture group separators). A zero or negative
        // difference hides the plus label.
        int enchatUp = monster.getHp() - monster.getHpBase();
        if ( 0 < enchatUp)
        {
            plusStat.text = string.Format("+ {0:N0}", enchatUp);
            plusStat.gameObject.SetActive(true);
        }
        else
        {
            plusStat.gameObject.SetActive(false);
        }
		

        // 스탯 (공격)
        statName = stat.Find("StatName2").GetComponent<UILabel>();
        statName.gameObject.SetActive(true);
        statValue = statName.transform.Find("Stat2").GetComponent<UILabel>();
        // An attack type of 1 selects string 25005 for the stat name. Any other value selects
        // 25006.
        if (monsterData._attackType == 1)
            statName.text = TableManager.String( 25005 );
        else
            statName.text = TableManager.String( 25006 );

        plusStat = statName.transform.Find("PlusStat2").GetComponent<UILabel>();
        statValue.text = string.Format("{0:N0}", monster.getAttackBase());
        enchatUp = monster.getAttack() - monster.getAttackBase();
        if (0 < enchatUp)
        {
            plusStat.text = string.Format("+ {0:N0}", enchatUp);
            plusStat.gameObject.SetActive(true);
        }
        else
        {
            plusStat.gameObject.SetActive(false);
        }

        // 스탯 (방어)
        statName = stat.Find("StatName3").GetComponent<UILabel>();
        statName.gameObject.SetActive(true);
        statValue = statName.transform.Find("Stat3").GetComponent<UILabel>();
        statName.text = TableManager.String( 25007 );

        plusStat = statName.transform.Find("PlusStat3").GetComponent<UILabel>();
        statValue.text = string.Format("{0:N0}", monster.getDefenseBase());
        enchatUp = monster.getDefense() - monster.getDefenseBase();
        if (0 < enchatUp)
        {
            plusStat.text = string.Format("+ {0:N0}", enchatUp);
            plusStat.gameObject.SetActive(true);
        }
        else
        {
            plusStat.gameObject.SetActive(false);
        }
		
		//특성 , 종족
		Transform feature = top.parent.Find("Feature");
		feature.Find("Stat1").gameObject.SetActive(true);
		feature.Find("Stat2").gameObject.SetActive(true);
		UILabel feature1LeftLabel = feature.Find("Stat1").Find("LeftLabel").GetComponent<UILabel>();
		UILabel feature1RightLabel = feature.Find("Stat1").Find("RightLabel").GetComponent<UILabel>();
		UILabel feature2LeftLabel = feature.Find("Stat2").Find("LeftLabel").GetComponent<UILabel>();
		UILabel feature2RightLabel = feature.Find("Stat2").Find("RightLabel").GetComponent<UILabel>();
		
		feature1LeftLabel.text = string.Format("{0}",TableManager.String(designMonsterNature._name));
		feature1RightLabel.text = string.Format("{0}",TableManager.String(designMonsterSize._name));
		feature2LeftLabel.text = string.Format("{0}",TableManager.String(designMonsterType._name));
		feature2RightLabel.text = string.Format("{0}",TableManager.String(designCamp._name));
		
		// 스킬 Desc
		UIGrid grid = _toolTipObj.transform.Find("Info").Find("Skill").Find("Grid").GetComponent<UIGrid>();
		_skillDesc = _toolTipObj.transform.Find("Info").Find("Skill").Find("SkillDesc").GetComponent<UILabel>();
		// Cleared first because SkillSlot writes text only when the first slot has a skill.
		// Without this, an earlier monster's description would remain.
		_skillDesc.text = string.Empty;

		// 스킬 카드
		if(_skillList.Count < 1)
		{
			for (int i = 0; i < 5; ++i)	// 스킬 슬롯은 5개
			{
				GameObject go  =  NGUITools.AddChild(grid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard") );
				go.name = string.Format("skillCard{0}", i+ 1);
				
				SkillCard skillCard = go.GetComponent<SkillCard>();
				_skillList.Add(skillCard);
			}
		}
		else
		{
			foreach(SkillCard card in _skillList)
				card.Select( false );
		}
		// Lays out the grid after children are added, before the slots are filled.
		grid.Reposition();
		setSkillSlot(monster);
		
		// Routes clicks on buttons under the grid to SkillSlot. This runs on every update.
		SceneDirector.BuildButtonMessage(grid.gameObject, this,  "SkillSlot");

		base.updateInfo();
	}
	
	/// <summary>
	/// Does nothing when data is null. Otherwise every card is activated and refilled, and the
	/// first slot is selected.
	/// </summary>
	void setSkillSlot( Monster data )
	{
		if (null != data)
		{
			int count = 1;
			foreach(SkillCard card in _skillList)
			{
				card.gameObject.SetActive(true);
				DesignSkill ds = null;
				// Slots are 1-based: the first card gets getDesignSkill(1) and the fifth gets 5. A
				// missing skill yields an empty Skill_Normal card.
				ds = data.getDesignSkill( count );
				if(ds != null)
					card.setCard(ds ,BaseCard.CardType.Skill_Normal);
				else
					card.setCard(null,BaseCard.CardType.Skill_Normal);
					
				count++;
			}
			// Selects the first slot. If that slot has no skill, SkillSlot changes nothing and the
			// description stays empty.
			SkillSlot(_skillList[0].GetComponent<UIButton>());
		}
	}
	
	void SkillSlot(UIButton btn)
	{
		SkillCard temp = btn.gameObject.GetComponent<SkillCard>();
		// Clicks on empty slots or on objects without a SkillCard are ignored, so the current
		// selection and text stay.
		if(temp != null && temp._designSkill !=null)
		{
		
			foreach(SkillCard card in _skillList)
			{
				if( temp == card )
					card.Select(true);
				else
					card.Select(false);
			}
			_skillDesc.text = temp._designSkill.FunctionDescription();
		}
	}
	
	
	public override void Message(UIButton btn)
	{
		Monster monster = _cardData._data as Monster;
		if( null == monster )	return;
		
		
		if(btn.gameObject.name.Equals("On") && btn.transform.parent.name.Equals("StatDetail") ) // 부족 스텟 아이콘
		{
			// An existing component is reused. Its depth offset (_panelDepth + 2 added to its own)
			// is applied only when it is first added, so repeated clicks do not keep raising it.
			MonsterAttributeStatToolTip tooltip = base.gameObject.GetComponent<MonsterAttributeStatToolTip>();
			if (null == tooltip) {
				tooltip = base.gameObject.AddComponent<MonsterAttributeStatToolTip>();
				tooltip._panelDepth += _panelDepth+2;
			}
			tooltip.show(_cardData._data as Monster);
		}
		
	}
}
