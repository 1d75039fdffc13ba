/*
 * Collects the player's agreement to two policies before login. Two toggle buttons flip separate
 * flags, and after every button message CheckAgree mirrors the flags onto check-mark sprites. Once
 * both flags are set, it saves the policy version as an option, schedules StartLogin on the
 * current LoginScene after 0.2 seconds, closes the popup and logs completion. InitPopup must run
 * first because it caches the check sprites that CheckAgree uses.
 */
using UnityEngine;

public class PopupLicenceAgreement : PopupBase 
{
    short _policyVersion = 0;
    /// <summary>
    /// Latches true once both policies are agreed; Message then ignores every button, so the login
    /// start runs only once.
    /// </summary>
    private bool _allAgree = false;
    private bool _agreeServicesPolicy = false;
    private bool _agreePersonalPolicy = false;

	private UISprite _servicesPolicyCheck;
	private UISprite _personalPolicyCheck;

    public PopupLicenceAgreement() : base()
    {
    }

    public void InitPopup(short policyVersion)
    {
        _policyVersion = policyVersion;

		_servicesPolicyCheck = transform.Find("LeftButton").Find("CheckBack").Find("Check").GetComponent<UISprite>();
		_personalPolicyCheck = transform.Find("RightButton").Find("CheckBack").Find("Check").GetComponent<UISprite>();

		AnalyticsIntegration.Instance.LogFirstTimeExperience("terms_try");
    }
	
    void CheckAgree()
    {
        _servicesPolicyCheck.gameObject.SetActive(_agreeServicesPolicy);
		_personalPolicyCheck.gameObject.SetActive(_agreePersonalPolicy);

        if (_agreeServicesPolicy && _agreePersonalPolicy)
        {
            _allAgree = true;
            // The version is saved as its decimal string, for example 3 becomes "3".
            Option.SetOption(Option.OptionType.ServicesPolicy, _policyVersion.ToString());

			LoginScene scene = SceneDirector.GetCurScene() as LoginScene;
            scene.Invoke("StartLogin", 0.2f);

            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);

			AnalyticsIntegration.Instance.LogFirstTimeExperience("terms_complete");
        }
    }

    public override void Message(UIButton btn)
    {
        if (_allAgree) return;

        if (btn.name.Equals("LeftButton"))
        {
            _agreeServicesPolicy = !_agreeServicesPolicy;
        }
        else if (btn.name.Equals("RightButton"))
        {
            _agreePersonalPolicy = !_agreePersonalPolicy;
        }
		else if(btn.name.Equals("Button1"))
		{
			// Policy links open only on mobile. A configured SERVICES_URL opens in a web-view
			// popup; otherwise the article id is read from SERVICES_ID, defaulting to 1 when that
			// is empty, and passed to GLink.
			if(Application.isMobilePlatform)
			{
				string link = TableManager.GameConfig ("SERVICES_URL");
				if(string.IsNullOrEmpty(link))
				{
					string gLinkStr = TableManager.GameConfig ("SERVICES_ID");
					int gLinkId = 1;
					if(!string.IsNullOrEmpty(gLinkStr))
						gLinkId = int.Parse(gLinkStr);
					
					GLink.sharedInstance ().executeArticle (gLinkId);
				}
				else
				{
					PopupUniWebView popup = PopupManager.Instance.Show<PopupUniWebView> (PopupManager.PopupType.WebView, Define.PopupAnimation.None, true);
					popup.InitPopup (link, null);
				}
			}
		}
		else if(btn.name.Equals("Button2"))
		{
			// Same flow as Button1, using PERSONAL_URL and PERSONAL_ID.
			if(Application.isMobilePlatform)
			{
				string link = TableManager.GameConfig ("PERSONAL_URL");
				if(string.IsNullOrEmpty(link))
				{
					string gLinkStr = TableManager.GameConfig ("PERSONAL_ID");
					int gLinkId = 1;
					if(!string.IsNullOrEmpty(gLinkStr))
						gLinkId = int.Parse(gLinkStr);
					
					GLink.sharedInstance ().executeArticle (gLinkId);
				}
				else
				{
					PopupUniWebView popup = PopupManager.Instance.Show<PopupUniWebView> (PopupManager.PopupType.WebView, Define.PopupAnimation.None, true);
					popup.InitPopup (link, null);
				}
			}
		}

        // Runs after every button, including the link buttons, so the check marks always match the
        // current flags.
        CheckAgree();
    }
}
