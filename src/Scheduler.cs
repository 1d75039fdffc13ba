/*
 * Keeps the game calendar in step with the server as a singleton that persists across scenes.
 * Update accumulates turn time scaled by the boost. In a WorldScene or OtherWorldScene, each full
 * turn sends a schedule request and pauses counting until init receives new data. Unanswered
 * requests are resent on a timer, and init re-bases the local clock on the server's last change
 * time and updates the top bar timer. Boost changes pause counting until their response arrives.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scheduler : MonoBehaviour
{  
    /// <summary>
    /// Calendar values that init copies as a whole from the server. _boost scales turn speed, and
    /// _lastChangeTime is the reference time for how far into the turn the client is.
    /// </summary>
    public class ScheduleData
    {
        public int     _year;
        public byte    _cycle;
        public byte    _month;
        public byte    _turn;
        public long    _totalTurn;
        public float   _boost;
        public DateTime _lastChangeTime;
    }

    /// <summary>
    /// Real seconds per turn at boost 1; at boost 2, a turn passes every 30 seconds.
    /// </summary>
    public static float _turnPivotTime = 60.0f;
    /// <summary>
    /// Minimum turn gap between this calendar and a city before CheckOtherWorldScheduler asks the
    /// server to recalculate that city.
    /// </summary>
    public static int _calcOtherWorldMinTurn = 120;
    public ScheduleData _data = new ScheduleData();
    
    private static Scheduler _instance;
    private bool _init;

    private float _turnTime;
    /// <summary>
    /// Requests sent since the last successful init. While it is non-zero, Update is in retry mode.
    /// </summary>
    private byte _reqCount;
    private float _reqTime;

    private bool _isActive= true;

    public static Scheduler Instance
    {
        get
        {
            if (null == _instance)
            {
                GameObject obj = new GameObject("Scheduler");
                _instance = obj.AddComponent<Scheduler>();
                GameObject.DontDestroyOnLoad(obj);
            }
            return _instance;
        }
    }

    void Update()
    {
        // During expeditions and in other scenes, time still accumulates but nothing is sent. Back
        // in a world scene, a request goes out on the first frame that reaches the pivot.
        if (Global.Instance._GameData._expeditionInfo._isExpedition)
        {
            _turnTime += Time.deltaTime * _data._boost;
            return;
        }

        if (!(SceneDirector.GetCurScene() is WorldScene) && !(SceneDirector.GetCurScene() is OtherWorldScene))
        {
            _turnTime += Time.deltaTime * _data._boost;
            return;
        }

        if (_init == false)
            return;

        // Retry mode resends the request every 5 seconds, or every 17 seconds after 10 attempts,
        // until init resets the counter.
        if (_reqCount > 0)
        {
            float pivot = 5;
            if (_reqCount >= 10) pivot = 17;

            if (_reqTime >= pivot)
            {
                chageTime();
                _reqTime = 0.0f;
            }

            _reqTime += Time.deltaTime;
            return;
        }

        // Paused while a turn or boost response is outstanding.
        if (_isActive == false ) return;

        if (_turnTime >= _turnPivotTime)
        {
            chageTime();
            _turnTime = 0.0f;
        }

        _turnTime += Time.deltaTime * _data._boost;
    }

    public bool init(ScheduleParamOutput scheduleParam)
    {
        // An unchanged total turn means the server has not advanced. Returning false keeps the
        // retry counters, so the request is sent again.
        if (_data._totalTurn == scheduleParam._totalTurn)
            return false;

        _data._year = scheduleParam._year;
        _data._cycle = scheduleParam._cycle;
        _data._month = scheduleParam._month;
        _data._turn = scheduleParam._turn;
        _data._boost = scheduleParam._boost;
        _data._totalTurn = scheduleParam._totalTurn;
        _data._lastChangeTime = scheduleParam._lastChangeTime;

        // Elapsed time since the last change, taken from UTC plus nine hours and clamped to one
        // turn. For example, 75 seconds becomes 60, so the next world-scene Update sends a request
        // at once; a future time gives 0.
        TimeSpan span = DateTime.UtcNow.AddHours(9) - _data._lastChangeTime;
        _turnTime = (float)span.TotalSeconds;

        _turnTime = Math.Min(_turnTime, _turnPivotTime);
        _turnTime = Math.Max(_turnTime, 0.0f);

        // The top bar timer is started at the same offset as the local turn progress.
        WorldScene worldscene = SceneDirector.GetCurScene() as WorldScene;
        if (worldscene != null)
        {
            worldscene._globalTop.SetScheduleTimer(_turnTime);
        }

        OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
        if (otherWorldScene != null)
        {
            otherWorldScene._globalTop.SetScheduleTimer(_turnTime);
        }

        _init = true;
        _reqTime = 0;
        _reqCount = 0;
        setActive(true);
      
        return true;
    }

    public void setActive(bool active)
    {       
        _isActive = active;
    }

    public bool getActive()
    {
        return _isActive;
    }

    void chageTime()
    {
        if (Global.Instance._GameData._expeditionInfo._isExpedition)
        {
            return;
        }

        WebConnector web = WebConnector.Instance;
        web.SendSchedule();
        _reqCount++;

        // Counting stays paused until init or the boost response calls setActive(true).
        setActive(false);
    }

    /// <summary>
    /// Sends the current boost value and pauses turns until WWWResponseChangeBoost stores the boost
    /// the server returns.
    /// </summary>
    public void chagneBoost()
    {
        if (Global.Instance._GameData._expeditionInfo._isExpedition)
        {
            return;
        }

        WWWScheduleBoost wwwReq = WebConnector.Instance.Add<WWWScheduleBoost>();
        wwwReq._inputParam._userId = Global.Instance._GameData._userId;
        wwwReq._inputParam._boost = _data._boost;
        wwwReq.Req();
        setActive(false);
    }

    public void WWWResponseChangeBoost(ScheduleBoostParamOutput outputParam)
    {
        _data._boost = outputParam._boost;
        setActive(true);            
    }

    /// <summary>
    /// Requests a recalculation for each city whose total turn differs from this calendar's by at
    /// least 120, provided its world and city ids are positive; for example, 500 against 370 gives
    /// 130. In OtherWorldScene the visited city is skipped, and other scenes do nothing. Each
    /// request adds a new WWWCalcSchedule component to this object.
    /// </summary>
    public void CheckOtherWorldScheduler()
    {
        if(SceneDirector.GetCurScene() is WorldScene)
        {
            int checkTurn = 0;
            List<CityInfoData> list = Global.Instance.GetInventory().GetCityInfoList();
            foreach (CityInfoData city in list)
            {                
                checkTurn = (int)Math.Abs(_data._totalTurn - city._totalTurn);

                if (checkTurn >= _calcOtherWorldMinTurn && 0 < city._worldId && 0 < city._cityId)
                {
                    WWWCalcSchedule schedule = gameObject.AddComponent<WWWCalcSchedule>();
                    schedule._inputParam._worldId = city._worldId;
                    schedule._inputParam._cityId = city._cityId;
                    schedule._inputParam._cityIdx = city._worldIdx;
                    schedule.Req();
                }
            }
        }        
        else if (SceneDirector.GetCurScene() is OtherWorldScene)
        {
            int checkTurn = 0;
            List<CityInfoData> list = Global.Instance.GetInventory().GetCityInfoList();
            foreach (CityInfoData city in list)
            {
                if (city._cityId == Global.Instance._GameData._otherWorldCityID)
                    continue;

                checkTurn = (int)Math.Abs(_data._totalTurn - city._totalTurn);

                if (checkTurn >= _calcOtherWorldMinTurn && 0 < city._worldId && 0 < city._cityId)
                {
                    WWWCalcSchedule schedule = gameObject.AddComponent<WWWCalcSchedule>();
                    schedule._inputParam._worldId = city._worldId;
                    schedule._inputParam._cityId = city._cityId;
                    schedule._inputParam._cityIdx = city._worldIdx;
                    schedule.Req();
                }
            }
        }        
    }
}
