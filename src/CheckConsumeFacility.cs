/*
 * Cost panel for facility production that also tracks owned items with enchanted or magic copies.
 * init fills conditions from the production's _needItemList. While the slots are drawn, the
 * overridden countItemSlot queues an item id when its full inventory count differs from the
 * GetItemCountNotEnchantMagic count. isEquipChoicePopup reports pending ids, and SelectEquip moves
 * an id from pending into the parallel result lists. check(craftCount) scales item and cash
 * requirements by the craft count.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckConsumeFacility : CheckConsume
{
	/// <summary>
	/// Ids still waiting for the player to choose a specific copy.
	/// </summary>
	List<int> _selectEquipList = new List<int>();
	/// <summary>
	/// Chosen ids and the matching item indexes, kept in parallel: the n-th id goes with the n-th
	/// index.
	/// </summary>
	List<int> _selectEquipResultIdList = new List<int>();
	List<long> _selectEquipResultIdxList = new List<long>();

    public CheckConsumeFacility()
    {
	}

    public void init(DesignProduction designProduction, PopupBase parentPopup)
	{
		clear();

		foreach( var item in designProduction._needItemList )
		{
			int itemType = item.Key;
			int itemValue = item.Value;

			if (itemType > 0 && itemValue > 0)
			{
				ItemConditionData conditionData = new ItemConditionData();
				conditionData._designItem = TableManager.Instance.GetDesignItem(itemType);
				conditionData._count = itemValue;

				_listItemCondition.Add(conditionData);
			}
		}

		updateItemCondition( parentPopup );
	}

    /// <summary>
    /// Also empties the selection lists, so a new init starts with nothing pending or chosen.
    /// </summary>
    protected override void clear()
	{
		base.clear();

		_selectEquipList.Clear();
		_selectEquipResultIdList.Clear();
		_selectEquipResultIdxList.Clear();
	}

    /// <summary>
    /// Works like the base check but scales by craftCount: cash is compared with _cashCondition ×
    /// craftCount, and each slot is checked at craftCount times its amount. For example, 3 crafts
    /// of a 20-unit item need 60. The gold threshold is not scaled.
    /// </summary>
    public eResult check(int craftCount)
	{
		if( _goldCondition > 0 &&
			Global.Instance._GameData._gold < _goldCondition )
		{
			return eResult.result_require_Gold;
		}
		
		if( _cashCondition > 0 &&
            (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash) < _cashCondition * craftCount)
		{
			return eResult.result_require_Cash;
		}
		
		if( _listItemCondition.Count > 0 )
		{
			for( int i = 1; i <= _listItemCondition.Count; i++ )
			{
				CheckConsume.eResult result = checkItemSlot( i, craftCount );
				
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
	/// Always false, so checkItemSlot counts enchanted or magic copies as well.
	/// </summary>
	public override bool checkEquipAttributeState( Item itemData )
	{
		return false;
	}

	/// <summary>
	/// Returns the full inventory count, unlike the base class.
	/// </summary>
	public override long countItemSlot( int slot )
	{
		if( slot < 1 )
		{
			return 0L;
		}
		
		ItemConditionData itemCondition = _listItemCondition[ slot-1 ];

		long count = Global.Instance.GetInventory().GetItemCount( itemCondition._designItem._index );
		
		long countEnchantMagic = Global.Instance.GetInventory().GetItemCountNotEnchantMagic( itemCondition._designItem._index );

		// A difference means some owned copies are enchanted or magic; the id is queued so the
		// player is asked which one to use. An id already pending or already chosen is not queued again.
		if( count != countEnchantMagic &&
		    !_selectEquipList.Contains( itemCondition._designItem._index ) &&
		    !_selectEquipResultIdList.Contains( itemCondition._designItem._index ) )
		{
			_selectEquipList.Add( itemCondition._designItem._index );
		}

		return count;
	}

	/// <summary>
	/// True while any queued id has not yet been resolved by SelectEquip.
	/// </summary>
	public bool isEquipChoicePopup()
	{
		return ( _selectEquipList.Count > 0 );
	}

	/// <summary>
	/// Appends the chosen id and index together so the result lists stay aligned, then removes the
	/// first matching id from the pending list.
	/// </summary>
	public void SelectEquip( int itemId, long itemIdx )
	{
		_selectEquipResultIdList.Add( itemId );
		_selectEquipResultIdxList.Add( itemIdx );

		int findId = _selectEquipList.FindIndex( (int data)=>
		                                        {
		                                        	return data.Equals( itemId );
		                                        });

		_selectEquipList.RemoveAt( findId );
	}

	/// <summary>
	/// The three getters return the live lists, so changes made by callers affect this panel.
	/// </summary>
	public List<int> GetSelectEquipList()
	{
		return _selectEquipList;
	}

	public List<int> GetSelectEquipResultIdList()
	{
		return _selectEquipResultIdList;
	}

	public List<long> GetSelectEquipResultIdxList()
	{
		return _selectEquipResultIdxList;
	}
}
