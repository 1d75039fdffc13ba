/*
 * Shows a character upgrade popup with two cards side by side: the character's current data and
 * the data one level up. InitPopup must run first; it builds both cards, finds the consume
 * checkers and the money labels, then calls initData to fill the stat rows. The upgrade buttons
 * check the required consumption and then send one server request for a single level or a batch of
 * levels. _lockBtn blocks repeat requests until UpdateLevel rebuilds the view, plays a level-up
 * effect and clears the lock. The before card's data is the source for everything else: the after
 * card, the stat rows and the batch size all come from it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupCharacterUpgrade : PopupBase
{
	/// <summary>
	/// _beforeCard holds the character as it is now. _afterCard holds the next-level character, or
	/// the same data as _beforeCard at max level.
	/// </summary>
	public CharacterCard _beforeCard;
	public CharacterCard _afterCard;
	
	private SkillCardToolTip _skillToolTip;
	
	/// <summary>
	/// One checker covers the single-level upgrade and the other the batch upgrade, which is
	/// initialised with the batch level count.
	/// </summary>
	private CheckConsumeCharacterUpgrade _checkConsumeScript;
	private CheckConsumeCharacterUpgrade _checkConsumeMultiScript;
	
	private UILabel _moneyLabel;
	private UILabel _cashLabel;
	
	/// <summary>
	/// Set when an upgrade request is sent and cleared only in UpdateLevel. While it is non-null,
	/// further upgrade presses return without sending anything.
	/// </summary>
	private UIButton _lockBtn = null;

	public void InitPopup( Character data )
	{
		// Each card is a prefab instance placed under its panel's PositionCharacterCard node. The
		// GameObject is renamed so it can be told apart from the other card.
		GameObject beforeCardObj = NGUITools.AddChild( transform.Find("BeforeInfo").Find("PositionCharacterCard").gameObject, ResManager.GetObject( "Prefab/Object/" , "Prefab_CharacterCard" ) ); 
		beforeCardObj.name = "BeforeCharacterCard";
		_beforeCard = beforeCardObj.GetComponent<CharacterCard>();
		
		GameObject afterCardObj = NGUITools.AddChild( transform.Find("AfterInfo").Find("PositionCharacterCard").gameObject, ResManager.GetObject( "Prefab/Object/" , "Prefab_CharacterCard" ) ); 
		afterCardObj.name = "AfterCharacterCard";
		_afterCard = afterCardObj.GetComponent<CharacterCard>();
		
		_beforeCard._data = data;
		// At max level initData overwrites this value with the before data.
		_afterCard._data = data.getNextLevelCharacter();
		
		_skillToolTip = gameObject.AddComponent<SkillCardToolTip> ();
		UIPanel panel = gameObject.GetComponent<UIPanel> ();
		// Adds the popup panel's depth to the tooltip's own depth offset, so the tooltip's depth
		// is relative to this popup.
		_skillToolTip._panelDepth += panel.depth;
		
		_checkConsumeScript = transform.Find( "Upgrade" ).Find( "ConsumeCondition" ).GetComponent<CheckConsumeCharacterUpgrade> ();
		_checkConsumeMultiScript = transform.Find( "UpgradeMulti" ).Find( "ConsumeCondition" ).GetComponent<CheckConsumeCharacterUpgrade> ();
		
		_moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
		_cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
		// Must come after the two labels are found above, because UpdateMoneyInfo writes straight
		// into them.
		UpdateMoneyInfo();
		
		// Runs last because it needs both cards and both consume checkers to be assigned.
		initData();
	}
	
	/// <summary>
	/// Picks one of two layouts. An upgradable character gets cost checks and a batch count. A
	/// max-level character gets the max panel with its cost UI hidden.
	/// </summary>
	private void initData()
	{
		// 마지막 레벨일 경우
		if ( ( _beforeCard._data as Character ).isNextLevel() == false )
		{
			// Both sides then show identical data, so the after panel shows no change.
			_afterCard._data = _beforeCard._data;
		}
		
		// 캐릭터 카드 업데이트
		UpdateCharacterInfo( transform.Find("BeforeInfo"), _beforeCard );
		UpdateCharacterInfo( transform.Find("AfterInfo"), _afterCard );
		
		GameObject afterInfoMax = transform.Find("AfterInfoMax").gameObject;
		UILabel multiUpgradeLabel = transform.Find( "UpgradeMulti" ).Find( "Label" ).GetComponent<UILabel> ();
		
		if ( ( _beforeCard._data as Character ).isNextLevel() == true )
		{
			// The single upgrade always checks the cost of exactly one level against the
			// next-level character.
			_checkConsumeScript.init( _afterCard._data as Character, this, 1 );
			
			// Example: level 35 with max 40 gives a batch of 5. Level 12 with max 40 gives 10. The
			// table string is used as a format string with this count as its only argument.
			int upPlus = GetMultiUpgradeMaxValue();
			multiUpgradeLabel.text = string.Format(TableManager.String(50547), upPlus);
			_checkConsumeMultiScript.init( _afterCard._data as Character, this, upPlus );

			afterInfoMax.SetActive( false ); 
		}
		// 맥스 레벨일 경우
		else
		{
			// At max level both cost labels and both consume conditions are hidden. Label2 of the
			// max panel stays visible only when isNextGrade is true.
			transform.Find("CostLabel").gameObject.SetActive(false);
			transform.Find("CostLabel2").gameObject.SetActive(false);

			multiUpgradeLabel.text = TableManager.String(50529);
			afterInfoMax.SetActive( true );
			if ( (_beforeCard._data as Character).isNextGrade() == false )
			{
				afterInfoMax.transform.Find("Label2").gameObject.SetActive( false );
			}
			transform.Find( "Upgrade" ).Find( "ConsumeCondition" ).gameObject.SetActive( false );
			transform.Find( "UpgradeMulti" ).Find( "ConsumeCondition" ).gameObject.SetActive( false );
		}
	}
	
	/// <summary>
	/// Fills the card and the three stat rows of one panel. The job type picks which stat goes in
	/// each row. Each row shows the base value, plus a "+ bonus" label only when the total exceeds
	/// the base. For example, HP 1200 with base 1000 shows "+ 200". If the job type matches none of
	/// the three, the rows are activated but keep their previous text.
	/// </summary>
	public void UpdateCharacterInfo( Transform parentForm, CharacterCard cardData )
	{
		Character data = cardData._data as Character;
		cardData.setCard( data, BaseCard.CardType.Character_Upgrade );
		
		Transform topLabel = parentForm.Find( "TopLabel" );
		Transform statRoot = parentForm.Find( "Stat" );
		
		UILabel name = topLabel.Find( "Name" ).GetComponent<UILabel>();
		UILabel grade = topLabel.Find( "Grade" ).GetComponent<UILabel>();
		UILabel job = topLabel.Find( "Job" ).GetComponent<UILabel>();
		UILabel level = topLabel.Find( "Level" ).GetComponent<UILabel>();
		
		DesignCharacter designCharacter = TableManager.Instance.GetDesignCharacter(data._designId);
		DesignCharacterJob designJob = TableManager.Instance.GetDesignCharacterJob( designCharacter._job );
		DesignCharacterGrade designGrade = TableManager.Instance.GetDesignCharacterGrade( data._grade );

		name.text = cardData._data.getName();
		grade.text = string.Format( "{0}", TableManager.String( designGrade._name ));
		job.text = string.Format( "{0}", TableManager.String( designJob._name ) );
		level.text = string.Format( "{0}", data._level );
		
		UILabel statName = null;
		UILabel stat = null;
		UILabel plusStat = null;
			
		statName = statRoot.Find( "StatName1" ).GetComponent<UILabel>();
		statName.gameObject.SetActive( true );
		stat = statName.transform.Find( "Stat1" ).GetComponent<UILabel>();
		plusStat = statName.transform.Find( "PlusStat1" ).GetComponent<UILabel>();
		
		// Row 1 shows HP for attackers, mobility for investigators and produce for management.
		if( designJob._type == (int)Character.CharacterJobType.ATTACKER ) {
			statName.text = TableManager.String(25004);
			stat.text = string.Format("{0:N0}", data.getHpBase());
			
			int bonus = data.getHp() - data.getHpBase();
			if( bonus > 0 ) {
				plusStat.text = string.Format("+ {0:N0}", bonus);
				plusStat.gameObject.SetActive( true );
			}
			else {
				plusStat.gameObject.SetActive( false );
			}
		}
		else if( designJob._type == (int)Character.CharacterJobType.INVESTIGATOR ) {
			statName.text = TableManager.String(25008);
			stat.text = string.Format("{0:N0}", data.getMobilityBase());
			int bonus = data.getMobility() - data.getMobilityBase();
			if( bonus > 0 ) {
				plusStat.text = string.Format("+ {0:N0}", bonus);
				plusStat.gameObject.SetActive( true );
			}
			else {
				plusStat.gameObject.SetActive( false );
			}
		}
		else if( designJob._type == (int)Character.CharacterJobType.MANAGEMENT ) {
			statName.text = TableManager.String(25011);
			stat.text = string.Format("{0:N0}", data.getProduceBase());
			int bonus = data.getProduce() - data.getProduceBase();
			if( bonus > 0 ) {
				plusStat.text = string.Format("+ {0:N0}", bonus);
				plusStat.gameObject.SetActive( true );
			}
			else {
				plusStat.gameObject.SetActive( false );
			}
		}
		
		// Row 2 shows attack for attackers (labelled by attack type), luck for investigators and
		// excavate for management.
		statName = statRoot.Find( "StatName2" ).GetComponent<UILabel>();
		statName.gameObject.SetActive( true );
		stat = statName.transform.Find( "Stat2" ).GetComponent<UILabel>();
		plusStat = statName.transform.Find( "PlusStat2" ).GetComponent<UILabel>();
		
		if( designJob._type == (int)Character.CharacterJobType.ATTACKER ) {
			// Melee attackers get one attack label and every other attack type gets the other.
			if (designCharacter._attackType == (int)Character.CharacterAttackType.MELEE)
			{
				statName.text = TableManager.String(25005);
			}
			else
			{
				statName.text = TableManager.String(25006);
			}
			stat.text = string.Format("{0:N0}", data.getAttackBase());
		
			int bonus = data.getAttack() - data.getAttackBase();
			if( bonus > 0 ) {
				plusStat.text = string.Format("+ {0:N0}", bonus);
				plusStat.gameObject.SetActive( true );
			}
			else {
				plusStat.gameObject.SetActive( false );
			}
		}
		else if( designJob._type == (int)Character.CharacterJobType.INVESTIGATOR ) {
			statName.text = TableManager.String(25009);
			stat.text = string.Format("{0:N0}", data.getLuckyBase());
			int bonus = data.getLucky() - data.getLuckyBase();
			if( bonus > 0 ) {
				plusStat.text = string.Format("+ {0:N0}", bonus);
				plusStat.gameObject.SetActive( true );
			}
			else {
				plusStat.gameObject.SetActive( false );
			}
		}
		else if( designJob._type == (int)Character.CharacterJobType.MANAGEMENT ) {
			statName.text = TableManager.String(25012);
			stat.text = string.Format("{0:N0}", data.getExcavateBase());
			int bonus = data.getExcavate() - data.getExcavateBase();
			if( bonus > 0 ) {
				plusStat.text = string.Format("+ {0:N0}", bonus);
				plusStat.gameObject.SetActive( true );
			}
			else {
				plusStat.gameObject.SetActive( false );
			}
		}
		
		// Row 3 shows defense for attackers, search for investigators and transport for
		// management.
		statName = statRoot.Find( "StatName3" ).GetComponent<UILabel>();
		statName.gameObject.SetActive( true );
		stat = statName.transform.Find( "Stat3" ).GetComponent<UILabel>();
		plusStat = statName.transform.Find( "PlusStat3" ).GetComponent<UILabel>();
		
		if( designJob._type == (int)Character.CharacterJobType.ATTACKER ) {
			statName.text = TableManager.String(25007);
			stat.text = string.Format("{0:N0}", data.getDefenseBase());
			int bonus = data.getDefense() - data.getDefenseBase();
			if( bonus > 0 ) {
				plusStat.text = string.Format("+ {0:N0}", bonus);
				plusStat.gameObject.SetActive( true );
			}
			else {
				plusStat.gameObject.SetActive( false );
			}
		}
		else if( designJob._type == (int)Character.CharacterJobType.INVESTIGATOR ) {
			statName.text = TableManager.String(25010);
			stat.text = string.Format("{0:N0}", data.getSearchBase());
			int bonus = data.getSearch() - data.getSearchBase();
			if( bonus > 0 ) {
				plusStat.text = string.Format("+ {0:N0}", bonus);
				plusStat.gameObject.SetActive( true );
			}
			else {
				plusStat.gameObject.SetActive( false );
			}
		}
		else if( designJob._type == (int)Character.CharacterJobType.MANAGEMENT ) {
			statName.text = TableManager.String(25013);
			stat.text = string.Format("{0:N0}", data.getTransportBase());
			int bonus = data.getTransport() - data.getTransportBase();
			if( bonus > 0 ) {
				plusStat.text = string.Format("+ {0:N0}", bonus);
				plusStat.gameObject.SetActive( true );
			}
			else {
				plusStat.gameObject.SetActive( false );
			}
		}
	}
	
	/// <summary>
	/// Dispatches on the pressed button's GameObject name: Close, Upgrade or UpgradeMulti.
	/// </summary>
	public override void Message( UIButton btn )
	{
		if( btn.gameObject.name.Equals("Close") )
		{
			// 캐릭터 강화 튜토리얼 약간의 수정요구사항이 발생하여 이곳에서 체크됩니다...
			PopupCharacterInfo popup = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>( PopupManager.PopupType.CharacterInfo );
			// Runs only while the character info popup exists and the promotion-check tutorial is
			// unfinished. The promotion tutorial starts only when the max-level panel is visible.
			if( popup != null && Tutorial.IsTutorialComplete( DesignTutorial.Group.CharacterPromotionCheck ) == false )
			{
				GameObject afterInfoMax = transform.Find("AfterInfoMax").gameObject;
				if ( afterInfoMax != null && afterInfoMax.activeInHierarchy == true )
				{
					Tutorial.CheckTutorial( DesignTutorial.Group.CharacterPromotion );
				}
			}
			// The popup closes whether or not the tutorial branch ran.
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}
		else if( btn.gameObject.name.Equals("Upgrade") )
		{
			// At max level a short top message is shown and no request is made.
			if ( (_beforeCard._data as Character).isNextLevel() == false )
			{
				InstanceMsg.Instance.AddMsg( 53532, InstanceMsg.Position.Top, 1.0f);
				return;
			}
			
			// 승급소모 체크
			if ( _afterCard.getState() )
			{
				if( _checkConsumeScript.check() != CheckConsume.eResult.result_Completed )
				{
					MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53503) );
					return;
				}
			}
			
			// 락체크
			if( null != _lockBtn )
				return;
			// Stays set until UpdateLevel clears it.
			_lockBtn = btn;

			WWWUpgradeCharacter wwwUpgradeCharacter = WebConnector.Instance.Add<WWWUpgradeCharacter>();
			// The request identifies the character by its index, design id, current level and
			// grade, all taken from the before card.
			wwwUpgradeCharacter._inputParam._idx = _beforeCard._data._idx;
			wwwUpgradeCharacter._inputParam._characterId = _beforeCard._data._designId;
			wwwUpgradeCharacter._inputParam._level = (_beforeCard._data as Character)._level;
			wwwUpgradeCharacter._inputParam._grade = (_beforeCard._data as Character)._grade;
			wwwUpgradeCharacter._inputParam._upgradeCount = 1;
			wwwUpgradeCharacter._reqButton = btn;
			wwwUpgradeCharacter.Req();
		}
		else if( btn.gameObject.name.Equals("UpgradeMulti") )
		{
			if ( (_beforeCard._data as Character).isNextLevel() == false )
			{
				InstanceMsg.Instance.AddMsg( 53532, InstanceMsg.Position.Top, 1.0f);
				return;
			}
			
			// 승급소모 체크
			if ( _afterCard.getState() )
			{
				if( _checkConsumeMultiScript.check() != CheckConsume.eResult.result_Completed )
				{
					MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53503) );
					return;
				}
			}
			
			// 락체크
			if( null != _lockBtn )
				return;
			_lockBtn = btn;
			
			WWWUpgradeCharacter wwwUpgradeCharacter = WebConnector.Instance.Add<WWWUpgradeCharacter>();
			wwwUpgradeCharacter._inputParam._idx = _beforeCard._data._idx;
			wwwUpgradeCharacter._inputParam._characterId = _beforeCard._data._designId;
			wwwUpgradeCharacter._inputParam._level = (_beforeCard._data as Character)._level;
			wwwUpgradeCharacter._inputParam._grade = (_beforeCard._data as Character)._grade;
			// The batch size is recomputed when the button is pressed, so it follows the current
			// level rather than the value shown at init.
			wwwUpgradeCharacter._inputParam._upgradeCount = GetMultiUpgradeMaxValue();
			wwwUpgradeCharacter._reqButton = btn;
			wwwUpgradeCharacter.Req();
		}
		
		// Every button name is logged, including names that match no branch.
		Log.Normal( btn.name );
	}
	
	/// <summary>
	/// When data is null the skill slots are only activated. Otherwise slot N (counting from 1)
	/// gets design skill N, and slots whose index is above getMaxSkillSlot are marked prohibited.
	/// For example, with a max of 2 the third slot is prohibited. A missing skill clears its slot.
	/// </summary>
	private void setSkillSlot( Character data, List<SkillCard> skillList )
	{
		if( data == null )
		{
			foreach( SkillCard slot in  skillList )
			{
				slot.gameObject.SetActive( true );
			}
		}
		else
		{
			int index = 1;
			foreach( SkillCard slot in  skillList )
			{
				slot.gameObject.SetActive( true );
				DesignSkill skill = null;
				
				skill = data.getDesignSkill( index, false );
			
				if( skill != null )
				{
					slot.setCard( skill, BaseCard.CardType.Skill_Normal, false, _skillToolTip );
					int maxSlot = data.getMaxSkillSlot();
					if( index > maxSlot ) {
						slot.setProhibition( true );
					}
				}
				else
				{
					slot.setCard( null, BaseCard.CardType.Skill_Normal );
				}
				
				index++;
			}
		}
	}

	/// <summary>
	/// When data is null every item card is cleared but left in its current active state. Otherwise
	/// the first getMaxItemSlot cards are shown and filled by matching the zero-based index against
	/// the PartSlot values, and the rest are hidden.
	/// </summary>
	private void setEquipSlot( Character data, List<ItemCard> itemList )
	{
		if( data == null )
		{
			foreach( ItemCard item in itemList )
			{
				item.setCard( null, BaseCard.CardType.Item_Normal );
			}
		}
		else
		{
			int index = 0;
			int maxSlot = data.getMaxItemSlot();
			foreach( ItemCard item in itemList )
			{
				if( index < maxSlot )
				{
					item.gameObject.SetActive(true);
					if ( index == (int)Character.PartSlot.WEAPON )
					{
						item.setCard( data._itemSlot1, BaseCard.CardType.Item_Normal );
					}
					else if ( index == (int)Character.PartSlot.ACCESSORIES )
					{
						item.setCard( data._itemSlot2, BaseCard.CardType.Item_Normal );
					}
					else if ( index == (int)Character.PartSlot.PERFORMANCE )
					{
						item.setCard( data._itemSlot3, BaseCard.CardType.Item_Normal );
					}
					else if ( index == (int)Character.PartSlot.ARMOR )
					{
						item.setCard( data._itemSlot4, BaseCard.CardType.Item_Normal );
					}
					else if ( index == (int)Character.PartSlot.INFORMATION )
					{
						item.setCard( data._itemSlot5, BaseCard.CardType.Item_Normal );
					}
				}
				else
				{
					item.gameObject.SetActive( false );
				}
				index++;
			}
		}
	}
	
	/// <summary>
	/// Derives the after card again from the before card's current data and rebuilds both panels
	/// through initData. It then attaches a level-up effect under the after card and finally
	/// releases the lock.
	/// </summary>
	public void UpdateLevel()
	{
		// 데이터 업데이트
		_afterCard._data = ( _beforeCard._data as Character ).getNextLevelCharacter();
		initData();
		
		// 연출
		UILabel label = transform.Find("AfterInfo").Find("TopLabel").Find("Name").GetComponent<UILabel>();

		GameObject obj = ResManager.GetObject( "FxData/", "Prefab_FxCharacter_Levelup2");
		GameObject fxObject = NGUITools.AddChild( _afterCard.transform.parent.gameObject, obj );
		
		// Each RenderQChanger in the effect gets a TargetRenderQChanger targeting the after
		// panel's name label, with the argument 10.
		RenderQChanger[] renders = fxObject.GetComponentsInChildren<RenderQChanger>();
		TargetRenderQChanger targetChanger = null;
		for( int index = 0; index < renders.Length; ++index )
		{
			targetChanger = renders[index].gameObject.AddComponent<TargetRenderQChanger>();
			targetChanger.SetTarget( label, 10 );
		}
		AnimationSequence animSq = fxObject.AddComponent<AnimationSequence>();
		// The effect is driven by the "FxDestroy" sequence on its own AnimationSequence component.
		animSq.PlaySequence( "FxDestroy" );
		
		// 락언락
		_lockBtn = null;
	}
	
	public void UpdateMoneyInfo()
	{
		_moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold );
		// The cash label shows regular cash and event cash added together.
		_cashLabel.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash );
	}
	
	/// <summary>
	/// Returns how many levels a batch upgrade covers: at most 10, capped by the max level. For
	/// example, level 38 with max 40 gives 2, and a character at max level gives 0.
	/// </summary>
	int GetMultiUpgradeMaxValue()
	{
		int maxLevel = (_beforeCard._data as Character).getMaxLevel();	// 만렙
		int curLevel = (_beforeCard._data as Character).getLevel();		// 현재 레벨
		
		return (Mathf.Min(curLevel + 10, maxLevel) - curLevel);			// 연속 강화 수치
	}
}
