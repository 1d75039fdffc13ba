/*
 * Fills an item card's UI from an item table row (`_designItem`) and, when present, the owned
 * `Item` held in the base class's `_data`. `setCard` stores the row, decides the on/off state
 * through `getState`, then runs `setCardMainInfo` for the image, background, grade badge,
 * shortened name and enchant markers. After that it runs `setCardSubInfo`, which hides every
 * overlay child and re-enables the ones the card type allows. `isChildState` is the per-`CardType`
 * whitelist that gates every overlay, including the public setters such as `setProhibition` and
 * `setIntimacy`, which are ignored for types that do not list their child. Most helpers return
 * early when `_data` is null and cast it to `Item`.
 */
using UnityEngine;

public class ItemCard : BaseCard
{

    /// <summary>
    /// When true, equipment (design type 1) shows its count label next to the upgrade label in
    /// `setStackLabel`.
    /// </summary>
    public bool _equipStackCount = false;
	/// <summary>
	/// Table row that drives the visuals; while null, `setCardMainInfo` does nothing and `getState`
	/// returns false.
	/// </summary>
	public DesignItem _designItem = null;

	/// <summary>
	/// Member names are used through `ToString()` as child object names under "On" or "Off" by the
	/// hide loop in `setCardSubInfo`; `Size` is only the loop bound.
	/// </summary>
	private enum eControlChild
	{
		None = 0,				
		New ,					
		Select ,               
		Prohibition,			
		Plus,					
		Rumor,					
		DungeonLevelUp,			
		StackLabel,				
		Intimacy,				
		DropInfo,				
		CharacterProduce,		
		FacilityLevel,	
		SoldOut,
        HotTime,
        Size,
	}

	/// <summary>
	/// Entry point for a card built from a design row alone; the base call receives null data, so
	/// the data-dependent overlays return early unless `_data` is set elsewhere.
	/// </summary>
	public void setCard( DesignItem designData , BaseCard.CardType type , bool isDetail = false , BaseCardToolTip toolTipScript = null )
	{
		base.setCard(null, type ,isDetail , toolTipScript);
		// Assigned after the base call and before `getState` and the info methods, all of which
		// read it.
		_designItem = designData;

		bool isState = getState();
		
		setCardState(isState);

		setCardMainInfo();

		setCardSubInfo();
	}

	
	protected override void setCardMainInfo()
	{
		if( _designItem == null ) return;

		// "On" holds the visuals of a filled card; "Off" holds the empty-slot visuals such as
		// Plus.
		Transform on = transform.Find("On");
        
		UISprite cardImage = on.Find("Image").GetComponent<UISprite>();
        UISprite cardBg = on.Find("background").GetComponent<UISprite>();
		UILabel cardName = on.Find("NameLabel").GetComponent<UILabel>();
		
		cardImage.atlas = ResManager.GetAtlas(_designItem._folder,_designItem._atlas);
		cardImage.spriteName = _designItem._image;				
		// The grade row supplies the background sprite, the optional badge and the name's colour
		// prefix.
		DesignItemGrade _designGrade = TableManager.Instance.GetDesignItemGrade(_designItem._grade);
		cardBg.atlas = ResManager.GetAtlas(_designGrade._folder,_designGrade._atlas);
		cardBg.spriteName = _designGrade._image;		

		//뱃지 등급
		UISprite cardGrade = on.Find("HeadBG").GetComponent<UISprite>();
		// Hidden first so a reused card drops the previous badge; it is shown again only when the
		// grade defines a non-empty badge image.
		cardGrade.gameObject.SetActive(false);
		if (_designGrade._gradeImage.Length > 0)
		{
			cardGrade.gameObject.SetActive(true);
			cardGrade.atlas = ResManager.GetAtlas(_designGrade._gradeImageFolder, _designGrade._gradeImageAtlas);
			cardGrade.spriteName = _designGrade._gradeImage;			
		}

			// Japanese and Chinese names of 6 or more characters are cut to 5 plus "..", other
			// languages cut names of 8 or more to 7 plus "..", e.g. "Iron Longsword" becomes "Iron
			// Lo..".
			string newname = TableManager.String(_designItem._name);
			Option.Language language = Option.GetLanguage();
			if(language == Option.Language.Japanese)
			{
				if (newname.Length >= 6)
				{
					newname = newname.Substring(0, 5);
					newname += "..";
				}
			}
			else if (language == Option.Language.Chinese)
			{
				if (newname.Length >= 6)
				{
					newname = newname.Substring(0, 5);
					newname += "..";
				}
			}
			else
			{
				if (newname.Length >= 8)
				{
					newname = newname.Substring(0, 7);
					newname += "..";
				}
			}
			// The grade's `_nameLabel` is placed before the name and "[-]" closes it, the same
			// bracket markup used for the red count text in `setChildProhibition`.
			cardName.text = string.Format("{1}{0}[-]", newname, _designGrade._nameLabel);

        GameObject magicObj = on.Find("Enchant").gameObject;
        GameObject attObj = on.Find("Enchant_Equip").gameObject;
        // Both markers are cleared before the checks below so a reused card does not keep the last
        // item's markers.
        magicObj.SetActive(false);
        attObj.SetActive(false);


        // Only type 1 rows with owned data can show them; the magic marker needs a positive
        // `_magicId`, the attribution marker needs `_isAttribution`.
        if (_designItem._type == 1 && _data != null)
        {
            Item item = _data as Item;
            if (item._magicId > 0)
            {
                magicObj.SetActive(true);
            }
            if(item._isAttribution)
            {
                attObj.SetActive(true);
            }
        }
    }
	
