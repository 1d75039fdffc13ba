/*
 * Lets the player pick, change or clear the character deployed on one suppressor. InitPopup loads
 * the suppressor and its world design, hides the parent popup's gauge, builds a character list and
 * an info card, and preselects the deployed character if there is one. List taps and card taps
 * change _infoCharacter, and each change calls UpdateCharacterInfo, which redraws the stats and
 * then the cost panel through UpdateInfo. Setting checks the choice and sends a deploy request,
 * asking for confirmation before it replaces or clears a deployed character. Every path that
 * closes the popup without a request shows the parent gauge again.
 */
using UnityEngine;

public class PopupSuppressorCharacter : PopupBase {

	long _suppressorIdx;
	SuppressorData _suppressor;
	DesignWorld _designWorld;
	CharacterList _listScript;
	/// <summary>
	/// The candidate shown in the info panel. Null means nothing is selected, which Setting turns
	/// into a clear request when a character is deployed.
	/// </summary>
	Character _infoCharacter;
	CharacterCard _infoCard;
	Transform _charRoot;
	GameObject _noCharacter;

	public void InitPopup(long suppressorIdx) {
		_suppressorIdx = suppressorIdx;
		_suppressor = Global.Instance.GetInventory().GetSuppressor (_suppressorIdx);
		// A missing suppressor closes the popup before any UI is built.
		if (_suppressor == null) {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
			return;
		}
		_designWorld = TableManager.Instance.GetWorld (_suppressor._worldId);

		// Effect
		PopupSuppressor popup = PopupManager.Instance.GetPopupScript<PopupSuppressor>(PopupManager.PopupType.Suppressor);
		// Hides the parent popup's countdown gauge while this one is open, and the closing paths
		// below show it again.
		if (null != popup) {
			popup.HideEffect();
		}

		// Read before the list is built, then used after it to preselect the deployed character.
		long deployCharacterIdx = _suppressor._characterIdx;
		GameObject listObj = NGUITools.AddChild(transform.Find("PositionCharacterList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList"));
		listObj.name = "CharacterList";
		_listScript = listObj.AddComponent<CharacterList>();
		// Set before init, so the list has this suppressor's index when it builds. SelectCharacter
		// is the tap callback.
		_listScript.SetNotSkipSuppressorIdx(_suppressorIdx);
		_listScript.init (BaseCard.CardType.Character_Suppressor_SelectItem, 5, 1, SelectCharacter, true, 0 , 0, 0, 0);
		_listScript._isCheckNewMark = true;

		_charRoot = transform.Find ("Character");
		GameObject obj = NGUITools.AddChild(_charRoot.Find("Card").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
		obj.name = "CharacterCard";
		SceneDirector.BuildButtonMessage(obj, this, "UnSelectCard");
		_infoCard = obj.GetComponent<CharacterCard>();
		UIPanel panel = gameObject.GetComponent<UIPanel> ();
		// The list panel's depth is offset by this popup's depth. For example, a popup at 10 and a
		// list at 2 gives 12, which keeps the list's relative order above this popup's panel.
		_listScript.getScrollView ().panel.depth = panel.depth + _listScript.getScrollView().panel.depth;

		// NoCharacter is optional. When it is absent, _noCharacter stays null and
		// UpdateCharacterInfo skips it.
		Transform oTrans = transform.Find ("NoCharacter");
		if (null != oTrans) {
			_noCharacter = transform.Find ("NoCharacter").gameObject;
		}

		if (0 < deployCharacterIdx) {
			// Marks the deployed character in the list and loads it as the candidate, so pressing
			// Setting without a change just closes.
			_listScript.SelectListFromObjectIdx(deployCharacterIdx);
			_infoCharacter = Global.Instance.GetInventory().GetCharacterData (deployCharacterIdx);
			UpdateCharacterInfo();
		}else{
			// 캐릭터 정보
			UpdateCharacterInfo();
		}
	}
	
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{	
			PopupSuppressor script = PopupManager.Instance.GetPopupScript<PopupSuppressor>(PopupManager.PopupType.Suppressor);
			if (null != script) {
				script.ShowEffect();
			}
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}else if(btn.gameObject.name.Equals("Setting")){
			// 정화캐릭터가 선택 안되었을 경우
			if(_infoCharacter == null) {
				// 이미 정화 캐릭터가 있다면 경고
				if ( _suppressor._characterIdx > 0) {
					// With nothing selected and a character deployed, confirmation 53712 comes
					// first, and SendDeploy then sends index 0.
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53712, WarningEmptyDeploy);
				}else{
					// 그냥 닫기
					PopupSuppressor script = PopupManager.Instance.GetPopupScript<PopupSuppressor>(PopupManager.PopupType.Suppressor);
					if (null != script) {
						script.ShowEffect();
					}
					PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
				}
				return;
			// 동일한 캐릭터 선택
			}else if(_infoCharacter._idx == _suppressor._characterIdx) {
				PopupSuppressor script = PopupManager.Instance.GetPopupScript<PopupSuppressor>(PopupManager.PopupType.Suppressor);
				if (null != script) {
					script.ShowEffect();
				}
				PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
				return;
			// 채굴력이 부족한 경우
			}else if(_infoCharacter.getExcavate() < _designWorld._needExcavate) {
				// Rejects a candidate whose excavate value is below the world's need. This matches
				// the string choice in UpdateInfo.
				InstanceMsg.Instance.AddMsg(53628, InstanceMsg.Position.Top);
				return;									
			}
			// 정화 캐릭터가 있는 경우
			if ( _suppressor._characterIdx > 0) {
				// Replacing a deployed character goes through the same confirmation as clearing
				// one.
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53712, WarningEmptyDeploy);
				return;
			}
			// Reached only with a new, qualified candidate and no character deployed.
			SendDeploy (btn);
		}
	}

	/// <summary>
	/// Targets the suppressor by index and id, plus the world index and id. A null candidate sends
	/// character index 0, and the button is stored on the request.
	/// </summary>
	void SendDeploy(UIButton btn) {
		WWWDeploySuppressor www = WebConnector.Instance.Add<WWWDeploySuppressor>();
		www._inputParam._idx = _suppressor._idx;
		www._inputParam._suppressorId = _suppressor._suppressorId;
		www._inputParam._worldIdx = _suppressor._worldIdx;
		www._inputParam._worldId = _suppressor._worldId;
		if (_infoCharacter != null) {
			www._inputParam._characterIdx = _infoCharacter._idx;
		} else {
			www._inputParam._characterIdx = 0;
		}
		www._reqButton = btn;
		www.Req();
	}

	void WarningEmptyDeploy(GameObject popupObj, UIButton btn) {
		// Only Yes sends the deploy request, and every button closes the box.
		if (btn.gameObject.name.Equals("Yes")) {
			SendDeploy(btn);
		}
		MsgBox.Instance.Close(popupObj);
	}

	public void SelectCharacter(UIButton btn, BaseObject data)
	{
		Character c = data as Character;
		// Tapping the current candidate again clears it, and tapping any other character replaces
		// it.
		if (_infoCharacter != null && _infoCharacter._idx == c._idx) {
			_infoCharacter = null;
		} else {
			_infoCharacter = c;
		}
		UpdateCharacterInfo ();
	}
	
	void UnSelectCard(UIButton btn) {
		// The list highlight and its selection dictionary are cleared along with the field, so the
		// list and the card both show no selection.
		_listScript.UpdateSeletedCardState (false);
		_listScript.GetSelectedDictionary ().Clear ();
		_infoCharacter = null;
		UpdateCharacterInfo ();
	}

	void UpdateInfo()
	{
		Transform root = transform.Find ("EssenceInfo");
		// The cost panel is hidden while there is no candidate.
		if (_infoCharacter == null) {
			root.gameObject.SetActive(false);
			return;
		}else{
			root.gameObject.SetActive(true);
		}

		UILabel info = null;
		// 배치 권유 지명
		info = root.Find ("AreaLabel").GetComponent<UILabel> ();
		info.text = string.Format (TableManager.String (106541), TableManager.String (_designWorld._name));
		// 최소 채굴력
		info = root.Find ("LimitLabel").GetComponent<UILabel> ();
		// String 106543 is used when the candidate's excavate is below the need, otherwise 106542.
		// Both are formatted with string 106462 and the needed value.
		info.text = string.Format (TableManager.String (_infoCharacter.getExcavate() < _designWorld._needExcavate ? 106543 : 106542), TableManager.String (106462), _designWorld._needExcavate);
		// 1회 작업 시간
		info = root.Find ("TimeLabel").GetComponent<UILabel> ();
		// Time and material are computed for the candidate's index, so they preview the cost
		// before the character is deployed.
		info.text = string.Format (TableManager.String (106544), Global.Instance.GetInventory().GetSuppressorOneTimeMinute(_suppressor, _infoCharacter._idx));
		// 1회 소모 재료
		info = root.Find ("UseResourceLabel").GetComponent<UILabel> ();
		info.text = string.Format (TableManager.String (106545), Global.Instance.GetInventory().GetSuppressorOneTimeNeedMaterial(_suppressor._worldId, _infoCharacter._idx));
	}

	public void UpdateCharacterInfo() {
		// The empty-state object shows exactly when no candidate is selected.
		if (null != _noCharacter) {
			_noCharacter.SetActive (_infoCharacter == null ? true : false);
		}
		if (_infoCharacter == null) {
			// Clearing hides the job and the stat values but keeps the static captions, and
			// empties the card.
			_charRoot.Find("Job").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel1").Find("Stat1").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel1").Find("PlusStat1").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel2").Find("Stat2").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel2").Find("PlusStat2").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel3").Find("Stat3").gameObject.SetActive(false);
			_charRoot.Find("StaticLabel3").Find("PlusStat3").gameObject.SetActive(false);
			_infoCard.setCard(null, BaseCard.CardType.Character_Suppressor_Selected, false);
		}else{
			DesignCharacter designCharacter = TableManager.Instance.GetDesignCharacter(_infoCharacter._designId);
			DesignCharacterJob designJob = TableManager.Instance.GetDesignCharacterJob(designCharacter._job);
			UILabel jobLabel = _charRoot.Find("Job").GetComponent<UILabel>();
			jobLabel.gameObject.SetActive(true);
			jobLabel.text = TableManager.String(designJob._name);
			UILabel label = null;
			UILabel targetLabel = null;
			UILabel amountLabel = null;				
			label = _charRoot.Find("StaticLabel1").GetComponent<UILabel>();
			label.gameObject.SetActive(true);
			targetLabel = label.transform.Find("Stat1").GetComponent<UILabel>();
			targetLabel.gameObject.SetActive(true);
			amountLabel = label.transform.Find("PlusStat1").GetComponent<UILabel>();
			amountLabel.gameObject.SetActive (true);
			// Stat texts are filled only for job type 3. For any other type the rows are shown
			// with whatever text they already hold.
			if(designJob._type == 3)				
			{								
				label.text = TableManager.String(25011);
				targetLabel.text = string.Format ("{0:N0}", _infoCharacter.getProduceBase());
				{
					// The bonus is the total minus the base. For example, a produce of 150 on a
					// base of 120 shows "+ 30", and zero or less hides the plus label. N0 adds
					// group separators and no decimals.
					long amount = _infoCharacter.getProduce() - _infoCharacter.getProduceBase();								
					if (0 < amount) {
						amountLabel.text = string.Format ("+ {0:N0}", amount);
						amountLabel.gameObject.SetActive(true);
					}else{
						amountLabel.gameObject.SetActive(false);
					}
				}
			}
			
			label = _charRoot.Find("StaticLabel2").GetComponent<UILabel>();
			label.gameObject.SetActive(true);
			targetLabel = label.transform.Find("Stat2").GetComponent<UILabel>();
			targetLabel.gameObject.SetActive(true);
			amountLabel = label.transform.Find("PlusStat2").GetComponent<UILabel>();					
			amountLabel.gameObject.SetActive (true);
			if(designJob._type == 3)				
			{
				label.text = TableManager.String(25012);							
				targetLabel.text = string.Format ("{0:N0}", _infoCharacter.getExcavateBase());
				{
					long amount = _infoCharacter.getExcavate() - _infoCharacter.getExcavateBase();								
					if (0 < amount) {
						amountLabel.text = string.Format ("+ {0:N0}", amount);
						amountLabel.gameObject.SetActive(true);
					}else{
						amountLabel.gameObject.SetActive(false);
					}
				}
			}
			
			label = _charRoot.Find("StaticLabel3").GetComponent<UILabel>();
			label.gameObject.SetActive(true);
			targetLabel = label.transform.Find("Stat3").GetComponent<UILabel>();
			targetLabel.gameObject.SetActive(true);
			amountLabel = label.transform.Find("PlusStat3").GetComponent<UILabel>();
			amountLabel.gameObject.SetActive (true);
			if(designJob._type == 3)				
			{
				label.text = TableManager.String(25013);							
				targetLabel.text = string.Format ("{0:N0}", _infoCharacter.getTransportBase());
				{
					long amount = _infoCharacter.getTransport() - _infoCharacter.getTransportBase();								
					if (0 < amount) {
						amountLabel.text = string.Format ("+ {0:N0}", amount);
						amountLabel.gameObject.SetActive(true);
					}else{
						amountLabel.gameObject.SetActive(false);
					}
				}
			}
			
			_infoCard.setCard(_infoCharacter, BaseCard.CardType.Character_Suppressor_Selected, false);
		}
		// Runs after both branches, so the cost panel always follows the current selection.
		UpdateInfo ();	
	}
}
