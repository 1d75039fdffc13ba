/*
 * Shows an animated popup for an honor or ranking change and, after the animation, decides what
 * plays next. HonorChange or RankChange fills the labels from the previous and current table rows,
 * then calls PlayAnimation. On a first honor-up, HonorChange also reports progress and queues
 * feature-unlock effects on the world scene. The animation callback AnimationEnd may show a
 * store-review prompt, and then takes exactly one path before closing the popup: the honor
 * tutorial, a dungeon popup, or advancing pending scene effects. GameData's
 * _effectAfterOccupyDungeonIdx is the shared state that decides between the dungeon popup and the
 * scene effects.
 */
using UnityEngine;
using System;

public class PopupRankUp : PopupBase
{
	/// <summary>
	/// Set to true by both entry points. It is copied into GameData before the tutorial starts,
	/// because the static EndEffectTutorial callback cannot read instance fields.
	/// </summary>
	private bool _isNextWorldSceneShowEffect;
	/// <summary>
	/// Only HonorChange sets this, so a rank change always falls through to the last branch of
	/// AnimationEnd.
	/// </summary>
	private bool _isHonorChange;
	/// <summary>
	/// True only on a first real honor-up whose new index is listed in the STOREREVIEW_HONOR config
	/// and for which no review answer has been stored yet.
	/// </summary>
	private bool _isMarketReview;

	/// <summary>
	/// isFirstHonorUp gates the progress reports, the unlock effects and the review and reward
	/// rows. The labels, stat rows and animation are filled in either way.
	/// </summary>
	public void HonorChange(bool isFirstHonorUp)
	{
		_isNextWorldSceneShowEffect = true;
		_isHonorChange = true;

		// This is null when the current scene is not a WorldScene. In that case no effects are
		// queued, but the popup content is still filled in.
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;

		// Equal points count as a decrease, so the level-down animation plays.
		bool isHonorUp = Global.Instance._GameData._prevHonorPoint < Global.Instance._GameData._honorPoint ? true : false;

		DesignHonor prevHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._prevHonorPoint);
		DesignHonor curHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

		if (isFirstHonorUp)
		{
			// int.Parse throws if this config value is missing or not numeric.
			int pvpOpenIndex = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_PVP"));
			
			WWWMissionProgress.SendProgress(DesignMission.Condition.Honor_LevelUp,curHonor._index);
			UnionManager.Instance.SendProgress(DesignUnion.Condition.Honor_LevelUp, 0, curHonor._index, true);

			if (curHonor._index == 5)
			{
				if (!Tutorial.IsTutorialComplete(DesignTutorial.Group.CharacterUpgrade) && worldScene != null)
				{
					worldScene._effectList.Add(WorldScene.ShowEffect.CharacterUpgrade_Tutorial);
					// Queuing an unlock effect zeroes the occupied-dungeon index. AnimationEnd and
					// EndEffectTutorial then take the scene-effect path instead of opening a
					// dungeon popup.
					Global.Instance._GameData._effectAfterOccupyDungeonIdx = 0;
				}
			}
			else if (curHonor._index == 9)
			{
				if (!Tutorial.IsTutorialComplete(DesignTutorial.Group.CharacterPromotionCheck)
					&& !Tutorial.IsTutorialComplete(DesignTutorial.Group.CharacterPromotion2)
					&& worldScene != null)
				{
					worldScene._effectList.Add(WorldScene.ShowEffect.CharacterPromotion2_Tutorial);
					Global.Instance._GameData._effectAfterOccupyDungeonIdx = 0;
				}
			}
			
			if (pvpOpenIndex == curHonor._index && !Tutorial.IsTutorialComplete(DesignTutorial.Group.PVP_Open) && worldScene != null)
			{
				worldScene._effectList.Add(WorldScene.ShowEffect.PVP_Open);
				Global.Instance._GameData._effectAfterOccupyDungeonIdx = 0;
			}

			short skipable = Convert.ToInt16(TableManager.Instance.GetGameConfig("BATTLESKIP"));
			// The combined level is (max(1, honorLevel) − 1) × 10 + subHonorLevel. For example,
			// honorLevel 3 with sub 4 gives 24, and honorLevel 0 with sub 5 gives 5. Because the
			// test is >=, the effect is queued again on each later first honor-up until the
			// BattleSkip tutorial is complete.
			if (((Math.Max(1, (int)curHonor._honorLevel) - 1) * 10 + curHonor._subHonorLevel) >= skipable && !Tutorial.IsTutorialComplete(DesignTutorial.Group.BattleSkip) && worldScene != null)
			{
				worldScene._effectList.Add(WorldScene.ShowEffect.BattleSkip);
				Global.Instance._GameData._effectAfterOccupyDungeonIdx = 0;
			}

			int supperssorOpenIndex = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_SUPPRESSOR"));
			if (supperssorOpenIndex == curHonor._index && !Tutorial.IsTutorialComplete(DesignTutorial.Group.SuppressorTutorial) && worldScene != null)
			{
				worldScene._effectList.Add(WorldScene.ShowEffect.Suppressor_Tutorial);
				Global.Instance._GameData._effectAfterOccupyDungeonIdx = 0;
			}
		}

