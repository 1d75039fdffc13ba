/*
 * Drives a button for one dimension event. Init shows the On variant if the event is the player's
 * current one and the Off variant otherwise, sets the icon and time label, and sends clicks to
 * Message. Update refreshes the remaining-time text every frame, and for the current event it also
 * passes that text to the dimension tower scene. Clicking a different event that is still running
 * resets the last floor, makes that event current and reloads the tower scene.
 */
using UnityEngine;
using System;

//! 다른 이벤트버튼
public class DimensionEventButton : MonoBehaviour {
    private DesignDimensionEvent _designDimensionEvent = null;

    // 남은 시간
    private UILabel _timeLabel;

    void Update()
    {
        UpdateTime();
    }

    public void Init( DesignDimensionEvent designDimensionEvent )
    {
        _designDimensionEvent = designDimensionEvent;

        Transform on = transform.Find("On");
        Transform off= transform.Find("Off");
        UISprite buttonImg= null;
        UIButton button = null;

        // ON
        if (_designDimensionEvent._eventID == Global.Instance._GameData._curDimensionEventID)
        {
            on.gameObject.SetActive(true);
            off.gameObject.SetActive(false);

            buttonImg = on.Find("ButtonImg").GetComponent<UISprite>();
            buttonImg.atlas = ResManager.GetAtlas(_designDimensionEvent._iconFolder, _designDimensionEvent._iconAtlas);
            buttonImg.spriteName = _designDimensionEvent._iconImage;

            _timeLabel = on.Find("TimeLabel").GetComponent<UILabel>();
        }

        // OFF
        else
        {
            on.gameObject.SetActive(false);
            off.gameObject.SetActive(true);

            button = off.GetComponent<UIButton>();
            buttonImg = off.Find("ButtonImg").GetComponent<UISprite>();
            buttonImg.atlas = ResManager.GetAtlas(_designDimensionEvent._iconFolder, _designDimensionEvent._iconAtlas);
            buttonImg.spriteName = _designDimensionEvent._iconImage;
            button.normalSprite = _designDimensionEvent._iconImage;

            _timeLabel = off.Find("TimeLabel").GetComponent<UILabel>();
        }

        UpdateTime();
        SceneDirector.BuildButtonMessage(gameObject, this, "Message");
    }

