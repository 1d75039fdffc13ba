/*
 * Shows a guild boss's battle record: the boss's spine model, HP bar and up to five skills,
 * followed by one row per helper with rank, honor rank, name, battle power, damage and five-slot
 * party. InitPopup builds the spine holder and the five skill cards, then calls UpdateInformation,
 * which loads the boss design into _monster, and only then UpdateList, whose damage ratios divide
 * by that monster's HP. The Battle button is greyed out when the boss is dead or the player, not
 * being the finder, has already fought it. Message closes the popup or starts the fight, either
 * through an open guild popup or by opening the battle popup directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildBossRecord : PopupBase {
	/// <summary>
	/// Boss instance index, the player's help count and the finder's user id, kept from the server
	/// reply so Message can pass them on to the battle popup.
	/// </summary>
	private long _bossIdx = 0;
	private short _helpCount = 0;
	private int _finder = 0;

	private DesignMonster _monster = null;
	private SkillCardToolTip _skillToolTip = null;

	private Transform _bossInfo = null;
	/// <summary>
	/// Boss spine model; it is hidden while another popup covers this one and shown again by
	/// OnBattleCancel and UpdateInformation.
	/// </summary>
	private ObjectSpine _InfoCard = null;
	/// <summary>
	/// Always five cards, in the order of the monster's skill slots 1 to 5.
	/// </summary>
	private List<SkillCard> _skillList = new List<SkillCard>();

	public PopupGuildBossRecord() {
	}

	public void InitPopup(GetGuildBossHistoryParamOutput recv) {
		_bossIdx = recv._bossIdx;
		_helpCount = recv._myHelpCount;
		_finder = recv._finder;

		_bossInfo = this.transform.FindChild("BossInfo");

		// BossCard
		Transform spinePos = _bossInfo.FindChild("SpinePosition");
		// The spine prefab is added under SpinePosition and kept hidden until UpdateInformation
		// initialises it with the boss's data.
		GameObject prefab = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
		GameObject obj = NGUITools.AddChild(spinePos.gameObject, prefab);
		obj.name = "BossMonster";
		_InfoCard = obj.GetComponent<ObjectSpine>();
		_InfoCard.gameObject.SetActive(false);

		// skills
		UIGrid skillLayout = _bossInfo.FindChild("Skill").FindChild("Grid").GetComponent<UIGrid>();
		for (int i = 0; i < 5; i++) {
			GameObject skillObj = NGUITools.AddChild(skillLayout.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
			skillObj.name = string.Format("skillCard{0}", i + 1);
			SkillCard card = skillObj.GetComponent<SkillCard>();
			_skillList.Add(card);
		}

		// The tooltip's depth is raised by the popup panel's depth so tooltips draw above this
		// popup.
		_skillToolTip = this.gameObject.AddComponent<SkillCardToolTip>();
		var parentPanel = this.gameObject.GetComponent<UIPanel>();
		_skillToolTip._panelDepth += parentPanel.depth;

		// Order matters: UpdateList reads _monster, which UpdateInformation sets.
		UpdateInformation(recv._bossId, recv._hp);
		UpdateList(recv);

		// 체력이 0이하면 도전 버튼 막기.
		if (0 >= recv._hp || ((Global.Instance._GameData._userId != _finder) && recv._alreadyBattle)) {
			UIButton battleBtn = this.transform.FindChild("BattleStart").GetComponent<UIButton>();
			battleBtn.enabled = false;

			UISprite buttonSprite = battleBtn.transform.FindChild("ButtonImg").GetComponent<UISprite>();
			buttonSprite.spriteName = "bigbt01-gray";

			UILabel buttonLabel = battleBtn.transform.FindChild("Label").GetComponent<UILabel>();
			// 145/255 on each channel gives a grey label to match the grey button sprite.
			buttonLabel.color = new Color(145.0f / 255.0f, 145.0f / 255.0f, 145.0f / 255.0f, 1f);
		}
	}

	/// <summary>
	/// Reshows the boss model hidden in Message when the battle flow is cancelled.
	/// </summary>
	public void OnBattleCancel() {
		_InfoCard.gameObject.SetActive(true);
	}

	/// <summary>
	/// Fills the name, spine model, HP bar and skill cards from the monster design for bossId; hp
	/// is the boss's current HP.
	/// </summary>
	public void UpdateInformation(int bossId, long hp) {
		_monster = TableManager.Instance.GetMonster(bossId);

		// 이름
		UILabel name = _bossInfo.FindChild("BossName").GetComponent<UILabel>();
		name.text = string.Format("{0}", TableManager.String(_monster._name));

		_InfoCard.gameObject.SetActive(true);
		_InfoCard.Init(_monster._spineFolder, _monster._spineData, ObjectSpine.Animation.idle, name);
		_InfoCard.SetRenderQValue(7);
		// A dead boss is shown in its death pose at scale 168 instead of 300.
		if (0 >= hp) {
			_InfoCard.SetDeath(false);	
			_InfoCard.SetScale(168.0f);
		} else {
			_InfoCard.SetScale(300.0f);
		}

		// 체력
		Transform hpTransform = _bossInfo.FindChild("Hp");
		UISlider hpSlider = hpTransform.FindChild("Slider").GetComponent<UISlider>();
		// Full HP is the design HP times HP_BALANCE; hp is cast to float first so the ratio is not
		// an integer division. For example, design HP 1000 with balance 3 gives 3000, and hp 1500
		// sets the slider to 0.5.
		hpSlider.value = (float)hp / (_monster._hp * System.Convert.ToInt32(TableManager.Instance.GetGameConfig("HP_BALANCE")));

		UILabel hpLabel = hpTransform.FindChild("Label").GetComponent<UILabel>();
		// The label's current text serves as the format pattern, filled with current and full HP.
		hpLabel.text = string.Format(hpLabel.text, hp, _monster._hp * System.Convert.ToInt32(TableManager.Instance.GetGameConfig("HP_BALANCE")));

		// skill
		int index = 0;
		foreach(SkillCard card in _skillList) {
			DesignSkill skill = null;
			// Card index 0 to 4 picks skill slot 1 to 5; slots with no level-1 skill leave their
			// card hidden.
			if (index == 0)
				skill = TableManager.Instance.GetLevel1Skill(_monster._skill1);
			else if (index == 1)
				skill = TableManager.Instance.GetLevel1Skill(_monster._skill2);
			else if (index == 2)
				skill = TableManager.Instance.GetLevel1Skill(_monster._skill3);
			else if (index == 3)
				skill = TableManager.Instance.GetLevel1Skill(_monster._skill4);
			else if (index == 4)
				skill = TableManager.Instance.GetLevel1Skill(_monster._skill5);

			if (skill == null)
				card.gameObject.SetActive(false);
			else {
				card.gameObject.SetActive(true);
				card.setCard(skill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
			}

			index++;
		}
	}

	/// <summary>
	/// Adds one row per helper under the grid, then sets the scrollability and the player's own
	/// record line.
	/// </summary>
	public void UpdateList(GetGuildBossHistoryParamOutput recv) {
		UIScrollView scrollView = this.transform.FindChild("BattleRecord").FindChild("ScrollView").GetComponent<UIScrollView>();
		UIGrid grid = scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();

		GameObject prefabRecordItem = ResManager.GetObject("Prefab/Object/", "Prefab_GulidBossRecord");

		int count = 0;
		if (null != recv._list && 0 < recv._list.Count) {
			foreach (GetGuildBossHistoryPramOutPutData data in recv._list) {
				// Helpers who dealt no damage get no row but are counted so the visible-row count
				// below excludes them.
				if (0 >= data._helpHp) {
					count++;
					continue;
				}

				GameObject obj = NGUITools.AddChild(grid.gameObject, prefabRecordItem);
				obj.name = string.Format("{0}", data._idx);

				// isMy
				if (Global.Instance._GameData._userId == data._userId)
					obj.transform.FindChild("MyRecord").gameObject.SetActive(true);
				else
					obj.transform.FindChild("MyRecord").gameObject.SetActive(false);

				// 순위
				UILabel rankLabel = obj.transform.FindChild("RankingLabel").GetComponent<UILabel>();
				// The finder always gets the finder string; ranks 1 to 3 are formatted into a
				// ranking string, and rank 0 or above 3 use a generic string.
				if (data._userId == recv._finder)
					rankLabel.text = TableManager.String(60253);
				else if (3 < data._rank || 0 == data._rank)
					rankLabel.text = TableManager.String(60255);
				else
					rankLabel.text = string.Format(TableManager.String(60254), data._rank);
				
				// 레벨
				UILabel lvLabel = obj.transform.FindChild("LV").GetComponent<UILabel>();
				DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(data._honorPoint);
				lvLabel.text = string.Format("{0} {1}", TableManager.String(honor._name), TableManager.String(honor._subName));

				// 이름
				UILabel nameLabel = obj.transform.FindChild("NameLabel").GetComponent<UILabel>();
				nameLabel.text = string.Format("{0}", data._userName);

				// 전투력
				UILabel powerLabel = obj.transform.FindChild("PowerLabel").GetComponent<UILabel>();
				powerLabel.text = string.Format(TableManager.String(60208), data._battlePoint);

				// 데미지
				UILabel damageLabel = obj.transform.FindChild("DamageLabel").GetComponent<UILabel>();
				// Damage share uses the same full-HP formula as the HP bar; for example, 600
				// damage against 3000 full HP gives 0.2.
				damageLabel.text = string.Format(TableManager.String(60257), data._helpHp,
				                                 (float)data._helpHp / (_monster._hp * System.Convert.ToInt32(TableManager.Instance.GetGameConfig("HP_BALANCE"))));

				// 포지션 또는 몬스터
				UIGrid layout = obj.transform.FindChild("PositionCard").FindChild("Grid").GetComponent<UIGrid>();
				// Each of the five slots follows the same rule: grade 0 with a positive id is a
				// monster card, anything else is a character card, and an id below 1 gives an
				// empty character card.
				if (0 == data._charGrade1 && 0 < data._charId1) {
					GameObject cardObj = NGUITools.AddChild(layout.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard"));
					MonsterCard card = cardObj.GetComponent<MonsterCard>();
					Monster monsterCard = new Monster();
					monsterCard._designId = data._charId1;
					monsterCard._enchantLevel = data._charEnchantLevel1;
					monsterCard._isCondition = true;
					card.setCard(monsterCard, BaseCard.CardType.Monster_Normal, false, null);
				} else {
					GameObject cardObj = NGUITools.AddChild(layout.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
					CharacterCard card = cardObj.GetComponent<CharacterCard>();
					if (1 > data._charId1) {
						card.setCard(null, BaseCard.CardType.Character_Normal, false);
					} else {
						Character charCard = new Character();
						charCard._designId = data._charId1;
						charCard._grade = data._charGrade1;
						charCard._level = data._charLv1;
						charCard._enchantLevel = data._charEnchantLevel1;
						charCard._isCondition = true;
						card.setCard(charCard, BaseCard.CardType.Character_Normal, false, null);
					}
				}
				if (0 == data._charGrade2 && 0 < data._charId2) {
					GameObject cardObj = NGUITools.AddChild(layout.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard"));
					MonsterCard card = cardObj.GetComponent<MonsterCard>();
					Monster monsterCard = new Monster();
					monsterCard._designId = data._charId2;
					monsterCard._enchantLevel = data._charEnchantLevel2;
					monsterCard._isCondition = true;
					card.setCard(monsterCard, BaseCard.CardType.Monster_Normal, false, null);
				} else {
					GameObject cardObj = NGUITools.AddChild(layout.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
					CharacterCard card = cardObj.GetComponent<CharacterCard>();
					if (1 > data._charId2) {
						card.setCard(null, BaseCard.CardType.Character_Normal, false);
					} else {
						Character charCard = new Character();
						charCard._designId = data._charId2;
						charCard._grade = data._charGrade2;
						charCard._level = data._charLv2;
						charCard._enchantLevel = data._charEnchantLevel2;
						charCard._isCondition = true;
						card.setCard(charCard, BaseCard.CardType.Character_Normal, false, null);
					}
				}
				if (0 == data._charGrade3 && 0 < data._charId3) {
					GameObject cardObj = NGUITools.AddChild(layout.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard"));
					MonsterCard card = cardObj.GetComponent<MonsterCard>();
					Monster monsterCard = new Monster();
					monsterCard._designId = data._charId3;
					monsterCard._enchantLevel = data._charEnchantLevel3;
					monsterCard._isCondition = true;
					card.setCard(monsterCard, BaseCard.CardType.Monster_Normal, false, null);
				} else {
					GameObject cardObj = NGUITools.AddChild(layout.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
					CharacterCard card = cardObj.GetComponent<CharacterCard>();
					if (1 > data._charId3) {
						card.setCard(null, BaseCard.CardType.Character_Normal, false);
					} else {
						Character charCard = new Character();
						charCard._designId = data._charId3;
						charCard._grade = data._charGrade3;
						charCard._level = data._charLv3;
						charCard._enchantLevel = data._charEnchantLevel3;
						charCard._isCondition = true;
						card.setCard(charCard, BaseCard.CardType.Character_Normal, false, null);
					}
				}
				if (0 == data._charGrade4 && 0 < data._charId4) {
					GameObject cardObj = NGUITools.AddChild(layout.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard"));
					MonsterCard card = cardObj.GetComponent<MonsterCard>();
					Monster monsterCard = new Monster();
					monsterCard._designId = data._charId4;
					monsterCard._enchantLevel = data._charEnchantLevel4;
					monsterCard._isCondition = true;
					card.setCard(monsterCard, BaseCard.CardType.Monster_Normal, false, null);
				} else {
					GameObject cardObj = NGUITools.AddChild(layout.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
					CharacterCard card = cardObj.GetComponent<CharacterCard>();
					if (1 > data._charId4) {
						card.setCard(null, BaseCard.CardType.Character_Normal, false);
					} else {
						Character charCard = new Character();
						charCard._designId = data._charId4;
						charCard._grade = data._charGrade4;
						charCard._level = data._charLv4;
						charCard._enchantLevel = data._charEnchantLevel4;
						charCard._isCondition = true;
						card.setCard(charCard, BaseCard.CardType.Character_Normal, false, null);
					}
				}
				if (0 == data._charGrade5 && 0 < data._charId5) {
					GameObject cardObj = NGUITools.AddChild(layout.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard"));
					MonsterCard card = cardObj.GetComponent<MonsterCard>();
					Monster monsterCard = new Monster();
					monsterCard._designId = data._charId5;
					monsterCard._enchantLevel = data._charEnchantLevel5;
					monsterCard._isCondition = true;
					card.setCard(monsterCard, BaseCard.CardType.Monster_Normal, false, null);
				} else {
					GameObject cardObj = NGUITools.AddChild(layout.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
					CharacterCard card = cardObj.GetComponent<CharacterCard>();
					if (1 > data._charId5) {
						card.setCard(null, BaseCard.CardType.Character_Normal, false);
					} else {
						Character charCard = new Character();
						charCard._designId = data._charId5;
						charCard._grade = data._charGrade5;
						charCard._level = data._charLv5;
						charCard._enchantLevel = data._charEnchantLevel5;
						charCard._isCondition = true;
						card.setCard(charCard, BaseCard.CardType.Character_Normal, false, null);
					}
				}

				// Each row's party grid is laid out after its five cards are added.
				layout.Reposition();
			}

			grid.Reposition();
			scrollView.ResetPosition();
			// Scrolling stays off when fewer than three rows are shown; for example, five entries
			// with three zero-damage helpers leave two rows, so the view is locked.
			if (3 > (recv._list.Count - count)) {
				scrollView.enabled = false;
			} else {
				scrollView.enabled = true;
			}
		}

		// The own-record line uses the first list entry when the server reports an own record, and
		// falls back to the no-record string when that entry dealt no damage.
		UILabel myRecord = this.transform.FindChild("MyRecord").FindChild("StaticLabel").FindChild("Label").GetComponent<UILabel>();
		if (false == recv._existMyRecord)
			myRecord.text = TableManager.String(60260);
		else {
			GetGuildBossHistoryPramOutPutData data = recv._list[0];

			if (0 >= data._helpHp)
				myRecord.text = TableManager.String(60260);
			else
				myRecord.text = string.Format(TableManager.String(60259), data._rank, data._helpHp,
				                              (float)data._helpHp / (_monster._hp * System.Convert.ToInt32(TableManager.Instance.GetGameConfig("HP_BALANCE"))));
		}
	}

	/// <summary>
	/// Close and No hide the model and close the popup; when neither the guild nor the find-monster
	/// popup is open, a guild id request is sent with _isOpenGuild false.
	/// </summary>
	public override void Message(UIButton btn) {
		if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close")) {
			_InfoCard.gameObject.SetActive(false);
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);

			if (null == PopupManager.Instance.GetPopup(PopupManager.PopupType.Guild) &&
			    null == PopupManager.Instance.GetPopup(PopupManager.PopupType.FindMonster)) {
				WWWGetGuildId NetGuildId = Global.Instance._webConnector.gameObject.AddComponent<WWWGetGuildId>();
				NetGuildId._inputParam._isOpenGuild = false;
				NetGuildId.Req();
			}
		} else if (btn.gameObject.name.Equals("BattleStart")) {
			_InfoCard.gameObject.SetActive(false);

			// With the guild popup open, the battle is handed to it by boss index; otherwise the
			// battle popup is opened with a one-stage list holding the boss's monster index.
			PopupGuild popupGuild = PopupManager.Instance.GetPopupScript<PopupGuild>(PopupManager.PopupType.Guild);
			if (null != popupGuild) {
				popupGuild.OnBattle(_bossIdx);
			} else {
				PopupBattle BattlePopup = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle, Define.PopupAnimation.Open);

				List<int> stageList = new List<int>();
				stageList.Add(_monster._index);    
				BattlePopup.InitPopup(0, stageList, PopupBattle.eType.BossMonster, 0, _bossIdx, _monster._index, _helpCount, _finder);
			}
		}
	}
}
