/*
 * Drives the title screen: InitScene starts shared services, resets ranking popups, wires a Skip
 * button, and then starts a delayed chain that ends in a fade to the "Login" scene. The chain runs
 * through Invoke calls keyed by method name strings. On mobile, PushHandlerDelegate runs as the
 * push-registration callback and then goes through InitNaverSDK and CheckPermission. On other
 * platforms it runs after a timer and then goes straight to MoveLoginScene. Renaming any invoked
 * method breaks the chain without a compile error.
 */
using UnityEngine;

public class TitleScene : SceneBase
{
	/// <summary>
	/// Cleared on the first InitScene call, so the splash first-time event is logged once per
	/// instance of this component.
	/// </summary>
	bool _isFirst = true;
	public override void InitScene()
	{
        SceneDirector.Instance.InitSceneDirector();
        Log.Normal("TitleScene.InitSceneDirector");
        Camera.main.backgroundColor = Color.black;

		InitSceneStart();
        Log.Normal("TitleScene.InitSceneStart");

        CrashReportIntegration.Instance.Initialize();
        Log.Normal("TitleScene.CrashReportIntegration");

		AnalyticsIntegration.Instance.Initialize();
		Log.Normal("TitleScene.AnalyticsIntegration");

        SoundManager.Instance.LoadSound();
        Log.Normal("TitleScene.SoundManager");

        PopupIncomeRanking.ResetUpdate();
        Log.Normal("TitleScene.PopupIncomeRanking");

        PopupGuildRanking.ResetUpdate();
        Log.Normal("TitleScene.PopupGuildRanking");

        PopupLevelRanking.ResetUpdate();
        Log.Normal("TitleScene.PopupLevelRanking");

        PopupGuildFacilitySupportRanking.ResetUpdate();
        Log.Normal("TitleScene.PopupGuildFacilitySupportRanking");

        Global.Instance.Init();
        Log.Normal("TitleScene.Global");

        if(_isFirst)
		{
			_isFirst = false;
			AnalyticsIntegration.Instance.LogFirstTimeExperience("splash_complete");
            Log.Normal("TitleScene.LogFirstTimeExperience");
		}

		// The "Message" string names the Message method below, so the two must stay in step.
		SceneDirector.BuildButtonMessage(_root, this, "Message");
        Log.Normal("TitleScene.BuildButtonMessage");

        // Initialize Push
        if (Application.isMobilePlatform)
        {
			PushHandler.Instance.RegisterPush(PushHandlerDelegate);
            Log.Normal("TitleScene.RegisterPush");
        }
        else
        {
			// Without push registration on desktop or in the editor, nothing else calls
			// PushHandlerDelegate, so this timer is what keeps the chain moving.
			Invoke ("PushHandlerDelegate", 0.5f);
        }

        Tutorial.RemoveTutorial();
        Scenario.RemoveScenario();

        InitSceneEnd();
        Log.Normal("TitleScene.InitSceneEnd");
	}
	public override void EnterScene()
	{
        EnterSceneStart();

        EnterSceneEnd();
	}
    void StartLogo()
    {
		EndLogo(null);
    }
	void EndLogo(GameObject obj)
	{
		SceneDirector.ChangeScene("Login", SceneDirector.LoadingType.Fade);
	}
	/// <summary>
	/// Only a button named "Skip" is handled, and it jumps straight to the Login scene change;
	/// every other button is ignored.
	/// </summary>
	private void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Skip"))
		{
            EndLogo(null);
		}
	}
    private void MoveLoginScene()
    {
        Log.Normal("TitleScene.MoveLoginScene - 1");
        Invoke("StartLogo", 0.1f);
        Log.Normal("TitleScene.MoveLoginScene - 2");
    }

    private void ShowSkip()
    {
        _root.transform.Find("Skip").gameObject.SetActive(true);
    }

    /// <summary>
    /// In the editor a stored language is kept, and Korean is only written when it is Unknown. On a
    /// device Korean is always written, overwriting any saved choice. The common language table
    /// loads afterwards, so it reads the language just set.
    /// </summary>
    private void InitLanguage()
    {
        Log.Normal("TitleScene.InitLanguage - 1");

        Option.Language curLanguage = Option.GetLanguage();
        Log.Normal("TitleScene.InitLanguage - 2");

        if ( Application.isEditor == true )
        {
            Log.Normal("TitleScene.InitLanguage - 3");

            if ( curLanguage == Option.Language.Unknown )
            {
                Log.Normal("TitleScene.InitLanguage - 4");

                curLanguage = Option.Language.Korean;
                Option.SetLanguage(curLanguage);
            }
        }
        else
        {
            Log.Normal("TitleScene.InitLanguage - 5");
            Log.Normal("TitleScene.InitLanguage - 9");

            curLanguage = Option.Language.Korean;
            Option.SetLanguage(curLanguage);
        }

        Log.Normal("TitleScene.InitLanguage - 10");

        TableManager.Instance.LoadCommonLanguage();

        Log.Normal("TitleScene.InitLanguage - 11");
    }

	private void PushHandlerDelegate()
	{
        Log.Normal("TitleScene.PushHandlerDelegate - 1");

        InitLanguage();

		if (Application.isMobilePlatform)
		{
			Invoke("InitNaverSDK", 0.2f);
		}
        else
		{
			Invoke ("MoveLoginScene", 0.2f);
		}

        Log.Normal("TitleScene.PushHandlerDelegate - 2");
	}

    private void InitNaverSDK()
	{  
        Log.Normal("TitleScene.InitNaverSDK - 1");

		GLink.sharedInstance().setShowWidgetWhenUnloadSDK(false);
		Invoke ("CheckPermission", 0.2f);

        Log.Normal("TitleScene.InitNaverSDK - 2");
	}

    private void CheckPermission()
	{
        // The flag is stored as the strings "TRUE"/"FALSE", and "FALSE" is assumed when unset.
        // Once it is "TRUE", the permission check is skipped on later launches.
        string option = Option.GetOption(Option.OptionType.Read_Permission, "FALSE");
		if( option == "FALSE" )
		{
			if( UniAndroidPermission.IsPermitted(AndroidPermission.READ_EXTERNAL_STORAGE) == false )
			{
                // Returning here leaves MoveLoginScene unscheduled until the user taps the box's
                // button, whose callback continues the chain.
                var msg = MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One
					,TableManager.CommonString(100023), callbackRequestPermission);
                MsgBox.Instance.ChangeLabelButton(msg, 100012, 100011);
                return;
			}
			else
			{
                Option.SetOption(Option.OptionType.Read_Permission, "TRUE");
			}
		}

		Invoke("MoveLoginScene", 0.2f);
	}

	void callbackRequestPermission(GameObject obj, UIButton btn)
	{
		// The request is deferred by 0.2s while the message box is closed right away.
		Invoke ("RequestPremission", 0.2f);
        MsgBox.Instance.Close(obj);
	}
    
	void RequestPremission ()
	{
        // The flag is set before the result is known, so the prompt is not shown again even if the
        // user denies. Both callbacks only log, and the scene change is scheduled without waiting
        // for the answer.
        Option.SetOption(Option.OptionType.Read_Permission, "TRUE");
		UniAndroidPermission.RequestPremission (AndroidPermission.READ_EXTERNAL_STORAGE
		                                       , () => {Log.Normal ("READ_EXTERNAL_STORAGE is Success");}
		                                       , () => {Log.Normal ("READ_EXTERNAL_STORAGE id Not");});

		Invoke("MoveLoginScene", 0.2f);
	}

    /// <summary>
    /// These overrides only forward to SceneBase; InitScene and EnterScene call them to bracket
    /// their own steps.
    /// </summary>
    public override void InitSceneStart()
	{
		base.InitSceneStart();
	}
    public override void InitSceneEnd()
    {
        base.InitSceneEnd();
    }
    public override void EnterSceneStart()
	{
        base.EnterSceneStart();
    }
    public override void EnterSceneEnd()
    {
        base.EnterSceneEnd();
    }
}
