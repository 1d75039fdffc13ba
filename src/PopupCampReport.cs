/*
 * Shows the result of a camp's exploration. InitPopup draws the camp icon, name and level, and
 * shows the result count, in red once it reaches the level's inventory limit. It then sorts the
 * reported items, merges them by design id and fills the reward grid. Pressing OK after the camp's
 * end time sends a demolish request before the popup closes. OnDemolish either plays the demolish
 * effect, when the inventory no longer holds a camp for this world, or sends the same request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupCampReport : PopupBase
{
	
	private ItemCardToolTip _itemToolTip;
	
	private WorldCamp	_worldCamp;
	
	public void InitPopup( WorldCamp worldCamp, int resultCount, List<ItemReportTownPramOutPutData> resultItemList )
	{
		_worldCamp = worldCamp;
		
		_itemToolTip = gameObject.AddComponent<ItemCardToolTip>();
		// Adds this popup's panel depth plus 5 to the tooltip's own depth so the tooltip draws
		// above the popup.
		_itemToolTip._panelDepth = _itemToolTip._panelDepth + gameObject.GetComponent<UIPanel>().depth + 5;
		
		DesignWorldCamp designWorldCamp			= TableManager.Instance.GetDesignWorldCamp( worldCamp._campId );
		DesignWorldCampLevel.Level worldCampLevel	= TableManager.Instance.GetDesignWorldCampLevel( worldCamp._campId, worldCamp._level );
		
		Transform iconPosition		= transform.Find( "CampPosition" );
		GameObject campObject		= ResManager.GetObject( "Prefab/Object/", "Prefab_CampItem" );
		GameObject campInstantiate	= NGUITools.AddChild( iconPosition.gameObject, campObject );
		Transform campInfo			= campInstantiate.transform.Find( "CampIcon" );
		UISprite icon				= campInfo.GetComponentInChildren<UISprite>();
		icon.atlas					= ResManager.GetAtlas( designWorldCamp._folder, designWorldCamp._atlas );
		icon.spriteName				= designWorldCamp._image;
		
		UILabel label		= campInfo.Find( "Name" ).GetComponent<UILabel>();
		label.text			= TableManager.String( designWorldCamp._name );
		
		label				= campInfo.Find( "Lv" ).GetComponent<UILabel>();
		label.text			= string.Empty + worldCamp._level;
		
		label				= transform.Find( "Count" ).GetComponent<UILabel>();
		// Counts below the level's _inventory are shown plainly. At or above it they are wrapped
		// in NGUI color tags and show red, so a count of 1200 against a limit of 1000 appears as a
		// red "1,200".
		if( resultCount < worldCampLevel._inventory )
		{
			label.text		= string.Format("{0:N0}", resultCount );
		}
		else
		{
			label.text		= string.Format("[FF0000]{0:N0}[-]", resultCount );	
		}
		
		Dictionary<int, int> itemCounts = new Dictionary<int, int>();
		
		// Comparing next against first orders items by grade, highest first, and breaks ties by
		// index, highest first.
		resultItemList.Sort(delegate(ItemReportTownPramOutPutData first,ItemReportTownPramOutPutData next){
			DesignItem firstItem = TableManager.Instance.GetDesignItem(first._designId);
			DesignItem nextItem = TableManager.Instance.GetDesignItem(next._designId);
			
			int gradeResult = nextItem._grade.CompareTo(firstItem._grade);
			if(gradeResult == 0)
			{
				gradeResult = nextItem._index.CompareTo(firstItem._index);
			}
			
			return gradeResult;
		});
		
		// Sums counts per design id by removing an existing entry and adding it back with the new
		// total. For example, two rows of 3 and 5 for the same id become one entry of 8.
		foreach( ItemReportTownPramOutPutData data in resultItemList )
		{
			int value = 0;
			
			if( itemCounts.ContainsKey( data._designId ) )
			{
				itemCounts.TryGetValue( data._designId, out value );
				
				itemCounts.Remove( data._designId );
			}
			
			value += (int)data._count;
			
			itemCounts.Add( data._designId, value );
		}
		
		UpdateItemList( itemCounts );
	}

	
	/// <summary>
	/// The dictionary overload that InitPopup uses adds one card per merged design id and does not
	/// clear Grid first.
	/// </summary>
	private void UpdateItemList( Dictionary<int, int> itemList )
	{
		Transform listTransform = transform.Find("Reward").Find("ItemList").Find("Grid");
		
		GameObject itemCardObject = ResManager.GetObject( "Prefab/Object/", "Prefab_ItemCard" );
		
		foreach( KeyValuePair<int, int> data in itemList )
		{
			GameObject go = NGUITools.AddChild( listTransform.gameObject, itemCardObject );
			ItemCard itemCard = go.GetComponent<ItemCard>();
			Item rewardItem=new Item();
			rewardItem._designId = data.Key;
			rewardItem._count = data.Value;
			rewardItem._isCondition = true;
			itemCard.setCard( rewardItem, BaseCard.CardType.Item_Explore, false, _itemToolTip );
		}
	}
	
	/// <summary>
	/// This list overload adds one card per row without merging, and it also copies _isRumor, which
	/// the merged dictionary cannot carry.
	/// </summary>
	private void UpdateItemList( List<ItemReportTownPramOutPutData> itemList )
	{
		Transform listTransform = transform.Find("Reward").Find("ItemList").Find("Grid");
		
		GameObject itemCardObject = ResManager.GetObject( "Prefab/Object/", "Prefab_ItemCard" );
		
		foreach( ItemReportTownPramOutPutData data in itemList )
		{
			GameObject go = NGUITools.AddChild( listTransform.gameObject, itemCardObject );
			ItemCard itemCard = go.GetComponent<ItemCard>();
			Item rewardItem=new Item();
			rewardItem._designId = data._designId;
			rewardItem._count = data._count;
			rewardItem._isCondition = true;
			rewardItem._isRumor = data._isRumor;
			itemCard.setCard( rewardItem, BaseCard.CardType.Item_Explore, false, _itemToolTip );
		}
	}
	
	public override void Message( UIButton btn )
	{		
		if( btn.transform.name.Equals( "OK" ) )
		{
			DateTime time = DateTime.UtcNow.AddHours( 9.0 );
			TimeSpan ts = _worldCamp._endTime - time;
			
			// Zero or negative remaining time means the camp has ended. The request is sent only
			// if the world is still in the inventory, and the popup closes either way.
			if ( ts.TotalSeconds <= 0 )
			{
				World world = Global.Instance.GetInventory().GetWorld( _worldCamp._worldId );
				if (null !=world )
				{
					WWWDemolishWorldCamp req = WebConnector.Instance.Add<WWWDemolishWorldCamp>();

					req._inputParam._campId = _worldCamp._campId;
					req._inputParam._campIdx = _worldCamp._campIdx;
					req._inputParam._worldId = _worldCamp._worldId;
					req._inputParam._isReport = false;
					req._inputParam._worldIdx = world._idx;
					req._inputParam._isEndTime = false;
					
					req.Req();
				}
				
				PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.Close );
			}
			else
			{
				PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.Close );
			}
		}
		else if( btn.transform.name.Equals( "Close" ) )
		{
			PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.Close );
		}
	}
	
	public void OnDemolish( GameObject popupObj, UIButton btn )
	{
		// If the inventory no longer has a camp for this world, the effect popup plays and the box
		// closes without sending another request.
		if( null == Global.Instance.GetInventory().GetWorldCamp( _worldCamp._worldId ) )
		{
			PopupFXCampDemolish popupFX = PopupManager.Instance.Show<PopupFXCampDemolish>( PopupManager.PopupType.FX_CampDemolish, Define.PopupAnimation.Open, true );
			popupFX.InitPopup( _worldCamp._campId );
			
			MsgBox.Instance.Close( popupObj );
			
			return;
		}
		
		World world = Global.Instance.GetInventory().GetWorld( _worldCamp._worldId );
		
		if (null !=world )
		{
			WWWDemolishWorldCamp req = WebConnector.Instance.Add<WWWDemolishWorldCamp>();

			req._inputParam._campId = _worldCamp._campId;
			req._inputParam._campIdx = _worldCamp._campIdx;
			req._inputParam._worldId = _worldCamp._worldId;
			req._inputParam._isReport = false;
			req._inputParam._worldIdx = world._idx;
			req._inputParam._isEndTime = false;
			
			req.Req();
		}
		
		MsgBox.Instance.Close( popupObj );
	}
}
