using UnityEngine;
using System.Collections;

/// <summary>
/// Scene between Title and World: downloads the configs, loads the design tables, asks for the
/// terms on first run, then logs in through LoginManager. WWWConnect's reply changes the scene;
/// on the way out the account's data is requested ahead of the next scene's loader.
/// </summary>
public class LoginScene : SceneBase
{
	/// <summary>
	/// Terms version the player must have accepted (stored by PopupLicenceAgreement).
	/// </summary>
	const short POLICY_VERSION = 1;

	UILabel _stateLabel;

	public override void InitScene()
	{
		InitSceneStart();

		// A login starts a new session: back here from PopupCheckNet ("returning to the title"), the
		// last session's state is dropped as Title drops it, with the flag that stopped the world's timers.
		Global.Instance._GameData.Init();

		_stateLabel = _root.transform.Find("State").GetComponent<UILabel>();

		InitSceneEnd();
	}

	public override void EnterScene()
	{
		EnterSceneStart();

		WebConfigManager.Instance.GetDownLoadEnvironment(EndDownLoadEnvironment);

		EnterSceneEnd();
	}

	/// <summary>
	/// Connected (WWWConnect set the request key): the account's data is queued before the next
	/// scene's loader, so the queue answers it first.
	/// </summary>
	public override void ExitScene()
	{
		base.ExitScene();

		if (WebConnector.Instance._requestKey.Length > 0)
		{
			SendInitData();
		}
	}

	/// <summary>
	/// Shows a common string in the state label while the login scene is current.
	/// </summary>
	public static void ChangeStateLabel(int index)
	{
		LoginScene scene = SceneDirector.GetCurScene() as LoginScene;
		if (scene != null)
		{
			scene._stateLabel.text = TableManager.CommonString(index);
		}
	}

	/// <summary>
	/// Base address of the patch files, from the connect config.
	/// </summary>
	public static string GetPatchBaseDownLoadURL()
	{
		return Global.Instance.GetConnectConfig("PatchBaseURL");
	}

