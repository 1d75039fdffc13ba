/*
 * Shows the status of one running search on a world and lets the player finish it with cash,
 * cancel it, or speed it up. InitPopup reads the world record from the inventory, adds a character
 * card, and fills labels with the world name, success count and the monster and dungeon rates.
 * UpdateUseCash recomputes the remaining turns and the cash cost to finish. It runs at init,
 * before the Finish button and before OnUseCash, so the cost label is current when it is parsed
 * back. Message sends each button press to a confirm box, a purchase popup or a speed-up popup,
 * and the confirm callbacks send the cancel request.
 */
using UnityEngine;
using System;

public class PopupSearchInfo : PopupBase
{
	/// <summary>
	/// Message, OnUseCash and OnSearchCancel read this without a null check, so they rely on
	/// InitPopup having found the world.
	/// </summary>
	private World _world = null;

	private UILabel _leftTurn = null;
	private UILabel _useCash = null;

	/// <summary>
	/// After the first update the cost label holds a formatted number, so its original text is
	/// captured once here and reused as the format template.
	/// </summary>
	private string _useCashFormat = string.Empty; // Update시 변경되기 때문에 클래스 변수로 관리

	//------------------------------------------------------------
	public void InitPopup(int worldID)
	{
		_world = Global.Instance.GetInventory().GetWorld(worldID);
		
		// An early return here, or on a zero character index, leaves _leftTurn null, and
		// UpdateUseCash then does nothing.
		if (_world == null)
            return;
        
		DesignWorld designData = _world.GetDesignWorld();
		if (_world._charIdx == 0)
			return;

		UILabel label  = null;
		GameObject obj = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		// The card prefab is added as a new child of the "Character" node, so each InitPopup call
		// adds another card.
		GameObject objCharacterCard = NGUITools.AddChild(transform.Find("Character").gameObject, obj);

		Character character = Global.Instance.GetInventory().GetCharacterData(_world._charIdx);
        CharacterCard characterCard = objCharacterCard.GetComponent<CharacterCard>();
        characterCard.setCard(character, BaseCard.CardType.Character_Search_Information);
        
		// 맵 이름
		label = transform.Find("WorldName").GetComponent<UILabel>();
		label.text = TableManager.String(designData._name);

		// 남은 시간
		_leftTurn = transform.Find("SearchTurn").GetComponent<UILabel>();
        _useCash = transform.Find("Finish").Find("Cost").GetComponent<UILabel>();

        // This must come after _leftTurn and _useCash are assigned, because UpdateUseCash returns
        // at once while _leftTurn is null.
        UpdateUseCash();

		// 탐색 아이템
		int findCnt = Global.Instance.GetInventory().GetExploreSuccessCount(designData._index, character._idx);
		label = transform.Find("SearchItem").GetComponent<UILabel>();
		label.text = string.Format(TableManager.String(51268), findCnt);


		// 유니언 해금 우호도 몬스터 발견 확률
		int chance = Global.Instance.GetInventory().GetExploreMonsterRate(designData._index, character._idx);
		label = transform.Find("SearchChance").GetComponent<UILabel>();
		// The label's own text is the format template, and the rate is divided by 100: 2550 shows
		// as 25.5.
		label.text = string.Format(label.text, chance / 100.0f);
		
		// 유니언 해금 우호도 던전 발견 확률
		int danger = Global.Instance.GetInventory().GetExploreDungeonRate(designData._index, character._idx);
		label = transform.Find("SearchDangerous").GetComponent<UILabel>();
		label.text = string.Format(label.text, danger / 100.0f);
	}

	public void UpdateUseCash()
	{
		// This returns when InitPopup never reached the label lookups.
		if (_leftTurn == null)
			return;
		
		// The world is fetched again by id so that the turn fields reflect the latest inventory
		// state.
		_world = Global.Instance.GetInventory().GetWorld(_world._worldId);
		int exploreAddTurn = Global.Instance.GetInventory().GetExploreTurn(_world._worldId, _world._charIdx);
		// Remaining turns are total turns plus the explore bonus, minus shortened turns and the
		// scheduler's elapsed total. For example, 30 + 5 - 3 - 20 gives 12, and a negative result
		// is clamped to 0.
		int leftTurn = (int)(_world._totalTurn + exploreAddTurn - _world._shortenTurn - Scheduler.Instance._data._totalTurn); //남은 턴수
		leftTurn = Math.Max(0, leftTurn);
		_leftTurn.text = string.Format(TableManager.String(51270), leftTurn, exploreAddTurn);

        //남은 시간(턴) / (완료시키기 단가)
        int completePrice = UnionManager.CalcUnionValue(int.Parse(TableManager.Instance.GetGameConfig("EXPLORE_COMPLETEPRICE")), DesignUnionLevel.FunctionType.Search_Finish_Cost);        
		// Cost is the remaining turns divided by the unit price, rounded up. 12 turns at a price
		// of 5 gives 2.4, which rounds to 3, and 0 turns cost 0.
		int useCash = (int)Math.Ceiling(leftTurn / (double)completePrice);
		
		if (string.IsNullOrEmpty(_useCashFormat))
			_useCashFormat = _useCash.text;
		_useCash.text = string.Format(_useCashFormat, useCash);
	}
	//------------------------------------------------------------

