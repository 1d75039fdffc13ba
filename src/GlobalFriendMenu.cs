/*
 * Fills a menu with the visited player's name, title and honor, and with the local player's gold,
 * cash, tickets and re-search cost, all read from Global.Instance._GameData. Awake caches the
 * labels, then Init runs UpdateInfo, which calls each Update method. The currency rows, the
 * dungeon list and the re-search button are shown only when the expedition type is expedition, and
 * Message checks that type again. UpdateExpeditionCost stores the discounted cost in
 * _worldExplorePrice, and the AgainSearch handler compares gold against that field and sends it,
 * so the cost must be current before that button is pressed.
 */
using UnityEngine;
using System;

public class GlobalFriendMenu : MonoBehaviour
{
    #region 캐싱

    /// <summary>
    /// Filled only in Awake, so UpdateMoney, UpdateCash and UpdateTicket need Awake to have run
    /// first.
    /// </summary>
    private UILabel _money;
    private UILabel _cash;
    private UILabel _ticket;

    private UILabel _honorNameLabel;
    private UILabel _honorGradeLabel;
    private UISprite _honorMarkSprite;


    #endregion

    /// <summary>
    /// The re-search cost after the union adjustment and the event discount; only
    /// UpdateExpeditionCost writes it.
    /// </summary>
    public int _worldExplorePrice;

    #region 생명주기

    void Awake()
    {
		// Clicks on this object's buttons reach Message, which tells them apart by GameObject
		// name.
		SceneDirector.BuildButtonMessage(this.gameObject, this, "Message");

		Transform background = this.transform.Find("Background");

		// Transform.Find returns null for a missing child, so renaming any of these children makes
		// Awake throw here.
		_honorNameLabel = background.Find("Honor").Find("HonorLabel").GetComponent<UILabel>();
        _honorGradeLabel = background.Find("Honor").Find("SubHonorLabel").GetComponent<UILabel>();
		_honorMarkSprite = background.Find("Mark").GetComponent<UISprite>();

		_money = this.transform.Find("Money").Find("Count").GetComponent<UILabel>();
		_cash = this.transform.Find("Cash").Find("Count").GetComponent<UILabel>();
        _ticket = this.transform.Find("Ticket").Find("Count").GetComponent<UILabel>();
		// Runs last because UpdateInfo writes to the labels cached above.
		Init();
    }

    #endregion

    #region 메소드

    public void Init()
    {
        UpdateInfo();
	}

    public void UpdateInfo()
    {
        // These five objects share one condition, so for ranking visits they are all hidden
        // together.
        this.transform.Find("Money").gameObject.SetActive(ExpeditionInfo.eType.expedition == Global.Instance._GameData._expeditionInfo._type);
        this.transform.Find("Cash").gameObject.SetActive(ExpeditionInfo.eType.expedition == Global.Instance._GameData._expeditionInfo._type);
        this.transform.Find("Ticket").gameObject.SetActive(ExpeditionInfo.eType.expedition == Global.Instance._GameData._expeditionInfo._type);
        this.transform.Find("DungeonList").gameObject.SetActive(ExpeditionInfo.eType.expedition == Global.Instance._GameData._expeditionInfo._type);
        this.transform.Find("AgainSearch").gameObject.SetActive(ExpeditionInfo.eType.expedition == Global.Instance._GameData._expeditionInfo._type);

        UpdateName();
        UpdateMoney();
        UpdateCash();
        UpdateTicket();
        // Honor comes from the visited player's points, while UpdateExpeditionCost uses the local
        // player's points.
        UpdateHonor();
        UpdateExpeditionCost();
    }

    public void UpdateExpeditionCost()
    {
        // The cost tier depends on the local player's honor points, not on the visited player's.
        DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        UILabel gold = this.transform.Find("AgainSearch").Find("Cost").GetComponent<UILabel>();
            
        _worldExplorePrice = UnionManager.CalcUnionValue(designHonor._worldExplorePrice, DesignUnionLevel.FunctionType.Expedition_Cost, 0);

        // 이벤트 버프에 의한 비용 조절 
        int eventPrice = Global.Instance._eventBuffManager.GetBuffValue(EventBuff.type.down_expedition_gold_price, new EventBuffUserValue { _honorPoint = Global.Instance._GameData._honorPoint });
        if (0 < eventPrice)
        {            
            // eventPrice is a rate in units of 1/10000. For example, a price of 5000 with
            // eventPrice 1500 gives 5000 × 0.15 = 750, truncated, so the price becomes 4250.
            _worldExplorePrice -= Math.Max(0, (int)Math.Truncate(_worldExplorePrice * (eventPrice / 10000f)));
            // Keeps the price from going below zero when the rate is above 10000.
            _worldExplorePrice = Math.Max(0, _worldExplorePrice);
		}

        gold.text = string.Format("{0:N0}", _worldExplorePrice);

        // Red marks a cost the player cannot pay, the same test Message uses before it sends a
        // match request.
        if (Global.Instance._GameData._gold < _worldExplorePrice)
            gold.color = Color.red;
        else
            gold.color = Color.white;
    }

