using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays one tutorial group step by step (DesignTutorial rows) on a child of the current scene's
/// root, like Scenario. Only one runs at a time; the static instance is the flag that one is
/// running. A finished group is reported to the server (WWWTutorial), which records it.
/// </summary>
public class Tutorial : MonoBehaviour
{
	public delegate void TutorialEndDelegate(DesignTutorial.Group group);

	private static Tutorial _instance = null;

	/// <summary>
	/// Made under the current scene on first use; RemoveTutorial clears it.
	/// </summary>
	public static Tutorial Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = NGUITools.AddChild(SceneDirector.GetCurScene()._root);
				go.name = "Tutorial";
				_instance = go.AddComponent<Tutorial>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Starts the group and returns true; false during an expedition, while a tutorial or scenario
	/// runs, or when the group is already complete.
	/// </summary>
	public static bool CheckTutorial(DesignTutorial.Group group, TutorialEndDelegate del = null)
	{
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
			return false;

		if (IsTutorial() || Scenario.IsScenario())
			return false;

		if (IsTutorialComplete(group))
			return false;

		Instance.StartTutorial((int)group, del);
		return true;
	}

	public static bool IsTutorialComplete(DesignTutorial.Group group)
	{
		return Global.Instance.GetInventory().IsTutorialComplete(group);
	}

	/// <summary>
	/// Records the group as complete on the server; a complete group sends nothing.
	/// </summary>
	public static void SendTutorial(DesignTutorial.Group group)
	{
		if (IsTutorialComplete(group))
			return;

		WWWTutorial www = WebConnector.Instance.Add<WWWTutorial>();
		www._inputParam._tutorialGroup = (int)group;
		www.Req();
	}

	public static bool IsTutorial()
	{
		return _instance != null;
	}

	public static void RemoveTutorial()
	{
		if (_instance == null)
			return;

		SceneDirector.Instance.SetButtonMsgTracking(false);
		Destroy(_instance.gameObject);
		_instance = null;
	}

	/// <summary>
	/// Developer reset of one group, or of every tutorial and scenario with Group.Max.
	/// </summary>
	public static void ResetTutorial(DesignTutorial.Group group)
	{
		WWWTutorialReset www = WebConnector.Instance.Add<WWWTutorialReset>();
		www._inputParam._tutorialGroup = (int)group;
		www.Req();
	}

	TutorialEndDelegate _tutorialCallback = null;
	int _curGroup;
	int _curStep;
	List<DesignTutorial> _curTutorial = null;
	GameObject _tutorialObject;

	/// <summary>
	/// Plays a group even when it is complete (mission and banner links replay them). A group
	/// without rows ends at once.
	/// </summary>
	public void StartTutorial(int group, TutorialEndDelegate del = null)
	{
		AnalyticsIntegration.Instance.LogFirstTimeExperience(string.Format("tutorial_try_{0}", ((DesignTutorial.Group)group).ToString()));

		_tutorialCallback = del;
		_curGroup = group;
		_curTutorial = TableManager.Instance.getTutorialGroupList(group);
		_curTutorial.Sort((a, b) => a._step.CompareTo(b._step));

		if (_curTutorial.Count == 0)
		{
			Invoke("EndTutorial", 0.01f);
			return;
		}

		_tutorialObject = NGUITools.AddChild(gameObject, ResManager.GetObject("Tutorial/", "Prefab_Tutorial"));
		_tutorialObject.name = "TutorialObject";
		SceneDirector.BuildButtonMessage(_tutorialObject, this, "Message");

		_curStep = 0;
		NextTutorial();
	}

