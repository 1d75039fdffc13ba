using UnityEngine;

/// <summary>
/// Hands a card's Item to _delegate when its collider enters this trigger.
/// </summary>
public class ItemSellTrigger : MonoBehaviour
{
	public delegate void resultDelegate(Item item);

	/// <summary>
	/// 傳出自己的資料
	/// </summary>
	public resultDelegate	_delegate	= null;

	/// <summary>
	/// 進入特定範圍
	/// </summary>
	/// <param name="col"></param>
	void OnTriggerEnter(Collider col)
	{
		Log.Normal(col.gameObject.name);
		ItemCard card	= col.gameObject.GetComponent<ItemCard>();
		if(card != null && _delegate != null)
			_delegate((object)card._data as Item);
	}

	/// <summary>
	/// 離開特定範圍
	/// </summary>
	/// <param name="col"></param>
	void OnTriggerExit(Collider col)
	{
		Log.Normal(col.gameObject.name);
	}
}