    private void UpdateTime()
    {
        // Init assigns the label, so the per-frame refresh does nothing until Init has run.
        if (_timeLabel == null)
            return;

        // All times here are read on a UTC plus nine hours clock, the same clock Message uses to
        // check end dates.
        DateTime now = DateTime.UtcNow.AddHours(9);

        // 시즌
        if( _designDimensionEvent._eventType == DesignDimensionEvent.EventType.Season )
        {
            DesignDimensionSeason season = TableManager.Instance.GetDimensionSeason(Global.Instance._GameData._dimensionLastLevel);
            if (season == null)
                return;

            // 시즌 종료 기간 계산
            int typid = int.Parse(TableManager.GameConfig("DIMENSION_SEASONTERM"));
            int day = int.Parse(TableManager.GameConfig("DIMENSION_SEASONCHANGEDAY"));
            int time = int.Parse(TableManager.GameConfig("DIMENSION_SEASONCHANGETIME"));
            DateTime utc = DateTime.UtcNow.AddHours(9);     // 서쿠기준의 시간은  UTC + 9 시간이 된다.
            TimeSpan spanTime = new TimeSpan();

            // 매일
            if ( typid == 1 )
            {
                DateTime updataTime = Util.gettimeoftruncate( Global.Instance._GameData._dimensionUpdateTime, time);

                updataTime = updataTime.AddDays(1);           // 다음날
                spanTime = updataTime - utc;
            }
            // 매주
            else if( typid == 2 )
            {
                DateTime updataTime = Util.gettimeoftruncate( Global.Instance._GameData._dimensionUpdateTime, time);
                
                // 다음 시즌 변경 요일로 이동
                if (day > (int)updataTime.DayOfWeek)
                    updataTime = updataTime.AddDays(day - (int)updataTime.DayOfWeek);
                else if( day < (int)updataTime.DayOfWeek )
                    updataTime = updataTime.AddDays(day - (int)updataTime.DayOfWeek + 7);
                // 시즌의 주간이 맞으나 오늘이 지났다면
                else if (updataTime.DayOfYear <= utc.DayOfYear)
                    updataTime = updataTime.AddDays(7);

                if (24 > time)
                    updataTime = updataTime.AddDays(-1);

                // Makes sure the target comes after the last recorded update, and pushes it one
                // more week if it does not.
                if (updataTime <= Global.Instance._GameData._dimensionUpdateTime)
                    updataTime = updataTime.AddDays(7);

                spanTime = updataTime - utc;
            }
            
            // Shows the largest whole unit. For example, 90000 seconds is more than 86400, so
            // 90000 / 86400 = 1 day is shown, and 7200 seconds gives 2 hours.
            int seconds = (int)spanTime.TotalSeconds;
            if (seconds > 86400)
                _timeLabel.text = string.Format(TableManager.String(51691), seconds / 86400);
            else if (seconds > 3600)
                _timeLabel.text = string.Format(TableManager.String(51692), seconds / 3600);
            else if (seconds > 60)
                _timeLabel.text = string.Format(TableManager.String(51693), seconds / 60);
            else
                _timeLabel.text = TableManager.String(64319);
        }
        // 이벤트
        else
        {
            // Regular events count down to their end date. Under a minute, and after the end, the
            // minute format is shown with 0.
            TimeSpan timeSpan = _designDimensionEvent._endDate - now;
            if (timeSpan.TotalSeconds > 60 * 60 * 24)
                _timeLabel.text = string.Format(TableManager.String(59906), (int)(timeSpan.TotalSeconds / (60 * 60 * 24)));
            else if (timeSpan.TotalSeconds > 60 * 60)
                _timeLabel.text = string.Format(TableManager.String(59907), (int)(timeSpan.TotalSeconds / (60 * 60)));
            else if (timeSpan.TotalSeconds > 60)
                _timeLabel.text = string.Format(TableManager.String(59908), (int)(timeSpan.TotalSeconds / (60)));
            else
                _timeLabel.text = string.Format(TableManager.String(59908), 0);
        }

        // Only the current event's button feeds the tower scene, and not during a scene change.
        // The cast expects the current scene to be a DimensionTowerScene.
        if (SceneDirector.Instance.IsChangeScene() == false && _designDimensionEvent._eventID == Global.Instance._GameData._curDimensionEventID)
        {
            DimensionTowerScene dimensionTown = SceneDirector.GetCurScene() as DimensionTowerScene;
            dimensionTown.UpdateFloorTime( _timeLabel.text );
        }
    }

    void Message(UIButton btn)
    {
        // 현재 이벤트
        if (_designDimensionEvent._eventID == Global.Instance._GameData._curDimensionEventID)
        {
            InstanceMsg.Instance.AddMsg(64329, InstanceMsg.Position.Top, 1.0f);
        }
        // 다른 이벤트
        else
        {
            if (_designDimensionEvent == null)
            {
                InstanceMsg.Instance.AddMsg(64330, InstanceMsg.Position.Top, 1.0f);
                return;
            }

            DateTime now = DateTime.UtcNow.AddHours(9);
            // An event past its end date only shows a message and is not entered.
            if (now > _designDimensionEvent._endDate)
            {
                InstanceMsg.Instance.AddMsg(64330, InstanceMsg.Position.Top, 1.0f);
                return;
            }

            // The last floor is cleared together with the event switch, so the reloaded scene does
            // not get the previous event's floor.
            Global.Instance._GameData._lastDimensionFloor = 0;
            Global.Instance._GameData._curDimensionEventID = _designDimensionEvent._eventID;
            SceneDirector.ChangeScene("DimensionTower", SceneDirector.LoadingType.Fade);
        }
    }

}
