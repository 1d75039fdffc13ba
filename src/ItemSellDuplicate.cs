/*
 * Drags a copy of an item card under the finger and removes it again. Copy builds the duplicate
 * and greys the original, and is ignored until onClose clears _init. Each frame, Update passes the
 * first touch to updatePosition. That method starts a move animation once updateScale has brought
 * the copy to _endScale, and lets the copy follow the finger after EndAni fires. Releasing the
 * press gives the copy a kinematic Rigidbody and calls onClose 0.1 seconds later, which destroys
 * the copy and resets the shared fields.
 */
using UnityEngine;

public class ItemSellDuplicate : MonoBehaviour
{
	/// <summary>
	/// 複製新的卡片游標
	/// </summary>
	public GameObject	_child;

	/// <summary>
	/// 原本卡片游標
	/// </summary>
	public GameObject	_parent;

	/// <summary>
	/// Item卡片循環物件
	/// </summary>
	ItemCard	_card;

	/// <summary>
	/// 要收合出去的物品
	/// </summary>
	Rigidbody		_rigidBody;

	/// <summary>
	/// 道具資訊
	/// </summary>
	public Item		_data;

	/// <summary>
	/// 是否已經有新卡片
	/// </summary>
	public bool		_init		= false;

	/// <summary>
	/// 動畫變數
	/// </summary>
	bool			_isAni		= false;
	bool			_endAni		= false;

	/// <summary>
	/// 複製卡片Panel的深度
	/// </summary>
	public int		_panelDepth	= 100;

	/// <summary>
	/// 開始拖移時的位置
	/// </summary>
	Vector3			_initPos	= Vector3.zero;
	Vector3			_endScale	= Vector3.zero;

