/*
 * Shows a gacha promotion image as a button or banner and, once the image is in place, asks the
 * open gacha shop popup to select that gacha when tapped. InitButton and InitBanner pick a
 * language-specific image key and try three sources in turn: a texture held by ResManager, a file
 * saved under persistentDataPath, and finally a download scheduled 0.1 s later. _state is Finish
 * when a texture is set directly and Start while a download is pending, and Update moves Start to
 * Finish once the texture appears.
 */
using UnityEngine;

public class CompShopGatchaPromotion : MonoBehaviour
{
	public enum State
	{
		None			= 0,
		Start,
		Finish
	}

	public enum ImageType
	{
		None			= 0,

		Banner,
		Button
	}

	private UITexture		_tex;
	private GachaGroup		_gachaGroup = null;


	public State		    _state = State.None;
	private ImageType		_imageType = ImageType.None;

	void Awake()
	{
		// Needs a UITexture on the same object; clearing it lets Update detect when a download
		// fills it.
		_tex			= gameObject.GetComponent<UITexture>();
		_tex.mainTexture = null;
	}

	public void InitButton( GachaGroup gachaGroup, bool enabledLink = true )
	{
		if( null == gachaGroup ) {
			return;
		}

		_gachaGroup = gachaGroup;
		// The type is set before the key check so that StartPromotionDownload knows which URL set
		// to read.
		_imageType	= ImageType.Button;

		string tempUrl		= string.Empty;
		string imageUrlKey	= string.Empty;

		{
			Option.Language lang = Option.GetLanguage();
			if( Option.Language.Korean == lang )      { imageUrlKey = _gachaGroup._buttonUrl; }
			else if( Option.Language.Japanese == lang ) { imageUrlKey = _gachaGroup._buttonUrlJpn;}
			else if( Option.Language.English == lang ) { imageUrlKey = _gachaGroup._buttonUrlEng; }
			else if( Option.Language.Chinese == lang ) { imageUrlKey = _gachaGroup._buttonUrlChn; }
			else { imageUrlKey = _gachaGroup._buttonUrl; }
		}

		// An empty key leaves the image blank, the state at None and the button unlinked.
		if( imageUrlKey.Length < 1 ) {
			return;
		}

		Texture2D tex = ResManager.GetDownloadTexture( imageUrlKey );
		if( null != tex ) {
			_tex.mainTexture = tex;
			_state	 = State.Finish;
		} else if( DownLoadTexture.Instance.GetFullFileUrl( Application.persistentDataPath, imageUrlKey, out tempUrl ) ) {
			// 파일 존재함.
			byte[] bytes = System.IO.File.ReadAllBytes( tempUrl );
			// LoadImage decodes the saved bytes and resizes this 1x1 texture, and the result is
			// stored in DataContainer under the same key.
			Texture2D texImg = new Texture2D (1, 1, TextureFormat.RGBA32, false);
			texImg.LoadImage (bytes);
			_tex.mainTexture = texImg;
			DataContainer.Instance.AddData(imageUrlKey, texImg);
			_state	 = State.Finish;
		} else {
			// Nothing is cached or saved, so the download starts on a delayed call and the state
			// stays None until then.
			Invoke("StartPromotionDownload", 0.1f);
		}

		if( enabledLink ) {
			SceneDirector.BuildButtonMessage(gameObject, this, "Message");
		}
	}

	public void InitBanner( GachaGroup gachaGroup )
	{
		if( null == gachaGroup ) {
			return;
		}

		_gachaGroup = gachaGroup;

		string imageUrlKey = string.Empty;

		{
			Option.Language lang = Option.GetLanguage();
			if( Option.Language.Korean == lang ) { imageUrlKey = _gachaGroup._bannerUrl; }
			else if( Option.Language.Japanese == lang ) { imageUrlKey = _gachaGroup._bannerUrlJpn;}
			else if( Option.Language.English == lang ) { imageUrlKey = _gachaGroup._bannerUrlEng; }
			else if( Option.Language.Chinese == lang ) { imageUrlKey = _gachaGroup._bannerUrlChn; }
			else { imageUrlKey = _gachaGroup._buttonUrl; }
		}

		if( imageUrlKey.Length < 1 ) {
			return;
		}

		// The banner type is set only after a non-empty key is found.
		_imageType  = ImageType.Banner;
		string tempUrl = string.Empty;


		Texture2D tex = ResManager.GetDownloadTexture( imageUrlKey );
		if( null != tex ) {
			_tex.mainTexture = tex;
			_state	 = State.Finish;
		} else if( DownLoadTexture.Instance.GetFullFileUrl( Application.persistentDataPath, imageUrlKey, out tempUrl ) ) {
			// 파일 존재함.
			Texture2D texImg = DownLoadTexture.Instance.LoadTexture( tempUrl );
			_tex.mainTexture = texImg;
			DataContainer.Instance.AddData(imageUrlKey, texImg);
			_state	 = State.Finish;
		} else {
			Invoke("StartPromotionDownload", 0.1f);
		}

		SceneDirector.BuildButtonMessage(gameObject, this, "Message");
	}

	public GachaGroup GetData()
	{
		return _gachaGroup;
	}	

	void Update()
	{
		if( State.None == _state ) return;
		
		// A pending download counts as finished once DownLoadTexture has assigned the texture.
		if( State.Start == _state && null != _tex.mainTexture ) {
			_state = State.Finish;
		}
	}

	void StartPromotionDownload()
	{
		string imageUrl = string.Empty;

		// 가챠 프로모션 이미지 읽기
		Option.Language lang = Option.GetLanguage();
		// The URL is picked again from _imageType and the current language; with type None it
		// stays empty.
		if( ImageType.Banner == _imageType ) 
		{
			if( Option.Language.Korean == lang )      { imageUrl = _gachaGroup._bannerUrl; }
			else if( Option.Language.Japanese == lang ) { imageUrl = _gachaGroup._bannerUrlJpn;}
			else if( Option.Language.English == lang ) { imageUrl = _gachaGroup._bannerUrlEng; }
			else if( Option.Language.Chinese == lang ) { imageUrl = _gachaGroup._bannerUrlChn; }
			else { imageUrl = _gachaGroup._buttonUrl; }
		} 
		else if ( ImageType.Button == _imageType ) {
			if( Option.Language.Korean == lang )      { imageUrl = _gachaGroup._buttonUrl; }
			else if( Option.Language.Japanese == lang ) { imageUrl = _gachaGroup._buttonUrlJpn;}
			else if( Option.Language.English == lang ) { imageUrl = _gachaGroup._buttonUrlEng; }
			else if( Option.Language.Chinese == lang ) { imageUrl = _gachaGroup._buttonUrlChn; }
			else { imageUrl = _gachaGroup._buttonUrl; }
		}

		DownLoadTexture.Instance.Add( imageUrl, _tex, true );
		_state = State.Start;
	}


	public void Message( UIButton btn )
	{
		// Taps before the image is ready do nothing, and the shop popup is only looked up, not
		// opened.
		if( _state != State.Finish ) return;

		PopupShopGatcha popupGatcha = PopupManager.Instance.GetPopupScript<PopupShopGatcha>( PopupManager.PopupType.ShopGatcha );
		if( null != popupGatcha ) {
			popupGatcha.SelectButton( _gachaGroup );
		}
	}
}
