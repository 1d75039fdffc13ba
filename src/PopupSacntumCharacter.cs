/*
 * Shows a popup where the player picks one of their characters to deploy to a sanctum's essence
 * production, previews that character's stats and estimated essence share, and sends the deploy
 * request. InitPopupWithSanctum loads the sanctum's essence data and production design, builds the
 * list and card through InitPrefab, and preselects the character this user already deployed. Each
 * selection change from a list tap, a card tap or a refresh ends in UpdateCharacterInfo, which
 * redraws the stat rows and hands the required stat to UpdateSanctumInfo, which asks CalcMakeValue
 * to rank all participants and estimate this user's share. Message routes button taps by object
 * name, and the Setting button checks the stat requirement before sending WWWDeployNewEssence.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupSacntumCharacter : PopupBase
{
	// Input Param
	public long _sanctumIdx = 0;

	/// <summary>
	/// Production design row for the sanctum's essence, looked up by its essence id. Its _needStat
	/// and _makeItemValue drive the requirement check and the total amount being shared.
	/// </summary>
	DesignNewEssenceProduction _designNewEssenceProduction = null;

	/// <summary>
	/// The fields from here down are filled by InitPrefab and InitPopupWithSanctum. _infoCharacter
	/// is the current selection, and null means nothing is selected.
	/// </summary>
	CharacterList _listScript			= null;
	Character _infoCharacter			= null;
	CharacterCard _infoCard				= null;
	Transform _charRoot					= null;
	GameObject _noCharacter				= null;
	/// <summary>
	/// The sanctum's shared state: required stat type (1, 2 or 3) and the participant list that
	/// CalcMakeValue ranks.
	/// </summary>
	NewEssenceData _newEssenceData		= null;
	CharacterCardToolTip _characterToolTip = null;

	/// <summary>
	/// Creates the list and the selected-character card under the popup's fixed child objects. It
	/// must run before UpdateCharacterInfo, because that method uses _charRoot, _noCharacter and
	/// _infoCard without null checks.
	/// </summary>
	public void InitPrefab()
	{
		GameObject objList = NGUITools.AddChild(transform.Find("PositionCharacterList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList"));
		objList.name = "CharacterList";

		_characterToolTip = gameObject.AddComponent<CharacterCardToolTip>(); 
		_listScript = objList.AddComponent<CharacterList>();

		_charRoot = transform.Find("Character");
		GameObject infoCard = NGUITools.AddChild(_charRoot.Find("Card").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
		infoCard.name = "CharacterCard";

		_noCharacter = transform.Find("NoCharacter").gameObject;

		// Tapping the large card calls UnSelectCard, which clears the selection.
		SceneDirector.BuildButtonMessage(infoCard, this, "UnSelectCard");
		_infoCard = infoCard.GetComponent<CharacterCard>();
	}

	public void InitPopupWithSanctum(long sanctumIdx)
	{
		_sanctumIdx = sanctumIdx;
		
		// If the production design or this user's entry is missing, the method returns before
		// InitPrefab, so the popup stays unbuilt and its fields stay null.
		_newEssenceData = Global.Instance.GetInventory().GetNewEssence( _sanctumIdx);
		_designNewEssenceProduction = TableManager.Instance.getNewEssenceProduction( _newEssenceData._essenceId);
		if( _designNewEssenceProduction == null)
			return ;
		
		NewEssenceUser myInfo = _newEssenceData.GetEventEssenceUser( Global.Instance._GameData._userId);
		if( myInfo == null)
			return;
		
		InitPrefab();

		long infoCharIdx = myInfo._charIdx;
		
		// The list is set up before the selection below, because SelectListFromObjectIdx needs the
		// populated list.
		_listScript.SetNotSkipSanctumIdx(_sanctumIdx);
		_listScript._toolTipScript = _characterToolTip;
		_listScript.init(BaseCard.CardType.Character_Sacntum_SelectItem, 5, 1, SelectCharacter, true);
		_listScript._isCheckNewMark = true;	
		UIPanel thisPanel = gameObject.GetComponent<UIPanel>();
		// Adds this popup's panel depth to the scroll view's own depth so the list draws inside
		// the popup. The tooltip depth is then offset by that result so tooltips sort above the
		// list.
		_listScript.getScrollView().panel.depth = thisPanel.depth + _listScript.getScrollView().panel.depth;
		_listScript._toolTipScript._panelDepth += _listScript.getScrollView().panel.depth;

		// 선택한 셀이 있는지
		if (0 < infoCharIdx)
		{
			// 리스트에서 선택
			_listScript.SelectListFromObjectIdx(infoCharIdx);
			
			// 캐릭터 정보세팅			
			_infoCharacter = Global.Instance.GetInventory().GetCharacterData(infoCharIdx);
			// A positive _charIdx in this user's entry means a character is already deployed, so
			// it is highlighted and shown. Zero leaves the panel empty.
			UpdateCharacterInfo();
		}
		else
			UpdateCharacterInfo();
	}
	
	/// <summary>
	/// List callback. Tapping the character that is already selected deselects it. Any other tap
	/// replaces the selection.
	/// </summary>
	public void SelectCharacter(UIButton btn, BaseObject data)
	{
		Character destCharacter = _infoCharacter;
		_infoCharacter = data as Character;
		if (destCharacter != null && destCharacter._idx == _infoCharacter._idx)
			_infoCharacter = null;
		
		UpdateCharacterInfo();
	}

	/// <summary>
	/// Clears both the highlight and the list's selected dictionary, so the list and the info panel
	/// both show no selection.
	/// </summary>
	void UnSelectCard(UIButton btn)
	{
		_listScript.UpdateSeletedCardState(false);
		_listScript.GetSelectedDictionary().Clear();
		// 캐릭터 정보세팅			
		_infoCharacter  = null;
		UpdateCharacterInfo();
	}

	/// <summary>
	/// Fills the EssenceInfo block for the selected character and hides it when nothing is
	/// selected. stat comes in without skill bonuses, so the bonus sum i_Add is added here both for
	/// the requirement text and for CalcMakeValue.
	/// </summary>
	void UpdateSanctumInfo(int stat)
	{
		Transform essenceInfo = transform.Find("EssenceInfo");
		if( _infoCharacter == null)
		{
			essenceInfo.gameObject.SetActive( false);
			return;
		}
		else
			essenceInfo.gameObject.SetActive( true);


		UILabel label = null;
		label = essenceInfo.Find("SanctumTypeLabel").GetComponent<UILabel>();
		UILabel limitLabel = essenceInfo.Find("LimitLabel").GetComponent<UILabel>();
		string limitStr = string.Empty;

		int i_Add = 0;

		// Sums the values of the character's deploy_newessence_stat_condition skills for the
		// required stat type. For example, skills worth 10 and 5 give i_Add = 15.
		List<DesignSkillFunction> skillList = Character.GetSkill(_infoCharacter, DesignSkill.eSkill.deploy_newessence_stat_condition, _newEssenceData._needStatType);
		foreach( DesignSkillFunction skill in skillList)
		{
			i_Add += (int)skill.getValue();
		}

		int needStat = _designNewEssenceProduction._needStat;
		int essenceAmount = _designNewEssenceProduction._makeItemValue;
		
		// Type 1 is checked against produce, type 2 against excavate and type 3 against transport.
		// One of two format strings is chosen depending on whether stat plus bonus reaches
		// needStat. Example: produce 90, bonus 15, needStat 100 gives 105, which meets the
		// requirement. Any other type leaves both labels unchanged.
		if( _newEssenceData._needStatType == 1)
		{
			label.text = string.Format( TableManager.String( 106452), TableManager.String( 106458));
			if( _infoCharacter.getProduce() + i_Add < needStat)
				limitStr = TableManager.String( 106464);
			else
				limitStr = TableManager.String( 106453);
			limitLabel.text = string.Format( limitStr, TableManager.String( 106461), needStat);
		}
		else if( _newEssenceData._needStatType == 2)
		{
			if( _infoCharacter.getExcavate() + i_Add < needStat)
				limitStr = TableManager.String( 106464);
			else
				limitStr = TableManager.String( 106453);
			label.text =string.Format( TableManager.String( 106452), TableManager.String( 106459));
			limitLabel.text = string.Format( limitStr, TableManager.String( 106462), needStat);
		}
		else if( _newEssenceData._needStatType == 3)
		{
			if( _infoCharacter.getTransport() + i_Add < needStat)
				limitStr = TableManager.String( 106464);
			else
				limitStr = TableManager.String( 106453);

			label.text =string.Format( TableManager.String( 106452), TableManager.String( 106460));
			limitLabel.text = string.Format( limitStr, TableManager.String( 106463), needStat);
		}

		label = essenceInfo.Find("AmountLabel").GetComponent<UILabel>();
		label.text = string.Format( TableManager.String(106454), essenceAmount);

		int getRank = 0;
		long getEssence = 0;
		CalcMakeValue( stat + i_Add, out getRank, out getEssence);

		label = essenceInfo.Find("ShareLabel").GetComponent<UILabel>();
		label.text =string.Format( TableManager.String(106455), getRank);

		label = essenceInfo.Find("GainLabel").GetComponent<UILabel>();
		label.text =string.Format( TableManager.String(106456), getEssence);
	}
	
	/// <summary>
	/// Redraws the three stat rows and the selected card, then always calls UpdateSanctumInfo, so
	/// the essence preview follows every selection change.
	/// </summary>
	public void UpdateCharacterInfo()
	{
		// 캐릭터가 없으면 안내 메세지 표시
		_noCharacter.SetActive( _infoCharacter == null?true:false );
		int selectStat = 0;
		// 비었으면 정보 초기화
		if (_infoCharacter == null)
		{
			_charRoot.Find("StaticLabel1").Find("Stat1").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel1").Find("PlusStat1").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel2").Find("Stat2").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel2").Find("PlusStat2").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel3").Find("Stat3").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel3").Find("PlusStat3").gameObject.SetActive(false);
			_infoCard.setCard(null, BaseCard.CardType.Character_Sacntum_Selected, false);
		}
		else
		{			
			DesignCharacter	designChar		= TableManager.Instance.GetDesignCharacter( _infoCharacter._designId);
			DesignCharacterJob designJob	= TableManager.Instance.GetDesignCharacterJob(designChar._job);
			UILabel nameLabel	= null;
			UILabel stat		= null;
			UILabel plusStat	= null;

			// 캐릭터 정보 갱신			
			nameLabel = _charRoot.Find("StaticLabel1").GetComponent<UILabel>();
			nameLabel.gameObject.SetActive(true);
			stat = nameLabel.transform.Find("Stat1").GetComponent<UILabel>();
			stat.gameObject.SetActive(true);
			plusStat = nameLabel.transform.Find("PlusStat1").GetComponent<UILabel>();
			plusStat.gameObject.SetActive(true);

			int i_Add = 0;

			List<DesignSkillFunction> skillList = Character.GetSkill(_infoCharacter, DesignSkill.eSkill.deploy_newessence_stat_condition, _newEssenceData._needStatType);
			foreach( DesignSkillFunction skill in skillList)
			{
				i_Add += (int)skill.getValue();
			}

			// Each row shows the base stat, with the gain above base in the plus label. The skill
			// bonus is added only to the row that matches the required stat type. Example: produce
			// 120, base 100, bonus 15, type 1 gives "+ 35". A gain of zero or less hides the plus
			// label. If the job type is not 3, the labels stay active but their text is not
			// updated.
			if (designJob._type == 3)	// 어뷰즈 대비용 DB TYPE 확인
			{
				nameLabel.text = TableManager.String(25011);
				stat.text = string.Format("{0:N0}", _infoCharacter.getProduceBase());
				int addProduce = _infoCharacter.getProduce() - _infoCharacter.getProduceBase();

				if( _newEssenceData._needStatType == 1)
					addProduce += i_Add;

				if (0 < addProduce)
				{
					plusStat.text = string.Format("+ {0:N0}", addProduce);
					plusStat.gameObject.SetActive(true);
				}
				else
					plusStat.gameObject.SetActive(false);
			}

			nameLabel = _charRoot.Find("StaticLabel2").GetComponent<UILabel>();
			nameLabel.gameObject.SetActive(true);
			stat = nameLabel.transform.Find("Stat2").GetComponent<UILabel>();
			stat.gameObject.SetActive(true);
			plusStat = nameLabel.transform.Find("PlusStat2").GetComponent<UILabel>();
			plusStat.gameObject.SetActive(true);

			if (designJob._type == 3)	// 어뷰즈 대비용 DB TYPE 확인
			{
				nameLabel.text = TableManager.String(25012);
				stat.text = string.Format("{0:N0}", _infoCharacter.getExcavateBase());
				int addExcavate = _infoCharacter.getExcavate() - _infoCharacter.getExcavateBase();
				if( _newEssenceData._needStatType == 2)
					addExcavate += i_Add;

				if (0 < addExcavate)
				{
					plusStat.text = string.Format("+ {0:N0}", addExcavate);
					plusStat.gameObject.SetActive(true);
				}
				else
					plusStat.gameObject.SetActive(false);
			}
			
			nameLabel = _charRoot.Find("StaticLabel3").GetComponent<UILabel>();
			nameLabel.gameObject.SetActive(true);
			stat = nameLabel.transform.Find("Stat3").GetComponent<UILabel>();
			stat.gameObject.SetActive(true);
			plusStat = nameLabel.transform.Find("PlusStat3").GetComponent<UILabel>();
			plusStat.gameObject.SetActive(true);
			if (designJob._type == 3)	// 어뷰즈 대비용 DB TYPE 확인
			{
				nameLabel.text = TableManager.String(25013);
				stat.text = string.Format("{0:N0}", _infoCharacter.getTransportBase());
				int addTransport = _infoCharacter.getTransport() - _infoCharacter.getTransportBase();
				if( _newEssenceData._needStatType == 3)
					addTransport += i_Add;

				if (0 < addTransport)
				{
					plusStat.text = string.Format("+ {0:N0}", addTransport);
					plusStat.gameObject.SetActive(true);
				}
				else
					plusStat.gameObject.SetActive(false);
			}

			// This value excludes the skill bonus, because UpdateSanctumInfo adds it itself.
			if( _newEssenceData._needStatType == 1)
				selectStat = _infoCharacter.getProduce();
			else if( _newEssenceData._needStatType == 2)
				selectStat = _infoCharacter.getExcavate();
			else if( _newEssenceData._needStatType == 3)
				selectStat = _infoCharacter.getTransport();

			_infoCard.setCard(_infoCharacter, BaseCard.CardType.Character_Sacntum_Selected, false);
		}

		UpdateSanctumInfo(selectStat);
	}
	
	/// <summary>
	/// Estimates this user's percent share and essence gain against the other participants. A stat
	/// of zero, or no usable participants, gives 0 and 0.
	/// </summary>
	public void CalcMakeValue( int myStat, out int distRatingValue, out long distMakeValue)
	{
		if( myStat == 0)
		{
			distRatingValue = 0;
			distMakeValue = 0;
			return;
		}

		List<NewEssenceUser> userList = new List<NewEssenceUser>();
		foreach( NewEssenceUser user in _newEssenceData._userList)
		{
			// Skips entries with user id 0. Other users count only while they have a deployed
			// character and a remaining count above zero. This user's entry is always kept.
			if( user._userId == 0)
				continue;
			
			if( user._userId != Global.Instance._GameData._userId)
			{
				if( user._charIdx == 0 || user._remainCount == 0)
					continue;
			}

			// The entry is a reference taken from the shared list, so myStat is written into
			// _newEssenceData itself, not only into the copy made below.
			if ( user._userId == Global.Instance._GameData._userId)
				user._charStat = myStat;

			NewEssenceUser newData = new NewEssenceUser( user._userId, user._slot, user._charIdx, user._charStat, user._remainCount, user._getEssence);
			userList.Add( newData);
		}

		if( userList.Count == 0)
		{
			distRatingValue = 0;
			distMakeValue = 0;
			return;
		}

		// Sorts from highest stat to lowest, so index i is rank i+1 and the last entry holds the
		// lowest stat.
		userList.Sort(SortByStat);
		
		int essenceAmount = _designNewEssenceProduction._makeItemValue;
		
		// 밸런스 값 기준
		double balanceRatio = double.Parse(TableManager.GameConfig("NEP_BALANCE"));
		string[] balanceRank = TableManager.GameConfig("NEP_BALANCERANK").Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
		string[] balanceValue = TableManager.GameConfig("NEP_BALANCEVALUE").Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
		
		// Maps each rank to its balance bonus. It assumes NEP_BALANCERANK has at least as many
		// entries as NEP_BALANCEVALUE and no duplicate ranks, otherwise indexing or Add throws.
		Dictionary<int, int> balanceDict = new Dictionary<int, int>();
		for( int i = 0 ; i < balanceValue.Length ; ++i)
		{
			balanceDict.Add(int.Parse(balanceRank[i]), int.Parse(balanceValue[i]));
		}
		
		List<int> getList = new List<int>();
		int minStat = userList[userList.Count-1]._charStat;
		int ti_total = 0;
		for( int i = 0 ; i<userList.Count ; ++i)
		{
			int userStat = userList[i]._charStat;
			// Weight = stat above the lowest participant plus the rank's bonus, scaled by
			// NEP_BALANCE and truncated. balanceDict must hold every rank from 1 up to the
			// participant count. Example: stats 300, 200, 100, bonuses 10, 20, 30, ratio 1 give
			// weights 210, 120, 30 and a total of 360.
			int NPCValue = userStat - minStat + balanceDict[i+1];
			
			int amount = (int)System.Math.Truncate(NPCValue * balanceRatio);
			getList.Add( amount);
			ti_total += amount;
		}
		
		int getRank =0;
		long getEssence = 0;
		for( int i = 0 ; i<userList.Count ; ++i)
		{
			// Skipping zero weights also prevents division by a zero total, because a zero total
			// means every weight is zero. In the example, the user with stat 200 gets 120/360, so
			// a share of 33 and, from 1000 essence, 333.
			if( getList[i] == 0)
				continue;
			
			if( userList[i]._userId == Global.Instance._GameData._userId)
			{
				getRank = (int)System.Math.Truncate(getList[i] / (double)ti_total *100);
				getEssence = (long)System.Math.Truncate(essenceAmount * (getList[i] / (double)ti_total));		
				break;
			}
		}
		
		distRatingValue = getRank;
		distMakeValue = getEssence;
		
		// The gain is passed through the inventory's industry adjustment for Sanctum_GetEssence,
		// even when it is zero.
		distMakeValue = Global.Instance.GetInventory().CalcIndustryValue((int)distMakeValue, DesignIndustry.FunctionType.Sanctum_GetEssence);
	}
    
	/// <summary>
	/// Reloads the list and re-reads the selected character from inventory by index. _infoCharacter
	/// must not be null here, because its _idx is read directly.
	/// </summary>
	public void RefreshList( long selectIdx = 0)
	{
		// 리스트 갱신
		_listScript.initList(false,false);
		// 캐릭터 정보 갱신
		_infoCharacter = Global.Instance.GetInventory().GetCharacterData(_infoCharacter._idx);
		UpdateCharacterInfo();
	}
	
	/// <summary>
	/// Actions act on the character selected when the tap happens. Promotion and Upgrade first show
	/// a message box if no next grade or level exists.
	/// </summary>
	public override void Message(UIButton btn)
	{
		// 닫기
		Character destCharacter = _infoCharacter;
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		// 장비 장착
		else if (btn.gameObject.name.Equals("ItemEquipt"))
		{
			if (destCharacter != null)
			{
				PopupItemEquip popup = PopupManager.Instance.Show<PopupItemEquip>(PopupManager.PopupType.ItemEquip);
				popup.InitPopup(destCharacter);
			}
		}
		// 승급
		else if (btn.gameObject.name.Equals("Promotion"))
		{
			if (destCharacter != null)
			{
				if (destCharacter.isNextGrade() == false)
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53533), null);
					return ;
				}
				
				PopupCharacterPromotion popup = PopupManager.Instance.Show<PopupCharacterPromotion>(PopupManager.PopupType.CharacterPromotion);
				popup.InitPopup(destCharacter, destCharacter.getNextGradeCharacter());
			}
		}
		// 강화
		else if (btn.gameObject.name.Equals("Upgrade"))
		{
			if (destCharacter != null)
			{
				if (destCharacter.isNextLevel() == false)
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53532), null);
					return ;
				}
				
				PopupCharacterUpgrade popup = PopupManager.Instance.Show<PopupCharacterUpgrade>(PopupManager.PopupType.CharacterUpgrade);
				popup.InitPopup(destCharacter);
			}
		}
		// 파견
		else if (btn.gameObject.name.Equals("Setting"))
		{
			// Deploying needs this user's entry in the sanctum. With no character selected, the
			// confirmation dialog appears only if a character is already deployed. Otherwise the
			// tap does nothing.
			NewEssenceUser myInfo = _newEssenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
			if( myInfo == null)
				return ;
			// 바쳤는데 빈카드 요청이 들어왔을때 메세지 팝업
			if( _infoCharacter == null)
			{
				if( myInfo._charIdx > 0)
				{
					MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_Two, 53692, WarningEmptyDeploy);
				}
				return ;
			}
			
			int designStat = _designNewEssenceProduction._needStat;
			// 필요 능력치
			if( _infoCharacter != null)
			{
				int selectStat = 0;
				// 선택된 캐릭터 정보
				if( _newEssenceData._needStatType == 1)
					selectStat = _infoCharacter.getProduce();
				else if( _newEssenceData._needStatType == 2)
					selectStat = _infoCharacter.getExcavate();
				else if( _newEssenceData._needStatType == 3)
					selectStat = _infoCharacter.getTransport();
				
				int additionValue = 0;
				// Same bonus sum as in UpdateSanctumInfo, so the check here matches the
				// requirement text shown to the player.
				List<DesignSkillFunction> skillList = Character.GetSkill(_infoCharacter, DesignSkill.eSkill.deploy_newessence_stat_condition, _newEssenceData._needStatType);
				foreach( DesignSkillFunction skill in skillList)
				{
					additionValue += (int)skill.getValue();
				}
				selectStat += additionValue;
							
				// 필요량보다 작으면 돌려보냄
				if( selectStat < designStat)
				{
					InstanceMsg.Instance.AddMsg(53628, InstanceMsg.Position.Top, 1f);
					return ;
				}
			}
			
			// Sends the deploy request with the sanctum's index and essence id and the character's
			// index and design id. The button is attached to the request.
			WWWDeployNewEssence www = WebConnector.Instance.Add<WWWDeployNewEssence>();
			www._inputParam._worldId = Global.Instance._GameData._otherWorldID;
			www._inputParam._newEssenceIdx = _newEssenceData._idx;
			www._inputParam._newEssenceId = _newEssenceData._essenceId;
			if( _infoCharacter != null)
			{
				www._inputParam._charIdx = _infoCharacter._idx;
				www._inputParam._charId = _infoCharacter._designId;
			}
			else
			{
				www._inputParam._charIdx = 0;
				www._inputParam._charId = 0;
			}
			www._reqButton = btn;
			www.Req();
		}
	}
	
	/// <summary>
	/// Callback for the empty-deploy confirmation. Only "Yes" sends a request with character 0 and
	/// 0. Every button closes the box.
	/// </summary>
	void WarningEmptyDeploy( GameObject popupObj, UIButton btn)
	{
		if( btn.gameObject.name.Equals("Yes"))
		{
			WWWDeployNewEssence www = WebConnector.Instance.Add<WWWDeployNewEssence>();
			www._inputParam._worldId = Global.Instance._GameData._otherWorldID;
			www._inputParam._newEssenceIdx = _newEssenceData._idx;
			www._inputParam._newEssenceId = _newEssenceData._essenceId;
			www._inputParam._charIdx = 0;
			www._inputParam._charId = 0;
			www._reqButton = btn;
			www.Req();
		}
		
		MsgBox.Instance.Close( popupObj);
	}

	/// <summary>
	/// Compares user2 to user1, which gives descending order by stat. List.Sort is not stable, so
	/// tied stats can come out in either order.
	/// </summary>
	static int SortByStat(NewEssenceUser user1, NewEssenceUser user2)
	{
		return user2._charStat.CompareTo( user1._charStat);
	}
}
