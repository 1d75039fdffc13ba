/*
 * Shows a shop promotion image downloaded from a language-specific URL in the environment config
 * and, on mobile, opens the configured article when tapped. Awake schedules the download 0.1 s
 * later, and Update marks the state Finish once the texture arrives.
 */
using UnityEngine;

public class CompShopPromotion : MonoBehaviour
{
	public enum State
	{
		None			= 0,
		Start,
		Finish
	}

	private UITexture		_tex;
	private UIButton		_btn;
	private State		    _state = State.None;
	private string			_linkID = string.Empty;

	void Awake()
	{
		_tex			= gameObject.GetComponent<UITexture>();
		_tex.mainTexture = null;

		_btn			= gameObject.GetComponent<UIButton>();

		Invoke("StartPromotionDownload", 0.1f);
		SceneDirector.BuildButtonMessage(gameObject, this, "Message");
	}

	void Update()
	{
		if( State.None == _state ) return;

		if( State.Start == _state && null != _tex.mainTexture ) {
			_state = State.Finish;
		}
	}

	void StartPromotionDownload()
	{
		string imageUrl = string.Empty;
		
		Option.Language lang = Option.GetLanguage();
		if( Option.Language.English == lang ) {
			imageUrl = Global.Instance.GetEnvironmentConfig( "PROMOTION_URL_ENGLISH" );
		} else if( Option.Language.Chinese == lang ) {
			imageUrl = Global.Instance.GetEnvironmentConfig( "PROMOTION_URL_CHINESE" );
		} else {
			imageUrl = Global.Instance.GetEnvironmentConfig( "PROMOTION_URL" );
		}

		_linkID = Global.Instance.GetEnvironmentConfig( "PROMOTION_LINK" );
		// The button is enabled only when a link ID is configured.
		_btn.isEnabled = 0 < _linkID.Length ? true : false;

		DownLoadTexture.Instance.Add( imageUrl, _tex, false );
		_state = State.Start;
	}


	public void Message( UIButton btn )
	{
		if( false == Application.isMobilePlatform ) {
			return;
		}

		if( _state != State.Finish ) return;

		// The link ID must parse as an integer, and only positive IDs open an article.
		int id = int.Parse( _linkID );
		if( 0 < id ) {
			GLink.sharedInstance().executeArticle( id );
		}
	}
}
