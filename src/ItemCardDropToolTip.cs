/*
 * Builds an item tooltip that shows the item's name, grade, type and owned count, its auction and
 * shop buy buttons, and a scrolling list of places where the item can be obtained. show loads the
 * prefab on first use and otherwise resets the scroll view before the base class shows it.
 * updateInfo walks eighteen source categories and sorts each entry into one of three buckets by
 * its changeColor and canMove flags, then joins the buckets in a fixed order. Linked entries carry
 * "[url=category,key]" markup, and the TextLink callback hands that payload to moveUrl, which
 * parses it back and opens the matching popup or scene. updateCount and updateInfo share the
 * cached _invenInfoFormat string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemCardDropToolTip : BaseCardToolTip
{
	public int _addScrollViewDepth = 0;
	
	/// <summary>
	/// Holds the InvenInfo label's original text, captured the first time it is found empty here,
	/// and used afterwards as the composite format with the owned count as {0}. It must be kept
	/// because once string.Format has run, the label text no longer contains the placeholder.
	/// </summary>
	string _invenInfoFormat = string.Empty;
	
	
	/// <summary>
	/// Sets the display duration and loads the prefab only when none is held yet. A held prefab
	/// means the tooltip object was already built, so its scroll view is reset instead. base.show
	/// runs last, after the prefab is in place.
	/// </summary>
	public override void show()
	{
		_durationTime = (0.1f);
		
		if(_toolTipPrefab == null) {
			_toolTipPrefab = ResManager.GetObject("Prefab/", "Prefab_ItemDropToolTip");
		} else {
			// Resets a reused tooltip's scroll view so that a newly shown item does not open at
			// the previous item's scroll offset.
			_toolTipObj.transform.Find("Info").Find("ScrollView").GetComponent<UIScrollView>().ResetPosition();
		}
		
		base.show();
	}

	/// <summary>
	/// Button handler, reached through the BuildButtonMessage calls in updateInfo and dispatched on
	/// the button's GameObject name. While the expedition flag is set, every button does nothing.
	/// Both branches return silently when the card data is not an Item or has no design data.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if (Global.Instance._GameData._expeditionInfo._isExpedition == true) return;

		if(btn.gameObject.name.Equals("AuctionBuy")) {
			Log.Normal("AuctionBuy");

			if((_cardData._data is Item) == false) return;
			Item item = _cardData._data as Item;

			DesignItem di = item.getDesignData();
			if(di == null) return;
			// Ban values 1 and 2 and attributed items are refused with a one-button message box.
			// Values 0 and 3 pass, which matches the values for which updateInfo shows the
			// AuctionBuy button.
			if(di._banAuction == 1 || di._banAuction == 2 || item._isAttribution == true)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54512);
				return;
			}

			DesignItemType dit = TableManager.Instance.GetDesignItemType(di._type, di._detailType);
			if(dit == null) return;
			
			// Requests the buy-side price by design id and type only, so the per-instance fields
			// (index, enchant level, magic ids) are zeroed. _mainType is a byte cast of the type,
			// so a type above 255 would wrap. The clicked button is stored on the request before
			// Req is called.
			WWWGetAuctionPrice pw = WebConnector.Instance.Add<WWWGetAuctionPrice>();
			pw._inputParam._BUY = true;
			pw._inputParam._itemIdx = 0;
			pw._inputParam._itemId = item._designId;
			pw._inputParam._mainType = (byte)di._type;
			pw._inputParam._type = di._type;
			pw._inputParam._subType = di._detailType;
			pw._inputParam._enchantLevel = 0;
			pw._inputParam._magicId = 0;
			pw._inputParam._magicClientId = 0;
			pw._reqButton = btn;
			pw.Req();
			forceBlock(true);
		}
		else if(btn.gameObject.name.Equals("ShopBuy")) {
			if((_cardData._data is Item) == false) return;
			Item item = _cardData._data as Item;
			DesignItem di = item.getDesignData();
			if(di == null) return;
			// Opens the quick shop keyed by the item's design index, the same index that
			// updateInfo uses to decide whether ShopBuy is visible.
			PopupQuickShopList.QuickShop(di._index);
			forceBlock(true);
		}
	}

	/// <summary>
	/// Rebuilds the whole tooltip for the current card: auction and shop buttons, header labels,
	/// owned count, and then the source list. It returns before touching any UI when the data is
	/// not an Item or has no design data. base.updateInfo is called only after all content is set.
	/// </summary>
	public override void updateInfo()
	{
		if((_cardData._data is Item) == false) return;
		Item wi = _cardData._data as Item;

		DesignItem di = wi.getDesignData();
		if(di == null) return;

		// 거래소
		UILabel auctionLabel = _toolTipObj.transform.Find("Info").Find("Auction").GetComponent<UILabel>();
		UILabel auctionInfoLabel = _toolTipObj.transform.Find("Info").Find("AuctionInfo").GetComponent<UILabel>();
		UIButton auctionBuyButton = _toolTipObj.transform.Find("Info").Find("AuctionBuy").GetComponent<UIButton>();
		GameObject shopBuyBtnObj = _toolTipObj.transform.Find("Info").Find("ShopBuy").gameObject;

		// The header text depends on ban value 1 and attribution only. Example: ban value 2 on an
		// unattributed item gives text 54461, while the block below hides the buy button and shows
		// the info label with 52607.
		if(di._banAuction != 1 && (_cardData._data as Item)._isAttribution == false) {
			auctionLabel.text = TableManager.String(54461);
		} else {
			auctionLabel.text = TableManager.String(52555);
		}
		// The buy button is visible only for ban values 0 and 3. An attributed item with ban value
		// 0 still shows the button, but Message refuses the purchase. The info label appears only
		// for ban value 2 on an unattributed item.
		if(di._banAuction == 0 ||di._banAuction == 3) {
			auctionBuyButton.gameObject.SetActive(true);
			auctionInfoLabel.gameObject.SetActive(false);
		} else {
			auctionBuyButton.gameObject.SetActive(false);
			if(di._banAuction == 2 && (_cardData._data as Item)._isAttribution == false) {
				auctionInfoLabel.gameObject.SetActive(true);
				auctionInfoLabel.text = TableManager.String(52607);
			} else {
				auctionInfoLabel.gameObject.SetActive(false);
			}
		}
		// ShopBuy is visible only when the item's design index appears in a shop list.
		shopBuyBtnObj.SetActive(TableManager.Instance.CheckShopFromItemIdToShopList(di._index));

		// Both buttons are rewired to Message on every refresh, so Message always reads the card
		// data current at click time.
		SceneDirector.BuildButtonMessage(auctionBuyButton.gameObject, this, "Message");
		SceneDirector.BuildButtonMessage(shopBuyBtnObj.gameObject, this, "Message");


		DesignItemGrade dig = TableManager.Instance.GetDesignItemGrade(di._grade);
		DesignItemType dit = TableManager.Instance.GetDesignItemType(di._type, di._detailType);

		UILabel nameLabel = _toolTipObj.transform.Find("Info").Find("Name").GetComponent<UILabel>();
		UILabel gradeLabel = _toolTipObj.transform.Find("Info").Find("Grade").GetComponent<UILabel>();
		UILabel typeLabel = _toolTipObj.transform.Find("Info").Find("MainType").GetComponent<UILabel>();
		UILabel subTypeLabel = _toolTipObj.transform.Find("Info").Find("SubType").GetComponent<UILabel>();

		nameLabel.text = TableManager.String(di._name);
		gradeLabel.text = TableManager.String(dig._name);
		typeLabel.text = TableManager.String(dit._mainLanguageId);
		subTypeLabel.text = TableManager.String(dit._subLanguageId);

		UILabel invenInfoLabel = _toolTipObj.transform.Find("Info").Find("InvenInfo").GetComponent<UILabel>();
		
		// Captures the format only once, because from the first refresh onward the label holds
		// formatted text rather than the template.
		if(string.IsNullOrEmpty(_invenInfoFormat))
		{
			_invenInfoFormat = invenInfoLabel.text;
		}
		
		// The owned count comes from the inventory by design index. updateCount repeats exactly
		// this step.
		invenInfoLabel.text = string.Format(_invenInfoFormat, Global.Instance.GetInventory().GetItemCount(di._index));
		
		// 정보
		UIScrollView scrollView = _toolTipObj.transform.Find("Info").Find("ScrollView").GetComponent<UIScrollView>();
		// Puts the scroll panel ten depth steps above the tooltip's panel depth, so the list draws
		// over the tooltip body.
		scrollView.panel.depth = _panelDepth + 10;

		UILabel infoLabel = scrollView.transform.Find("Label").GetComponent<UILabel>();
		infoLabel.autoResizeBoxCollider = true;

		// The TextLink component is added once and then reused. Its callback is reassigned on each
		// refresh. moveUrl splits the clicked payload on commas, which matches the "[url={0},{1}]"
		// tags built below.
		TextLink textLink = infoLabel.gameObject.GetComponent<TextLink>();
		if(null == textLink) {
			textLink = infoLabel.gameObject.AddComponent<TextLink>();
		}
		textLink._callback = moveUrl;


		// Output buckets: entries with changeColor set go first, entries with only canMove set go
		// second, and all others go last. Some categories add to a bucket directly, without the
		// shared string id format.
		List<string> lables = new List<string>();
		List<string> greyLables = new List<string>();
		List<string> redLables = new List<string>();

		bool changeColor = false;
		int stringId = 0;
		// When a source list's size equals the total world or dungeon count, the item is found
		// everywhere. In that case a single summary line is written and the loop breaks after the
		// first entry.
		int dungeonCount = TableManager.Instance.GetDungeonCount();
		int worldCount = TableManager.Instance.GetWorldCount();

		bool canMove = false;
		int canMoveCount = 0;
		string url = string.Empty;
		// i is both the category number and the first value in each link, and moveUrl dispatches
		// on it. Categories 13 and 14 are skipped, and i == 10 matches no branch, so those add
		// nothing.
		for(int i=1; i<=18; ++i)		// 아이템이 나오는 장소 18개
		{
			//월드
			if( 1 == i )
			{
				Dictionary<int, DesignWorld> exploreList = TableManager.Instance.GetExploreItemFromItemIdToWorldList(di._index);
				foreach( KeyValuePair<int, DesignWorld> kvpWorld in exploreList )
				{
					stringId = 62501;
					changeColor = false;
					canMove = false;
					url = string.Empty;
					// In the every-world case the flags stay false, so the single summary line
					// lands in the last bucket.
					if(exploreList.Count == worldCount)
					{
						url = TableManager.String(62598);
					}
					else
					{
						// An owner is a world held in the inventory with _charIdx above 0. An
						// occupied world is one that has a world camp. When both hold, the owner
						// suffix wins.
						bool isOwner = false;
						bool isOccupy = false;
						
						World alreadyWorld = Global.Instance._GameData._inventory.GetWorld(kvpWorld.Key);
						if(alreadyWorld != null)
						{
							if(0 < alreadyWorld._charIdx)
							{
								isOwner = true;
							}
						}
						
						WorldCamp alreadyWorldCamp = Global.Instance.GetInventory().GetWorldCamp(kvpWorld.Key);
						if(alreadyWorldCamp != null)
						{
							isOccupy = true;
						}
						
						// Every world in the not-all case gets a link and canMove, so it lands at
						// least in the middle bucket. Any inventory world or camp entry switches
						// to 62521 and the first bucket. Example: an inventory world with _charIdx
						// 0 and no camp gets no suffix but is still placed first.
						canMove = true;
						
						if(isOwner == true)
						{
							url = string.Format("[u][url={0},{1}]{2}[/url][/u] {3}", i, kvpWorld.Key, TableManager.String(kvpWorld.Value._name), TableManager.String(62600));
						}
						else if(isOccupy == true)
						{
							url = string.Format("[u][url={0},{1}]{2}[/url][/u] {3}", i, kvpWorld.Key, TableManager.String(kvpWorld.Value._name), TableManager.String(62597));
						}
						else
						{
							url = string.Format("[u][url={0},{1}]{2}[/url][/u] {3}", i, kvpWorld.Key, TableManager.String(kvpWorld.Value._name), string.Empty);
						}
						
						if(alreadyWorld != null)
						{
							stringId = 62521;
							changeColor = true;
						}
						
						if(alreadyWorldCamp != null)
						{
							stringId = 62521;
							changeColor = true;
						}
					}
					
					if(changeColor == true)
					{
						lables.Add(string.Format(TableManager.String(stringId), url));
					}
					else if(canMove == true)
					{
						greyLables.Add(string.Format(TableManager.String(stringId), url));
					}
					else
					{
						redLables.Add(string.Format(TableManager.String(stringId), url));
					}
					
					if(exploreList.Count == worldCount)
					{
						break;
					}
				} // foreach( KeyValuePair<int, DesignWorld> kvpWorld in exploreList )
			} // if( 1 == i )
			//던전, 보급 3시간 던전
			else if( 2 == i || 6 == i )
			{
				// Category 2 merges the resource and relic dungeon lists, keeping the first entry
				// for a duplicate key. Category 6 reads a single list. The all-dungeons comparison
				// below uses the merged count.
				Dictionary<int, DesignDungeon> dungeonList = null;
				
				if( 2 == i )
				{
					dungeonList = new Dictionary<int, DesignDungeon>();
					Dictionary<int, DesignDungeon> tempDungeonList = null;
					
					//재료품던전
					tempDungeonList = TableManager.Instance.GetResourceTypeFromItemIdToDungeonList(di._index);
					foreach( KeyValuePair<int, DesignDungeon> kvp in tempDungeonList )
					{
						if(!dungeonList.ContainsKey(kvp.Key))
						{
							dungeonList.Add(kvp.Key, kvp.Value);
						}
					}
					
					//유물던전
					tempDungeonList = TableManager.Instance.GetRelicTypeFromItemIdToDungeonList(di._index);
					foreach( KeyValuePair<int, DesignDungeon> kvp in tempDungeonList )
					{
						if(!dungeonList.ContainsKey(kvp.Key))
						{
							dungeonList.Add(kvp.Key, kvp.Value);
						}
					}
				}
				else if( 6 == i )
				{
					dungeonList = TableManager.Instance.GetDungeonCloseFromItemIdToDungeonList(di._index);
				}
				
				foreach( KeyValuePair<int, DesignDungeon> kvp in dungeonList )
				{
					changeColor = false;
					canMove = false;
					url = string.Empty;
					
					if( 2 == i)
						stringId = 62502;
					else if( 6 == i)
						stringId = 62506;
					
					if(dungeonList.Count == dungeonCount)
					{
						url = TableManager.String(62599);
					}
					else
					{
						// An owned dungeon sets both flags, switches to the 6252x string and goes
						// to the first bucket. An unowned category 2 dungeon still gets a link but
						// goes to the last bucket. An unowned category 6 dungeon shows its plain
						// name.
						Dungeon alreadyDungeon = Global.Instance.GetInventory().GetDungeonByDesignId(kvp.Key);
						if(alreadyDungeon != null)
						{
							canMove = true;
							if(i == 2)
								stringId = 62522;
							else if( 6 == i)
								stringId = 62526;
							changeColor = true;
						}
										
						if(i == 2 || canMove == true)
						{
							url = string.Format("[u][url={0},{1}]{2}[/url][/u]", i, kvp.Key, TableManager.String(kvp.Value._name));
						}
						else
						{
							url = TableManager.String(kvp.Value._name);
						}
					}
					
					if(changeColor == true)
					{
						lables.Add(string.Format(TableManager.String(stringId), url));
					}
					else if(canMove == true)
					{
						greyLables.Add(string.Format(TableManager.String(stringId), url));
					}
					else
					{
						redLables.Add(string.Format(TableManager.String(stringId), url));
					}
					
					if(dungeonList.Count == dungeonCount)
					{
						break;
					}
				} // foreach( KeyValuePair<int, DesignDungeon> kvp in dungeonList )
			} // if( 2 == i )
			// 멸종 던전
			else if( 3 == i )
			{
				Dictionary<int, DesignDungeon> dungeonList = TableManager.Instance.GetDungeonExpeditionFromItemIdToDungeonList(di._index);
				foreach(KeyValuePair<int, DesignDungeon> kvp in dungeonList)
				{
					stringId = 62503;
					changeColor = false;
					canMove = false;
					url = string.Empty;
					
					// Category 3 never sets a flag, so every entry is plain text in the last
					// bucket, or a single summary line in the all-dungeons case.
					if(dungeonList.Count == dungeonCount)
					{
						url = TableManager.String(62599);
					}
					else
					{
						url = TableManager.String(kvp.Value._name);
					}
					
					if(changeColor == true)
					{
						lables.Add(string.Format(TableManager.String(stringId), url));
					}
					else if(canMove == true)
					{
						greyLables.Add(string.Format(TableManager.String(stringId), url));
					}
					else
					{
						redLables.Add(string.Format(TableManager.String(stringId), url));
					}
					
					if(dungeonList.Count == dungeonCount)
					{
						break;
					}
				}
			} // if( 3 == i )
			//정수의 성소
			else if( 4 == i )
			{
				// Category 4 lists boss monster names from id lookups and skips ids that have no
				// monster row. These entries always go to the last bucket.
				List<int> bossList = TableManager.Instance.getCurrentGuildBossRewardFromItemIdToBossId(di._index);
				for( int j=0;j< bossList.Count;++j )
				{
					DesignMonster designMonster = TableManager.Instance.GetMonster(bossList[j]);
					if( designMonster != null )
					{
						stringId = 60596;
						changeColor = false;
						canMove = false;
						url = string.Empty;
						
						url = TableManager.String(designMonster._name);
						if(changeColor == true)
						{
							lables.Add(string.Format(TableManager.String(stringId), url));
						}
						else if(canMove == true)
						{
							greyLables.Add(string.Format(TableManager.String(stringId), url));
						}
						else
						{
							redLables.Add(string.Format(TableManager.String(stringId), url));
						}	
					}
				}
			} // if( 4 == i
			// 생산시설
			else if( 5 == i )
			{
				Dictionary<int, DesignFacility> facilityList = TableManager.Instance.GetProductionFromItemIdToFacilityList(di._index);
				foreach( KeyValuePair<int, DesignFacility> kvp in facilityList )
				{
					stringId = 62505;
					changeColor = false;
					canMove = false;
					url = string.Empty;
					
					// A town facility with _idx above 0 makes a linked entry keyed by the facility
					// id, in the first bucket with 62525. Otherwise the plain name goes to the
					// last bucket.
					Town townFacility = Global.Instance.GetInventory().GetTownFacility(kvp.Key);
					if(0 < townFacility._idx)
					{
						canMove = true;
					}
					
					if(canMove == true)
					{
						stringId = 62525;
						url = string.Format("[u][url={0},{1}]{2}[/url][/u]", i, kvp.Key, TableManager.String(kvp.Value._name));
						changeColor = true;
					}
					else
					{
						url = TableManager.String(kvp.Value._name);
					}
					
					if(changeColor == true)
					{
						lables.Add(string.Format(TableManager.String(stringId), url));
					}
					else if(canMove == true)
					{
						greyLables.Add(string.Format(TableManager.String(stringId), url));
					}
					else
					{
						redLables.Add(string.Format(TableManager.String(stringId), url));
					}
				}
			} // else if( 5 == i )			
			//선물하기
			else if( 7 == i )
			{
				// Category 7 adds at most one line, however many rewards match. It is a fixed
				// "7,0" link, unformatted, placed in the middle bucket. moveUrl answers it with
				// the PvP popup.
				Dictionary<int, DesignRankingReward> rankRewardInfoList = TableManager.Instance.getRankRewardFromItemIdToRankingRewardList(di._index);
				foreach(KeyValuePair<int, DesignRankingReward> kvp in rankRewardInfoList)
				{
					changeColor = false;
					canMove = false;
					url = string.Empty;
					
					url += string.Format("[u][url={0},{1}]{2}[/url][/u]", i, 0, TableManager.String(62507));
					greyLables.Add(url);
					
					break;
				}
			} // else if( 7 == i )			
			//정수에 포함된 아이템 찾기
			else if( 8 == i )
			{
				List<string> essenceSetList = new List<string>();
				bool essenceSetList_find = false;
				string essenceSetList_name = string.Empty;
				
				Dictionary<int, DesignEssenceProduction> essenceProductionList = TableManager.Instance.getEssenceProductionFromItemIdToEssenceProductionList(di._index);
				foreach ( KeyValuePair<int, DesignEssenceProduction> kvp in essenceProductionList)
				{
					essenceSetList_name = TableManager.String(kvp.Value._name);
					essenceSetList_find = false;
					
					// Skips a production whose name is contained in an earlier listed name, using
					// substring matching rather than equality. Example: with "Fire Set" already
					// listed, a later "Fire" is skipped, but "Fire" followed by "Fire Set" lists
					// both.
					foreach(var essenceSetName in essenceSetList)
					{
						if(essenceSetName.Contains(essenceSetList_name))
						{
							essenceSetList_find = true;
							break;
						}
					}
					
					if(essenceSetList_find == true)
						continue;
					
					essenceSetList.Add(essenceSetList_name);
					
					stringId = 62508;
					changeColor = false;
					canMove = false;
					url = essenceSetList_name;
					
					// An owned essence gets 62528, a link keyed by the design _id and the first
					// bucket. moveUrl case 8 then looks the essence up by that id.
					if(Global.Instance.GetInventory().GetEssenceByDesignId(kvp.Value._id) != null)
					{
						stringId = 62528;
						changeColor = true;
						url = string.Format("[u][url={0},{1}]{2}[/url][/u]", i, kvp.Value._id, essenceSetList_name);
					}
					
					if(changeColor == true)
					{
						lables.Add(string.Format(TableManager.String(stringId), url));
					}
					else if(canMove == true)
					{
						greyLables.Add(string.Format(TableManager.String(stringId), url));
					}
					else
					{
						redLables.Add(string.Format(TableManager.String(stringId), url));
					}
				}
			} // else if( 8 == i )
			//아이템사냥
			else if( 9 == i )
			{
				Dictionary<int, DesignMonster> huntMonsterList = TableManager.Instance.GetMonsterFromItemIdToMonsterList(di._index);
				foreach( KeyValuePair<int, DesignMonster> kvp in huntMonsterList )
				{
					// Only monsters with enchant level 0 are listed, as plain names in the last
					// bucket.
					if( kvp.Value._enchantLevel != 0 )
						continue;
					
					stringId = 62509;
					changeColor = false;
					canMove = false;
					
					url = TableManager.String(kvp.Value._name);
					
					if(changeColor == true)
					{
						lables.Add(string.Format(TableManager.String(stringId), url));
					}
					else if(canMove == true)
					{
						greyLables.Add(string.Format(TableManager.String(stringId), url));
					}
					else
					{
						redLables.Add(string.Format(TableManager.String(stringId), url));
					}
				}
			} // else if( 9 == i )
			//차원의탑
			else if( 11 == i )
			{
				// The menu-open threshold comes from game config through int.Parse, which throws
				// if the value is not an integer. When the player's honor index is at or above the
				// threshold, entries become links in the middle bucket; otherwise they become
				// plain text in the last bucket.
				int menuopen = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_DIMENSION"));
				DesignHonor dhonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
				
				Dictionary<int, DesignDimension> dimensionList = TableManager.Instance.getDimensionFromItemIdToDimensionList(di._index);
				foreach(KeyValuePair<int, DesignDimension> kvp in dimensionList)
				{
					changeColor = false;
					canMove = false;
					url = string.Empty;
					
					// Entries without an event row, or whose resolved name is empty, are skipped.
					// Season events take their name from the season table keyed by the dimension's
					// _level.
					DesignDimensionEvent ddimEvent = TableManager.Instance.GetDimensionEvent(kvp.Value._eventID);
					if(ddimEvent == null)
						continue;
					
					string dunName = string.Empty;
					if(ddimEvent._eventType == DesignDimensionEvent.EventType.Normal)
						dunName = TableManager.String(ddimEvent._name);
					else if(ddimEvent._eventType == DesignDimensionEvent.EventType.Event)
						dunName = TableManager.String(ddimEvent._name);
					else if(ddimEvent._eventType == DesignDimensionEvent.EventType.Season)
					{
						DesignDimensionSeason ddimSeson = TableManager.Instance.GetDimensionSeason(kvp.Value._level);
						if(ddimSeson != null)
							dunName = TableManager.String(ddimSeson._name);
					}
					
					if(string.IsNullOrEmpty(dunName))
						continue;
					
					if(dhonor._index >= menuopen)
					{
						if(ddimEvent._eventType == DesignDimensionEvent.EventType.Season)
						{
							canMove = true;
						}
						else
							canMove = true;
					}
					
					if(canMove == true)
					{
						// Link and plain text use different format strings (62532 and 62531), each
						// filled with the name and the stage.
						url = string.Format("[u][url={0},{1}]{2}[/url][/u]", i, kvp.Value._id, string.Format(TableManager.String(62532), dunName, kvp.Value._stage));
					}
					else
					{
						url = string.Format(TableManager.String(62531), dunName, kvp.Value._stage);
					}
					
					if(canMove == true)
					{
						greyLables.Add(url);
					}
					else
					{
						redLables.Add(url);
					}
				}
			} // else if( 11 == i )
			else if( 12 == i )
			{
				// Category 12 adds at most one normal cube line (link "12,0") and, only while
				// CheckEventCube is true, at most one event cube line (link "12,1"). Both pass the
				// same honor threshold check.
				int menuopen = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_CUBE"));
				DesignHonor dhonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
				
				Dictionary<int, DesignCube> cubeList = TableManager.Instance.getCubeFromItemIdToCubeList(di._index);
				foreach(KeyValuePair<int, DesignCube> kvp in cubeList)
				{
					changeColor = false;
					canMove = false;
					url = string.Empty;
					
					if(dhonor._index >= menuopen)
					{
						canMove = true;
					}
					
					if(canMove == true)
					{
						url = string.Format("[u][url={0},{1}]{2}[/url][/u]", i, 0, TableManager.String(62534));
					}
					else
					{
						url = TableManager.String(62533);
					}
					
					if(canMove == true)
					{
						greyLables.Add(url);
					}
					else
					{
						redLables.Add(url);
					}
					
					break;
				}	// foreach(KeyValuePair<int, DesignCube> kvp in cubeList)
				
				// 이벤트 큐브
				if(TableManager.Instance.CheckEventCube() == true)
				{
					Dictionary<int, DesignEventCube> eventcubeList = TableManager.Instance.getCubeFromItemIdToEventCubeList(di._index);
					foreach(KeyValuePair<int, DesignEventCube> kvp in eventcubeList)
					{
						changeColor = false;
						canMove = false;
						url = string.Empty;
						
						if(dhonor._index >= menuopen)
						{
							canMove = true;
						}
						
						if(canMove == true)
						{
							url = string.Format("[u][url={0},{1}]{2}[/url][/u]", i, 1, TableManager.String(64674));
						}
						else
						{
							url = TableManager.String(64671);
						}
						
						if(canMove == true)
						{
							greyLables.Add(url);
						}
						else
						{
							redLables.Add(url);
						}
						
						break;
					}	// foreach(KeyValuePair<int, DesignEventCube> kvp in eventcubeList)
				}
			} // else if( 12 == i )
			else if( 13 == i )
			{
				continue;
			}
			else if( 14 == i )
			{
				continue;
			}
			//길드점령지
			else if( 15 == i )
			{
				// Collapses forts to their worlds so each world is listed once, as a plain name in
				// the last bucket.
				Dictionary<int, DesignOtherWorld> destList = new Dictionary<int, DesignOtherWorld>();
				
				Dictionary<int, DesignFort> fortList = TableManager.Instance.getFortFromItemIdToFortList(di._index);
				foreach(KeyValuePair<int, DesignFort> kvp in fortList)
				{
					if(destList.ContainsKey(kvp.Value._worldId) == true)
						continue;
					
					DesignOtherWorld dwdrop = TableManager.Instance.getOtherWorld(kvp.Value._worldId);
					destList.Add((int)dwdrop._id, dwdrop);
				}
				
				foreach(KeyValuePair<int, DesignOtherWorld> kvp in destList)
				{
					stringId = 62535;
					changeColor = false;
					canMove = false;
					url = string.Empty;
					
					url = TableManager.String(kvp.Value._name);
					
					if(changeColor == true)
					{
						lables.Add(string.Format(TableManager.String(stringId), url));
					}
					else if(canMove == true)
					{
						greyLables.Add(string.Format(TableManager.String(stringId), url));
					}
					else
					{
						redLables.Add(string.Format(TableManager.String(stringId), url));
					}
				}
			} // else if( 15 == i )
			else if( 16 == i )
			{
				List<string> essenceSetList = new List<string>();
				bool essenceSetList_find = false;
				string essenceSetList_name = string.Empty;
				
				Dictionary<int, DesignNewEssenceProduction> newEssenceProductionList = TableManager.Instance.getNewEssenceProductionFromItemIdToNewEssenceProductionList(di._index);
				// Uses the same substring de-duplication as category 8, but never links, so every
				// entry goes to the last bucket.
				foreach ( KeyValuePair<int, DesignNewEssenceProduction> kvp in newEssenceProductionList)
				{
					essenceSetList_name = TableManager.String(kvp.Value._name);
					essenceSetList_find = false;
					
					foreach(var essenceSetName in essenceSetList)
					{
						if(essenceSetName.Contains(essenceSetList_name))
						{
							essenceSetList_find = true;
							break;
						}
					}
					
					if(essenceSetList_find == true)
						continue;

					essenceSetList.Add(essenceSetList_name);

					stringId = 62539;
					changeColor = false;
					canMove = false;
					url = essenceSetList_name;

					if(changeColor == true)
					{
						lables.Add(string.Format(TableManager.String(stringId), url));
					}
					else if(canMove == true)
					{
						greyLables.Add(string.Format(TableManager.String(stringId), url));
					}
					else
					{
						redLables.Add(string.Format(TableManager.String(stringId), url));
					}
				}
			} // else if( 16 == i )
			else if( 17 == i )
			{
				// Each id in the list is a string id, formatted into a plain line in the last
				// bucket.
				List<int> strIdList = TableManager.Instance.getGuardPostFromItemIdToWorldNameList(di._index);
				for( int j=0; j<strIdList.Count;++j )
				{
					stringId = 62510;
					changeColor = false;
					canMove = false;
					url = string.Empty;
					
					url = TableManager.String(strIdList[j]);
	
					if(changeColor == true)
					{
						lables.Add(string.Format(TableManager.String(stringId), url));
					}
					else if(canMove == true)
					{
						greyLables.Add(string.Format(TableManager.String(stringId), url));
					}
					else
					{
						redLables.Add(string.Format(TableManager.String(stringId), url));
					}	
				}
			} // else if( 17 == i )
			else if( 18 == i )
			{
				Dictionary<int, DesignFacility> smithyList = TableManager.Instance.GetFacilityFromItemIdToFacilityList(di._index);
				foreach(KeyValuePair<int, DesignFacility> kvp in smithyList)
				{
					stringId = 62540;
					changeColor = false;
					canMove = false;
					url = string.Empty;
					
					url = TableManager.String(kvp.Value._name);

					// Links only when not on an expedition and the town facility has _idx above 0.
					// The link key is the facility's _index, which moveUrl case 18 uses to look up
					// the town facility.
					Town townFacility = Global.Instance.GetInventory().GetTownFacility(kvp.Value._index);
					if( Global.Instance._GameData._expeditionInfo._isExpedition == false && 0 < townFacility._idx)
					{
						stringId = 62541;
						changeColor = true;
						url = string.Format("[u][url={0},{1}]{2}[/url][/u]", i, kvp.Value._index, url);
					}
					
					if(changeColor == true)
					{
						lables.Add(string.Format(TableManager.String(stringId), url));
					}
					else if(canMove == true)
					{
						greyLables.Add(string.Format(TableManager.String(stringId), url));
					}
					else
					{
						redLables.Add(string.Format(TableManager.String(stringId), url));
					}
				}
			} // else if( 18 == i )
		}
		
		// Joins the buckets in order (first, middle, last) with every line ending in a newline. No
		// sources gives an empty list.
		string finalInfo = string.Empty;

		foreach( var value in lables )
		{
			finalInfo += value + "\n";
		}
		
		foreach( var value in greyLables )
		{
			finalInfo += value + "\n";
		}
		
		foreach( var value in redLables )
		{
			finalInfo += value + "\n";
		}

		infoLabel.text = finalInfo;
		
		scrollView.ResetPosition();
		
		
		// Scrolling is enabled only at eight or more lines. Example: seven lines disables the
		// scroll view after its position was reset above.
		if(8 > lables.Count + greyLables.Count + redLables.Count)
			scrollView.enabled = false;
		else
			scrollView.enabled = true;
		
		base.updateInfo();
	}
	/// <summary>
	/// Refreshes only the owned count line, using the same cached format, so the count can change
	/// without rebuilding the source list. It returns early when there is no card, the data is not
	/// an Item, or there is no design data.
	/// </summary>
	public void updateCount()
	{
		if(null == _cardData)
			return;

		if((_cardData._data is Item) == false) return;
		Item wi = _cardData._data as Item;
		
		DesignItem di = wi.getDesignData();
		if(di == null) return;

		UILabel invenInfoLabel = _toolTipObj.transform.Find("Info").Find("InvenInfo").GetComponent<UILabel>();
		
		if(string.IsNullOrEmpty(_invenInfoFormat))
		{
			_invenInfoFormat = invenInfoLabel.text;
		}
		
		invenInfoLabel.text = string.Format(_invenInfoFormat, Global.Instance.GetInventory().GetItemCount(di._index));
	}
	
	
	/// <summary>
	/// Link handler called through TextLink with the "category,key" payload. Example: "2,1005"
	/// gives moveId 2 and moveIndex 1005. The handler does nothing during an expedition or on a
	/// null or empty payload. byte.Parse throws on a category above 255.
	/// </summary>
	void moveUrl(string url)
	{
		if (Global.Instance._GameData._expeditionInfo._isExpedition == true) return;

		if(url == null)
			return;
		
		if(url.Length < 1)
			return;
		
		string[] moveData = url.Split(new string[]{","}, StringSplitOptions.RemoveEmptyEntries);
		
		byte moveId = 0;
		long moveIndex = 0;
		
		// Only the first two parts are read. A payload without a key leaves moveIndex at 0.
		for(int i=0; i<moveData.Length; ++i)
		{
			if(i == 0)
			{
				moveId = byte.Parse(moveData[0]);
			}
			else if(i == 1)
			{
				moveIndex = long.Parse(moveData[1]);
			}
		}
		
		if(moveId == 1)
		{
			DesignWorld worldDesign = TableManager.Instance.GetWorld((int)moveIndex);
			if(worldDesign != null)
			{
				PopupSearch popup = PopupManager.Instance.Show<PopupSearch>(PopupManager.PopupType.Search, Define.PopupAnimation.Open, true);
				popup.InitPopup(worldDesign._index);
			}
		}
		else if(moveId == 2 || 6 == moveId)
		{
			// Owned dungeons open their management popup on the Production tab by inventory _idx.
			// Unowned ones open the book popup by design id. Dungeon types other than Normal,
			// Special and Fortress open nothing.
			Dungeon owneDungeon = Global.Instance.GetInventory().GetDungeonByDesignId((int)moveIndex);
			DesignDungeon ddungeon = TableManager.Instance.GetDungeon((int)moveIndex);
			if(owneDungeon != null)
			{
				if(ddungeon._type == DesignDungeon.Type.Normal || ddungeon._type == DesignDungeon.Type.Special)
				{
					PopupDungeon popup = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open, true);
					popup.InitPopup(owneDungeon._idx, false, PopupDungeon.Tab.Production);
				}
				else if(ddungeon._type == DesignDungeon.Type.Fortress)
				{
					PopupDungeonFortress popup = PopupManager.Instance.Show<PopupDungeonFortress>(PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Open, true);
					popup.InitPopup(owneDungeon._idx, false, PopupDungeonFortress.Tab.Production);
				}
			}
			else 
			{
				if( ddungeon._type == DesignDungeon.Type.Normal || ddungeon._type == DesignDungeon.Type.Special )
				{
					PopupBookDungeon popup = PopupManager.Instance.Show<PopupBookDungeon>(PopupManager.PopupType.BookDungeon, Define.PopupAnimation.Open, true);
					popup.InitPopup((int)moveIndex, false);
				}
				else if( ddungeon._type == DesignDungeon.Type.Fortress )
				{
					PopupBookFortress popup = PopupManager.Instance.Show<PopupBookFortress>(PopupManager.PopupType.BookFortress, Define.PopupAnimation.Open, true);
					popup.InitPopup((int)moveIndex, false);
				}
			}
		}
		else if(moveId == 5)
		{
			// The item's design index is passed into the facility popups, and it stays 0 when the
			// card data is not an Item or has no design data.
			int itemIndex = 0;

			if((_cardData._data is Item) == true)
			{
				DesignItem ditem = (_cardData._data as Item).getDesignData();
				if(ditem != null)
				{
					itemIndex = ditem._index;
				}
			}

			// 시설 예외 처리
			DesignFacility df = TableManager.Instance.GetFacility((int)moveIndex);
			// Facility type 11 opens the second facility popup and type 8 opens the alchemy popup
			// without an item index. Every other type opens the generic facility popup.
			if(df._type == 11)
			{
				PopupFacility2 popup = PopupManager.Instance.Show<PopupFacility2>(PopupManager.PopupType.Facility2, Define.PopupAnimation.Open, true);
				popup.InitPopup((int)moveIndex, itemIndex);
			}
			else if(df._type == 8)
			{
				PopupAlchemy popup = PopupManager.Instance.Show<PopupAlchemy>(PopupManager.PopupType.Alchemy, Define.PopupAnimation.Open, true);
				popup.InitPopup((int)moveIndex);
			}
			else
			{
				PopupFacility popup = PopupManager.Instance.Show<PopupFacility>(PopupManager.PopupType.Facility, Define.PopupAnimation.Open, true);
				popup.InitPopup((int)moveIndex, itemIndex);
			}
		}
		else if(moveId == 7)
		{
			PopupPvp popup = PopupManager.Instance.Show<PopupPvp>(PopupManager.PopupType.Pvp, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
		else if(moveId == 8)
		{
			Essence ess = Global.Instance.GetInventory().GetEssenceByDesignId((int)moveIndex);
			if(ess != null)
			{
				WWWGetEssence p = WebConnector.Instance.Add<WWWGetEssence>();
				p._inputParam._idxList.Add(ess._idx);
				p._inputParam._openPopup = true;
				p.isCreateIndicator = true;
				p.Req();
			}
		}
		else if(moveId == 10)
		{
			// The key is stored as the initial shop tab before the scene change, so the shop scene
			// can read it.
			Global.Instance._GameData._initShopTab = (PopupShop.Tab)(int)moveIndex;
			SceneDirector.ChangeScene("Shop", SceneDirector.LoadingType.FadeEffect);
		}
		else if(moveId == 0)
		{
			SceneDirector.ChangeScene("Town", SceneDirector.LoadingType.Fade);
		}
		else if(moveId == 11)
		{
			DesignDimension ddimension = TableManager.Instance.GetDimension((int)moveIndex);
			// The floor is reset and the event id stored before the scene change, so the dimension
			// scene starts from them.
			Global.Instance._GameData._lastDimensionFloor = 0;
			Global.Instance._GameData._curDimensionEventID = ddimension._eventID;
			
			SceneDirector.ChangeScene("DimensionTower", SceneDirector.LoadingType.Fade);
		}
		else if(moveId == 12)
		{
			// Key 0 clears the event-cube flag before loading the normal cube scene. Key 1
			// re-checks CheckEventCube and, when it is false, returns without a scene change or
			// the auction refresh below.
			if(moveIndex == 0)
			{
				Global.Instance._GameData._isDimensionEventCube = false;
				SceneDirector.ChangeScene("DimensionCube", SceneDirector.LoadingType.Fade);
			}
			else if(moveIndex == 1)
			{
				if(TableManager.Instance.CheckEventCube() == false)
				{
					return;
				}
				Global.Instance._GameData._isDimensionEventCube = true;
				SceneDirector.ChangeScene("DimensionEventCube", SceneDirector.LoadingType.Fade);
			}
		}
		else if(moveId == 18)
		{
			// Looks up the town facility by the key from the link and opens the special info popup
			// with its facility id and slot.
			Town facility = Global.Instance.GetInventory().GetTownFacility((int)moveIndex);
			PopupFacilityInfoSpecial popup = PopupManager.Instance.Show<PopupFacilityInfoSpecial>(PopupManager.PopupType.FacilityInfo_Special, Define.PopupAnimation.Open, true);
			popup.InitPopup(facility._facilityId, facility._slot);
		}
		
		
		// Runs after every branch that did not return early, including unmatched categories. An
		// open auction popup gets UpdateInformation(0, null, 1).
		PopupAuction popupAuction = PopupManager.Instance.GetPopupScript<PopupAuction>(PopupManager.PopupType.Auction);
		if(null != popupAuction)
		{			
			popupAuction.UpdateInformation(0, null, 1);
		}
	}
}
