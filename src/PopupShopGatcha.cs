/*
 * Runs the gacha shop screen. InitPopup caches the NGUI children, then calls UpdateMoneyInfo and
 * UpdateBannerList. UpdateBannerList groups the gacha list by banner group id into
 * _dicGachaDataList. It spawns one list item per single or grouped banner, and for step groups
 * only the steps the player has reached. SelectButton reads the same dictionary to fill the large
 * banner and one or two buy buttons. While any list image is still downloading, Update polls
 * isCompleteImageDownloads each frame, which advances _loadingStep through the list images and
 * then the banner; 0.2 seconds after both finish, the loading screen ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class PopupShopGatcha : PopupBase
{
	Transform _buy1Btn;
	Transform _buy2Btn;
	Transform _bannerImg;
	UIScrollView _bannerScroll;
	UILabel _freeTime;
	UILabel _moneyLabel;
	UILabel _cashLabel;

	/// <summary>
	/// Gacha entries keyed by _bannerGroupId and refilled on each UpdateBannerList call; each list
	/// keeps the manager's order, and the step handling walks it in that order.
	/// </summary>
	Dictionary<int, List<GachaGroup>> _dicGachaDataList = new Dictionary<int, List<GachaGroup>>();

	/// <summary>
	/// Stage of the image wait: 1 waits for the list items, 2 for the main banner, 3 means done;
	/// with 0 or 3 isCompleteImageDownloads returns true at once.
	/// </summary>
	int _loadingStep = 0;
	bool _isGatchaImageLoading = false;

	/// <summary>
	/// Kept across UpdateBannerList calls, so a refresh keeps the current banner unless _gachaId
	/// names another gacha or nothing is selected yet.
	/// </summary>
	GachaGroup	_selectGatcha = null;

	/// <summary>
	/// Polls only while a wait is active; the flag is cleared before the delayed call, so
	/// CompleteImageLoading is scheduled once per wait.
	/// </summary>
	void Update()
	{
		if(_isGatchaImageLoading == true)
		{
			if(isCompleteImageDownloads() == true)
			{
				_isGatchaImageLoading = false;
				Loading.AddLoadingStep();

				Invoke("CompleteImageLoading", 0.2f);
			}
		}
	}

	void CompleteImageLoading()
	{
		Loading.Instance.EndLoading();
	}

	/// <summary>
	/// Each child name looked up here must exist in the popup, otherwise Find returns null and the
	/// following member access throws; the buy buttons start hidden until SelectButton shows the
	/// right one.
	/// </summary>
	public void InitPopup()
	{
		_bannerScroll = transform.Find("ScrollView").GetComponent<UIScrollView>();
		_buy1Btn = transform.Find("Buy1Btn");
		_buy2Btn = transform.Find("Buy2Btn");
		_bannerImg = transform.Find("Img");
		_cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
		_moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();

		_buy1Btn.gameObject.SetActive(false);
		_buy2Btn.gameObject.SetActive(false);

		UpdateMoneyInfo();
		UpdateBannerList();
	}
	
	public void UpdateMoneyInfo()
	{
		// The cash label shows paid plus event cash, the same sum GachaCheck spends on non-gold
		// gachas; N0 adds grouping separators and drops decimals, e.g. 1234567 becomes 1,234,567
		// in an English culture.
		_cashLabel.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
		_moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			// Leaving the shop clears _isGotoGatcha, logs the honor title for the current honor
			// points, requests the storage count, and then goes to the dimension fragment scene
			// when an event id is set, or to the world scene otherwise.
			Global.Instance._GameData._isGotoGatcha = false;

			DesignHonor dh = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			AnalyticsIntegration.Instance.LogRetention("shop_close", string.Format("{0} {1}", TableManager.String(dh._name), TableManager.String(dh._subName)));

			WWWGetStorageCount sc = WebConnector.Instance.Add<WWWGetStorageCount>();
			sc.Req();
			
			if(Global.Instance._GameData._dimensionFragmentEventID > 0)
				SceneDirector.ChangeScene("DimensionFragment");
			else
				SceneDirector.ChangeScene("World");
		}
	}
	
	public void UpdateBannerList(bool is_loading=true)
	{
		_dicGachaDataList.Clear();
		List<GachaGroup> list = Global.Instance._gachaManager.GetGachaList();
		if(null == list || list.Count == 0)
			return;

		// Gachas that share a _bannerGroupId form one banner, e.g. idx 10 and 11 with group 3 give
		// {3: [10, 11]}.
		foreach(GachaGroup gg in list)
		{
			List<GachaGroup> gchaList = null;
			if(_dicGachaDataList.TryGetValue(gg._bannerGroupId, out gchaList) == true)
			{
				gchaList.Add(gg);
			}
			else
			{
				gchaList = new List<GachaGroup>();
				gchaList.Add(gg);
				
				_dicGachaDataList.Add(gg._bannerGroupId, gchaList);
			}
		}

		UIGrid grid = _bannerScroll.transform.Find("Grid").GetComponent<UIGrid>();
		GameObject childPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ShopGatchaListItem");

		GameObject childObj = null;
		bool isImageLaoding = false;

		// Three cases: a lone gacha; a multi-gacha group without steps, shown as one item whose
		// Free badge lights if any member is free; and a step group, where each reachable step
		// gets its own item.
		foreach(KeyValuePair<int, List<GachaGroup>> pair in _dicGachaDataList)
		{
			if(pair.Value.Count == 1)
			{
				childObj = NGUITools.AddChild(grid.gameObject, childPrefab);
				childObj.name = pair.Value[0]._idx.ToString();

				CompShopGatchaPromotion gp = childObj.transform.Find("Img").GetComponent<CompShopGatchaPromotion>();
				GachaGroup data = pair.Value[0];
				gp.InitButton(data, true);
				bool free = false;
				if(Global.Instance.GetInventory().isFreeGacha(data._idx) == true)
				{
					free = true;
				}

				childObj.transform.Find("Free").gameObject.SetActive(free);
				// Any list image not yet finished makes the popup start the loading wait at the
				// end.
				if(gp._state != CompShopGatchaPromotion.State.Finish)
					isImageLaoding = true;
			}
			else if(pair.Value.Count > 1 && pair.Value[0]._stepGroup == 0)
			{
				childObj = NGUITools.AddChild(grid.gameObject, childPrefab);
				childObj.name = pair.Value[0]._idx.ToString();
				
				CompShopGatchaPromotion gp = childObj.transform.Find("Img").GetComponent<CompShopGatchaPromotion>();
				GachaGroup data = pair.Value[0];
				gp.InitButton(data, true);
				bool free = false;
				foreach(GachaGroup ggroup in pair.Value)
				{
					if(Global.Instance.GetInventory().isFreeGacha(ggroup._idx) == true)
					{
						free = true;
						break;
					}
				}
				
				childObj.transform.Find("Free").gameObject.SetActive(free);
				if(gp._state != CompShopGatchaPromotion.State.Finish)
					isImageLaoding = true;
			}
            else if (pair.Value.Count > 1 && pair.Value[0]._stepGroup > 0)
            {
                // Walks the steps in order: fully bought steps are skipped, and the first step not
                // yet completed is added and ends the walk. Example with two steps, each with
                // _stepCompleteValue 1 and _limitCount 1: step 1, bought once, is skipped; step 2
                // has no buy record, so it is added and the null check breaks the loop.
                foreach (GachaGroup ggroup in pair.Value)
                {
                    GetGatchaBuyCountData _gbc = Global.Instance.GetInventory().GetGatchaBuyCount(ggroup._idx);

                    // if step gacha last item
                    if (_gbc != null && ggroup._stepCompleteValue > 0 && ggroup._limitCount > 0 && _gbc._buyCount >= ggroup._limitCount)
                        continue;

					childObj = NGUITools.AddChild(grid.gameObject, childPrefab);
					childObj.name = ggroup._idx.ToString();

					CompShopGatchaPromotion gp = childObj.transform.Find("Img").GetComponent<CompShopGatchaPromotion>();
					gp.InitButton(ggroup, true);
					bool free = false;
					if (Global.Instance.GetInventory().isFreeGacha(ggroup._idx) == true)
					{
						free = true;
					}

					childObj.transform.Find("Free").gameObject.SetActive(free);
					// Only step items honour is_loading; the other two branches start the wait
					// regardless of it.
					if (gp._state != CompShopGatchaPromotion.State.Finish && is_loading == true)
						isImageLaoding = true;


                    // No purchase record means this step is the current one, so later steps stay
                    // hidden.
                    if (_gbc == null)   
                        break;

                    // first step gacha and buycount 0
                    if (ggroup._stepCompleteValue < 1)
                        break;

                    // for step gacha. 
                    // stop while the buy count is still under the step complete value
                    if (ggroup._stepCompleteValue > 0 && ggroup._stepCompleteValue > _gbc._buyCount)
                        break;
                }
            }
		}

		grid.Reposition();
        this._bannerScroll.ResetPosition();

        // Selection order: the gacha named by _gachaId, else the kept _selectGatcha, else the
        // first grid item.
        if (Global.Instance._GameData._gachaId > 0)
        {
            _selectGatcha = Global.Instance._gachaManager.GetGachaGroup(Global.Instance._GameData._gachaId);
        }

        if (_selectGatcha == null && grid.GetChildList().Count > 0)
        {
            CompShopGatchaPromotion gp = grid.GetChildList()[0].transform.Find("Img").GetComponent<CompShopGatchaPromotion>();
            _selectGatcha = gp.GetData();
        }
            

        SelectButton(_selectGatcha);

		// _loadingStep starts at 1, so isCompleteImageDownloads first waits for the list items and
		// only then for the banner.
		if(isImageLaoding == true)
		{
			Loading.Instance.StartLoading();
			_loadingStep = 1;
			_isGatchaImageLoading = true;
		}
	}
	
	/// <summary>
	/// Null input is ignored and keeps the current selection and buttons.
	/// </summary>
	public void SelectButton(GachaGroup gachaGroup)
	{
        if (gachaGroup == null)
            return;

        _selectGatcha = gachaGroup;

		List<GachaGroup> gchaList = null;
		if(_dicGachaDataList.TryGetValue(gachaGroup._bannerGroupId, out gchaList) == true)
		{
			CompShopGatchaPromotion gp = _bannerImg.GetComponent<CompShopGatchaPromotion>();

            // if step group, find select step gacha idx
            int subIdx = 0;
            // subIdx counts the leading steps whose purchase limit is reached. The walk stops at
            // the first step with no limit, no completion value, no buy record, or fewer buys than
            // its limit. Example: limits 1,1,1 with buys 1,1,0 give subIdx 2, the third step.
            if (gchaList[0]._step > 0)
            {
                foreach (GachaGroup _gacha in gchaList)
                {
                    if (_gacha._limitCount == 0)
                        break;

                    if (_gacha._stepCompleteValue == 0)
                        break;

                    GetGatchaBuyCountData _gbcData = Global.Instance.GetInventory().GetGatchaBuyCount(_gacha._idx);
                    if (_gbcData == null)
                        break;

                    if (_gbcData._buyCount < _gacha._limitCount)
                        break;

                    subIdx++;
                }

                // When every step is used up, the popup falls back to the first grid item and
                // looks up that item's own group and position.
                if (gchaList.Count <= subIdx)
                {
                    var grid = _bannerScroll.transform.Find("Grid").GetComponent<UIGrid>();
                    if (grid.GetChildList().Count > 0)
                    {
                        CompShopGatchaPromotion _gp = grid.GetChildList()[0].transform.Find("Img").GetComponent<CompShopGatchaPromotion>();
                        _selectGatcha = _gp.GetData();
                        _dicGachaDataList.TryGetValue(_selectGatcha._bannerGroupId, out gchaList);
                        subIdx = Math.Max(0, gchaList.IndexOf(_selectGatcha));
                    }
                    else
                    {
                        // With an empty grid nothing is selected, and the method returns before
                        // the banner or buttons are touched.
                        _selectGatcha = null;
                        subIdx = 0;
                        return;
                    }
                    
                }
            }

            // After the fallback, gchaList and subIdx refer to the group of the chosen grid item.
            gp.InitBanner(gchaList[subIdx]);
            _buy1Btn.gameObject.SetActive(false);
            _buy2Btn.gameObject.SetActive(false);

			if(gchaList.Count == 0)
				return;

			// A step group shows one button for its current step; a plain group of two or more
			// shows its first two gachas side by side, and any further members get no button.
			if(_selectGatcha._stepGroup > 0)			// for step group
			{						
				_buy1Btn.gameObject.SetActive(true);
				SetBuyButton(gchaList[subIdx], _buy1Btn.transform.Find("Buy").gameObject);
			}
			else if(gchaList.Count == 1)			// single gatcha 
			{						
				_buy1Btn.gameObject.SetActive(true);
				SetBuyButton(gchaList[0], _buy1Btn.transform.Find("Buy").gameObject);
			}
			else									// group gatcha. normal up gatcha, last one gatcha
			{
				_buy2Btn.gameObject.SetActive(true);
				SetBuyButton(gchaList[0], _buy2Btn.transform.Find("Buy1").gameObject);
				SetBuyButton(gchaList[1], _buy2Btn.transform.Find("Buy2").gameObject);
			}
		}
	}
    
    private void SetBuyButton(GachaGroup gatchaData, GameObject buttonObj)
    {
        // Null data or a missing button object leaves that button as it was.
        if (null == buttonObj || gatchaData == null)
            return;

        // The component is reused when present; Clear resets it before the data is applied.
        CompCharacterGatchaButton comp = buttonObj.GetComponent<CompCharacterGatchaButton>();
        if (comp == null)
            comp = buttonObj.AddComponent<CompCharacterGatchaButton>();
        comp.Clear();
        comp.InitData(gatchaData);
    }

    /// <summary>
    /// Staged check called every frame by Update. Each passed stage adds one loading step and moves
    /// _loadingStep on, so that stage is not checked again. It returns false while any list item or
    /// the banner is still unfinished.
    /// </summary>
    private bool isCompleteImageDownloads()
	{
		UIGrid grid = _bannerScroll.transform.Find("Grid").GetComponent<UIGrid>();

		if(_loadingStep == 1)
		{
			CompShopGatchaPromotion[] gps = grid.GetComponentsInChildren<CompShopGatchaPromotion>();
			if(gps == null)
				return false;
			
			foreach(CompShopGatchaPromotion gp in gps)
			{
				if(gp._state != CompShopGatchaPromotion.State.Finish)
					return false;
			}
			
			Loading.AddLoadingStep();
			_loadingStep = 2;
		}

		if(_loadingStep == 2)
		{
			// A banner without the component keeps the wait pending.
			CompShopGatchaPromotion gp = _bannerImg.GetComponent<CompShopGatchaPromotion>();
			if(null == gp)
				return false;
			
			if(gp._state != CompShopGatchaPromotion.State.Finish)
				return false;

			_loadingStep = 3;
			Loading.AddLoadingStep();
		}

		return true;
	}

}