	protected override void setCardSubInfo()
	{
		Transform on = transform.Find("On");
		Transform off = transform.Find("Off");

		// Walks every enum value below `Size`, looking under "On" first and then "Off"; names with
		// no matching child are skipped, so the loop only resets children that exist.
		for (eControlChild i = 0; i < eControlChild.Size; i++)
		{
			Transform child = on.Find(i.ToString());
			if( child == null) 
			{
				child = off.Find(i.ToString());
			}
			
			if( null != child)
			{
				child.gameObject.SetActive(false);
			}
		}
		
		// Each overlay is switched on only if the card type allows it; the hide loop above already
		// turned everything off, so the helpers only need to enable.
		if(isChildState(eControlChild.SoldOut) == true)
		{
			setSoldOut();
		}
		
		if(isChildState(eControlChild.StackLabel) == true)
		{
			setStackLabel();
		}

		if (isChildState(eControlChild.New) == true)
		{
			setChildNew();
		}
		
		if (isChildState(eControlChild.Plus) == true )
		{
			setChildPlus();
		}

		if (isChildState(eControlChild.Rumor) == true)
		{
			setChildRumor();
		}

        if (isChildState(eControlChild.HotTime) == true)
        {
            setHotTime();
        }
    }

    /// <summary>
    /// Rebuilds the design row from the owned item, leaving it null when there is no data.
    /// </summary>
    protected override void getDesignData()
    {
        _designItem = null;
		if (_data != null)
		{			
			_designItem = (_data as Item).getDesignData();
		}
    }
	
	private void setChildNew()
	{
		// Only enables; a card whose item is not new keeps the state left by the hide loop.
		if( _data == null ) return;
		GameObject newObj = transform.Find("On").Find("New").gameObject;		
		if(_data._isNew == true)
		{			
			newObj.SetActive(true);
		}
	}

	private void setSoldOut()
	{
		if( _data == null ) return;
		GameObject newObj = transform.Find("On").Find("SoldOut").gameObject;		
		// A count of exactly 0 shows the sold-out overlay.
		if((_data as Item)._count == 0)
		{			
			newObj.SetActive(true);
		}
	}
	
