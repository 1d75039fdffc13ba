/*
 * Lets the player pick a character to send as support to a guild facility. InitPopup stores the
 * data it is given, builds a character list and a preview card, preselects the character already
 * assigned in _dataSupport._charIdx, and fills the stat panel. Picking a character in the list
 * calls SelectCharacter, which toggles the selection and redraws through UpdateCharacterInfo. The
 * Setting button checks the character's summed produce, excavate and transport stats against the
 * facility's required stat before opening the confirm popup. OnSupport sends the build support
 * request for the selected character, with every item field set to zero.
 */
using UnityEngine;

public class PopupGuildAgitFacilityCharacter : PopupBase
{
	private CharacterList 		_listScript;
	private Character 			_infoCharacter;

	private CharacterCard		_infoCard = null;

	private Transform			_charRoot = null;

	private AgitFacilityPramOutPutData				_data;
	private AgitFacilitySupportPramOutPutData		_dataSupport;

	private DesignAgitFacility	_designAgitFacility;	

	public void InitPopup(AgitFacilityPramOutPutData data, AgitFacilitySupportPramOutPutData dataSupport)
	{
		_data 			= data;
		_dataSupport 	= dataSupport;

		_designAgitFacility = TableManager.Instance.GetAgitFacility(_data._facilityId);

		// The list object is renamed CharacterList under PositionCharacterList, and its
		// CharacterList component is added after the design lookup and card setup.
		GameObject aObject = NGUITools.AddChild( transform.Find( "PositionCharacterList" ).gameObject, ResManager.GetObject( "Prefab/Object/", "Prefab_ObjectList" ) );
		aObject.name = "CharacterList";

		_charRoot = transform.Find("Character");
		// The preview card is named CharacterSpine and wired so that clicking it calls
		// UnSelectCard; Message also has a CharacterSpine branch.
		GameObject tCharacterObject = NGUITools.AddChild(_charRoot.Find("Card").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
		tCharacterObject.name = "CharacterSpine";
		SceneDirector.BuildButtonMessage(tCharacterObject ,this, "UnSelectCard");
		_infoCard = tCharacterObject.GetComponent<CharacterCard>();

		_listScript = aObject.AddComponent<CharacterList>();

		// SelectCharacter is passed as the selection callback, together with the index of the
		// character currently assigned.
		_listScript.initGuildAgitList(5, 1, SelectCharacter, _dataSupport._charIdx);

		UIPanel aPanel = gameObject.GetComponent<UIPanel>();

		// Adds this popup's panel depth to the list's scroll panel depth, so the list keeps its
		// relative draw order on top of this popup's depth.
		_listScript.getScrollView().panel.depth = aPanel.depth + _listScript.getScrollView().panel.depth;

		UpdateAgitInfo();

		// Only an index above zero counts as an assigned character; otherwise _infoCharacter stays
		// null and the panel shows its empty state.
		if( 0 < _dataSupport._charIdx )
		{
			_listScript.SelectListFromObjectIdx( _dataSupport._charIdx );
			_infoCharacter = Global.Instance.GetInventory().GetCharacterData(_dataSupport._charIdx);
		}

		UpdateCharacterInfo(_infoCharacter);
	}

	public void SelectCharacter(UIButton btn, BaseObject data)
	{
		// Toggles the selection. Clicking the character already selected (same _idx) clears it,
		// and clicking another one replaces it.
		Character aTempInfoCharacter = _infoCharacter;
		_infoCharacter = data as Character;

		if(aTempInfoCharacter != null)
		{
			if(aTempInfoCharacter._idx == _infoCharacter._idx)
			{
				_infoCharacter = null;
			}
		}

		UpdateCharacterInfo(_infoCharacter);
	}

	void UpdateAgitInfo()
	{
		UISprite tSprite = transform.Find("AgitFaility").Find("AgitFailityIcon").GetComponent<UISprite>();
		tSprite.atlas = ResManager.GetAtlas( _designAgitFacility._folder, _designAgitFacility._atlas );
		tSprite.spriteName =  _designAgitFacility._image;

		UILabel tLabel = transform.Find("AgitFaility").Find("Label").GetComponent<UILabel>();
		// The required stat comes from the facility's design row and is compared in
		// UpdateCharacterInfo and in Message.
		tLabel.text = string.Format(TableManager.String(106963), _designAgitFacility._needJobStat );
	}

	public void UpdateCharacterInfo(Character infoCharacter)
	{
		// Empty state: the stat values and bonuses are hidden and the card is cleared. The
		// StaticLabel4 value child is also named Stat3.
		if(infoCharacter == null)
		{
			_charRoot.Find("StaticLabel1").Find("Stat1").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel1").Find("PlusStat1").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel2").Find("Stat2").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel2").Find("PlusStat2").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel3").Find("Stat3").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel3").Find("PlusStat3").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel4").Find("Stat3").gameObject.SetActive(false);
			_infoCard.setCard(null, BaseCard.CardType.Character_AgitFacility_SelectItem);
		}
		else
		{
			DesignCharacter tDesignChar = TableManager.Instance.GetDesignCharacter(infoCharacter._designId);
			DesignCharacterJob tDesignCharJob = TableManager.Instance.GetDesignCharacterJob(tDesignChar._job);


			UILabel tStatType = null;
			UILabel tStatValue = null;
			UILabel tStatPinusValue = null;

			tStatType = _charRoot.Find("StaticLabel1").GetComponent<UILabel>();
			tStatType.gameObject.SetActive(true);
			tStatValue = tStatType.transform.Find("Stat1").GetComponent<UILabel>();
			tStatValue.gameObject.SetActive(true);
			tStatPinusValue = tStatType.transform.Find("PlusStat1").GetComponent<UILabel>();
			tStatPinusValue.gameObject.SetActive(true);

			// Texts are filled only for the Deploy job type. For other types the labels are still
			// shown but keep whatever text they had before.
			if( tDesignCharJob._type == (int)DesignCharacterJob.eType.Deploy )
			{
				tStatType.text = TableManager.String(25011);
				tStatValue.text = string.Format("{0:N0}", infoCharacter.getProduceBase());
				// The bonus is the boosted value minus the base value. Example: 120 produce on a
				// 100 base shows "+ 20"; zero or less hides the bonus label.
				int tPlusValue = infoCharacter.getProduce() - infoCharacter.getProduceBase();
				if( tPlusValue > 0 )
				{
					tStatPinusValue.text = string.Format("+ {0:N0}", tPlusValue );
					tStatPinusValue.gameObject.SetActive(true);
				}
				else
				{
					tStatPinusValue.gameObject.SetActive(false);
				}
			}

			tStatType = _charRoot.Find("StaticLabel2").GetComponent<UILabel>();
			tStatType.gameObject.SetActive(true);
			tStatValue = tStatType.transform.Find("Stat2").GetComponent<UILabel>();
			tStatValue.gameObject.SetActive(true);
			tStatPinusValue = tStatType.transform.Find("PlusStat2").GetComponent<UILabel>();
			tStatPinusValue.gameObject.SetActive(true);

			if( tDesignCharJob._type == (int)DesignCharacterJob.eType.Deploy )
			{
				tStatType.text = TableManager.String(25012);
				tStatValue.text = string.Format("{0:N0}", infoCharacter.getExcavateBase());
				int tPlusValue = infoCharacter.getExcavate() - infoCharacter.getExcavateBase();
				if( tPlusValue > 0 )
				{
					tStatPinusValue.text = string.Format("+ {0:N0}", tPlusValue );
					tStatPinusValue.gameObject.SetActive(true);
				}
				else
				{
					tStatPinusValue.gameObject.SetActive(false);
				}
			}

			tStatType = _charRoot.Find("StaticLabel3").GetComponent<UILabel>();
			tStatType.gameObject.SetActive(true);
			tStatValue = tStatType.transform.Find("Stat3").GetComponent<UILabel>();
			tStatValue.gameObject.SetActive(true);
			tStatPinusValue = tStatType.transform.Find("PlusStat3").GetComponent<UILabel>();
			tStatPinusValue.gameObject.SetActive(true);
			
			if( tDesignCharJob._type == (int)DesignCharacterJob.eType.Deploy )
			{
				tStatType.text = TableManager.String(25013);
				tStatValue.text = string.Format("{0:N0}", infoCharacter.getTransportBase());
				int tPlusValue = infoCharacter.getTransport() - infoCharacter.getTransportBase();
				if( tPlusValue > 0 )
				{
					tStatPinusValue.text = string.Format("+ {0:N0}", tPlusValue );
					tStatPinusValue.gameObject.SetActive(true);
				}
				else
				{
					tStatPinusValue.gameObject.SetActive(false);
				}
			}
			tStatType = _charRoot.Find("StaticLabel4").GetComponent<UILabel>();
			tStatValue = tStatType.transform.Find("Stat3").GetComponent<UILabel>();
			// Sum of the three boosted stats, the same sum Message checks. Example: 30 + 20 + 10 =
			// 60 against a requirement of 80 is drawn in red with the NGUI [FF0000] color tag.
			int tCharStat = (infoCharacter.getProduce() + infoCharacter.getExcavate() + infoCharacter.getTransport());
			if( tCharStat < _designAgitFacility._needJobStat )
			{
				tStatValue.text = string.Format("[FF0000]{0:N0}", tCharStat );
			}
			else
			{
				tStatValue.text = string.Format("{0:N0}", tCharStat );
			}
			tStatValue.gameObject.SetActive(true);

			_infoCard.setCard(infoCharacter, BaseCard.CardType.Character_AgitFacility_SelectItem);
		}
	}

	/// <summary>
	/// Rebuilds the list and redraws the panel. A selectIdx above zero shows that character,
	/// otherwise the assigned one from _dataSupport; _infoCharacter itself is not changed here.
	/// </summary>
	public void RefreshList( long selectIdx = 0 )
	{
		_listScript.initList();
		UpdateAgitInfo();

		if( selectIdx > 0 )
		{
			UpdateCharacterInfo( Global.Instance.GetInventory().GetCharacterData(selectIdx) );
		}
		else
		{
			UpdateCharacterInfo( Global.Instance.GetInventory().GetCharacterData(_dataSupport._charIdx) );
		}
	}

	public void OnSupport()
	{
		// Only a character is sent as support here, so every item, enchant and magic field is
		// zeroed.
		WWWAgitFacilityBuildSupport tWWW = WebConnector.Instance.Add<WWWAgitFacilityBuildSupport>();
		tWWW._inputParam._idx	 		= _data._idx;
		tWWW._inputParam._guildId	 	= _data._guildId;
		tWWW._inputParam._slot	 		= _data._slot;
		tWWW._inputParam._facilityId	= _data._facilityId;
		tWWW._inputParam._charIdx		= _infoCharacter._idx;
		tWWW._inputParam._itemIdx		= 0;
		tWWW._inputParam._itemId		= 0;
		tWWW._inputParam._itemCnt		= 0;
		tWWW._inputParam._enchantLevel	= 0;
		tWWW._inputParam._magicId		= 0;
		tWWW._inputParam._magicClientId	= 0;
		tWWW._inputParam._isAttribution	= false;
		tWWW.Req();
	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("No") == true || btn.gameObject.name.Equals("Close") == true )
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close ) ;		
		}
		else if(btn.gameObject.name.Equals("Setting") == true )
		{
			// Setting with nothing selected just closes the popup.
			if( _infoCharacter == null)
			{
				PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close ) ;		
			}
			else
			{
				int tStat = _infoCharacter.getProduce() + _infoCharacter.getExcavate() + _infoCharacter.getTransport();
				if( tStat < _designAgitFacility._needJobStat )
				{
					InstanceMsg.Instance.AddMsg(TableManager.String(53628), InstanceMsg.Position.Center, 1.0f);
				}
				else
				{
					PopupGuildAgitFacilityConfirm tPopup = PopupManager.Instance.Show<PopupGuildAgitFacilityConfirm>(PopupManager.PopupType.GuildAgitFacilityConfirm, Define.PopupAnimation.Open, true);
					// The confirm popup receives the character support type and the current
					// support count from _dataSupport.
					tPopup.InitPopup( PopupGuildAgitFacilityConfirm.SupporterType.Character, _dataSupport._supportCnt );
				}
			}
		}
		else if(btn.gameObject.name.Equals("CharacterSpine"))
		{
			if( _infoCharacter != null )
			{
				// Releases the card in the list only; _infoCharacter is cleared by UnSelectCard,
				// not here.
				long aObjIdx = _infoCharacter._idx;
				_listScript.releaseSeletedCard( aObjIdx );
			}
		}
		else if(btn.gameObject.name.Equals("ItemEquipt"))
		{
			if( _infoCharacter != null )
			{
				PopupItemEquip tPopup = PopupManager.Instance.Show<PopupItemEquip>(PopupManager.PopupType.ItemEquip, Define.PopupAnimation.Open, true);
				tPopup.InitPopup(_infoCharacter);
			}
		}
		else if(btn.gameObject.name.Equals("Promotion"))
		{
			if( _infoCharacter != null )
			{
				// Promotion is offered only when a next grade exists; otherwise a one-button
				// message box is shown.
				if( !_infoCharacter.isNextGrade() )
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53533), null, Define.PopupAnimation.Open);
					return;
				}

				PopupCharacterPromotion tPopup = PopupManager.Instance.Show<PopupCharacterPromotion>(PopupManager.PopupType.CharacterPromotion, Define.PopupAnimation.Open, true);
				tPopup.InitPopup(_infoCharacter, _infoCharacter.getNextGradeCharacter());
			}
		}
		else if(btn.gameObject.name.Equals("Upgrade"))
		{
			if( _infoCharacter != null )
			{
				// Upgrade is offered only when a next level exists; otherwise a one-button message
				// box is shown.
				if( !_infoCharacter.isNextLevel() )
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53532), null, Define.PopupAnimation.Open);
					return;
				}

				PopupCharacterUpgrade tPopup = PopupManager.Instance.Show<PopupCharacterUpgrade>(PopupManager.PopupType.CharacterUpgrade, Define.PopupAnimation.Open, true);
				tPopup.InitPopup(_infoCharacter);
			}
		}

	}

	/// <summary>
	/// Refreshes the list view, applies the sort and filter, and then selects the first card.
	/// </summary>
	public void UpdateCharacterList()
	{
		_listScript.UpdateViewList(false, false, false );
		_listScript.onSortAndFilter( CharacterListSort.listFilter.max, true, true );
		_listScript.FirstCardSelect();
	}

	/// <summary>
	/// Clears the list's selection state and its selected dictionary, then draws the empty panel.
	/// </summary>
	private void UnSelectCard(UIButton btn)
	{
		_listScript.UpdateSeletedCardState();
		_listScript.GetSelectedDictionary().Clear();
		_infoCharacter = null;

		UpdateCharacterInfo(null);
	}
}
