/*
 * Sends a boss-monster battle request and handles the reply. Req fills the input with the stored
 * user id and battle type, registers Ack as the result callback and hands off to WWWData. Ack
 * parses the JSON reply into _outputParam; three boss-specific failures show a message and are
 * reported back as success, other failures only reset the battle popup, and a real success updates
 * global game data, records analytics and mission progress, closes the related popups and changes
 * to the Battle scene.
 */
using UnityEngine;
using System;

public class WWWBattleBossMonster : WWWData
{

    private string _baseURL = "content/battle/battleBossMonster/";

    public BattleBossMonsterParamInput _inputParam = new BattleBossMonsterParamInput();
    public BattleBossMonsterParamOutput _outputParam = new BattleBossMonsterParamOutput();

	public WWWBattleBossMonster() : base(){}

	public override void Req()
	{
        // _bossId is not set here, yet Ack reads it for analytics, so it has to be in _inputParam
        // before Req runs.
        _inputParam._userId = Global.Instance._GameData._userId;
        _inputParam._battleType = Battle.BattleType.NOT_USE_Battle_BossMonster;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack), true, 3, true);

		base.Req();
	}

	public new WWWParamOutput Ack(string response)
	{
        _outputParam = JsonUtility.FromJson<BattleBossMonsterParamOutput>(response);

		// For the three boss states below, _result is rewritten to STATE_SUCCESS before returning,
		// so the caller treats the reply as handled; none of them reaches the scene change at the
		// end.
		if( _outputParam._result != STATE.STATE_SUCCESS )
		{
            // 완료된 보스몬스터 일 경우
            if (_outputParam._result == STATE.STATE_BOSSMONSTER_ALREADY_KILL)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60410);
                PopupBattle popupBattle = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
                if (null != popupBattle)
                {
                    popupBattle._isBattleStart = false;
                }
                PopupGuild popupGuild = PopupManager.Instance.GetPopupScript<PopupGuild>(PopupManager.PopupType.Guild);
                if(null != popupGuild)
                {
                    popupGuild.UpdateTab();
                }

                _outputParam._result = STATE.STATE_SUCCESS;
                return _outputParam;
            }
            // 보스몬스터 시간이 만료된 경우
            else if (_outputParam._result == STATE.STATE_BOSSMONSTER_TIME_END)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60411);
                PopupBattle popupBattle = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
                if (null != popupBattle)
                {
                    popupBattle._isBattleStart = false;
                }
                PopupGuild popupGuild = PopupManager.Instance.GetPopupScript<PopupGuild>(PopupManager.PopupType.Guild);
                if (null != popupGuild)
                {
                    popupGuild.UpdateTab();
                }

                _outputParam._result = STATE.STATE_SUCCESS;
                return _outputParam;
            }
            // 정산이 안 된 경우
            else if (_outputParam._result == STATE.STATE_BOSSMONSTER_CALC_NOT_YET)
            {
                // Unlike the two cases above, this one leaves the guild popup's tab as it is.
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60413);
                PopupBattle popupBattle = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
                if (null != popupBattle)
                {
                    popupBattle._isBattleStart = false;
                }

                _outputParam._result = STATE.STATE_SUCCESS;
                return _outputParam;
            }

			// Any other failure keeps its original _result, so the caller still sees the error.
			Log.Error("response content error");

            PopupBattle battle = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
            if (null != battle)
            {
                battle._isBattleStart = false;
            }

            return _outputParam;
		}

        DesignMonster monry = TableManager.Instance.GetMonster(_inputParam._bossId);

        // _win 1 is logged as a win, 0 as a draw and any other value as a loss, each with the
        // boss's localized name.
        if (_outputParam._win == 1)
        {
            AnalyticsIntegration.Instance.LogRetention("battle_boss_win", TableManager.String(monry._name));
        }
        else if (_outputParam._win == 0)
        {
            AnalyticsIntegration.Instance.LogRetention("battle_boss_draw", TableManager.String(monry._name));
        }
        else
        {
            AnalyticsIntegration.Instance.LogRetention("battle_boss_lose", TableManager.String(monry._name));
        }

        // Joins the indexes with commas: a list of 5, 9 and 12 becomes "5,9,12"; an empty list
        // stores an empty string.
        string charIdxList = string.Empty;
        // 최근 배틀 캐릭터
        foreach (long tempData in _outputParam._charIdxList)
        {
            if (string.IsNullOrEmpty(charIdxList))
            {
                charIdxList = string.Format("{0}", tempData);
            }
            else
            {
                charIdxList = string.Format("{0},{1}", charIdxList, tempData);
            }
        }

        Option.SetOption(Option.OptionType.BattleCharList, charIdxList);

        // The same variable is reused for the monster list, so it must be reset before the second
        // loop.
        charIdxList = string.Empty;
        // 최근 배틀 몬스터
        foreach (long tempData in _outputParam._monIdxList)
        {
            if (string.IsNullOrEmpty(charIdxList))
            {
                charIdxList = string.Format("{0}", tempData);
            }
            else
            {
                charIdxList = string.Format("{0},{1}", charIdxList, tempData);
            }
        }

        // 최근 배틀 몬스터
        Option.SetOption(Option.OptionType.BattleMonList, charIdxList);

        // Currency comes from the server reply and overwrites the local values rather than adding
        // to them.
        Global.Instance._GameData._gold = _outputParam._gold;
        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;

        Global.Instance._battleData = null;
        Global.Instance._battleData = _outputParam;

        Global.Instance._isBossBattle = true;
        Global.Instance._battleBossIdx = _outputParam._bossIdx;
        Global.Instance._battleBossId = _outputParam._bossId;
        // The boss idx and finder id are recorded only when the reply's _hp is below 1.
        if (_outputParam._hp < 1)
        {
            Global.Instance._bossIdx = _outputParam._bossIdx;
            Global.Instance._finderUserId = _outputParam._finderUserId;
        }

        WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Monster, 1, false);

        // The four popups are closed before the scene change to Battle.
        PopupManager.Instance.Close(PopupManager.PopupType.FindMonster, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.Guild, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.GuildBossRecord, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.Battle, Define.PopupAnimation.Close);

        WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Boss, 1, false);

        // The PVE flag and all global battle data are set before ChangeScene is called.
        Global.Instance._GameData._isBattlePVE = true;
        SceneDirector.ChangeScene("Battle");

		return _outputParam;
	}

}
