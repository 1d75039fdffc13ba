/*
 * Shows a banner event: an image chosen by language and up to two link buttons whose clicks run
 * the configured action. init lays out the buttons from the event's button list and then calls
 * SetImage, which tries a cached texture first, then a local file, then a background download.
 * Each shown button is renamed to its 1-based position so that Message can map a click back to its
 * button data.
 */
using UnityEngine;

public class CompEventBanner : CompEvent {
	public CompEventBanner() {
	}

	private UITexture _tex;

	/// <summary>
	/// Fetched again on each read; it may be null once the event is gone.
	/// </summary>
	private EventBanner _data {
		get {
			EventBanner result = (EventBanner)Global.Instance._eventManager.GetEvent(this._eventIdx);
			return result;
		}
	}

	public override void AttachPrefab(int eventIdx) {
		base.SetEventObj(NGUITools.AddChild(base.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_EventList_Viewer", false)), eventIdx);
	}

	protected override void init() {
		if(this._data == null) {
			base.ClosePopup();
			return;
		}

		this._tex = this._eventObj.transform.Find("Img").GetComponent<UITexture>();

		Transform buttonTrans = null;
		Transform _1Button = this._eventObj.transform.Find("1Button");
		Transform _2Button = this._eventObj.transform.Find("2Button");
		_1Button.gameObject.SetActive(false);
		_2Button.gameObject.SetActive(false);

		// Only counts of one and two pick a container. With no buttons, both containers stay
		// hidden and the loop below does nothing.
		if(this._data._buttonList.Count.Equals(1)) {
			buttonTrans = _1Button;
		}
		else if(this._data._buttonList.Count.Equals(2)){
			buttonTrans = _2Button;
		}

		_1Button.gameObject.SetActive(this._data._buttonList.Count == 1);
		_2Button.gameObject.SetActive(this._data._buttonList.Count == 2);

		for(int i=0;i<this._data._buttonList.Count;++i) {
			Transform button = buttonTrans.transform.Find(string.Format("Button{0}", i+1));

			EventBanner.buttonData buttonData = null;
			if(this._data._buttonList.Count > i) {
				buttonData = this._data._buttonList[i];
			}

			// A link type of "0" hides the button. Otherwise the button is shown, renamed and
			// labeled in the current language, falling back to the default name.
			if(buttonData != null && !buttonData._linkType.Equals("0")) {
				button.gameObject.SetActive(true);
				// Renamed to "1" or "2" so that Message can convert the name back into a list
				// index.
				button.name = string.Format("{0}",i+1);
				SceneDirector.BuildButtonMessage(button.gameObject, this, "Message");

				UILabel label = button.Find("Label").GetComponent<UILabel>();
				if( this._language == Option.Language.Korean ) {
					label.text = buttonData._buttonName;
				}
				else if( this._language == Option.Language.Japanese ) {
					label.text = buttonData._buttonNameJpn;
				}
				else if( this._language == Option.Language.English ) {
					label.text = buttonData._buttonNameEng;
				}
				else if( this._language == Option.Language.Chinese ) {
					label.text = buttonData._buttonNameChn;
				}
				else {
					label.text = buttonData._buttonName;
				}
			}
			else {
				button.gameObject.SetActive(false);
			}
		}

		this.SetImage();
	}

	private void SetImage() {
		if(this._data == null) {
			base.ClosePopup();
			return;
		}
		string imageUrl = string.Empty;
		string localUrl = string.Empty;

		// For Korean an empty URL stays empty, and other languages take their own field as it is.
		// An empty result returns before any loading and leaves the texture as it was.
		if(this._language == Option.Language.Korean) {
			if(this._data._imageUrl.Length >= 1) {
				imageUrl = this._data._imageUrl;
			}
		}
		else if( this._language == Option.Language.Japanese ) {
			imageUrl = this._data._imageUrlJpn;
		}
		else if( this._language == Option.Language.English ) {
			imageUrl = this._data._imageUrlEng;
		}
		else if( this._language == Option.Language.Chinese ) {
			imageUrl = this._data._imageUrlChn;
		}
		else {
			imageUrl = this._data._imageUrl;
		}

		if( imageUrl.Length < 1 ) {
			return;
		}
		// 캐쉬된 데이타
		Texture2D cacheTex = ResManager.GetDownloadTexture(imageUrl);
		if( null != cacheTex ) {
			this._tex.mainTexture = cacheTex;
		}
		else if( DownLoadTexture.Instance.GetFullFileUrl( Application.persistentDataPath, imageUrl, out localUrl ) ) {
			Texture2D tex = DownLoadTexture.Instance.LoadTexture(localUrl);
			this._tex.mainTexture = tex;
			DataContainer.Instance.AddData(imageUrl, tex);
		}
		else {
			DownLoadTexture.Instance.Add(imageUrl, this._tex);
		}
	}

	public void Message(UIButton btn) {
		if(this._data == null) {
			base.ClosePopup();
			return;
		}
		// The name set in init gives a 1-based index, so button "2" reads _buttonList[1].
		int buttonIdx = System.Convert.ToInt32(btn.name);
		if(this._data._buttonList.Count >= buttonIdx) {
			EventBanner.buttonData buttonData = this._data._buttonList[buttonIdx-1];

			// _linkType is a numeric string cast to the link enum. The meaning of _linkValue
			// depends on the type: a popup link id, a scene name, a tutorial id, a tab index, an
			// article id or the web view's input.
			switch( (EventBanner.linkType)int.Parse(buttonData._linkType) ) {
				case EventBanner.linkType.open_popup: {
					CompMission.PopupLinkType((DesignMission.PopupLinkType)int.Parse(buttonData._linkValue));
					PopupManager.Instance.Close(PopupManager.PopupType.EventList, Define.PopupAnimation.Close);
					break;
				}
				case EventBanner.linkType.move_scene: {
					// "Gacha" sets the shop flags and fades to the Shop scene; any other value is
					// loaded directly as a scene name.
					if( buttonData._linkValue.Equals("Gacha") ) {
						Global.Instance._GameData._isGotoGatcha = true;
						Global.Instance._GameData._gachaId = 0;
						SceneDirector.ChangeScene( "Shop", SceneDirector.LoadingType.Fade );
					}
					else {
						SceneDirector.ChangeScene( buttonData._linkValue, SceneDirector.LoadingType.Normal );
					}
					
					break;
				}
				case EventBanner.linkType.move_tutorial: {
					int tutorialId = int.Parse(buttonData._linkValue);
					// Ignored while a tutorial is already running.
					if( false == Tutorial.IsTutorial() ) {
						Tutorial.Instance.StartTutorial(tutorialId);
					}
					break;
				}
				case EventBanner.linkType.move_eventList: {
					PopupEventList popup = PopupManager.Instance.GetPopupScript<PopupEventList>(PopupManager.PopupType.EventList);
					popup.ChangeTabFromIdx(int.Parse(buttonData._linkValue));
					break;
				}
				case EventBanner.linkType.open_naverSDK: {
					// Defaults to article 1 when no value is given.
					int articleId = 1;
					if (!string.IsNullOrEmpty(buttonData._linkValue))
					{
						articleId = int.Parse(buttonData._linkValue);
					}
					GLink.sharedInstance().executeArticle(articleId);
					break;
				}
				case EventBanner.linkType.open_webView: {
					PopupUniWebView popup = PopupManager.Instance.Show<PopupUniWebView>(PopupManager.PopupType.WebView);
					popup.InitPopup(buttonData._linkValue);
					break;
				}
				// Accepted, but does nothing.
				case EventBanner.linkType.open_helpshift: {
					break;
				}
			}
		}
	}
}
