/*
 * Drives a Spine timer that shows progress through the current turn. InitScheduleTimer builds the
 * timer prefab and loops idle on track 0. SetScheduleTimer plays dead once on track 2, then on a
 * zero-delay Invoke switches to a looping play animation on track 1, started at the given offset.
 */
using UnityEngine;
using Spine.Unity;

public class ScheduleTimer : MonoBehaviour
{
    private GameObject _timer;
    private SkeletonAnimation _timerSpine;

    private float _startTime;
    private bool _isInit;

    public void InitScheduleTimer(UIWidget target)
    {
        GameObject timerObj = ResManager.GetObject("Common/Timer/", "Prefab_Timer");

        _timer = NGUITools.AddChild(gameObject, timerObj);
        _timer.transform.localPosition = new Vector3(-578, 314, 0);
        _timer.name = "TimerSpine";

        TargetRenderQChanger change = _timer.GetComponent<TargetRenderQChanger>();
        change._mode = TargetRenderQChanger.Mode.Change;
        change.SetTarget(target, -2);

        _timerSpine = _timer.GetComponent<SkeletonAnimation>();

        // The DESCENT config value must parse as an integer; 1 selects the fallen skin, and any
        // other value the normal skin.
        bool isEspeditionLevelDescent = int.Parse(TableManager.GameConfig("DESCENT")) == 1 ? true : false;
        if(isEspeditionLevelDescent)
        {
            _timerSpine.initialSkinName = "fallen";
        }
        else
        {
            _timerSpine.initialSkinName = "normal";
        }

        _timerSpine.Initialize(true);

        _timerSpine.state.ClearTrack(0);
        _timerSpine.state.SetAnimation(0, "idle", true);

        _isInit = true;
        SetScheduleTimer(0);
    }

    public void SetScheduleTimer(float time)
    {
        if (_isInit == false)
            return;

        _startTime = time;

        _timerSpine.state.ClearTrack(1);
        _timerSpine.state.SetAnimation(2, "dead", false);

        // Cancels a StartTimer still pending from an earlier call, so only the latest offset is
        // applied.
        CancelInvoke();
        Invoke("StartTimer", 0);
    }

    void StartTimer()
    {
        _timerSpine.state.ClearTrack(2);
        _timerSpine.state.SetAnimation(1, "play", true);

        var entry = _timerSpine.state.GetCurrent(1);
        // Starts the loop part-way through; an offset of 30 skips the first 30 seconds of play.
        entry.TrackTime = _startTime;
    }
}