	/// <summary>
	/// Chooses between the upgrade label and the count label depending on whether the item's design
	/// type is 1.
	/// </summary>
	private void setStackLabel()
	{
		if( _data == null ) return;

		GameObject countObj = transform.Find("On").Find("StackLabel").gameObject;
		if( null == countObj ) return;
		GameObject UpgradeObj = transform.Find("On").Find("UpgradeCount").gameObject;
		if (null == UpgradeObj) return;
		UILabel countLabel = countObj.GetComponent<UILabel>();
		UILabel UpgradeLabel = UpgradeObj.GetComponent<UILabel>();
		Item currentItem = _data as Item;
		DesignItem _design = currentItem.getDesignData();

		// Type 1 shows "+N" for a non-zero enchant level (level 3 gives "+3") and an empty label
		// at 0, adding the count only when `_equipStackCount` is set.
		if(_design != null && _design._type == 1)
		{					
			countObj.SetActive(false);
			UpgradeObj.SetActive(true);
			if ( currentItem._enchantLevel == 0 )
				UpgradeLabel.text = string.Empty;
			else
				UpgradeLabel.text = "+" + currentItem._enchantLevel;
			// 장비가 스택으로 표시될때 강화 수치로 보여준다.
			if (_equipStackCount == true)
			{
				countObj.SetActive(true);
				countLabel.text = string.Format("{0:N0}", (_data as Item)._count);
			}
		}
		else
		{
			countObj.SetActive(true);
			UpgradeObj.SetActive(false);
			// "N0" adds group separators and no decimals, e.g. a count of 1500 shows as "1,500"
			// under an English culture.
			countLabel.text = string.Format("{0:N0}", ( _data as Item ) ._count);
		}
	}

	/// <summary>
	/// Hides the count label only; the upgrade label is left as `setStackLabel` set it.
	/// </summary>
	public void HideStackLabel()
	{
		GameObject countObj = transform.Find("On").Find("StackLabel").gameObject;
		if (null == countObj) return;
		countObj.SetActive(false);
	}
	
	/// <summary>
	/// Like the other public overlay setters below, this acts only when `isChildState` allows the
	/// child for the current card type and is otherwise silently ignored.
	/// </summary>
	public override void setProhibition(bool isProhibition, long count = -1)
	{
		if( isChildState( eControlChild.Prohibition ) == true )
		{
			setChildProhibition(isProhibition,count);
		}
	}

	public override void setIntimacy(int intimacyID)
	{
		if( isChildState( eControlChild.Intimacy ) == true )
		{
			setChildIntimacy(intimacyID);
		}
	}

	public void setDropInfo(int intimacyID)
	{
		if( isChildState( eControlChild.DropInfo ) == true )
		{
			setChildDropInfo(intimacyID);
		}
	}

	public override void setDungeonLevelUp(bool isDungeonLevelUp)
	{
		if( isChildState( eControlChild.DungeonLevelUp ) == true )
		{
			setChildDungeonLevelUp(isDungeonLevelUp);
		}
	}

	public void setCharacterProduce(bool isResource,int stat = -1)
	{
		if( isChildState( eControlChild.CharacterProduce ) == true )
		{
			setChildCharacterStat(isResource, stat);
		}
	}

	public void setFacilityLevel(int level)
	{
		if (isChildState(eControlChild.FacilityLevel ) == true )
		{
			setChildFacilityLevel(level);
		}
	}
	
	public override void Select( bool isSelect )
	{
		if (isChildState( eControlChild.Select ) == true)
		{
			setChildSelect(isSelect);
		}
	}

	/// <summary>
	/// Hides the name after `setCardMainInfo` has filled it; nothing in this class turns it back
	/// on.
	/// </summary>
	public void HideName()
	{
		Transform on = transform.Find("On");		
		on.Find("NameLabel").gameObject.SetActive(false);
	}

	private void setChildSelect(bool isSelect)
	{
		if( _data == null ) return;		
		GameObject selObj = transform.Find("On").Find("Select").gameObject;
		if(isSelect == true)
		{			
			selObj.SetActive(true);
		}
		else
		{
			selObj.SetActive(false);
		}
	}
	
	/// <summary>
	/// Plus lives under "Off" and is shown only while `getState` reports an empty or unusable slot.
	/// </summary>
	private void setChildPlus()
	{
		if( getState() == false)
		{
			GameObject newObj = transform.Find("Off").Find("Plus").gameObject;		
			newObj.SetActive(true);
		}
	}

	/// <summary>
	/// Unlike `setChildNew`, this sets the rumor child explicitly both ways.
	/// </summary>
	private void setChildRumor()
	{
		if( _data == null ) return;
		GameObject rumorObj = transform.Find("On").Find("Rumor").gameObject;

		if((_data as Item)._isRumor)
		{
			rumorObj.SetActive(true);
		}
		else
		{
			rumorObj.SetActive(false);
		}
	}

