/*
 * Lets the player pick a character for a world camp. InitPopup builds a selectable character list
 * and a card preview, fills the camp panel from its design data and preselects the camp's current
 * character if it has one. Selection changes go through SelectCharacter and UnSelectCard into
 * _infoCharacter, and UpdateCharacterInfo redraws the stat rows and card from it. The Setting
 * button sends the camp change request after checking that the character's summed stats meet the
 * camp's requirement; other buttons open equip, promotion or upgrade popups for the selected
 * character. RefreshList and UpdateCharacterList let outside code redraw after data changes.
 */
using UnityEngine;
public class PopupCampCharacter : PopupBase
{
	/// <summary>
	/// Created in InitPopup and used by most other methods, so InitPopup must run first.
	/// </summary>
	CharacterList	_listScript;
	
	/// <summary>
	/// The character currently shown, or null when none is selected. The Setting button and the
	/// character buttons act on it.
	/// </summary>
	Character 		_infoCharacter;
	CharacterCard	_infoCard;
	Transform		_charRoot;
	
	WorldCamp			_worldCamp;
	DesignWorldCamp 	_designWorldCamp;
	/// <summary>
	/// Order matters here: _charRoot, _infoCard and _designWorldCamp are all set before
	/// UpdateCampInfo and UpdateCharacterInfo read them.
	/// </summary>
	public void InitPopup(WorldCamp worldCamp)
	{
		_worldCamp	= worldCamp;
		
		GameObject goList = NGUITools.AddChild(transform.Find("PositionCharacterList").gameObject, ResManager.GetObject("Prefab/Object/","Prefab_ObjectList"));
		goList.name = "CharacterList";

		_charRoot		= transform.Find("Character");
		
		GameObject goCard = NGUITools.AddChild(_charRoot.Find("Card").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
		goCard.name = "CharacterSpine";
		// Clicking the preview card calls UnSelectCard on this popup.
		SceneDirector.BuildButtonMessage(goCard, this, "UnSelectCard");
		
		_infoCard = 	goCard.GetComponent<CharacterCard>();
		
		_listScript 						= goList.AddComponent<CharacterList>();
		// SelectCharacter is passed as the list's selection callback, and the camp index is passed
		// to the list as well.
		_listScript.init(BaseCard.CardType.Character_Camp_SelectItem, 5, 1, SelectCharacter, true, 0, 0, _worldCamp._campIdx, 0);
		_listScript._isCheckNewMark 		= true;
		
		UIPanel panel						= gameObject.GetComponent<UIPanel>();
		// The list's panel depth is offset by this popup's depth. For example, a popup depth of 10
		// and a list depth of 2 give 12.
		_listScript.getScrollView().panel.depth = panel.depth+_listScript.getScrollView().panel.depth;
		
		_designWorldCamp	= TableManager.Instance.GetDesignWorldCamp(_worldCamp._campId);
		
		UpdateCampInfo();
		
		// An index of 0 or less means no character is preselected. _infoCharacter then stays null
		// and the stat values are hidden.
		if(_worldCamp._characterIdx > 0)
		{
			_listScript.SelectListFromObjectIdx(_worldCamp._characterIdx);
			_infoCharacter = Global.Instance.GetInventory().GetCharacterData(_worldCamp._characterIdx);
		}
		
		UpdateCharacterInfo(_infoCharacter);
	}
	
	/// <summary>
	/// Selecting the character already shown clears the selection, so a second click on the same
	/// card toggles it off.
	/// </summary>
	public void SelectCharacter(UIButton btn, BaseObject data)
	{
		Character old 	= _infoCharacter;
		_infoCharacter 	= data as Character;
		
		if(old != null && old._idx == _infoCharacter._idx)
			_infoCharacter	= null;
		
		UpdateCharacterInfo(_infoCharacter);
	}
	
	void UpdateCampInfo()
	{
		// Removing the old children first lets this run again from RefreshList without stacking
		// camp items.
		Transform campTrans 			= transform.Find("Camp").Find("CampPosition");
		
		Util.RemoveChild(campTrans, true);

		GameObject popupGoods						= ResManager.GetObject("Prefab/Object/","Prefab_CampItem");
		GameObject goBSkill							= NGUITools.AddChild(campTrans.gameObject, popupGoods);
		
		Transform	campCardTrans			= goBSkill.transform.Find("CampIcon");
			UISprite	sprite				= campCardTrans.GetComponentInChildren<UISprite>();
			sprite.atlas					= ResManager.GetAtlas(_designWorldCamp._folder, _designWorldCamp._atlas);
			sprite.spriteName				= _designWorldCamp._image;
			UILabel		nameLabel			= campCardTrans.transform.Find("Name").GetComponent<UILabel>();
			nameLabel.text					= TableManager.String(_designWorldCamp._name);
			UILabel		lvLabel				= campCardTrans.transform.Find("Lv").GetComponent<UILabel>();
			lvLabel.text					= "" + _worldCamp._level;
			
		UILabel	campReqsText			= transform.Find("Camp").Find("Label").GetComponent<UILabel>();
		// The requirement shown here is the same _needExploreStat that UpdateCharacterInfo and the
		// Setting button compare against.
		campReqsText.text				= string.Format(TableManager.String(51658), _designWorldCamp._needExploreStat);
	}
	
	/// <summary>
	/// Null hides the value labels and empties the card. Otherwise each stat row is shown, and for
	/// the MagicGirl job type it is filled with the base value and a bonus.
	/// </summary>
	public void UpdateCharacterInfo(Character infoCharacter)
	{
		if(infoCharacter == null)
		{
			_charRoot.Find("StaticLabel1").Find("Stat1").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel1").Find("PlusStat1").gameObject.SetActive(false);
			
			_charRoot.Find("StaticLabel2").Find("Stat2").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel2").Find("PlusStat2").gameObject.SetActive(false);
			
			_charRoot.Find("StaticLabel3").Find("Stat3").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel3").Find("PlusStat3").gameObject.SetActive(false);
			
			// The fourth row's value child is also named Stat3.
			_charRoot.Find("StaticLabel4").Find("Stat3").gameObject.SetActive(false);
			
			_infoCard.setCard(null, BaseCard.CardType.Character_Camp_Selected);

		}
		else
		{
			DesignCharacter design 	= TableManager.Instance.GetDesignCharacter(infoCharacter._designId);
			DesignCharacterJob jobDesign 	= TableManager.Instance.GetDesignCharacterJob(design._job);
			
			UILabel 	staticLabel 	= null;
			UILabel		statLabel 		= null;
			UILabel 	plusStatLabel 	= null;
			
			staticLabel 				= _charRoot.Find("StaticLabel1").GetComponent<UILabel>();
			staticLabel.gameObject.SetActive(true);
			statLabel 					= staticLabel.transform.Find("Stat1").GetComponent<UILabel>();
			statLabel.gameObject.SetActive(true);
			plusStatLabel	 			= staticLabel.transform.Find("PlusStat1").GetComponent<UILabel>();
			plusStatLabel.gameObject.SetActive(true);

			if(jobDesign._type == (int)JOB_TYPE.MagicGirl)
			{
				staticLabel.text 		= TableManager.String(25008);				
				statLabel.text			= string.Format("{0:N0}", infoCharacter.getMobilityBase());
				// The bonus is the total minus the base. For example, mobility 55 with a base of
				// 50 shows + 5, while a bonus of 0 or less hides the bonus label.
				int plusStat			= infoCharacter.getMobility()-infoCharacter.getMobilityBase();
				if(0 < plusStat)
				{
					plusStatLabel.text		= string.Format("+ {0:N0}", plusStat);
					plusStatLabel.gameObject.SetActive(true);
				}
				else
				{
					plusStatLabel.gameObject.SetActive(false);
				}
			}					
			//--------------------------------------------------------------------------------------------------------							
			staticLabel 				= 	_charRoot.Find("StaticLabel2").GetComponent<UILabel>();
			staticLabel.gameObject.SetActive(true);
			statLabel 					=   staticLabel.transform.Find("Stat2").GetComponent<UILabel>();
			statLabel.gameObject.SetActive(true);
			plusStatLabel	 			= staticLabel.transform.Find("PlusStat2").GetComponent<UILabel>();
			plusStatLabel.gameObject.SetActive(true);

			if(jobDesign._type == (int)JOB_TYPE.MagicGirl)
			{
				staticLabel.text 		= TableManager.String(25009);
				statLabel.text			= string.Format("{0:N0}", infoCharacter.getLuckyBase());
				int plusStat			= infoCharacter.getLucky()-infoCharacter.getLuckyBase();
				if(0 < plusStat)
				{
					plusStatLabel.text		= string.Format("+ {0:N0}", plusStat);
					plusStatLabel.gameObject.SetActive(true);
				}
				else
				{
					plusStatLabel.gameObject.SetActive(false);
				}
			}			
			//--------------------------------------------------------------------------------------------------------
			staticLabel 				= 	_charRoot.Find("StaticLabel3").GetComponent<UILabel>();
			staticLabel.gameObject.SetActive(true);
			statLabel 					=   staticLabel.transform.Find("Stat3").GetComponent<UILabel>();
			statLabel.gameObject.SetActive(true);
			plusStatLabel	 			= staticLabel.transform.Find("PlusStat3").GetComponent<UILabel>();
			plusStatLabel.gameObject.SetActive(true);
			
			if(jobDesign._type == (int)JOB_TYPE.MagicGirl)
			{
				staticLabel.text 		= TableManager.String(25010);	
				statLabel.text			= string.Format("{0:N0}", infoCharacter.getSearchBase());
				int plusStat			= infoCharacter.getSearch()-infoCharacter.getSearchBase();
				if(0 < plusStat)
				{
					plusStatLabel.text		= string.Format("+ {0:N0}", plusStat);
					plusStatLabel.gameObject.SetActive(true);
				}
				else
				{
					plusStatLabel.gameObject.SetActive(false);
				}
			}
			
			staticLabel 				= 	_charRoot.Find("StaticLabel4").GetComponent<UILabel>();
			statLabel 					=   staticLabel.transform.Find("Stat3").GetComponent<UILabel>();
			
			// The total sums the three stats including bonuses. For example, 40 + 30 + 20 = 90
			// against a requirement of 100 is shown in red through the [FF0000] colour tag.
			int allStat					= infoCharacter.getMobility()+infoCharacter.getLucky()+infoCharacter.getSearch();
			if(allStat < _designWorldCamp._needExploreStat)
			{
				statLabel.text			= "[FF0000]"+string.Format("{0:N0}", allStat);
			}
			else
			{
				statLabel.text			= string.Format("{0:N0}", allStat);
			}
			statLabel.gameObject.SetActive(true);

			_infoCard.setCard(infoCharacter, BaseCard.CardType.Character_Camp_Selected);
		}
	}
	
	/// <summary>
	/// Reloads the list and the camp panel, then shows selectIdx if it is positive, and otherwise
	/// the character currently assigned to the camp.
	/// </summary>
	public void RefreshList(long selectIdx = 0)
	{
		_listScript.initList(false, false);
		
		UpdateCampInfo();
		
		if(selectIdx > 0)
			_infoCharacter = Global.Instance.GetInventory().GetCharacterData(selectIdx);
		else
			_infoCharacter = Global.Instance.GetInventory().GetCharacterData(_worldCamp._characterIdx);
		
		UpdateCharacterInfo(_infoCharacter);
	}
	
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("No") || 
		   btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Setting"))
		{
			// With nothing selected, the request is sent with the character index, world index and
			// design id all set to zero.
			if(_infoCharacter == null)
			{
				WWWChangeCharacterWorldCamp www = WebConnector.Instance.Add<WWWChangeCharacterWorldCamp>();
				www._inputParam._campId			= _worldCamp._campId;
				www._inputParam._campIdx		= _worldCamp._campIdx;
				www._inputParam._characterIdx	= 0;
				www._inputParam._worldId		= _worldCamp._worldId;
				www._inputParam._worldIdx		= 0;
				www._inputParam._charId			= 0;
				www.Req();
			}
			else
			{
				// Uses the same stat total as UpdateCharacterInfo. Below the camp requirement a
				// message is shown and no request is sent.
				int allStat					= _infoCharacter.getMobility()+_infoCharacter.getLucky()+_infoCharacter.getSearch();
				
				if(allStat < _designWorldCamp._needExploreStat)
				{
					string str = TableManager.String(53628);
					InstanceMsg.Instance.AddMsg(str, InstanceMsg.Position.Center, 1);
				}
				else
				{
					// The world index comes from the inventory entry for the camp's world id.
					World world 				= Global.Instance.GetInventory().GetWorld(_worldCamp._worldId);
					
					WWWChangeCharacterWorldCamp www = WebConnector.Instance.Add<WWWChangeCharacterWorldCamp>();
					www._inputParam._campId			= _worldCamp._campId;
					www._inputParam._campIdx		= _worldCamp._campIdx;
					www._inputParam._characterIdx	= _infoCharacter._idx;
					www._inputParam._worldId		= _worldCamp._worldId;
					www._inputParam._worldIdx		= world._idx;
					www._inputParam._charId			= _infoCharacter._designId;
					www.Req();
					
				}
			}
		}
		else if(btn.gameObject.name.Equals("CharacterSpine"))
		{
			// Releases the shown character's card in the list, identified by its index.
			if(_infoCharacter != null)
			{
				long idx = _infoCharacter._idx;
				_listScript.releaseSeletedCard(idx);
			}
		}
		else if(btn.gameObject.name.Equals("ItemEquipt"))
		{
			if(_infoCharacter != null)
			{
				PopupItemEquip p = PopupManager.Instance.Show<PopupItemEquip>(PopupManager.PopupType.ItemEquip, Define.PopupAnimation.Open, true);
				p.InitPopup(_infoCharacter);
			}
		}
		else if(btn.gameObject.name.Equals("Promotion"))
		{
			if(_infoCharacter != null)
			{
				// Promotion and Upgrade each check availability first and show a message box
				// instead of opening their popup.
				if(_infoCharacter.isNextGrade() == false)
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53533));					
				}
				else
				{
					PopupCharacterPromotion p = PopupManager.Instance.Show<PopupCharacterPromotion>(PopupManager.PopupType.CharacterPromotion, Define.PopupAnimation.Open, true);
					p.InitPopup(_infoCharacter, _infoCharacter.getNextGradeCharacter());
				}
			}
		}
		else if(btn.gameObject.name.Equals("Upgrade"))
		{
			if(_infoCharacter != null)
			{
				if(_infoCharacter.isNextLevel() == false)
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53532));					
				}
				else
				{
					PopupCharacterUpgrade p = PopupManager.Instance.Show<PopupCharacterUpgrade>(PopupManager.PopupType.CharacterUpgrade, Define.PopupAnimation.Open, true);
					p.InitPopup(_infoCharacter);
				}
			}
		}
	}

	/// <summary>
	/// Redraws the list, applies the sort and filter, then selects the first card.
	/// </summary>
	public void UpdateCharacterList()
	{
		_listScript.UpdateViewList(false, false);
		_listScript.onSortAndFilter(CharacterListSort.listFilter.max);
		_listScript.FirstCardSelect();
	}

	/// <summary>
	/// Clears the list's selected state and its selection dictionary before emptying
	/// _infoCharacter, so the list and the preview stay in step.
	/// </summary>
	void UnSelectCard(UIButton btn)
	{
		_listScript.UpdateSeletedCardState(false);
		_listScript.GetSelectedDictionary().Clear();
		
		_infoCharacter			= null;
		
		UpdateCharacterInfo(null);				
	}
}
