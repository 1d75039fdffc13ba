/*
 * Shows a single upgrade notice with the camp's name, plays the notice animation, and closes when
 * the animation ends or when No or Close is pressed.
 */
using UnityEngine;

public class PopupFXCampUpgrade : PopupBase 
{
	public void InitPopup( int campId )
	{
		DesignWorldCamp	info	= TableManager.Instance.GetDesignWorldCamp(campId);

		UILabel text;
		text = transform.Find("text_line_mid").Find("Label").GetComponent<UILabel>();
		text.text = string.Format(TableManager.String(66002), TableManager.String(info._name));
		
		AnimationSequence animSeq = gameObject.AddComponent<AnimationSequence>();
		animSeq.PlaySequence("Ani_Quick_Notice", AnimationEnd);
	}

	void AnimationEnd(GameObject obj)
	{
		PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
	}

	public override void Message( UIButton btn )
	{
		if( btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close") )
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}
}
