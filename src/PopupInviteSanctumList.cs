/*
 * Runs a popup that lists up to three sanctum invite requests taken from the shared game data and
 * keeps their countdowns current. InitPopup must run first: it may ask the server for fresh
 * requests, builds the three fixed slots into _listItem, and then calls UpdateList to fill them.
 * UpdateList sets each slot to a countdown, an invite card, or a waiting placeholder, and
 * registers countdown labels in _blockTimeLabel. Update calls UpdateTime every ten seconds, and
 * UpdateTime rebuilds the list once any countdown runs out. Button handlers read request keys back
 * from GameObject names that UpdateList wrote.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupInviteSanctumList : PopupBase
{
	/// <summary>
	/// Seconds between countdown refreshes driven by Update.
	/// </summary>
	const float _refreshUpdateTime = 10f;
	/// <summary>
	/// Number of on-screen slots; slot keys in _listItem run from 1 to this value.
	/// </summary>
	const int _listCount = 3;

	/// <summary>
	/// Maps slot number to the slot position object, not to its "Info" child. UpdateList renames
	/// these objects to request keys so handlers can parse them back.
	/// </summary>
	Dictionary<int, GameObject> _listItem = new Dictionary<int, GameObject>();

	GameObject _prefabCard;

	System.DateTime _curTime;

	/// <summary>
	/// Keys whose countdown reached zero, gathered first by UpdateTime and then removed from game
	/// data.
	/// </summary>
	List<long> _destroyRequestList = new List<long>();

	/// <summary>
	/// Countdown labels keyed by request index; UpdateList rebuilds it and UpdateTime reads it.
	/// </summary>
	Dictionary<long, UILabel> _blockTimeLabel = new Dictionary<long, UILabel>();
	
	float _refreshTime = _refreshUpdateTime;

	void Update ()
	{
		// The timer is decremented and then topped up by the period rather than reset, so a late
		// frame keeps the cadence: at -0.3 it becomes 9.7.
		_refreshTime -= Time.deltaTime;

		if( _refreshTime <= 0 )
		{
			UpdateTime();

			_refreshTime += _refreshUpdateTime;
		}
	}
	
	/// <summary>
	/// Must run only once per instance, because a second call would Add duplicate slot keys to
	/// _listItem and throw.
	/// </summary>
	public void InitPopup()
	{
		_refreshTime = _refreshUpdateTime;

		// The same nine-hour offset on UtcNow is used in UpdateList and UpdateTime, so every
		// comparison against request times uses one clock.
		_curTime = System.DateTime.UtcNow.AddHours( 9 );

		// A new request list is fetched only when the last request time is at least 10000 ms old;
		// otherwise the cached list is shown as is.
		if( ( _curTime - Global.Instance._GameData._eventEssenceInviteRequestTime ).TotalMilliseconds >= 10000 )
		{
			WWWGetEventEssenceRequest www = WebConnector.Instance.Add<WWWGetEventEssenceRequest>();
			
			www.Req();
			
			PopupManager.Instance.Show<PopupInteractionWait> ( PopupManager.PopupType.InteractionWait );
		}

		_prefabCard = ResManager.GetObject( "World/", "Prefab_AreaSanctumCard2" );

		GameObject prefab = ResManager.GetObject( "Prefab/Object/", "Prefab_InviteSanctumListItem" );

		GameObject parent = null;

		GameObject obj = null;

		for ( int i = 1; i <= _listCount; ++i )
		{
			parent = transform.Find( "SanctumListItemPosition" + i ).gameObject;

			obj = NGUITools.AddChild( parent, prefab );

			// Named "Info" so UpdateList and AddNewEssenceProduction can find it with
			// transform.Find.
			obj.name = "Info";

			obj.SetActive( false );

			// Buttons inside the item route to SelectListItem, which reads the request key from
			// the slot two levels up.
			SceneDirector.BuildButtonMessage( obj, this, "SelectListItem" );

			_listItem.Add( i, parent );
		}

		UpdateList();
	}

	public void UpdateList()
	{
		int idx = 1;

		_blockTimeLabel.Clear();

		_destroyRequestList.Clear();

		_curTime = System.DateTime.UtcNow.AddHours( 9 );

		GameObject listItem = null;

		Transform waiting = null;

		Transform timeLeft = null;

		Transform info = null;

		UILabel lbl = null;

		UISprite sprite = null;

		GameObject card = null;

		foreach ( EventEssenceRequestData e in Global.Instance._GameData._eventEssenceInviteRequestList.Values )
		{
			// Skips entries whose block time has passed and whose other user id is below 1.
			// Skipped entries use up no slot.
			if( _curTime > e._blockTime && e._otherUserId < 1 ) continue;
			 
			_listItem.TryGetValue( idx, out listItem );

			// Later handlers parse this name back into a long request key.
			listItem.name = e._idx.ToString();
			
			waiting = listItem.transform.Find( "WatingInvite" );

			timeLeft = listItem.transform.Find( "TimeLeft" );

			info = listItem.transform.Find( "Info" );

			waiting.gameObject.SetActive( false );

			info.gameObject.SetActive( false );

			timeLeft.gameObject.SetActive( false );

			// A still-blocked request shows only the countdown. Its label is registered so
			// UpdateTime can refresh it.
			if( _curTime < e._blockTime )
			{
				timeLeft.gameObject.SetActive( true );

				_blockTimeLabel.Add( e._idx, timeLeft.Find( "TimeLabel" ).GetComponent<UILabel>() );
			}
			else
			{
				// When the essence data is missing, the entry is dropped without advancing idx.
				// The slot was already renamed and blanked, so the next entry or the trailing
				// placeholder loop overwrites it.
				if( Global.Instance._GameData.FindEventEssenceInviteRequestData( e._eseenceIdx ) == null ) continue;

				info.gameObject.SetActive( true );

				NewEssenceData ne = Global.Instance._GameData.FindEventEssenceInviteRequestData( e._eseenceIdx );

				NewEssenceUser usr = ne.GetEventEssenceUser( Global.Instance._GameData._userId );

				DesignEventEssenceInvite das = TableManager.Instance.getEventEssenceInvite( ne._essenceId );

				#region public
				lbl = info.Find( "Name" ).GetComponent<UILabel>();
				
				lbl.text = string.Format( TableManager.String( 110025 ), e._otherUserName );

				Transform tf = info.transform.Find( "SanctumCardPosition" );
				
				// Clears the card from any earlier refresh so repeated UpdateList calls do not
				// stack cards.
				Util.RemoveChild( tf, true );

				card = NGUITools.AddChild( tf.gameObject, _prefabCard );

				// EventEssenceMessage reads the request key from this name through the button's
				// parent.
				card.name = e._idx.ToString();
				
				sprite = card.transform.Find( "Sanctum" ).GetComponent<UISprite>();

				sprite.atlas = ResManager.GetAtlas( das._folder, das._atlas );

				sprite.spriteName = das._image;

				sprite = card.transform.Find( "JobIcon" ).GetComponent<UISprite>();

				NewEssenceData.StatType statType = (NewEssenceData.StatType)ne._needStatType;

				// Stat types other than these three keep the icon set in the prefab.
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
				
				lbl = card.transform.Find( "Name" ).GetComponent<UILabel>();

				lbl.text = TableManager.String( das._name );

				lbl.gameObject.SetActive( true );

				lbl = card.transform.Find( "LV" ).GetComponent<UILabel>();
				
				lbl.text = string.Empty + das._level;
				#endregion

				// Once a request is accepted, its Accept and Reject buttons are hidden. The
				// in-progress label and reward state appear only if the current user is in the
				// essence's user list.
				if( e._isAccept )
				{
					info.Find( "Accept" ).gameObject.SetActive( false );

					info.Find( "Reject" ).gameObject.SetActive( false );
					
					if( usr != null )
					{
						info.Find( "IngLabel" ).gameObject.SetActive( true );
						
						Transform touch = card.transform.Find( "RewardTouch" );

						Transform noReward = card.transform.Find( "NoReward" );


						DesignItem item = TableManager.Instance.GetDesignItem( ne._makeItemType );
						
						sprite = touch.Find( "Icon" ).GetComponent<UISprite>();
						
						sprite.atlas = ResManager.GetAtlas( item._folder, item._atlas );
						
						sprite.spriteName = item._image;
						
						// Collectable essence shows the reward button. Otherwise the no-reward
						// marker appears only when the make count equals the design count or the
						// limit time has passed.
						if( usr._getEssence > 0 )
						{
							touch.gameObject.SetActive( true );

							noReward.gameObject.SetActive( false );
						}
						else
						{
							touch.gameObject.SetActive( false );

							if( ne._makeCount == das._makeCount || _curTime > ne.LIMIT_TIME )
							{
								noReward.gameObject.SetActive( true );
							}
							else
							{
								noReward.gameObject.SetActive( false );
							}
						}
					}
					else
					{
						info.Find( "IngLabel" ).gameObject.SetActive( false );
					}
				}
				else
				{
					info.Find( "Accept" ).gameObject.SetActive( true );

					info.Find( "Reject" ).gameObject.SetActive( true );

					info.Find( "IngLabel" ).gameObject.SetActive( false );
				}
				
				// The overlay is shown only in the Completed state.
				card.transform.Find( "NotOccupy" ).gameObject.SetActive( ne._essenceState == (int)ProtocolUtil.InviteEventEssenceState.Completed ? true : false );
				
				// Every button on the card, picked out by name, goes to EventEssenceMessage.
				SceneDirector.BuildButtonMessage( card, this, "EventEssenceMessage" );
			}
			
			++idx;
			
			// Stops after filling three slots, so extra requests are not shown.
			if( idx > _listCount ) break;
		}

		// Any unfilled slots become waiting placeholders. For example, one shown request leaves
		// idx at 2, so slots 2 and 3 wait.
		for ( int i = idx; i <= _listCount; ++i )
		{
			_listItem.TryGetValue( i, out listItem );

			listItem.transform.Find( "WatingInvite" ).gameObject.SetActive( true );

			listItem.transform.Find( "TimeLeft" ).gameObject.SetActive( false );

			listItem.transform.Find( "Info" ).gameObject.SetActive( false );
		}

		// Fills the countdown labels right away instead of waiting up to ten seconds for the first
		// Update tick.
		UpdateTime();
	}

	void UpdateTime()
	{
		_destroyRequestList.Clear();

		System.DateTime curTime = System.DateTime.UtcNow.AddHours( 9 );

		foreach ( KeyValuePair<long, UILabel> KeyValue in _blockTimeLabel )
		{
			// Requests no longer in game data are left alone here. Their labels stay until the
			// next UpdateList clears the dictionary.
			EventEssenceRequestData data = Global.Instance._GameData.FindEventEssenceInviteRequest( KeyValue.Key );

			if( data != null )
			{
				System.TimeSpan span = data._blockTime - curTime;

				if( span.TotalMilliseconds > 0 )
				{
					// Shows whole minutes, truncated: 90 seconds left displays as 1.
					KeyValue.Value.text = string.Format( TableManager.String( 110024 ), (int)span.TotalMinutes );
				}
				else
				{
					_destroyRequestList.Add( KeyValue.Key );
				}
			}
		}

		// Removal happens after the label loop, once all expired keys are known.
		foreach ( long key in _destroyRequestList ) Global.Instance._GameData.RemoveEventEssenceInviteRequest( key );

		// A rebuild is needed only when something was removed. It is scheduled through Invoke
		// rather than called inline.
		if( _destroyRequestList.Count > 0 ) Invoke( "UpdateList", 0.0f );
	}

	/// <summary>
	/// Plays a reward animation on each visible card whose request points at the essence index
	/// given.
	/// </summary>
	public void AddNewEssenceProduction( long requestDataIdx, int itemID, long count )
	{
		foreach ( GameObject listItem in _listItem.Values )
		{
			Transform info = listItem.transform.Find( "Info" );

			// Slots with an inactive Info are skipped. This also avoids parsing slot names that
			// UpdateList never replaced with a request key.
			if( !info.gameObject.activeInHierarchy ) continue;

			long key = long.Parse( listItem.name );

			EventEssenceRequestData e = Global.Instance._GameData.FindEventEssenceInviteRequest( key );
			
			if( e == null ) continue;
			
			if( e._eseenceIdx != requestDataIdx ) continue;
			
			// Assumes the card added by UpdateList is the only child of the card position.
			Transform card = info.Find( "SanctumCardPosition" ).GetChild( 0 );
			
			Transform tf = card.transform.Find( "RewardPosition" );
			
			Util.RemoveChild( tf, true );
			
			DesignItem design = TableManager.Instance.GetDesignItem( itemID );

			GameObject obj = NGUITools.AddChild( tf.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ExpeditionVisitorReward") );

			// Moves the reward effect under the popup itself, out of the card's hierarchy.
			obj.transform.parent = transform;
			
			UISprite sprite = obj.transform.Find("Reward").Find("Icon").GetComponent<UISprite>();
			
			sprite.atlas = ResManager.GetAtlas( design._folder, design._atlas );
			
			sprite.spriteName = design._image; 
			
			UILabel txt = obj.transform.Find("Reward").Find("Label").GetComponent<UILabel>();

			// The count is cast to int and shown with group separators and a leading plus.
			txt.text = string.Format( "+{0:N0}", (int)count );
			
			AnimationSequence seq = obj.transform.Find("Reward").gameObject.AddComponent<AnimationSequence>();

			seq.PlaySequence("Ani_ExpeditionVisitorReward", 0.1f, EndAni);
		}
	}

	/// <summary>
	/// Animation callback: destroys the parent of the object it receives.
	/// </summary>
	void EndAni(GameObject obj)
	{
		Destroy(obj.transform.parent.gameObject);
	}

	void SelectListItem(UIButton btn)
	{
		// The button sits under "Info", whose parent is the slot that UpdateList renamed to the
		// request key.
		long key = long.Parse( btn.transform.parent.parent.name );

		if( btn.gameObject.name.Equals( "Accept" ) )
		{
			EventEssenceRequestData e = Global.Instance._GameData.FindEventEssenceInviteRequest( key );

			// Accepting needs a known request with an essence index of at least 1; otherwise
			// nothing is sent.
			if( e == null || e._eseenceIdx < 1 ) return;

			WWWAcceptEventEssence www = WebConnector.Instance.Add<WWWAcceptEventEssence>();
			
			www._inputParam._requestIdx = key;

			www._inputParam._eventEssenceIdx = e._eseenceIdx;

			www._reqButton = btn;
			
			www.Req();
		}
		else if( btn.gameObject.name.Equals( "Reject" ) )
		{
			WWWRejectEventEssence www = WebConnector.Instance.Add<WWWRejectEventEssence>();
			
			www._inputParam._requestIdx = key;
			
			www._reqButton = btn;
			
			www.Req();
		}
	}

	void EventEssenceMessage( UIButton btn )
	{
		// The button's parent is the card that UpdateList named with the request key.
		long key = long.Parse( btn.transform.parent.name );

		EventEssenceRequestData e = null;

		NewEssenceData ne = null;

		e = Global.Instance._GameData.FindEventEssenceInviteRequest( key );

		if( e != null ) ne = Global.Instance._GameData.FindEventEssenceInviteRequestData( e._eseenceIdx );

		// Does nothing unless both the request and its essence data are still in game data.
		if( ne == null ) return;

		if( btn.gameObject.name.Equals( "Sanctum" ) )
		{
			WWWGetEventEssenceDetail www = WebConnector.Instance.Add<WWWGetEventEssenceDetail>();
			
			www._inputParam._eventEssenceIdx = ne._idx;

			www._reqButton = btn;

			www.isCreateIndicator = true;
			
			www.Req();
		}
		else if( btn.gameObject.name.Equals( "RewardTouch" ) )
		{
			// For the reward button, Making and Occupied both request production, Completed
			// requests detail, and any other state sends nothing.
			if( ne._essenceState == (int)ProtocolUtil.InviteEventEssenceState.Making )
			{
				WWWGetEventEssenceProduction www = WebConnector.Instance.Add<WWWGetEventEssenceProduction>();
				
				www._inputParam._eventEssenceIdx = ne._idx;

				www._inputParam._eventEssenceId = ne._essenceId;
				
				www._reqButton = btn;
				
				www.Req();
			}
			else if( ne._essenceState == (int)ProtocolUtil.InviteEventEssenceState.Completed )
			{
				WWWGetEventEssenceDetail www = WebConnector.Instance.Add<WWWGetEventEssenceDetail>();
				
				www._inputParam._eventEssenceIdx = ne._idx;
				
				www._reqButton = btn;
				
				www.isCreateIndicator = true;
				
				www.Req();
			}
			else if( ne._essenceState == (int)ProtocolUtil.InviteEventEssenceState.Occupied )
			{
				WWWGetEventEssenceProduction www = WebConnector.Instance.Add<WWWGetEventEssenceProduction>();
				
				www._inputParam._eventEssenceIdx = ne._idx;
				
				www._inputParam._eventEssenceId = ne._essenceId;
				
				www._reqButton = btn;
				
				www.Req();
			}
		}
		else if( btn.gameObject.name.Equals( "NoReward" ) )
		{
			WWWCloseInviteEventEssence www = WebConnector.Instance.Add<WWWCloseInviteEventEssence>();

			www._inputParam._eventEssenceIdx = ne._idx;

			www._reqButton = btn;

			www.Req();
		}
		else if( btn.gameObject.name.Equals( "NotOccupy" ) )
		{
			WWWGetEventEssenceDetail www = WebConnector.Instance.Add<WWWGetEventEssenceDetail>();
			
			www._inputParam._eventEssenceIdx = ne._idx;
			
			www._reqButton = btn;
			
			www.isCreateIndicator = true;
			
			www.Req();
		}
	}

	/// <summary>
	/// Only the Close button is handled here; list buttons go to SelectListItem and
	/// EventEssenceMessage.
	/// </summary>
	public override void Message( UIButton btn )
	{ 
		if( btn.gameObject.name.Equals( "Close" ) ) 
		{
			PopupManager.Instance.Close( gameObject , Define.PopupAnimation.Close );
		}
	}
}
