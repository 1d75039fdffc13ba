/*
 * Shows a promotional banner whose image and link depend on the game language, lets the player
 * slide it open or closed, and opens the link in a web view when it is tapped. Awake finds the
 * texture, button and two arrow children, schedules the download 0.1 seconds later and restores
 * the open or closed layout from the shared GameData banner state. StartPromotionDownload picks
 * the URL and link, queues the image download and sets _state to Start; Update moves it to Finish
 * once the texture arrives. ToggleShow flips the shared state and plays an animation whose
 * callback snaps the position and arrows to match.
 */
using UnityEngine;

public class Banner : MonoBehaviour
{
	public enum State
	{
		None = 0,
		Start,
		Finish,
	}

	/// <summary>
	/// Cleared in Awake, so a non-null mainTexture later means the downloaded image has been
	/// assigned.
	/// </summary>
	UITexture _tex;
	UIButton _btn;

	Transform _arrowForm1;
	Transform _arrowForm2;

	/// <summary>
	/// None until StartPromotionDownload runs, Start while the image is pending, Finish once it is
	/// shown; banner taps are ignored before Finish.
	/// </summary>
	State _state;

	/// <summary>
	/// Link handed to the web view popup; when empty, the banner button is disabled.
	/// </summary>
	string _linkID = string.Empty;

    void Awake()
	{
		_tex = transform.Find( "BannerMenu" ).GetComponent<UITexture>();
		_tex.mainTexture = null;
		_btn = _tex.gameObject.GetComponent<UIButton>();
		_arrowForm1 = _tex.transform.Find( "Arrow1" );
		_arrowForm2 = _tex.transform.Find( "Arrow2" );

		// Because the download starts 0.1 seconds later, _state stays None for the first frames
		// and Update returns at once.
		Invoke( "StartPromotionDownload", 0.1f );

		SceneDirector.BuildButtonMessage( this.gameObject , this, "Message" );

		InitBanner();
	}

	void Update()
	{
		if( _state == State.None )
		{
			return;
		}

		// Detects completion by polling the texture instead of waiting for a callback.
		if( _state == State.Start &&
			_tex.mainTexture != null )
		{
			_state = State.Finish;
		}
	}

	void StartPromotionDownload()
	{
		string imageURL = string.Empty;
		Option.Language language = Option.GetLanguage();
		if( language == Option.Language.English )
		{
			imageURL = Global.Instance.GetEnvironmentConfig ("BANNER_URL_ENGLISH");
		}
		else if( language == Option.Language.Chinese)
		{
			imageURL = Global.Instance.GetEnvironmentConfig ("BANNER_URL_CHINESE");
		}
		else
		{
			imageURL = Global.Instance.GetEnvironmentConfig ("BANNER_URL");
		}

		if( language == Option.Language.English )
		{
			_linkID = Global.Instance.GetEnvironmentConfig ("BANNER_LINK_ENGLISH");
		}
		else if( language == Option.Language.Chinese)
		{
			_linkID = Global.Instance.GetEnvironmentConfig ("BANNER_LINK_CHINESE");
		}
		else
		{
			_linkID = Global.Instance.GetEnvironmentConfig ("BANNER_LINK");
		}

		// An empty link turns the button off, so the banner can't be tapped open.
		_btn.isEnabled = ( _linkID.Length > 0 ) ? true : false;

		DownLoadTexture.Instance.Add(imageURL, _tex, false);

		_state = State.Start;
	}

	void InitBanner()
	{
		// First switches to Show and schedules SetFirst in 30 seconds to close it. Close applies
		// the closed layout without animating. Any other state leaves the layout as it is.
		if( Global.Instance._GameData._isBannerShow == GameData.BannerState.First )
		{
			Global.Instance._GameData._isBannerShow = GameData.BannerState.Show;
			
			Invoke( "SetFirst", 30.0f );
		}
		else if (Global.Instance._GameData._isBannerShow == GameData.BannerState.Close)
		{
			callBackAni(null);
		}
	}

	void SetFirst()
	{
		// The timed close is skipped if the state is no longer Show when the timer fires.
		if( Global.Instance._GameData._isBannerShow != GameData.BannerState.Show )
		{
			return;
		}

		ToggleShow();
	}

	void ToggleShow()
	{
		// Any existing AnimationSequence is removed and a new one is added, so only one open or
		// close sequence drives the banner.
		AnimationSequence tempAniSeq = this.gameObject.GetComponent<AnimationSequence>();
		if( !(tempAniSeq == null) )
			Destroy( tempAniSeq );

		tempAniSeq = gameObject.AddComponent<AnimationSequence>();
		// The shared state is flipped before the animation plays, so callBackAni sees the new
		// state when the animation ends.
		if( Global.Instance._GameData._isBannerShow == GameData.BannerState.Show )
		{
			Global.Instance._GameData._isBannerShow = GameData.BannerState.Close;
			tempAniSeq.PlaySequence( "Ani_BannerClose", callBackAni );
		}
		else
		{
			Global.Instance._GameData._isBannerShow = GameData.BannerState.Show;
			tempAniSeq.PlaySequence( "Ani_BannerOpen", callBackAni );
		}
	}

	void callBackAni( GameObject obj )
	{
		// Show puts the texture at x = 0 and shows Arrow1. Close moves it to x = -230 and shows
		// Arrow2. y and z are kept, and the First state changes nothing.
		Vector3 posTex = _tex.transform.localPosition;
		if( Global.Instance._GameData._isBannerShow == GameData.BannerState.Show )
		{
			_tex.transform.localPosition = new Vector3( 0.0f, posTex.y, posTex.z );
			_arrowForm1.gameObject.SetActive( true );
			_arrowForm2.gameObject.SetActive( false );
		}
		else if( Global.Instance._GameData._isBannerShow == GameData.BannerState.Close )
		{
			_tex.transform.localPosition = new Vector3( -230.0f, posTex.y, posTex.z );
			_arrowForm1.gameObject.SetActive( false );
			_arrowForm2.gameObject.SetActive( true );
		}
	}

	public void Message( UIButton btn )
	{
		// A tap on the banner opens the web view only on a mobile platform and only after the
		// image has loaded. A tap on either arrow toggles the banner.
		if( btn.gameObject.name.Equals( "BannerMenu" ) )
		{
			if( Application.isMobilePlatform == false )
			{
				return;
			}

			if( _state != State.Finish )
			{
				return;
			}

			PopupUniWebView popupUniWebView = 
				PopupManager.Instance.Show<PopupUniWebView>(PopupManager.PopupType.WebView, Define.PopupAnimation.None, true);
			popupUniWebView.InitPopup(_linkID, null);
		}
		else if( btn.gameObject.name.Equals( "Arrow1" ) || 
				 btn.gameObject.name.Equals( "Arrow2" ) )
		{
			// Cancels the pending timed close so it can't undo the player's toggle.
			if( Global.Instance._GameData._isBannerShow == GameData.BannerState.First )
			{
				CancelInvoke("SetFirst");
			}

			ToggleShow();
		}
	}
}
