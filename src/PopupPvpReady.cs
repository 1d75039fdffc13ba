/*
 * Prepares a PvP battle: it shows both players, the party save slots and the match refresh
 * options, and builds the enemy roster from a MatchInfo. InitPopup also records the opponent in a
 * short recent-match queue, stores any AI match id, and adapts the screen for friendly match
 * types. Message routes button presses to refreshing the match, toggling the card lists, editing
 * party slots or starting the battle. onBattle writes the chosen units into the same MatchInfo,
 * queues the request that matches the match type and switches to the Battle scene. Selection,
 * party slot and card list fields come from the PopupBattle base.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupPvpReady : PopupBattle
{
	/// <summary>
	/// size is not a match kind; it serves as the unset default for _matchType.
	/// </summary>
	public enum eMatchType
	{
		pvp,
		guild_friendShip,
		friend,
		size,
	};
	
	/// <summary>
	/// Static, so it outlives this popup: the current selection is copied in before a re-match
	/// opens the search popup, and it is cleared when a battle starts.
	/// </summary>
	static List<BaseObject>     _prevSelectList = new List<BaseObject>();
	
	UILabel						_cashLabel;
	public MatchInfo			_info;
	private DesignMatchAi		_designMatchAi;
	public eMatchType			_matchType = eMatchType.size;
	
	public PopupPvpReady(){}

	public void InitPopup(eMatchType matchType, MatchInfo info)
	{
		Global.Instance._friendsManager.ClearFriendsBattleList();
		_matchType = matchType;
		_info = info;
		
		// The battle type is set to PVP just before the check below, so the party save panel is
		// activated.
		_battleType = Battle.BattleType.Battle_PVP;
		_designMatchAi = TableManager.Instance.GetMatchAi(info._matchAiID);
		
		_partySave = transform.Find("PartySave");
		if (_battleType == Battle.BattleType.Battle_NewBossMonster || _battleType == Battle.BattleType.Battle_PVP)
			_partySave.gameObject.SetActive(true);
		else
			_partySave.gameObject.SetActive(false);
		
		// The save slot uses a child named "Save" and starts with On shown; every other slot i is
		// found under a child named i+1.
		for (int i = 0; i < (int)ePartySlot.max; i++)
		{
			ePartySlot slot = (ePartySlot)i;
			if (slot == ePartySlot.save)
			{
				Transform slotObj = _partySave.Find("Save");
				_partyOn[i] = slotObj.Find("On").gameObject;
				_partyOff[i] = slotObj.Find("Off").gameObject;
				
				_partyOn[i].SetActive(true);
				_partyOff[i].SetActive(false);
				
				continue;
			}
			
			Transform slotObj2 = _partySave.Find(string.Format("{0}", (i+1)));
			_partyOn[i] = slotObj2.Find("On").gameObject;
			_partyOff[i] = slotObj2.Find("Off").gameObject;
		}
		
		_characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();
		_monsterToolTip = gameObject.AddComponent<MonsterCardToolTip>();
		_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
		
		_prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		_prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
		
		_myForm = transform.Find("MyTeam");
		_enemyForm = transform.Find("Enemy");
		_cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
		// Shown cash is the sum of normal and event cash, the same sum the paid refresh checks.
		_cashLabel.text = string.Format("{0:N0}", Global.Instance._GameData._cash+ Global.Instance._GameData._eventCash );
		
		UILabel lbMyTitle		= transform.Find("MyTeamInfo").Find("TitleName").GetComponent<UILabel>();
		UILabel lbMyName		= transform.Find("MyTeamInfo").Find("Name").GetComponent<UILabel>();
		UILabel lbMyRankingPoint = transform.Find("MyTeamInfo").Find("RankingPoint").GetComponent<UILabel>();
		
		UILabel lbOtherTitle	= transform.Find("EnemyInfo").Find("TitleName").GetComponent<UILabel>();
		UILabel lbOtherName	 	= transform.Find("EnemyInfo").Find("Name").GetComponent<UILabel>();
		UILabel lbOtherRankingPoint	= transform.Find("EnemyInfo").Find("RankingPoint").GetComponent<UILabel>();

		DesignTitle design = TableManager.Instance.GetTitle(_info._userTitleId);
		lbMyTitle.text		= design == null ? string.Empty : TableManager.String(design._name);
		lbMyName.text		= Global.Instance._GameData._userName;
		// My points are floored at 1000 for display, while the opponent's are shown unchanged.
		lbMyRankingPoint.text	= string.Format(TableManager.String(58402), System.Math.Max(1000, Global.Instance._GameData._curPvpInfo._rankPoint));
		
		design = TableManager.Instance.GetTitle(_info._otherTitleId);
		lbOtherTitle.text	= design == null ? string.Empty : TableManager.String(design._name);
		lbOtherName.text	= _info._otherUserName;
		lbOtherRankingPoint.text = string.Format(TableManager.String(58402), _info._otherRankPoint);
		
        // Keeps only the five most recent opponent ids: a sixth enqueue drops the oldest.
        Global.Instance._GameData._pvpMatchingQueue.Enqueue(info._otherUserId);
        if (Global.Instance._GameData._pvpMatchingQueue.Count > 5)
        {
            Global.Instance._GameData._pvpMatchingQueue.Dequeue();
        }

		// The AI match list is reset on every preparation and holds this match's AI id only when
		// it is positive.
		Global.Instance._GameData._pvpAiMatching.Clear();
		if(0< info._matchAiID) Global.Instance._GameData._pvpAiMatching.Add(info._matchAiID);
		
		transform.Find("Renewal").gameObject.SetActive(false);
		transform.Find("RenewalCash").gameObject.SetActive(false);
		
		// With a refresh count above 1 a free refresh is offered, showing count-1 alongside the
		// configured limit; otherwise the cash refresh shows its configured price.
		if(Global.Instance._GameData._pvpRefreshCount > 1)
		{
			UILabel lbText = transform.Find("Renewal").Find("Label").GetComponent<UILabel>();
			lbText.text = string.Format(TableManager.String(58027),Global.Instance._GameData._pvpRefreshCount-1, int.Parse(TableManager.Instance.GetGameConfig("RANKING_MATCHCHANGE")));
			transform.Find("Renewal").gameObject.SetActive(true);
		}
		else if(Global.Instance._GameData._pvpRefreshCount <= 1)
		{
			UILabel lbText = transform.Find("RenewalCash").Find("Label").GetComponent<UILabel>();
			lbText.text = string.Format("{0}", System.Convert.ToInt32(TableManager.Instance.GetGameConfig("RANKING_CHANGEPRICE")));
			transform.Find("RenewalCash").gameObject.SetActive(true);
		}

		// Friendly match types hide points, cash and both refresh buttons and show Close instead.
		if(_matchType == eMatchType.guild_friendShip || _matchType == eMatchType.friend)
		{
			transform.Find("MyTeamInfo").Find("RankingPoint").gameObject.SetActive(false);
			transform.Find("EnemyInfo").Find("RankingPoint").gameObject.SetActive(false);
			transform.Find("Cash").gameObject.SetActive(false);
			transform.Find("RenewalCash").gameObject.SetActive(false);
			transform.Find("Renewal").gameObject.SetActive(false);
			transform.Find("Close").gameObject.SetActive(true);
		}
		
		List<AliveObject> monsterList = new List<AliveObject>();
		// AI opponents need only a positive design id and contribute character slots only; player
		// opponents need both a positive idx and design id, and their monster slot is included
		// too.
		if(info._matchAiID > 0)
		{
			if(info._otherCharSlot1._designId > 0)monsterList.Add(info._otherCharSlot1);
			if(info._otherCharSlot2._designId > 0)monsterList.Add(info._otherCharSlot2);
			if(info._otherCharSlot3._designId > 0)monsterList.Add(info._otherCharSlot3);
			if(info._otherCharSlot4._designId > 0)monsterList.Add(info._otherCharSlot4);
			if(info._otherCharSlot5._designId > 0)monsterList.Add(info._otherCharSlot5);
		}
		else
		{
			if(info._otherCharSlot1._idx > 0 && info._otherCharSlot1._designId > 0)monsterList.Add(info._otherCharSlot1);
			if(info._otherCharSlot2._idx > 0 && info._otherCharSlot2._designId > 0)monsterList.Add(info._otherCharSlot2);
			if(info._otherCharSlot3._idx > 0 && info._otherCharSlot3._designId > 0)monsterList.Add(info._otherCharSlot3);
			if(info._otherCharSlot4._idx > 0 && info._otherCharSlot4._designId > 0)monsterList.Add(info._otherCharSlot4);
			if(info._otherCharSlot5._idx > 0 && info._otherCharSlot5._designId > 0)monsterList.Add(info._otherCharSlot5);
			if(info._otherMonSlot1._idx > 0 && info._otherMonSlot1._designId > 0)monsterList.Add(info._otherMonSlot1);
		}
		
		foreach(AliveObject p in monsterList)
		{
			_monIdList.Add(p);
		}
		
		LoadBattleOption();
		UpdateEnemyList();
		
		// When the auto PvP popup is open, it is told to continue after two seconds.
		PopupPvpAuto popup = PopupManager.Instance.GetPopupScript<PopupPvpAuto>(PopupManager.PopupType.PvpAuto);
		if(popup != null)
		{
			popup.Invoke("CallReady", 2.0f);
		}
	}
	
	public override void Message (UIButton btn)
	{
		if(btn.gameObject.name.Equals("Renewal"))
		{
			_prevSelectList.Clear();
			_prevSelectList.AddRange(_selectList);
			UnionManager.Instance.SendProgress(DesignUnion.Condition.Renewal_Pvp, 0, 1, false);
			
			PopupPvpSearching popup = PopupManager.Instance.Show<PopupPvpSearching>(PopupManager.PopupType.PvpSearching, Define.PopupAnimation.Open, true);
			popup.InitPopup(PopupPvpReady.eMatchType.pvp, PvpMatchingInput.eConsumeType.none, 0, 0);
		}
		else if(btn.gameObject.name.Equals("RenewalCash"))
		{
			// Paid refresh requires normal plus event cash to reach the configured price;
			// otherwise a message box is shown and nothing else happens.
			if(Global.Instance._GameData._cash+ Global.Instance._GameData._eventCash >= System.Convert.ToInt32(TableManager.Instance.GetGameConfig("RANKING_CHANGEPRICE")))
			{
				PvpInfo pvpInfo = Global.Instance._GameData._curPvpInfo;
				DesignRankingMode rankingMode = TableManager.Instance.getRankByPoint(pvpInfo._rankPoint);
				AnalyticsIntegration.Instance.LogRetention("pvp_renewal_usecash", TableManager.String(rankingMode._rankName));
				_prevSelectList.Clear();
				_prevSelectList.AddRange(_selectList);
				UnionManager.Instance.SendProgress(DesignUnion.Condition.Renewal_Pvp, 0, 1, false);

				PopupPvpSearching popup = PopupManager.Instance.Show<PopupPvpSearching>(PopupManager.PopupType.PvpSearching, Define.PopupAnimation.Open, true);
				popup.InitPopup(PopupPvpReady.eMatchType.pvp, PvpMatchingInput.eConsumeType.cash, 0, 0);
			}
			else
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(60412));
			}
		}
		else if(btn.gameObject.name.Equals("Character") || btn.gameObject.name.Equals("Monster"))
		{
			// One button name toggles between the two card lists, whichever was pressed, and
			// restarts the card animation of the list being shown.
			if (_monsterList.gameObject.activeInHierarchy)
			{
				_monsterList.gameObject.SetActive(false);
				_characterList.gameObject.SetActive(true);
				_characterList.StartCardAnimation();
			}
			else
			{
				_characterList.gameObject.SetActive(false);
				_monsterList.gameObject.SetActive(true);
				_monsterList.StartCardAnimation();
			}
		}
		else if(btn.gameObject.name.Equals("BattleStart"))
		{
			if (_selectList.Count < 1)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53515), InstanceMsg.Position.Center);
				return;
			}
			
			// Fewer than five units ask for confirmation; callBackMsg starts the battle only on
			// Yes.
			if(_selectList.Count < 5)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(58504), _selectList.Count), callBackMsg);
				return;
			}
			
			onBattle();
		}
		else if(btn.gameObject.name.Equals("Close"))
		{
			Global.Instance._GameData._isWorldGuildDetailPopup = 0;
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("Off"))
		{
			// Party slot buttons are named "Off" and are told apart by their parent: "Save" stores
			// the party, a numeric name n selects slot n-1, and only slots 0 to 4 are accepted.
			string name = btn.transform.parent.name;
			
			if (name.Equals("Save"))
			{
				SaveParty();
			}
			else
			{
				int slot = int.Parse(name)-1;
				if(0 <= slot && slot <= 4)UpdatePartySlot((ePartySlot)slot);
			}
		}
	}
	
	void onBattle()
	{
		// Clearing every slot first lets the loop below fill them in selection order; selecting
		// characters 7 and 9 and monster 3 gives slots 7, 9 and monster 3.
		long monsterIdx = 0;
		List<long> charIdx = new List<long>();
		_info._charSlot1._idx = 0;
		_info._charSlot2._idx = 0;
		_info._charSlot3._idx = 0;
		_info._charSlot4._idx = 0;
		_info._charSlot5._idx = 0;
		_info._monSlot1._idx = 0;
		
		foreach (BaseObject p in _selectList)
		{
			// Entries with a non-positive idx are skipped; a character listed twice is kept once,
			// and when several monsters are selected the last one wins.
			if(0 >= p._idx) continue;
			
			if (p is Character)
			{
				if(!charIdx.Contains(p._idx))charIdx.Add(p._idx);
			}
			else if (p is Monster)
			{
				monsterIdx = p._idx;
			}
		}
		
		// Characters past the fifth find no empty slot and are ignored.
		foreach (long i in charIdx)
		{
			if(_info._charSlot1._idx < 1){
				_info._charSlot1._idx = i;
				continue;
			}
			
			if(_info._charSlot2._idx < 1){
				_info._charSlot2._idx = i;
				continue;
			}
			
			if(_info._charSlot3._idx < 1){
				_info._charSlot3._idx = i;
				continue;
			}
			
			if(_info._charSlot4._idx < 1){
				_info._charSlot4._idx = i;
				continue;
			}
			
			if(_info._charSlot5._idx < 1){
				_info._charSlot5._idx = i;
				continue;
			}
		}
		
		// The monster slot was cleared above, so it always receives monsterIdx, which stays 0 when
		// no monster is selected.
		if(_info._monSlot1._idx < 1){
			_info._monSlot1._idx = monsterIdx;
		}
		
		Global.Instance._GameData._isBattlePVE = false;
		
		_prevSelectList.Clear();
		// Only ranked PvP saves the party; both friendly types use the friendship request. Each
		// request is stored on Global before the scene change.
		if(_matchType == (int)eMatchType.pvp)
		{
			SaveParty();
			
			WWWBattlePvp www = WebConnector.Instance.Add<WWWBattlePvp>();
			www._inputParam._matchInfo = _info;
			Global.Instance._battleWWWData = www;
			
			AnalyticsIntegration.Instance.LogRetention("pvp");
		}
		else if(_matchType == eMatchType.guild_friendShip)
		{
			WWWBattlePvpFriendShip www = WebConnector.Instance.Add<WWWBattlePvpFriendShip>();
			www._inputParam._matchInfo = _info;
			
			Global.Instance._battleWWWData = www;
		}
		else if(_matchType == eMatchType.friend)
		{
			WWWBattlePvpFriendShip www = WebConnector.Instance.Add<WWWBattlePvpFriendShip>();
			www._inputParam._matchInfo = _info;

			Global.Instance._battleWWWData = www;
		}
		
		PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);
	}
	
	void callBackMsg(GameObject obj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			onBattle();
		}
		// The box is closed whichever button was pressed.
		MsgBox.Instance.Close(obj);
	}
}
