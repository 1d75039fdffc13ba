/*
 * Shows the result of a quick-catch run in a popup. InitPopup fills the honor experience text and
 * the animated gauge, the reward item cards, the caught-monster cards and the bonus reward rows,
 * all from one QuickCatchMonsterParamOutput. While it does so, it records the idx, design id and
 * data of each listed monster still present in the inventory. Those three lists are the state that
 * the sell path uses: Message sends Sell to OnBuySell, which totals a price and opens the buy/sell
 * popup, and OnSell with OnSellConfirm runs the delete check and sends the sale request.
 * UpdateMonsterList depends on InitPopup having loaded the monster card prefab first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class PopupSearchReportSkipResult : PopupBase
{
	/// <summary>
	/// Loaded in InitPopup. UpdateMonsterList builds its cards from _prefabMonsterCard, so it must
	/// not run before InitPopup has set it.
	/// </summary>
	GameObject	_prefabItemCard = null;
	GameObject	_prefabMonsterCard = null;

	/// <summary>
	/// Parallel lists that are only appended to, together, one entry per inventory monster.
	/// OnBuySell prices _monsterIds, OnSell checks _monsterDatas and OnSellConfirm sends
	/// _monsterIdxs.
	/// </summary>
	List< long >		_monsterIdxs = new List<long>();
	List< int >			_monsterIds = new List< int >();
	List< BaseObject >	_monsterDatas = new List< BaseObject >();

	public PopupSearchReportSkipResult()
	{
	
	}   

	public void InitPopup( QuickCatchMonsterParamOutput quickCatchMonsterParam )
	{
		Transform exp = this.transform.Find("Exp");
		UILabel expTxt		= exp.Find("ExpTxt").GetComponent<UILabel>();
		UILabel expScore	= exp.Find("ExpScore").GetComponent<UILabel>();
		UISlider expGaugeSlider		= exp.Find("ExpGuage").Find("Guage").GetComponent<UISlider>();
		UILabel expGaugeText		= exp.Find("ExpGuage").Find("Label").GetComponent<UILabel>();

		UILabel bounsExpTxt = exp.Find("BonusExpTxt").GetComponent<UILabel>();
		bounsExpTxt.gameObject.SetActive(false);

		// Non-negative honor uses one pair of label strings and negative honor uses another. When
		// both the gain and the event bonus are positive, the score shows only the in-game part:
		// 120 gained with a 20 bonus shows 100, and the bonus label shows 20.
		if( 0 <= quickCatchMonsterParam._getHonorPoint )
		{
			if( 0 < quickCatchMonsterParam._getHonorPoint && 0 < quickCatchMonsterParam._getEventBonusHonorPoint )
			{
				int exp_Ingame = quickCatchMonsterParam._getHonorPoint - quickCatchMonsterParam._getEventBonusHonorPoint;

				expTxt.text = TableManager.String( 53201 );
				expScore.text = string.Format( TableManager.String( 53203 ), exp_Ingame );

				bounsExpTxt.text = string.Format( TableManager.String( 100509 ), quickCatchMonsterParam._getEventBonusHonorPoint );
				bounsExpTxt.gameObject.SetActive( true );
			}
			else
			{
				expTxt.text = TableManager.String( 53201 );
				expScore.text = string.Format( TableManager.String( 53203 ), quickCatchMonsterParam._getHonorPoint );
			}
		}
		else
		{
			expTxt.text = TableManager.String( 53205 );
			expScore.text = string.Format( TableManager.String( 53206 ), quickCatchMonsterParam._getHonorPoint );
		}

		// Below maximum honor the gauge is filled and animated. At maximum, all four experience
		// widgets are hidden instead.
		if( !TableManager.Instance.IsMaxHonor( Global.Instance._GameData._honorPoint ) )
		{
			int value, maxValue;
			DesignHonor designHonor;
			
			// 총 경험치
			designHonor = TableManager.Instance.GetDesignHonorByPoint( Global.Instance._GameData._honorPoint );	
			// The text shows progress within the tier for the current points. The slider starts at
			// the previous points' position so that SetExpGaugeEffect can animate the gain from
			// there.
			designHonor.GetExpValue( Global.Instance._GameData._honorPoint, out value, out maxValue );
			expGaugeText.text = string.Format( "{0} / {1}", value, maxValue );

			// exp게이지

			designHonor = TableManager.Instance.GetDesignHonorByPoint( Global.Instance._GameData._prevHonorPoint );	
			designHonor.GetExpValue( Global.Instance._GameData._prevHonorPoint, out value, out maxValue );
			// The cast to float keeps integer division from truncating to 0: 30 of 120 gives 0.25.
			expGaugeSlider.value = value / ( float )maxValue;

			SetExpGaugeEffect( expGaugeSlider, Global.Instance._GameData._prevHonorPoint, quickCatchMonsterParam._getHonorPoint );
		}
		else
		{
			expTxt.gameObject.SetActive( false );
			expScore.gameObject.SetActive( false );
			expGaugeText.gameObject.SetActive( false );
			expGaugeSlider.gameObject.SetActive( false );
		}
		
		// 획득 아이템
		_prefabItemCard = ResManager.GetObject( "Prefab/Object/", "Prefab_ItemCard" );
		_prefabMonsterCard = ResManager.GetObject( "Prefab/Object/", "Prefab_MonsterCard" );
        
		UIGrid grid = this.transform.Find( "Item" ).Find( "ScrollView" ).Find( "Grid" ).GetComponent<UIGrid>();

				// One item card per present book, built from a fresh Item that copies the reward's
				// design id, count and rumor flag.
				foreach ( PresentBook book in quickCatchMonsterParam._presentBookList )
				{
					GameObject go = NGUITools.AddChild( grid.gameObject, _prefabItemCard );
					ItemCard card = go.GetComponent<ItemCard>();
					Item item = new Item();
                    item._designId = book._rewardItem._designId;
					item._count = book._rewardItem._count;
					item._isCondition = true;
                    item._isRumor = book._rewardItem._isRumor;

					card.setCard( item, BaseCard.CardType.Item_Explore, false, null );
                }

		// Lays out the cards that were just added as children.
		grid.Reposition();

		UpdateMonsterList( quickCatchMonsterParam._catchMonsterDataList );
		
		// Only monsters that the inventory still finds by idx are kept for selling. Missing ones
		// are skipped without notice.
		foreach( BattleOpenRegionMonsterPramOutPutData monData in quickCatchMonsterParam._listMonData )
		{
			Monster mon = Global.Instance.GetInventory().GetMonsterData( monData._idx );
			if( null != mon )
			{
				_monsterIdxs.Add( mon._idx );
				_monsterIds.Add( mon._designId );
				_monsterDatas.Add( mon );
			}
		}

		UILabel		rewardCountTextLabel = null;
		UISprite	moneyIconSprite = null;

		Transform itemReward = this.transform.Find("ItemReward");
		Transform rewardTransform = null;

		// Every reward row is hidden first, and only Bonus and BonusCharacter are switched back on
		// when they have values.
		Util.ActiveChild( itemReward, false );

		// Looked up once by _bonusType, and its icon is used on both bonus rows.
		DesignItem bonusData = TableManager.Instance.GetDesignItem( quickCatchMonsterParam._bonusType );

		// EXP 보너스
		if( quickCatchMonsterParam._bonusValue > 0 )
		{
			rewardTransform = itemReward.Find( "Bonus" );
			rewardTransform.gameObject.SetActive(true);
			rewardCountTextLabel = rewardTransform.Find( "RewardCount" ).GetComponent< UILabel >();
			rewardCountTextLabel.text = string.Format( TableManager.String( 53209 ), quickCatchMonsterParam._bonusValue );
			moneyIconSprite = rewardTransform.Find( "Icon" ).GetComponent< UISprite >();
			bonusData.SetIcon( moneyIconSprite );
		}

		// 캐릭터 EXP 보너스
		if( quickCatchMonsterParam._bonusCharacterValue.Count > 0 )
		{
			rewardTransform = itemReward.Find( "BonusCharacter" );
			rewardTransform.gameObject.SetActive(true);

			int bonusCount = 0;
			// The character row shows the sum of all counts: entries of 3 and 5 show 8.
			foreach( BattleCharacterBonusData data in quickCatchMonsterParam._bonusCharacterValue )
			{
				bonusCount += data._count;
			}

			rewardCountTextLabel = rewardTransform.Find( "RewardCount" ).GetComponent< UILabel >();
			rewardCountTextLabel.text = string.Format( TableManager.String( 53209 ), bonusCount );
			moneyIconSprite = rewardTransform.Find( "Icon" ).GetComponent< UISprite >();
			bonusData.SetIcon( moneyIconSprite );
		}
	}
	
	/// <summary>
	/// Rebuilds the monster grid from scratch. It sets the count label, removes the old cards, then
	/// adds one card per entry, named after its world id.
	/// </summary>
	public void UpdateMonsterList( List< QuickCatchMonsterData > catchMonsterDataList )
	{
		UILabel countLabel = this.transform.Find("Monster").Find("CountLabel").GetComponent<UILabel>();
		countLabel.text = string.Format( TableManager.String( 51553 ), catchMonsterDataList.Count );
		
		UIGrid grid = this.transform.Find("Monster").Find("ScrollView").Find("Grid").GetComponent<UIGrid>();
		Util.RemoveChild( grid.transform, false );
		
		foreach( QuickCatchMonsterData catchMonsterData in catchMonsterDataList )
		{
			GameObject go = NGUITools.AddChild( grid.gameObject, _prefabMonsterCard );
			go.name = "" + catchMonsterData._worldId;

			MonsterCard monsterCard = go.GetComponent<MonsterCard>();
			Monster monster = new Monster();
			monster._designId = catchMonsterData._monsterId;
			monster._isCondition = true;

			monsterCard.setCard( monster, BaseCard.CardType.Monster_Catch, false, null );
		}
		
		grid.Reposition();
	}

	/// <summary>
	/// Queues gauge segments on an IncreaseGauge, one tier at a time. If the gain reaches the
	/// tier's _point, the segment runs to 1.0 and the points move to that threshold. Otherwise it
	/// runs within the tier and stops. Example with 80 points, a gain of 50 and a threshold of 100:
	/// 130 &gt;= 100 queues start..1.0, the step is 50-(130-100)=20, and then leftExp=30 and
	/// currentPoint=100. If the next tier's threshold is 200, the loop queues 100..130 and ends. A
	/// gain that lands exactly on a threshold adds a final 0..0 segment.
	/// </summary>
	private void SetExpGaugeEffect( UISlider slider, int prevPoint, int getPoint )
	{
		// At maximum honor the gauge is set full with no animation.
		if( true == TableManager.Instance.IsMaxHonor( prevPoint ) )
		{
			// MAX
			slider.value = 1;
			return;
		}

		IncreaseGauge ing = slider.gameObject.GetComponent<IncreaseGauge>();
		if( null == ing )
		{
			ing = slider.gameObject.AddComponent< IncreaseGauge >();
		}

		// An existing component is reused, so it is cleared before the new segments are added.
		ing.Clear();
		
		int leftExp = getPoint;
		int currentPoint = prevPoint;
		
		DesignHonor dHonor = null;
		// A zero or negative gain queues no segment.
		while( 0 < leftExp )
		{
			dHonor = TableManager.Instance.GetDesignHonorByPoint( currentPoint );
			
			if( currentPoint + leftExp >= dHonor._point )
			{
				// 다음 올라가는 명예의 시작값! (0이 될수도 있다)
				IncreaseGaugeData ingHonorEndToNext = new IncreaseGaugeData();
				ingHonorEndToNext._start = dHonor.GetExpValue( currentPoint );
				ingHonorEndToNext._end = 1.0f;
				ing.AddData( ingHonorEndToNext );
				
				int curHonorMaxExp = currentPoint + leftExp - dHonor._point;
				curHonorMaxExp = leftExp - curHonorMaxExp;
				leftExp = leftExp - curHonorMaxExp;
				currentPoint += curHonorMaxExp;
				
				if( 0 >= leftExp )
				{
					ingHonorEndToNext = new IncreaseGaugeData();
					ingHonorEndToNext._start = 0.0f;
					ingHonorEndToNext._end = 0.0f;
					ing.AddData( ingHonorEndToNext );
				}
			}
			else
			{
				IncreaseGaugeData ing2 = new IncreaseGaugeData();
				ing2._start = dHonor.GetExpValue( currentPoint );
				ing2._end = dHonor.GetExpValue( currentPoint + leftExp );
				ing.AddData( ing2 );
				
				leftExp = 0;
			}
		}
		
		// The gauge's Effect child and the level-up effect prefab are handed to the animation.
		GameObject effect = this.transform.Find("Exp").Find("ExpGuage").Find("Effect").gameObject;
		GameObject lvupEffect = ResManager.GetObject( "FxData/", "Prefab_Fx_Levelup" );
		ing.StartIncrease( effect, lvupEffect );
	}

	public override void Message( UIButton btn )
	{
		// Close and OK both close the popup. Sell opens the sale popup and leaves this one open.
		if( btn.gameObject.name.Equals( "Close" ) )
		{
			PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.Close );
		}
		else if( btn.gameObject.name.Equals( "OK" ) )
		{
			PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.Close );
		}
		else if( btn.gameObject.name.Equals( "Sell" ) )
		{
			OnBuySell();
			return;
		}
	}
	
	public void	OnBuySell()
	{
		// With no kept monsters, only a message is shown.
		if( 1 > _monsterIds.Count )
		{
            InstanceMsg.Instance.AddMsg( 51554, InstanceMsg.Position.Top, 1f );
			return ;
		}
        
		int	sellMoney = 0;
		// Design ids not found in the table add nothing. Each of the others adds its sale price,
		// passed through CalcIndustryValue for Monster_Sell.
		foreach( int monsterId in _monsterIds )
		{
			DesignMonster design = TableManager.Instance.GetMonster( monsterId );
			if( design == null )
			{
				continue;
			}
			sellMoney += Global.Instance.GetInventory().CalcIndustryValue( design._salePrice, DesignIndustry.FunctionType.Monster_Sell, 0 );
		}
		
		PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>( PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true );
		popup.InitPopup( PopupBuySell.eType.monsterSell, sellMoney, 204 );
	}
	
	public void	OnSell()
	{
		// OnSellConfirm receives the check's result.
		CheckDeleteObject.Check( _monsterDatas, null, OnSellConfirm );
	}

	public void OnSellConfirm( bool result )
	{
		// Only on confirmation: all kept idxs go in one sell request, and the popup closes without
		// waiting for the reply.
		if( result == true )
		{
			//몬스터 판매 요청
			WWWSellMonster wwwSellMonster = WebConnector.Instance.Add< WWWSellMonster >();
			wwwSellMonster._inputParam._listData.AddRange( _monsterIdxs );
			wwwSellMonster.Req();

			PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.Close );
		}
	}
}
