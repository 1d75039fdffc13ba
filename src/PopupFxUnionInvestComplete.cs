/*
 * Shows a quick notice after investing in a union, with a level number put into string 90215. It
 * closes the same way as the other notices: at the sequence end or on No or Close.
 */
using UnityEngine;
using System;

public class PopupFxUnionInvestComplete : PopupBase
{
	public PopupFxUnionInvestComplete()
	{
	}

	public void InitPopup(int unionId)
	{
		// Label
		string strUnionLevel = string.Empty + (UnionManager.Instance.GetUnion(unionId)._level - 1);

		UILabel label = transform.Find("text_line_mid").Find("Label").GetComponent<UILabel>();
		label.text = string.Format(TableManager.String(90215), strUnionLevel);
		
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
