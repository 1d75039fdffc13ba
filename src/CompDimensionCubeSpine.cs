/*
 * Shows one day-of-week cube as a Spine skeleton that the caller places at one of five slots,
 * numbered 1 to 5, and moves between them. InitDimensionCube must run first: it builds the
 * skeleton and the render-queue link, and creates the disabled position and scale tweens that the
 * other methods use. SetPosition snaps the cube to a slot. MovePosition tweens it one slot left or
 * right, wrapping around. Slot 1 plays "in" and then loops "idle", while the other slots play or
 * hold "out". The "block_in" and "block_out" events in the Spine animation reach the caller's
 * delegate together with the cube's day.
 */
using System;
using UnityEngine;
using Spine.Unity;
using Spine;

public class CompDimensionCubeSpine : MonoBehaviour
{
    public enum MoveEvent
    {
        Block_In,
        Block_Out
    }

    public delegate void CubeAnimationDelegate (MoveEvent moveEvent, DayOfWeek dayOfWeek);

    /// <summary>
    /// Receives the Block_In and Block_Out notifications. It may be null, in which case the events
    /// are dropped.
    /// </summary>
    CubeAnimationDelegate _callback;

    /// <summary>
    /// Current slot, from 1 to 5. MovePosition wraps it at both ends.
    /// </summary>
    int _curPos = 0;
    DayOfWeek _dayOfWeek = DayOfWeek.Monday;

    SkeletonAnimation _skeletonAnimation;
    TargetRenderQChanger _targetRenderQ;

    TweenPosition _tweenPosition;
    TweenScale _tweenScale;

    public void InitDimensionCube (int initPos, DayOfWeek dayOfWeek,
                                    UITexture target,
                                   CubeAnimationDelegate callBack)
    {
        _dayOfWeek = dayOfWeek;
        _callback = callBack;

        GameObject prefabObject = ResManager.GetObject ("DimensionCube/", "Prefab_DimensionCubeSpine");
        _skeletonAnimation = NGUITools.AddChild (gameObject, prefabObject).GetComponent<SkeletonAnimation> ();
        SkeletonDataAsset skeletonData = ResManager.GetSkeletonDataAsset ("DimensionCube/", "DimensionCubeSpine_SkeletonData");

        // The skin name is the day's enum value as two digits, for example Wednesday (3) gives
        // "03".
        string initSkinName = string.Format ("{0:00}", (int)_dayOfWeek);

        _skeletonAnimation.initialSkinName = initSkinName;
        _skeletonAnimation.skeletonDataAsset = skeletonData;
        _skeletonAnimation.Initialize (true);
        // Both handlers are attached once, here. Calling InitDimensionCube again on the same
        // object would add another skeleton child and attach handlers to that one as well.
        _skeletonAnimation.state.Complete += CompleteAnimation;
        _skeletonAnimation.state.Event += EventCallBack;

        RenderQChanger renderQChanger = _skeletonAnimation.gameObject.GetComponent<RenderQChanger> ();
        renderQChanger.InitRenderQueue ();

        _targetRenderQ = _skeletonAnimation.gameObject.GetComponent<TargetRenderQChanger> ();
        _targetRenderQ.SetTarget (target, 1);

        // SetPosition needs _skeletonAnimation and _targetRenderQ, so it must run after they are
        // assigned above. It does not touch the tweens created below.
        SetPosition (initPos);

        // The tweens start disabled so nothing moves until MovePosition sets from/to and plays
        // them. Position and scale share the same 0.5 s ease so they stay in step.
        _tweenPosition = gameObject.AddComponent<TweenPosition> ();
        _tweenPosition.style = UITweener.Style.Once;
        _tweenPosition.duration = 0.5f;
        _tweenPosition.method = UITweener.Method.EaseInOut;
        _tweenPosition.enabled = false;

        _tweenScale = gameObject.AddComponent<TweenScale> ();
        _tweenScale.style = UITweener.Style.Once;
        _tweenScale.duration = 0.5f;
        _tweenScale.method = UITweener.Method.EaseInOut;
        _tweenScale.enabled = false;
    }

