/*
 * Shows the outcome of an expedition battle. InitPopup turns the inventory's pending expedition
 * reward list into item cards, treats a non-empty list as a win, and then clears that list. From
 * there Message offers three paths: closing, watching an ad (OnAds and OnAdsReward then add extra
 * reward cards), or repeating the expedition, whose results arrive in OnAgainReward. _isAds is set
 * while an ad is pending, and _againRemainCount, shared by InitPopup, OnAgainReward and
 * UpdateRemainCount, limits how many repeats the Again button allows.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupExpeditionBattleResult : PopupBase
{
	// UI
	UIGrid _grid;

	// Object
	GameObject _prefab;

	GameObject _ads;

	GameObject _again;
	int _againRemainCount;

	// Data
	bool _isWin;
	/// <summary>
	/// Set by the Ads button and cleared only by OnAds with 0, OnAdsReward or OnAdsFail; while it
	/// is set, Message ignores every button, so no second ad or close can start.
	/// </summary>
	bool _isAds;

	public void InitPopup(int addTurn)
	{
		_grid = base.transform.Find ("Reward").Find ("Grid").GetComponent<UIGrid>();
		_prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

		// A battle counts as won exactly when the reward list holds any entries.
		_isWin = Global.Instance._GameData._inventory._expeditionRewardList.Count > 0;

		// Equals the number of rewards with item id 1 as long as every drawn reward has that id,
		// and the first other id pins it at -1. Rewards skipped for lacking design data add
		// nothing, which also keeps it below the list count. Example: ids 1,1 give 2, matching a
		// count of 2; ids 1,5 give -1.
		int priceCount = 0;
		for(int i = 0; i < Global.Instance._GameData._inventory._expeditionRewardList.Count; ++i)
		{
			ExpeditionReward expeditionReward = Global.Instance._GameData._inventory._expeditionRewardList[i];

			DesignItem designData = TableManager.Instance.GetDesignItem( expeditionReward._itemId );
			if( designData == null ) continue;
			
			GameObject slot = NGUITools.AddChild( _grid.gameObject, _prefab );
			ItemCard itemCard = slot.GetComponent<ItemCard>( );
			
			Item item = new Item();
			
			itemCard._equipStackCount = true;
			item._designId = expeditionReward._itemId;
			item._count = expeditionReward._itemCount;
			item._isCondition = true;
			
			itemCard.setCard( item, global::BaseCard.CardType.Item_Normal, false );
			
			if(expeditionReward._itemId == 1 &&
			   priceCount != -1)
			{
				priceCount += 1;
			}
			else
			{
				priceCount = -1;
			}
		}
		
		// 유니온 진행도 수정
		if( _isWin && priceCount == Global.Instance._GameData._inventory._expeditionRewardList.Count )
		{
			// Sent only for a win in which every entry had item id 1 and was drawn.
			UnionManager.Instance.SendProgress( DesignUnion.Condition.Get_Expendition_Gold, 0, 1 );
		}

		_grid.Reposition( );

		UILabel turnLabel = base.transform.Find ("TurnLabel").GetComponent<UILabel>();

		turnLabel.text = string.Format(TableManager.String( 62251 ), addTurn);

		base.transform.Find ("Reward").gameObject.SetActive (_isWin);
		base.transform.Find ("WinLabel").gameObject.SetActive (_isWin);
		base.transform.Find ("LoseLabel").gameObject.SetActive (!_isWin);

		// The list is emptied after drawing, so OnAdsReward, which reads the same list, shows only
		// entries added after this point.
		Global.Instance.GetInventory ()._expeditionRewardList.Clear ();

		_ads = base.transform.Find ("Ads").gameObject;
		if (Global.Instance.GetInventory ()._expeditionIsAds) {
			_ads.SetActive(true);
		} else {
			_ads.SetActive(false);
		}
		
		_again = base.transform.Find ("Again").gameObject;
		_againRemainCount = int.Parse (TableManager.GameConfig ("VISIT_MAXADD"));
		int MenuOpen_Idx = int.Parse (TableManager.Instance.GetGameConfig("MENUOPEN_QUICKVISIT"));
		DesignHonor cDesignHonor = TableManager.Instance.GetDesignHonorByPoint( Global.Instance._GameData._honorPoint );
		// When the player's honor grade index is below the MENUOPEN_QUICKVISIT config value, the
		// allowance is zeroed and Again stays hidden for the whole popup.
		if( cDesignHonor._index < MenuOpen_Idx ) 
		{
			_againRemainCount = 0;
		}
		UpdateRemainCount();
	}
	
	public void UpdateRemainCount()
	{
		// Again shows only for a win with at least one repeat left; a count of 0 after the last
		// repeat hides it.
		if (1 > _againRemainCount ||
		    !_isWin) {
			_again.SetActive(false);
		} else {
			_again.SetActive(true);
		}
	}

	// Override

	public override void Message( UIButton btn )
	{
		if(_isAds)
			return;

		if (btn.gameObject.name.Equals ("Close")) {
			Global.Instance.GetInventory ()._expeditionIsAds = false;
			Tutorial.CheckTutorial (DesignTutorial.Group.ExpeditionReturn);
			PopupManager.Instance.Close (this.gameObject, Define.PopupAnimation.Close);
		} else if (btn.gameObject.name.Equals ("Ads")) {
			_isAds = true;

			AdsIntegration.Instance.Show(
				AdsIntegration.eType.expedition, 
				new AdsIntegration.ADsMessage(OnAds));
		} else if (btn.gameObject.name.Equals ("Again")) {
			if (!_isWin)
				return;

			int popupNotShowValue = Option.GetOption (Option.OptionType.ExpeditionAgainWarning);
			// An option value of 1 skips the warning popup and repeats at once; any other value
			// shows the warning instead of repeating here.
			bool isPopupShow = popupNotShowValue == 1 ? false : true;

			if(isPopupShow)
			{
				PopupExpeditionAgainWarning popup = PopupManager.Instance.Show<PopupExpeditionAgainWarning>(PopupManager.PopupType.ExpeditionAgainWarning);
				popup.InitPopup();
			}
			else
			{
				OnExpeditionAgain(btn);
			}
		}
	}

	public void OnExpeditionAgain(UIButton btn = null)
	{
		// Checks run in order, first action points against EXPLOREWORLD_NEEDTICKET and then a full
		// inventory; either failure shows a top message and sends no request.
		if(Global.Instance._GameData._actionPoint < System.Convert.ToInt32(TableManager.Instance.GetGameConfig("EXPLOREWORLD_NEEDTICKET")))
		{
			InstanceMsg.Instance.AddMsg(62201, InstanceMsg.Position.Top);
			
			return;
		}
		else if(Global.Instance._GameData.isItemFull(0))
		{
			InstanceMsg.Instance.AddMsg(53562, InstanceMsg.Position.Top);
			
			return;
		}
		
		PopupFXQuickExpedition script = PopupManager.Instance.Show<PopupFXQuickExpedition>(PopupManager.PopupType.FX_QuickExpedition,
		                                                                                   Define.PopupAnimation.None,
		                                                                                   false);                                                                                                                                                      
		script.InitPopup();

		WWWExpeditionAgain _www = WebConnector.Instance.Add<WWWExpeditionAgain>();

		// The button is attached to the request only when one was passed; the default null leaves
		// it unset.
		if(null != btn)
			_www._reqButton = btn;

		_www.Req();
	}

	// Callback
	
	public void OnAdsNotShow( GameObject popupObj, UIButton btn )
	{
		WWWPlayAds _www = WebConnector.Instance.Add<WWWPlayAds>();
		_www._inputParam._type = 8;
		_www.Req();
		MsgBox.Instance.Close( popupObj );
	}
	
	public void OnAds( int isShow )
	{
		// 0 releases the ad lock and shows a message. 2 shows a message whose callback
		// OnAdsNotShow still sends the ad request with type 8, and any other value sends it
		// directly; in both of those cases _isAds stays set.
		if (isShow == 0) {
			_isAds = false;

			MsgBox.Instance.Show(	MsgBox.MSGBOXTYPE.MsgBox_One, 53603 );
		} else if (isShow == 2) {
			MsgBox.Instance.Show(	MsgBox.MSGBOXTYPE.MsgBox_One, 53604, new MsgBox.PopupMessage( OnAdsNotShow ) );
		} else {
			WWWPlayAds _www = WebConnector.Instance.Add<WWWPlayAds>();
			_www._inputParam._type = 8;
			_www.Req();
		}
	}

	public void OnAdsReward()
	{
		// Appends cards to the ones already shown instead of replacing them, then clears the list
		// and the ad flag, shows RewardPlus and releases the ad lock.
		for(int i = 0; i < Global.Instance._GameData._inventory._expeditionRewardList.Count; ++i)
		{
			ExpeditionReward expeditionReward = Global.Instance._GameData._inventory._expeditionRewardList[i];
			
			DesignItem designData = TableManager.Instance.GetDesignItem( expeditionReward._itemId );
			if( designData == null ) continue;
			
			GameObject slot = NGUITools.AddChild( _grid.gameObject, _prefab );
			ItemCard itemCard = slot.GetComponent<ItemCard>( );
			
			Item item = new Item();
			
			item._designId = expeditionReward._itemId;
			item._count = expeditionReward._itemCount;
			item._isCondition = true;
			
			itemCard.setCard( item, global::BaseCard.CardType.Item_Normal, false );
		}
		
		_grid.Reposition( );
		Global.Instance.GetInventory ()._expeditionRewardList.Clear ();
		Global.Instance.GetInventory ()._expeditionIsAds = false;

		base.transform.Find ("RewardPlus").gameObject.SetActive (true);
		_ads.SetActive(false);
		_isAds = false;
	}
	
	public void OnAdsFail()
	{
		_isAds = false;
	}

	public void OnAgainReward(List<ExpeditionReward> rewardList, bool isAds)
	{
		// Old cards are removed first, so the grid shows only this repeat's rewards, each with a
		// pickup effect child.
		Util.RemoveChild (_grid.transform, true);

		GameObject prefabFx = ResManager.GetObject("FxData/", "Prefab_Fx_GetItem2");

		for(int i = 0; i < rewardList.Count; ++i)
		{
			ExpeditionReward expeditionReward = rewardList[i];
			
			DesignItem designData = TableManager.Instance.GetDesignItem( expeditionReward._itemId );
			if( designData == null ) continue;
			
			GameObject slot = NGUITools.AddChild( _grid.gameObject, _prefab );
			ItemCard itemCard = slot.GetComponent<ItemCard>( );

			itemCard._equipStackCount = true;

			Item item = new Item();
			
			item._designId = expeditionReward._itemId;
			item._count = expeditionReward._itemCount;
			item._isCondition = true;
			
			itemCard.setCard( item, global::BaseCard.CardType.Item_Normal, false );

			NGUITools.AddChild(slot, prefabFx);
		}
		
		_grid.Reposition( );
		base.transform.Find ("RewardPlus").gameObject.SetActive (false);

		// Whether the Ads button shows now comes from the repeat result, not the inventory flag.
		if (isAds) {
			_ads.SetActive (true);
		} else {
			_ads.SetActive (false);
		}

		_againRemainCount--;
		UpdateRemainCount ();
	}
}
