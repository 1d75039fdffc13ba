/*
 * Collects the requests to run on a scene change and starts them through the base loader. Init
 * fills _LoadDataList with AddData and then calls base.Init. Storage count and PvP rank are always
 * requested; other requests are added only when their timers, dates or account state call for
 * them. Each request is added as a new component on this game object.
 */
using UnityEngine;

public class WWWChangeSceneLoader : WWWLoader {

    public WWWChangeSceneLoader()
    {
    }

    private void Awake()
    {
        if (!WebConnector.Instance._WWWLoader.Contains(this))
        {
            WebConnector.Instance._WWWLoader.Add(this);
        }
    }

    public override void Init()
    {
		AddData();

		base.Init();
    }

	public override void AddData()
	{
		// All checks below use UTC shifted by nine hours, the same offset the rumor date check
		// uses.
		System.DateTime currentTime = System.DateTime.UtcNow.AddHours(9);
		_LoadDataList.Clear();
		_LoadDataList.Add(gameObject.AddComponent<WWWGetStorageCount>());
		_LoadDataList.Add(gameObject.AddComponent<WWWGetPvpMyRank>());

		// The event list is fetched again only after more than five minutes; for example, a last
		// fetch at 10:00 and a current time of 10:06 gives 6 and adds it.
		if((currentTime - WWWGetEventList._lastGetTime).TotalMinutes > 5)
		{
			_LoadDataList.Add(gameObject.AddComponent<WWWGetEventList>());
		}

		// Only the day of the month is compared, so the 5th of one month counts as the same day as
		// the 5th of another.
		if (Global.Instance._GameData._curRumor._RecvDate.Day != System.DateTime.UtcNow.AddHours(9).Day)
		{
			// 루머
			_LoadDataList.Add(gameObject.AddComponent<WWWGetRumor>());
		}

        // The essence invite request is added again once at least 60,000 ms have passed since the
        // stored request time.
        if ((currentTime - Global.Instance._GameData._eventEssenceInviteRequestTime).TotalMilliseconds >= 60 * 1000)
        {
			_LoadDataList.Add(gameObject.AddComponent<WWWGetEventEssenceRequest>());
        }

        // 길드에 가입한 상태라면
        if (Global.Instance._GameData._guildId > 0)
        {
            // 길드 최근 7일 보스전 공격 정보 갱신
            _LoadDataList.Add(gameObject.AddComponent<WWWGetGuildNewBossState>());

            // 길드 아지트
            _LoadDataList.Add(gameObject.AddComponent<WWWAgitFacilityActiveGet>());
            _LoadDataList.Add(gameObject.AddComponent<WWWAgitFacilityDeactiveGet>());
            _LoadDataList.Add(gameObject.AddComponent<WWWAgitFacilityBuildSupporterGet>());
        }

		// While on an expedition that is not changing, none of the requests below are added.
		if(Global.Instance._GameData._expeditionInfo._isExpedition && !Global.Instance._GameData._expeditionInfo._isExpeditionChange)
		{
			return;
		}

		// 접속 이벤트
		if (Global.Instance.GetInventory().CheckGetLoginEvent(currentTime))
		{
			_LoadDataList.Add(gameObject.AddComponent<WWWGetLoginEvent>());
		}

		// 월간 패스
		if (Global.Instance.GetInventory().CheckGetMonthly(currentTime))
		{
			WWWGetMonthly www = gameObject.AddComponent<WWWGetMonthly>();
			www._inputParam._isReqChangeScene = true;
			_LoadDataList.Add(www);
		}

		// 차원 탐색
		if (Global.Instance._GameData.CheckGetDimentionCube(currentTime))
		{
			_LoadDataList.Add(gameObject.AddComponent<WWWGetDimensionCube>());
		}

		// 돌발 차원 탐색
		if (Global.Instance._GameData.CheckGetDimentionEventCube(currentTime))
		{
			_LoadDataList.Add(gameObject.AddComponent<WWWGetDimensionEventCube>());
		}
	}
}
