/*
 * Shows one invite sanctum: its card, its material and product items, and its defending monsters,
 * with actions chosen by the viewer's role. InitPopup looks up the essence in the inventory,
 * creates the card once through InitPrefab, fills it from design data, and then calls InitItem and
 * InitDefenceMonster. Message handles the buttons. Cancel and Invite go through a two-button box
 * whose callbacks send the server request or open the friends popup, and close the box either way.
 */
using UnityEngine;

public class PopupInviteSanctumOccupy : PopupBase 
{
	/// <summary>
	/// Essence index set by InitPopup. CloseSanctum uses it for its lookups.
	/// </summary>
	public long _sanctumIdx;

	DesignEventEssenceInvite _designEventEssenceInvite;

	NewEssenceData _newEssenceData;

	ItemCardDropToolTip _itemCardDropToolTip;

	GameObject _sanctumCard;

	public NewEssenceData getEssenceData()
	{
		return _newEssenceData;	
	}

	public void InitPrefab()
	{
		// Runs only once per instance: the card and the tooltip component are created on the first
		// call only.
		if( null != _sanctumCard ) return;

		GameObject prefab = ResManager.GetObject( "World/", "Prefab_AreaSanctumCard2" );

		Transform tf = transform.Find("SanctumIcon");

		Util.RemoveChild( tf, true );

		_sanctumCard = NGUITools.AddChild( tf.gameObject, prefab );
		
		_itemCardDropToolTip = gameObject.AddComponent<ItemCardDropToolTip>();
		
		// Raises the tooltip depth by this panel's depth plus 5 so it draws above the popup. For
		// example, a panel depth of 10 adds 15 to the existing value.
		_itemCardDropToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;
	}
	
	public void InitPopup( long sanctumIdx )
	{
		_sanctumIdx = sanctumIdx;

		_newEssenceData = Global.Instance.GetInventory().GetEventEssence( _sanctumIdx );

		// When the inventory lacks this essence, the popup is left as it was.
		if( _newEssenceData == null ) return;

		InitPrefab();

		_designEventEssenceInvite = TableManager.Instance.getEventEssenceInvite( _newEssenceData._essenceId );
		
		UISprite sprite = _sanctumCard.transform.Find( "Sanctum" ).GetComponent<UISprite>();
		
		sprite.atlas = ResManager.GetAtlas( _designEventEssenceInvite._folder, _designEventEssenceInvite._atlas );
		
		sprite.spriteName = _designEventEssenceInvite._image;
		
		// Turns off the card's own button and collider, so this sanctum image does not respond to
		// taps here.
		sprite.gameObject.GetComponent<UIButton>().enabled = false;
		
		sprite.gameObject.GetComponent<BoxCollider>().enabled = false; 
		
		sprite = _sanctumCard.transform.Find( "JobIcon" ).GetComponent<UISprite>();
		
		NewEssenceData.StatType statType = (NewEssenceData.StatType)_newEssenceData._needStatType;
		
		switch( statType )
		{
		case NewEssenceData.StatType.Excavate:
			sprite.spriteName = "jobicon-excavate";
			break;
		case NewEssenceData.StatType.Produce:
			sprite.spriteName = "jobicon-manage";
			break;
		case NewEssenceData.StatType.Transport:
			sprite.spriteName = "jobicon-labor";
			break;
		}

		UILabel lbl = _sanctumCard.transform.Find( "Name" ).GetComponent<UILabel>();

		lbl.text = TableManager.String( _designEventEssenceInvite._name );
		
		lbl.gameObject.SetActive( true );
		
		lbl = _sanctumCard.transform.Find( "LV" ).GetComponent<UILabel>(); 
		
		lbl.text = string.Empty + _designEventEssenceInvite._level; 


		// Invite is offered only when no invite request data exists for this essence.
		transform.Find( "Invite" ).gameObject.SetActive( null == Global.Instance._GameData.FindEventEssenceInviteRequestData( _sanctumIdx ) );

		// Cancel and Occupy are shown only to users in the essence's user list.
		bool isMember = _newEssenceData.GetEventEssenceUser( Global.Instance._GameData._userId ) != null;

		transform.Find( "Cancel" ).gameObject.SetActive( isMember );

		transform.Find( "Occupy" ).gameObject.SetActive( isMember );

		InitItem();

		InitDefenceMonster();

		// A scenario check runs only when the design entry has a positive scenario id.
		if(_designEventEssenceInvite._scenario > 0) Scenario.CheckScenario(_designEventEssenceInvite._scenario, _newEssenceData._essenceId, null);
	}

	void InitDefenceMonster()
	{
		Transform tf = transform.Find( "BottomInfo" ).Find( "MonsterCardPosition" );

		UIGrid grid = tf.GetComponent<UIGrid>();

		// Clears existing cards from the grid before new ones are added below.
		Util.RemoveChild( tf, true );
		
		GameObject prefab = ResManager.GetObject( "Prefab/Object/", "Prefab_MonsterCard" );
		
		GameObject cardObject = null;
		
		MonsterCard card = null;
		
		DesignMonster monster = null;
		
		// One card per defending monster from design data; existing cards are removed first.
		foreach ( int id in _designEventEssenceInvite._defenseMonsterList )
		{
			cardObject = NGUITools.AddChild( grid.gameObject, prefab );
			
			cardObject.name = "SelectedCard";
			
			card = cardObject.GetComponent<MonsterCard>();
			
			monster = TableManager.Instance.GetMonster(id);
			
			card.setCard( monster, BaseCard.CardType.Monster_DugeonOccupy, false, null );
		}
		
		// Called after all cards are added so the grid lays them out.
		grid.Reposition();
	}