	//------------------------------------------------------------
	public override void Message(UIButton btn)
	//------------------------------------------------------------
	{
		// Buttons are told apart by their GameObject name.
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject);
		}
		else if(btn.gameObject.name.Equals("Cancel"))
		{
			// The player's answer is handled in OnSearchCancel.
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53677), OnSearchCancel);
		}
		else if (btn.gameObject.name.Equals("Finish"))
		{
            //탐색시 남은 턴 수가 1이상이여야 탐색 완료 가능
            UpdateUseCash();
            // This repeats the remaining-turn formula on the world that UpdateUseCash just
            // refreshed.
            int exploreAddTurn = Global.Instance.GetInventory().GetExploreTurn(_world._worldId, _world._charIdx);
            int leftTurn = (int)(_world._totalTurn + exploreAddTurn - _world._shortenTurn - Scheduler.Instance._data._totalTurn); //남은 턴수
            leftTurn = Math.Max(0, leftTurn);            
            // A search whose remaining turns have reached 0 cannot be finished, so a message is
            // shown instead.
            if (1 > leftTurn)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53558), InstanceMsg.Position.Center, 1);
                return;
            }

			//탐색 완료 가능
            if (Global.Instance._GameData.isItemFull(0))
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53520), InstanceMsg.Position.Center, 1);
                return;
            }
			
            PopupBuySell popupBuySell = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell);
            // The price is parsed back from the cost label after removing the grouping commas, so
            // that label must hold only the number.
            popupBuySell.InitPopup(PopupBuySell.eType.useCashExplore, long.Parse(_useCash.text.Replace(",", string.Empty)), (int)Item.CashUse.SearchReportItem);
		}
		else if (btn.gameObject.name.Equals("Speed"))
		{
            PopupSearchSpeedUp popup = PopupManager.Instance.Show<PopupSearchSpeedUp>(PopupManager.PopupType.SearchSpeedUp);
            popup.InitPopup(_world._worldId);
		}
	}

	//------------------------------------------------------------
	public void OnUseCash()
	//------------------------------------------------------------
	{
		// 가격 최신화
		UpdateUseCash();
		
		// 탐색시 남은 턴 수가 1이상이여야 탐색 완료 가능
		int exploreAddTurn = Global.Instance.GetInventory().GetExploreTurn(_world._worldId, _world._charIdx);
		// This uses the same remaining-turn formula as UpdateUseCash, on the refreshed world.
		int leftTurn = (int)(_world._totalTurn + exploreAddTurn - _world._shortenTurn - Scheduler.Instance._data._totalTurn); //남은 턴수
		leftTurn = Math.Max(0, leftTurn);
		if (1 > leftTurn)
		{
			InstanceMsg.Instance.AddMsg(TableManager.String(53558), InstanceMsg.Position.Center, 1);
			return;
		}

		// 탐색 완료 가능
		if (Global.Instance._GameData.isItemFull(0))
		{
			InstanceMsg.Instance.AddMsg(TableManager.String(53520), InstanceMsg.Position.Center, 1);
			return;
		}
		
		// 캐쉬 체크
		if (int.Parse(_useCash.text.Replace(",", string.Empty)) > Global.Instance._GameData._cash + Global.Instance._GameData._eventCash)
		{
			// The cost on the label is compared with the sum of normal and event cash. When it is
			// short, OnNotEnoughCash handles the answer.
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 60010, OnNotEnoughCash);
			return;
		}

		// 탐색 결과 얻어옴
		WWWResultExploreWorld www = WebConnector.Instance.Add<WWWResultExploreWorld>();
		// The request names the world and character, and sets cash use on and explore action point
		// use off.
		www._inputParam._worldIdx	= _world._idx;
		www._inputParam._worldId	= _world._worldId;
        www._inputParam._charIdx    = _world._charIdx;
        www._inputParam._charId     = _world._charId;        
		www._inputParam._useCash	= true;
		www._inputParam._useExploreAP = false;		
		www.Req();
	}

	//------------------------------------------------------------
	public void OnNotEnoughCash(GameObject popupObj, UIButton btn)
	//------------------------------------------------------------
	{
		// Yes opens the quick shop for the search report cash use, and the message box is closed
		// whatever the answer.
		if (btn.gameObject.name.Equals("Yes"))
		{
			// 캐쉬 충전 페이지로 이동.
            PopupQuickShopList.QuickShop((int)Item.CashUse.SearchReportItem);			
		}

		// 팝업창 닫고 끝.
		MsgBox.Instance.Close(popupObj);
	}
	//------------------------------------------------------------
	private void OnSearchCancel(GameObject popupObj, UIButton btn)
	//------------------------------------------------------------
	{
		// Only Yes sends the cancel request and closes this popup, and the message box closes in
		// every case.
		if (btn.gameObject.name.Equals("Yes"))
		{
			// 탐색 취소 시킴
			WWWCancelExploreWorld www		= WebConnector.Instance.Add<WWWCancelExploreWorld>();
			www._inputParam._worldIdx		= _world._idx;
			www._inputParam._worldId		= _world._worldId;
			www._inputParam._charIdx		= _world._charIdx;
			www._inputParam._charId			= _world._charId;
			www.Req();
			
			PopupManager.Instance.Close(gameObject);
		}
		// 팝업창 닫고 끝.
		MsgBox.Instance.Close(popupObj);
	}
}