    public void SetPosition (int pos)
    {
        _curPos = pos;

        transform.localPosition = DimensionCubeScene.GetCubePos (_curPos);
        transform.localScale = DimensionCubeScene.GetCubeScale (_curPos);

        // The track is cleared first so the new animation starts fresh rather than blending from
        // whatever was playing.
        _skeletonAnimation.state.ClearTrack (0);
        if (_curPos == 1) {
            _targetRenderQ.ChangeRenderQ (2);

            _skeletonAnimation.state.SetAnimation (0, "in", false);
        } else {
            _targetRenderQ.ChangeRenderQ (1);

            _skeletonAnimation.state.SetAnimation (0, "out", false);

            // For any slot other than 1, the "out" animation is jumped to its end, so the cube
            // shows the final "out" pose at once instead of playing it.
            TrackEntry trackEntry = _skeletonAnimation.state.GetCurrent (0);
            trackEntry.TrackTime = trackEntry.AnimationEnd - trackEntry.AnimationStart;
        }
    }

    public void MovePosition (bool isLeft)
    {
        int movePos = _curPos;

        // The slots cycle from 1 to 5. Going left from 1 gives 0, which becomes Friday (5). Going
        // right from 5 gives 6, which becomes Monday (1).
        if (isLeft) {
            movePos--;
            if (movePos <= 0) {
                movePos = (int)DayOfWeek.Friday;
            }
        } else {
            movePos++;
            if (movePos > (int)DayOfWeek.Friday) {
                movePos = (int)DayOfWeek.Monday;
            }
        }

        // Both tweens start from the current slot's pose, and ResetToBeginning rewinds them, so a
        // move started mid-tween jumps to the old slot's pose first.
        _tweenPosition.from = DimensionCubeScene.GetCubePos (_curPos);
        _tweenPosition.to = DimensionCubeScene.GetCubePos (movePos);
        _tweenPosition.ResetToBeginning ();
        _tweenPosition.PlayForward ();

        _tweenScale.from = DimensionCubeScene.GetCubeScale (_curPos);
        _tweenScale.to = DimensionCubeScene.GetCubeScale (movePos);
        _tweenScale.ResetToBeginning ();
        _tweenScale.PlayForward ();

        // Animation change
        if (_curPos == 1) {
            // One step from slot 1 lands on 2 or 5, so leaving slot 1 switches to "out". This
            // "out" plays in full, unlike the snap in SetPosition.
            if (movePos == 2 || movePos == 5) {
                _targetRenderQ.ChangeRenderQ (1);
                _skeletonAnimation.state.ClearTrack (0);
                _skeletonAnimation.state.SetAnimation (0, "out", false);
            }
        } else {
            // Entering slot 1 from any slot plays "in". Moves between two non-front slots keep the
            // held "out" pose and only tween.
            if (movePos == 1) {
                _targetRenderQ.ChangeRenderQ (2);
                _skeletonAnimation.state.ClearTrack (0);
                _skeletonAnimation.state.SetAnimation (0, "in", false);
            }
        }

        // _curPos is updated last because the tween starting points and the animation choice above
        // both compare against the old slot.
        _curPos = movePos;
    }

    // Animation Event
    public void CompleteAnimation (TrackEntry trackEntry)
    {
        // When "in" finishes, the switch to looping "idle" is deferred through Invoke, so the
        // track is replaced outside the AnimationState Complete callback rather than inside it.
        // When "out" finishes, the last frame is left showing.
        if (trackEntry.Animation.Name.Equals ("in")) {
            Invoke ("ChangeIdle", 0f);
        } else if (trackEntry.Animation.Name.Equals ("out")) {
        }
    }

    void ChangeIdle ()
    {
        _skeletonAnimation.state.ClearTrack (0);
        _skeletonAnimation.state.SetAnimation (0, "idle", true);
    }

    void EventCallBack (TrackEntry trackEntry, Spine.Event e)
    {
        // The event names come from the Spine animation data. Any other event is ignored.
        if (e.Data.Name.Equals ("block_in")) {
            if (_callback != null) {
                _callback (MoveEvent.Block_In, _dayOfWeek);
            }
        } else if (e.Data.Name.Equals ("block_out")) {
            if (_callback != null) {
                _callback (MoveEvent.Block_Out, _dayOfWeek);
            }
        }
    }
}
