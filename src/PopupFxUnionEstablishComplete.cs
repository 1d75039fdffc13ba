/*
 * Shows a quick notice that a union has been established, with the union's name put into string
 * 90214. It closes when the notice sequence ends or when No or Close is pressed.
 */
using UnityEngine;
using System;

public class PopupFxUnionEstablishComplete : PopupBase
{
	public PopupFxUnionEstablishComplete()
	{
	}

	public void InitPopup(int unionId)
	{
		// Label
		string strUnionName = TableManager.String(TableManager.Instance.GetDesignUnion(unionId)._name);
		UILabel label = transform.Find("text_line_mid").Find("Label").GetComponent<UILabel>();
		label.text = string.Format(TableManager.String(90214), strUnionName);
		
		// 에니메이션
		AnimationSequence anim = gameObject.AddComponent<AnimationSequence>();
		anim.PlaySequence("Ani_Quick_Notice", new AnimationSequence.AnimationSequenceDelegate(AnimationEnd));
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
