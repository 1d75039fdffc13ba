/*
 * Builds the end-of-battle result popup. InitPopup reads the battle scene's data to fill the team
 * headers and card grids, the reward rows, the honor experience gauge and the additional-skill
 * cards, then plays the result animation. When that animation completes, callbackAniComplete
 * schedules ShowClose after one second and starts the character bonus effect, which uses the card
 * objects InitPopup stored in _myTeamCardList. EndBattleResult reports achievements, accumulates
 * dimension tower rewards, asks the battle scene to change scene after 0.2 seconds and closes the
 * popup. It runs from the Close button, or straight from ShowClose when an auto-play popup is
 * open. While an ad request is pending, isAds makes Message ignore every button.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PopupBattleResult : PopupBase
{
	BattleScene			_battleScene			= null;

	/// <summary>
	/// Result code: 0 is a draw, 1 a win and 2 a loss. This matches the auto PVP tallies and the
	/// DrawFx, WinFx and LoseFx choice in InitPopup.
	/// </summary>
	byte				_result					= 0;
	/// <summary>
	/// Added as a component in InitPopup and passed to every skill card built by
	/// UpdateAdditionSkill. Its panel depth is raised by 20000 at the end of InitPopup.
	/// </summary>
	SkillCardToolTip	_skillToolTip			= null;

	/// <summary>
	/// The Ads button object. It is active only when the intimacy reward is negative, and
	/// OnAdsIntimacy hides it.
	/// </summary>
	GameObject			_ads					= null;
	/// <summary>
	/// Score label of the intimacy reward row. It stays null when the intimacy reward is zero,
	/// which is why OnAdsIntimacy checks it.
	/// </summary>
	UILabel				_adsIntimacy			= null;
	
	/// <summary>
	/// Set when the Ads button is pressed. OnAds(0), OnAdsIntimacy and OnAdsFail clear it, and
	/// Message ignores all buttons while it is set.
	/// </summary>
	private bool		isAds					= false;

	/// <summary>
	/// Template button found under MyTeam/DungeonBuff/SkillCardPosition. UpdateAdditionSkill clones
	/// it and keeps its name, so a click on the clone reaches Message as "AgitBuff".
	/// </summary>
	private GameObject 	_prefabAgitBuff 		= null;
	
	/// <summary>
	/// Player 1 character card objects grouped by design id. A list is needed because the same
	/// design id can appear on several cards. ShowCharacterBonusReward reads the entries and
	/// removes them.
	/// </summary>
	private Dictionary<int, List<GameObject>> _myTeamCardList = new Dictionary<int, List<GameObject>>();
	/// <summary>
	/// Design ids of the monsters in player 2's initial object list, with duplicates kept. They
	/// feed the agit skill lookup, CheckAdditionSkill and the AgitBuff popup.
	/// </summary>
	private List<int>	_monsterIds				= new List<int>();

	public void InitPopup( BattleScene battleScene, byte battleResult )
	{
		// Restores normal speed. The Invoke delays and the spine animation use scaled time, so a
		// battle left sped up or paused would otherwise distort them.
		Time.timeScale = 1.0f;

		_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
		
		_battleScene = battleScene;
		
		_result = battleResult;
		
		// Close stays hidden until ShowClose runs after the result animation.
		transform.Find("Close").gameObject.SetActive(false);
		transform.Find("DamageMeter2").gameObject.SetActive(false);

		// Each result popup counts one auto PVP battle and adds it to the tally picked by the
		// result code.
		if (Global.Instance._GameData._isAutoPVP)
		{
			Global.Instance._GameData._autoPVPCount++;
			
			if (_result == 0)
				Global.Instance._GameData._autoPVPDrawCount++;
			else if (_result == 1)
				Global.Instance._GameData._autoPVPWinCount++;
			else if (_result == 2)
				Global.Instance._GameData._autoPVPLoseCount++;
		}
		
		UISprite sprite = null;
		UILabel label = null;
		UIGrid grid = null;
		
		GameObject characterCardPref 	= ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		GameObject monsterCardPref  	= ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
		
		GameObject obj 	 = null;
		CharacterCard  characterCard = null;
		MonsterCard  monsterCard = null;
		
		// Every battle type except DimensionCube shows both team headers. DimensionCube hides them
		// and shows only the player's own cards in MyTeamEventCube.
		if (battleScene._battleData._battleType != Battle.BattleType.Battle_DimensionCube)
		{
			// 내 팀 정보
			DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint( battleScene._battleData._curHonorPoint );
	
			sprite = transform.Find("MyTeam").Find("Emblem").GetComponent<UISprite>();
			// The honor row comes from player 1's current honor points. The same object is used
			// below to put the monster icon on the enemy emblem in PVE.
			honor.AddGradeIcon( sprite );
	
			DesignTitle title = TableManager.Instance.GetTitle(battleScene._battleData._player1Obj._titleId);
			label = transform.Find("MyTeam").Find("TitleName").GetComponent<UILabel>();
			label.text = (title == null) ? string.Empty : TableManager.String(title._name);
			
			label = transform.Find("MyTeam").Find("Name").GetComponent<UILabel>();
			label.text = battleScene._battleData._player1Name;
	
			// 상대 팀 정보
			sprite = transform.Find("EnemyTeam").Find("Emblem").GetComponent<UISprite>();
			if (Global.Instance._GameData._isBattlePVE)
				honor.AddMonsterIcon( sprite );
			else
			{
				// In PVP the enemy emblem comes from player 2's own honor points. It is left unset
				// when no honor row matches.
				DesignHonor honorEnemy = TableManager.Instance.GetDesignHonorByPoint( battleScene._battleData._player2Obj._curHonorPoint );
				if (honorEnemy != null)
					honorEnemy.AddGradeIcon( sprite );
			}
	
			title = TableManager.Instance.GetTitle(battleScene._battleData._player2Obj._titleId);
			label = transform.Find("EnemyTeam").Find("TitleName").GetComponent<UILabel>();
			label.text = (title == null) ? string.Empty : TableManager.String(title._name);
	
			label = transform.Find("EnemyTeam").Find("Name").GetComponent<UILabel>();
			label.text = battleScene._battleData._player2Name;
			
			// 내 캐릭터
			grid = transform.Find("MyTeam").Find("CharacterCard").GetComponent<UIGrid>();
			Util.RemoveChild( grid.transform, true );
			
			// Walks the initial list from back to front, so the grid gets the cards in reverse
			// list order before Reposition lays them out.
			for (int i = battleScene._battleData._initPlayer1ObjectList.Count - 1; i >= 0; i--)
			{
				BattleObject battleObject = battleScene._battleData._initPlayer1ObjectList[i];
				if (battleObject._data is Character)
				{
					obj    = NGUITools.AddChild(grid.gameObject, characterCardPref);
					characterCard = obj.GetComponent<CharacterCard>();
					characterCard.setCard(battleObject._data, BaseCard.CardType.Character_BattleScene);
					// 캐릭터 보상 이펙트 출력 할 때 필요
					List<GameObject> characterInfoList = null;
					// Cards are grouped by design id so the bonus effect can start from every card
					// of a rewarded character.
					if (!_myTeamCardList.TryGetValue(battleObject._data._designId, out characterInfoList))
					{
						characterInfoList = new List<GameObject>();
						_myTeamCardList.Add(battleObject._data._designId, characterInfoList);
					}
					characterInfoList.Add(obj);
				}
				else if (battleObject._data is Monster)
				{
					obj         = NGUITools.AddChild(grid.gameObject, monsterCardPref);
					monsterCard = obj.GetComponent<MonsterCard>();
					monsterCard.setCard(battleObject._data, BaseCard.CardType.Monster_BattleScene);
				}
			}
			
			grid.Reposition();
	
			// 상대팀 캐릭터
			grid = transform.Find("EnemyTeam").Find("CharacterCard").GetComponent<UIGrid>();
			Util.RemoveChild( grid.transform, true );
			
			// 역차원의 틈 체력 리포트
			if (battleScene._battleData._battleType == Battle.BattleType.Battle_Other_Fortress)
			{
				for (int i = 0; i < battleScene._battleData._player2Obj._battleObjectList.Count; i++)
				{
					BattleObject battleObject = battleScene._battleData._player2Obj._battleObjectList[i];
					
					if (battleObject._data is Character)
					{
						obj    = NGUITools.AddChild(grid.gameObject, characterCardPref);
						characterCard = obj.GetComponent<CharacterCard>();
						// Data whose _idx is 0 gets _isCondition set on the shared data object
						// before the card is built from it.
						if (battleObject._data._idx == 0)
						{
							Character character = battleObject._data as Character;
							character._isCondition = true;
							characterCard.setCard(character, BaseCard.CardType.Character_BattleScene);
						}
						else
							characterCard.setCard(battleObject._data, BaseCard.CardType.Character_BattleScene);
					}
					else if (battleObject._data is Monster)
					{
						obj 		= NGUITools.AddChild(grid.gameObject, monsterCardPref);
						monsterCard = obj.GetComponent<MonsterCard>();
						if (battleObject._data._idx == 0)
						{
							Monster monster = battleObject._data as Monster;
							monster._isCondition = true;
							monster._hp = System.Math.Max(0, battleObject._curHp);
							monsterCard.setCard(monster, BaseCard.CardType.Monster_Battle_HpMonster);
						}
						else
							monsterCard.setCard(battleObject._data as Monster, BaseCard.CardType.Monster_BattleScene);
					}
				}
			}
			else
			{
				// Other battle types build the enemy cards from player 2's initial list, front to
				// back.
				for (int i = 0; i < battleScene._battleData._initPlayer2ObjectList.Count; i++)
				{
					BattleObject battleObject = battleScene._battleData._initPlayer2ObjectList[i];
					
					if (battleObject._data is Character)
					{
						obj    = NGUITools.AddChild(grid.gameObject, characterCardPref);
						characterCard = obj.GetComponent<CharacterCard>();
						if (battleObject._data._idx == 0)
						{
							Character character = battleObject._data as Character;
							character._isCondition = true;
							characterCard.setCard(character, BaseCard.CardType.Character_BattleScene);
						}
						else
							characterCard.setCard(battleObject._data, BaseCard.CardType.Character_BattleScene);
					}
					else if (battleObject._data is Monster)
					{
						obj 		= NGUITools.AddChild(grid.gameObject, monsterCardPref);
						monsterCard = obj.GetComponent<MonsterCard>();
						if (battleObject._data._idx == 0)
						{
							Monster monster = battleObject._data as Monster;
							monster._isCondition = true;
							monsterCard.setCard(monster, BaseCard.CardType.Monster_BattleScene);
						}
						else
							monsterCard.setCard(battleObject._data as Monster, BaseCard.CardType.Monster_BattleScene);
					}
				}
			}
		
			grid.Reposition();
		}
		else
		{
			// The DimensionCube layout. Only the player's cards are rebuilt here; the group by
			// design id is the same as above.
			transform.Find("MyTeam").gameObject.SetActive(false);
			transform.Find("EnemyTeam").gameObject.SetActive(false);
			
			Transform trTempParent = transform.Find("MyTeamEventCube");
			trTempParent.gameObject.SetActive(true);
			
			// 내 캐릭터
			grid = trTempParent.Find("CharacterCard").GetComponent<UIGrid>();
			Util.RemoveChild( grid.transform, true );
			
			for (int i = battleScene._battleData._initPlayer1ObjectList.Count - 1; i >= 0; i--)
			{
				BattleObject battleObject = battleScene._battleData._initPlayer1ObjectList[i];
				if (battleObject._data is Character)
				{
					obj    = NGUITools.AddChild(grid.gameObject, characterCardPref);
					characterCard = obj.GetComponent<CharacterCard>();
					characterCard.setCard(battleObject._data, BaseCard.CardType.Character_BattleScene);
					// 캐릭터 보상 이펙트 출력 할 때 필요
					List<GameObject> characterInfoList = null;
					if (!_myTeamCardList.TryGetValue(battleObject._data._designId, out characterInfoList))
					{
						characterInfoList = new List<GameObject>();
						_myTeamCardList.Add(battleObject._data._designId, characterInfoList);
					}
					characterInfoList.Add(obj);
				}
				else if (battleObject._data is Monster)
				{
					obj         = NGUITools.AddChild(grid.gameObject, monsterCardPref);
					monsterCard = obj.GetComponent<MonsterCard>();
					monsterCard.setCard(battleObject._data, BaseCard.CardType.Monster_BattleScene);
				}
			}

			grid.Reposition();
		}
		
		//--- reward -------------------------------
		Transform reward =  transform.Find("Reward");
		
		// Index of the next free reward row, starting at 1. Each reward shown fills RewardTxtN and
		// RewardScoreN and then moves the index on, so the rows pack without gaps. For example,
		// with intimacy 0, rank +15 and 2 tickets, rank goes in row 1 and the tickets in row 2.
		byte iSequence = 1;
		
		// Add Score
		_ads = transform.Find("Ads").gameObject;
		
		// The ad offer appears only when intimacy was lost.
		if (0 > _battleScene._battleData._battleReward._getIntimacy)
			_ads.SetActive(true);
		else
			_ads.SetActive(false);
		
		// Any nonzero intimacy, gain or loss, gets a row. The world name is left empty when the
		// world id has no table entry.
		if (_battleScene._battleData._battleReward._getIntimacy != 0)
		{
			GameObject rewardTxt   = reward.transform.Find("RewardTxt" + 	iSequence).gameObject;
			GameObject rewardScore = reward.transform.Find("RewardScore" + 	iSequence).gameObject;
			
			label = rewardTxt.GetComponent<UILabel>();
			_adsIntimacy = rewardScore.GetComponent<UILabel>();
			
			var wordData = TableManager.Instance.GetWorld(_battleScene._battleData._battleReward._intimacyWorldId);
			
			var worldName = string.Empty;
			
			if (wordData != null)
			{
				worldName = TableManager.String(wordData._name);
			}
			
			label.text = string.Format(TableManager.String(53202), worldName);
			_adsIntimacy.text = string.Format(TableManager.String(53204), _battleScene._battleData._battleReward._getIntimacy);
			
			
			iSequence++;
			
			rewardTxt.SetActive(true);
			rewardScore.SetActive(true);
		}
		
		if (_battleScene._battleData._battleReward._getRankPoint != 0)
		{
			GameObject rewardTxt   = reward.transform.Find("RewardTxt" + 	iSequence).gameObject;
			GameObject rewardScore = reward.transform.Find("RewardScore" + 	iSequence).gameObject;
			
			label = rewardTxt.GetComponent<UILabel>();
			UILabel rankScore = rewardScore.GetComponent<UILabel>();
			
			// Gains and losses use different format strings. Both receive the current rank point
			// and the change.
			if (_battleScene._battleData._battleReward._getRankPoint > 0)
			{
				label.text = TableManager.String(58023);
				rankScore.text = string.Format(TableManager.String(58561), Global.Instance._GameData._curPvpInfo._rankPoint, _battleScene._battleData._battleReward._getRankPoint);
			}
			else
			{
				label.text = TableManager.String(58023);
				rankScore.text = string.Format(TableManager.String(58562), Global.Instance._GameData._curPvpInfo._rankPoint, _battleScene._battleData._battleReward._getRankPoint);
			}
			
			iSequence++;
			
			rewardTxt.SetActive(true);
			rewardScore.SetActive(true);
		}
		
		// Only a positive ticket count gets a row.
		if (_battleScene._battleData._battleReward._getExpeditionTicket > 0)
		{
			GameObject	rewardTxtObject	  = reward.transform.Find("RewardTxt" + 	iSequence).gameObject;
			GameObject	rewardScoreObject = reward.transform.Find("RewardScore" + 	iSequence).gameObject;
			
			UILabel		rewardTxt   = rewardTxtObject.GetComponent<UILabel>();
			UILabel		rewardScore = rewardScoreObject.GetComponent<UILabel>();

			rewardTxt.text   = TableManager.String(62254);
			rewardScore.text = string.Format("{0}", _battleScene._battleData._battleReward._getExpeditionTicket);
			
			iSequence++;
			
			rewardTxtObject.SetActive(true);
			rewardScoreObject.SetActive(true);
		}
		
		// 경험치는 분량이 필요한 배틀만 나오도록
		Transform expReward = transform.Find("Exp");
		// These battle types show no experience panel.
		if (_battleScene._battleData._battleType == Battle.BattleType.Battle_NewBossMonster
			|| _battleScene._battleData._battleType == Battle.BattleType.Battle_Occupy_Essence
			|| _battleScene._battleData._battleType == Battle.BattleType.Battle_PVP_FriendShip
			|| _battleScene._battleData._battleType == Battle.BattleType.Battle_PVP_TEST
			|| _battleScene._battleData._battleType == Battle.BattleType.Battle_Other_TEST)
		{
			expReward.gameObject.SetActive(false);
		}
		else
		{
			expReward.gameObject.SetActive(true);
			
			UILabel expRewardTitle = expReward.Find("ExpTxt").GetComponent<UILabel>();
			UILabel expRewardValue = expReward.Find("ExpScore").GetComponent<UILabel>();
			
			UISlider	expGuage = expReward.Find("ExpGuage").Find("Guage").GetComponent<UISlider>();
			UILabel		expText  = expReward.Find("ExpGuage").Find("Label").GetComponent<UILabel>();
			
			UILabel bonusExpText   = expReward.Find("BonusExpTxt").GetComponent<UILabel>();
			
			bonusExpText.gameObject.SetActive( false );
			
			// When both the honor gain and the event bonus are positive, the base value is shown
			// apart from the bonus. For example, a total of 120 with a bonus of 20 shows 100 plus
			// a bonus line of 20. Zero honor takes the else branch and shows 0.
			if (_battleScene._battleData._battleReward._getHonorPoint >= 0)
			{
				if (_battleScene._battleData._battleReward._getHonorPoint > 0 &&
				    _battleScene._battleData._battleReward._getEventBonusHonorPoint > 0)
				{
					int realHonorPoint = _battleScene._battleData._battleReward._getHonorPoint - _battleScene._battleData._battleReward._getEventBonusHonorPoint;
					
					expRewardTitle.text = TableManager.String(53201);
					expRewardValue.text = string.Format(TableManager.String(53203), realHonorPoint);
					
					bonusExpText.text = string.Format(TableManager.String(100509), _battleScene._battleData._battleReward._getEventBonusHonorPoint);
					bonusExpText.gameObject.SetActive( true );
				}
				else
				{
					expRewardTitle.text = TableManager.String(53201);
					expRewardValue.text = string.Format(TableManager.String(53203), _battleScene._battleData._battleReward._getHonorPoint);
				}
			}
			else
			{
				// A negative honor change uses its own title and format strings.
				expRewardTitle.text = TableManager.String(53205);
				expRewardValue.text = string.Format(TableManager.String(53206), _battleScene._battleData._battleReward._getHonorPoint);
			}
			
			// 경험치 그래프
			if (!TableManager.Instance.IsMaxHonor(Global.Instance._GameData._honorPoint))
			{
				// 현재 레벨
				int currExp   = 0;
				int maxExp    = 0;
				var honorData = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
				honorData.GetExpValue(Global.Instance._GameData._honorPoint, out currExp, out maxExp);
				
				expText.text = string.Format("{0} / {1}", currExp, maxExp);
				
				// 이전 레벨
				honorData = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._prevHonorPoint);
				honorData.GetExpValue(Global.Instance._GameData._prevHonorPoint, out currExp, out maxExp);
				
				// The float cast avoids integer division: 30 of 120 gives 0.25 instead of 0.
				expGuage.value = currExp / (float)maxExp;
				
				// 값 입력
				SetExpGaugeEffect(expGuage, Global.Instance._GameData._prevHonorPoint, _battleScene._battleData._battleReward._getHonorPoint);
			}
			else
			{
				expRewardTitle.gameObject.SetActive(false);
				expRewardValue.gameObject.SetActive(false);
				
				expText.gameObject.SetActive(false);
				expGuage.gameObject.SetActive(false);
			}
		}
		//----------------
				
		GameObject result = null;
		// Picks the effect prefab that matches the result code.
		if (_result == 0) {
			result 	= transform.Find("DrawFx").Find("Prefab_Battle_Draw").gameObject;
		} else if (_result == 1) {
			result 	= transform.Find("WinFx").Find("Prefab_Battle_Win").gameObject;
		} else if (_result == 2) {
			result 	= transform.Find("LoseFx").Find("Prefab_Battle_Lose").gameObject;
		}

		//Battle 승리/무승부/패배
		if( _result == 0)
		{
			// Draw and loss play the same sound; a win plays none here.
			SoundManager.Instance.PlaySE(Sound.SE_BGOff___Battle_Lose);
		}
		else if(_result == 2)
		{
			SoundManager.Instance.PlaySE(Sound.SE_BGOff___Battle_Lose);
		}
		
		// The prefab's parent container starts inactive and must be switched on for the effect to
		// show.
		result.transform.parent.gameObject.SetActive(true);
		
		SpineAnimationSequence spine = result.AddComponent<SpineAnimationSequence>();
		// Each of the three prefabs plays an animation named "win". Its completion drives
		// ShowClose and the bonus effect.
		spine.Play( "win", callbackAniComplete );
		
		if (_result == 2)
			Global.Instance._GameData._isBattleLoseTutorial = true;
		
		// -- 어드션셜 스킬카드.
		UpdateAdditionSkill();
		
		//--- Item Reward ------------------------------------------------------
		Transform itemReward	=  transform.Find("ItemReward");
		Transform rewardSlot	=  null;
		
		// Hides every item reward slot. Only slots with a bonus are switched back on below.
		Util.ActiveChild( itemReward, false );
		
		// --[ 컨텐츠 경험치  ] -----------------------------------

		DesignItem item	= TableManager.Instance.GetDesignItem(_battleScene._battleData._bonusType);

		// The bonus item from _bonusType supplies the icon for both the Bonus and the
		// BonusCharacter slots.
		if (_battleScene._battleData._bonusValue > 0)
		{
			rewardSlot = itemReward.Find("Bonus");
			rewardSlot.gameObject.SetActive(true);
			
			label = rewardSlot.Find("RewardCount").GetComponent<UILabel>();
			label.text = string.Format(TableManager.String(53209), _battleScene._battleData._bonusValue);
			
			sprite = rewardSlot.Find("Icon").GetComponent<UISprite>();
			item.SetIcon(sprite);
		}

		// Shows the total over all character bonus entries, so counts of 3 and 5 display as 8.
		if (_battleScene._battleData._bonusCharacterValue.Count > 0)
		{
			rewardSlot = itemReward.Find("BonusCharacter");
			rewardSlot.gameObject.SetActive(true);
			
			int bonusCount = 0;
			foreach (var iter in _battleScene._battleData._bonusCharacterValue)
			{
				bonusCount += iter._count;
			}
			label = rewardSlot.Find("RewardCount").GetComponent<UILabel>();
			label.text = string.Format(TableManager.String(53209), bonusCount);
			
			sprite = rewardSlot.Find("Icon").GetComponent<UISprite>();
			item.SetIcon(sprite);
		}

		// Raised after all skill cards exist, so their tooltip draws above the popup.
		_skillToolTip._panelDepth += 20000;
	}

	/// <summary>
	/// Turns an honor gain into gauge segments, one per level crossed, and starts the animation. At
	/// max honor it just fills the slider. For example, from 80 points gaining 50 with a level
	/// threshold of 100, it adds a segment from 80's value to 1.0, carries 30 points into the next
	/// level, and then adds a segment from 100's value to 130's value. A gain of zero or less adds
	/// no segment.
	/// </summary>
	void SetExpGaugeEffect(UISlider slider, int prevPoint, int getPoint)
	{
		if (TableManager.Instance.IsMaxHonor( prevPoint ))
		{
			slider.value = 1.0f;
			return;
		}

		// Reuses any existing IncreaseGauge component, and Clear drops segments from earlier runs.
		IncreaseGauge script = slider.gameObject.GetComponent<IncreaseGauge>();
		if (script == null)
			script = slider.gameObject.AddComponent<IncreaseGauge>();
		script.Clear();

		int getGauge = getPoint;
		int prevGauge = prevPoint;
		DesignHonor honor;
		while (getGauge > 0)
		{
			honor = TableManager.Instance.GetDesignHonorByPoint( prevGauge );

			IncreaseGaugeData d = new IncreaseGaugeData();
			// The gain reaches or passes this level's threshold, so this segment fills the gauge
			// completely.
			if (prevGauge + getGauge >= honor._point)
			{
				d._start = honor.GetExpValue(prevGauge);
				d._end = 1.0f;
				script.AddData(d);
				
				// diff ends up as the points needed to reach the threshold: 80+50-100 = 30
				// overflow, and 50-30 = 20 used.
				int diff = prevGauge + getGauge - honor._point;
				diff = getGauge - diff;

				getGauge -= diff;
				prevGauge += diff;

				// Landing exactly on a threshold adds an empty segment, so the gauge shows the new
				// level at zero.
				if (getGauge <= 0)
				{
					d = new IncreaseGaugeData();
					d._start = d._end = 0.0f;
					script.AddData(d);
				}
			}
			else
			{
				d._start = honor.GetExpValue(prevGauge);
				d._end = honor.GetExpValue(prevGauge + getGauge);
				script.AddData(d);

				getGauge = 0;
			}
		}

		GameObject effect = transform.Find("Exp").Find("ExpGuage").Find("Effect").gameObject;
		
		GameObject effectPref = ResManager.GetObject("FxData/", "Prefab_Fx_Levelup");
		script.StartIncrease(effect, effectPref);
	}

	/// <summary>
	/// Invoke uses scaled time, which InitPopup reset to 1, so Close appears one second after the
	/// animation ends.
	/// </summary>
	void callbackAniComplete(GameObject obj)
	{
		Invoke("ShowClose", 1.0f);
		ShowCharacterBonusReward();
	}

	/// <summary>
	/// Does nothing when there are no character bonuses. Otherwise every matching own-team card
	/// gets an effect toward the BonusCharacter icon, carrying the bonus item type and count.
	/// </summary>
	void ShowCharacterBonusReward()
	{
		if (_battleScene._battleData._bonusCharacterValue.Count == 0)
			return;

		BattleResultBonus effect = transform.Find("CharacterBonusEffect").gameObject.GetComponent<BattleResultBonus>();
		if (effect == null)
			effect = transform.Find("CharacterBonusEffect").gameObject.AddComponent<BattleResultBonus>();
		effect.InitEffect();

		GameObject targetObj = transform.Find("ItemReward").Find("BonusCharacter").Find("Icon").gameObject;
		foreach (var iter in _battleScene._battleData._bonusCharacterValue)
		{
			List<GameObject> characterCardList = null;
			if (_myTeamCardList.TryGetValue(iter._designId, out characterCardList))
			{
				foreach (var card in characterCardList)
				{
					effect.AddEffect(card, targetObj, _battleScene._battleData._bonusType, iter._count);
				}
			}

			// PVE 일 수 있으니 체크하고 삭제
			_myTeamCardList.Remove(iter._designId);
		}

		effect.StartEffect();
	}

	/// <summary>
	/// If an auto PVP or auto dimension tower popup is open, the result is ended at once without
	/// waiting for a click. Close is still switched on afterwards.
	/// </summary>
	void ShowClose()
	{
		PopupPvpAuto popupPvpAuto = PopupManager.Instance.GetPopupScript<PopupPvpAuto>(PopupManager.PopupType.PvpAuto);
		if (popupPvpAuto != null)
		{
			EndBattleResult();
		}

		PopupDimensionTowerAuto popupDimensionTowerAuto = PopupManager.Instance.GetPopupScript<PopupDimensionTowerAuto>(PopupManager.PopupType.DimensionTowerAuto);
		if (popupDimensionTowerAuto != null)
		{
			EndBattleResult();
		}

		transform.Find("Close").gameObject.SetActive(true);
	}

	/// <summary>
	/// The flags record which dimension mode ended. They choose the accumulation step and the scene
	/// the battle scene moves to.
	/// </summary>
	public void EndBattleResult()
	{
		bool isDimensionTower = false;
		bool isDimensionCube = false;
		bool isDimensionFragment = false;

		if (BattleScene._battleLog != null)
			BattleScene._battleLog.clear();

		// 업적 보고
		if (_battleScene._battleData != null)
		{
			// 오픈월드 승리 보고
			if (_battleScene._battleData._battleType == Battle.BattleType.Battle_Open_Region)
			{
				// Open world and PVP report only wins, and essence battles report whatever the
				// outcome. Every battle type with _win 1 also reports battleWin below.
				if (_battleScene._battleData._win == 1) // 승리
				{
					GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.openWorld, 1);
				}
			}
			// PVP 승리 보고
			else if (_battleScene._battleData._battleType == Battle.BattleType.Battle_PVP)
			{
				if (_battleScene._battleData._win == 1) // 승리
				{
					GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.battlePvp, 1);
				}
			}
			// 에센스 배틀 보고
			else if (_battleScene._battleData._battleType == Battle.BattleType.Battle_Occupy_Essence)
			{
				GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.battleEssence, 1);
			}
			else if (_battleScene._battleData._battleType == Battle.BattleType.Battle_DimensionTower)
			{
				isDimensionTower = true;
			}
			else if (_battleScene._battleData._battleType == Battle.BattleType.Battle_DimensionCube)
			{
				isDimensionCube = true;
			}
			else if (_battleScene._battleData._battleType == Battle.BattleType.Battle_DimensionFragment)
			{
				isDimensionFragment = true;
			}

			if (_battleScene._battleData._win == 1) // 승리
			{
				GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.battleWin, 1);
			}
		}

		SoundManager.Instance.StopAllSE();

		// 차원의 틈 자동 재생이 켜져있는 상태에서 계속 누적
		if (isDimensionTower && Global.Instance._GameData._isAutoDimensionPlay)
		{
			// During auto play, each tower battle's rewards are merged into the running sum by
			// design id. A new id stores the result of Copy(), and a known id adds the count, so 5
			// already stored plus 3 gives 8.
			foreach (var iter in Global.Instance._GameData._dimensionRewardList)
			{
				Item findItem = null;
				if (!Global.Instance._GameData._sumDimensionRewardList.TryGetValue(iter._designId, out findItem))
				{
					findItem = iter.Copy();
					Global.Instance._GameData._sumDimensionRewardList.Add(findItem._designId, findItem);
				}
				else
					findItem._count += iter._count;
			}
		}

		if (isDimensionTower)
		{
			// Scheduled by method name on the battle scene instead of this popup, so it does not
			// depend on the popup staying alive after the Close call below.
			_battleScene.Invoke("goDimensionTowerScene", 0.2f);
		}
		else if (isDimensionCube)
		{
			_battleScene.Invoke("goDimensionCubeScene", 0.2f);
		}
		else if (isDimensionFragment)
		{
			_battleScene.Invoke("goDimensionFragmentScene", 0.2f);
		}
		else
		{
			_battleScene.Invoke("goWorldScene", 0.2f);
		}

		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
	}

	#region implemented abstract members of PopupBase

	/// <summary>
	/// Routes clicks by button object name. DamageMeter and DamageMeter2 open the same popup but
	/// initialise it with different methods.
	/// </summary>
	public override void Message (UIButton btn)
	{
		if (isAds)
			return ;
		
		if (btn.gameObject.name.Equals("Close"))
		{
			EndBattleResult();
		}
		else if (btn.gameObject.name.Equals("Ads"))
		{
			// Blocks further buttons until the ad callbacks report back.
			isAds = true;
			AdsIntegration.Instance.Show(AdsIntegration.eType.world_intimacy, OnAds );
		}
		else if (btn.gameObject.name.Equals("DamageMeter"))
		{
			PopupBattleResultDamageMeter pop = PopupManager.Instance.Show<PopupBattleResultDamageMeter>(PopupManager.PopupType.BattleResult_DamageMeter, Define.PopupAnimation.None, true);
			pop.InitPopup(_battleScene);
		}
		else if (btn.gameObject.name.Equals("DamageMeter2"))
		{
			PopupBattleResultDamageMeter pop = PopupManager.Instance.Show<PopupBattleResultDamageMeter>(PopupManager.PopupType.BattleResult_DamageMeter, Define.PopupAnimation.None, true);

			pop.InitPopupFix(_battleScene);
		}
		else if (btn.gameObject.name.Equals("AgitBuff"))
		{
			PopupGuildAgitBuffList popup = PopupManager.Instance.Show<PopupGuildAgitBuffList>(PopupManager.PopupType.GuildAgitBuffList, Define.PopupAnimation.Open, true);
			// Passes the monster ids that UpdateAdditionSkill collected.
			popup.InitPopup(_battleScene._battleData._battleType, _monsterIds);
		}
	}

	#endregion
	/// <summary>
	/// Callback of the message box shown for ad result 2. It also closes that message box.
	/// </summary>
	public void OnAdsNotShow(GameObject popupObj, UIButton btn)
	{
		// 광고 실패 했다고 서버한테 현황에 알림.
		WWWPlayAds	 p = WebConnector.Instance.Add<WWWPlayAds>();
		// Ad request type 7 is also sent from OnAds for any result other than 0 and 2.
		p._inputParam._type	= 7;
		p.Req();
		
		MsgBox.Instance.Close( popupObj );
	}
	
	/// <summary>
	/// Result 0 clears the pending flag and shows message 53603. Result 2 asks the player with
	/// OnAdsNotShow as the callback, and any other value sends the ad report. In the last two cases
	/// isAds stays set until OnAdsIntimacy or OnAdsFail runs.
	/// </summary>
	public void OnAds(int isShow)
	{
		if (isShow == 0)
		{
			isAds = false;
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53603);
		}
		else if (isShow == 2)
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53604, OnAdsNotShow);
		else
		{
			WWWPlayAds	 p = WebConnector.Instance.Add<WWWPlayAds>();
			p._inputParam._type	= 7;
			p.Req();
		}
	}

	/// <summary>
	/// Wraps the intimacy score text in [s] and [-] markup, hides the ad button and releases the
	/// button lock.
	/// </summary>
	public void OnAdsIntimacy()
	{
		if( null != _adsIntimacy )
			_adsIntimacy.text = string.Format("[s]{0}[-]", _adsIntimacy.text);

		_ads.SetActive(false);
		isAds = false;
	}
	
	public void OnAdsFail()
	{
		isAds = false;
	}

	/// <summary>
	/// Builds the additional-skill cards for both teams. Monster ids are collected first, because
	/// the agit skill list and CheckAdditionSkill both depend on them.
	/// </summary>
	void UpdateAdditionSkill()
	{
		GameObject obj  = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");

		Transform trMyTeam = transform.Find("MyTeam").Find("DungeonBuff");
		Transform trEnemyTeam = transform.Find("EnemyTeam").Find("DungeonBuff");
		Transform trPosition = trMyTeam.Find("SkillCardPosition");
		
		_prefabAgitBuff = trPosition.Find("AgitBuff").gameObject;

		UIGrid gridMyTeam = trPosition.Find("Grid").GetComponent<UIGrid>();
		UIGrid gridEnemyTeam = trEnemyTeam.Find("SkillCardPosition").Find("Grid").GetComponent<UIGrid>();

		Util.RemoveChild( gridMyTeam.transform, true );
		Util.RemoveChild( gridEnemyTeam.transform, true );

		// 몬스터 수집 ( 거처 스킬 )
		foreach (var iter in _battleScene._battleData._initPlayer2ObjectList)
		{
			if (iter != null
			    && iter._data is Monster)
			{
				_monsterIds.Add(iter._data._designId);
			}
		}

		// 거처 스킬 추가
		GameObject objAgit = null;
		SkillCard cardAgit = null;
		List<int> exceptAdditionSkillList = new List<int>();

		// Active agit skills appear as one AgitBuff button showing their count. Their indexes are
		// kept so the loop below does not add them again as separate cards.
		if (null != _prefabAgitBuff)
		{
			List<DesignSkill> listSkill_AgitBuff = Global.Instance._GameData._agit.GetActiveSkillList(_battleScene._battleData._battleType, _monsterIds);
			if (0 < listSkill_AgitBuff.Count)
			{
				GameObject buttonAgitBuff = NGUITools.AddChild(gridMyTeam.gameObject, _prefabAgitBuff);
				buttonAgitBuff.name = _prefabAgitBuff.name;
				// Connects the clone's click to Message, which opens the agit buff list.
				SceneDirector.BuildButtonMessage(buttonAgitBuff, this, "Message");
				buttonAgitBuff.SetActive(true);
				UILabel stackCount = buttonAgitBuff.transform.Find("Count").GetComponent<UILabel>();
				stackCount.text = listSkill_AgitBuff.Count.ToString();

				foreach (var a in listSkill_AgitBuff)
				{
					exceptAdditionSkillList.Add(a._index);
				}
			}
		}
		
		// 내 팀
		foreach (var iter in _battleScene._player1AdditionSkillList)
		{
			// Player 1 skills are skipped if the agit button already covers them, if no level-1
			// skill is found, or if CheckAdditionSkill rejects them for these monsters.
			if (exceptAdditionSkillList.Contains(iter))
				continue;

			var skill = TableManager.Instance.GetLevel1Skill(iter);
			if (skill == null)
				continue;

			if (!skill.CheckAdditionSkill( _monsterIds ))
				continue;

			objAgit = NGUITools.AddChild( gridMyTeam.gameObject, obj );
			cardAgit = objAgit.GetComponent<SkillCard>();
			cardAgit.setCard( skill, BaseCard.CardType.Skill_Normal, false, _skillToolTip );
		}
		
		// 내 팀 표시 여부
		if (gridMyTeam.transform.childCount < 1)
			trMyTeam.gameObject.SetActive(false);
		else
			gridMyTeam.Reposition();

		// 상대 팀
		foreach (var iter in _battleScene._player2AdditionSkillList)
		{
			// Enemy skills are filtered only by whether a level-1 skill exists.
			var skill = TableManager.Instance.GetLevel1Skill(iter);
			if (skill == null)
				continue;
					
			objAgit = NGUITools.AddChild( gridEnemyTeam.gameObject, obj );
			cardAgit = objAgit.GetComponent<SkillCard>();
			cardAgit.setCard( skill, BaseCard.CardType.Skill_Normal, false, _skillToolTip );

		}
		
		// 상대 팀 표시 여부
		if (gridEnemyTeam.transform.childCount < 1)
			trEnemyTeam.gameObject.SetActive(false);
		else
			gridEnemyTeam.Reposition();
	}

}