	/// <summary>
	/// Fills two item slots: the first shows the material type and amount from the essence data,
	/// the second the product type and amount from the design data.
	/// </summary>
	void InitItem()
	{
		Transform bottomTF = transform.Find("BottomInfo");
		
		GameObject prefab = ResManager.GetObject( "Prefab/Object/", "Prefab_ItemCard" );
		
		Transform tf = bottomTF.Find( "Resouce").Find( "ItemIconPosition1" );
		
		Util.RemoveChild( tf, true );
		
		Item materialItem = new Item();
		
		materialItem._designId = _newEssenceData._materialItemType;
		
		materialItem._count = _newEssenceData._materialItemValue;

		materialItem._isCondition = true;
		
		ItemCard card = NGUITools.AddChild( tf.gameObject, prefab ).GetComponent<ItemCard>();
		
		card.setCard( materialItem, BaseCard.CardType.Item_Invite_Sanctum, false, _itemCardDropToolTip );
		
		tf = bottomTF.Find( "Resouce").Find( "ItemIconPosition2" );
		
		Util.RemoveChild( tf, true );
		
		Item productItem = new Item();
		
		productItem._designId = _designEventEssenceInvite._makeItemType;
		
		productItem._count = _designEventEssenceInvite._makeItemValue;
		
		productItem._isCondition = true;
		
		card = NGUITools.AddChild( tf.gameObject, prefab ).GetComponent<ItemCard>();
		
		card.setCard( productItem, BaseCard.CardType.Item_Invite_Sanctum, false, _itemCardDropToolTip );
	}

	public override void Message( UIButton btn )
	{ 
		if( btn.gameObject.name.Equals( "Close" ) ) 
		{
			PopupManager.Instance.Close( gameObject , Define.PopupAnimation.Close );
		}
		else if( btn.gameObject.name.Equals( "Cancel" ) ) 
		{
			MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_Two , 106515 , CloseSanctum );
		}
		else if( btn.gameObject.name.Equals( "Occupy" ) ) 
		{
			PopupBattle popup = PopupManager.Instance.Show<PopupBattle>( PopupManager.PopupType.Battle, Define.PopupAnimation.Open, true );
			
			popup.InitPopupEventEssence( _newEssenceData._idx, _designEventEssenceInvite._defenseMonsterList, null );
		}
		else if( btn.gameObject.name.Equals( "Invite" ) ) 
		{ 
			if( getEssenceData() != null )
			{
				DesignEventEssenceInvite info = TableManager.Instance.getEventEssenceInvite( getEssenceData()._essenceId );

				if( info != null  )
				{
					int filledShareCount = 0;

					// Counts occupied share slots, where a user id above 0 means filled. With
					// three entries, two of them filled, and a maximum of 2, a notice is shown and
					// no invite dialog opens.
					for ( int j = 0; j < getEssenceData()._userList.Count; ++j ) 
						if( getEssenceData()._userList[j]._userId > 0 ) ++filledShareCount;

					if( filledShareCount >= info._maxCurrentShare )
					{
						InstanceMsg.Instance.AddMsg( 53769 , InstanceMsg.Position.Top , 1.0f );
						
						return;
					}
				}
			}

			MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_Two , 53766 , InviteSanctum );
		}
	}

	/// <summary>
	/// Only "Yes" sends a request; the dialog closes whatever was pressed.
	/// </summary>
	void CloseSanctum( GameObject popupObj , UIButton btn )
	{
		if( btn.gameObject.name.Equals( "Yes" ) )
		{
			NewEssenceData data = Global.Instance._GameData.FindEventEssenceInviteRequestData( _sanctumIdx );

			// With no invite request data for this essence, it is closed through its world entry.
			// Otherwise the invite is given up by request data index.
			if( data == null )
			{
				World  world = Global.Instance.GetInventory().GetWorldByEventEssenceIdx( _sanctumIdx );

				WWWCloseEventEssence www = WebConnector.Instance.Add<WWWCloseEventEssence>();
				
				www._inputParam._worldIdx = world._idx;
				
				www._inputParam._worldId = world._worldId;
				
				www._inputParam._eventEssenceIdx = _newEssenceData._idx;
				
				www._inputParam._eventEssenceId = _newEssenceData._essenceId;
				
				www._reqButton = btn;
				
				www.Req();
			}
			else
			{
				WWWGiveUpEventEssence www = WebConnector.Instance.Add<WWWGiveUpEventEssence>();
				
				www._inputParam._eventEssenceIdx = data._idx;
				
				www._reqButton = btn;
				
				www.Req();
			}
		}

		MsgBox.Instance.Close( popupObj );
	}

	/// <summary>
	/// On "Yes", opens the friends popup on the join tab; the dialog closes in either case.
	/// </summary>
	void InviteSanctum( GameObject popupObj , UIButton btn )
	{
		if( btn.gameObject.name.Equals( "Yes" ) )
		{
			PopupFriends popup = PopupManager.Instance.Show<PopupFriends>( PopupManager.PopupType.Friends, Define.PopupAnimation.Open, true );
			
			popup.InitPopup( PopupFriends.Tab.TabJoinEventEssence );
		}

		MsgBox.Instance.Close( popupObj );
	}
}
