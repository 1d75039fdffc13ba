/*
 * Base component for a cost panel. It holds the gold, cash and item amounts an action needs, shows
 * each required item in up to six slots under the ItemSet child, and checks them against the
 * player's gold, cash, currencies and inventory. Subclasses clear the conditions, fill
 * _listItemCondition and call updateItemCondition. That call merges duplicates, registers the
 * panel in the static _consumeScriptList and redraws the slot cards with a shortage flag and an
 * owned count. check reports the first shortfall, and the static refresh methods redraw every
 * registered panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckConsume : MonoBehaviour
{
	/// <summary>
	/// result_Completed means every requirement is covered; the other values name the first
	/// resource that falls short.
	/// </summary>
	public enum eResult : int
	{
		result_Completed = 0,
		result_require_Gold,
		result_require_Cash,
		result_require_Item,
		result_Size,
	}

	/// <summary>
	/// Panels that have drawn their slots, kept so the refresh methods can redraw them all. Entries
	/// are removed only when a refresh finds them destroyed.
	/// </summary>
	public static List<CheckConsume> _consumeScriptList = new List<CheckConsume>();

	/// <summary>
	/// One required item and its amount per action; entries for the same DesignItem are merged by
	/// checkDuplicate.
	/// </summary>
	protected class ItemConditionData
	{
		public DesignItem	_designItem;
		public long			_count;
	}

	/// <summary>
	/// Direct gold and cash requirements, tested by check before the item list; in this class they
	/// are only reset to zero by clear.
	/// </summary>
	protected long			_goldCondition;
	protected int			_cashCondition;
	protected List<ItemConditionData> _listItemCondition = new List<ItemConditionData>();

	Transform				_prefabItemCondition;

	/// <summary>
	/// Created on the parent popup each time updateItemCondition gets a popup, and passed to every
	/// slot card.
	/// </summary>
	ItemCardDropToolTip		_itemDropToolTip = null;

	/// <summary>
	/// Called at the start of each subclass init, so conditions from an earlier init don't carry
	/// over.
	/// </summary>
	protected virtual void clear()
	{
		_goldCondition = 0L;
		_cashCondition = 0;
		_listItemCondition.Clear();
	}

	/// <summary>
	/// multipleCount scales every shown amount; for example, a condition of 5 with multipleCount 3
	/// shows 15. Values below 1 are raised to 1.
	/// </summary>
	protected virtual void updateItemCondition(PopupBase parentPopup, int multipleCount = 1)
	{
		addCheckConsume( this );

		if( null != parentPopup )
		{
			_itemDropToolTip = parentPopup.gameObject.AddComponent<ItemCardDropToolTip>();
			// The tooltip's depth is raised by the popup panel's depth plus 5, so it is drawn
			// above the popup.
			_itemDropToolTip._panelDepth += parentPopup.gameObject.GetComponent<UIPanel>().depth+5;
		}

		// Merging first means each item type takes only one slot.
		checkDuplicate();

		_prefabItemCondition = transform;
		
		if( null == _prefabItemCondition )
		{
			return;
		}

		Transform tranItems = _prefabItemCondition.Find( "ItemSet" );
		if( null == tranItems )
		{
			return;
		}

		UIGrid uiGrid = _prefabItemCondition.Find( "ItemSet" ).GetComponent<UIGrid>();
		// Slots are children named "1" to "6", and missing ones are skipped. At most six
		// conditions are shown; any beyond the sixth get no card.
		for( int i=1; i<=6; i++ )
		{
			Transform trItemSlot = _prefabItemCondition.Find( "ItemSet" ).Find( i.ToString() );
			if( null == trItemSlot )
			{
				continue;
			}

			Transform trItem = trItemSlot.transform.Find( "ItemCard" );
			if( null == trItem )
			{
				// A slot without a card gets a new ItemCard child, named so that later redraws
				// find and reuse it.
				trItem = NGUITools.AddChild( trItemSlot.gameObject, ResManager.GetObject( "Prefab/Object/", "Prefab_ItemCard" ) ).transform;
				trItem.name = "ItemCard";
			}
			ItemCard itemCard = trItem.GetComponent<ItemCard>();
			// Slots beyond the end of the condition list are blanked with a null card.
			if( i > _listItemCondition.Count )
			{
				itemCard.setCard( null, BaseCard.CardType.Item_Normal );
				continue;
			}

			ItemConditionData itemCondition = _listItemCondition[i-1];
			if( multipleCount < 1 )
			{
				multipleCount = 1;
			}

			Item itemData = new Item();
			itemData._designId = itemCondition._designItem._index;
			itemData._count = itemCondition._count * multipleCount;
			itemData._isCondition = true;

			itemCard.setCard( itemData, BaseCard.CardType.Item_Check_Condition, false, _itemDropToolTip );
			// The card is marked as prohibited when the player can't cover the amount times
			// multipleCount; the owned count comes from countItemSlot.
			if( eResult.result_Completed == checkItemSlot( i, multipleCount ) )
			{
				itemCard.setProhibition( false, countItemSlot( i ) );
			}
			else
			{
				itemCard.setProhibition( true, countItemSlot( i ) );
			}
		}

		uiGrid.Reposition();
	}

	/// <summary>
	/// Merges conditions that share a DesignItem by adding the counts of all other matching entries
	/// into the first one, which is changed in place. Later matches are skipped because their key
	/// is already in tempDic. For example, A:3, B:1, A:2 becomes A:5 and B:1. Null entries are
	/// dropped.
	/// </summary>
	private void checkDuplicate()
	{
		if( _listItemCondition.Count < 1 )
		{
			return;
		}

		Dictionary<DesignItem, ItemConditionData> tempDic = new Dictionary<DesignItem, ItemConditionData>();

		for( int i = 0; i < _listItemCondition.Count; i++ )
		{
			ItemConditionData firstCondition = _listItemCondition[ i ];
			if( firstCondition == null )
			{
				continue;
			}

			if( tempDic.ContainsKey( firstCondition._designItem ) )
			{
				continue;
			}

			for( int k = 0; k < _listItemCondition.Count; k++ )
			{
				 if ( i != k )
				 {
					if( firstCondition._designItem == _listItemCondition[ k ]._designItem )
					{
						firstCondition._count += _listItemCondition[ k ]._count;
					}
				 }
			}
			
			tempDic.Add( firstCondition._designItem, firstCondition );
		}

		_listItemCondition.Clear();

		foreach( ItemConditionData itemCondition in tempDic.Values )
		{
			_listItemCondition.Add( itemCondition );
		}
	}

	/// <summary>
	/// Checks gold, then cash (regular plus event cash), then each item slot at a multiple of 1,
	/// and returns the first shortfall. A gold or cash result from a slot is passed through; any
	/// other miss becomes result_require_Item.
	/// </summary>
	public virtual eResult check()
	{
		if( _goldCondition > 0 &&
			Global.Instance._GameData._gold < _goldCondition )
		{
			return eResult.result_require_Gold;
		}

		if( _cashCondition > 0 &&
			(Global.Instance._GameData._cash + Global.Instance._GameData._eventCash) < _cashCondition )
		{
			return eResult.result_require_Cash;
		}

		if( _listItemCondition.Count > 0 )
		{
			for( int i = 1; i <= _listItemCondition.Count; i++ )
			{
				CheckConsume.eResult result = checkItemSlot( i );

				if( result == CheckConsume.eResult.result_require_Gold ||
					result == CheckConsume.eResult.result_require_Cash )
				{
					return result;
				}

				if( result != CheckConsume.eResult.result_Completed )
				{
					return CheckConsume.eResult.result_require_Item;
				}
			}
		}

		return CheckConsume.eResult.result_Completed;
	}

	/// <summary>
	/// slot is 1-based. The amount needed is craftCount times the condition count, for example 4 ×
	/// 250 = 1000. Index 1 is checked against gold, 2 against cash plus event cash, 207 against the
	/// guild's accumulated medals, and 201 to 210 against the currency numbered index minus 200.
	/// Any other index is checked against the summed counts of matching inventory items.
	/// </summary>
	public virtual eResult checkItemSlot( int slot, int craftCount = 1 )
	{
		if( slot < 1 )
		{
			return CheckConsume.eResult.result_require_Item;
		}

		if( craftCount < 1 )
		{
			craftCount = 1;
		}

		ItemConditionData itemCondition = _listItemCondition[ slot-1 ];
		long totalAmount = craftCount * itemCondition._count;

		if( itemCondition._designItem._index == 1 )
		{
			if( Global.Instance._GameData._gold < totalAmount )
			{
				return CheckConsume.eResult.result_require_Gold;
			}

			return CheckConsume.eResult.result_Completed;
		}
		else if( itemCondition._designItem._index == 2 )
		{
			if( (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash) < totalAmount )
			{
				return CheckConsume.eResult.result_require_Cash;
			}

			return CheckConsume.eResult.result_Completed;
		}
		else if( itemCondition._designItem._index == 207 )
		{
			if (Global.Instance._GameData._agit._dataGuild._accumMedal < totalAmount)
			{
				return CheckConsume.eResult.result_require_Item;
			}
			
			return CheckConsume.eResult.result_Completed;
		}
		else if (itemCondition._designItem._index > 200 && itemCondition._designItem._index < 211)
		{
			if (Global.Instance._GameData._currency.GetCurrency((Currency.eCurrency)(itemCondition._designItem._index - 200)) < totalAmount)
			{
				return CheckConsume.eResult.result_require_Item;
			}
			
			return CheckConsume.eResult.result_Completed;
		}

		long totalAmount2 = 0;
		foreach( BaseObject obj in Global.Instance.GetInventory().getItemList() )
		{
			Item item = obj as Item;

			if( itemCondition._designItem._index == item._designId )
			{
				// Items with design type 1 for which checkEquipAttributeState returns true are
				// left out of the sum.
				if( item.getDesignData()._type == 1 &&
					checkEquipAttributeState( item ) )
				{
					continue;
				}

				totalAmount2 += item._count;
			}
		}

		if( totalAmount2 < totalAmount )
		{
			return CheckConsume.eResult.result_require_Item;
		}

		return CheckConsume.eResult.result_Completed;
	}

	/// <summary>
	/// True when the item has an enchant level or a magic id above zero; checkItemSlot uses it to
	/// exclude such items.
	/// </summary>
	public virtual bool checkEquipAttributeState( Item itemData )
	{
		return ( (0 < itemData._enchantLevel) || (0 < itemData._magicId) );
	}

	/// <summary>
	/// Returns the owned amount shown on the slot card, taken from GetItemCountNotEnchantMagic;
	/// slot is 1-based, and a slot below 1 gives 0.
	/// </summary>
	public virtual long countItemSlot( int slot )
	{
		if( slot < 1 )
		{
			return 0L;
		}
		
		ItemConditionData itemCondition = _listItemCondition[ slot-1 ];

		long count = Global.Instance.GetInventory().GetItemCountNotEnchantMagic( itemCondition._designItem._index );

		return count;
	}

    /// <summary>
    /// Each panel is added at most once.
    /// </summary>
    public static void addCheckConsume(CheckConsume script)
    {
        if (!_consumeScriptList.Contains(script))
        {
            _consumeScriptList.Add(script);
        }
    }

    public static void refreshConsume()
    {
        // Loops over a copy so that removing destroyed panels doesn't break the loop. Unity's null
        // comparison treats a destroyed component as null. Live panels are redrawn without a popup
        // at a multiple of 1.
        foreach (CheckConsume script in new List<CheckConsume>(_consumeScriptList))
        {
            if (null != script)
            {
                script.updateItemCondition(null);
            }
            else
            {
                _consumeScriptList.Remove(script);
            }
        }
    }

    /// <summary>
    /// Same as refreshConsume, but every panel is redrawn with its amounts multiplied by
    /// multipleCount.
    /// </summary>
    public static void refreshMultipleConsume(int multipleCount = 1)
    {
        foreach (CheckConsume script in new List<CheckConsume>(_consumeScriptList))
        {
            if (null != script)
            {
                script.updateItemCondition(null, multipleCount);
            }
            else
            {
                _consumeScriptList.Remove(script);
            }
        }
    }
}
