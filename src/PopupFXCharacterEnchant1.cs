/*
 * Plays a multi-step monster enchant effect, with one step per consumed material. InitPopup sets
 * up a before card and an after card and copies the material index list. readyAni then starts an
 * intro sequence. Each playingAni step raises the displayed levels by one and drops one index from
 * _materialIdxList; when the list is empty, resultAni plays the closing sequence. AnimationEnd
 * then removes every material in the backup from the inventory, closes the enchant popup,
 * refreshes the monster list and closes itself. Only the monster type builds cards.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupFXCharacterEnchant1 : PopupBase
{
	public enum eType
	{
		character,
		monster,
	}
	
	private BaseCard _baseCard;
	private BaseCard _afterCard;
	private GameObject _prefabEffect;
	private eType _type;
	private List<long> _materialIdxList;
	/// <summary>
	/// Holds every material index because _materialIdxList is drained one entry per step; this is
	/// the list used for the final inventory removal.
	/// </summary>
	private List<long> _materialIdxListBackup;
	
	public PopupFXCharacterEnchant1()
	{
		
	}
	
	public void InitPopup(eType type, long baseIdx, List<long> materialIdxList )
	{
		_type = type;
		
		GameObject prefab = null;
		Transform center = transform.Find ("center_axis").Find ("Prefab_CharacterCard");
		Transform center2 = transform.Find ("center_axis").Find ("Prefab_CharacterCard_Result");

		_prefabEffect = ResManager.GetObject("FxData/", "Prefab_FxCharacter_Levelup5" );
		// This keeps the caller's list itself, so the Remove calls in playingAni empty the
		// caller's list as well.
		_materialIdxList = materialIdxList;

		_materialIdxListBackup = new List<long>();
		_materialIdxListBackup.AddRange(_materialIdxList );


		if (_type ==  eType.monster)
		{
			prefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard" );
			_baseCard = NGUITools.AddChild(center.gameObject, prefab).GetComponent<MonsterCard>();
			_afterCard = NGUITools.AddChild(center2.gameObject, prefab).GetComponent<MonsterCard>();
			_baseCard._data = Global.Instance._GameData._inventory.GetMonsterData (baseIdx).Copy();
			_afterCard._data = (_baseCard._data as Monster).Copy();
			// The base card starts at the inventory level minus the material count; e.g. level 5
			// with three materials shows 2.
			_baseCard._data._enchantLevel -= (byte)materialIdxList.Count;

			_baseCard.setCard(_baseCard._data,BaseCard.CardType.Monster_Enchant_Selected);
			_afterCard.setCard(_afterCard._data,BaseCard.CardType.Monster_Enchant_Selected);
		}
		
		Invoke ("readyAni", 0.3f);
	}
	
	private void readyAni()
	{
		AnimationSequence anim = gameObject.AddComponent<AnimationSequence>();
		anim.PlaySequence("Ani_CharacterEnchant3", new AnimationSequence.AnimationSequenceDelegate(readyAniEnd));
	}

	private void readyAniEnd(GameObject obj)
	{
		// With no materials the step loop is skipped and the result sequence plays at once.
		if( _materialIdxList.Count > 0 )
		{
			playingAni();
		}
		else
		{
			resultAni();
		}
	}

	private void playingAni()
	{

		// The component left by the previous sequence is destroyed before a fresh one is added for
		// this step.
		AnimationSequence anim = gameObject.GetComponent<AnimationSequence>();
		if( anim != null )
		{
			Destroy(anim);
		}
		anim = gameObject.AddComponent<AnimationSequence>();
		anim.PlaySequence("Ani_CharacterEnchant3_1", new AnimationSequence.AnimationSequenceDelegate(playingAniEnd));

		GameObject obj = NGUITools.AddChild( gameObject, _prefabEffect);
		obj.transform.position = new Vector3(0,0,0);

		PopupEnchant infoPopup = PopupManager.Instance.GetPopupScript<PopupEnchant>(PopupManager.PopupType.Enchant);
		if( null != infoPopup)
		{
			// Each step also takes one material card out of the open enchant popup, keeping it in
			// step with the animation.
			infoPopup.PopMaterialCard();
		}

		if( _materialIdxList.Count > 0 )
		{
			// Levels are recomputed from the inventory at every step: level 5 with three materials
			// shows 2 to 3, then 3 to 4, then 4 to 5, as the remaining count falls from three to
			// one.
			_baseCard._data._enchantLevel = (byte)((Global.Instance._GameData._inventory.GetMonsterData(_baseCard._data._idx)._enchantLevel) - _materialIdxList.Count);
			_afterCard._data._enchantLevel = (byte)(_baseCard._data._enchantLevel + 1);
			
			_baseCard.setCard(_baseCard._data,BaseCard.CardType.Monster_Enchant_Selected);
			_afterCard.setCard(_afterCard._data,BaseCard.CardType.Monster_Enchant_Selected);
			long idx = _materialIdxList[0];
			_materialIdxList.Remove(idx);
		}
	}
	
	/// <summary>
	/// Chains the steps: while indices remain, each step's end starts another; otherwise the result
	/// sequence plays.
	/// </summary>
	private void playingAniEnd(GameObject obj)
	{


		if( _materialIdxList.Count > 0 )
		{
			playingAni();
		}
		else
		{
			resultAni();
		}
	}
	
	private void resultAni()
	{
		AnimationSequence anim = gameObject.GetComponent<AnimationSequence>();
		if( anim != null )
		{
			Destroy(anim);
		}
		anim = gameObject.AddComponent<AnimationSequence>();
		anim.PlaySequence("Ani_CharacterEnchant3_2", new AnimationSequence.AnimationSequenceDelegate(AnimationEnd));
	}

	private void AnimationEnd(GameObject obj)
	{
		foreach( long materialIdx in _materialIdxListBackup )
		{
			Global.Instance._GameData._inventory.RemoveMonster(materialIdx);
		}

		PopupManager.Instance.Close(PopupManager.PopupType.Enchant, Define.PopupAnimation.Close);
		
		PopupMonster infoPopup = PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster);
		if( null != infoPopup)
		{
			MonsterList monsterList = infoPopup.getMonsterList();
			monsterList.onSortAndFilter(MonsterListSort.listFilter.max);

			infoPopup.UpdateSelectMonster();
		}

        UnionManager.Instance.CheckHave_Popular_Monster();
		WorldScene.NextShowEffect ();
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);


	}
	
	public override void Message(UIButton btn)
	{
		
	}
}
