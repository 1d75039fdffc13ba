/*
 * Shows an expedition's outcome and offers a repeat run. InitPopup prices the next run, draws one
 * card per defending unit with its remaining HP, hides the reward panel and stores the gains;
 * openGetRewardPanel later reveals the rewards through a short coroutine. The ReSearch button
 * repeats PopupExpedition's checks and then either asks for confirmation through
 * PopupExpeditionAgainWarning or calls OnExpeditionAgain, which sends the matching request with
 * the stored price.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupExpeditionBattleResult : PopupBase {
	UIPanel _rewardPanel;
	UIGrid _characterGrid;
	BaseBattleReport _baseReport;
	UIPanel _getRewardPanel;
	UIGrid _getRewardItem;
	int _itemToGain;
	int _addExp;
	int _gainMinMonstergauge;
	bool _isWin;

    /// <summary>
    /// The price of the next run, set by UpdateCost; the reward panel also shows it as the gold
    /// value.
    /// </summary>
    public int _worldExplorePrice = 0;
    //---------------------------------------------------------------------------------------------------
    // 초기화
    //---------------------------------------------------------------------------------------------------
    public void Open(BaseBattleReport baseReport) { InitPopup(baseReport); }
	public void InitPopup(BaseBattleReport baseReport) {
        // Runs first so that _worldExplorePrice is ready before anything reads it.
        UpdateCost();
        

		// 스크롤뷰 설정
		_characterGrid = transform.Find("LeftCharacterArrayPosition/Grid").GetComponent<UIGrid>();
		
		// 개별 캐릭터 설정
		GameObject characterResource = ResManager.GetObject("Prefab/Object/", "Prefab_UnitCard");
		// Only the defence group's reports get cards.
		for (int i=0; i<baseReport._groupReports[eGroup.Defence]._characterReports.Count; ++i) {
			UnitReport unitReport = (UnitReport)baseReport._groupReports[eGroup.Defence]._characterReports[i];
			
			GameObject characterHolder = NGUITools.AddChild(_characterGrid.gameObject, characterResource);
			UnitCard unitCard = characterHolder.GetComponent<UnitCard>();
			Vector3 oldPosition = characterHolder.transform.localPosition;
			// Each card keeps its grid x and y but gets a z of -100.
			characterHolder.transform.localPosition = new Vector3(oldPosition.x, oldPosition.y, -100);
			unitCard.setCard(unitReport._unit, unitReport._unit.maxHP);
			// Shows max HP minus damage taken, e.g. 500 max with 120 damage shows 380.
			unitCard.setHP(unitReport._unit.maxHP - unitReport._sufferDamage);
			// (t/1500)%4+2 gives 2 to 5 for a non-negative time t, so the dead reason depends on
			// the clock, not the report; t=4500 gives 3%4+2=5.
			long stateFlag = (Util.gettimeof64bit()/1500)%4+2;
			unitCard.setDeadReason(stateFlag);
		}
		
		// 보상 획득 설정
		_getRewardPanel = transform.Find("GetRewardPosition").GetComponent<UIPanel>();
		_rewardPanel = _getRewardPanel.transform.Find("Background").GetComponent<UIPanel>();
		_getRewardItem = _getRewardPanel.transform.Find("Pay3/Values/Item").GetComponent<UIGrid>();
		// Stays hidden until openGetRewardPanel.
		NGUITools.SetActive(_getRewardPanel.gameObject, false);

		
		// 게임데이터에 보상수치 임시저장
		// 보상 재확인시 사용
		_itemToGain = baseReport._itemGain;
		_addExp = Convert.ToInt32(baseReport._experienceGain);
		_gainMinMonstergauge = baseReport._gainMinMonsterMaterial;
		_isWin = baseReport._isWin;
		
		_baseReport = baseReport; // 재도전시 재입장을 위한 레퍼런스
	}

    public void UpdateCost()
    {
        // Uses the same pricing formula as PopupExpedition.UpdateCost but reads the honor row on
        // every call.
        if (null != transform.Find("Background/Buttons/Left/ReSearch/Cost").GetComponent<UILabel>())
        {
            DesignHonor _designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            _worldExplorePrice = UnionManager.CalcUnionValue(_designHonor._worldExplorePrice, DesignUnionLevel.FunctionType.Expedition_Cost);
            int dicount = Global.Instance._eventBuffManager.GetBuffValue(EventBuff.type.down_expedition_gold_price, new EventBuffUserValue { _honorPoint = Global.Instance._GameData._honorPoint });
            if (0 < dicount)
            {
                _worldExplorePrice -= Math.Max(0, (int)Math.Truncate(_worldExplorePrice * (dicount / 10000.0f)));
                _worldExplorePrice = Math.Max(0, _worldExplorePrice);
            }
            transform.Find("Background/Buttons/Left/ReSearch/Cost").GetComponent<UILabel>().text = string.Format("{0:N0}", _worldExplorePrice);

            if (Global.Instance._GameData._gold < _worldExplorePrice)
            {
                transform.Find("Background/Buttons/Left/ReSearch/Cost").GetComponent<UILabel>().color = Color.red;
            }
            else
            {
                transform.Find("Background/Buttons/Left/ReSearch/Cost").GetComponent<UILabel>().color = Color.white;
            }
        }
    }


	//---------------------------------------------------------------------------------------------------
	// 보상 획득 표시 모두 완료시 실행
	//---------------------------------------------------------------------------------------------------
	public void openGetRewardPanel() {
		// The panel is shown here; the coroutine is started by its string name, so renaming
		// AppearRewardIE only fails when the code runs.
		NGUITools.SetActive(_getRewardPanel.gameObject, true);
		
		// 원정 끝난 후 캐릭터 상세 정보와 밸런스처럼 보이게 소량의 시간 딜레이
		StartCoroutine("AppearRewardIE");
	}
	
	IEnumerator AppearRewardIE() {
		// The panel stays invisible for half a second, then the item card and labels are filled
		// in.
		_rewardPanel.alpha = 0f;
		yield return new WaitForSeconds(0.5f);
		_rewardPanel.alpha = 1f;

		GameObject itemResource = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		GameObject itemHolder = NGUITools.AddChild(_getRewardItem.gameObject, itemResource);
		// A single item card is added, showing _itemToGain as its count.
		itemHolder.GetComponent<ItemCard>().setCard(new Item(70011, _itemToGain), BaseCard.CardType.Item_Normal);
		
		Transform nameTable = _getRewardPanel.transform.Find("Pay1/Name");
		nameTable.Find("EXP").GetComponent<UILabel>().text = string.Format(TableManager.String("SYSTEM_VALUE_EXP"), _addExp);
        // The monster gauge line shows only for a positive gain.
        if (_gainMinMonstergauge > 0)
        {
            nameTable.Find("MonsterGauge").GetComponent<UILabel>().text = string.Format(TableManager.String("SYSTEM_VALUE_CHARGE_GAUGE"), _gainMinMonstergauge);
            nameTable.Find("MonsterGauge").gameObject.SetActive(true);
        }
        else
        {
            nameTable.Find("MonsterGauge").gameObject.SetActive(false);
        }
        // The gold line shows the next run's price from UpdateCost.
        nameTable.Find("Gold").GetComponent<UILabel>().text = string.Format(TableManager.String("SYSTEM_VALUE_GOLD1"), _worldExplorePrice);
		nameTable.Find("Item").GetComponent<UILabel>().text = string.Format(TableManager.String("SYSTEM_WORLDEXPLORE_ITEM"), TableManager.String(3010), _itemToGain);
		
		// The light effect and spring motion are played only on a win.
		if (true == _isWin) {
		    GameObject effect = ResManager.GetObject("Effect/", "FX_success_light02");
		    GameObject effectHolder = NGUITools.AddChild(itemHolder, effect);
		    
			MotionManager.Instance.SpringPanel(_getRewardPanel.gameObject);
		}
	}
	
	
	//---------------------------------------------------------------------------------------------------
	// 버튼 메시지
	//---------------------------------------------------------------------------------------------------
	public override void Message (UIButton btn)
	{
        if (btn.gameObject.name.Equals("Left1"))
        {
            // Opens the next expedition popup before closing this one.
            PopupManager.Instance.Show<PopupExpedition2>(PopupManager.PopupType.Expedition2, Define.PopupAnimation.Open, true);
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("ReSearch"))
        {
            // Gold is checked against _worldExplorePrice, the same price the request itself
            // uses.
            int decreaseValue = UnionManager.CalcUnionValue(TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint)._worldExplorePrice, DesignUnionLevel.FunctionType.Expedition_Cost);

            // Checks in the same order as PopupExpedition, stopping at the first that fails.
            if (Global.Instance._GameData.isItemFull(0))
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 62203);
                return;
            }
            else if (Global.Instance._GameData._actionPoint < System.Convert.ToInt32(TableManager.Instance.GetGameConfig("EXPLOREWORLD_NEEDTICKET")))
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 62201);
                return;
            }
            else if (Global.Instance._GameData._gold < _worldExplorePrice)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 62202);
                return;
            }

            DesignHonor table = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            AnalyticsIntegration.Instance.LogRetention(AnalyticsIntegration.ExpeditionKey, string.Format("{0} {1}", TableManager.String(table._name), TableManager.String(table._subName)));

            // When this flag is set, the warning is skipped and the run repeats at once.
            if (TutorialHelpDirector.Instance.IsSkeepTutorial)
            {
                OnExpeditionAgain(btn);
                return;
            }

            // An option value of 1 shows the warning, whose Yes button calls
            // OnExpeditionAgain(null).
            if (Option.GetOption(Option.OptionType.ExpeditionAgainWarning) == 1)
            {
                PopupExpeditionAgainWarning popup = PopupManager.Instance.Show<PopupExpeditionAgainWarning>(PopupManager.PopupType.ExpeditionAgainWarning, Define.PopupAnimation.Open, true);
            }
            else
            {
                OnExpeditionAgain(btn);
            }
        }
	}
    /// <summary>
    /// Sends the request with the _worldExplorePrice from the last UpdateCost; btn is null when the
    /// call comes from the warning popup.
    /// </summary>
    public void OnExpeditionAgain(UIButton btn)
    {
        PopupManager.Instance.Show<PopupInteractionWait>(PopupManager.PopupType.InteractionWait, Define.PopupAnimation.None, false);
        WWWExpeditionMatching www = WebConnector.Instance.Add<WWWExpeditionMatching>();
        www._inputParam._reqCount = 1;
        www._inputParam._reqGold = _worldExplorePrice;
        www._reqButton = btn;
        www.Req();

        DesignHonor table = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        AnalyticsIntegration.Instance.LogRetention(AnalyticsIntegration.ExpeditionKey, string.Format("{0} {1}", TableManager.String(table._name), TableManager.String(table._subName)));
    }
}
