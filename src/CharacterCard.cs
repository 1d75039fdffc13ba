/*
 * Shows one character on a card widget and switches its overlay child objects on or off according
 * to the card's type. setCard stores the design row and then calls getState, setCardState,
 * setCardMainInfo and setCardSubInfo, in that order. setCardMainInfo fills the portrait, frame,
 * name, level, enchant, lock and honor from the design tables. setCardSubInfo first deactivates
 * every overlay named in eControlChild, then uses isChildState to turn back on the ones this card
 * type allows. The public handlers Select, Disable, SearchTurn, Hide and Hidden use the same
 * isChildState check later, so calls that don't apply to the card type do nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CharacterCard : BaseCard
{
	/// <summary>
	/// Each member name, through ToString, is also the name of a child object under the "On" or
	/// "Off" transform, which setCardSubInfo looks up by that string. Renaming a member therefore
	/// breaks the lookup unless the prefab child gets the same new name.
	/// </summary>
	private enum eControlChild : int
	{
		None = 0,
		New,		// 신규
		Select,		// 선택
		Ing,		// 작업중
		BattleStat,	// 전투능력
		ExploreStat,// 탐색능력
		ManageStat,	// 경영능력
		Restriction,// 이용제한
		Choose,
		BattleIcon, // 직업 아이콘
		Disable,	// 이용불가
		SearchTurn,	// 소모턴수
		Promotion,	// 승급 버튼
		Hide,		// 가리기
		Hidden,		// 감추기 버튼
		Dead, //사망 표시
		LeaderMark, //리더 엠블럼 표시
		Friend, //친구 표시
		Size,
	}


	/// <summary>
	/// The design-table row for the card. setCard assigns it directly, and getDesignData rebuilds
	/// it from _data.
	/// </summary>
	public DesignCharacter _designCharacter						= null;


	//빠른 탐색 패널 활성화 관련
	Vector3 _prevPrevPos = Vector3.zero;




	//	---------------------------------------------------------------------------------------
	//	Monobehaviour Function
	//	---------------------------------------------------------------------------------------
	void Update()
	{
		// Only fast-search selection cards track the drag. While the card isn't pressed, the drag
		// anchor goes back to zero, so the next press starts from a fresh point. The
		// do/while(false) only gives a block that break can leave early.
		base.Update();

		if (_cardType != CardType.Character_FastSearch_SelectItem)
			return;

		if (getState())
		{
			do
			{
				if (!_isPressed)
				{
					_prevPrevPos = Vector3.zero;
					break;
				}

				// Touch tracking starts only when no card is already held in CompFastSearch and at
				// least one touch exists. Only the first touch is followed.
				if (CompFastSearch._characterCardObj == null
				&&	0 < Input.touchCount)
				{
					UpdatePressPosition(Input.GetTouch(0).position);
				}
			} while (false);
		}
	}


	/// <summary>
	/// Passes null as the data object to the base card, so this card is driven by designData.
	/// getState then depends only on _designCharacter being set, and the state must be set before
	/// the main and sub info are drawn.
	/// </summary>
	public void setCard(DesignCharacter designData, BaseCard.CardType type, bool isDetail = false, BaseCardToolTip toolTipScript = null)
	{
		base.setCard(null, type, isDetail, toolTipScript);

		_designCharacter = designData;

		bool cardState = getState();
		setCardState(cardState);

		setCardMainInfo();
		setCardSubInfo();
	}


	/// <summary>
	/// Rebuilds _designCharacter from _data, treating _data as a Character. It stays null when
	/// there is no data.
	/// </summary>
	protected override void getDesignData()
	{
		_designCharacter = null;
		if (_data != null)
			_designCharacter = (_data as Character).getDesignData();
	}


	/// <summary>
	/// Without data, the card is usable only if a design row is set. With data, it is unusable when
	/// all three of these hold at once: the character fails _isCondition, it has no friend user id
	/// (below 1), and its _idx is 0.
	/// </summary>
	public override bool getState()
	{
		if (_data == null)
		{
			if (_designCharacter == null)
				return false;
		}
		else
		{
			// Example: _isCondition false, _friendsUserId 0 and _idx 0 give false. If any one of
			// these differs, for instance _friendsUserId 5, the check passes and only the design
			// row decides.
			if (!(_data as Character)._isCondition &&
				(_data as AliveObject)._friendsUserId < 1 && _data._idx == 0)
				return false;

			if (_designCharacter == null)
				return false;
		}

		return true;
	}


	/// <summary>
	/// Works only when _data is a Character. It draws everything from tables looked up by the
	/// character's _designId and _grade, not from the _designCharacter field.
	/// </summary>
	protected override void setCardMainInfo()
	{
		Character tableCharacter = _data as Character;
		if (tableCharacter == null)
			return;


		Transform _search			= transform.Find("On");
		UILabel _name				= _search.Find("Name").GetComponent<UILabel>();
		UILabel _level				= _search.Find("Lv").GetComponent<UILabel>();
		UISprite _background		= _search.Find("background").GetComponent<UISprite>();
		UISprite _image				= _search.Find("Image").GetComponent<UISprite>();



		// The portrait is replaced only when the design row exists. Otherwise the sprite keeps
		// whatever it showed before.
		DesignCharacter desginCharacter = TableManager.Instance.GetDesignCharacter(tableCharacter._designId);
		if (desginCharacter != null)
		{
			_image.atlas				= ResManager.GetAtlas(desginCharacter._folder, desginCharacter._atlas);
			_image.spriteName			= desginCharacter._image;
			_image.MakePixelPerfect();
		}


		DesignCharacterGrade designGrade = TableManager.Instance.GetDesignCharacterGrade(tableCharacter._grade);
		// Lord characters use a fixed frame and a white colour tag. Other characters take the
		// atlas, sprite and level prefix from their grade row. If that grade row is missing, the
		// frame and level are left unchanged.
		if(desginCharacter._isLord)
		{
			_background.atlas			= ResManager.GetAtlas("CardBG/", "Prefab_CardBG");
			_background.spriteName		= "character_99_frame";
			// "{1}{0}" puts the prefix in front of the value. For example, level 12 on a lord
			// gives "[ffffff]12".
			_level.text					= string.Format("{1}{0}", tableCharacter.getLevel(), "[ffffff]");
		}
		else if (designGrade != null)
		{
			_background.atlas			= ResManager.GetAtlas(designGrade._folder, designGrade._atlas);
			_background.spriteName		= designGrade._image;
			_level.text					= string.Format("{1}{0}", tableCharacter.getLevel(), designGrade._levelLabel);
		}


		UISprite _HeadBG = _search.Find("HeadBG").GetComponent<UISprite>();
		// The head badge is hidden first. It is shown again only for a lord, or when the job-grade
		// row has a non-empty image name, so a card reused for another character doesn't keep an
		// old badge.
		_HeadBG.gameObject.SetActive(false);
		if (desginCharacter._isLord)
		{
			_HeadBG.gameObject.SetActive(true);
			_HeadBG.atlas = ResManager.GetAtlas("CardBG/", "Prefab_CardBG");
			_HeadBG.spriteName = "fame-mark-99";
		}
		else
		{
			// The job-grade row is found from two things: the job's _jobGrade and the character's
			// own grade.
			DesignCharacterJobGrade charJobGrade = TableManager.Instance.GetDesignCharacterJobGrade(TableManager.Instance.GetDesignCharacterJob(desginCharacter._job)._jobGrade, tableCharacter._grade);
			if (null != charJobGrade && 0 != charJobGrade._jobGradeImage.Length)
			{
				_HeadBG.gameObject.SetActive(true);
				_HeadBG.atlas = ResManager.GetAtlas(charJobGrade._jobGradeImageFolder, charJobGrade._jobGradeImageAtlas);
				_HeadBG.spriteName = charJobGrade._jobGradeImage;
			}
		}


		if (desginCharacter._isLord)
		{
			// The "[-]" ends the colour tag that the prefix opened, so only the name is tinted.
			_name.text			= string.Format("{1}{0}[-]", TableManager.String(desginCharacter._name), "[ffffff]");
		}
		else if (designGrade != null)
		{
			_name.text			= string.Format("{1}{0}[-]", TableManager.String(desginCharacter._name), designGrade._nameLabel);
		}


		Transform _enchant			= _search.Find("Enchant");
		UILabel enchant_text		= _enchant.Find("Label").GetComponent<UILabel>();
		// The Lock container is always turned on, and its inner "On" child alone carries the
		// locked state.
		_search.Find("Lock").gameObject.SetActive(true);
		Transform _lock				= _search.Find("Lock").Find("On");

		_lock.gameObject.SetActive(false);

		if (_data == null)
		{
			_enchant.gameObject.SetActive(false);
		}
		else
		{
			// The label is filled only when the enchant level is 1 or more. The later SetActive
			// call shows the enchant object for any level above 0. For example, level 3 gives a
			// visible label built from string 52695 with the value 3.
			if (_data._enchantLevel < 1)
			{
				//강화 레벨이 없을 경우
				_enchant.gameObject.SetActive(false);
			}
			else
			{
				//강화 레벨이 있을 경우
				enchant_text.text = string.Format(TableManager.String(52695), _data._enchantLevel);
			}


			_enchant.gameObject.SetActive(0 < _data._enchantLevel);

			//잠겨 있을 경우
			_lock.gameObject.SetActive((_data as AliveObject)._isLock);
		}

		// Honor is not an eControlChild member, so setCardSubInfo never resets it. It is set here
		// on every main-info refresh.
		setChildHonor();
	}


	/// <summary>
	/// The reset must come before the checks. Otherwise overlays turned on for an earlier card type
	/// or character would stay visible.
	/// </summary>
	protected override void setCardSubInfo()
	{
		Transform _onImage = transform.Find("On");
		Transform _offImage = transform.Find("Off");
		// The loop covers None through the member before Size, looking under "On" first and then
		// under "Off". A name found under neither is skipped.
		for (eControlChild child = eControlChild.None; child < eControlChild.Size; child++)
		{
			Transform _child = _onImage.Find(child.ToString());
			if (_child == null)
				_child = _offImage.Find(child.ToString());

			if (null != _child)
				_child.gameObject.SetActive(false);
		}

		// Select, Disable and SearchTurn are not handled here. They stay off until the matching
		// public handler is called.
		if (true == isChildState(eControlChild.New))
		{
			setChildNew();
		}

		if (true == isChildState(eControlChild.Ing))
		{
			setChildIng();
		}

		if (true == isChildState(eControlChild.BattleStat))
		{
			setChildBattleStat();
		}

		if (true == isChildState(eControlChild.ExploreStat))
		{
			setChildExploreStat();
		}

		if (true == isChildState(eControlChild.ManageStat))
		{
			setChildManageStat();
		}

		if (true == isChildState(eControlChild.Restriction))
		{
			setChildRestriction();
		}

		if (true == isChildState(eControlChild.Choose))
		{
			setChildChoose();
		}

		if (true == isChildState(eControlChild.BattleIcon))
		{
			setChildBattleIcon();
		}

		if (true == isChildState(eControlChild.Promotion))
		{
			setChildPromotion();
		}

		// Hide and Hidden are called with their default false, so both start hidden even when the
		// card type allows them. Hide(true) or Hidden(true) shows them later.
		if (true == isChildState(eControlChild.Hide))
		{
			setChildHide();
		}

		if (true == isChildState(eControlChild.Hidden))
		{
			setChildHidden();
		}

		if (true == isChildState(eControlChild.Dead))
		{
			setChildDead();
		}

		if (true == isChildState(eControlChild.LeaderMark))
		{
			setLeaderMark();
		}

		if (true == isChildState(eControlChild.Friend))
		{
			setFriend();
		}
	}



	//	---------------------------------------------------------------------------------------
	//	SubState Setting
	//	---------------------------------------------------------------------------------------
	void setChildNew()
	{
		// Shows the New marker only when data exists and is flagged _isNew.
		GameObject go = transform.Find("On").Find("New").gameObject;
		bool bState = false;

		if (_data != null)
		{
			if (_data._isNew)
				bState = true;
		}

		go.SetActive(bState);
	}

	/// <summary>
	/// Without data it returns before touching the object, so the marker keeps its current state.
	/// </summary>
	void setChildSelect(bool isSelect)
	{
		if (_data == null)
			return;

		GameObject go = transform.Find("On").Find("Select").gameObject;

		if (isSelect)
			go.SetActive(true);
		else
			go.SetActive(false);
	}

	void setChildDisable(bool isDisable)
	{
		if (_data == null)
			return;

		GameObject go = transform.Find("On").Find("Disable").gameObject;

		if (isDisable)
			go.SetActive(true);
		else
			go.SetActive(false);
	}

	/// <summary>
	/// Chooses between two things. If the character's mobility is too low for the world, a fixed
	/// warning (string 51266) is shown. Otherwise the explore-turn count is shown, formatted with
	/// string 51307.
	/// </summary>
	void setChildSearchTrun(int worldId)
	{
		if (_data == null)
			return;

		GameObject searchTurnObj = transform.Find("On").Find("SearchTurn").gameObject;

		bool bEnableSearch = true;

		// The mobility check runs only when both the world id and the character index are
		// positive. With either at 0, the search counts as allowed and the turn count stays 0.
		if(0 < worldId && 0 < _data._idx)
		{
			DesignWorld designWorld = TableManager.Instance.GetWorld(worldId);
			Character curCharacter = (Character)_data;

			// Example: mobility 30 against a world that needs 40 disables the search, so the
			// warning is shown even though no turns were read.
			if (curCharacter.getMobility() < designWorld._needMobilityStat)
			{
				bEnableSearch = false;
			}
		}
		
		if (bEnableSearch)
		{
			int searchTurn = 0;
			if (0 < worldId && 0 < _data._idx)
				searchTurn = Global.Instance.GetInventory().GetExploreTurn(worldId, _data._idx);
			
			// The label text is written even when the count is 0, but then the object stays
			// hidden.
			if (0 < searchTurn)
				searchTurnObj.SetActive(true);
			else
				searchTurnObj.SetActive(false);

			UILabel searchTurnLabel = searchTurnObj.transform.Find("Label").GetComponent<UILabel>();
			searchTurnLabel.text = string.Format(TableManager.String(51307), searchTurn);
		}
		else
		{
			searchTurnObj.SetActive(true);
			UILabel searchTurnLabel = searchTurnObj.transform.Find("Label").GetComponent<UILabel>();
			searchTurnLabel.text = string.Format(TableManager.String(51266));
		}
	}

	/// <summary>
	/// Goes through the places a character can be working, in a fixed order, and the first match
	/// sets the label and returns. The order matters: a character in a town slot never reaches the
	/// dungeon or later checks. If nothing matches, the overlay is hidden.
	/// </summary>
	void setChildIng()
	{
		if (_data == null)
			return;

		GameObject go = transform.Find("On").Find("Ing").gameObject;

		//성주본에서 일하는 중인지..
		TownState ts = Global.Instance.GetInventory()._townState;
		// All ten town slots are compared with the character index. On a town selection card, a
		// character working in the town gets no Ing marker, and the checks stop there.
		if (ts._charSlot1 == _data._idx || ts._charSlot2 == _data._idx ||
			ts._charSlot3 == _data._idx || ts._charSlot4 == _data._idx ||
			ts._charSlot5 == _data._idx || ts._charSlot6 == _data._idx ||
			ts._charSlot7 == _data._idx || ts._charSlot8 == _data._idx ||
			ts._charSlot9 == _data._idx || ts._charSlot10 == _data._idx )
		{
			if (_cardType != CardType.Character_Town_SelectItem)
			{
				DesignTown designTown			= TableManager.Instance.GetTown(ts._townId);
				UILabel _ingLabel				= transform.Find("On").Find("Ing").Find("Label").GetComponent<UILabel>();
				_ingLabel.text					= TableManager.String(designTown._name);
				
				go.SetActive(true);
				return;
			}

			go.SetActive(false);
			return;
		}

		//던전에서 일하고 있는 중인지...
		Dungeon dd = Global.Instance.GetInventory().getCharacterDungeon(_data._idx, 0L);
		if (dd != null)
		{
			DesignDungeon designDungeon			= dd.GetDesignDungeon();
			UILabel _ingLabel					= transform.Find("On").Find("Ing").Find("Label").GetComponent<UILabel>();
			_ingLabel.text						= string.Format("{0}", TableManager.String(designDungeon._name));
			go.SetActive(true);
			return;
		}

		//여기서 일하고 있는 중인지...
		World ww = Global.Instance.GetInventory().getCharacterExplore(_data._idx);
		if (ww != null)
		{
			DesignWorld designWorld = ww.GetDesignWorld();
			UILabel _ingLabel = transform.Find("On").Find("Ing").Find("Label").GetComponent<UILabel>();
			_ingLabel.text = string.Format("{0}", TableManager.String(designWorld._name));
			go.SetActive(true);
			return;
		}

		//에센스 생산 업무
		Essence ee = Global.Instance.GetInventory().getCharacterEssence(_data._idx, 0L);
		if (ee != null)
		{
			DesignEssenceProduction designEssenceProduction = ee.GetDesignEssenceProduction();
			UILabel _ingLabel = transform.Find("On").Find("Ing").Find("Label").GetComponent<UILabel>();
			_ingLabel.text = string.Format("{0}", TableManager.String(designEssenceProduction._name));
			go.SetActive(true);
			return;
		}

		//노동 캠프
		WorldCamp wc = Global.Instance.GetInventory().getCharacterCamp(_data._idx, 0L);
		if(wc != null)
		{
			var camp = TableManager.Instance.GetDesignWorldCamp( wc._campId );
			UILabel _ingLabel = transform.Find("On").Find("Ing").Find("Label").GetComponent<UILabel>();
			_ingLabel.text = string.Format("{0}", TableManager.String(camp._name));
			go.SetActive(true);
			return;
		}

		//경계초소
		GuardPost gp = Global.Instance.GetInventory().getCharacterGuardpost( _data._idx, 0L);
		if(gp != null)
		{
			var guardPost = gp.GetDesignGuardPost();
			UILabel _ingLabel = transform.Find("On").Find("Ing").Find("Label").GetComponent<UILabel>();
			_ingLabel.text = string.Format("{0}", TableManager.String( guardPost._name ));
			go.SetActive(true);
			return;
		}


		//거점 방어 등록
		RegistrationParam rp = Global.Instance.GetInventory().GetRegistrationCharacterId( _data._idx );
		if(rp != null)
		{
			UILabel _ingLabel = transform.Find("On").Find("Ing").Find("Label").GetComponent<UILabel>();
			_ingLabel.text = string.Format("{0}", TableManager.String(53007) );
			go.SetActive(true);
			return;
		}

		// 에센스 제단에서 활동중
		NewEssenceData nd = Global.Instance.GetInventory().getCharacterSanctum( _data._idx, 0L );
		if(nd != null)
		{
			UILabel _ingLabel = transform.Find("On").Find("Ing").Find("Label").GetComponent<UILabel>();
			// If the sanctum essence row isn't in the table, fallback string 106413 is used
			// instead of a production name.
			DesignNewEssenceProduction newEssenceProduction = TableManager.Instance.getNewEssenceProduction(nd._essenceId);
			if(newEssenceProduction != null)
			{
				_ingLabel.text = string.Format("{0}", TableManager.String(newEssenceProduction._name));
			}
			else
			{
				_ingLabel.text = string.Format("{0}", TableManager.String(106413));
			}
			go.SetActive(true);
			return;
		}
		
		// 진압병에서 활동중
		SuppressorData sd = Global.Instance.GetInventory().getCharacterSuppressor( _data._idx );
		if(sd != null)
		{
			UILabel _ingLabel = transform.Find("On").Find("Ing").Find("Label").GetComponent<UILabel>();
			_ingLabel.text = string.Format("{0}", TableManager.String(106521) );
			go.SetActive(true);
			return;
		}

		// The agit supporter collection is searched by value, so the character index must match an
		// entry's Value, not its key.
		foreach(var agit_charIdx in Global.Instance._GameData._agit._facilityBuildSupporterCharacterList)
		{
			if(agit_charIdx.Value == _data._idx)
			{
				UILabel _ingLabel = transform.Find("On").Find("Ing").Find("Label").GetComponent<UILabel>();
				_ingLabel.text = TableManager.String(106964);
				go.SetActive(true);
				return;
			}
		}
		
		
		// 이벤트 에센스 제단(아지트) 중
		NewEssenceData _event_essence_data = Global.Instance.GetInventory().getCharacterEventEssence( _data._idx, 0L );
		if(_event_essence_data != null)
		{
			UILabel _ingLabel = transform.Find("On").Find("Ing").Find("Label").GetComponent<UILabel>();
			_ingLabel.text = TableManager.String(64673);
			go.SetActive(true);
			return;
		}
		
		// 이벤트 에센스 제단(20계층 마왕) 중
		_event_essence_data = Global.Instance.GetInventory().getCharacterEventEssenceInvite( _data._idx, 0L );
		if(_event_essence_data != null)
		{
			UILabel _ingLabel = transform.Find("On").Find("Ing").Find("Label").GetComponent<UILabel>();
			_ingLabel.text = TableManager.String(64675);
			go.SetActive(true);
			return;
		}


		// The saved BattleCharList option holds character indexes separated by commas. Empty
		// pieces are dropped, so "12,,34" checks 12 and 34. Every remaining piece must parse as a
		// long, because long.Parse throws otherwise.
		string strBatChatIdx = string.Empty;
		strBatChatIdx = Option.GetOption(Option.OptionType.BattleCharList, string.Empty);
		if (!string.IsNullOrEmpty(strBatChatIdx))
		{
			string[] strBatChatIdxList = strBatChatIdx.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);

			foreach (string strBatChatId in strBatChatIdxList)
			{
				if (long.Parse(strBatChatId) == _data._idx)
				{
					UILabel _ingLabel = transform.Find("On").Find("Ing").Find("Label").GetComponent<UILabel>();
					_ingLabel.text = TableManager.String(53004);
					go.SetActive(true);
					return;
				}
			}
		}

		go.SetActive(false);
	}

	/// <summary>
	/// Shows the battle stat. The averaged value from getAvgStatA goes in the label on the object
	/// itself, and string 25001 goes in the child label. Both get the text prefixes and background
	/// colour from the grade row. If the grade row is missing, the object is shown with the texts
	/// unchanged.
	/// </summary>
	void setChildBattleStat()
	{
		if (_data == null)
			return;

		GameObject go = transform.Find("On").Find("BattleStat").gameObject;
		go.SetActive(true);

		Character data = (_data as Character);
		UISprite background			= go.transform.Find("Background").GetComponent<UISprite>();
		UILabel statLabel			= go.transform.GetComponent<UILabel>();
		UILabel staticLabel			= go.transform.Find("Label").GetComponent<UILabel>();

		DesignCharacterGrade designGrade = TableManager.Instance.GetDesignCharacterGrade(data._grade);
		if (designGrade != null)
		{
			background.color			= designGrade.getBattleBackgroundColor();
			statLabel.text				= string.Format("{1}{0}", data.getAvgStatA(), designGrade._battleStatStatLabel);
			staticLabel.text			= string.Format("{1}{0}", TableManager.String(25001), designGrade._battleStatStaticLabel);
		}
	}


	/// <summary>
	/// Works the same as setChildBattleStat, but uses getAvgStatB, string 25002 and the explore
	/// colours and prefixes.
	/// </summary>
	void setChildExploreStat()
	{
		if (_data == null)
			return;

		GameObject go = transform.Find("On").Find("ExploreStat").gameObject;
		go.SetActive(true);

		Character data = (_data as Character);
		UISprite background = go.transform.Find("Background").GetComponent<UISprite>();
		UILabel statLabel = go.transform.GetComponent<UILabel>();
		UILabel staticLabel = go.transform.Find("Label").GetComponent<UILabel>();

		DesignCharacterGrade designGrade = TableManager.Instance.GetDesignCharacterGrade(data._grade);
		if (designGrade != null)
		{
			background.color = designGrade.getExploreBackgroundColor();
			statLabel.text = string.Format("{1}{0}", data.getAvgStatB(), designGrade._exploreStatStatLabel);
			staticLabel.text = string.Format("{1}{0}", TableManager.String(25002), designGrade._exploreStatStaticLabel);
		}
	}


	/// <summary>
	/// Works the same as setChildBattleStat, but uses getAvgStatC, string 25003 and the manage
	/// colours and prefixes.
	/// </summary>
	void setChildManageStat()
	{
		if (_data == null)
			return;

		GameObject go = transform.Find("On").Find("ManageStat").gameObject;
		go.SetActive(true);

		Character data = (_data as Character);
		UISprite background = go.transform.Find("Background").GetComponent<UISprite>();
		UILabel statLabel = go.transform.GetComponent<UILabel>();
		UILabel staticLabel = go.transform.Find("Label").GetComponent<UILabel>();

		DesignCharacterGrade designGrade = TableManager.Instance.GetDesignCharacterGrade(data._grade);
		if (designGrade != null)
		{
			background.color = designGrade.getManageBackgroundColor();
			statLabel.text = string.Format("{1}{0}", data.getAvgStatC(), designGrade._manageStatStatLabel);
			staticLabel.text = string.Format("{1}{0}", TableManager.String(25003), designGrade._manageStatStaticLabel);
		}
	}

	/// <summary>
	/// Only the sprite name changes to the job's image. The atlas stays the one set on the prefab,
	/// so the job image must exist in that atlas.
	/// </summary>
	void setChildBattleIcon()
	{
		if (_data == null)
			return;

		GameObject go				= transform.Find("On").Find("BattleIcon").gameObject;
		go.SetActive(true);

		UISprite _sprite			= go.GetComponent<UISprite>();
		DesignCharacterJob jd		= TableManager.Instance.GetDesignCharacterJob( (_data as Character).getDesignData()._job );
		_sprite.spriteName			= jd._image;
	}

	/// <summary>
	/// Restriction and Choose sit under "Off" and are shown with no further condition once their
	/// card type allows them.
	/// </summary>
	void setChildRestriction()
	{
		GameObject go = transform.Find("Off").Find("Restriction").gameObject;
		go.SetActive(true);
	}

	void setChildChoose()
	{
		GameObject go = transform.Find("Off").Find("Choose").gameObject;
		go.SetActive(true);
	}

	/// <summary>
	/// Hide sits under "Off" and Hidden under "On". Both default to hidden when called with no
	/// argument.
	/// </summary>
	void setChildHide(bool isHide = false)
	{
		GameObject go = transform.Find("Off").Find("Hide").gameObject;
		go.SetActive(isHide);
	}
	void setChildHidden(bool isHide = false)
	{
		GameObject go = transform.Find("On").Find("Hidden").gameObject;
		go.SetActive(isHide);
	}

	/// <summary>
	/// The time left is _waitBattleTime minus the current UTC time moved forward nine hours. Zero
	/// or less hides the marker. Otherwise the hours component is shown if positive, else the
	/// minutes component, else string 58020.
	/// </summary>
	void setChildDead()
	{
		if(_data is Character)
		{
			Character character = _data as Character;
			System.TimeSpan time = character._waitBattleTime - DateTime.UtcNow.AddHours(9.0);
			GameObject go = transform.Find("On").Find("Dead").gameObject;
			if(0 >= time.TotalSeconds)
			{
				go.SetActive(false);
				return;
			}
			UILabel label = go.transform.Find("Label").GetComponent<UILabel>();

			// TimeSpan.Hours is the 0–23 part, not the total. For example, 1 h 30 m shows 1 with
			// string 55509, 26 h shows 2, and 40 s falls through to string 58020.
			if(0 < time.Hours)
			{
				label.text = string.Format(TableManager.String(55509), time.Hours);
			}
			else if(0 < time.Minutes)
			{
				label.text = string.Format(TableManager.String(55510), time.Minutes);
			}
			else
			{
				label.text = string.Format(TableManager.String(58020));
			}
			
			go.SetActive(true);
		}
	}

	/// <summary>
	/// Shown when the character has a friend user id above 0. A card whose data isn't a Character
	/// is left unchanged.
	/// </summary>
	void setFriend()
	{
		if(_data is Character)
		{
			GameObject go = transform.Find("On").Find("Friend").gameObject;
			go.SetActive((_data as AliveObject)._friendsUserId > 0);
		}
	}

	private void setLeaderMark()
	{
		if(_data is Character)
		{
			Character character = _data as Character;
			GameObject go = transform.Find("On").Find("LeaderMark").gameObject;

			// An unset leader (index 0 or less) hides the mark. Otherwise the mark appears only on
			// the card whose index equals the stored leader index.
			if (0 < Global.Instance._GameData._myLeaderInfo._characterIdx)
				go.SetActive(Global.Instance._GameData._myLeaderInfo._characterIdx.Equals(character._idx));
			else
				go.SetActive(false);
		}
	}

	/// <summary>
	/// Shown only when all of these hold: a next-grade character exists, it has a promotion row,
	/// and the inventory covers each of the up-to-six item requirements.
	/// </summary>
	void setChildPromotion() //승급 버튼
	{
		GameObject go = transform.Find("On").Find("Promotion").gameObject;
		if (_data == null)
		{
			go.SetActive(false);
			return;
		}

		Character nextGradeCharacter = (_data as Character).getNextGradeCharacter();
		if (nextGradeCharacter == null)
		{
			go.SetActive(false);
			return;
		}

		DesignCharacterPromotion cp = nextGradeCharacter.getGradePromotion();
		if (cp == null)
		{
			go.SetActive(false);
			return;
		}

		// A slot whose item id is 0 or less is ignored. Example: item1 needs 3 and the inventory
		// holds 2, so bEnable becomes false and the later slots are skipped.
		bool bEnable = true;
		if (bEnable && 0 < cp._item1 &&
			cp._itemCount1 > Global.Instance.GetInventory().GetItemCount(cp._item1))
		{
			bEnable = false;
		}

		if (bEnable && 0 < cp._item2 &&
			cp._itemCount2 > Global.Instance.GetInventory().GetItemCount(cp._item2))
		{
			bEnable = false;
		}

		if (bEnable && 0 < cp._item3 &&
			cp._itemCount3 > Global.Instance.GetInventory().GetItemCount(cp._item3))
		{
			bEnable = false;
		}

		if (bEnable && 0 < cp._item4 &&
			cp._itemCount4 > Global.Instance.GetInventory().GetItemCount(cp._item4))
		{
			bEnable = false;
		}

		if (bEnable && 0 < cp._item5 &&
			cp._itemCount5 > Global.Instance.GetInventory().GetItemCount(cp._item5))
		{
			bEnable = false;
		}

		if (bEnable && 0 < cp._item6 &&
			cp._itemCount6 > Global.Instance.GetInventory().GetItemCount(cp._item6))
		{
			bEnable = false;
		}

		if (bEnable)
		{
			go.SetActive(true);
		}
		else
		{
			go.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the sum of the character's honor vestiture levels. A sum of 0 hides the badge. Any
	/// other sum is both the label text and the key for the honor row that supplies the icon.
	/// </summary>
	void setChildHonor()
	{
		GameObject go = transform.Find("On").Find("Honor").gameObject;
		if (_data == null)
		{
			go.SetActive(false);
			return;
		}

		//설정된 명예 찾기
		Character character = _data as Character;
		short sData = character.GetSumHonorVestitureLevel();

		if (0 == sData)
		{
			go.SetActive(false);
			return;
		}

		UILabel label				= go.transform.Find("Label").GetComponent<UILabel>();
		label.text					= sData.ToString();

		DesignHonor honor			= TableManager.Instance.GetDesignHonor(sData);
		UISprite sprite				= go.transform.Find("Icon").GetComponent<UISprite>();
		sprite.atlas				= ResManager.GetAtlas(honor._cardFolder, honor._cardAtlas);
		sprite.spriteName			= honor._cardImage;

		go.SetActive(true);
	}

	/// <summary>
	/// Shows the Prohibition marker if the character matches any list in the dictionary: its job
	/// grade for GradeProhibition, its fight type for FightTypeProhibition, or its design id for
	/// CharacterID. The first match returns. Keys of other types are ignored, and a null dictionary
	/// or null data hides the marker.
	/// </summary>
	public override void setChildProhibitionCondition(Dictionary<DesignDimensionEvent.StartConditionType, List<int>> startCondition)
	{
		// Prohibition is not an eControlChild member, so setCardSubInfo never resets it. It only
		// changes when this method is called.
		GameObject go = transform.Find("On").Find("Prohibition").gameObject;
		if (_data == null || startCondition == null)
		{
			go.SetActive(false);
			return;
		}

		foreach (var dd in startCondition)
		{
			if (dd.Key == DesignDimensionEvent.StartConditionType.GradeProhibition)
			{
				DesignCharacterJob characterJob = (_data as Character).getDesignCharacterJob();
				if (dd.Value.Contains(characterJob._jobGrade))
				{
					go.SetActive(true);
					return;
				}
			}
			else if (dd.Key == DesignDimensionEvent.StartConditionType.FightTypeProhibition)
			{
				Character character = _data as Character;
				if (dd.Value.Contains(character.getFightType()))
				{
					go.SetActive(true);
					return;
				}
			}
			else if(dd.Key == DesignDimensionEvent.StartConditionType.CharacterID)
			{
				if(dd.Value.Contains(_data._designId))
				{
					go.SetActive(true);
					return;
				}
			}
		}

		go.SetActive(false);
	}

	/// <summary>
	/// Decides which overlays a card type uses. BattleIcon, LeaderMark and Friend are allowed on
	/// every type. The other overlays are allowed only where a case below lists them, and any type
	/// or overlay not listed returns false.
	/// </summary>
	bool isChildState(eControlChild child)
	{
		if (child == eControlChild.BattleIcon)		//직업 아이콘
			return true;

		if (child == eControlChild.LeaderMark)		//리더 마크
			return true;

		if (child == eControlChild.Friend)	//친구
			return true;
		switch(_cardType)
		{
			case CardType.Character_FastSearch_SelectItem:
				{
					// Disable is allowed only on fast-search selection cards, so Disable(bool)
					// does nothing on every other type.
					if (child == eControlChild.Disable)		//이용 불가
						return true;

					if (child == eControlChild.ExploreStat)	//탐색능력
						return true;

					if (child == eControlChild.New)			//신규
						return true;

					if (child == eControlChild.Ing)			//작업중
						return true;
				}
				break;
			case CardType.Character_Search_SelectItem:
				{
					if (child == eControlChild.Select)		//선택
						return true;

					if (child == eControlChild.ExploreStat)
						return true;

					if (child == eControlChild.New)			//신규
						return true;

					// SearchTurn is allowed only here, so SearchTurn(int) has an effect only on
					// search selection cards.
					if (child == eControlChild.SearchTurn)	//소요턴수
						return true;
				}
				break;

			case CardType.Character_Search_Result:
				{
					if (child == eControlChild.ExploreStat)	//탐색능력
						return true;
				}
				break;

			case CardType.Character_Search_Information:
				{
					if (child == eControlChild.ExploreStat)	//탐색능력
						return true;
				}
				break;

			case CardType.Character_Battle_Selected: //배치된 병력
				{
					if (child == eControlChild.BattleStat) //전투능력
						return true;
					if (child == eControlChild.Hide) //감추기 버튼
						return true;
				}
				break;

			case CardType.Character_Registration_Selected: //배치된 병력
				{
					if (child == eControlChild.BattleStat) //전투능력
						return true;
					if (child == eControlChild.Choose) //선택됨 표시
						return true;
					if (child == eControlChild.Dead) //사망
						return true;
				}
				break;

			case CardType.Character_Registration_SelectItem:
				{
					if (child == eControlChild.Select) //선택됨
						return true;
					if (child == eControlChild.BattleStat) //전투능력
						return true;
					if (child == eControlChild.Hide) //감추기 버튼
						return true;
					if (child == eControlChild.Dead) //사망
						return true;
				}
				break;

			case CardType.Character_Registration_BattleSelectItem:
				{
					if (child == eControlChild.Select) //선택됨
						return true;
					if (child == eControlChild.BattleStat) //전투능력
						return true;
					if (child == eControlChild.Hide) //감추기 버튼
						return true;
					if (child == eControlChild.Dead) //사망
						return true;
				}
				break;

			case CardType.Character_Battle_SelectItem:
				{
					if (child == eControlChild.BattleStat) //전투능력
						return true;
					if (child == eControlChild.New) //신규
						return true;
					if (child == eControlChild.Select) //선택
						return true;
				}
				break;

			case CardType.Character_BattleScene:
				{
					if (child == eControlChild.BattleStat)
						return true;
				}
				break;


			case CardType.Character_Dungeon_Selected:
				{
					if (child == eControlChild.Choose)
						return true;
					if (child == eControlChild.ManageStat)
						return true;
				}
				break;
			case CardType.Character_Dungeon_SelectItem:
				{
					if (child == eControlChild.Select)
						return true;
					if (child == eControlChild.ManageStat)
						return true;
					if (child == eControlChild.New)
						return true;
				}
				break;
			case CardType.Character_Town_Selected:
				{
					if (child == eControlChild.ManageStat)
						return true;
					if (child == eControlChild.Choose)
						return true;
				}
				break;

			case CardType.Character_Town_SelectItem:
				{
					if (child == eControlChild.Select)
						return true;
					if (child == eControlChild.ManageStat)
						return true;
					if (child == eControlChild.Ing)
						return true;
					if (child == eControlChild.New)
						return true;
				}
				break;

			case CardType.Character_Pub:
				{
					if (child == eControlChild.Select)
						return true;
				}
				break;

			// These three card types share one list. Together with Character_Sell_SelectItem, they
			// are the only types that allow Promotion.
			case CardType.Character_Inventory_SelectItem:
			case CardType.Character_Inventory_Leader_SelectItem:
			case CardType.Character_HonorVestiture_Stuff_SelectItem:
				{
					if (child == eControlChild.Select)
						return true;

					if (child == eControlChild.Ing)
						return true;

					if (child == eControlChild.New)
						return true;

					if (child == eControlChild.Promotion)
						return true;
				}
				break;

			case CardType.Character_Sell_SelectItem:
				{
					if (child == eControlChild.Select)
						return true;

					if (child == eControlChild.Ing)
						return true;

					if (child == eControlChild.New)
						return true;

					if (child == eControlChild.Promotion)
						return true;
				}
				break;
			// With an empty case, this type shows only the three overlays allowed for all types.
			case CardType.Character_Combine_Seleted:
				{
				}
				break;
			case CardType.Character_Combine_SelectItem:
				{
					if (child == eControlChild.Select)
						return true;

					if (child == eControlChild.Ing)
						return true;

					if (child == eControlChild.New)
						return true;
				}
				break;

			case CardType.Character_Enchant_SelectItem:
				{
					if (child == eControlChild.Select)
						return true;
				}
				break;

			case CardType.Character_Essence_Occupy_Selected: //점령전 에센스 제단 선택된
				{
					if (child == eControlChild.Hide) //가리기
						return true;
				}
				break;
			case CardType.Character_Essence_Occupy_SelectItem: //점령전 에센스 제단 선택되지 않은 
				{
					if (child == eControlChild.Select) //선택
						return true;
					if (child == eControlChild.New) //차별화 편의성	2017.05.22
						return true;
				}
				break;

			case CardType.Character_Essence_Selected:
				{
					if (child == eControlChild.Choose) //선택 됨
						return true;

					if (child == eControlChild.Hidden) //감추기 버튼
						return true;
				}
				break;

			case CardType.Character_Essence_SelectItem:
				{
					if (child == eControlChild.Select)
						return true;

					if (child == eControlChild.New)
						return true;
				}
				break;

			case CardType.Character_Camp_Selected:
				{
					if (child == eControlChild.Choose)
						return true;
					if (child == eControlChild.ManageStat)
						return true;
				}
				break;
			case CardType.Character_Camp_SelectItem:
				{
					if (child == eControlChild.Select)
						return true;
					if (child == eControlChild.ManageStat)
						return true;
					if (child == eControlChild.New)
						return true;
				}
				break;

			case CardType.Character_WatchHouse_Selected:
				{
					if (child == eControlChild.Choose)
						return true;
					if (child == eControlChild.Hidden)
						return true;
				}
				break;
			case CardType.Character_WatchHouse_SelectItem:
				{
					if (child == eControlChild.Select)
						return true;
					if (child == eControlChild.New)
						return true;
				}
				break;
			case CardType.Character_Sacntum_Selected:
			{
				if (child == eControlChild.Choose)
					return true;
				if (child == eControlChild.Hidden)
					return true;

				// This selected type also allows Select, unlike the other Selected types near it.
				if (child == eControlChild.Select)
					return true;
			}
				break;
			case CardType.Character_Sacntum_SelectItem:
			{
				if (child == eControlChild.Select)
					return true;
				if (child == eControlChild.New)
					return true;
			}
			break;

			case CardType.Character_Suppressor_Selected:
			{
				if (child == eControlChild.Choose)
					return true;
				if (child == eControlChild.Hidden)
					return true;
			}
			break;
			case CardType.Character_Suppressor_SelectItem:
			{
				if (child == eControlChild.Select)
					return true;
				if (child == eControlChild.New)
					return true;
			}
			break;
			case CardType.Character_ChooseGet:
				{
					if (child == eControlChild.Select)
						return true;
				}
				break;

			case CardType.Character_ItemUpgrade_SelectItem:
				{
					if(child == eControlChild.Select)
						return true;
				}
				break;
			case CardType.Character_AgitFacility_Selected:
			{
				if (child == eControlChild.Choose)
					return true;
				if (child == eControlChild.ManageStat)
					return true;
			}
			break;
			
			case CardType.Character_AgitFacility_SelectItem:
			{
				if (child == eControlChild.Select)
					return true;
				if (child == eControlChild.ManageStat)
					return true;
				if (child == eControlChild.New)
					return true;
			}
			break;
		}
		return false;
	}


	//	---------------------------------------------------------------------------------------
	//	Handling Function
	//	---------------------------------------------------------------------------------------
	public override void Select(bool isSelect)
	{
		// Does nothing for card types that don't allow Select.
		if (isChildState(eControlChild.Select))
			setChildSelect(isSelect);
	}

	/// <summary>
	/// Like Select, these handlers check isChildState first, so calling them on a card type without
	/// that overlay does nothing.
	/// </summary>
	public void Disable(bool isDisable)
	{
		if (isChildState(eControlChild.Disable))
			setChildDisable(isDisable);
	}

	public void SearchTurn(int worldId)
	{
		if (isChildState(eControlChild.SearchTurn))
			setChildSearchTrun(worldId);
	}

	public void Hide(bool isHide)
	{
		if (isChildState(eControlChild.Hide))
			setChildHide(isHide);
	}

	public void Hidden(bool isHide)
	{
		if (isChildState(eControlChild.Hidden))
			setChildHidden(isHide);
	}

	/// <summary>
	/// Tells a vertical drag apart from a sideways scroll. _prevPrevPos holds the anchor point,
	/// with zero meaning none, and the first call sets it to the touch. Moves of 50 pixels or less
	/// leave the anchor in place.
	/// </summary>
	void UpdatePressPosition(Vector3 data)
	{
		if (_prevPrevPos == Vector3.zero)
			_prevPrevPos = data;

		float distance = Vector3.Distance(_prevPrevPos, data);
		if (50f < distance)
		{
			float tmpY = Mathf.Abs(_prevPrevPos.y - data.y);
			float tmpX = Mathf.Abs(_prevPrevPos.x - data.x);
			// A move counts as vertical when dy is more than half of dx. Example: from anchor
			// (100,100) to (130,150), the distance is about 58.3 and dy 50 is more than 15, so the
			// popup is used. Going to (160,110) instead, dy 10 isn't more than 30, so only the
			// anchor moves.
			if (tmpY > tmpX * 0.5f)
			{
				// Sets the button back to its normal colour state, then gets the FastSearch popup
				// from PopupManager. If the popup exists, this card and its Character data are
				// handed to it. The anchor is cleared either way.
				_btn.state = UIButtonColor.State.Normal;

				GameObject go = PopupManager.Instance.GetPopup(PopupManager.PopupType.FastSearch);
				if (go != null)
				{
					PopupFastSearch fastSearch = go.GetComponent<PopupFastSearch>();
					fastSearch.SetupFastSearchData(_data as Character, this);
				}
				_prevPrevPos = Vector3.zero;
			}
			else
				_prevPrevPos = data;
		}
	}
}