    public void UpdateName()
    {
		Transform background = this.transform.Find("Background");

		UILabel name = background.Find("Name").GetComponent<UILabel>();
		name.text = String.Format(TableManager.String(60471), Global.Instance._GameData._expeditionInfo._userName);

		DesignTitle designTitle = TableManager.Instance.GetTitle(Global.Instance._GameData._expeditionInfo._titleId);
        name = background.Find("TitleName").GetComponent<UILabel>();
        // An unknown title id leaves the title label empty.
        name.text = null == designTitle ? string.Empty : TableManager.String(designTitle._name);
	}

    public void UpdateMoney()
    {
		_money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
	}

    public void UpdateCash()
    {
		// The shown cash is the sum of regular cash and event cash.
		_cash.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
    }

    public void UpdateTicket()
    {
		_ticket.text = string.Format("{0:N0}", Global.Instance._GameData._actionPoint);
	}

    public void UpdateHonor()
    {
		// The returned row is used without a null check.
		DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._expeditionInfo._honorPoint);
		_honorNameLabel.text = TableManager.String(designHonor._name);
        _honorGradeLabel.text = TableManager.String(designHonor._subName);
        _honorMarkSprite.spriteName = designHonor._image;
        // Runs after spriteName is set, so the grade icon is added to the new honor image.
        designHonor.AddGradeIcon(_honorMarkSprite);
	}

    private void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Back"))
        {
            // Set on every Back press, before the target scene is chosen.
            Global.Instance._GameData._expeditionInfo._isExpeditionChange = true;
            // Income ranking returns to Town with a fade; every other type goes to World, and
            // level ranking also sets its own flag first.
            if (Global.Instance._GameData._expeditionInfo._type == ExpeditionInfo.eType.incomeRanking)
            {
                Global.Instance._GameData._isOtherWorldFromIncomeRanking = true;
                SceneDirector.ChangeScene("Town", SceneDirector.LoadingType.Fade);
            }
            else
            {
                if (Global.Instance._GameData._expeditionInfo._type == ExpeditionInfo.eType.levelRanking)
                {
                    Global.Instance._GameData._isOtherWorldFromLevelRanking = true;
                }
                SceneDirector.ChangeScene("World", SceneDirector.LoadingType.Normal);
            }
        }
        else if (btn.gameObject.name.Equals("DungeonList"))
        {
            // Repeats the visibility rule, so a hidden button still does nothing.
            if (Global.Instance._GameData._expeditionInfo._type != ExpeditionInfo.eType.expedition) return;

            PopupExpeditionDungeonList popup = PopupManager.Instance.Show<PopupExpeditionDungeonList>(PopupManager.PopupType.ExpeditionDungeonList, Define.PopupAnimation.Open, true);
            popup.InitPopup();
        }
        else if (btn.gameObject.name.Equals("AgainSearch"))
        {
            if (Global.Instance._GameData._expeditionInfo._type != ExpeditionInfo.eType.expedition) return;
            DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            // This local value has no event discount applied; the gold check below uses the discounted price that is sent.
            int worldExplorePrice = UnionManager.CalcUnionValue(designHonor._worldExplorePrice, DesignUnionLevel.FunctionType.Expedition_Cost, 0);

            // The checks run in order: full bag, then too few tickets (the EXPLOREWORLD_NEEDTICKET
            // config value), then too little gold. Only the first failure shows a message.
            if (Global.Instance._GameData.isItemFull(0))
            {
                InstanceMsg.Instance.AddMsg(62203, InstanceMsg.Position.Center); // 가방이 가득차서 원정을 실행 할 수 없습니다 \n 가방을 비워주세요
            }

            else if (Global.Instance._GameData._actionPoint < Convert.ToInt32(TableManager.Instance.GetGameConfig("EXPLOREWORLD_NEEDTICKET")))
            {
                InstanceMsg.Instance.AddMsg(62201, InstanceMsg.Position.Center); // 원정 참가 목걸이가 부족합니다.
            }
            else if (Global.Instance._GameData._gold < _worldExplorePrice)
            {
                InstanceMsg.Instance.AddMsg(62202, InstanceMsg.Position.Center); // 원정 참가 비용이 부족합니다
            }
            else
            {
                // The wait popup is shown before the request is sent.
                PopupManager.Instance.Show<PopupInteractionWait>(PopupManager.PopupType.InteractionWait, Define.PopupAnimation.None, false);

                WWWExpeditionMatching www = WebConnector.Instance.Add<WWWExpeditionMatching>();
                www._inputParam._reqCount = 0;	// 무료 이기에 0으로 고정
                // Sends the discounted field value, the same one checked against gold above.
                www._inputParam._reqGold = _worldExplorePrice;
                www._reqButton = btn;
                www.Req();

                // 리텐션 로그 (원정 시도 회수)
                DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
                // The retention log records the local player's honor name and sub-name.
                AnalyticsIntegration.Instance.LogRetention("expedition_match", String.Format("{0} {1}", TableManager.String(honor._name), TableManager.String(honor._subName)));

                // Adds one to the union progress count for the Again_Expendition_Count condition
                // each time a match request is sent.
                UnionManager.Instance.SendProgress(DesignUnion.Condition.Again_Expendition_Count, 0, 1);
            }
        }
    }
    #endregion
}