    /// <summary>
    /// Shown unconditionally once data exists; the card-type whitelist is the only gate.
    /// </summary>
    private void setHotTime()
    {
		if( _data == null ) return;
		GameObject hottimeObj = transform.Find("On").Find("HotTime").gameObject;
		hottimeObj.SetActive(true);
    }
	
	/// <summary>
	/// With null data this does nothing; for sell-selection cards a sale price of 0 forces the
	/// prohibition overlay on.
	/// </summary>
	private void setChildProhibition(bool isProhibition = false , long count = -1)
	{
		if( _data == null )
		{
		}
		else
		{
			if((_data as Item) == null)
			{
				return ;
			}

			if(_designItem == null)
				return;
			
			if( _cardType == CardType.Item_Sell_SelectItem)
			{
				DesignItem designItem = (_data as Item).getDesignData();

				if( designItem == null)
					return;

				if( designItem._salePrice == 0)
					isProhibition = true;
			}


			GameObject prohibObj = transform.Find("On").Find("Prohibition").gameObject;

			// When count is -1, or the design id is 1, 2 or 201 to 210, the prohibition overlay
			// follows `isProhibition`; otherwise the overlay is hidden and StackLabel shows "count
			// / owned".
			if( count == -1 || (_data as Item)._designId == 1 || (_data as Item)._designId == 2 || 200 < (_data as Item)._designId && 211 > (_data as Item)._designId  ) {
				prohibObj.SetActive(isProhibition);
			} else {
				prohibObj.SetActive(false);
				UILabel countObj = transform.Find("On").Find("StackLabel").GetComponent<UILabel>();
				countObj.gameObject.SetActive(true);

				// A count at or above the owned amount prints plainly ("5 / 5"), while a smaller
				// one is wrapped in red markup ("[FF0000]3 / 5[-]").
				if( count >= (_data as Item)._count ) {
					countObj.text = string.Format("{0} / {1}", count, (_data as Item)._count);
				} else {
					countObj.text = string.Format("[FF0000]{0} / {1}[-]", count, (_data as Item)._count);
				}
			}
			

		}
	}

	/// <summary>
	/// A positive id shows the table's intimacy text in the "StaticLabel" child; zero or negative
	/// hides the overlay.
	/// </summary>
	private void setChildIntimacy(int intimacyID)
	{
		if( _data == null )
			return;
		
		if( (_data as Item) == null )
			return;

		if( _designItem == null )
			return;


		GameObject IntimacyObj = transform.Find("On").Find("Intimacy").gameObject;

		if( intimacyID > 0 )
		{
			IntimacyObj.SetActive(true);		
			UILabel intimacyPotLabel = IntimacyObj.transform.Find("StaticLabel").GetComponent<UILabel>();

			intimacyPotLabel.text =  TableManager.Instance.GetIntimacyString(intimacyID);
		}
		else
		{					
			IntimacyObj.SetActive(false);
		}

	}

	private void setChildDungeonLevelUp(bool isDungeonLevelUp)
	{
		if( _data == null )
			return;

		// The child searched here is "DungeonLvUP", and it is shown or hidden exactly as the flag
		// says.
		GameObject dungeonLvUpObj = transform.Find("On").Find("DungeonLvUP").gameObject;

		dungeonLvUpObj.SetActive(isDungeonLevelUp);
		
	}
	
	/// <summary>
	/// A stat of 0 or more shows it through one of two string-table formats chosen by `isResource`;
	/// the default -1 hides the overlay.
	/// </summary>
	private void setChildCharacterStat(bool isResource,int stat)
	{
		if( _data == null )
			return;		
		GameObject statObj = transform.Find("On").Find("CharacterProduce").gameObject;

		if(stat >= 0)
		{
			statObj.SetActive(true);		
			UILabel statPotLabel = statObj.transform.Find("StaticLabel").GetComponent<UILabel>();

			if(isResource == true)
			{
				statPotLabel.text = string.Format(TableManager.String(52823),stat);
			}
			else
			{
				statPotLabel.text = string.Format(TableManager.String(52824),stat);
			}
		}
		else
		{					
			statObj.SetActive(false);
		}
		
	}