		string label1 = string.Format("{0} {1}", 
			TableManager.String(prevHonor._name),
			TableManager.String(prevHonor._subName));

		string label2 = string.Format("{0} {1}",
			TableManager.String(curHonor._name), 
			TableManager.String(curHonor._subName));

		string label3 = string.Empty;
		// Unlike the other effects, this one is not gated by isFirstHonorUp and does not reset the
		// dungeon index.
		if (curHonor._getIndustryPoint > 0)
		{
			if (worldScene != null)
			{
				worldScene._effectList.Add(WorldScene.ShowEffect.Industry_Tutorial);
			}
			
			label3 = string.Format(TableManager.String(61076), curHonor._getIndustryPoint);
		}

		ChangeLabel(label1, label2, label3);

		UISprite sprite = transform.Find("back").Find("IconPosition").GetComponent<UISprite>();
		curHonor.AddGradeIcon(sprite);

		int designID = 0;
		int ticketID = 0;

		// Slots 2 and 3 of the reward map fill designID and ticketID. A missing slot leaves the
		// value at 0, which hides the corresponding reward row below.
		if (curHonor._rewardItemList.ContainsKey(2))
		{
			curHonor._rewardItemList.TryGetValue(2, out designID);
		}

		if (curHonor._rewardItemList.ContainsKey(3))
		{
			curHonor._rewardItemList.TryGetValue(3, out ticketID);
		}

		if (isHonorUp && isFirstHonorUp)
		{
			#region 마켓 평점 관련

			_isMarketReview = false;

			string conditionIndex = TableManager.GameConfig("STOREREVIEW_HONOR");

			string optionDate = Option.GetOption(Option.OptionType.MarketReview, string.Empty);
			// An empty stored option means OnMarketReview2 has never recorded an acceptance. A
			// config such as "5,12" makes indexes 5 and 12 trigger the prompt.
			if (!string.IsNullOrEmpty(conditionIndex) && string.IsNullOrEmpty(optionDate))
			{
				string[] indexList = conditionIndex.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
				foreach (string index in indexList)
				{
					int checkIndex = int.Parse(index);

					if (checkIndex == curHonor._index)
					{
						_isMarketReview = true;
						break;
					}
				}
			}

			#endregion
		}

		// The ticket line sits inside the designID check, so a ticket reward alone shows no reward
		// row.
		if (isHonorUp && isFirstHonorUp && designID > 0)
		{
			GameObject reward = transform.Find("text_line_mid").Find("Reward").gameObject;
			reward.SetActive(true);
			UILabel label = reward.transform.Find("Label").GetComponent<UILabel>();
			label.text = string.Format(TableManager.String(62306), designID);

			if (ticketID > 0)
			{
				reward.transform.Find("TicketReward").gameObject.SetActive(true);
				label = reward.transform.Find("TicketReward").Find("TicketLabel").GetComponent<UILabel>();
				label.text = string.Format(TableManager.String(62306), ticketID);
			}			
		}

		// Each of the four stat blocks below is enabled only when its value changed. It shows the
		// absolute difference with an increase or a decrease string, for example 3→5 shows 2 with
		// the increase string.
		if (prevHonor._maxExplore != curHonor._maxExplore)
		{
			GameObject obj = transform.Find("text_line_mid").Find("MaxSearch").gameObject;
			obj.SetActive(true);
			UILabel label = obj.GetComponent<UILabel>();

			if (prevHonor._maxExplore < curHonor._maxExplore)
			{
				label.text = string.Format(TableManager.String(62307), (curHonor._maxExplore - prevHonor._maxExplore));
			}
			else
			{
				label.text = string.Format(TableManager.String(62309), (prevHonor._maxExplore - curHonor._maxExplore));
			}
		}

		if (prevHonor._maxDungeon != curHonor._maxDungeon)
		{
			GameObject obj = transform.Find("text_line_mid").Find("MaxDungeon").gameObject;
			obj.SetActive(true);
			UILabel label = obj.GetComponent<UILabel>();

			if (prevHonor._maxDungeon < curHonor._maxDungeon)
			{
				label.text = string.Format(TableManager.String(62308), (curHonor._maxDungeon - prevHonor._maxDungeon));
			}
			else
			{
				label.text = string.Format(TableManager.String(62310), (prevHonor._maxDungeon - curHonor._maxDungeon));
			}
		}

