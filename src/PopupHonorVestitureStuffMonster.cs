/*
 * Builds the monster version of the material-pick popup: a MonsterList built from the honor
 * vestiture design, five skill cards, a spine preview and a requirement label. A tap on a list
 * card calls SelectMonster, which stores _select and redraws stats, feature labels, skills and the
 * spine in UpdateSelectMonster. When the requirement names a specific monster id, _needMonsterId
 * keeps it, so the GetInfo button can open the monster drop popup. In that case an empty list also
 * shows that monster's card in the NoMonster panel. OK passes _select to an open
 * PopupHonorVestiturePromotion and closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupHonorVestitureStuffMonster : PopupBase
{
	DesignHonorVestiture		_designHonorVestiture;
	/// <summary>
	/// Stays null until the list reports a pick; UpdateSelectMonster reads it without a check, so
	/// that method must only run after SelectMonster has set it.
	/// </summary>
	Monster						_select = null;
	ObjectSpine _InfoCard;

	MonsterList _listScript = null;

	/// <summary>
	/// These are the Info and NoMonster panels, switched by whether the list has entries.
	/// </summary>
	GameObject _infoRoot = null;
	GameObject _emptyRoot = null;
	/// <summary>
	/// Set only for a MonsterId requirement and left at 0 otherwise, which makes the GetInfo button
	/// do nothing in Message.
	/// </summary>
	int _needMonsterId = 0;

	List< SkillCard > _skillList = new List< SkillCard >();


	///////////////////////////////////////////////////////////////////////////////
	public void InitPopup( DesignHonorVestiture designHonorVestiture )
	{
		_designHonorVestiture = designHonorVestiture;

		GameObject listRoot = gameObject.transform.Find("PositionList").gameObject;
		GameObject list = NGUITools.AddChild( listRoot, ResManager.GetObject( "Prefab/Object/", "Prefab_ObjectList" ) );
		list.name = "prefab_List";

		_listScript = list.AddComponent<MonsterList>();
		_listScript.initHonorVestitureList
		(
		 	_designHonorVestiture,
			BaseCard.CardType.Monster_HonorVestiture_Stuff_SelectItem,
			5, 1,
			SelectMonster
		);
		
		UIPanel popupPanel = gameObject.GetComponent<UIPanel>();
		// Puts the list's scroll view depth on top of this popup's panel depth, as in the
		// character popup.
		_listScript.getScrollView().panel.depth = popupPanel.depth + _listScript.getScrollView().panel.depth;

		_listScript.transform.Find( "TopButton" ).gameObject.SetActive( false );


		// 바디
		Transform infoTransform = transform.Find( "Info" );
		GameObject spineRoot = infoTransform.Find( "PositionMonsterCard" ).gameObject;
		GameObject spine = NGUITools.AddChild( spineRoot, ResManager.GetObject( "SpineData/", "Prefab_ObjectSpine" ) );
		// The spine preview stays hidden until UpdateSelectMonster runs.
		spine.SetActive( false );
		_InfoCard = spine.GetComponent<ObjectSpine>();

		// 스킬
		UIGrid skillBoard = infoTransform.Find( "Skill" ).Find( "Grid" ).GetComponent<UIGrid>();
		for( int i=0; i<5; ++i )
		{
			GameObject skill = NGUITools.AddChild( skillBoard.gameObject, ResManager.GetObject( "Prefab/Object/", "Prefab_SkillCard" ) );
			skill.name = string.Format( "skillCard{0}", i + 1 );
			SkillCard skillCard = skill.GetComponent<SkillCard>();
			_skillList.Add( skillCard );
		}
		
		// Lays out the five new cards in the grid right after they are created.
		skillBoard.Reposition();


		UILabel targetCard = transform.Find( "LeftInfo" ).Find( "StaticLabel" ).GetComponent<UILabel>();
		_infoRoot = transform.Find( "Info" ).gameObject;
		_emptyRoot = transform.Find( "NoMonster" ).gameObject;
		DesignMonster designMonster = null;
		
		// Only MonsterId and MonsterGrade requirements set the label. MonsterId also shows both
		// GetInfo buttons and records the id, while MonsterGrade hides both buttons.
		if( _designHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.MonsterId )
		{
			designMonster = TableManager.Instance.GetMonster( _designHonorVestiture._needCardValue );
			targetCard.text = string.Format( TableManager.String( 106663 ), TableManager.String( designMonster._name ) );
			_infoRoot.transform.Find( "GetInfo" ).gameObject.SetActive( true );
			_emptyRoot.transform.Find( "GetInfo" ).gameObject.SetActive( true );
			_needMonsterId = _designHonorVestiture._needCardValue;
		}
		else if( _designHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.MonsterGrade )
		{
			DesignMonsterGrade designHonorMonsterGrade = TableManager.Instance.GetMonsterGrade( _designHonorVestiture._needCardValue );
			targetCard.text = string.Format( TableManager.String( 106666 ), TableManager.String( designHonorMonsterGrade._name ) );
			_infoRoot.transform.Find( "GetInfo" ).gameObject.SetActive( false );
			_emptyRoot.transform.Find( "GetInfo" ).gameObject.SetActive( false );
		}
		

		// When the list is empty, the NoMonster panel shows. For a MonsterId requirement a card of
		// the needed monster is placed under PositionCard; for a grade requirement designMonster
		// stays null and no card is made.
		if( _listScript.GetViewListCount() > 0 )
		{
			_infoRoot.SetActive( true );
			_emptyRoot.SetActive( false );
			_listScript.gameObject.SetActive( true );
			Invoke( "FirstCardSelect", 0.2f );
		}
		else
		{
			_infoRoot.SetActive( false );
			_emptyRoot.SetActive( true );
			_listScript.gameObject.SetActive( false );

			if( designMonster != null )
			{
				GameObject positionRoot = _emptyRoot.transform.Find( "PositionCard" ).gameObject;
				GameObject card = ResManager.GetObject( "Prefab/Object/", "Prefab_MonsterCard" );
				GameObject addedCard = NGUITools.AddChild( positionRoot, card );
				MonsterCard monsterCards = addedCard.GetComponent<MonsterCard>();

				monsterCards.setCard( designMonster, BaseCard.CardType.Monster_Normal );
			}
		}
	}


	///////////////////////////////////////////////////////////////////////////////
	void FirstCardSelect()
	{
		_listScript.FirstCardSelect();
	}


	///////////////////////////////////////////////////////////////////////////////
	public void SelectMonster( UIButton btn, BaseObject data )
	{
		// The cast gives null when data is not a Monster.
		_select = data as Monster;

		UpdateSelectMonster();
	}
	
	
	///////////////////////////////////////////////////////////////////////////////
	public void UpdateSelectMonster()
	{
		Transform infoTransform = transform.Find( "Info" );

		Transform topLabel = infoTransform.Find( "TopLabel" );

		// 이름
		DesignMonster designMonster = TableManager.Instance.GetMonster( _select._designId );
		// Nature, size, type and camp rows are looked up from the design monster and shown in the
		// Feature panel further down.
		DesignMonsterNature designNature = TableManager.Instance.GetMonsterNature( designMonster._nature );
		DesignMonsterSize designSize = TableManager.Instance.GetMonsterSize( designMonster._size );
		DesignMonsterType designType = TableManager.Instance.GetMonsterType( designMonster._type );
		DesignCamp designCamp = TableManager.Instance.GetCamp( designMonster._camp );

		UILabel nameLabel = topLabel.Find( "Name" ).GetComponent<UILabel>();
		// The level shown is the design monster's _level, and the name is localized from its table
		// id.
		nameLabel.text = string.Format( "LV.{0} {1}", designMonster._level, TableManager.String( designMonster._name ) );
		

		// 스탯
		Transform statTransform = topLabel.parent.Find( "Stat" );
		
		// Monster stat rows are fixed: HP, attack and defense, each showing the base value and a
		// "+ n" bonus only when the total exceeds the base.
		statTransform.Find( "StatName1" ).gameObject.SetActive( true );
		statTransform.Find( "StatName2" ).gameObject.SetActive( true );
		statTransform.Find( "StatName3" ).gameObject.SetActive( true );

		UILabel statText = null ;
		UILabel statValue= null ;
		UILabel plusValue= null ;
		{
			statText = statTransform.Find( "StatName1" ).GetComponent<UILabel>();
			statText.gameObject.SetActive( true );
			statValue = statText.transform.Find( "Stat1" ).GetComponent<UILabel>();
			
			statText.text = TableManager.String( 25004 );
			statValue.text = string.Format( "{0:N0}", _select.getHpBase() );
			
			plusValue = statTransform.Find( "StatName1" ).Find( "PlusStat1" ).GetComponent<UILabel>();
			int addStat = _select.getHp() - _select.getHpBase();
			if( 0 < addStat )
			{
				plusValue.text = string.Format( "+ {0:N0}", addStat );
				plusValue.gameObject.SetActive( true );
			}
			else
			{
				plusValue.gameObject.SetActive( false );
			}
		}
		
		{
			statText = statTransform.Find( "StatName2" ).GetComponent<UILabel>();
			statText.gameObject.SetActive( true );
			statValue = statText.transform.Find( "Stat2" ).GetComponent<UILabel>();
			
			// An _attackType of 1 picks one attack label string; any other value picks the other.
			if( designMonster._attackType == 1 )
			{
				statText.text = TableManager.String( 25005 );
			}
			else
			{
				statText.text = TableManager.String( 25006 );
			}
			
			plusValue = statTransform.Find( "StatName2" ).Find( "PlusStat2" ).GetComponent<UILabel>();
			statValue.text = string.Format( "{0:N0}", _select.getAttackBase() );
			
			int addStat = _select.getAttack() - _select.getAttackBase();
			if( 0 < addStat )
			{
				plusValue.text = string.Format( "+ {0:N0}", addStat );
				plusValue.gameObject.SetActive( true );
			}
			else
			{
				plusValue.gameObject.SetActive( false );
			}
		}
		{
			statText = statTransform.Find( "StatName3" ).GetComponent<UILabel>();
			statText.gameObject.SetActive( true );
			statValue = statText.transform.Find( "Stat3" ).GetComponent<UILabel>();
			
			statText.text = TableManager.String( 25007 );
			
			plusValue = statTransform.Find( "StatName3" ).Find( "PlusStat3" ).GetComponent<UILabel>();
			statValue.text = string.Format( "{0:N0}", _select.getDefenseBase() );
			
			int addStat = _select.getDefense() - _select.getDefenseBase();
			if( 0 < addStat )
			{
				plusValue.text = string.Format( "+ {0:N0}", addStat );
				plusValue.gameObject.SetActive( true );
			}
			else
			{
				plusValue.gameObject.SetActive( false );
			}
		}

		Transform leftTop = infoTransform.Find( "Feature" );
		
		leftTop.Find( "Stat1" ).gameObject.SetActive( true );
		leftTop.Find( "Stat2" ).gameObject.SetActive( true );
		
		leftTop.Find( "Stat1" ).Find( "LeftLabel" ).GetComponent<UILabel>().text = string.Format( "{0}", TableManager.String( designNature._name ) );
		leftTop.Find( "Stat1" ).Find( "RightLabel" ).GetComponent<UILabel>().text = string.Format( "{0}", TableManager.String( designSize._name ) );
		leftTop.Find( "Stat2" ).Find( "LeftLabel" ).GetComponent<UILabel>().text = string.Format( "{0}", TableManager.String( designType._name ) );
		leftTop.Find( "Stat2" ).Find( "RightLabel" ).GetComponent<UILabel>().text = string.Format( "{0}", TableManager.String( designCamp._name ) );
		


		// 스킬
		int i = 0;
		// Card i asks for getDesignSkill(i+1, true); a card with no skill is hidden rather than
		// cleared.
		foreach( SkillCard card in _skillList )
		{
			DesignSkill designSkill = null;
			if( i == 0 )
			{
				designSkill = _select.getDesignSkill( 1, true );
			}
			else if( i == 1 )
			{
				designSkill = _select.getDesignSkill( 2, true );
			}
			else if( i == 2 )
			{
				designSkill = _select.getDesignSkill( 3, true );
			}
			else if( i == 3 )
			{
				designSkill = _select.getDesignSkill( 4, true );
			}
			else if( i == 4 )
			{
				designSkill = _select.getDesignSkill( 5, true );
			}
			
			if( designSkill == null )
			{
				card.gameObject.SetActive( false );
			}
			else
			{
				card.gameObject.SetActive( true );
				card.setCard( designSkill, BaseCard.CardType.Skill_Normal );
			}
			
			i ++;
		}

		
		
		// 바디
		_InfoCard.gameObject.SetActive( true );
		// Here Init gets the name label as its last argument.
		_InfoCard.Init( designMonster._spineFolder, designMonster._spineData, ObjectSpine.Animation.victory, nameLabel );
	}


	///////////////////////////////////////////////////////////////////////////////
	public override void Message ( UIButton btn )
	{
		// Buttons are told apart by their GameObject name: Close, OK and GetInfo.
		if (btn.gameObject.name.Equals ("Close")) {
			PopupManager.Instance.Close (this.gameObject, Define.PopupAnimation.Close);
		} else if (btn.gameObject.name.Equals ("OK")) {
			// A locked monster is refused with a centered message, and the popup stays open.
			if( _select != null && _select._isLock == true )
			{
				InstanceMsg.Instance.AddMsg( TableManager.String( 52795 ), InstanceMsg.Position.Center );
				return;
			}
			
			PopupHonorVestiturePromotion popupHonorVestiturePromotion	= PopupManager.Instance.GetPopupScript<PopupHonorVestiturePromotion>(PopupManager.PopupType.HonorVestiturePromotion);
			if ( popupHonorVestiturePromotion != null && _select != null) {
				popupHonorVestiturePromotion.SetMaterial( _select );
			}
			
			PopupManager.Instance.Close (this.gameObject, Define.PopupAnimation.Close);
		} else if (btn.gameObject.name.Equals ("GetInfo")) {
			// GetInfo only acts when a MonsterId requirement recorded a positive id, and it opens
			// the drop popup for that id.
			if( 0 < _needMonsterId )
			{
				PopupBookMonsterDrop popup = PopupManager.Instance.Show<PopupBookMonsterDrop> (PopupManager.PopupType.BookMonsterDrop, Define.PopupAnimation.Open);
				popup.InitPopup( _needMonsterId );
			}
		}
	}
}
