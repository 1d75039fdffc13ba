/*
 * A confirmation dialog with a checkbox. Check toggles the On marker, and Yes saves the checkbox
 * as option value 1 or 0, then starts the quick expedition through the world scene's global menu.
 * InitPopup must run before Message.
 */
using UnityEngine;

public class PopupExpeditionQuickWarning : PopupBase 
{
	GameObject			_check;

	public void InitPopup()
	{
		_check = transform.Find("Check").Find("On").gameObject;
	}

	public override void Message( UIButton btn )
	{
		if( btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close") )
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if( btn.gameObject.name.Equals("Check") )
		{
			_check.SetActive( !_check.activeSelf );
		}
		else if( btn.gameObject.name.Equals("Yes") )
		{
			Option.SetOption(Option.OptionType.ExpeditionQuickWarning, (_check.activeSelf)? 1 : 0);

			WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
			
			// The expedition is started only when the current scene is a WorldScene.
			if (null != worldScene)
				worldScene._globalMenu.OnExpeditionQuick(null);
		}
	}
}
