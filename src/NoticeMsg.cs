/*
 * Shows scrolling notice messages one at a time on a label that persists across scenes. AddNotice
 * drops duplicates and queues the rest. StartNotice shows the next notice, records its _idx so
 * later AddNotice calls reject it, and skips it if the current time lies outside its start and end
 * times. Each shown notice scrolls across twice: the tween's onFinished calls Finish, which either
 * replays the tween or moves on through EndNotice. When the queue empties, the object deactivates
 * until the next AddNotice.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoticeMsg : MonoBehaviour
{
    public static NoticeMsg _instance = null;

    const int NOTICE_SHOW_COUNT = 2;
    int _calcSize = 200;

    UILabel _msg;
    Queue<NoticeInfo> _reservationList = new Queue<NoticeInfo>();
    Queue<int> _endList = new Queue<int>();

    float _positionY;
    int _showCount;
    TweenPosition _tweenPosition;

    NoticeInfo _currentNotice;
    public static NoticeMsg Instance
    {
        get
        {
            if (_instance == null)
            {
                var prefab = ResManager.GetObject("Common/Notice/", "Prefab_NoticeMsg");
                var go = NGUITools.AddChild(null, prefab);
                go.name = "NoticeMessage";
                _instance = go.AddComponent<NoticeMsg>();
                _instance.InitNoticeMsg();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    public void InitNoticeMsg()
    {
        _msg = transform.Find("Msg").GetComponent<UILabel>();
        _tweenPosition = _msg.gameObject.GetComponent<TweenPosition>();
        _positionY = _msg.transform.localPosition.y;
        _reservationList.Clear();
        _endList.Clear();
    }

    public void AddNotice(NoticeInfo noticeInfo)
    {
        if (noticeInfo == null)
        {
            return;
        }

        // 예약된 공지에 동일 공지가 있는지 확인

        if (_reservationList.Contains(noticeInfo))
        {
            return;
        }

        // 종료된 공지에 동일 공지가 있는지 확인
        if (_endList.Contains(noticeInfo._idx))
        {
            return;
        }

        // 예약된 공지 셋팅
        _reservationList.Enqueue(noticeInfo);

        // Starts right away only when nothing is showing; otherwise EndNotice dequeues it later.
        if (_currentNotice == null)
        {
            StartNotice(_reservationList.Dequeue());
        }
    }

    void StartNotice(NoticeInfo noticeInfo)
    {
        // 종료된 공지로 셋팅
        gameObject.SetActive(true);
        _currentNotice = noticeInfo;
        _endList.Enqueue(noticeInfo._idx);
        string strMessage = noticeInfo._msg;


        // 공지 시간 체크
        System.DateTime startTime = System.Convert.ToDateTime(noticeInfo._strStartTime);
        System.DateTime endTime = System.Convert.ToDateTime(noticeInfo._strEndTime);
        // The current UTC time plus nine hours is compared with the parsed start and end strings;
        // outside that window the notice ends almost immediately.
        System.DateTime currentTime = System.DateTime.UtcNow.AddHours(9);

        if (startTime > currentTime || endTime < currentTime)
        {
            Invoke("EndNotice", 0.01f);
            return;
        }

        // Finish decrements this once per pass. 1 becomes 0 and the tween replays, then 0 becomes
        // -1 and the notice ends, which gives two passes.
        _showCount = 1;
        _msg.text = strMessage;
        _msg.SetDimensions(NOTICE_SHOW_COUNT, _msg.height);
        _msg.MakePixelPerfect();

        _tweenPosition.enabled = true;
        _tweenPosition.from = new Vector3(720, _positionY, 0);
        // The end x is -(label width) - 840, so a 300-wide label tweens from 720 to -1140.
        _tweenPosition.to = new Vector3((-_msg.width) - 640 - _calcSize, _positionY, 0);
        _tweenPosition.onFinished.Clear();

        EventDelegate ed = new EventDelegate();
        ed.Set(this, "Finish");
        _tweenPosition.onFinished.Add(ed);
        _tweenPosition.ResetToBeginning();
    }

    void EndNotice()
    {
        if (_reservationList.Count > 0)
        {
            NextNotice();
            StartNotice(_reservationList.Dequeue());
        }
        else
        {
            _currentNotice = null;
            gameObject.SetActive(false);
        }
    }

    void NextNotice()
    {
        _tweenPosition.enabled = true;
        _tweenPosition.ResetToBeginning();
    }

    void Finish()
    {
        _showCount--;
        if (_showCount < 0)
        {
            Invoke("EndNotice", 0.01f);
        }
        else
        {
            Invoke("NextNotice", 0.01f);
        }
    }
}
