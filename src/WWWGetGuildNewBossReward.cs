/*
 * Claims the guild boss reward and applies it to local game state before showing the reward popup.
 * Req stamps the user id and registers Ack. On success Ack updates the inventory with the returned
 * items and clears the pending-reward flag. It stores the new boss AP and its time, refreshes the
 * guild popup's AP display and the current world scene's boss icon, reports mission progress, and
 * finally shows the reward popup with the whole output. On failure none of this state changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GetGuildNewBossRewardParamInput : WWWParamInput
{
}

public class GetGuildNewBossRewardParamOutput : WWWParamOutput
{
    public int _medalReward;
    public int _newBossAP;
    public DateTime _newBossAPTime;
    /// <summary>
    /// Ack converts this into the game data's _newBossAPTime, not into the _newBossAPTime field
    /// here.
    /// </summary>
    public double _newBossAPTimeDouble;

    public GetGuildNewBossRewardPramOutPutData _info = new GetGuildNewBossRewardPramOutPutData();
    /// <summary>
    /// Each reward list holds id and count pairs; all four reach the reward popup through the
    /// output object.
    /// </summary>
    public List<GuildNewBossReward> _lvRewards = new List<GuildNewBossReward>();
    public List<GuildNewBossReward> _battleRewards = new List<GuildNewBossReward>();
    public List<GuildNewBossReward> _rageRewards = new List<GuildNewBossReward>();
    public List<GuildNewBossReward> _rankRewards = new List<GuildNewBossReward>();
    public List<Item> _itemList = new List<Item>();
}

[Serializable]
public class GuildNewBossReward
{
    public int _id;
    public long _count;

    #region Constructor
    /// <summary>
    /// Constructor.
    /// </summary>
    public GuildNewBossReward(int id, long count)
    {
        _id = id;
        _count = count;
    }
    #endregion
}

[Serializable]
public class GetGuildNewBossRewardPramOutPutData
{
    public int _userId;
    public string _userName;
    public int _schedule;
    public int _lv;
    public byte _battleMemCnt;
    public byte _memCnt;
    public int _rage;
    public int _sumRage;
    public byte _rageMemCnt;
    public long _attack;
    public byte _rank;
    public int _count;
}

public class WWWGetGuildNewBossReward : WWWData
{
    /** url path */
    private string _baseURL = "content/guild/GetGuildNewBossReward/";

    public GetGuildNewBossRewardParamInput _inputParam = new GetGuildNewBossRewardParamInput();
    public GetGuildNewBossRewardParamOutput _outputParam = new GetGuildNewBossRewardParamOutput();

    public WWWGetGuildNewBossReward()
        : base()
    {
    }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }

    public WWWParamOutput Ack(string jsonData)
    {
        _outputParam = JsonUtility.FromJson<GetGuildNewBossRewardParamOutput>(jsonData);
        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);

        // Cleared only on a successful claim, and before the boss icons are refreshed below.
        Global.Instance._GameData._isNewBossReward = false;
        Global.Instance._GameData._newBossAP = _outputParam._newBossAP;
        Global.Instance._GameData._newBossAPTime = Util.gettimeof64bit(_outputParam._newBossAPTimeDouble);

        PopupGuild _popup = PopupManager.Instance.GetPopupScript<PopupGuild>(PopupManager.PopupType.Guild);
        if (null != _popup)
        {
            _popup.UpdateBossAP();
        }

        // The as cast yields null when the current scene is another type, so the icon refresh runs
        // only for the scene kind that is active.
        WorldScene _worldScene = SceneDirector.GetCurScene() as WorldScene;
        if (_worldScene != null)
        {
            _worldScene._globalMenu.UpdateBossIcon();
        }

        OtherWorldScene _otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
        if (_otherWorldScene != null)
        {
            _otherWorldScene._globalMenu.UpdateBossIcon();
        }

		// Counts one reward claim toward the matching mission condition.
		WWWMissionProgress.SendProgress(DesignMission.Condition.Get_Boss_Reward, 1, false);

        // Shown last, so the popup opens after the inventory and game data already hold the
        // claimed rewards.
        PopupGuildBossReward _rewardPopup = PopupManager.Instance.Show<PopupGuildBossReward>(PopupManager.PopupType.GuildBoss_Reward, Define.PopupAnimation.Open);
        _rewardPopup.InitPopup(_outputParam);

        return _outputParam;
    }
}
