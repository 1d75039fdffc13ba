using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Changes scenes and wires buttons. Kept across scene loads. A change shows the loading screen,
/// lets the scene's loader fetch what the next scene needs, then loads it; the new scene ends the
/// change when it has entered.
/// </summary>
public class SceneDirector : MonoBehaviour
{
	/// <summary>
	/// How the screen looks while the change runs; the loading screen shows the child of this name.
	/// </summary>
	public enum LoadingType
	{
		Normal,
		Fade,
		FadeEffect,
	}

	/// <summary>
	/// How long a pressed button stays disabled when the button lock is on.
	/// </summary>
	const float BUTTON_LOCK_TIME = 0.3f;

	private static SceneDirector _instance = null;
	public static SceneDirector Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("SceneDirector");
				_instance = go.AddComponent<SceneDirector>();
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	static SceneBase _curScene = null;
	static string _lastScene = string.Empty;
	/// <summary>
	/// Pressed buttons are locked for a moment so a double tap cannot send the same action twice.
	/// </summary>
	static bool _isButtonLock = true;

	bool _isChangeScene = false;
	/// <summary>
	/// While true (a tutorial or scenario step waits for a tap on its target), every button press
	/// moves that step on.
	/// </summary>
	bool _isButtonMsgTracking = false;
	List<UIButton> _lockButtons = new List<UIButton>();
	/// <summary>
	/// When the locked buttons are enabled again, in real time: a button that stops the clock (the
	/// battle's Pause) can be pressed again.
	/// </summary>
	float _lockReleaseTime = 0f;

	/// <summary>
	/// Called by the first scene: starts with no change running, no tracking and no locked buttons.
	/// </summary>
	public void InitSceneDirector()
	{
		StopAllCoroutines();
		CancelInvoke();
		_isChangeScene = false;
		_isButtonMsgTracking = false;
		_lockButtons.Clear();
		_lastScene = SceneManager.GetActiveScene().name;
	}

	/// <summary>
	/// Called by a scene once it is built: it becomes the current scene, then initialises and enters.
	/// </summary>
	public void StartScene(SceneBase scene)
	{
		_curScene = scene;
		_lastScene = SceneManager.GetActiveScene().name;
		scene.InitScene();
		scene.EnterScene();
	}

	/// <summary>
	/// The new scene has entered: the change is over and the loading screen closes.
	/// </summary>
	public void EndChangeScene()
	{
		_isChangeScene = false;
		Loading.Instance.EndLoading();
	}

	public static SceneBase GetCurScene()
	{
		return _curScene;
	}

	/// <summary>
	/// Name of the scene loaded last ("World", "OtherWorld", ...), empty before the first one.
	/// </summary>
	public static string GetLastScene()
	{
		return _lastScene;
	}

	public bool IsChangeScene()
	{
		return _isChangeScene;
	}

	/// <summary>
	/// Ignored while another change is running; ForceChangeScene replaces a running change.
	/// </summary>
	public static void ChangeScene(string sceneName, LoadingType loadingType = LoadingType.Normal)
	{
		if (Instance._isChangeScene)
			return;

		Instance.ForceChangeScene(sceneName, loadingType);
	}

	/// <summary>
	/// "World" leads to the other world while GameData names one (CompOtherWorld.GoOtherWorld sets
	/// it, the other world's menu clears it). The current scene exits, the loading screen opens and
	/// the loader for the next scene sends its requests; the scene loads once they are answered.
	/// </summary>
	public void ForceChangeScene(string sceneName, LoadingType loadingType)
	{
		if (sceneName.Equals("World") && Global.Instance._GameData._otherWorldIdx > 0)
			sceneName = "OtherWorld";

		StopAllCoroutines();
		// A change that replaces a running one does not exit the scene a second time.
		if (!_isChangeScene && _curScene != null)
			_curScene.ExitScene();

		_isChangeScene = true;
		_isButtonMsgTracking = false;

		Loading.Instance.StartLoading();
		foreach (LoadingType type in System.Enum.GetValues(typeof(LoadingType)))
			Loading.Instance.transform.Find(type.ToString()).gameObject.SetActive(type == loadingType);

		StartCoroutine(LoadScene(sceneName, AddLoader(sceneName)));
	}

	/// <summary>
	/// The loader fetching the data the scene shows. Title and Login come before the account is
	/// known and load nothing.
	/// </summary>
	WWWLoader AddLoader(string sceneName)
	{
		GameObject target = WebConnector.Instance.gameObject;
		switch (sceneName)
		{
		case "Title":
		case "Login":
			return null;
		case "Battle":
			return target.AddComponent<WWWBattleLoader>();
		case "DimensionTower":
			return target.AddComponent<WWWDimensionLoader>();
		case "DimensionCube":
			return target.AddComponent<WWWDimensionCubeLoader>();
		case "DimensionEventCube":
			return target.AddComponent<WWWDimensionEventCubeLoader>();
		case "DimensionFragment":
			return target.AddComponent<WWWDimensionFragmentLoader>();
		case "OtherWorld":
			return target.AddComponent<WWWOtherWorldLoader>();
		case "GuildAgit":
			return target.AddComponent<WWWGuildAgitLoader>();
		default:
			return target.AddComponent<WWWChangeSceneLoader>();
		}
	}

