/*
 * Plays the camp demolish animation with the camp's name and icon, then closes itself when the
 * animation ends. No or Close ends it early.
 */
using UnityEngine;

public class PopupFXCampDemolish : PopupBase 
{
	public void InitPopup( int campId )
	{
		DesignWorldCamp	info	= TableManager.Instance.GetDesignWorldCamp(campId);

		UILabel text;
		text = transform.Find("text_line_mid").Find("Label1").GetComponent<UILabel>();
		// Label1 and Label3 are blanked, so only Label2 carries the demolish message.
		text.text = string.Empty;
		text = transform.Find("text_line_mid").Find("Label3").GetComponent<UILabel>();
		text.text = string.Empty;
		text = transform.Find("text_line_mid").Find("Label2").GetComponent<UILabel>();
		text.text = string.Format(TableManager.String(66003), TableManager.String(info._name));

		UISprite	icon			= transform.Find("back").Find("IconPosition").GetComponent<UISprite>();
		icon.atlas					= ResManager.GetAtlas(info._folder, info._atlas);
		icon.spriteName				= info._image;

		AnimationSequence animSeq = gameObject.AddComponent<AnimationSequence>();
		animSeq.PlaySequence("Ani_CampDestroy", AnimationEnd);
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