	/// <summary>
	/// Folder of the running platform under the patch base.
	/// </summary>
	public static string GetTargetPlatformDownLoadURL()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer ? "iOS/" : "Android/";
	}

	void EndDownLoadEnvironment(bool isResult)
	{
		if (!isResult)
		{
			FailDownLoadConfig();
			return;
		}
		WebConfigManager.Instance.GetDownLoadConnectConfig(EndDownLoadConnectConfig);
	}

	void EndDownLoadConnectConfig(bool isResult)
	{
		if (!isResult)
		{
			FailDownLoadConfig();
			return;
		}

		// The partial config is optional: only fetched when a patch base is configured.
		if (GetPatchBaseDownLoadURL().Length > 0)
		{
			WebConfigManager.Instance.GetDownLoadParticialConnectConfig(EndDownLoadParticialConnectConfig);
		}
		else
		{
			StartCoroutine(LoadTable());
		}
	}

	void EndDownLoadParticialConnectConfig(bool isResult)
	{
		StartCoroutine(LoadTable());
	}

	/// <summary>
	/// The configs could not be fetched: the network popup sends the player back to Login.
	/// </summary>
	void FailDownLoadConfig()
	{
		PopupCheckNet popup = PopupManager.Instance.Show<PopupCheckNet>(PopupManager.PopupType.CheckNet, Define.PopupAnimation.Open, true);
		popup.InitPopup(PopupCheckNet.eState.ChangeScene);
	}

	IEnumerator LoadTable()
	{
		TableManager.Instance.InitData();
		foreach (TableManager.TableLoadDelegate del in TableManager.Instance.GetTableLoadList())
		{
			yield return StartCoroutine(del());
		}
		TableManager.Instance.TableLoadEnd();

		// Terms not yet accepted in this version: the popup starts the login once both are ticked.
		if (Option.GetOption(Option.OptionType.ServicesPolicy, "0") != POLICY_VERSION.ToString())
		{
			PopupLicenceAgreement popup = PopupManager.Instance.Show<PopupLicenceAgreement>(PopupManager.PopupType.LicenceAgreement, Define.PopupAnimation.Open, true);
			popup.InitPopup(POLICY_VERSION);
		}
		else
		{
			StartLogin();
		}
	}

	/// <summary>
	/// Logs in as last time; a first run (no login stored) logs in as a guest with a new id.
	/// </summary>
	void StartLogin()
	{
		ChangeStateLabel(100009);

		LoginManager.Instance.InitLoginManager();
		LoginManager.Instance.Login(Global.LastLoginType);
	}

	/// <summary>
	/// The account's data that no other screen requests: characters, monsters, items, town, world,
	/// missions, tutorials, options, shop and gacha counts, collections, events, unions and the
	/// other world's city list, and the turn clock (the Scheduler counts only after its first answer).
	/// </summary>
	void SendInitData()
	{
		WebConnector.Instance.Add<WWWGetCharacter>().Req();
		WebConnector.Instance.Add<WWWGetMonster>().Req();
		WebConnector.Instance.Add<WWWGetItem>().Req();
		WebConnector.Instance.Add<WWWGetTown>().Req();
		WebConnector.Instance.Add<WWWGetPub>().Req();
		WebConnector.Instance.Add<WWWGetIndustry>().Req();
		WebConnector.Instance.Add<WWWGetWorld>().Req();
		WebConnector.Instance.Add<WWWGetDungeon>().Req();
		WebConnector.Instance.Add<WWWGetWorldBoss>().Req();
		WebConnector.Instance.Add<WWWGetDungeonEvent>().Req();
		WebConnector.Instance.Add<WWWGetMonsterEvent>().Req();
		WebConnector.Instance.Add<WWWGetNewEssence>().Req();
		WebConnector.Instance.Add<WWWGetInviteEventEssenceProduction>().Req();
		WebConnector.Instance.Add<WWWGetSuppressor>().Req();
		WebConnector.Instance.Add<WWWGetMission>().Req();
		WebConnector.Instance.Add<WWWGetTutorial>().Req();
		WebConnector.Instance.Add<WWWGetScenario>().Req();
		WebConnector.Instance.Add<WWWGetGuide>().Req();
		WebConnector.Instance.Add<WWWGetTitle>().Req();
		WebConnector.Instance.Add<WWWGetOption>().Req();
		WebConnector.Instance.Add<WWWGetUserOption>().Req();
		WebConnector.Instance.Add<WWWGetShopBuyCount>().Req();
		WebConnector.Instance.Add<WWWGetShopBuyCountForStep>().Req();
		WebConnector.Instance.Add<WWWGetGatchaBuyCount>().Req();
		WebConnector.Instance.Add<WWWGetGachaList>().Req();
		WebConnector.Instance.Add<WWWGetFreeGachaList>().Req();
		WebConnector.Instance.Add<WWWGetGachaCharacterFreeTime>().Req();
		WebConnector.Instance.Add<WWWEnchantItemFailList>().Req();
		WebConnector.Instance.Add<WWWCollectionList>().Req();
		WebConnector.Instance.Add<WWWCollectionRewardList>().Req();
		WebConnector.Instance.Add<WWWEventCollectionList>().Req();
		WebConnector.Instance.Add<WWWEventRandomboxOpenList>().Req();
		WebConnector.Instance.Add<WWWEventLoginRefresh>().Req();
		WebConnector.Instance.Add<WWWExpeditionQuickSettingGet>().Req();
		WebConnector.Instance.Add<WWWGetFriendsAlertFriends>().Req();
		WebConnector.Instance.Add<WWWGetAds>().Req();
		WebConnector.Instance.Add<WWWGetDungeonCloseAds>().Req();
		WebConnector.Instance.Add<WWWGetCityInfo>().Req();
		WebConnector.Instance.Add<WWWGetRegistration>().Req();
		WebConnector.Instance.Add<WWWGetUnion>().Req();
		WebConnector.Instance.SendSchedule();
	}
}
