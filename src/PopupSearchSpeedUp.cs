/*
 * Lets the player spend stacked items or cash to shorten a world's remaining exploration turns.
 * InitPopup builds one card per item from the table plus a cash card keyed 2, wires the slider and
 * selects the first item. UpdateInformation works out, for the selected key, how many turns one
 * unit removes, how many the player owns and the most worth using. OnSliderChange and the
 * Plus/Minus buttons then keep _sellCountValue and the before/after labels in step. Message routes
 * clicks; "Speed" either sends a shorten request or, when no turns remain, schedules
 * OnResultExplore.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupSearchSpeedUp : PopupBase 
{
	private UIScrollView _scrollview = null;
	private UIGrid _grid = null;
	private World _world = null;
	
	/// <summary>
	/// Maps a design id, or 2 for the cash card, to its card object; Dictionary.Add throws on a
	/// repeated key, so the table list must not contain 2 or duplicates.
	/// </summary>
	private Dictionary<int, GameObject> _list = new Dictionary<int, GameObject>();
	
	private UILabel	_turnLeftBefore = null;
	private UILabel	_turnLeftAfter = null;
	private UILabel	_sellCount = null;
	private UISlider _sellCountSlider = null;
	private EventDelegate _buttonEvent = null;
	private string _sellCountFormat = string.Empty;
	/// <summary>
	/// Count the player has chosen; Message sends it with the shorten request.
	/// </summary>
	private int		_sellCountValue = 0;
	private int		_selectedItemId = 0;
	/// <summary>
	/// Turns removed by one unit of the selected item; 0 means no selection or no table entry.
	/// </summary>
	private int		_selectedShortenExplore = 0;
	private long	_selectedItemCount = 0;
	/// <summary>
	/// Upper bound for the slider: min(ceil(remaining / per-unit), owned).
	/// </summary>
	private int		_selectedMaxItemCount = 0;
	

	/// <summary>
	/// Set once a request starts; while true, Message ignores every button.
	/// </summary>
	public bool	_isResultExplore = false;
	
	public void InitPopup(int worldId)
	{
		_world = Global.Instance.GetInventory().GetWorld(worldId);

		_scrollview = transform.Find("ScrollView").GetComponent<UIScrollView>();
		_grid = _scrollview.transform.Find("Grid").GetComponent<UIGrid>();
		GameObject prefabObject = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		
		_list.Clear();
		int selectIndex = 0;
		
		GameObject newObj = null;
		ItemCard card = null;

		Item		itemData = null;
		List< DesignItem > itemDataList = TableManager.Instance.GetItemListFromDetailType( 6, 9 );
		foreach ( DesignItem idata in itemDataList )
		{
			newObj = NGUITools.AddChild(_grid.gameObject, prefabObject);
			newObj.name = string.Format( "{0}", idata._index );
			
			_list.Add(idata._index , newObj);
			card = newObj.GetComponent<ItemCard>();
            itemData				= new Item();
			itemData._designId		= idata._index;
			itemData._count			= Global.Instance.GetInventory().GetItemCount(idata._index);
			itemData._isCondition	= true;
			card.setCard( itemData, BaseCard.CardType.Item_Normal, false, null );
			
			// Keeps the first positive index seen, so the first table item starts selected.
			if (1 > selectIndex) selectIndex = idata._index;
		}
		// The cash card is appended after the table items, and its count is cash plus event cash.
		newObj = NGUITools.AddChild(_grid.gameObject, prefabObject);
		newObj.name = string.Format( "{0}", 2 );
		
		_list.Add( 2 , newObj );
		card = newObj.GetComponent<ItemCard>();
		itemData				= new Item();
		itemData._designId		= 2;
		itemData._count			= Global.Instance._GameData._cash + Global.Instance._GameData._eventCash;
		itemData._isCondition	= true;
		card.setCard( itemData, BaseCard.CardType.Item_Normal, false, null );
		
		// Card clicks reach Message, which treats any button whose parent is "Grid" as a
		// selection.
		SceneDirector.BuildButtonMessage(_grid.gameObject, this, "Message");
		
		// Only the table items are counted here; the cash card is not.
		if (1 < itemDataList.Count)
		{
			_grid.Reposition();
		}
		
		_scrollview.ResetPosition();
		
		// With fewer than 11 table items the cards fit, so scrolling is turned off.
		if(11 > itemDataList.Count)
		{
			_scrollview.enabled = false;
		}
		else
		{
			_scrollview.enabled = true;
		}
		
		
		// 남은 시간 표시
		Transform turnLeftGroup = transform.Find("TurnLeft");
		_turnLeftBefore = turnLeftGroup.Find("Before").GetComponent<UILabel>();
		_turnLeftAfter = turnLeftGroup.Find("After").GetComponent<UILabel>();
		
		// 현재 비용 표시
		_sellCount = transform.Find("Count").Find("Label").GetComponent<UILabel>();
		_sellCountFormat = TableManager.String( 51268 );
		
		// 슬라이드 세팅
		_sellCountSlider = transform.Find("Count").Find("Slider").GetComponent<UISlider>();
		// The delegate is kept in a field so handlers can remove it and add it back around their
		// own slider writes.
		_buttonEvent = new EventDelegate();
		_buttonEvent.Set(this, "OnSliderChange");
		_buttonEvent.parameters[0] = Util.MakeParameter(_sellCountSlider, typeof(UISlider));
		_sellCountSlider.onChange.Clear();
		_sellCountSlider.onChange.Add(_buttonEvent);
		
		// When the table gives no positive index, nothing is selected and the labels stay blank
		// until a card is clicked.
		if (0 < selectIndex) UpdateInformation(selectIndex);
	}

	
	/// <summary>
	/// Turns the slider position into a whole count and snaps the slider to it. Example: 100 turns
	/// left, 30 per unit, 5 owned gives max ceil(3.33) = 4; a value of 0.6 gives (int)2.4 = 2,
	/// clamped to [1,4], slider set to 0.5, and 100 - 60 = 40 turns after.
	/// </summary>
	private void OnSliderChange(UISlider slider)
	{
		int addMinutes = Global.Instance.GetInventory().GetExploreTurn( _world._worldId, _world._charIdx );
		// Remaining turns are total plus extra explore turns, minus turns already shortened, minus
		// the scheduler's elapsed turns, floored at 0.
		int remainTurn = (int)( _world._totalTurn + addMinutes - _world._shortenTurn - Scheduler.Instance._data._totalTurn );
		remainTurn = System.Math.Max( 0, remainTurn );
		
		if ( 0 < _selectedShortenExplore )
		{
			_selectedMaxItemCount = (int)System.Math.Ceiling( (double)remainTurn / (double)_selectedShortenExplore );
			_selectedMaxItemCount = (int)System.Math.Min( (long)_selectedMaxItemCount, _selectedItemCount );
		}
		
		_turnLeftBefore.text = string.Format( TableManager.String( 51301 ), remainTurn );
		// Detached so that setting slider.value below does not re-enter this handler.
		_sellCountSlider.onChange.Clear();
		
		int sellCount = 0;
		// With nothing owned the count stays 0, and the slider is parked at zero.
		if ( 0 < _selectedItemCount )
		{
			sellCount = (int)( _selectedMaxItemCount * slider.value );
			sellCount = System.Math.Min( _selectedMaxItemCount, sellCount );
			sellCount = System.Math.Max( 1, sellCount );
			slider.value = (float)sellCount / (float)_selectedMaxItemCount;
		}
		else
		{
			slider.value = 0.0f;
		}
		_sellCountSlider.onChange.Add(_buttonEvent);
		
		_sellCount.text = string.Format( _sellCountFormat, sellCount );
		_sellCountValue = sellCount;
		
		int afterTurn = remainTurn - (int)( _selectedShortenExplore * sellCount );
		afterTurn = System.Math.Max( 0, afterTurn );
		_turnLeftAfter.text = string.Format( TableManager.String( 51301 ), afterTurn );
	}
	
	
	public void UpdateInformation( int itemId = 0 )
	{
		// Re-reads the world so the shortened-turn total reflects any finished request.
		_world = Global.Instance.GetInventory().GetWorld( _world._worldId );
		
		// Clears the old highlight before the selection may change; an itemId of 0 keeps the
		// current one.
		SelectItem( false );
		if ( 0 != itemId ) _selectedItemId = itemId;
		
		// An unknown key resets every selection field and returns, leaving no card highlighted.
		if ( false == ExistItem( _selectedItemId ) )
		{
			_selectedItemId = 0;
			_selectedShortenExplore = 0;
			_selectedItemCount = 0;
			_selectedMaxItemCount = 0;
			return;
		}

		if ( 2 == _selectedItemId )
		{
			// Cash cost per unit comes from the game config value, adjusted through the union
			// calculation.
			_selectedShortenExplore = UnionManager.CalcUnionValue( int.Parse( TableManager.Instance.GetGameConfig("EXPLORE_COMPLETEPRICE") ), DesignUnionLevel.FunctionType.Search_Finish_Cost, 0 );
		}
		else
		{
			DesignItem _designItem = TableManager.Instance.GetDesignItem( _selectedItemId );
			if ( null != _designItem )
			{
				_selectedShortenExplore = _designItem._useFunctionValue;
			}
			else
			{
				_selectedShortenExplore = 0;
				// Only _selectedMaxItemCount is cleared here; _selectedItemCount is still read
				// below.
				_selectedMaxItemCount = 0;
			}
		}
		if ( 2 == _selectedItemId )
		{
			_selectedItemCount = Global.Instance._GameData._cash + Global.Instance._GameData._eventCash;
		}
		else
		{
			_selectedItemCount = Global.Instance.GetInventory().GetItemCount( _selectedItemId );
		}
		int addMinutes = Global.Instance.GetInventory().GetExploreTurn( _world._worldId, _world._charIdx );		
		int remainTurn = (int)( _world._totalTurn + addMinutes - _world._shortenTurn - Scheduler.Instance._data._totalTurn );
		remainTurn = System.Math.Max( 0, remainTurn );
		
		if ( 0 < _selectedShortenExplore )
		{
			_selectedMaxItemCount = (int)System.Math.Ceiling( (double)remainTurn / (double)_selectedShortenExplore );
			_selectedMaxItemCount = (int)System.Math.Min( (long)_selectedMaxItemCount, _selectedItemCount );
			// This always yields 1, so a new selection starts at the maximum count.
			_sellCountSlider.value = (float)_selectedMaxItemCount / (float)_selectedMaxItemCount;
		}

		// Called directly to recompute the count and labels from the new selection.
		OnSliderChange( _sellCountSlider );

		UpdateItemCount();
		SelectItem( true );
	}
	
	
	/// <summary>
	/// Turns the "On/Select" highlight of the selected card on or off; keys of 0 or below are
	/// skipped.
	/// </summary>
	private void SelectItem( bool actived )
	{
		GameObject selectObj = null;
		if ( 0 >= _selectedItemId ) return;

		if ( _list.TryGetValue( _selectedItemId, out selectObj ) )
		{
			selectObj.transform.Find( "On" ).Find( "Select" ).gameObject.SetActive( actived );
		}
	}
	
	
	/// <summary>
	/// Looks up the current _selectedItemId field in _list.
	/// </summary>
	private bool ExistItem( int selectedItemId )
	{
		GameObject obj = null;
		
		return _list.TryGetValue( _selectedItemId, out obj );
	}
	
	
	/// <summary>
	/// Re-reads every card's count from the inventory by its key and redraws it.
	/// </summary>
	private void UpdateItemCount()
	{
		if ( 0 == _list.Count ) return;

		foreach ( KeyValuePair< int, GameObject > listItem in _list )
		{
			GameObject obj = listItem.Value;

			ItemCard itemCard = obj.GetComponent<ItemCard>();

            Item item = itemCard._data as Item;
			item._count = Global.Instance.GetInventory().GetItemCount( listItem.Key );
			
			itemCard.setCard( item, BaseCard.CardType.Item_Normal, false, null );
		}
	}
	
	
	
	public override void Message(UIButton btn)
	{
		if (true == _isResultExplore)
		{
			return;
		}
			
		// Before closing, the search info popup, if open, refreshes its cash display.
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
            PopupSearchInfo popupScript = PopupManager.Instance.GetPopupScript<PopupSearchInfo>(PopupManager.PopupType.SearchInfo);
			if ( null != popupScript ) popupScript.UpdateUseCash();
			
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Speed"))
		{
			// Requires a chosen count of at least one and a real selection.
			if ( 1 > _sellCountValue || 1 > _selectedItemId )
			{
				InstanceMsg.Instance.AddMsg( 53503, InstanceMsg.Position.Top, 1.0f );
				return;
			}
			
			int addMinutes = Global.Instance.GetInventory().GetExploreTurn( _world._worldId, _world._charIdx );		
			int remainTurn = (int)( _world._totalTurn + addMinutes - _world._shortenTurn - Scheduler.Instance._data._totalTurn );
			remainTurn = System.Math.Max( 0, remainTurn );		
			// Only warns here; the flow still goes on to the result path below.
			if ( 1 > remainTurn )
			{
				InstanceMsg.Instance.AddMsg( 53585, InstanceMsg.Position.Top, 1.0f );
			}
			

			// A full inventory blocks the action, because the result may add items.
			if ( Global.Instance._GameData.isItemFull( 0 ) )
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53520), InstanceMsg.Position.Center, 1.0f);
				return;
			}

			// Set before either request so repeat clicks are ignored while waiting.
			_isResultExplore = true;
			if ( 1 > remainTurn )
			{
				// With no turns left, shortening is skipped and the result is requested after 1.5
				// seconds.
				Invoke( "OnResultExplore", 1.5f );
			}
			else
			{
				// Sends the chosen item id and count, with the world and character ids, to shorten
				// exploration.
				WWWShortenExploreWorld wwwShortenExploreWorld = WebConnector.Instance.Add< WWWShortenExploreWorld >();
				wwwShortenExploreWorld._inputParam._worldIdx = _world._idx;
				wwwShortenExploreWorld._inputParam._worldId = _world._worldId;
				wwwShortenExploreWorld._inputParam._charIdx = _world._charIdx;
				wwwShortenExploreWorld._inputParam._charId = _world._charId;
				wwwShortenExploreWorld._inputParam._itemId = _selectedItemId;
				wwwShortenExploreWorld._inputParam._itemCount = _sellCountValue;
				wwwShortenExploreWorld.Req();
			}
		}
		else if(btn.gameObject.name.Equals("Plus"))
		{
			// Nothing usable, so the slider is just zeroed. Otherwise the count goes up one,
			// capped at the maximum: 4 of 4 stays 4.
			if ( 0 >= _selectedMaxItemCount )
			{
				_sellCountSlider.value = 0.0f;
				return;
			}
			
			int sellCount = _sellCountValue;
			sellCount += 1;
			sellCount = System.Math.Min( _selectedMaxItemCount, sellCount );
			sellCount = System.Math.Max( 1, sellCount );

			_sellCount.text = string.Format( _sellCountFormat, sellCount );
			_sellCountValue = sellCount;

			int addMinutes = Global.Instance.GetInventory().GetExploreTurn( _world._worldId, _world._charIdx );		
			int remainTurn = (int)( _world._totalTurn + addMinutes - _world._shortenTurn - Scheduler.Instance._data._totalTurn );
			remainTurn = System.Math.Max( 0, remainTurn );

			int afterTurn = remainTurn - (int)( _selectedShortenExplore * sellCount );
			afterTurn = System.Math.Max( 0, afterTurn );
			
			_turnLeftAfter.text = string.Format( TableManager.String( 51301 ), afterTurn );
			
			// The listener is detached while the slider is synced so OnSliderChange does not
			// recompute the count.
			_sellCountSlider.onChange.Clear();
			_sellCountSlider.value = (float)sellCount / (float)_selectedMaxItemCount;
			_sellCountSlider.onChange.Add(_buttonEvent);
		}
		else if(btn.gameObject.name.Equals("Minus"))
		{
			if ( 0 >= _selectedMaxItemCount )
			{
				_sellCountSlider.value = 0.0f;
				return;
			}
			
			int sellCount = _sellCountValue;
			// Floors at 1, so Minus never reaches zero.
			sellCount -= 1;
			sellCount = System.Math.Min( _selectedMaxItemCount, sellCount );
			sellCount = System.Math.Max( 1, sellCount );

			_sellCount.text = string.Format( _sellCountFormat, sellCount );
			_sellCountValue = sellCount;

			int addMinutes = Global.Instance.GetInventory().GetExploreTurn( _world._worldId, _world._charIdx );		
			int remainTurn = (int)( _world._totalTurn + addMinutes - _world._shortenTurn - Scheduler.Instance._data._totalTurn );
			remainTurn = System.Math.Max( 0, remainTurn );
			
			int afterTurn = remainTurn - (int)( _selectedShortenExplore * sellCount );
			afterTurn = System.Math.Max( 0, afterTurn );
			
			_turnLeftAfter.text = string.Format( TableManager.String( 51301 ), afterTurn );
			
			_sellCountSlider.onChange.Clear();
			_sellCountSlider.value = (float)sellCount / (float)_selectedMaxItemCount;
			_sellCountSlider.onChange.Add(_buttonEvent);
		}
		else if(btn.transform.parent.name.Equals("Grid"))
		{
			// Card objects are named after their design id, so the name parses back to the key.
			int index = int.Parse(btn.name);
			UpdateInformation( index );
		}
	}
	
	
	/// <summary>
	/// Asks the server for the exploration result without spending cash.
	/// </summary>
	public void OnResultExplore()
	{
		WWWResultExploreWorld wwwResultExploreWorld = WebConnector.Instance.Add< WWWResultExploreWorld >();
		wwwResultExploreWorld._inputParam._worldIdx = _world._idx;
		wwwResultExploreWorld._inputParam._worldId = _world._worldId;
		wwwResultExploreWorld._inputParam._charIdx = _world._charIdx;
		wwwResultExploreWorld._inputParam._charId = _world._charId;
		wwwResultExploreWorld._inputParam._useCash = false;
		wwwResultExploreWorld.Req();
	}
	
	
	/// <summary>
	/// "Yes" opens the quick shop; the message box closes on any button.
	/// </summary>
	public void OnNotEnoughCash(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
            PopupQuickShopList.QuickShop(2);
		}
		
		MsgBox.Instance.Close(popupObj);
	}
}
