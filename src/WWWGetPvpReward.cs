/*
 * Claims one PvP reward of the type passed to Req. On success, Ack logs an analytics event named
 * pvp_reward_ plus the type's int value and marks that reward claimed on the previous or current
 * season info. It sends mission progress for the weekly rank and daily grade rewards. It then
 * rechecks storage, shows the reward popup and refreshes the storage count when items came back,
 * and updates the PvP popup's reward info.
 */
using UnityEngine;

using System.Collections.Generic;

public class GetPvpRewardParamInput : WWWParamInput
{
	public DesignRankingReward.eType			_type;

}

public class GetPvpRewardParamOutput : WWWParamOutput
{
	public long				_getGold		= 0;	//추가 된 골드
	public int				_getEventCash	= 0;	//추가 된 유료재화
	public int				_getActionPoint	= 0;

	public List<Item>		_recvlistData = new List<Item>();
}

public class WWWGetPvpReward : WWWData 
{
	string					_baseURL		= "content/Pvp/getPvpReward/";

	public GetPvpRewardParamInput	_inputParam	= new GetPvpRewardParamInput();
	public GetPvpRewardParamOutput	_outputParam	= new GetPvpRewardParamOutput();

	public void Req( DesignRankingReward.eType type )
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._type = type;

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, false );
		base.Req();
	}
	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetPvpRewardParamOutput>( response );
		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		PvpInfo	pvpInfo = Global.Instance._GameData._prevPvpInfo;
		// The rank tier comes from the previous season's points and labels the analytics event
		// even for the current-season daily grade reward.
		DesignRankingMode	rankMode = TableManager.Instance.getRankByPoint( pvpInfo._rankPoint );
		// The weekly grade and rank rewards are flagged on _prevPvpInfo, and the weekly play and
		// daily grade rewards on _curPvpInfo. Any other type gets only the shared steps below.
		if( _inputParam._type == DesignRankingReward.eType.weeklyGrade )
		{
			AnalyticsIntegration.Instance.LogRetention( string.Format("pvp_reward_{0}", (int)_inputParam._type), TableManager.String(rankMode._rankName) );
			Global.Instance._GameData._prevPvpInfo._isWeeklyGradeReward = true;
		}
		else if( _inputParam._type == DesignRankingReward.eType.weeklyRank )
		{
			AnalyticsIntegration.Instance.LogRetention( string.Format("pvp_reward_{0}", (int)_inputParam._type), rankMode._rank.ToString() );
			Global.Instance._GameData._prevPvpInfo._isWeeklyRankingReward = true;
			WWWMissionProgress.SendProgress( DesignMission.Condition.Ranking_Reward_Week, 1 );
		}
		else if( _inputParam._type == DesignRankingReward.eType.weeklyPlay )
		{
			AnalyticsIntegration.Instance.LogRetention( string.Format("pvp_reward_{0}", (int)_inputParam._type) );
			Global.Instance._GameData._curPvpInfo._isWeeklyPlayReward = true;
		}
		else if( _inputParam._type == DesignRankingReward.eType.dailyGrade )
		{
			AnalyticsIntegration.Instance.LogRetention( string.Format("pvp_reward_{0}", (int)_inputParam._type), TableManager.String(rankMode._rankName) );

			// The daily reward time is UTC plus 9 hours, the same offset used when ranks are
			// fetched.
			Global.Instance._GameData._curPvpInfo._dailyGradeRewardTime = System.DateTime.UtcNow.AddHours(9);
			WWWMissionProgress.SendProgress( DesignMission.Condition.Ranking_Reward_Day, 1 );
		}

		Global.Instance.GetInventory().CheckNewStorage();

		// An empty item list shows no popup and skips the storage-count refresh.
		if( _outputParam._recvlistData.Count > 0 )
		{
			PopupPvpGetReward popup = PopupManager.Instance.Show<PopupPvpGetReward>( PopupManager.PopupType.PvpGetReward, Define.PopupAnimation.Open );
			popup.InitPopup( _inputParam._type, _outputParam._recvlistData );

			//Storage 갯수 새로 받아온다
			WWWGetStorageCount WWWGetStorageCount = WebConnector.Instance.Add<WWWGetStorageCount>();
			WWWGetStorageCount.Req();
		}

		// The PvP popup is refreshed whether or not any items came back.
		GameObject _goPopup = PopupManager.Instance.GetPopup( PopupManager.PopupType.Pvp );
		if( null != _goPopup )
		{
			PopupPvp popup = _goPopup.gameObject.GetComponent<PopupPvp>();
			if( null != popup )
			{
				popup.updateRewardInfo();
			}
		}

		return _outputParam;
	}
}
