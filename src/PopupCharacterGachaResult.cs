/*
 * Shows the result of a character gacha pull and offers to pull once more from the same gacha
 * group. InitPopup reads the group from the current game data, shows the retry price and currency
 * icon, builds the character's Spine display and plays a result animation chosen by job grade.
 * Message sends the player back to the shop, or sends one more pull request after gachaCheck
 * confirms the buy limit and the player's funds.
 */
using UnityEngine;

public class PopupCharacterGachaResult : PopupBase {
	// 한번더?
	bool _isOneMore = false;
	// 가챠 그룹.
	GachaGroup _gachaGroup;

	/// <summary>
	/// 초기화.
	/// </summary>
	public void InitPopup(Character data) {
		// 가챠 그룹을 얻는다.
		_gachaGroup = Global.Instance._gachaManager.GetGachaGroup(Global.Instance._GameData._gachaId);

		DesignCharacter designData = data.getDesignData();
		UILabel gotLabel = transform.Find("Onemore").Find("Cost").GetComponent<UILabel>();
		UISprite costIcon = transform.Find("Onemore").Find("ButtonImg").Find("Icon").GetComponent<UISprite>();
		UILabel nameLabel = transform.Find("Label").GetComponent<UILabel>();
		// 스파인 생성기.
		GameObject spine = NGUITools.AddChild(transform.Find("PositionResult").gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
		spine.name = "CharacterSpine";
		ObjectSpine spineScript = spine.GetComponent<ObjectSpine>();

		// Cash and EventCash groups show the gem icon, and every other sale type shows the gold
		// icon.
		if(_gachaGroup._saleType == (int)GachaGroup.SaleType.Cash || _gachaGroup._saleType == (int)GachaGroup.SaleType.EventCash) {
			costIcon.spriteName = "resourceicon-gem";
		}
		else {
			costIcon.spriteName = "resourceicon-gold";
		}
		// The label's own prefab text is the format template, and the price is filled into it.
		gotLabel.text = string.Format(gotLabel.text, _gachaGroup._price);

		DesignCharacterGrade grade = TableManager.Instance.GetDesignCharacterGrade(data._grade);
		if(grade != null)
			nameLabel.text = string.Format("{1}{0}[-]", TableManager.String(designData._name), grade._nameLabel);
		
		// 스파인을 초기화.
		spineScript.Init(designData._spineFolder, designData._spineData, ObjectSpine.Animation.idle, nameLabel);
		// 일러스트 캐릭터는 15 프레임으로 이동되게할것.
		spineScript.SetRenderQValue(3);

		// 지터링 처리.
		DesignCharacterJob designJob = TableManager.Instance.GetDesignCharacterJob(designData._job);
		// Job grades 3 and above add the shaking component to the Spine object.
		if (designJob._jobGrade >= 3) {
			spine.AddComponent<CompCharacterGachaShaking>();
		}

		// 모션 설정.
		AnimationSequence animSeqScript = gameObject.AddComponent<AnimationSequence>();
		GetGatchaBuyCountData buyData = Global.Instance.GetInventory().GetGatchaBuyCount(_gachaGroup._idx);
		// When the group's buy limit is reached, the animation name gets a "_1" suffix. For
		// example, job grade 4 at its limit plays "Ani_CharacterGachaResult_4_1".
		if (buyData != null && _gachaGroup._limitCount > 0 && buyData._buyCount >= _gachaGroup._limitCount) {
			animSeqScript.PlaySequence("Ani_CharacterGachaResult_" + designJob._jobGrade + "_1", AnimationEnd);
		}
		else {
			animSeqScript.PlaySequence("Ani_CharacterGachaResult_" + designJob._jobGrade, AnimationEnd);
		}
	}
	/// <summary>
	/// 연출효과 끝.
	/// </summary>
	void AnimationEnd(GameObject obj) {	}
	/// <summary>
	/// 메세지 처리.
	/// </summary>
	public override void Message(UIButton btn) {
		// 닫기버튼 처리.
		if(btn.gameObject.name.Equals("Close")) {
			// Both close buttons set the flag and load the Shop scene; they differ only in the
			// loading type.
			Global.Instance._GameData._isGotoGatcha = true;
			SceneDirector.ChangeScene("Shop", SceneDirector.LoadingType.Fade);
		}
		// 뽑기 닫기 버튼 처리.
		else if(btn.gameObject.name.Equals("Close1btn")) {
			Global.Instance._GameData._isGotoGatcha = true;
			SceneDirector.ChangeScene("Shop", SceneDirector.LoadingType.FadeEffect);
		}
		else if(btn.gameObject.name.Equals("Onemore")) {
			// 한번더 버튼이 두번 터치되는 현상 수정.
			if(_isOneMore == true)
				return;
			
			// 캐릭터슬롯이 다 찼으면 처리를 멈춘다.
			if(Global.Instance._GameData.isCharacterFull(0) == true) {
				// 매진!
				InstanceMsg.Instance.AddMsg(TableManager.String(52740), InstanceMsg.Position.Center, 1.0f);
				return;
			}
			if (gachaCheck(_gachaGroup) == false) return;
			// The flag is set only after every check passes and is not reset in this class, so
			// this popup sends at most one more-pull request.
			_isOneMore = true;
			WWWGachaCharacter www = WebConnector.Instance.Add<WWWGachaCharacter>();
			www._inputParam._gachaId = _gachaGroup._idx;
			www._inputParam._gachaChangeId = _gachaGroup._changeId;
			www._inputParam._isFree = false;
			www.Req();
		}
	}

	bool gachaCheck(GachaGroup data) {
		GetGatchaBuyCountData buyData = Global.Instance.GetInventory().GetGatchaBuyCount(data._idx);
		// Buy-limit check: a _limitCount of 0 or below means no limit.
		if ((buyData != null) && data._limitCount > 0 && buyData._buyCount >= data._limitCount) {
			InstanceMsg.Instance.AddMsg(60945, InstanceMsg.Position.Top, 1f);	// 구매 제한갯수에 걸렸음
			return false;
		}

		string errormsg = string.Empty;
		int gatchaCost = data._price;
		long havecost = 0;
		if (data._saleType == (int)GachaGroup.SaleType.Gold) {
			havecost = Global.Instance._GameData._gold;
		}
		else {
			// Any non-Gold sale type checks cash and event cash together. For example, price 300
			// against 200 cash and 150 event cash gives 350, which passes.
			havecost = Global.Instance._GameData._cash + Global.Instance._GameData._eventCash;
		}
		
		if (havecost < gatchaCost) {
			if (data._saleType == (int)GachaGroup.SaleType.Gold) {
				errormsg = TableManager.String(53503);
			}
			else {
				errormsg = TableManager.String(60010);
			}
		}

		// A gold shortfall shows a one-button box. A cash shortfall shows a two-button box whose
		// Yes opens the quick cash shop through callbackCashShop.
		if (errormsg.Length > 0) { 
			if (data._saleType == (int)GachaGroup.SaleType.Gold) {
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, errormsg);
			}
			else {
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, errormsg, callbackCashShop);
			}
		}
		return errormsg.Length < 1;
	}
	void callbackCashShop(GameObject obj, UIButton btn) {
		// Yes opens the quick shop for the CASH item type; the box closes either way.
		if(btn.gameObject.name.Equals("Yes")) {
			PopupQuickShopList.QuickShop((int)Item.Type.CASH);
		}
		MsgBox.Instance.Close(obj);
	}
}
