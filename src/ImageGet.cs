/*
 * Loads a profile picture onto an NGUI texture and fades it in. Assigning profile starts a delayed
 * fetch that checks a texture cache first and otherwise downloads from the decrypted URL. When the
 * URL is null, empty or "EMPTY", the default image is used instead. The fetch writes its result
 * into the shared cProfile, and Update polls that object until a texture appears, then applies it
 * with a fade and removes this component. The load flag lives on cProfile, so a profile assigned
 * to several ImageGet instances is fetched once and each instance waits for the same texture.
 */
using UnityEngine;
using System.Collections;

public class ImageGet : MonoBehaviour
{
	public UITexture _texture;
	private cProfile _profile = null;
	
	public cProfile profile
	{
		get
		{
			return _profile;
		}
		set
		{
			_profile = value;
			bool isNullImage = true;
			if( _profile == null ) {
				return;
			}

			if( !_profile._isImageLoad ) 
			{
				_profile._isImageLoad = true;
				if( _profile._url != null && !_profile._url.Equals("EMPTY") && _profile._url.Length > 0 ) {
					StartCoroutine(DownloadTexture2D_delay(_profile));
				}
			}
			
			if( _profile._url == null ) {
				isNullImage = false;
			}
			else if( _profile._url.Equals("EMPTY") || _profile._url.Length < 1 ) {
				isNullImage = false;
			}

			if( !isNullImage ) {
				_profile._tex = ResManager.GetTexture2D("Common/", "default_friend");
			}
			// Cleared so that Update applies the texture, including one already present from an
			// earlier load.
			_profile._isImageSet = false;
		}
	}
	
	void Update()
	{
		if( _texture != null && _profile != null && _profile._isImageSet == false && _profile._tex != null ) {
			SetTextureFade();
			_profile._isImageSet = true;
			_profile = null;
			Destroy(this);
		}
	}

	private IEnumerator DownloadTexture2D_delay(cProfile profile)
	{
		yield return new WaitForSeconds(0.2f);
		DownloadTexture2D_req(profile);
	}

	private void DownloadTexture2D_req(cProfile _profile)
	{
		Texture2D cash_tex = ResManager.GetDownloadTexture( Crypto.AES.Decrypt(_profile._url) );
		if( cash_tex != null ) {
			_profile._tex = cash_tex;
		} else {
			StartCoroutine(DownloadTexture2D( Crypto.AES.Decrypt(_profile._url), _profile ));
		}
	}
	
	private IEnumerator DownloadTexture2D(string strURL, cProfile _profile)
	{	
		WWW www = new WWW(strURL);
		yield return www; 
		
		if( string.IsNullOrEmpty( www.error ) ) {
			Texture2D tex = www.texture;
			// If the response holds no texture, _tex stays null and Update keeps polling.
			if( tex != null ) {
				DataContainer.Instance.AddData( strURL, tex );
				_profile._tex = tex;
			}
		} else {
			_profile._tex = ResManager.GetTexture2D("Common/", "default_friend");
		}

		www.Dispose();
	}
	
	private void SetTextureFade()
	{
		if( _texture != null && _profile._tex != null )
		{
			_texture.mainTexture = _profile._tex;
			
			TweenAlpha oldTween = _texture.gameObject.GetComponent<TweenAlpha>();
			if( oldTween != null ) {
				Destroy(oldTween);
			}
			TweenAlpha tween = _texture.gameObject.AddComponent<TweenAlpha>();
			tween.from = 0f;
			tween.to = 1.0f;
			tween.duration = 0.8f;
		}
	}
	
}

public class cProfile
{
	public string _url;				// profile url
	public bool _isImageLoad;			// 로드 유무
	public bool _isImageSet;			// 세팅 유무
	public Texture2D _tex;			// 텍스쳐
}