	/// <summary>
	/// 複製物件
	/// </summary>
	/// <param name="scale"></param>
	public void Copy(Vector3 scale)
	{
		// A card with no parent is skipped, and so is a second Copy before onClose has cleared
		// _init.
		if(transform.parent == null || _init == true)
			return;		// 此為選單物品類別的卡片, 不做複製卡片動作
		_init		= true;
		// Zero marks the drag start as not yet recorded, so updatePosition takes the copy's first
		// position as the start.
		_initPos	= Vector3.zero;
		_endScale	= scale;
		_card		= gameObject.GetComponent<ItemCard>();
		// The copy goes under a "PositionDuplicate" child found beside the owner list, then gets
		// the original's world position.
		GameObject copyCard = NGUITools.AddChild(_card._ownerList.transform.parent.Find("PositionDuplicate").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
		copyCard.name		= gameObject.name;							// 改成要複製的卡片名稱
		ItemCard newCard	= copyCard.GetComponent<ItemCard>();
		newCard._data		= _card._data;
		newCard.setCard(newCard._data, BaseCard.CardType.Item_Normal);	// 初始化複製的卡片資訊
		_child	= copyCard;												// 設定新產生的卡片游標
		_parent = gameObject;											// 設定原本的卡片游標
		_child.transform.position	= _parent.transform.position;		// 設定新游標的位置
		Util.setChildColor(_parent.transform.Find("On"), Color.gray);	// 設定原本游標為灰色
	}

	/// <summary>
	/// 游標拖曳
	/// </summary>
	void Update()
	{
		if(_child == null)
			return;
		if(_child.gameObject != null && Input.touchCount > 0)
		{
			Touch t		= Input.GetTouch(0);
			Vector3 dt	= t.position;
			updatePosition(dt);
		}
	}

	/// <summary>
	/// 更新縮放比例
	/// </summary>
	public void updateScale(float scaleTime)
	{
		if(_child == null)
			return;
		// Scales the copy between 1 and _endScale. With _endScale (0.8, 0.8) and scaleTime 0.5,
		// each axis is 1 + (-0.2 × 0.5) = 0.9. The z scale becomes 0, so the copy matches
		// _endScale in updatePosition only when _endScale.z is 0 and scaleTime reaches 1.
		_child.transform.localScale = new Vector3(1 + (_endScale.x - 1) * scaleTime, 1 + (_endScale.y - 1) * scaleTime);
	}

	/// <summary>
	/// 放開游標觸發
	/// </summary>
	/// <param name="isPressed"></param>
	void OnPress(bool isPressed)
	{
		if(_child == null)
			return;
		if(!isPressed)
		{
			_rigidBody	= _child.gameObject.GetComponent<Rigidbody>();
			if(_rigidBody == null)
			{
				// The added body has no gravity and is kinematic, so it does not move the copy,
				// and Unity still raises trigger events for it.
				_rigidBody	= _child.gameObject.AddComponent<Rigidbody>();
				_rigidBody.useGravity = false;
				_rigidBody.isKinematic = true;
			}
			Invoke("onClose", 0.1f);
		}
	}

	/// <summary>
	/// 關閉複製物件(強制關閉)
	/// </summary>
	public void InvokeClose()
	{
		Invoke("onClose", 0.1f);
	}

	/// <summary>
	/// 關閉複製卡片
	/// </summary>
	void onClose()
	{
		if(_child == null)
			return;
		if(_rigidBody != null)
			Destroy(_rigidBody);
		if(_child != null)
			Destroy(_child.gameObject);
		// onClose is only reached with _child set, so Copy has already set _card.
		if(_card._toolTipScript != null)
			_card._toolTipScript.forceBlock(false);		// 秀出角色資訊卡
		Util.setChildColor(_parent.transform.Find("On"), Color.white);						// 還原原本游標顏色
		_init		= false;
		_child		= null;
		_parent		= null;
		_endScale	= Vector3.zero;
		_card		= null;
		_isAni		= false;
		_endAni		= false;
	}

	/// <summary>
	/// 更新位置
	/// </summary>
	void updatePosition(Vector3 data)
	{
		Vector3 worldPos= UICamera.mainCamera.ScreenToWorldPoint(data);
		worldPos.z		= 0;

		// The copy's position on the first touch becomes the reference for the 0.15 drag
		// threshold.
		if(_initPos == Vector3.zero)
			_initPos	= _child.gameObject.transform.position;

		Vector3 dt	= _initPos - worldPos;
		float x		= Mathf.Abs(dt.x);
		float y		= Mathf.Abs(dt.y);

		// _isAni makes the animation start only once per copy. Any earlier Animation component is
		// removed so that only this clip is on the copy.
		if(_isAni == false && _endAni == false && _child.transform.localScale == _endScale)
		{
			Animation ani	= _child.GetComponent<Animation>();
			if(ani != null)
				Destroy(ani);
			ani				= _child.AddComponent<Animation>();
			ani.AddClip(ResManager.GetAnimationClip("Common/Animation/", "Ani_ItemSellMove"), "Ani_ItemSellMove");
			AnimationSequence anim = _child.AddComponent<AnimationSequence>();
			anim.PlaySequence("Ani_ItemSellMove", new AnimationSequence.AnimationSequenceDelegate(EndAni));
			_isAni			= true;
		}
		if(_endAni == true)
		{
			_child.gameObject.transform.position = worldPos;
		}

		// 開始拖曳
		if(x >= 0.15f || y >= 0.15f)
		{
			// Moving past 0.15 world units on either axis before the copy reaches _endScale or its
			// animation ends closes the copy. For example, dx 0.2 and dy 0 counts as a drag.
			if(_child.transform.localScale != _endScale && _endAni == false)
			{
				onClose();	// 太快移動讓物品縮不回去
			}
			else
			{
				_child.gameObject.transform.position = worldPos;
				if(_card._toolTipScript != null)
					_card._toolTipScript.forceBlock(true);		// 不秀出角色資訊卡
			}
		}
	}

	/// <summary>
	/// 結束動畫
	/// </summary>
	/// <param name="gobj"></param>
	void EndAni(GameObject gobj)
	{
		_endAni		= true;
	}
}
