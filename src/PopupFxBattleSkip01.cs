/*
 * Shows the battle skip effect with the party running across the screen. InitPopup turns
 * comma-separated index strings into owned characters and monsters. It places a Spine figure for
 * each in numbered slots under axis, characters first, then starts a sequence on axis. When the
 * Fx_Battle_Skip Spine animation completes, CompleteAnimation opens the dimension skip reward for
 * a dimension skip and closes the popup. When the axis sequence ends, EndAni closes an open find
 * monster popup and shows any pending reward and gained monsters.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Spine;
using Spine.Unity;

public class PopupFxBattleSkip01 : PopupBase
{
	public enum Type
	{
		None,
		DimensionSkip,
		Max
	}
	private Type _type;
	/// <summary>
	/// Kept only to pass to the reward popup; the overload that takes an output sets it together
	/// with _type.
	/// </summary>
	private BattleDimensionSkipParamOutput _battleDimensionSkipParamOutput = new BattleDimensionSkipParamOutput();

	public PopupFxBattleSkip01()
	{

	}

	public void InitPopup(string characterList, string monsterList, BattleDimensionSkipParamOutput output)
	{
		_type = Type.DimensionSkip;
		_battleDimensionSkipParamOutput = output;
		InitPopup(characterList, monsterList);
	}
	

	public void InitPopup(string characterList, string monsterList)
	{
		Transform axis = transform.Find("axis");
		UISprite target = transform.Find("SpineTarget").GetComponent<UISprite>();

		SkeletonAnimation param = transform.Find("Fx_Battle_Skip").GetComponent<SkeletonAnimation>();
		// The handler is added again on each InitPopup call.
		param.state.Complete += CompleteAnimation;


		GameObject prefabSpine = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");

		// The string "0" is read as an empty list.
		if (characterList.Equals("0"))
			characterList = string.Empty;

		if (monsterList.Equals("0"))
			monsterList = string.Empty;

		// 캐릭터 리스트와 몬스터 리스트가 없다면 일단 캐릭터만 저장되어 있는 옵션을 불러온다.
		bool isNone = false;
		if (string.IsNullOrEmpty(characterList) && string.IsNullOrEmpty(monsterList))
			isNone = true;

		// When both lists are empty, the saved character list option is shown instead, with no
		// monsters.
		if (isNone)
			characterList = Option.GetOption(Option.OptionType.BattleCharList, string.Empty);

		Transform parentObj = null;
		ObjectSpine objSpine = null;

		// 저장된 리스트중 실제 인벤토리에 있는 정보를 구한다.
		Character foundCharData = null;
		DesignCharacter dCharData = null;

		Monster foundMonsterData = null;
		DesignMonster dMonsterData = null;

		// 캐릭터
		List<long> charIndexList = new List<long>();
		if (!string.IsNullOrEmpty(characterList))
		{
			// Empty entries are dropped, so "3,,7" gives 3 and 7; long.Parse throws on any entry
			// that is not a number.
			string[] lists = characterList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string list in lists)
				charIndexList.Add(long.Parse(list));
		}

		// 몬스터
		List<long> monIndexList = new List<long>();
		if (!string.IsNullOrEmpty(monsterList))
		{
			string[] lists = monsterList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string list in lists)
				monIndexList.Add(long.Parse(list));
		}

		int charIndex = 1;

		// 캐릭터가 먼저
		if(charIndexList.Count > 0)
		{
			foreach (long idx in charIndexList)
			{
				// Slot names use two digits, so charIndex 1 finds Char01; monsters continue the
				// numbering after the characters.
				parentObj = axis.Find(string.Format("Char{0:00}", charIndex));
				Util.RemoveChild(parentObj, true);

				foundCharData = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(idx);
				// The slot is cleared before the lookup and charIndex does not advance for a unit
				// that is not owned, so the next unit reuses that slot; e.g. with "4,9" and 4 not
				// owned, 9 goes into Char01.
				if (foundCharData == null)
					continue;

				dCharData = foundCharData.getDesignData();
				objSpine = NGUITools.AddChild(parentObj.gameObject, prefabSpine).GetComponent<ObjectSpine>();
				// Figures are flipped, run at double speed and use render queue value 5 against
				// the SpineTarget sprite.
				objSpine.SetFlipX(true);
				objSpine.SetRunAnimationTimeScale(2.0f);
				objSpine.Init(dCharData._spineFolder, dCharData._spineData, ObjectSpine.Animation.run, target);
				objSpine.SetRenderQValue(5);

				charIndex++;
			}
		}

		// 다음은 몬스터가 옴
		if(monIndexList.Count > 0)
		{
			foreach (long idx in monIndexList)
			{
				parentObj = axis.Find(string.Format("Char{0:00}", charIndex));
				Util.RemoveChild(parentObj, true);

				foundMonsterData = Global.Instance.GetInventory().GetMonsterDataOnlyOwner(idx);
				if (foundMonsterData == null)
					continue;

				dMonsterData = foundMonsterData.getDesignData();
				objSpine = NGUITools.AddChild(parentObj.gameObject, prefabSpine).GetComponent<ObjectSpine>();
				objSpine.SetFlipX(true);
				objSpine.SetRunAnimationTimeScale(2.0f);
				objSpine.Init(dMonsterData._spineFolder, dMonsterData._spineData, ObjectSpine.Animation.run, target);
				objSpine.SetRenderQValue(5);

				charIndex++;
			}
		}

		// 에니메이션
		AnimationSequence anim = axis.gameObject.AddComponent<AnimationSequence>();
		anim.PlaySequence("Ani_Battle_Skip", new AnimationSequence.AnimationSequenceDelegate(EndAni));
	}

	// Spine 그림 종료 이벤트
	public void CompleteAnimation(TrackEntry trackEntry)
	{
		if (_type == Type.DimensionSkip)
		{
			// Only a dimension skip opens the reward popup, passing the stored output; other types
			// just close.
			PopupDimensionTowerSkipReward popupScript = PopupManager.Instance.Show<PopupDimensionTowerSkipReward>(PopupManager.PopupType.DimensionTower_SkipReward, Define.PopupAnimation.Open, true);
			popupScript.InitPopup(_battleDimensionSkipParamOutput);
		}
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
	}

	/// <summary>
	/// The reward message and gained monster popup are handled only when a find monster popup is
	/// open.
	/// </summary>
	private void EndAni(GameObject obj)
	{
		// 몬스터 컷씬 팝업이 켜져있다면 꺼준다
		PopupFindMonster popupMonsterObj = PopupManager.Instance.GetPopupScript<PopupFindMonster>(PopupManager.PopupType.FindMonster);
		if (null != popupMonsterObj)
		{
			PopupManager.Instance.Close(popupMonsterObj.gameObject, Define.PopupAnimation.Close);

			// 보상 획득
			PresentBook book = Global.Instance._GameData._presentBook;
			if (book != null)
			{
				InstanceMsg.Instance.AddMsg(51262,
					InstanceMsg.Position.Bottom, 1);

				// 획득
				UIPanel lastPanel = InstanceMsg.Instance.getLastPanel();

				// The reward display is attached to the panel of the message just added, set to
				// failure or success from the book's result.
				GetSkillBook script = lastPanel.gameObject.AddComponent<GetSkillBook>();

				// 실패
				if (!book._isResult)
				{
					script.setType(GetSkillBook.eType.missCatch_failed, book._rewardItem);
				}
				// 성공
				else
				{
					script.setType(GetSkillBook.eType.missCatch, book._rewardItem);
				}


				// Clearing the book keeps the same reward from being shown again.
				Global.Instance._GameData._presentBook = null;
			}

			// 획득한 몬스터가 있다면?
			if (0 < Global.Instance._GameData._getMonsterIDList.Count)
			{
				// 추가 획득한 팝업으로 이동
				PopupMonsterGet popup = PopupManager.Instance.Show<PopupMonsterGet>(PopupManager.PopupType.MonsterGet, Define.PopupAnimation.None, true);
				popup.InitPopup();
			}
		}
	}

	public override void Message(UIButton btn)
	{

	}
}
