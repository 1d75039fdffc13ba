/*
 * Plays the enchant result effect for one character or monster. InitPopup builds three cards: the
 * base card at its level before the enchant, the material card or a placeholder, and the result
 * card at its current level. After a short delay it plays a sequence animation. When that ends,
 * AnimationEnd removes the consumed material from the inventory, refreshes whichever list popup is
 * open, advances the world effect queue and closes this popup. The eType given to InitPopup is
 * kept in _type and decides the card prefab and which inventory and popup AnimationEnd works on.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupFXCharacterEnchant : PopupBase
{
	public enum eType
	{
		character,
		monster,
	}

	private BaseCard _baseCard;
	private BaseCard _materialCard;
	private BaseCard _afterCard;
	private eType _type;
	private List<long> _materialIdxList;

	public PopupFXCharacterEnchant()
	{

	}

	/// <summary>
	/// baseIdx and materialIdx are inventory indices; a materialIdx of zero or less means no
	/// material card is built.
	/// </summary>
	public void InitPopup(eType type, long baseIdx, long materialIdx )
	{
		_type = type;

		GameObject prefab = null;
		Transform left = transform.Find ("center_axis").Find ("Prefab_CharacterCard_L");
		Transform right = transform.Find ("center_axis").Find ("Prefab_CharacterCard_R");
		Transform center = transform.Find ("center_axis").Find ("Prefab_CharacterCard_Result");
		if (type == eType.character) 
		{
			prefab = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard" );
			_baseCard = NGUITools.AddChild(left.gameObject, prefab).GetComponent<CharacterCard>();
			_afterCard = NGUITools.AddChild(center.gameObject, prefab).GetComponent<CharacterCard>();
			_baseCard._data = Global.Instance._GameData._inventory.GetCharacterData (baseIdx).Copy();
			_afterCard._data = (_baseCard._data as Character).Copy();

			// The result card keeps the level read from the inventory, so lowering the base card
			// by one shows the level before the enchant; e.g. inventory level 4 shows 3 on the
			// left and 4 in the middle.
			_baseCard._data._enchantLevel--;

			_baseCard.setCard(_baseCard._data,BaseCard.CardType.Character_Enchant_Selected);
			_afterCard.setCard(_afterCard._data,BaseCard.CardType.Character_Enchant_Selected);


			if( materialIdx > 0 )
			{
				_materialCard = NGUITools.AddChild(right.gameObject, prefab).GetComponent<CharacterCard>();
				_materialCard._data = Global.Instance._GameData._inventory.GetCharacterData (materialIdx);
				_materialCard.setCard(_materialCard._data,BaseCard.CardType.Character_Enchant_Selected);
			}
			else
			{
				// With no material, the right slot gets a placeholder enchant card prefab that is
				// not bound to data, and _materialCard is left unset, so AnimationEnd removes
				// nothing.
				NGUITools.AddChild(right.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterEnchantCard" ));
			}
		}
		else if (type ==  eType.monster)
		{
			prefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard" );
			_baseCard = NGUITools.AddChild(left.gameObject, prefab).GetComponent<MonsterCard>();
			_afterCard = NGUITools.AddChild(center.gameObject, prefab).GetComponent<MonsterCard>();
			_baseCard._data = Global.Instance._GameData._inventory.GetMonsterData (baseIdx).Copy();
			_afterCard._data = (_baseCard._data as Monster).Copy();
			_baseCard._data._enchantLevel--;

			_baseCard.setCard(_baseCard._data,BaseCard.CardType.Monster_Enchant_Selected);
			_afterCard.setCard(_afterCard._data,BaseCard.CardType.Monster_Enchant_Selected);


			if( materialIdx > 0 )
			{
				_materialCard = NGUITools.AddChild(right.gameObject, prefab).GetComponent<MonsterCard>();
				_materialCard._data = Global.Instance._GameData._inventory.GetMonsterData (materialIdx);
				_materialCard.setCard(_materialCard._data,BaseCard.CardType.Monster_Enchant_Selected);
			}
			else
			{
				NGUITools.AddChild(right.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterEnchantCard" ));
			}
		}
		
		// Invoke finds the method by name, so renaming playAni means changing this string; the
		// animation starts 0.3 seconds after setup.
		Invoke ("playAni", 0.3f);
	}
	
	private void playAni()
	{
		AnimationSequence anim = gameObject.AddComponent<AnimationSequence>();
		anim.PlaySequence("Ani_CharacterEnchant2", new AnimationSequence.AnimationSequenceDelegate(AnimationEnd));
	}
	
	/// <summary>
	/// Called by the AnimationSequence once the sequence ends; material removal happens only here,
	/// after the effect has played.
	/// </summary>
	private void AnimationEnd(GameObject obj)
	{
		if( _type == eType.character )
		{
			if (_materialCard != null && _materialCard._data != null) {
				Global.Instance._GameData._inventory.RemoveCharacter (_materialCard._data._idx);
			}

			PopupCharacterInfo infoPopup = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
			if( null != infoPopup)
			{
				CharacterList charList = infoPopup.getCharacterList() as CharacterList;
				// Re-sorting with the max filter and updating the info at index 0 lets the
				// character popup drop the removed material and show the enchanted character.
				charList.onSortAndFilter(CharacterListSort.listFilter.max);

				infoPopup.UpdateCharacterInfo(0);
			}
		}
		else if( _type == eType.monster )
		{
			if (_materialCard != null && _materialCard._data != null) {
				Global.Instance._GameData._inventory.RemoveMonster (_materialCard._data._idx);
			}
			if( _materialIdxList != null )
			{
				foreach( long materialIdx in _materialIdxList )
				{
					Global.Instance._GameData._inventory.RemoveMonster(materialIdx);
				}
			}


			PopupMonster infoPopup = PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster);
			if( null != infoPopup)
			{
				MonsterList monsterList = infoPopup.getMonsterList();
				monsterList.onSortAndFilter(MonsterListSort.listFilter.max);

				infoPopup.UpdateSelectMonster();
			}

            // Runs only in the monster branch, after the monster inventory has changed.
            UnionManager.Instance.CheckHave_Popular_Monster();
		}

		// Both branches fall through to here, so the queued world effect advances and the popup
		// closes whatever the type.
		WorldScene.NextShowEffect ();
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
	}

	public override void Message(UIButton btn)
	{
		
	}
}
