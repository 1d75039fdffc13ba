/*
 * Shows a short name tag effect: the message takes the given name, and the title label shows the
 * title's name or stays blank when titleId has no entry. The popup closes without animation when
 * the sequence ends.
 */
using UnityEngine;
using System;

public class PopupFxExpeditionNametag : PopupBase
{
	public PopupFxExpeditionNametag()
	{
	}

	public void InitPopup(string name, int titleId)
	{
		// Msg
		UILabel label = transform.Find("Msg").GetComponent<UILabel>();
		label.text = string.Format(TableManager.String(60471), name);

		// TitleName
		DesignTitle dTitle = TableManager.Instance.GetTitle(titleId);

		label = transform.Find("TitleName").GetComponent<UILabel>();
		label.text = dTitle == null ? string.Empty : TableManager.String(dTitle._name);



		AnimationSequence anim = gameObject.AddComponent<AnimationSequence>();
		anim.PlaySequence("Ani_Expedition_Nametag", new AnimationSequence.AnimationSequenceDelegate(AnimationEnd));
	}

	private void AnimationEnd(GameObject obj)
	{
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
	}

	public override void Message(UIButton btn)
	{
		
	}
}
