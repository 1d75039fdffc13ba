/*
 * Shows one owned fortress in a popup: its icon, monster and reward cards, stage progress,
 * remaining time and siege state, and handles its Close, Cancel, Occupy and CatchMonsterBtn
 * buttons. InitPopup has to run first: it loads the inventory record and its design row into
 * fields that every other method reads. Update then refreshes the time label every ten seconds.
 * Cancelling and sieging go through a confirmation popup, whose callback builds and sends a
 * request to the server.
 */
using System;
using UnityEngine;

public class PopupFortress : PopupBase
{
    private FortressData _fortressData = null;
    private DesignFort _designFort = null;
    private UILabel _limitTimeLabel = null;
    private long _fortIdx = 0;
    private int _fortId = 0;
    /// <summary>
    /// Time.time in whole seconds at the last refresh; -1 means no refresh has happened yet.
    /// </summary>
    private int _prevSeconds = -1;
	
	private void	Update()
	{
        // The first frame always refreshes. After that, a refresh needs ten whole seconds to pass:
        // with _prevSeconds at 100, frames at 105 return early and the one at 110 refreshes.
        if (_prevSeconds != -1 && 10 > (int)System.Math.Truncate(Time.time) - _prevSeconds)
            return;
        _prevSeconds = (int)System.Math.Truncate(Time.time);
	    // This call is safe if InitPopup closed early, because _limitTimeLabel is still null and
	    // UpdateLimitTime returns at once.
	    UpdateLimitTime();
	}

    public void InitPopup(long fortIdx)
    {
        _fortIdx = fortIdx;
        _fortressData = Global.Instance.GetInventory().GetFortress(_fortIdx);

        // If the index is no longer in the inventory, the popup closes before any UI is built, and
        // the design fields stay null.
        if (_fortressData == null)
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
            return;
        }

        _fortId = _fortressData._fortId;
        _designFort = TableManager.Instance.getFort(_fortId);

        // The label is cached here, and UpdateLimitTime checks it to know whether the popup was
        // initialised.
        _limitTimeLabel = base.transform.Find("TimeLabel").GetComponent<UILabel>();

        UISprite icon = base.transform.Find("FortressIcon").GetComponent<UISprite>();
        icon.atlas = ResManager.GetAtlas(_designFort._folder, _designFort._atlas);
        icon.spriteName = _designFort._image;

        // The design row in _designFort must be loaded before these calls, since most of them read
        // it.
        UpdateMonsterList();
        UpdateRewardList();
        UpdateStage();
        UpdateLimitTime();        
        UpdateSiegeState();

