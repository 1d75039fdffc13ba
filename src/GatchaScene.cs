using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draw result scene that WWWGachaCharacter changes to: shows the characters of the last draw
/// (GameData._gachaResultList, already in the inventory) in the single or the ten-draw result
/// popup, whose buttons lead back to the shop or draw again.
/// </summary>
public class GatchaScene : SceneBase
{
	/// <summary>
	/// The scene camera's shaker; CompCharacterGachaShaking shakes it for a high-grade character.
	/// </summary>
	public static Shaking _shaking = null;

	public override void InitScene()
	{
		InitSceneStart();

		_shaking = _root.transform.Find("Camera").GetComponent<Shaking>();

		InitSceneEnd();
	}

	public override void EnterScene()
	{
		EnterSceneStart();

		List<Character> resultList = new List<Character>();
		foreach (long idx in Global.Instance._GameData._gachaResultList.Keys)
		{
			resultList.Add(Global.Instance.GetInventory().GetCharacterData(idx));
		}

		if (resultList.Count == 1)
		{
			PopupCharacterGachaResult popup = PopupManager.Instance.Show<PopupCharacterGachaResult>(PopupManager.PopupType.CharacterGachaResult, Define.PopupAnimation.Open, true);
			popup.InitPopup(resultList[0]);
		}
		else if (resultList.Count > 1)
		{
			PopupCharacter10GachaResult popup = PopupManager.Instance.Show<PopupCharacter10GachaResult>(PopupManager.PopupType.Character10GachaResult, Define.PopupAnimation.Open, true);
			popup.InitPopup(resultList);
		}

		EnterSceneEnd();

		// A draw that gave nothing has no result to show: back to the shop's gacha tab.
		if (resultList.Count == 0)
		{
			Global.Instance._GameData._isGotoGatcha = true;
			SceneDirector.ChangeScene("Shop", SceneDirector.LoadingType.Fade);
		}
	}

	public override void ExitScene()
	{
		base.ExitScene();

		_shaking = null;
	}
}
