/*
 * Shows one world's camp and lets the player demolish it. InitPopup stores the world id, adds a
 * drop tooltip, places the camp prefab under CampIconPosition, and only then calls UpdatePopup,
 * because UpdatePopup finds that prefab by the name "Camp". UpdatePopup reloads the world and camp
 * from the inventory and their design rows from TableManager. It then fills the icon, level,
 * remaining-time, explore and capacity labels, binds the character card and rebuilds the item
 * grid. Buttons go through Message, and the demolish confirmation answers in OnNotDemolish, which
 * builds the request from the cached camp and world.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupCampInfo : PopupBase
{
	/// <summary>
	/// The world id is the only key kept between refreshes; every other cached field is reloaded
	/// from it each time UpdatePopup gets past its null checks.
	/// </summary>
	private int _worldId;
	
	private World _world;
	private DesignWorld _designWorld;
	private DesignWorldCamp _designWorldCamp;
	private DesignWorldCampLevel.Level _designWorldCampLevel;
	
	private ItemCardDropToolTip _itemToolTip;
	
	/// <summary>
	/// Created on the first UpdatePopup and reused afterward, so later refreshes only rebind its
	/// data.
	/// </summary>
	private CharacterCard _characterCard;
	
	private WorldCamp _worldCamp;
	
	public void InitPopup( int worldID )
	{
		_worldId = worldID;
		
		_itemToolTip = gameObject.AddComponent<ItemCardDropToolTip>();
		// Adds this popup's panel depth plus 5 to the tooltip's own depth so the tooltip draws
		// above the popup.
		_itemToolTip._panelDepth = _itemToolTip._panelDepth + gameObject.GetComponent<UIPanel>().depth + 5;
		
		Transform iconPosition		= transform.Find( "CampIconPosition" );
		GameObject campObject		= ResManager.GetObject( "Prefab/Object/", "Prefab_CampItem" );
		GameObject campInstantiate	= NGUITools.AddChild( iconPosition.gameObject, campObject );
		// The name must stay "Camp", since UpdatePopup reaches the icon through
		// CampIconPosition/Camp/CampIcon.
		campInstantiate.name = "Camp";
		
		UpdatePopup();
	}
	
	public void UpdatePopup()
	{
		_world = Global.Instance.GetInventory().GetWorld( _worldId );
		// When the world or the camp is missing, the refresh stops here and every label keeps its
		// previous text.
		if( null == _world )
			return;
		
		_worldCamp = Global.Instance.GetInventory().GetWorldCamp( _worldId );
		if( null == _worldCamp )
			return;
		
		_designWorld = TableManager.Instance.GetWorld( _world._worldId );
		_designWorldCamp = TableManager.Instance.GetDesignWorldCamp( _worldCamp._campId );
		_designWorldCampLevel = TableManager.Instance.GetDesignWorldCampLevel( _worldCamp._campId, _worldCamp._level );
		
		Transform iconPosition	= transform.Find( "CampIconPosition" );
		Transform campInfo		= iconPosition.Find( "Camp" ).Find( "CampIcon" );
		UISprite icon			= campInfo.GetComponentInChildren<UISprite>();
		icon.atlas				= ResManager.GetAtlas( _designWorldCamp._folder, _designWorldCamp._atlas );
		icon.spriteName			= _designWorldCamp._image;
		
		UILabel label	= campInfo.Find( "Name" ).GetComponent<UILabel>();
		label.text		= TableManager.String( _designWorldCamp._name );
		
		label			= campInfo.Find( "Lv" ).GetComponent<UILabel>();
		label.text		= string.Empty + _worldCamp._level;
		
		
		// The remaining time is _endTime minus the current UTC time shifted nine hours forward;
		// PopupCampReport applies the same shift when it checks whether the camp has ended.
		DateTime dtNow = DateTime.UtcNow.AddHours( 9.0 );
		
		label			= transform.Find( "TimeLimit" ).GetComponent<UILabel>();
		
		TimeSpan ts		= _worldCamp._endTime - dtNow;
		label.text		= Util.getStrCampRemainTime( ts );
		
		
		Transform infoLabels	= transform.Find( "InfoLabels" );
		
		UpdateRemainExplore();
		
		label			= infoLabels.Find("Count").GetComponent<UILabel>();
		label.text		= string.Format( TableManager.String( 51653 ), _designWorldCampLevel._exploreItemCount );
		
		// The capacity shown is the level's base _inventory, adjusted by CalcIndustryValue for the
		// Camp_Inventory function.
		int inventory = Global.Instance.GetInventory().CalcIndustryValue(_designWorldCampLevel._inventory,
		                                                                  DesignIndustry.FunctionType.Camp_Inventory,
		                                                                  0);
		
		label			= infoLabels.Find("MaxCount").GetComponent<UILabel>();
		label.text		= string.Format( TableManager.String( 51654 ), inventory );
		
		
		GameObject characterCardObject		= null;
		GameObject characterCardInstance	= null;
		// Only the first refresh builds the card and wires its click to SelectCharacterCard; later
		// refreshes skip this block and reuse _characterCard.
		if( null == _characterCard )
		{
			characterCardObject		= ResManager.GetObject( "Prefab/Object/", "Prefab_CharacterCard" );
			characterCardInstance	= NGUITools.AddChild( transform.Find( "CharacterCard" ).gameObject, characterCardObject );
			_characterCard			= characterCardInstance.GetComponent<CharacterCard>();
			
			SceneDirector.BuildButtonMessage( characterCardInstance, this, "SelectCharacterCard" );
		}
		
		Character data = Global.Instance.GetInventory().GetCharacterData( _worldCamp._characterIdx );
		
		_characterCard.setCard( data, BaseCard.CardType.Character_Camp_Selected, false, null );
		
		UpdateItemList();
	}
	
	private void UpdateRemainExplore()
	{
		
		Transform infoLabels	= transform.Find( "InfoLabels" );
		UILabel remainturnlabel = infoLabels.Find( "Time" ).GetComponent<UILabel>();
		
		// A character index above zero means a character is stationed; otherwise the turn label is
		// hidden.
		if( _worldCamp._characterIdx > 0 )
		{
			DesignWorld worldData	= TableManager.Instance.GetWorld( _worldId );
			int unionValue			= UnionManager.CalcUnionValue( _designWorldCampLevel._exploreTime, DesignUnionLevel.FunctionType.Camp_Turn, worldData._group);
			// Remaining turns are the world's _totalTurn plus the union-adjusted explore time,
			// minus the scheduler's total turn, floored at 0. For example, 100 + 12 - 105 gives 7,
			// while 100 + 12 - 120 gives -8 and shows 0.
			int remainturncount		= (int)((_world._totalTurn + unionValue) - Scheduler.Instance._data._totalTurn);
			remainturncount			= Mathf.Max( 0, remainturncount );
			remainturnlabel.text	= string.Format( TableManager.String( 51652 ), remainturncount, unionValue );
			remainturnlabel.gameObject.SetActive(true);
		}
		else
		{
			remainturnlabel.gameObject.SetActive(false);
		}
		
	}
	
	private void SelectCharacterCard( UIButton btn )
	{
		PopupCampCharacter popup =
		PopupManager.Instance.Show<PopupCampCharacter>( PopupManager.PopupType.CampCharacter, Define.PopupAnimation.Open, true );
		
		// Hands over the cached camp, so this only works after an UpdatePopup that got past its
		// null checks.
		popup.InitPopup( _worldCamp );
	}
	
	private void UpdateItemList()
	{
		Transform listTransform = transform.Find( "SearchItem" ).Find( "ItemSet" );
		
		ItemCard itemCard		= null;
		
		// The listed items are the explore rows of one explore type taken from this world's design
		// index.
		int exploreType			= TableManager.Instance.GetWorldRandomExploreTypeByIndex( _designWorld._index, 5 );
		List<DesignExplore> explplorItemList	= TableManager.Instance.GetExploreItemSameType( exploreType, 1 );
		
		// Clears the old cards first, so repeated refreshes do not stack duplicates.
		Util.RemoveChild( listTransform, true );
		
		GameObject itemCardObject = ResManager.GetObject( "Prefab/Object/", "Prefab_ItemCard" );
		
		foreach( DesignExplore data in explplorItemList )
		{
			// Rows with a zero _exploreIntimacyID get no card.
			if( data._exploreIntimacyID == 0 )
				continue;
			
			GameObject go = NGUITools.AddChild( listTransform.gameObject, itemCardObject );
			itemCard = go.GetComponent<ItemCard>();
			ItemCard itemcard = itemCard.GetComponent<ItemCard>();
			Item findItem=new Item();
			findItem._designId = data._id;
			findItem._count = data._count;
			findItem._isCondition = true;
			itemcard.setCard( findItem, BaseCard.CardType.Item_SearchDrop, false, _itemToolTip );
		}
		// Lays out the cards that were just added.
		listTransform.GetComponent<UIGrid>().Reposition();
	}
	
	public override void Message( UIButton btn )
	{		
		if( btn.transform.name.Equals( "Demolish" ) )
		{
			// Both branches open the same two-button box with OnNotDemolish as its handler; only
			// the message id changes, depending on whether the camp still holds items.
			if( _worldCamp._itemCount > 0 )
			{
				MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_Two, 53632, new MsgBox.PopupMessage( OnNotDemolish ) );
			}
			else
			{
				MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_Two, 53631, new MsgBox.PopupMessage( OnNotDemolish ) );
			}
		}
		else if( btn.transform.name.Equals( "Close" ) )
		{
			PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.Close );
		}
		else if( btn.transform.name.Equals( "OK" ) )
		{
			PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.Close );
		}
	}
	
	public void OnNotDemolish( GameObject popupObj, UIButton btn )
	{
		// Only "Yes" sends the request; the message box closes for any button.
		if( btn.gameObject.name.Equals( "Yes" ) )
		{
			WWWDemolishWorldCamp demolishCampData = WebConnector.Instance.Add<WWWDemolishWorldCamp>();

			demolishCampData._inputParam._campId = _worldCamp._campId;
			demolishCampData._inputParam._campIdx = _worldCamp._campIdx;
			demolishCampData._inputParam._worldId = _worldCamp._worldId;
			// Marks the request as a report when the camp still holds items.
			demolishCampData._inputParam._isReport = (_worldCamp._itemCount > 0);
			demolishCampData._inputParam._worldIdx = _world._idx;
			demolishCampData._inputParam._isEndTime = false;
			
			demolishCampData.Req();
		}
		
		MsgBox.Instance.Close( popupObj );
	}
}
