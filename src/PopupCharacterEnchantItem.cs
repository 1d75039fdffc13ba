/*
 * Lets the player pick a character for an enchant quest from a list, then shows the stat gain from
 * the next enchant level. The storage and button passed to InitPopup are kept until the player
 * confirms. At that point GotoEnchant hands them to the mail popup together with the selected
 * character's idx and closes this popup. Selecting a character in the list calls SelectCharacter,
 * which redraws the info panel through UpdateCharacterInfo.
 */
using UnityEngine;

public class PopupCharacterEnchantItem : PopupBase {
	// 스크립트를 타고 전달받을 창고.
	Storage _storage;
	// 완료후 비활성화 처리할 버튼.
	UIButton _btn;
	Character _selectCharacter;
	CharacterCard _baseCard;
	
	// 리스트 스크립트.
	CharacterList _listScript;
	Transform _infoForm;
	Transform _noCharacterForm;
	/// <summary>
	/// 초기화.
	/// </summary>
	public void InitPopup(Storage storage, UIButton btn) {
		// Both values are held until GotoEnchant passes them to PopupMail.checkRequestChoose.
		_storage = storage;
		_btn = btn;

		// 캐릭터 리스트 셋
		GameObject objectList = NGUITools.AddChild(transform.Find("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList"));
		objectList.name = "CharacterList";
		_listScript = objectList.AddComponent<CharacterList>();
		// SelectCharacter is the list's callback, so every selection refreshes the info panel.
		_listScript.initEnchantItemList(BaseCard.CardType.Character_Inventory_SelectItem, 5, 1, new ObjectList.selectDelegate(SelectCharacter), false);

		// 표시되는 캐릭터 리스트는 가장 아래에 표시하도록한다.
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		// Adds the popup's panel depth to the list's own depth so the list draws relative to this
		// popup.
		_listScript.getScrollView().panel.depth = panel.depth + _listScript.getScrollView().panel.depth;
		
		// 강화 퀘스트 대상 아이템 셋.
		GameObject prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		_baseCard = NGUITools.AddChild(transform.Find("Info").Find("PositionCharacterCard").gameObject, prefabCard).GetComponent<CharacterCard>();
		_infoForm = transform.Find("Info");
		_noCharacterForm = transform.Find("NoCharacter");
		// With entries, the list's FirstCardSelect is started by name through Unity's Invoke after
		// 0.21 seconds. With none, the info form is replaced by the NoCharacter form.
		if(_listScript.GetViewListCount() > 0) {
			_listScript.Invoke("FirstCardSelect", 0.21f);
			_noCharacterForm.gameObject.SetActive(false);
		}
		else {
			_infoForm.gameObject.SetActive(false);
			_noCharacterForm.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 캐릭터 선택 처리.
	/// </summary>
	public void SelectCharacter(UIButton btn, BaseObject data) {
		_selectCharacter = data as Character;
		UpdateCharacterInfo();
	}

	/// <summary>
	/// 캐릭터 정보를 갱신.
	/// </summary>
	public void UpdateCharacterInfo() {
		_baseCard.setCard(_selectCharacter, BaseCard.CardType.Character_Enchant_Selected);
		// nextChr is the same character one enchant level higher, and every number shown is next
		// minus current.
		Character nextChr = _selectCharacter.getNextEnchantCharacter();

		// 스탯 표시.
		Transform midInfo = _infoForm.Find("MiddleInfo");
		UILabel statLabel = midInfo.Find("StatLabel").GetComponent<UILabel>();
		UILabel statValLabel = midInfo.Find("StatLabel").Find("Stat").GetComponent<UILabel>();
		UILabel statDetail = midInfo.Find("StatDetail").Find("Label").GetComponent<UILabel>();
		
		DesignCharacterJob job = TableManager.Instance.GetDesignCharacterJob(_selectCharacter.getDesignData()._job);
		// 전사계열.
		if (job._type == 1) {
			statLabel.text = TableManager.String(52692);	// 전투력 : 전사계열 
			statValLabel.text = string.Format(TableManager.String(52695), (nextChr.getHp() + nextChr.getAttack() + nextChr.getDefense()) - (_selectCharacter.getHp() +_selectCharacter.getAttack() + _selectCharacter.getDefense()));	// 강화 설명.
			// 전투 타입에 따른 한글화.
			if (nextChr.getAttackType() == 1) {	// [단일타입]
				statDetail.text = string.Format(TableManager.String(103013), nextChr.getHp() - _selectCharacter.getHp(), nextChr.getAttack() - _selectCharacter.getAttack(), nextChr.getDefense() - _selectCharacter.getDefense());
			}
			else {	// [광역타입]
				statDetail.text = string.Format(TableManager.String(103014), nextChr.getHp() - _selectCharacter.getHp(), nextChr.getAttack() - _selectCharacter.getAttack(), nextChr.getDefense() - _selectCharacter.getDefense());
			}
		}
		// 정찰계열.
		else if (job._type == 2) {
			statLabel.text = TableManager.String(52693);	// 수색력 : 정찰계열
			statValLabel.text = string.Format(TableManager.String(52695), (nextChr.getMobility() + nextChr.getLucky() + nextChr.getSearch()) - (_selectCharacter.getMobility()+ _selectCharacter.getLucky() + _selectCharacter.getSearch()));	// 강화 설명.
			statDetail.text = string.Format(TableManager.String(103015), nextChr.getMobility() - _selectCharacter.getMobility(), nextChr.getLucky() - _selectCharacter.getLucky(), nextChr.getSearch() - _selectCharacter.getSearch());
		}
		// 공작계열.
		else if (job._type == 3) {
			statLabel.text = TableManager.String(52694);	// 효율력 : 공작계열
			statValLabel.text = string.Format(TableManager.String(52695), (nextChr.getProduce() + nextChr.getExcavate() + nextChr.getTransport() - (_selectCharacter.getProduce() +_selectCharacter.getExcavate() + _selectCharacter.getTransport())));	// 강화 설명.
			statDetail.text = string.Format(TableManager.String(103016), nextChr.getProduce() - _selectCharacter.getProduce(), nextChr.getExcavate() - _selectCharacter.getExcavate(), nextChr.getTransport() - _selectCharacter.getTransport());
		}
	}
	/// <summary>
	/// 메세지 처리.
	/// </summary>
	public override void Message(UIButton btn) {
		// 닫기버튼 처리.
		if(btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		// 강화퀘스트 목표 캐릭터가 아니면 강화버튼을 눌러도 말이 없음.
		else if(btn.gameObject.name.Equals("Enchant")) {
			// Without a selected character, pressing Enchant only shows message 53650.
			if (_selectCharacter == null){
				InstanceMsg.Instance.AddMsg(53650, InstanceMsg.Position.Top, 1f);	// 강화 퀘스트 대상이 없음.
				return;
			}
			
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53707, GotoEnchant);
		}
	}
	/// <summary>
	/// 해당 캐릭터 강화처리로 보낸다.
	/// </summary>
	public void GotoEnchant(GameObject popupObj, UIButton btn) {
		// On Yes, the target is passed to the mail popup if it is open, and this popup closes. The
		// confirm box closes either way.
		if (btn.gameObject.name.Equals("Yes")) {
			PopupMail popup = PopupManager.Instance.GetPopupScript<PopupMail>(PopupManager.PopupType.Mail);
			if (popup != null) {
				popup.checkRequestChoose(_storage, _selectCharacter._idx, _btn);
			}
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		MsgBox.Instance.Close(popupObj);
	}
}
