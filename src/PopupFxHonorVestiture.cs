/*
 * Announces a character's new honor rank. It places the character's Spine figure in the icon slot,
 * fills the before and after honor labels and plays a sequence. It closes when the sequence ends
 * or when No or Close is pressed.
 */
using UnityEngine;
using System;

public class PopupFxHonorVestiture : PopupBase
{
	public PopupFxHonorVestiture()
	{
	}

	public void InitPopup(long characterIdx, byte afterLevel)
	{
        Character character = Global.Instance.GetInventory().GetCharacterData(characterIdx);
        DesignCharacter dCharacter = character.getDesignData();
		// The before rank is always one below afterLevel.
		byte beforeLevel = (byte)(afterLevel - 1);
		
		// text_line_mid
        UISprite back = transform.Find("text_line_mid").GetComponent<UISprite>();

		
		GameObject obj = NGUITools.AddChild(transform.Find("back").Find("IconPosition").gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine" ));
        obj.name = "CharacterSpine";

        ObjectSpine objSpine = obj.GetComponent<ObjectSpine>();
        // The text_line_mid sprite is passed as the Spine target, and render queue value -1 is set
        // just after.
        objSpine.Init(dCharacter._spineFolder, dCharacter._spineData, ObjectSpine.Animation.idle, back);

        objSpine.SetRenderQValue(-1);
		
		// before honor
		UILabel label = transform.Find("text_line_mid").Find("Label2").GetComponent<UILabel>();
		// Rank 0 has no honor lookup and shows a fixed string instead; e.g. afterLevel 1 shows
		// that string before the rank 1 honor, while afterLevel 3 shows the rank 2 honor's name
		// and subname.
		if(beforeLevel == 0)
		{
			label.text = TableManager.String(106602);
		}
		else
		{
			DesignHonor dHonor = TableManager.Instance.GetDesignHonor(beforeLevel);
			label.text = string.Format("{0} {1}", TableManager.String(dHonor._name),TableManager.String(dHonor._subName));
		}
		
		// after honor
		label = transform.Find("text_line_mid").Find("Label3").GetComponent<UILabel>();
		DesignHonor dHonor_1 = TableManager.Instance.GetDesignHonor(afterLevel);
		label.text = string.Format("{0} {1}", TableManager.String(dHonor_1._name),TableManager.String(dHonor_1._subName));
		
		AnimationSequence anim = gameObject.AddComponent<AnimationSequence>();
		anim.PlaySequence("Ani_HonorVestiture", new AnimationSequence.AnimationSequenceDelegate(AnimationEnd));
	}
	
	private void AnimationEnd(GameObject obj)
	{
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
	}
	
	public override void Message(UIButton btn)
	{
		if(
			btn.gameObject.name.Equals("No") || 
			btn.gameObject.name.Equals("Close")
			)
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}
}
