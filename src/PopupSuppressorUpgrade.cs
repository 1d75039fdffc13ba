/*
 * Shows a suppressor level-up message with the new level. The boosted line is shown only when
 * isBoosted is true. The popup closes itself when the upgrade animation sequence finishes.
 */
using UnityEngine;
using System;

public class PopupSuppressorUpgrade : PopupBase
{	
	public void InitPopup(int worldID, int level, bool isBoosted)
	{
		UILabel line1 = transform.Find("text_line_mid").Find("Label").GetComponent<UILabel>();
		UILabel line2 = transform.Find("text_line_mid").Find("Label2").GetComponent<UILabel>();
		UILabel line3Boosted = transform.Find("text_line_mid").Find("Label3").GetComponent<UILabel>();

		line1.text = TableManager.String(53720);
		line2.text = string.Format(TableManager.String(53721), level);

		line3Boosted.gameObject.SetActive(isBoosted);

		AnimationSequence anim = gameObject.AddComponent<AnimationSequence>();
		// AnimationEnd closes the popup once the sequence completes, so the popup needs no button
		// to close it.
		anim.PlaySequence("Ani_SuppressorUpgrade", AnimationEnd);
	}

	void AnimationEnd(GameObject obj)
	{
		PopupManager.Instance.Close(this.gameObject);
	}


	public override void Message(UIButton btn)
	{			
		// The Close button does nothing here. Only the animation callback closes this popup.
		if (btn.gameObject.name.Equals("Close"))
		{
		}
	}
}
