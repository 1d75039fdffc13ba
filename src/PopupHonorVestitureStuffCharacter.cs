/*
 * Builds a popup where the player picks one character as material for an honor vestiture, for a
 * given base character, and shows details of the picked one. InitPopup adds a CharacterList under
 * PositionList and makes SelectCharacter its click callback. It also creates five equipment cards
 * and five skill cards and fills the requirement label from the DesignHonorVestiture. When the
 * list has entries, a delayed FirstCardSelect asks the list to pick its first card. A pick goes
 * through SelectCharacter into _select and then UpdateCharacterInfo, which redraws labels, images,
 * the spine preview and the slot cards. Pressing OK hands _select to an open
 * PopupHonorVestiturePromotion through SetMaterial and closes this popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupHonorVestitureStuffCharacter : PopupBase
{
	DesignHonorVestiture			_designHonorVestiture;
	Character						_baseCharacter;
	/// <summary>
	/// Holds the character last picked in the list; it stays null until SelectCharacter runs, and
	/// Message passes it on when OK is pressed.
	/// </summary>
	Character						_select = null;

	ObjectSpine _InfoCard;

	/// <summary>
	/// The list component is added at runtime in InitPopup; FirstCardSelect and the layout code
	/// below all go through it.
	/// </summary>
	CharacterList _listScript = null;

	/// <summary>
	/// Each of these two lists gets exactly five cards in InitPopup, in slot order, and
	/// setEquipSlot and setSkillSlot walk them by that order.
	/// </summary>
	List< ItemCard > _equipList = new List< ItemCard >();
	List< SkillCard > _skillList = new List< SkillCard >();


	///////////////////////////////////////////////////////////////////////////////
	public void InitPopup( long baseCharacterIdx, DesignHonorVestiture designHonorVestiture )
	{
		// Read from the inventory by index; below it is used only when the requirement is a
		// character id whose value is 0.
		_baseCharacter = Global.Instance.GetInventory().GetCharacterData( baseCharacterIdx );
		_designHonorVestiture = designHonorVestiture;

		GameObject listRoot = gameObject.transform.Find("PositionList").gameObject;
		GameObject list = NGUITools.AddChild( listRoot, ResManager.GetObject( "Prefab/Object/", "Prefab_ObjectList" ) );
		list.name = "CharacterList";

		_listScript = list.AddComponent<CharacterList>();
		// The list gets the base index and the design, and SelectCharacter is passed as the
		// callback, so every card tap on the list reaches SelectCharacter.
		_listScript.initHonorVestitureList
		(
			baseCharacterIdx,
			_designHonorVestiture,
			BaseCard.CardType.Character_HonorVestiture_Stuff_SelectItem,
			5, 1,
			SelectCharacter
		);
		
		UIPanel popupPanel = gameObject.GetComponent<UIPanel>();
		// Adds the popup panel's depth to the scroll view's own depth so the list draws relative
		// to this popup; for example popup depth 10 and list depth 2 give 12.
		_listScript.getScrollView().panel.depth = popupPanel.depth + _listScript.getScrollView().panel.depth;

		_listScript.transform.Find( "TopButton" ).gameObject.SetActive( false );


		// 바디
		Transform infoTransform = transform.Find( "Info" );
		GameObject spineRoot = infoTransform.Find( "PositionCharacterCard" ).gameObject;
		GameObject spine = NGUITools.AddChild( spineRoot, ResManager.GetObject( "SpineData/", "Prefab_ObjectSpine" ) );
		spine.name = "CharacterSpine";
		// The spine preview starts hidden and is only switched on in UpdateCharacterInfo once a
		// character is selected.
		spine.SetActive( false );
		_InfoCard = spine.GetComponent<ObjectSpine>();

		// 장비
		UIGrid equipBoard = infoTransform.Find( "Item" ).Find( "Grid" ).GetComponent<UIGrid>();
		
		// 스킬
		UIGrid skillBoard = infoTransform.Find( "Skill" ).Find( "Grid" ).GetComponent<UIGrid>();

		// 슬롯 생성
		for( int i=0; i<5; ++i )
		{
			// Creates cards itemCard1 to itemCard5; the five match the five _itemSlot fields that
			// setEquipSlot reads.
			GameObject equip = NGUITools.AddChild( equipBoard.gameObject, ResManager.GetObject( "Prefab/Object/", "Prefab_ItemCard" ) );
			equip.name = string.Format( "itemCard{0}", i + 1 );
			ItemCard itemCard = equip.GetComponent<ItemCard>();
			_equipList.Add( itemCard );
		}

		for( int i=0; i<5; ++i )
		{
			// Creates cards skillCard1 to skillCard5; setSkillSlot asks for skill indices 1 to 5
			// against them in this order.
			GameObject skill = NGUITools.AddChild( skillBoard.gameObject, ResManager.GetObject( "Prefab/Object/", "Prefab_SkillCard" ) );
			skill.name = string.Format( "skillCard{0}", i + 1 );
			SkillCard skillCard = skill.GetComponent<SkillCard>();
			_skillList.Add( skillCard );
		}

		UILabel targetCard = transform.Find( "LeftInfo" ).Find( "StaticLabel" ).GetComponent<UILabel>();
		// The label text depends on _needCardType; for any type other than these three the label
		// keeps its prefab text.
		if( _designHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterId )
		{
			DesignCharacter designCharacter = null;
			// For a CharacterId requirement, a value of 0 means the base character's own design
			// supplies the name; any other value is looked up as a design character id.
			if( _designHonorVestiture._needCardValue == 0 )
			{
				designCharacter = _baseCharacter.getDesignData();
			}
			else
			{
				designCharacter = TableManager.Instance.GetDesignCharacter( _designHonorVestiture._needCardValue );
			}
			// Each branch fills a different table format string with the localized name it looked
			// up.
			targetCard.text = string.Format( TableManager.String( 106663 ), TableManager.String( designCharacter._name ) );
		}
		else if( _designHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterGrade )
		{
			DesignCharacterGrade designCharacterGrade = TableManager.Instance.GetDesignCharacterGrade( _designHonorVestiture._needCardValue );
			targetCard.text = string.Format( TableManager.String( 106664 ), TableManager.String( designCharacterGrade._name ) );
		}
		else if( _designHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterJobGrade )
		{
			DesignCharacterJobGrade designCharacterJobGrade = TableManager.Instance.GetDesignCharacterJobGrade( _designHonorVestiture._needCardValue );
			targetCard.text = string.Format( TableManager.String( 106665 ), TableManager.String( designCharacterJobGrade._name ) );
		}


		// With at least one listed character, the info panel shows and the first card is picked
		// 0.2 seconds later through Invoke; with none, only the NoCharacter panel is visible and
		// the list is hidden.
		if( _listScript.GetViewListCount() > 0 )
		{
			transform.Find( "Info" ).gameObject.SetActive( true );
			transform.Find( "NoCharacter" ).gameObject.SetActive( false );
			_listScript.gameObject.SetActive( true );
			Invoke( "FirstCardSelect", 0.2f );
		}
		else
		{
			transform.Find( "Info" ).gameObject.SetActive( false );
			transform.Find( "NoCharacter" ).gameObject.SetActive( true );
			_listScript.gameObject.SetActive( false );
		}
	}


	///////////////////////////////////////////////////////////////////////////////
	void FirstCardSelect()
	{
		// Runs from the Invoke in InitPopup; the list's own FirstCardSelect makes the pick.
		_listScript.FirstCardSelect();
	}


	///////////////////////////////////////////////////////////////////////////////
	public void SelectCharacter( UIButton btn, BaseObject data )
	{
		// The cast gives null when data is not a Character, and UpdateCharacterInfo then returns
		// without touching the display.
		_select = data as Character;

		UpdateCharacterInfo();
	}


	///////////////////////////////////////////////////////////////////////////////
	public void UpdateCharacterInfo()
	{
		// Without a selection nothing is redrawn, so whatever was shown before stays on screen.
		if( _select == null )
			return;

		Transform topLabel = transform.Find( "Info" ).Find( "TopLabel" ).transform;
		Transform stat = transform.Find( "Info" ).Find( "Stat" ).transform;

		UILabel name_label = topLabel.Find( "Name" ).GetComponent<UILabel>();
		UILabel job_label = topLabel.Find( "Job" ).GetComponent<UILabel>();

		
		UISprite characterBackImage = transform.Find( "Info" ).Find( "CharacterBack" ).GetComponent<UISprite>();		
		UISprite pilotFameImage = transform.Find( "Info" ).Find( "FameTag" ).GetComponent<UISprite>();

		DesignCharacter designCharacter = TableManager.Instance.GetDesignCharacter( _select._designId );
		DesignCharacterJob designCharacterJob = TableManager.Instance.GetDesignCharacterJob( designCharacter._job );
		// The job grade row comes from the job's _jobGrade together with the character's _grade;
		// it supplies the fallback background and the frame sprite used below.
		DesignCharacterJobGrade designCharacterJobGrade = TableManager.Instance.GetDesignCharacterJobGrade( designCharacterJob._jobGrade, _select._grade );

		name_label.text = string.Format( "LV.{0}. {1}", _select._level, TableManager.String( designCharacter._name ) );
		job_label.text = string.Format( "{0}", TableManager.String( designCharacterJob._name ) );

		UILabel statText = null ;
		UILabel statValue= null ;
		UILabel plusValue= null ;
		{
			statText = stat.Find( "StatName1" ).GetComponent<UILabel>();
			statText.gameObject.SetActive( true );
			statValue = statText.transform.Find( "Stat1" ).GetComponent<UILabel>();
			plusValue = statText.transform.Find( "PlusStat1" ).GetComponent<UILabel>();

			// Each of the three stat rows switches on the job _type (1, 2 or 3) to choose which
			// stat it shows; for any other type the row is activated but keeps its prefab text and
			// values.
			if( designCharacterJob._type == 1 )
			{
				statText.text = TableManager.String( 25004 );
				statValue.text = string.Format( "{0:N0}", _select.getHpBase() );

				// The base value is shown, and total minus base appears as "+ n" only when
				// positive; for example getHp 1200 and getHpBase 1000 show 1,000 and + 200, while
				// a zero or negative difference hides the plus label.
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
			else if( designCharacterJob._type == 2 )
			{
				statText.text = TableManager.String( 25008 );
				statValue.text = string.Format( "{0:N0}", _select.getMobilityBase() );

				int addStat = _select.getMobility() - _select.getMobilityBase();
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
			else if( designCharacterJob._type == 3 )
			{
				statText.text = TableManager.String( 25011 );
				statValue.text = string.Format( "{0:N0}", _select.getProduceBase() );

				int addStat = _select.getProduce() - _select.getProduceBase();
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

			statText = stat.Find( "StatName2" ).GetComponent<UILabel>();
			statText.gameObject.SetActive( true );
			statValue = statText.transform.Find( "Stat2" ).GetComponent<UILabel>();
			plusValue = statText.transform.Find( "PlusStat2" ).GetComponent<UILabel>();
			if( designCharacterJob._type == 1 )
			{
				// An _attackType of 1 picks one attack label string; any other value picks the
				// other.
				if( designCharacter._attackType == 1 )
				{
					statText.text = TableManager.String( 25005 );
				}
				else
				{
					statText.text = TableManager.String( 25006 );
				}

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
			else if( designCharacterJob._type == 2 )
			{
				statText.text = TableManager.String( 25009 );
				statValue.text = string.Format( "{0:N0}", _select.getLuckyBase() );

				int addStat = _select.getLucky() - _select.getLuckyBase();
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
			else if( designCharacterJob._type == 3 )
			{
				statText.text = TableManager.String( 25012 );
				statValue.text = string.Format( "{0:N0}", _select.getExcavateBase() );

				int addStat = _select.getExcavate() - _select.getExcavateBase();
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

			statText = stat.Find( "StatName3" ).GetComponent<UILabel>();
			statText.gameObject.SetActive( true );
			statValue = statText.transform.Find( "Stat3" ).GetComponent<UILabel>();
			plusValue = statText.transform.Find( "PlusStat3" ).GetComponent<UILabel>();
			if( designCharacterJob._type == 1 )
			{
				statText.text = TableManager.String( 25007 );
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
			else if( designCharacterJob._type == 2 )
			{
				statText.text = TableManager.String( 25010 );
				statValue.text = string.Format( "{0:N0}", _select.getSearchBase() );

				int addStat = _select.getSearch() - _select.getSearchBase();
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
			else if( designCharacterJob._type == 3 )
			{
				statText.text = TableManager.String( 25013 );
				statValue.text = string.Format( "{0:N0}", _select.getTransportBase() );

				int addStat = _select.getTransport() - _select.getTransportBase();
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
		}


		characterBackImage.gameObject.SetActive( true );
		// A background image set on the character itself wins when its name is non-empty;
		// otherwise the job grade's background sprite is used.
		if( designCharacter._backgroundImage.Length > 0 )
		{
			characterBackImage.atlas = ResManager.GetAtlas( designCharacter._backgroundFolder, designCharacter._backgroundAtlas );
			characterBackImage.spriteName = designCharacter._backgroundImage;
		}
		else
		{
			characterBackImage.atlas = ResManager.GetAtlas( designCharacterJobGrade._jobGradeBackgroundFolder, designCharacterJobGrade._jobGradeBackgroundAtlas );
			characterBackImage.spriteName = designCharacterJobGrade._jobGradeBackground;
		}


		pilotFameImage.gameObject.SetActive( true );
		pilotFameImage.atlas = ResManager.GetAtlas( designCharacterJobGrade._jobGradeFrameFolder, designCharacterJobGrade._jobGradeFrameAtlas );
		pilotFameImage.spriteName = designCharacterJobGrade._jobGradeFrame;

		_InfoCard.gameObject.SetActive( true );
		// Init gets the background sprite widget as its last argument, and the render queue value
		// is set only after Init.
		_InfoCard.Init( designCharacter._spineFolder, designCharacter._spineData, ObjectSpine.Animation.victory, characterBackImage );
		_InfoCard.SetRenderQValue( 6 );

		// The slots are refreshed last; _select is already known to be non-null at this point.
		setEquipSlot();
		setSkillSlot();
	}


	/// <summary>
	/// Fills the five equipment cards from _itemSlot1 to _itemSlot5, showing only the first
	/// getMaxItemSlot() cards; for example a maximum of 3 fills cards 1 to 3 and hides cards 4 and
	/// 5. With no selection every card is set to null instead.
	/// </summary>
	void setEquipSlot()
	{
		if( _select == null )
		{
			foreach( ItemCard card in _equipList )
			{
				card.setCard( null, BaseCard.CardType.Item_Character_Inventory );
			}
		}
		else
		{
			int maxSlot = _select.getMaxItemSlot();
			int i = 0;
			foreach( ItemCard card in _equipList )
			{
				if( i < maxSlot )
				{
					card.gameObject.SetActive( true );

					if( i == 0 )
						card.setCard( _select._itemSlot1, BaseCard.CardType.Item_Character_Inventory );
					else if( i == 1 )
						card.setCard( _select._itemSlot2, BaseCard.CardType.Item_Character_Inventory );
					else if( i == 2 )
						card.setCard( _select._itemSlot3, BaseCard.CardType.Item_Character_Inventory );
					else if( i == 3 )
						card.setCard( _select._itemSlot4, BaseCard.CardType.Item_Character_Inventory );
					else if( i == 4 )
						card.setCard( _select._itemSlot5, BaseCard.CardType.Item_Character_Inventory );
				}
				else
				{
					card.gameObject.SetActive( false );
				}
				i++;
			}
		}
	}


	/// <summary>
	/// Skill indices are 1-based here, so card k (counting from 0) asks for getDesignSkill(k+1). A
	/// card past getMaxSkillSlot() still shows its skill but is marked prohibited; for example with
	/// a maximum of 3, skills 4 and 5 get setProhibition(true). A card with no skill is set to
	/// null.
	/// </summary>
	void setSkillSlot()
	{
		if( _select == null )
		{
			foreach( SkillCard card in _skillList )
			{
				card.gameObject.SetActive( true );
			}
		}
		else
		{
			int i = 1;
			foreach( SkillCard card in _skillList )
			{
				card.gameObject.SetActive( true );

				DesignSkill designSkill = null;
				designSkill = _select.getDesignSkill( i );
				
				if( designSkill != null )
				{
					card.setCard( designSkill, BaseCard.CardType.Skill_Normal );
					
					int maxSlot = _select.getMaxSkillSlot();
					if( i > maxSlot )
					{
						card.setProhibition( true );
					}
				}
				else
				{
					card.setCard( null, BaseCard.CardType.Skill_Normal );
				}
				i++;
			}
		}
	}


	///////////////////////////////////////////////////////////////////////////////
	public override void Message ( UIButton btn )
	{
		// Buttons are told apart by their GameObject name; Close only closes, and OK tries to hand
		// the selection to the promotion popup first.
		if (btn.gameObject.name.Equals ("Close")) {
			PopupManager.Instance.Close (this.gameObject, Define.PopupAnimation.Close);
		} else if (btn.gameObject.name.Equals ("OK")) {
			// A locked character is refused with a centered message, and the popup stays open.
			if( _select != null && _select._isLock == true )
			{
				InstanceMsg.Instance.AddMsg( TableManager.String( 52794 ), InstanceMsg.Position.Center );
				return;
			}

			// If the promotion popup is not found or nothing was picked, no material is set, but
			// this popup still closes.
			PopupHonorVestiturePromotion popupHonorVestiturePromotion	= PopupManager.Instance.GetPopupScript<PopupHonorVestiturePromotion>(PopupManager.PopupType.HonorVestiturePromotion);			
			if (popupHonorVestiturePromotion != null && _select != null) {
				popupHonorVestiturePromotion.SetMaterial( _select );
			}

			PopupManager.Instance.Close (this.gameObject, Define.PopupAnimation.Close);
		}
	}
}
