/*
 * On Awake, builds a placeholder card under this object, choosing the character, monster or item
 * card prefab by _objectType, then removes this component.
 */
using UnityEngine;

public class AttachObject : MonoBehaviour {

	public enum ObjectType
	{
		Character,
		Monster,
        Item,
	}

    public ObjectType _objectType;

	// Use this for initialization
	void Awake () {
		GameObject prefab = null;

		if(_objectType == ObjectType.Character)
		{
			// In BaseCard, null data makes getState false, so setCard puts the card in its Off
			// state.
			prefab = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
            GameObject element = NGUITools.AddChild(this.gameObject, prefab);
            CharacterCard script = element.GetComponent<CharacterCard>();
            script.setCard(null, BaseCard.CardType.Character_Normal);
		}
		else if(_objectType == ObjectType.Monster)
		{
			prefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
            GameObject element = NGUITools.AddChild(this.gameObject, prefab);
            MonsterCard script = element.GetComponent<MonsterCard>();
            script.setCard(null, BaseCard.CardType.Monster_Normal);
		}
        else if (_objectType == ObjectType.Item )
        {
            prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
            GameObject element = NGUITools.AddChild(this.gameObject, prefab);
            ItemCard script = element.GetComponent<ItemCard>();
            script.setCard(null, BaseCard.CardType.Item_Normal);
        }

		// The zero-delay Invoke defers removal until after Awake returns; Destroy(this) removes
		// only this component and leaves the GameObject and the new card child in place.
		Invoke("SelfDestroy", 0.0F);
	}

	private void SelfDestroy()
	{
		Destroy (this);
	}
}