	private void setChildDropInfo(int intimacyID)
	{
		if( _data == null )
			return;		
		// The DropInfo overlay uses the "DropIntimacy" child and its "Label", showing the intimacy
		// text only for a positive id.
		GameObject intimacyObj = transform.Find("On").Find("DropIntimacy").gameObject;
		
		if(intimacyID > 0)
		{
			intimacyObj.SetActive(true);		
			UILabel intimacyLabel = intimacyObj.transform.Find("Label").GetComponent<UILabel>();
			
			intimacyLabel.text = TableManager.Instance.GetIntimacyString(intimacyID);
		}
		else
		{					
			intimacyObj.SetActive(false);
		}
		
	}

	private void setChildFacilityLevel(int level)
	{
		if( _data == null )
			return;		
		GameObject levelObj = transform.Find("On").Find("FacilityLevel").gameObject;
		
		// A positive level shows "Level N"; 0 or less hides the overlay.
		if(level > 0)
		{
			levelObj.SetActive(true);		
			UILabel levelLabel = levelObj.transform.Find("Label").GetComponent<UILabel>();
			
			levelLabel.text = "Level " + level;
		}
		else
		{					
			levelObj.SetActive(false);
		}
		
	}

	/// <summary>
	/// Forces the filled side visible with its "Hidden" child shown, regardless of what `getState`
	/// would report.
	/// </summary>
	public void setHiddonItem()
	{
        Transform off = transform.Find("Off");
        off.gameObject.SetActive(false);

        Transform on = transform.Find("On");
        on.gameObject.SetActive(true);

        on.Find("Hidden").gameObject.SetActive(true);
    }

	/// <summary>
	/// Without data, the card counts as filled only when a design row was supplied. With data, it
	/// is empty when the item is not `_isCondition` and has `_idx` 0, or when no design row exists.
	/// </summary>
	public override bool getState() 
	{		
		if(_data == null )
		{	// 아이템이 없으면 디자인된 데이터 차지는 이미 해서 넘어옯				
			if( _designItem == null )
			{
				return false;
			}
		}
		else
		{
			if( (_data as Item)._isCondition == false && _data._idx == 0 )
			{
				return false;
			}

			if( _designItem == null )
			{
				return false;
			}
		}
		
		return true;
	}