	/// <summary>
	/// Shows the next row: its text box beside the character, its character image and its step
	/// prefab. A step prefab with a TutorialAction waits for a tap on the target it points at
	/// (SceneDirector's button tracking); other steps go on with the "Next" button.
	/// </summary>
	public void NextTutorial()
	{
		Transform prefabRoot = _tutorialObject.transform.Find("PrefabRoot");
		if (prefabRoot.childCount > 0)
		{
			TutorialAction prevAction = prefabRoot.GetChild(0).GetComponent<TutorialAction>();
			if (prevAction != null)
				prevAction.Action(false);
		}
		Util.RemoveChild(prefabRoot, true);

		if (_curStep >= _curTutorial.Count)
		{
			Invoke("EndTutorial", 0.01f);
			return;
		}
		DesignTutorial tutorial = _curTutorial[_curStep++];

		Transform left = _tutorialObject.transform.Find("Left");
		Transform right = _tutorialObject.transform.Find("Right");
		Transform nothing = _tutorialObject.transform.Find("Nothing");
		Transform leftCharacter = _tutorialObject.transform.Find("LeftCharacter");
		Transform rightCharacter = _tutorialObject.transform.Find("RightCharacter");
		left.gameObject.SetActive(false);
		right.gameObject.SetActive(false);
		nothing.gameObject.SetActive(false);
		leftCharacter.gameObject.SetActive(false);
		rightCharacter.gameObject.SetActive(false);

		bool isLeft = tutorial._characterPosition == DesignTutorial.CharacterPosition.Left
			|| tutorial._characterPosition == DesignTutorial.CharacterPosition.MonsterLeft;
		bool isNothing = tutorial._characterPosition == DesignTutorial.CharacterPosition.Nothing;

		if (tutorial._descLocation != DesignTutorial.DescLocation.None)
		{
			Transform desc = isNothing ? nothing : (isLeft ? left : right);
			desc.gameObject.SetActive(true);
			desc.localPosition = new Vector3(0, tutorial._descLocation == DesignTutorial.DescLocation.Top ? 231f
				: (tutorial._descLocation == DesignTutorial.DescLocation.Bottom ? -231f : 0f), 0);
			desc.Find("Message").GetComponent<UILabel>().text = TableManager.String(tutorial._languageID);
			if (!isNothing)
				desc.Find("Name").GetComponent<UILabel>().text = TableManager.String(tutorial._name);
		}

		if (!isNothing && !string.IsNullOrEmpty(tutorial._characterImage))
		{
			Transform character = isLeft ? leftCharacter : rightCharacter;
			character.gameObject.SetActive(true);
			character.GetComponent<UISprite>().spriteName = tutorial._characterImage;
		}

		TutorialAction action = null;
		if (!string.IsNullOrEmpty(tutorial._prefab))
		{
			GameObject child = NGUITools.AddChild(prefabRoot.gameObject, ResManager.GetObject("Tutorial/", tutorial._prefab));
			child.name = "TutorialPrefab";
			action = child.GetComponent<TutorialAction>();
			if (action != null)
				action.Action(true);
		}

		_tutorialObject.transform.Find("Next").gameObject.SetActive(action == null);
		_tutorialObject.transform.Find("Skip").gameObject.SetActive(tutorial._isSkip || Application.isEditor);
		_tutorialObject.transform.Find("Background").gameObject.SetActive(tutorial._isBackground);

		if (!string.IsNullOrEmpty(tutorial._animation))
			_tutorialObject.GetComponent<Animation>().Play(tutorial._animation);
	}

	/// <summary>
	/// Removed first, so the callback may start the next tutorial; then the group is reported and
	/// the callback runs.
	/// </summary>
	void EndTutorial()
	{
		DesignTutorial.Group group = (DesignTutorial.Group)_curGroup;
		TutorialEndDelegate callback = _tutorialCallback;

		RemoveTutorial();
		SendTutorial(group);

		if (callback != null)
			callback(group);
	}

	void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Next"))
		{
			NextTutorial();
		}
		else if (btn.gameObject.name.Equals("Skip"))
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53754, OnSkip);
		}
	}

	/// <summary>
	/// Only Yes ends the tutorial. The box closes either way.
	/// </summary>
	public void OnSkip(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
			Invoke("EndTutorial", 0.01f);

		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// Opens the web page of the group (the first row with a link). Called on the instance without
	/// a running group, it removes the instance again.
	/// </summary>
	public void ShowWebLink(int group)
	{
		foreach (DesignTutorial tutorial in TableManager.Instance.getTutorialGroupList(group))
		{
			if (!string.IsNullOrEmpty(tutorial._webviewLink))
			{
				Application.OpenURL(tutorial._webviewLink);
				break;
			}
		}

		if (_curTutorial == null)
			RemoveTutorial();
	}
}