	/// <summary>
	/// A loader leaves WebConnector's list when its load is complete.
	/// </summary>
	IEnumerator LoadScene(string sceneName, WWWLoader loader)
	{
		if (loader != null)
		{
			loader.Init();
			while (WebConnector.Instance._WWWLoader.Contains(loader))
				yield return null;
			Destroy(loader);
		}

		SceneManager.LoadScene(sceneName);
	}

	/// <summary>
	/// Wires every button under root (inactive ones too) to call target's method with the pressed
	/// button, then the button lock and ButtonMsg, as PopupManager does for popups.
	/// </summary>
	public static void BuildButtonMessage(GameObject root, MonoBehaviour target, string method)
	{
		UIButton[] buttons = root.GetComponentsInChildren<UIButton>(true);
		bool bButtonLock = isButtonLock();

		foreach (UIButton button in buttons)
		{
			EventDelegate del = new EventDelegate();
			del.Set(target, method);
			del.parameters[0] = Util.MakeParameter(button, typeof(UIButton));
			EventDelegate.Add(button.onClick, del);

			if (Input.multiTouchEnabled && bButtonLock)
			{
				del = new EventDelegate();
				del.Set(Instance, "ButtonLock");
				del.parameters[0] = Util.MakeParameter(button, typeof(UIButton));
				EventDelegate.Add(button.onClick, del);
			}

			del = new EventDelegate();
			del.Set(Instance, "ButtonMsg");
			del.parameters[0] = Util.MakeParameter(button, typeof(UIButton));
			EventDelegate.Add(button.onClick, del);
		}
	}

	public static bool isButtonLock()
	{
		return _isButtonLock;
	}

	/// <summary>
	/// Runs after a button's own handler: a still enabled button is disabled for a moment. A button
	/// its handler disabled is left to that handler.
	/// </summary>
	public void ButtonLock(UIButton btn)
	{
		if (btn == null || !btn.isEnabled)
			return;

		btn.isEnabled = false;
		_lockButtons.Add(btn);
		_lockReleaseTime = Time.realtimeSinceStartup + BUTTON_LOCK_TIME;
	}

	void Update()
	{
		if (_lockButtons.Count > 0 && Time.realtimeSinceStartup >= _lockReleaseTime)
			ReleaseButtonLock();
	}

	void ReleaseButtonLock()
	{
		foreach (UIButton btn in _lockButtons)
		{
			if (btn != null)
				btn.isEnabled = true;
		}
		_lockButtons.Clear();
	}

	/// <summary>
	/// Sees every button press last. While tracking, the press moves the running scenario or
	/// tutorial step on.
	/// </summary>
	public void ButtonMsg(UIButton btn)
	{
		if (!_isButtonMsgTracking)
			return;

		_isButtonMsgTracking = false;
		if (Scenario.IsScenario())
			Scenario.Instance.NextScenario();
		else if (Tutorial.IsTutorial())
			Tutorial.Instance.NextTutorial();
	}

	public void SetButtonMsgTracking(bool isTracking)
	{
		_isButtonMsgTracking = isTracking;
	}

	/// <summary>
	/// Gold and cash changed: every money display under the scene root (scene tops and open popups)
	/// reads them again.
	/// </summary>
	public void UpdateMoneyInfo()
	{
		if (_curScene == null)
			return;

		_curScene._root.BroadcastMessage("UpdateTop", SendMessageOptions.DontRequireReceiver);
		_curScene._root.BroadcastMessage("UpdateMoney", SendMessageOptions.DontRequireReceiver);
		_curScene._root.BroadcastMessage("UpdateMoneyInfo", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// A character changed: the open character info popup redraws its list and the shown character.
	/// </summary>
	public void UpdateCharacterInfo(long characterIdx)
	{
		PopupCharacterInfo popup = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		if (popup == null)
			return;

		if (popup.getCharacterList().FindBaseCard(characterIdx) != null)
			popup.getCharacterList().initList(false);
		popup.UpdateCharacterInfo();
	}

	/// <summary>
	/// Prepares the store billing before an offer can be bought.
	/// </summary>
	public void InitIAP()
	{
		AndroidPluginManager.GetInstance();
		OneStoreBilling.GetInstance().InAppInit();
	}

	/// <summary>
	/// Applies the FullScreen option: the full screen, or a centred 16:9 view with bars.
	/// </summary>
	public void ChangeScreen()
	{
		Camera camera = Camera.main;
		bool isFullScreen = Option.GetOption(Option.OptionType.FullScreen, 0) == 1;
		float screenAspect = (float)Screen.width / Screen.height;
		float viewAspect = (float)Define.SCREEN_WIDTH / Define.SCREEN_HEIGHT;

		if (isFullScreen)
			camera.rect = new Rect(0f, 0f, 1f, 1f);
		else if (screenAspect > viewAspect)
			camera.rect = new Rect((1f - viewAspect / screenAspect) / 2f, 0f, viewAspect / screenAspect, 1f);
		else
			camera.rect = new Rect(0f, (1f - screenAspect / viewAspect) / 2f, 1f, screenAspect / viewAspect);
	}
}