    /// <summary>
    /// Whitelist of overlay children per card type; types not listed, and listed types with no
    /// matching check, fall through to false.
    /// </summary>
    private bool isChildState(eControlChild child)
	{
		switch (_cardType)
		{			
			case CardType.Item_Facility:

			if (child == eControlChild.Select) { return true; }	
			if (child == eControlChild.StackLabel) { return true; }
			if (child == eControlChild.FacilityLevel) { return true; }
		
			break;

			case CardType.Item_AlchemySelectItem:

			if (child == eControlChild.Select) { return true; }			
			if (child == eControlChild.FacilityLevel) { return true; }
		
			break;

			case CardType.Item_TradeCenter:

			if (child == eControlChild.Select) { return true; }				
			if (child == eControlChild.StackLabel) { return true; }
			if (child == eControlChild.FacilityLevel) { return true; }
			if (child == eControlChild.SoldOut) { return true; }
			break;

			case CardType.Item_Inventory_SelectItem:

			if (child == eControlChild.New) { return true; }
			if (child == eControlChild.Select) { return true; }			
			if (child == eControlChild.StackLabel) { return true; }			
			break;

			case CardType.Item_Sell_SelectItem:

			if (child == eControlChild.New) { return true; }
			if (child == eControlChild.Prohibition) { return true; }
			if (child == eControlChild.StackLabel) { return true; }
			
			break;

			case CardType.Item_Check_Condition:

			if (child == eControlChild.Prohibition) { return true; }
			if (child == eControlChild.StackLabel) { return true; }
			
			break;

			case CardType.Item_Expedition_Reward:
	
			if (child == eControlChild.Prohibition) { return true; }		
			if (child == eControlChild.StackLabel) { return true; }

			break;

			case CardType.Item_Character_Inventory:
			case CardType.Item_Character_Inventory_ToolTip:

			if (child == eControlChild.Plus) { return true; }
			if (child == eControlChild.StackLabel) { return true; }	
		
			break;

			case CardType.Item_mail:

			if (child == eControlChild.StackLabel) { return true; }			
		
			break;

			case CardType.Item_Explore:

			if (child == eControlChild.Rumor) { return true; }
			if (child == eControlChild.StackLabel) { return true; }
			
			break;

			case CardType.Item_ExploreReward:

			if (child == eControlChild.Rumor) { return true; }
			if (child == eControlChild.StackLabel) { return true; }
			if (child == eControlChild.Intimacy) { return true; }			
			
			break;

			case CardType.Item_Reward:

			if (child == eControlChild.Prohibition) { return true; }	
			if (child == eControlChild.StackLabel) { return true; }

			break;

			case CardType.Item_Dungeon:

			if (child == eControlChild.Prohibition) { return true; }
			if (child == eControlChild.DungeonLevelUp) { return true; }
			if (child == eControlChild.StackLabel) { return true; }
			if (child == eControlChild.CharacterProduce) { return true; }
			
			break;

			case CardType.Item_DungeonOccupy:

			if (child == eControlChild.Prohibition) { return true; }
			if (child == eControlChild.DungeonLevelUp) { return true; }
			if (child == eControlChild.StackLabel) { return true; }
			
			break;
			
			case CardType.Item_HotTime:

			if (child == eControlChild.HotTime) { return true; }
			if (child == eControlChild.StackLabel) { return true; }

			break;
				
			case CardType.Item_Normal:

			if (child == eControlChild.StackLabel) { return true; }
			break;

            case CardType.Item_Auction_Sell:
			if (child == eControlChild.StackLabel) { return true; }
			break;

			case CardType.Item_Auction_Sell_BUY:				
			break;

            case CardType.Item_Sell_Selected:
			if (child == eControlChild.StackLabel) { return true; }
			break;

            case CardType.Item_Inventory_Selected:
			if (child == eControlChild.StackLabel) { return true; }
			break;

            case CardType.Item_EquipIventory_SelectItem:
			if (child == eControlChild.StackLabel) { return true; }
			break;

            case CardType.Item_SearchDrop:
                if (child == eControlChild.Rumor) { return true; }
                if (child == eControlChild.StackLabel) { return true; }
                if (child == eControlChild.DropInfo) { return true; }
                break;

                case CardType.Item_Report:
                if (child == eControlChild.StackLabel) { return true; }
                break;

            case CardType.Item_BossDrop:
			if (child == eControlChild.StackLabel) { return true; }
			break;

            case CardType.Item_RandomboxDrop:
			if (child == eControlChild.StackLabel) { return true; }
			break;

            case CardType.Item_Shop_ETC:
            if (child == eControlChild.StackLabel) { return true; }
            break;

            case CardType.Item_Shop_Image:
            break;

            case CardType.Item_Upgrade:
            case CardType.Item_Enchant:
            if (child == eControlChild.StackLabel) { return true; }
            if (child == eControlChild.Plus) { return true; }
            break;

            case CardType.Item_Upgrade_Select:
            if (child == eControlChild.StackLabel) { return true; }
            if (child == eControlChild.Select) { return true; }
            break;
            case CardType.Item_AgitSupportSelectItem:
                break;
            case CardType.Item_GeneralStore:
            if (child == eControlChild.StackLabel) { return true; }
            break;
            case CardType.Item_Invite_Sanctum:
                break;
            default:
			break;
		}

		return false;
	}

	/// <summary>
	/// Works only when the card has an `ItemSellDuplicate` component, the item's sale price is
	/// non-zero and `isValid` is true.
	/// </summary>
	protected override void duplicateCard(bool isValid, float scaleTime)
	{
		if( _data == null )
			return;

		Item targetItem = _data as Item;
		if( targetItem == null)
			return;

		ItemSellDuplicate duplicateState = this.gameObject.GetComponent<ItemSellDuplicate>();

		if (duplicateState != null && targetItem.getDesignData()._salePrice != 0 && isValid == true)
		{
			// `_validDuplicateCheck` makes the 1.1-scale copy and the scroll view's `Press(false)`
			// happen once, while `updateScale` runs on every qualifying call.
			if (_validDuplicateCheck == false)
			{
				_validDuplicateCheck = true;
				duplicateState.Copy(new Vector3(1.1f, 1.1f, 0));
				if (_ownerList != null)
					_ownerList.getScrollView().Press(false);
			}
			
			duplicateState.updateScale(scaleTime);
		}
	}
}
