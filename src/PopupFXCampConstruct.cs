/*
 * Plays the camp build animation, showing the camp's name and icon from its design data. When the
 * animation ends, it opens the camp info popup for the camp's world and closes itself. The camp is
 * kept in _worldCamp so AnimationEnd can reach its world id.
 */
using UnityEngine;

public class PopupFXCampConstruct : PopupBase 
{
	WorldCamp	_worldCamp;

	public void InitPopup( WorldCamp worldCamp )
	{
		_worldCamp			= worldCamp;

		DesignWorldCamp	info	= TableManager.Instance.GetDesignWorldCamp(worldCamp._campId);

		UILabel text;
		text = transform.Find("text_line_mid").Find("Label1").GetComponent<UILabel>();
		// Label1 and Label3 are blanked, so only Label2 carries the build message.
		text.text = string.Empty;
		text = transform.Find("text_line_mid").Find("Label3").GetComponent<UILabel>();
		text.text = string.Empty;
		text = transform.Find("text_line_mid").Find("Label2").GetComponent<UILabel>();
		text.text = string.Format(TableManager.String(66001), TableManager.String(info._name));

		UISprite	icon			= transform.Find("back").Find("IconPosition").GetComponent<UISprite>();
		icon.atlas					= ResManager.GetAtlas(info._folder, info._atlas);
		icon.spriteName				= info._image;

		AnimationSequence animSeq = gameObject.AddComponent<AnimationSequence>();
		animSeq.PlaySequence("Ani_CampBuild", AnimationEnd);
	}

	void AnimationEnd(GameObject obj)
	{
		PopupCampInfo popup		= PopupManager.Instance.Show<PopupCampInfo>(PopupManager.PopupType.CampInfo, Define.PopupAnimation.Open, true);
		popup.InitPopup(_worldCamp._worldId);

		// The camp info popup is opened before this popup closes.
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
