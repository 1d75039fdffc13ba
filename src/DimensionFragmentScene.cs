/*
 * Runs the fragment event world screen. InitScene resets leftover expedition flags, looks up the
 * event row for the stored event id, and instantiates the menu, top bar, trigger area and world
 * prefabs under _root. EnterScene refreshes the top bar and the inventory's new-item state, then
 * calls CheckEffect, which queues popups and region effects from shared game data for NextEffect
 * to play in order. The event-end check and AP updates both depend on the event row that InitScene
 * stored.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 차원전 월드
/// </summary>
public class DimensionFragmentScene : SceneBase
{
    /// <summary>
    /// CheckEffect adds entries in the declared order, so honor, then rewards, then region
    /// openings, then the after-scenario.
    /// </summary>
    public enum ShowEffect
    {
        HonorChange = 0,
        ShowResult = 1,
        OpenRegion = 2,
        AfterScenario = 3,
    }

    /// <summary>
    /// Static so other code can read the world trigger area without a scene reference; it holds the
    /// bounds from the most recent InitScene.
    /// </summary>
    public static Bounds _worldTriggerBounds;

    DimensionFragmentManager _dimensionFragmentManager = null;
    public DimensionFragmentGlobalMenu _globalMenu = null;
    public DimensionFragmentGlobalTop _globalTop = null;

    /// <summary>
    /// Null when the stored event id has no table row; CheckEndEventTower treats that as an ended
    /// event.
    /// </summary>
    DesignFragmentEvent _designFragmentEvent = null;

    float _updateTime = 0f;

    public List<ShowEffect> _effectList = new List<ShowEffect>();

    public override void InitScene()
    {
        InitSceneStart();

        // 혹시 모험 뱃지가 남아있을까봐 체크해줍니다.
        if (Global.Instance._GameData._expeditionInfo._isExpeditionChange)
        {
            Global.Instance._GameData._expeditionInfo._isExpeditionExit = false;
            Global.Instance._GameData._expeditionInfo._isExpeditionChange = false;
            Global.Instance._GameData._expeditionInfo._isExpedition = false;
        }

        _designFragmentEvent = TableManager.Instance.GetFragmentEvent(Global.Instance._GameData._dimensionFragmentEventID);

        // 글로벌 아떤 메뉴..
        GameObject prefabMenu = ResManager.GetObject("DimensionFragment/", "Prefab_FragmentGlobalMenu");
        GameObject objMenu = NGUITools.AddChild(_root, prefabMenu);
        objMenu.name = "GlobalMenu";
        _globalMenu = objMenu.AddComponent<DimensionFragmentGlobalMenu>();

        // 상단 UI 정보들..
        GameObject prefabTop = ResManager.GetObject("DimensionFragment/", "Prefab_FragmentGlobalTop");
        GameObject objTop = NGUITools.AddChild(_root, prefabTop);
        objTop.name = "GlobalTop";
        _globalTop = objTop.AddComponent<DimensionFragmentGlobalTop>();

        GameObject prefabTrigger = ResManager.GetObject("DimensionFragment/", "Prefab_DimensionFragmentAreaTrigger");
        GameObject objTrigger = NGUITools.AddChild(_root, prefabTrigger);
        objTrigger.name = "AreaTrigger";
        BoxCollider objCollider = objTrigger.GetComponent<BoxCollider>();
        // The bounds are read right after the trigger prefab is instantiated under _root.
        _worldTriggerBounds = objCollider.bounds;

        // 지형파트..
        GameObject prefabWorld = ResManager.GetObject("DimensionFragment/", "Prefab_DimensionFragment");
        GameObject objWorld = NGUITools.AddChild(_root, prefabWorld);
        objWorld.name = "World";
        _dimensionFragmentManager = objWorld.AddComponent<DimensionFragmentManager>();

        InitSceneEnd();
    }

    public override void EnterScene()
    {
        EnterSceneStart();

        SoundManager.Instance.PlayBGM(Sound.BGM___BG_10_Pretty_Cave_FULL_Fragment);

        UpdateTopInfo();
        Global.Instance.GetInventory().CheckNewStorage();

        // Runs after the top bar refresh, so the queued popups appear over up-to-date currency and
        // ticket info.
        CheckEffect();

        EnterSceneEnd();
    }

    public override void ExitScene()
    {
        base.ExitScene();
    }

    public override bool AndroidBackButton()
    {
        Global.Instance._GameData._otherWorldID = 0;

        // 메뉴 버튼 
        Transform trBackground = _globalMenu.transform.Find("Background");
        UIButton close = trBackground.Find("Close").GetComponent<UIButton>();
        close.onClick[0].Execute();

        return true;
    }

    void Update()
    {
        _updateTime += Time.deltaTime;

        if (Global.Instance._is53591)
        {
            return;
        }
        else
        {
            if (_updateTime > 2f)
            {
                _updateTime = 0f;
            }
        }
    }

    public void CheckNewStorage()
    {
        _globalMenu.checkNewStorage();
    }

    public void UpdateTopInfo()
    {
        _globalTop.UpdateTop();
    }

    public DimensionFragmentManager GetDimensionFragmentManager()
    {
        return _dimensionFragmentManager;
    }

    /// <summary>
    /// A pending top message id is shown once and reset to 0, and it is not part of the queue.
    /// </summary>
    void CheckEffect()
    {
        if (Global.Instance._GameData._worldMapTopInstanceMsg > 0)
        {
            InstanceMsg.Instance.AddMsg(Global.Instance._GameData._worldMapTopInstanceMsg, InstanceMsg.Position.Top);
            Global.Instance._GameData._worldMapTopInstanceMsg = 0;
        }

        if (Global.Instance._GameData._isHonorChange)
        {
            _effectList.Add(ShowEffect.HonorChange);
        }
        if (Global.Instance._GameData._dimensionFragmentRewardList.Count > 0)
        {
            _effectList.Add(ShowEffect.ShowResult);
        }
        if (Global.Instance._GameData._dimensionFragmentOpenRegionStage.Count > 0)
        {
            _effectList.Add(ShowEffect.OpenRegion);
        }
        if (Global.Instance._GameData._dimensionFragmentAfterScenario > 0)
        {
            _effectList.Add(ShowEffect.AfterScenario);
        }

        // The first queued effect runs 0.3 s after entering the scene.
        Invoke("NextEffect", 0.3f);
    }

    public static void NextShowEffect()
    {
        DimensionFragmentScene scene = SceneDirector.GetCurScene() as DimensionFragmentScene;
        if (scene != null)
        {
            scene.Invoke("NextEffect", 0.1f);
        }
    }

    /// <summary>
    /// OpenRegion and AfterScenario reschedule this method themselves after 0.2 s, while
    /// HonorChange and ShowResult wait for NextShowEffect. The delayed Invoke fires after RemoveAt
    /// below, so the next call sees the following entry.
    /// </summary>
    public void NextEffect()
    {
        if (_effectList.Count == 0) return;

        ShowEffect effect = _effectList[0];

        if (effect == ShowEffect.HonorChange)
        {
            PopupRankUp rank = PopupManager.Instance.Show<PopupRankUp>(PopupManager.PopupType.RankUp, Define.PopupAnimation.None, false);
            rank.HonorChange(Global.Instance._GameData._isFirstHonorUp);
            Global.Instance._GameData._isFirstHonorUp = false;
            Global.Instance._GameData._isHonorChange = false;
        }
        else if (effect == ShowEffect.ShowResult)
        {
            ShowResult();
        }
        else if (effect == ShowEffect.OpenRegion)
        {
            foreach (short region in Global.Instance._GameData._dimensionFragmentOpenRegionStage)
            {
                _dimensionFragmentManager.OpenRegionEffect(region);
            }

            // Cleared after playing, so the same regions are not opened again on the next visit.
            Global.Instance._GameData._dimensionFragmentOpenRegionStage.Clear();

            Invoke("NextEffect", 0.2f);
        }
        else if (effect == ShowEffect.AfterScenario)
        {
            Scenario.CheckScenario(Global.Instance._GameData._dimensionFragmentAfterScenario, 0);
            // Reset to 0 so the scenario is queued only once.
            Global.Instance._GameData._dimensionFragmentAfterScenario = 0;

            Invoke("NextEffect", 0.2f);
        }

        _effectList.RemoveAt(0);
    }

    /// <summary>
    /// Returns true and shows the end message box if the event row is missing or the end date has
    /// passed; OnEndEventTower then handles the box's button.
    /// </summary>
    public bool CheckEndEventTower()
    {
        // 이벤트 종료 체크, 루틴..
        if (_designFragmentEvent == null)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102709, OnEndEventTower);
            return true;
        }

        // Current UTC time shifted nine hours ahead; for example, 15:30 UTC is compared as 00:30
        // on the next day against _endDate.
        System.DateTime chkDate = System.DateTime.UtcNow.AddHours(9);
        if (chkDate > _designFragmentEvent._endDate)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102709, OnEndEventTower);
            return true;
        }

        return false;
    }

    public void OnEndEventTower(GameObject popupObj, UIButton btn)
    {
        // Clearing the event id before leaving means the ended event is no longer treated as
        // current.
        Global.Instance._GameData._dimensionFragmentEventID = 0;
        // 종료되었습니다. 메세지 뛰우고, 전장 화면으로 가야함
        SceneDirector.ChangeScene("World", SceneDirector.LoadingType.Fade);
        MsgBox.Instance.Close(popupObj);
    }

    public void ShowResult()
    {
        PopupDimensionRewardGet reward = PopupManager.Instance.Show<PopupDimensionRewardGet>(PopupManager.PopupType.DimensionRewardGet, Define.PopupAnimation.Open);
        reward.InitPopupFragment();
        // Cleared after the popup is set up; a non-empty list is what caused ShowResult to be
        // queued.
        Global.Instance._GameData._dimensionFragmentRewardList.Clear();
    }

    /// <summary>
    /// Copies the time and count from the first AP entry whose design id matches the event's needed
    /// item type, then refreshes the ticket display; other entries are ignored.
    /// </summary>
    public void RecvFragmentAP(List<GetDimensionPramOutPutData.DimensionAPInfo> getDimensionApList)
    {
        foreach (GetDimensionPramOutPutData.DimensionAPInfo ap in getDimensionApList)
        {
            if (ap._apDesignId == _designFragmentEvent._needItemType)
            {
                Global.Instance._GameData._dimensionFragmentAP._apTimeDouble = ap._apTimeDouble;
                // The raw value is kept, and a converted time is also stored through
                // Util.gettimeof64bit.
                Global.Instance._GameData._dimensionFragmentAP._apTime = Util.gettimeof64bit(ap._apTimeDouble);
                Global.Instance._GameData._dimensionFragmentAP._apCount = ap._apCount;
                
                _globalTop.UpdateTicket();
                break;
            }
        }
    }

    public override void InitSceneStart()
    {
        base.InitSceneStart();
    }

    public override void InitSceneEnd()
    {
        base.InitSceneEnd();
    }

    public override void EnterSceneStart()
    {
        base.EnterSceneStart();
    }

    public override void EnterSceneEnd()
    {
        base.EnterSceneEnd();
    }
}
