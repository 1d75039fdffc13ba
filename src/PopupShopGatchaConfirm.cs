/*
 * Holds two popups. PopupShopGatchaConfirm shows one gacha's localized name, description, price,
 * purchase limit and free-draw countdown. RefreshFreeTime computes the remaining cooldown once,
 * and UpdateState counts it down every frame and sets _isFree. The Buy button runs GachaCheck
 * before sending a WWWGachaCharacter request with that flag. Its ProbabilityInfo button opens
 * PopupShopGatchaProbability, which sums character seeds from the normal and last-chance lists
 * into per-grade and per-character totals and prints each share as a percentage with three
 * decimals.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupShopGatchaConfirm : PopupBase 
{
	/// <summary>
	/// Set by InitPopup; UpdateState and the Buy handler return early while it is null.
	/// </summary>
	GachaGroup _gachaGroup = null;

	/// <summary>
	/// Cached free-draw record, filled by RefreshFreeTime and filled again by GachaCheck.
	/// </summary>
	GetGachaCharacterFreeTimeParamOutputData	_freeTimeData = null;
	
	UILabel _freeTime;
	UILabel _costLabel;
	UILabel _limitLabel;

	/// <summary>
	/// Seconds left until the free draw, fractional because it is reduced by Time.deltaTime; 0
	/// means the draw is free now or there is no countdown.
	/// </summary>
	float _freeGachaCoolTime = 0;
	/// <summary>
	/// Sent with the Buy request; it becomes true only after UpdateState sees a zero countdown for
	/// a gacha that has a free cooldown.
	/// </summary>
	bool _isFree = false;

	void Update()
	{
		UpdateState();
	}

	public void InitPopup(GachaGroup gachaGroup)
	{
		_gachaGroup = gachaGroup;

		UISprite sprite = null;
		UILabel probabilityLabel = null;

		// A copy of the shop list item serves as the icon; InitButton gets false here, while the
		// shop list passes true.
		GameObject itemIcon = transform.Find("ItemIcon").gameObject;
		GameObject prefabObject = ResManager.GetObject("Prefab/Object/", "Prefab_ShopGatchaListItem");
		GameObject childObject = NGUITools.AddChild(itemIcon, prefabObject);
		
		CompShopGatchaPromotion gp = childObject.transform.Find("Img").GetComponent<CompShopGatchaPromotion>();
		gp.InitButton(gachaGroup, false);
		

		// Any language other than the four listed falls back to _name, the field also used for
		// Korea.
		Option.Language language = Option.GetLanguage();
		probabilityLabel = transform.Find("Name").GetComponent<UILabel>();
		if(language == Option.Language.Korea)
			probabilityLabel.text = _gachaGroup._name;
		else if(language == Option.Language.Japanese)
			probabilityLabel.text = _gachaGroup._nameJpn;
		else if(language == Option.Language.English)
			probabilityLabel.text = _gachaGroup._nameEng;
		else if(language == Option.Language.Chinese)
			probabilityLabel.text = _gachaGroup._nameChn;
		else
			probabilityLabel.text = _gachaGroup._name;
		// Table text stores line breaks as a backslash followed by n; they become real newlines
		// here, and the same is done for the long description.
		probabilityLabel.text = probabilityLabel.text.Replace("\\n", "\n");

		probabilityLabel = transform.Find("LongDesc").GetComponent<UILabel>();
		if(language == Option.Language.Korea)
			probabilityLabel.text = _gachaGroup._longDescription;
		else if(language == Option.Language.Japanese)
			probabilityLabel.text = _gachaGroup._longDescriptionJpn;
		else if(language == Option.Language.English)
			probabilityLabel.text = _gachaGroup._longDescriptionEng;
		else if(language == Option.Language.Chinese)
			probabilityLabel.text = _gachaGroup._longDescriptionChn;
		else
			probabilityLabel.text = _gachaGroup._longDescription;
		probabilityLabel.text = probabilityLabel.text.Replace("\\n", "\n");

		_costLabel = transform.Find("Cost").GetComponent<UILabel>();
		_costLabel.text = string.Format("{0:N0}", _gachaGroup._price);

		// limit info text
		_limitLabel = transform.Find("LimitLabel").GetComponent<UILabel>();

		sprite = _costLabel.transform.Find("Icon").GetComponent<UISprite>();
		// _saleType 1 shows the gold icon and 2 or 3 the gem icon; other values keep the prefab's
		// sprite. GachaCheck uses the same split, charging gold only for type 1.
		if(_gachaGroup._saleType == 1)
		{
			sprite.spriteName = "resourceicon-gold";
		}
		else if(_gachaGroup._saleType == 2 || _gachaGroup._saleType == 3)
		{
			sprite.spriteName = "resourceicon-gem";
		}
		
		_freeTime = transform.Find("FreeTime").GetComponent<UILabel>();

		// Remaining count is the limit minus purchases, e.g. a limit of 3 with 1 bought shows 2.
		// With no purchase record the full limit is shown, and a remainder of 0 uses a separate
		// text without a count.
		if(_gachaGroup._limitCount > 0 )
		{		
			GetGatchaBuyCountData buyCountInfo = Global.Instance.GetInventory().GetGatchaBuyCount(_gachaGroup._idx);

			int limitCount = _gachaGroup._limitCount;
			if(buyCountInfo != null)
				limitCount = _gachaGroup._limitCount - buyCountInfo._buyCount;
			
			if(limitCount == 0)
			{
				_limitLabel.text = TableManager.String(60944);
			}
			else
			{
				_limitLabel.text = string.Format(TableManager.String(60943), limitCount);
			}
		}
		else
		{
			_limitLabel.gameObject.SetActive(false);
		}

		// RefreshFreeTime runs before UpdateState, so the first frame already shows either the
		// countdown or the free text.
		RefreshFreeTime();
		UpdateState();

		GameObject goProbabilityInfo = transform.Find("Name").Find("ProbabilityInfo").gameObject;
		goProbabilityInfo.SetActive(true);
	}

    private void RefreshFreeTime()
    {
        // Reset to 0 first, so a missing free-time record, or a cooldown already elapsed, leaves
        // the draw free.
        _freeGachaCoolTime = 0;

        if (_gachaGroup._freeSaleCoolTime == 0)
        {
            _freeTime.gameObject.SetActive(false);
            return;
        }

        _freeTimeData = Global.Instance.GetInventory().GetCharacterGachaFreeTime(_gachaGroup._idx);
        if (_freeTimeData == null)
            return;

        // Elapsed time compares UTC moved forward nine hours with _buyTime read as milliseconds
        // since the start of 1970; GachaCheck repeats this computation, so the two must change
        // together.
        DateTime now = DateTime.UtcNow.AddHours(9);
        DateTime past = new DateTime(1970, 1, 1).AddMilliseconds(_freeTimeData._buyTime);
        TimeSpan span = now - past;

        int saleCoolTime = _gachaGroup._freeSaleCoolTime;
        // The cooldown compared is the value returned by CalcUnionValue rather than the raw table
        // value, as in GachaCheck.
        saleCoolTime = UnionManager.CalcUnionValue(saleCoolTime, DesignUnionLevel.FunctionType.Free_Gacha_Time);

        if (saleCoolTime <= span.TotalSeconds)
            return;

        // The elapsed seconds are truncated before subtracting: a cooldown of 3600 with 1000.7
        // seconds elapsed leaves 3600 - 1000 = 2600 seconds.
        _freeGachaCoolTime = saleCoolTime - (int)span.TotalSeconds;
    }

    /// <summary>
    /// Gachas without a free cooldown return before _isFree is touched, so it stays false and Buy
    /// is sent as a paid draw.
    /// </summary>
    private void UpdateState()
	{
        if (_gachaGroup == null)
            return;

        if (_gachaGroup._freeSaleCoolTime == 0)
			return;

		if(_freeTime == null || _costLabel == null)
			return;

        if(_freeGachaCoolTime > 0)
        {
			_freeTime.gameObject.SetActive(true);
            _freeTime.text = _freeGachaCoolTime.ToString();

			// Over one hour shows whole hours, else whole minutes, both truncated: 5400 seconds
			// shows 1 hour, 150 seconds shows 2 minutes, and under 60 seconds shows 0 minutes.
			if(_freeGachaCoolTime > (60 * 60))
				_freeTime.text =  string.Format(TableManager.String(62007), (int)(_freeGachaCoolTime / (60 * 60)));
			else
				_freeTime.text =  string.Format(TableManager.String(62008), (int)(_freeGachaCoolTime / 60));

			// The price is written every frame because the free branch replaces it with a text.
			_costLabel.text = string.Format("{0:N0}", _gachaGroup._price);

			// The countdown drops after the text is drawn and is clamped at 0, so the next frame
			// takes the free branch.
			_freeGachaCoolTime -= Time.deltaTime;
			if(_freeGachaCoolTime < 0)
				_freeGachaCoolTime = 0;
			
			_isFree = false;
        }
        else
        { 
			_freeTime.gameObject.SetActive(false);
			// While the draw is free, the cost label shows a table text instead of the price.
			_costLabel.text = TableManager.String(60018);
			_isFree = true;
		}
	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Buy"))
		{
            if (_gachaGroup == null)
                return;

			// GachaCheck shows its own notice when it fails, so a failed check sends nothing.
			if(GachaCheck(_gachaGroup) == true)
			{
				WWWGachaCharacter wItem = WebConnector.Instance.Add<WWWGachaCharacter>();
				wItem._inputParam._gachaId = _gachaGroup._idx;
				wItem._inputParam._gachaChangeId = _gachaGroup._changeId;
				wItem._inputParam._isFree = _isFree;
				wItem._reqButton = btn;
				wItem.Req();
			}
		}
		else if(btn.gameObject.name.Equals("ProbabilityInfo"))
		{
			// Show may return null, in which case the probability popup is not initialized.
			PopupShopGatchaProbability popup = PopupManager.Instance.Show<PopupShopGatchaProbability>(PopupManager.PopupType.ShopGatchaProbability, Define.PopupAnimation.Open);
			if(null != popup)
			{
				popup.InitPopup(_gachaGroup);
			}
			return;
		}
	}

	/// <summary>
	/// Checks run in this order: purchase limit reached, character storage full, free draw
	/// available, then currency. A free draw returns true before the currency check, so a player
	/// without enough currency can still draw for free. This free check is computed here,
	/// independent of _isFree.
	/// </summary>
	bool GachaCheck(GachaGroup gachaGroup)
	{
		GetGatchaBuyCountData _gbc = Global.Instance.GetInventory().GetGatchaBuyCount(gachaGroup._idx);
		// A limit of 5 with 5 purchases blocks the buy; a limit of 0 never blocks.
		if(_gbc != null && gachaGroup._limitCount > 0 && _gbc._buyCount >= gachaGroup._limitCount)
		{
			InstanceMsg.Instance.AddMsg(60945, InstanceMsg.Position.Top, 1.0f);
			return false;
		}

		if(Global.Instance._GameData.isCharacterFull(0) == true)
		{
			InstanceMsg.Instance.AddMsg(TableManager.String(52740), InstanceMsg.Position.Center, 1.0f);
			return false;
		}

        // A missing free-time record counts as free, matching RefreshFreeTime, which leaves the
        // countdown at 0 in that case.
        if (gachaGroup._freeSaleCoolTime > 0)
        {
            _freeTimeData = Global.Instance.GetInventory().GetCharacterGachaFreeTime(gachaGroup._idx);
            if (_freeTimeData != null)
            {
                DateTime now = DateTime.UtcNow.AddHours(9);
                DateTime past = new DateTime(1970, 1, 1).AddMilliseconds(_freeTimeData._buyTime);
                TimeSpan span = now - past;

                int saleCoolTime = gachaGroup._freeSaleCoolTime;
                saleCoolTime = UnionManager.CalcUnionValue(saleCoolTime, DesignUnionLevel.FunctionType.Free_Gacha_Time);

                if (saleCoolTime <= span.TotalSeconds)
                    return true;
            }
            else
                return true;
        }

		string message = string.Empty;
		int _price = gachaGroup._price;

		long nCash = 0;
		// Type 1 pays with gold; every other type pays from cash plus event cash, the same sum the
		// shop popup displays.
		if(gachaGroup._saleType == 1)						// gold value
			nCash = Global.Instance._GameData._gold;		
		else												// cash, gem, event cash
			nCash = Global.Instance._GameData._cash + Global.Instance._GameData._eventCash;

		if(nCash < _price)
		{
			if(gachaGroup._saleType == 1)
				message = TableManager.String(53503);
			else
				message = TableManager.String(60010);
		}
	
		// Only a currency shortfall sets message; the earlier failures return directly after their
		// own notices.
		if(message.Length > 0)
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, message);

		// True when no message was set, meaning the balance covers the price.
		return (message.Length < 1);
	}
};

/////////////////////////////////////////////////////////////////////////////////////////////////

public class PopupShopGatchaProbability : PopupBase
{
	/// <summary>
	/// Per-character row: table string ids for the name and the job grade name, plus summed seeds
	/// from the normal list (_seed) and the last-chance list (_lastSeed).
	/// </summary>
	struct stData
	{
		public int _id;
		public int _name;
		public int _jobName;

		public int _seed;
		public int _lastSeed;
	};

	public PopupShopGatchaProbability()
	{
	}

	public void InitPopup(GachaGroup data)
	{
        UILabel label = transform.Find("ProductName").GetComponent<UILabel>();
        Option.Language language = Option.GetLanguage();
        if (language == Option.Language.Korea)
            label.text = string.Format(TableManager.String(60903), data._name);
        else if (language == Option.Language.Japanese)
            label.text = string.Format(TableManager.String(60903), data._nameJpn);
        else if (language == Option.Language.English)
            label.text = string.Format(TableManager.String(60903), data._nameEng);
        else if (language == Option.Language.Chinese)
            label.text = string.Format(TableManager.String(60903), data._nameChn);
        else
            label.text = string.Format(TableManager.String(60903), data._name);

        // Seed totals per list and per job grade; each grade array has one slot per grade value
        // from 0 up to _lastCharacterJobGrade.
        List<GachaData> gachaList = new List<GachaData>();
		int gachaSeedTotal = 0;
		int[] gachaJobSeed = new int[TableManager.Instance._lastCharacterJobGrade+1];

		for(int index = 0; index <= TableManager.Instance._lastCharacterJobGrade; ++index)
			gachaJobSeed[index] = 0;

		List<GachaData> lastChanceGachaList = new List<GachaData>();
		int lastChanceSeedTotal = 0;
		int[] lastChanceJobSeed = new int[TableManager.Instance._lastCharacterJobGrade+1];

		for(int index = 0; index <= TableManager.Instance._lastCharacterJobGrade; ++index)
			lastChanceJobSeed[index] = 0;

		// Keyed by character id, so rows come out in ascending id order, and a character present
		// in both lists gets one row carrying both seeds.
		SortedDictionary<int, stData> list = new SortedDictionary<int, stData>();


		List<GachaData> arry = data._gachaDataList;
		if(arry != null)
		{
			foreach(GachaData temp in arry)
			{
				// An entry with a seed below 1, or with a missing design table row, is skipped and
				// adds to no total, so every share is taken over the counted seeds only.
				if( 1 > temp._characterSeed)
					continue;

				DesignCharacter designChar = TableManager.Instance.GetDesignCharacter(temp._characterId);
				if(null == designChar)
					continue;
				
				DesignCharacterJob dcj = TableManager.Instance.GetDesignCharacterJob(designChar._job);
				if(null == dcj)
					continue;

				DesignCharacterJobGrade dcjg = TableManager.Instance.GetDesignCharacterJobGrade(dcj._jobGrade);
				if(null == dcjg)
					continue;

				stData dt = new stData();
				dt._id = temp._characterId;
				// stData is a struct, so TryGetValue yields a copy; the entry is removed here and
				// the updated copy is added back after the seed is summed.
				if (list.ContainsKey(dt._id))
				{					
					list.TryGetValue(dt._id, out dt);
					list.Remove(dt._id);
				}
				else
				{
					dt._name = designChar._name;
					dt._jobName = dcjg._name;
					dt._seed = 0;
					dt._lastSeed = 0;
				}
				dt._seed += temp._characterSeed;
				list.Add(dt._id, dt);

				gachaSeedTotal += temp._characterSeed;
				gachaJobSeed[dcjg._jobGrade] += temp._characterSeed;
				gachaList.Add(temp);
			}
		}

		// Same aggregation for the last-chance list, accumulating into _lastSeed and the
		// last-chance totals.
		arry = data._lastGachaDataList;
		if(arry != null)
		{
			foreach(GachaData temp in arry)
			{
				if( 1 > temp._characterSeed)
					continue;

				DesignCharacter designChar = TableManager.Instance.GetDesignCharacter(temp._characterId);
				if(null == designChar)
					continue;
				
				DesignCharacterJob dcj = TableManager.Instance.GetDesignCharacterJob(designChar._job);
				if(null == dcj)
					continue;
				
				DesignCharacterJobGrade dcjg = TableManager.Instance.GetDesignCharacterJobGrade(dcj._jobGrade);
				if(null == dcjg)
					continue;
				
				stData dt = new stData();
				dt._id = temp._characterId;
				if (list.ContainsKey(dt._id))
				{
					list.TryGetValue(dt._id, out dt);
					list.Remove(dt._id);
				}
				else
				{
					dt._name = designChar._name;
					dt._jobName = dcjg._name;
					dt._seed = 0;
					dt._lastSeed = 0;
				}
				dt._lastSeed += temp._characterSeed;
				list.Add(dt._id, dt);
				
				lastChanceSeedTotal += temp._characterSeed;
				lastChanceJobSeed[dcjg._jobGrade] += temp._characterSeed;	
				lastChanceGachaList.Add(temp);
			}
		}

		// 캐릭터등급별 출현 확률
		//1,2,3,4
		Transform container = transform.Find("RankProbability");
		// Only grades 1 to 4 get a label; seeds of other grades still count in the totals.
		container = container.Find("NormalSlot");

		label = container.Find("NoviceNormal").GetComponent<UILabel>();
		// Share = truncate(seed / total × 100000) / 1000, a percentage with three decimals: seed 1
		// of total 3 gives truncate(33333.3) = 33333, shown as 33.333. A grade seed of at least 1
		// implies a nonzero total, so the "-" case also keeps the division from using zero.
		label.text = (1 > gachaJobSeed[1])? "-": string.Format(TableManager.String(60938), Math.Truncate(gachaJobSeed[1] / (double)gachaSeedTotal * 100000) / 1000);
		label = container.Find("ExpertNormal").GetComponent<UILabel>();
		label.text = (1 > gachaJobSeed[2])? "-": string.Format(TableManager.String(60938), Math.Truncate(gachaJobSeed[2] / (double)gachaSeedTotal * 100000) / 1000);
		label = container.Find("EliteNormal").GetComponent<UILabel>();
		label.text = (1 > gachaJobSeed[3])? "-": string.Format(TableManager.String(60938), Math.Truncate(gachaJobSeed[3] / (double)gachaSeedTotal * 100000) / 1000);
		label = container.Find("MasterNormal").GetComponent<UILabel>();
		label.text = (1 > gachaJobSeed[4])? "-": string.Format(TableManager.String(60938), Math.Truncate(gachaJobSeed[4] / (double)gachaSeedTotal * 100000) / 1000);
		
		container = transform.Find("RankProbability");
		container = container.Find("LastSlot");

		label = container.Find("NoviceLast").GetComponent<UILabel>();
		label.text = (1 > lastChanceJobSeed[1])? "-": string.Format(TableManager.String(60938), Math.Truncate(lastChanceJobSeed[1] / (double)lastChanceSeedTotal * 100000) / 1000);
		label = container.Find("ExpertLast").GetComponent<UILabel>();
		label.text = (1 > lastChanceJobSeed[2])? "-": string.Format(TableManager.String(60938), Math.Truncate(lastChanceJobSeed[2] / (double)lastChanceSeedTotal * 100000) / 1000);
		label = container.Find("EliteLast").GetComponent<UILabel>();
		label.text = (1 > lastChanceJobSeed[3])? "-": string.Format(TableManager.String(60938), Math.Truncate(lastChanceJobSeed[3] / (double)lastChanceSeedTotal * 100000) / 1000);
		label = container.Find("MasterLast").GetComponent<UILabel>();
		label.text = (1 > lastChanceJobSeed[4])? "-": string.Format(TableManager.String(60938), Math.Truncate(lastChanceJobSeed[4] / (double)lastChanceSeedTotal * 100000) / 1000);


		// 개별 캐릭터 출현 확률
		UIScrollView scrollView = transform.Find("CharacterProbability").Find("ScrollView").GetComponent<UIScrollView>();
		UIGrid grid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();

		// The template row inside the grid is hidden and cloned once per character; only the
		// clones are activated, so the template never shows.
		GameObject prefab = grid.transform.Find("CharacterProbabilitySet").gameObject;
		prefab.SetActive(false);

		foreach(KeyValuePair<int, stData> item in list)
		{
			GameObject child = NGUITools.AddChild(grid.gameObject, prefab);
			child.name = "" + item.Value._id;
			child.SetActive(true);

			label = child.transform.Find("NameLabel").GetComponent<UILabel>();
			label.text = string.Format(TableManager.String(60909), TableManager.String(item.Value._name));
			label = child.transform.Find("RankLabel").GetComponent<UILabel>();
			label.text = string.Format(TableManager.String(60910), TableManager.String(item.Value._jobName));

			label = child.transform.Find("NormalSlotLabel").GetComponent<UILabel>();
			// Same formula per character, against the normal total here and the last-chance total
			// on the next label.
			label.text = (1 > item.Value._seed)? "-": string.Format(TableManager.String(60911), Math.Truncate(item.Value._seed / (double)gachaSeedTotal * 100000) / 1000);
			label = child.transform.Find("LastSlotLabel").GetComponent<UILabel>();
			label.text = (1 > item.Value._lastSeed)? "-": string.Format(TableManager.String(60912), Math.Truncate(item.Value._lastSeed / (double)lastChanceSeedTotal * 100000) / 1000);
		}
		// Reposition lays out the new rows, then ResetPosition moves the scroll view back to its
		// start.
		grid.Reposition();
		scrollView.ResetPosition();
	}
	
	/// <summary>
	/// Both the No and Close buttons dismiss this popup.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}
};

/////////////////////////////////////////////////////////////////////////////////////////////////