		if (prevHonor._maxEssence != curHonor._maxEssence)
		{
			GameObject obj = transform.Find("text_line_mid").Find("MaxSupplier").gameObject;
			obj.SetActive(true);
			UILabel label = obj.GetComponent<UILabel>();

			if (prevHonor._maxEssence < curHonor._maxEssence)
			{
				label.text = string.Format(TableManager.String(62311), (curHonor._maxEssence - prevHonor._maxEssence));
			}
			else
			{
				label.text = string.Format(TableManager.String(62312), (prevHonor._maxEssence - curHonor._maxEssence));
			}
		}

		if (prevHonor._maxFriend != curHonor._maxFriend)
		{
			GameObject obj = transform.Find("text_line_mid").Find("MaxFriends").gameObject;
			obj.SetActive(true);
			UILabel label = obj.GetComponent<UILabel>();

			if (prevHonor._maxFriend < curHonor._maxFriend)
			{
				label.text = string.Format(TableManager.String(62313), (curHonor._maxFriend - prevHonor._maxFriend));
			}
			else
			{
				label.text = string.Format(TableManager.String(62314), (prevHonor._maxFriend - curHonor._maxFriend));
			}
		}

		// The callback of this animation, AnimationEnd, is the only place the popup closes.
		PlayAnimation(isHonorUp ? "Ani_LevelUp" : "Ani_LevelDown");
	}

	/// <summary>
	/// Rank changes show no third label and no stat rows. Because _isHonorChange stays false,
	/// AnimationEnd only advances the scene effects.
	/// </summary>
	public void RankChange()
	{
		_isNextWorldSceneShowEffect = true;
		bool isRankUp = Global.Instance._GameData._prevRankPoint < Global.Instance._GameData._curRankPoint ? true : false;

		DesignRankingMode prevRank = TableManager.Instance.getRankByPoint(Global.Instance._GameData._prevRankPoint);
		DesignRankingMode curRank = TableManager.Instance.getRankByPoint(Global.Instance._GameData._curRankPoint);

		ChangeLabel(TableManager.String(prevRank._rankName),
			TableManager.String(curRank._rankName),
			string.Empty);

		// The honor Reward row is hidden so that a rank popup never shows it.
		GameObject obj = transform.Find("text_line_mid").Find("Reward").gameObject;
		obj.SetActive(false);

		PlayAnimation(isRankUp ? "Ani_RankUp" : "Ani_RankDown");
	}

	/// <summary>
	/// Label2, Label3 and Label4 receive the previous name, the new name and the extra line. An
	/// empty string blanks a label.
	/// </summary>
	private void ChangeLabel(string label1, string label2, string label3)
	{
		UILabel label = transform.Find("text_line_mid").Find("Label2").GetComponent<UILabel>();
		label.text = label1;

		label = transform.Find("text_line_mid").Find("Label3").GetComponent<UILabel>();
		label.text = label2;

		label = transform.Find("text_line_mid").Find("Label4").GetComponent<UILabel>();
		label.text = label3;
	}

	/// <summary>
	/// A new AnimationSequence component is added on every call, and it calls AnimationEnd when the
	/// sequence finishes.
	/// </summary>
	private void PlayAnimation(string aniName)
	{
		AnimationSequence seq = this.gameObject.AddComponent<AnimationSequence>();
		seq.PlaySequence(aniName, AnimationEnd);
	}

	#region 자동 튜토리얼 및 효과 관련

	//훈장 튜토리얼 끝난 후에 실행
	private static void EndEffectTutorial(DesignTutorial.Group group)
	{
		//게임 기능해금보다 던전 점령됐을때의 연출이 우선순위를 가짐
		if (0 < Global.Instance._GameData._effectAfterOccupyDungeonIdx)
		{
			// This runs after the popup has already closed, so it reads everything from GameData.
			// Only Normal, Special and Fortress dungeons open a popup, but the index and the
			// effect flag are cleared for any type, so no scene effects are advanced on this path.
			Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(Global.Instance._GameData._effectAfterOccupyDungeonIdx);
			DesignDungeon dd = dungeon.GetDesignDungeon();

			if (dd._type == DesignDungeon.Type.Normal || dd._type == DesignDungeon.Type.Special)
			{
				PopupDungeon popup = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open, true);
				popup.InitPopup(Global.Instance._GameData._effectAfterOccupyDungeonIdx, false, PopupDungeon.Tab.State);
			}
			else if (dd._type == DesignDungeon.Type.Fortress)
			{
				PopupDungeonFortress popup = PopupManager.Instance.Show<PopupDungeonFortress>(PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Open, true);
				popup.InitPopup(Global.Instance._GameData._effectAfterOccupyDungeonIdx, false, PopupDungeonFortress.Tab.State);
			}

			Global.Instance._GameData._effectAfterOccupyDungeonIdx = 0;
			Global.Instance._GameData._isNextWorldSceneShowEffect = false;
		}
		else
		{
			// The flag is cleared before NextShowEffect is called, so the effects advance at most
			// once per forwarded flag.
			if (Global.Instance._GameData._isNextWorldSceneShowEffect)
			{
				Global.Instance._GameData._isNextWorldSceneShowEffect = false;
				WorldScene.NextShowEffect();
			}
		}
	}
	#endregion

	/// <summary>
	/// 애니메이션 끝나고 처리할 부분
	/// </summary>
	private void AnimationEnd(GameObject obj)
	{
		//훈장연출 끝나고 마켓평가 유도 연출
		if (_isMarketReview)
		{
			// The review prompt does not stop processing. One of the branches below still runs and
			// the popup closes.
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53748, OnMarketReview1);
		}

		// 훈장연출에서 할 튜토리얼이 남아 있는경우 이 연출이후에 실행
		if (_isHonorChange && !Tutorial.IsTutorialComplete(DesignTutorial.Group.HonorLevelUp))
		{
			// The flag is copied into GameData before the popup closes, because the static
			// callback needs it once the tutorial ends.
			Global.Instance._GameData._isNextWorldSceneShowEffect = _isNextWorldSceneShowEffect;
			Tutorial.CheckTutorial(DesignTutorial.Group.HonorLevelUp, EndEffectTutorial);
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.None);
			return;
		}
		// 훈장연출과 던전 점령이 같이 나온경우 던전만 처리하고 끝냄....... 
		else if (_isHonorChange && 0 < Global.Instance._GameData._effectAfterOccupyDungeonIdx)
		{
			// Same dungeon handling as EndEffectTutorial, but the effect flag is not forwarded, so
			// no scene effects advance afterwards.
			Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(Global.Instance._GameData._effectAfterOccupyDungeonIdx);
			DesignDungeon dd = dungeon.GetDesignDungeon();

			if (dd._type == DesignDungeon.Type.Normal || dd._type == DesignDungeon.Type.Special)
			{
				PopupDungeon popup = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open, true);
				popup.InitPopup(Global.Instance._GameData._effectAfterOccupyDungeonIdx, false, PopupDungeon.Tab.State);
			}
			else if (dd._type == DesignDungeon.Type.Fortress)
			{
				PopupDungeonFortress popup = PopupManager.Instance.Show<PopupDungeonFortress>(PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Open, true);
				popup.InitPopup(Global.Instance._GameData._effectAfterOccupyDungeonIdx, false, PopupDungeonFortress.Tab.State);
			}

			Global.Instance._GameData._effectAfterOccupyDungeonIdx = 0;
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.None);
			return;
		}
		else
		{
			// This is reached for rank changes and for honor changes with no pending tutorial or
			// dungeon. NextShowEffect is called on each of the six scene classes.
			if (_isNextWorldSceneShowEffect)
			{
				WorldScene.NextShowEffect();
				OtherWorldScene.NextShowEffect();
				DimensionCubeScene.NextShowEffect();
				DimensionEventCubeScene.NextShowEffect();
				DimensionTowerScene.NextShowEffect();
				DimensionFragmentScene.NextShowEffect();
			}
		}

		PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.None);
	}

	/// <summary>
	/// 마켓평가 유도
	/// </summary>
	public void OnMarketReview1(GameObject popupObj, UIButton btn)
	{
		// Only the button named "Yes" opens the second prompt. The first box closes in either
		// case.
		if (btn.gameObject.name.Equals("Yes"))
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53749, OnMarketReview2);
		}

		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// 마켓평가 유도
	/// </summary>
	public void OnMarketReview2(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			// Storing any value here makes HonorChange skip the review prompt from then on. The
			// value is the current UTC time plus nine hours, formatted as text.
			Option.SetOption(Option.OptionType.MarketReview, DateTime.UtcNow.AddHours(9).ToString("yyyy-MM-dd HH:mm"));

			string link = string.Empty;

			// The link opens only when STOREREVIEW_AOSURL is configured, but the follow-up message
			// box is shown even when it is empty.
			link = TableManager.GameConfig("STOREREVIEW_AOSURL");
			if (!string.IsNullOrEmpty(link))
			{
				Application.OpenURL(link);
			}

			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53750);
		}

		MsgBox.Instance.Close(popupObj);
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			
		}
	}
}