		Tutorial.CheckTutorial( DesignTutorial.Group.FirstFortress, null );
    }

    public void UpdateStage()
    {
        // _stageLevel is read as the stage currently in play. Every stage below it counts as
        // cleared.
        int useStage = _fortressData._stageLevel;

        Transform parent = base.transform.Find("Stage");
        // Five Stage children are always walked. For example, with _stageLevel 3 and
        // _designFort._stage 4, stages 1 and 2 show AfterClear, stages 3 and 4 show BeforeClear,
        // and stage 5 is hidden.
        for (int i = 0; i < 5; ++i)
        {
            Transform stage = parent.Find("Stage" + (i+1));
            bool clear = (i+1) < useStage;

            stage.Find("BeforeClear").gameObject.SetActive(clear == false);
            stage.Find("AfterClear").gameObject.SetActive(clear == true);

            if (i < _designFort._stage)
                stage.gameObject.SetActive(true);
            else
                stage.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Adds one card per design monster id to the grid without removing existing children.
    /// InitPopup calls it once.
    /// </summary>
    public void UpdateMonsterList()
    {
        GameObject cardObject = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        UIGrid grid = base.transform.Find("Monster").Find("MonsterCard").GetComponent<UIGrid>();

        foreach (int monsterId in _designFort._monster)
        {
            GameObject cardGameObject = NGUITools.AddChild(grid.gameObject, cardObject);
            DesignMonster designMonster = TableManager.Instance.GetMonster(monsterId);

            MonsterCard card = cardGameObject.GetComponent<MonsterCard>();
            card.setCard(designMonster, MonsterCard.CardType.Monster_Normal, false);
        }
        grid.Reposition();
    }

    /// <summary>
    /// Builds one card per reward entry. Only the reward's item type is looked up, so the entry's
    /// other fields are not shown on the card.
    /// </summary>
    public void UpdateRewardList()
    {
        GameObject cardObject = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        UIGrid grid = base.transform.Find("Reward").Find("ItemCard").GetComponent<UIGrid>();
        foreach (DesignFort.RewardItemData reward in _designFort._rewardItemList)
        {
            GameObject cardGameObject = NGUITools.AddChild(grid.gameObject, cardObject);
            DesignItem designItem = TableManager.Instance.GetDesignItem(reward._rewardItemType);
            ItemCard card = cardGameObject.GetComponent<ItemCard>();
            card.setCard(designItem, BaseCard.CardType.Monster_Normal, false);
        }
        grid.Reposition();
    }
    
    /// <summary>
    /// Only swaps the cached record. The time label picks up the new data on the next ten-second
    /// tick, and the other sections change only when their Update methods are called again.
    /// </summary>
    public void UpdateFortressData(FortressData fortData)
    {
        _fortressData = fortData;
    }

    /// <summary>
    /// Both children are optional. While the fortress is under siege, the button is hidden and the
    /// siege UI is shown, and the reverse when it is not.
    /// </summary>
    public void UpdateSiegeState()
    {
        Transform catchMonsterBtn = base.transform.Find("CatchMonsterBtn");
        Transform catchMonsterUI = base.transform.Find("CatchMonsterUI");

        if (null != catchMonsterBtn)
        {
            if (true == _fortressData._isSiege)
                catchMonsterBtn.gameObject.SetActive(false);
            else
                catchMonsterBtn.gameObject.SetActive(true);
        }
        if (null != catchMonsterUI)
        {
            if (true == _fortressData._isSiege)
                catchMonsterUI.gameObject.SetActive(true);
            else
                catchMonsterUI.gameObject.SetActive(false);
        }
    }

    private void UpdateLimitTime()
    {
        if (null == _limitTimeLabel)
            return;

        // Total hours are read, so whole days count toward the hours shown: 1 day 2 hours shows as
        // 26 hours.
        TimeSpan limit = _fortressData._fortRemain;

        // Below one hour, Minutes equals the whole minutes left, so 45m30s shows 45. Anything
        // under one minute, including a negative span, gets the third string.
        if (limit.TotalHours >= 1)
            _limitTimeLabel.text = string.Format(TableManager.String(106211), (int)limit.TotalHours);
        else if (limit.Minutes > 0)
            _limitTimeLabel.text = string.Format(TableManager.String(106212), limit.Minutes);
            else
            _limitTimeLabel.text = TableManager.String(106213);                       
    }


    /// <summary>
    /// Buttons are routed by their GameObject name, so renaming a button in the prefab silently
    /// disables its branch.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Cancel"))
        {   
            // 토벌을 취소하시겠습니까? 106210
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 106210, OnFortressCancel);
        }
        else if (btn.gameObject.name.Equals("Occupy"))
        {
            // The record is fetched again rather than taken from _fortressData, so the expiry
            // check sees the current inventory state.
            FortressData fortData = Global.Instance.GetInventory().GetFortress(_fortIdx);

            // _timeLimit is compared with the current UTC time shifted forward nine hours, so it
            // is read in that fixed offset. The same comparison appears in OnFortressCancel.
            if (fortData._timeLimit <= System.DateTime.UtcNow.AddHours(9))
            {
                // An expired fortress is dropped locally and the popup is closed.
                Global.Instance.GetInventory().RemoveFortress(_fortIdx);         //데이터 삭제
                PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.Close);
                return;
            }

            _fortId = fortData._fortId;
            // Boss fortresses open the boss battle popup and others open the normal one. Both are
            // keyed by the fortress's tile id.
            if(fortData._isBoss == true)
            {
                PopupOtherWorldBattleBoss popup = PopupManager.Instance.Show<PopupOtherWorldBattleBoss>(PopupManager.PopupType.OtherWorldBattle_Boss);
                popup.InitPopup(Battle.BattleType.Battle_Other_Fortress_Boss, fortData._tileId);
            }
            else
            {
                PopupOtherWorldBattle popup = PopupManager.Instance.Show<PopupOtherWorldBattle>(PopupManager.PopupType.OtherWorldBattle);
                popup.InitPopup(Battle.BattleType.Battle_Other_Fortress, fortData._tileId);
            }
        }
        else if (btn.gameObject.name.Equals("CatchMonsterBtn"))
        {
            PopupBuySell buyPopup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell);
            buyPopup._callBackScript = SiegeCallBack;
            // The price comes from the design row's help price. The choice is handled in
            // SiegeCallBack.
            buyPopup.InitPopup(PopupBuySell.eType.Siege_Fortress, System.Convert.ToInt64(_designFort._helpPrice), 2);
        }
    }

    /// <summary>
    /// Confirmation callback for Cancel. Any button other than Yes just closes the message box at
    /// the end.
    /// </summary>
    public void OnFortressCancel(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            FortressData fortData = Global.Instance.GetInventory().GetFortress(_fortIdx);

            // An expired fortress is dropped locally instead of being cancelled on the server. The
            // box is closed here because the return skips the close at the end.
            if (fortData._timeLimit <= System.DateTime.UtcNow.AddHours(9))
            {
                Global.Instance.GetInventory().RemoveFortress(_fortIdx);         //데이터 삭제                
                MsgBox.Instance.Close(popupObj);
                PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.Close);
                return;
            }
            _fortId = fortData._fortId;

            // The request is identified by world, city, tile index and id, and fortress index and
            // id. The pressed button goes along as _reqButton.
            WWWCancelFortress webObj = WebConnector.Instance.Add<WWWCancelFortress>();            
            webObj._inputParam._worldId = fortData._worldId;
            webObj._inputParam._cityId = fortData._cityId;
            webObj._inputParam._tileIdx = fortData._tileIdx;    
            webObj._inputParam._tileId = fortData._tileId;
            webObj._inputParam._fortressIdx = fortData._fortIdx;
            webObj._inputParam._fortressId = fortData._fortId;
            webObj._reqButton = btn;
            webObj.Req();            
        }

        // Always reached on the non-expired paths, so the confirmation box never stays open.
        MsgBox.Instance.Close(popupObj);
    }

    private void SiegeCallBack(UIButton btn, PopupBuySell script)
    {
        if (btn.name.Equals("Ok"))
        {
            // Paid and event cash are added together before the check. For example, 300 cash and
            // 50 event cash cover a price of 350 but not 351.
            if (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash < script.getPrice())
            {
                // Not enough cash: a two-button box offers the shop, and callbackCashShop handles
                // the answer.
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 60010, callbackCashShop);
            }
            else
            {
                WWWSetFortressSiegeState webObj = WebConnector.Instance.Add<WWWSetFortressSiegeState>();
                // The request is built from the cached _fortressData, not from a fresh inventory
                // fetch.
                webObj._inputParam._worldId = _fortressData._worldId;
                webObj._inputParam._cityId = _fortressData._cityId;
                webObj._inputParam._fortressIdx = _fortressData._fortIdx;
                webObj._inputParam._fortressId = _fortressData._fortId;
                webObj._reqButton = btn;

                webObj.Req();
            }
        }
    }


    /// <summary>
    /// Opens the quick shop only on Yes. The message box closes either way.
    /// </summary>
    private void callbackCashShop(GameObject obj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
            PopupQuickShopList.QuickShop(2);
		}
		MsgBox.Instance.Close(obj);
	}
}
