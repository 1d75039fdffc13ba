/*
 * Drives the world map screen. Awake caches the map's transforms, registers every CompWorld in a
 * dictionary keyed by world id, and sets up the town, dimension gate and other-world portal. It
 * also restores the saved pan position and zoom unless an expedition is active. The public Update
 * and Open methods take a world id, or -1 for all, look the CompWorld up in that dictionary and
 * skip unknown ids. Each frame refreshes the town report badge and limits suppressor recalculation
 * requests to one per minute, and Message handles button presses by button name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldManager : MonoBehaviour
{
    /// <summary>
    /// ResetWorldPosition moves the world back to this position; it starts as the scene's layout
    /// position and may be replaced by SetWorldPosition before that runs.
    /// </summary>
    private Vector3 _worldResetPosition;
    private Transform _worldRoot;
    private Transform _world;
    private Transform _townReport;
    private GameObject _townReportProgress;
    private UISprite _townReportProgressSprite;
    private GameObject _townReportComplete;

    /// <summary>
    /// Maps each world id to its map component; SetupWorld fills it once, and every per-world
    /// lookup goes through it.
    /// </summary>
    private Dictionary<int, CompWorld> _dicCompWorldList = new Dictionary<int, CompWorld>();
    private CompTown _compTown;
    private CompDimension _compDimension;
    private CompGoOtherWorld _compGoOtherWorld;

    /// <summary>
    /// World ids queued for an open effect; OpenEffect plays and then clears them after the intro
    /// delay.
    /// </summary>
    public List<int> _opeenEffectList = new List<int>();
    /// <summary>
    /// Set by the first UpdateReport call; from then on Update refreshes the report every frame.
    /// </summary>
    private bool isReportInit = false;

    //마지막으로 요청한 음영지대 갱신 시간
    private int prevSuppressorCheckSeconds = -1;

    public WorldManager()
    {

    }

    void Awake()
    {
        // InitWorld must run first: it copies the layout position into _worldResetPosition, which
        // a saved position then overwrites before the delayed ResetWorldPosition applies it.
        InitWorld();

        // 원정대 일때는 기존 최근 위치/스케일 값을 덮어쓰지 않은다. 그래서 원정대 일때는 조건 체크
        if ( !Global.Instance._GameData._expeditionInfo._isExpedition && 
            Global.Instance._GameData._lastWorldPos != Vector3.zero)
        {
            // A saved position of exactly zero counts as none, so the layout position is kept.
            SetWorldPosition(Global.Instance._GameData._lastWorldPos);
        }

        // 원정대 일때는 기존 최근 위치/스케일 값을 덮어쓰지 않은다. 그래서 원정대 일때는 조건 체크
        if ( !Global.Instance._GameData._expeditionInfo._isExpedition && Global.Instance._GameData._lastWorldScale > 0f)
        {
            // A saved scale of zero or less counts as none, so the current zoom is kept.
            SetWorldScale(Global.Instance._GameData._lastWorldScale);
        }
    }

    void Update()
    {

        if (isReportInit)
        {
            UpdateReport();
        }

        // Runs every frame; RequestUpdateSuppressor itself limits requests to one every 60
        // seconds.
        RequestUpdateSuppressor();
    }

    /// <summary>
    /// Transforms are cached before SetupWorld and UpdateReport use them; the two Invoke calls run
    /// later, ResetWorldPosition at 0.1 s and OpenEffect at 0.4 s.
    /// </summary>
    public void InitWorld()
    {
        _worldRoot = transform.Find("WorldRoot");
        _world = _worldRoot.Find("World");
        // Captured before any saved position is applied, so a fresh map resets to its layout
        // position.
        _worldResetPosition = _world.transform.localPosition;

        _townReport = _world.Find("Town").Find("Report");
        _townReportProgress = _townReport.Find("Progress").gameObject;
        _townReportProgressSprite = _townReportProgress.transform.Find("Foreground").GetComponent<UISprite>();
        _townReportComplete = _townReport.Find("Complete").gameObject;

        // Passes this component and the method name "Message" for buttons under the world object.
        SceneDirector.BuildButtonMessage(_world.gameObject, this, "Message");

        SetupWorld();
        UpdateReport();

        // Worldmap을 선택한후 대륙지정 위치로 시점 이동 시점을 연출하고 플레이어 클릭을 허용하여 그뒤에 이팩트를 재생을 한다
        Invoke("OpenEffect", 0.4f);
        // 대륙지정 위치 시점 이동 연출 후 PinchZoom스크립트의 transform.localPosition을 변경하는 대륙지정 연출 동작 방지하기 위해 다른 스크립트 enabled로 연출효과
        Invoke("ResetWorldPosition", 0.1f);
    }

    /// <summary>
    /// Turns PinchZoom and ScrollItem on and moves the world to _worldResetPosition; this is how a
    /// position passed to SetWorldPosition takes effect.
    /// </summary>
    private void ResetWorldPosition()
    {
        _world.GetComponent<PinchZoom>().enabled = true;
        _world.GetComponent<ScrollItem>().enabled = true;

        _world.transform.localPosition = _worldResetPosition;
    }

    /// <summary>
    /// Dispatches on the pressed button's name; names not listed here are ignored.
    /// </summary>
    private void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Town"))
        {
            SceneDirector.ChangeScene("Town", SceneDirector.LoadingType.Fade);
        }
        else if (btn.gameObject.name.Equals("Report"))
        {
            // 원정대 중에는 리포트를 만들 수 없다.
            if (Global.Instance._GameData._expeditionInfo._isExpedition)
            {
                InstanceMsg.Instance.AddMsg(60485, InstanceMsg.Position.Top, 1f);
                return;
            }

            // 가방이 가득찬 경우, 팝업 
            if (Global.Instance._GameData.isItemFull())
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53521), InstanceMsg.Position.Center, 1f);
                return;
            }

            WWWReportTown.isTownChange = false;
            WWWReportTown www = WebConnector.Instance.Add<WWWReportTown>();
            www._reqButton = btn;
            www.Req();
        }
        else if (btn.gameObject.name.Equals("OpenDimension"))
        {
            // Sends only the first unfinished tutorial, tower before cube; once both are complete
            // the button does nothing.
            if (!Tutorial.IsTutorialComplete(DesignTutorial.Group.DimensionTower_Open))
            {
                Tutorial.SendTutorial(DesignTutorial.Group.DimensionTower_Open);
            }
            else if (!Tutorial.IsTutorialComplete(DesignTutorial.Group.DimensionCube_Open))
            {
                Tutorial.SendTutorial(DesignTutorial.Group.DimensionCube_Open);
            }
        }
        else if (btn.gameObject.name.Equals("Dimension"))
        {
            PopupDimensionEntrance dimensionPopup = PopupManager.Instance.Show<PopupDimensionEntrance>(PopupManager.PopupType.DimensionEntrance);
            dimensionPopup.InitPopup();
        }
        else if (btn.gameObject.name.Equals("OpenGoOtherWorld"))
        {
            Tutorial.SendTutorial(DesignTutorial.Group.GoOtherWorld_Open);
        }
        else if (btn.gameObject.name.Equals("GoOtherWorld"))
        {
            // During an expedition the press is ignored without any message.
            if (Global.Instance._GameData._expeditionInfo._isExpedition)
                return;

            PopupWorldMap worldMapPopup = PopupManager.Instance.Show<PopupWorldMap>(PopupManager.PopupType.WorldMap, Define.PopupAnimation.None);
            worldMapPopup.InitPopup();
        }
    }

    /// <summary>
    /// Returns a new list of the registered world ids in dictionary enumeration order, so callers
    /// may change it freely.
    /// </summary>
    public List<int> GetCompWorldList()
    {
        List<int> world = new List<int>();
        foreach (int key in _dicCompWorldList.Keys)
        {
            world.Add(key);
        }
        return world;
    }
    /// <summary>
    /// Every CompWorld is registered even when InitIntersects returns false, in which case InitArea
    /// is skipped; two components with the same _worldID make Dictionary.Add throw. The dimension
    /// and portal searches pass true, so components on inactive objects are found as well.
    /// </summary>
    private void SetupWorld()
    {
        // 타운 초기화
        _compTown = _world.gameObject.GetComponentInChildren<CompTown>();
        _compTown.InitTown(_worldRoot.Find("Ray").gameObject);

        // 월드 초기화
        CompWorld[] worlds = _world.gameObject.GetComponentsInChildren<CompWorld>();
        for (int i = 0; i < worlds.Length; ++i)
        {
            if (worlds[i].InitIntersects())
                worlds[i].InitArea();

            _dicCompWorldList.Add(worlds[i]._worldID, worlds[i]);
        }

        // 차원문 초기화
        _compDimension = _world.gameObject.GetComponentInChildren<CompDimension>(true);
        _compDimension.InitDimension();

        // 다른 세계 이동 초기화
        _compGoOtherWorld = _world.gameObject.GetComponentInChildren<CompGoOtherWorld>(true);
        _compGoOtherWorld.InitGoOtherWorld();
    }

    /// <summary>
    /// Plays each queued world's open effect once and then empties the queue; ids without a map
    /// component are dropped.
    /// </summary>
    public void OpenEffect()
    {

        if (_opeenEffectList.Count == 0)
            return;

        CompWorld comp = null;

        foreach (int worldID in _opeenEffectList)
        {
            if (_dicCompWorldList.TryGetValue(worldID, out comp))
            {
                comp.OpenEffect();
            }
        }

        _opeenEffectList.Clear();
    }

    /// <summary>
    /// Unlike OpenEffect, this plays at once for a single world and uses no queue.
    /// </summary>
    public void OpenRegionEffect(int worldID)
    {
        CompWorld comp = null;

        if (_dicCompWorldList.TryGetValue(worldID, out comp))
        {
            comp.OpenRegionEffect();
        }
    }

    /// <summary>
    /// Zoom is uniform, so the x scale stands for it; returns 0 before InitWorld has found the
    /// world.
    /// </summary>
    public float GetWorldScale()
    {
        if (_world == null)
            return 0f;

        return _world.localScale.x;
    }

    public void SetWorldScale(float scale)
    {
        if (_world == null)
            return;

        // z stays at 1, so only the map plane is scaled; for example 1.5 gives (1.5, 1.5, 1).
        _world.localScale = new Vector3(scale, scale, 1f);
    }

    public Vector3 GetWorldPosition()
    {
        if (_world == null)
            return Vector3.zero;

        return _world.localPosition;
    }

    /// <summary>
    /// Does not move the world right away; it only replaces the reset position, which is applied
    /// when ResetWorldPosition runs.
    /// </summary>
    public void SetWorldPosition(Vector3 pos)
    {
        _worldResetPosition = pos;
    }

    /// <summary>
    /// Elapsed turns are the scheduler's total minus the town state's total. The badge appears only
    /// outside an expedition, once at least REPORT_MAKETURN turns have passed, and with at least
    /// one dungeon. It reads as complete from REPORT_MAXTURN turns on and otherwise shows a
    /// progress bar. Both config values go through int.Parse, which throws on non-numeric text.
    /// </summary>
    public void UpdateReport()
    {
        long remainTotalTurnCount = Scheduler.Instance._data._totalTurn - Global.Instance._GameData._inventory.GetTownState()._totalTurn;
        int makeReportRemainTurn = int.Parse(TableManager.Instance.GetGameConfig("REPORT_MAKETURN"));
        if (!Global.Instance._GameData._expeditionInfo._isExpedition && makeReportRemainTurn <= remainTotalTurnCount && 0 < Global.Instance.GetInventory().GetDungeonCount())
        {
            int totalReportTurnCount = int.Parse(TableManager.Instance.GetGameConfig("REPORT_MAXTURN"));
            // Each SetActive is guarded so that it runs only on frames where the state actually
            // changes.
            if (!_townReport.gameObject.activeSelf)
                _townReport.gameObject.SetActive(true);

            if (remainTotalTurnCount >= totalReportTurnCount)
            {
                if (!_townReportComplete.activeSelf)
                    _townReportComplete.SetActive(true);
                if (_townReportProgress.activeSelf)
                    _townReportProgress.SetActive(false);
            }
            else
            {
                if (_townReportComplete.activeSelf)
                    _townReportComplete.SetActive(false);
                if (!_townReportProgress.activeSelf)
                    _townReportProgress.SetActive(true);
            }

            if (_townReportProgress.activeSelf)
            {
                // The float cast comes before the division, so 30 elapsed turns against a maximum
                // of 60 gives 0.5 rather than 0; the clamps keep the fill between 0 and 1.
                float progress = (float)remainTotalTurnCount / totalReportTurnCount;
                progress = Math.Min(1f, progress);
                progress = Math.Max(0f, progress);
                _townReportProgressSprite.fillAmount = progress;
            }
        }
        else
        {
            if (_townReport.gameObject.activeSelf)
                _townReport.gameObject.SetActive(false);
        }

        isReportInit = true;
    }

    public void UpdateTownState()
    {
        _compTown.UpdateState();
        _compTown.UpdateTownNew();
        _compTown.UpdateIncome();
    }

    /// <summary>
    /// With -1, every world refreshes and the report badge is recomputed; with a single id, only
    /// that world refreshes and the badge is left alone. In both cases the search-complete tutorial
    /// markers are refreshed while that tutorial is unfinished.
    /// </summary>
    public void UpdateWorldState(int worldID = -1)
    {
        if (worldID == -1)
        {
            foreach (KeyValuePair<int, CompWorld> list in _dicCompWorldList)
            {
                list.Value.UpdateWorldInfo();
            }

            UpdateReport();
        }
        else
        {
            CompWorld comp = null;
            if (_dicCompWorldList.TryGetValue(worldID, out comp))
            {
                comp.UpdateWorldInfo();
            }
        }

        if (!Tutorial.IsTutorialComplete(DesignTutorial.Group.SearchComplete))
        {
            UpdateSearchCompleteTutorial();
        }
	}

    /// <summary>
    /// Refreshes only worlds whose world data has a dungeon index above 0; other worlds and unknown
    /// ids are left unchanged.
    /// </summary>
    public void UpdateWorldDungeonState(int worldID = -1) 
    {
        if (worldID == -1)
        {
            foreach (KeyValuePair<int, CompWorld> list in _dicCompWorldList)
            {
                if (list.Value._world != null && 0 < list.Value._world._dungeonIdx) {
                    list.Value.UpdateWorldInfo();
                }
            }
        }
        else
        {
            CompWorld comp = null;
            if (_dicCompWorldList.TryGetValue(worldID, out comp))
            {
                if(comp._world != null && 0 < comp._world._dungeonIdx) {
                    comp.UpdateWorldInfo();
                }
            }
        }
    }

    /// <summary>
    /// Returns null for an id with no map component.
    /// </summary>
    public CompWorld FindCompWorld(int worldID)
    {
        CompWorld comp = null;
        _dicCompWorldList.TryGetValue(worldID, out comp);
        return comp;
    }

    /// <summary>
    /// This method and the essence forwarders below do nothing when the id has no map component.
    /// </summary>
    public void UpdateWorldEssenceState(int worldID)
    {
                    
        CompWorld comp = null;
        if (_dicCompWorldList.TryGetValue(worldID, out comp))
        {
            comp.UpdateEssenceState();
        }
    }

    public void UpdateWorldEventEssenceState(int worldID)
    {
        CompWorld comp = null;
        if (_dicCompWorldList.TryGetValue(worldID, out comp))
        {
            comp.UpdateEventEssence();
        }
    }



    public void AddNewEssenceProduction(int worldId, int itemID, long count)
    {
        CompWorld comp = null;
        if (_dicCompWorldList.TryGetValue(worldId, out comp))
        {
            comp.AddNewEssenceProduction(itemID, count); 
        }
    }


    public void AddWorldEssenceGetFx( int worldID, long getEssence )
    {     
        CompWorld comp = null;
        if (_dicCompWorldList.TryGetValue(worldID, out comp))
        {
            comp.AddEssenceGetFx(getEssence);
        }
    }

    public void AddWorldEssenceDefenceGetFx(int worldID, int nCount, int nGetMoney)
    {
        CompWorld comp = null;
        if (_dicCompWorldList.TryGetValue(worldID, out comp))
        {
            comp.AddEssenceDefenceGetFx(nCount, nGetMoney);
        }
    }

    /// <summary>
    /// Refreshes essence only where the world data shows a found essence and the current user is
    /// its last owner.
    /// </summary>
    public void UpdateWorldEssence(int worldID = -1)
    {
        if (worldID == -1)
        {
            foreach (KeyValuePair<int, CompWorld> list in _dicCompWorldList)
            {
                if (list.Value._world != null && 0 < list.Value._world._findEssenceIdx && Global.Instance._GameData._userId == list.Value._world._findEssenceLastOwner)
                {
                    list.Value.UpdateEssence();
                }
            }
        }
        else
        {
            CompWorld comp = null;
            if (_dicCompWorldList.TryGetValue(worldID, out comp))
            {
                if (comp._world != null && 0 < comp._world._findEssenceIdx && Global.Instance._GameData._userId == comp._world._findEssenceLastOwner)
                {
                    comp.UpdateEssence();
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the world, then replaces its visitor reward popups with nCount new ones. Each
    /// popup shows an equal share of nGetMoney by integer division, so 1000 over 3 shows "+333" on
    /// each. With nCount of 0 the loop never runs, so no division happens.
    /// </summary>
    public void UpdateDungeonExpedition(int worldID, int nCount, int nGetMoney)
    {
        CompWorld comp = null;
        if (_dicCompWorldList.TryGetValue(worldID, out comp))
        {     
            comp.UpdateWorldInfo();

            // A world uses either a Dungeon or a Fortress under DungeonPosition; if neither
            // exists, the method returns before the old rewards are cleared.
            Transform dungeonRoot = comp.transform.Find("DungeonPosition").Find("Dungeon");
            if (null == dungeonRoot)
                dungeonRoot = comp.transform.Find("DungeonPosition").Find("Fortress");

            if (null == dungeonRoot)
                return;

            Transform rewardRoot = dungeonRoot.Find("Dungeon").Find("VisitorRewardPosition");
            Util.RemoveChild(rewardRoot, true);

            for (int i = 0; i < nCount; ++i)
            {
                GameObject rewardObj = NGUITools.AddChild(rewardRoot.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ExpeditionVisitorReward"));
                // Moved from the reward position to the world component's transform, so the popup
                // is no longer a child of rewardRoot; EndAni destroys it later.
                rewardObj.transform.parent = comp.transform;
                UILabel rewardLabel = rewardObj.transform.Find("Reward").Find("Label").GetComponent<UILabel>();
                rewardLabel.text = string.Format("+{0:N0}", (nGetMoney / nCount));

                AnimationSequence aniSeq = rewardObj.transform.Find("Reward").gameObject.AddComponent<AnimationSequence>();
                // Each popup starts 0.1 s after the previous one, so the third popup (i = 2) waits
                // 0.2 s.
                aniSeq.PlaySequence("Ani_ExpeditionVisitorReward", 0.1f * i, EndAni);
            }
        }
    }

    /// <summary>
    /// With -1, it walks the inventory's world list rather than the map dictionary and asks each
    /// mapped world with a non-zero camp id to refresh its camp state.
    /// </summary>
    public void UpdateWorldCamp(int worldID = -1)
    {
        CompWorld comp = null;
        if (worldID == -1)
        {
            List<World> worldInfoList = Global.Instance.GetInventory().GetWorldList();
            foreach (World world in worldInfoList)
            {
                if (world._campId == 0)
                    continue;

                if (_dicCompWorldList.TryGetValue(world._worldId, out comp))
                {
                    comp.RequestUpdateCampState();
                }
            }
        }
        else
        {
            if (_dicCompWorldList.TryGetValue(worldID, out comp))
            {
                comp.RequestUpdateCampState();
            }
        }
    }

    /// <summary>
    /// The sequence sits on the popup's Reward child, so its parent is the whole popup, and that is
    /// what gets destroyed.
    /// </summary>
    private void EndAni(GameObject obj)
    {
        Destroy(obj.transform.parent.gameObject);
    }

    /// <summary>
    /// Shows each mapped dungeon's tutorial marker until the Dungeon tutorial is complete and hides
    /// it afterwards; worlds not yet initialised are skipped.
    /// </summary>
    public void UpdateDungeonTutorial()
    {
		bool complete = Tutorial.IsTutorialComplete(DesignTutorial.Group.Dungeon);

        List<Dungeon> dungeonList = Global.Instance.GetInventory().getDungeonList();

        CompWorld compWorld = null;
        GameObject rootObj = null;

        foreach (Dungeon dungeon in dungeonList)
        {
            // FindCompWorld returns null for an unknown id, so dungeons whose world is not on the
            // map are skipped.
            compWorld = FindCompWorld(dungeon._worldId);
            if (compWorld == null || !compWorld.IsInitialize())
                continue;

            rootObj = compWorld.GetDungeonRoot();

            rootObj.transform.Find("Dungeon").Find("Tutorial").gameObject.SetActive(!complete);
        }
    }

    /// <summary>
    /// Outside an expedition, this first hides both search tutorial markers on every initialised
    /// world. While the tutorial is unfinished, it then shows them again only on worlds that have
    /// world data, a character index above 0, and left turns of 0 or less.
    /// </summary>
    public void UpdateSearchCompleteTutorial()
    {
        if (Global.Instance._GameData._expeditionInfo._isExpedition)
            return;


		bool complete = Tutorial.IsTutorialComplete(DesignTutorial.Group.SearchComplete);

        GameObject rootObj = null;
        GameObject tutorialObj = null;
        GameObject tutorialObj2 = null;

        foreach (KeyValuePair<int, CompWorld> compWorld in _dicCompWorldList)
        {
            if(!compWorld.Value.IsInitialize())
                continue;

            rootObj = compWorld.Value.GetETCRoot();

            tutorialObj = rootObj.transform.Find("SearchCharacter").Find("Searching").Find("Tutorial").gameObject;
            tutorialObj.SetActive(false);
            tutorialObj2 = rootObj.transform.Find("Monster&Search").Find("Searching").Find("Tutorial").gameObject;
            tutorialObj2.SetActive(false);

            if (complete)
                continue;

            if (compWorld.Value.GetWorld() == null)
                continue;

            long id = compWorld.Value.GetWorld()._charIdx;
            if (id > 0)
            {
                int leftTurn = compWorld.Value.GetLeftTurn();
                if (leftTurn > 0)
                    continue;
            }
            else
                continue;

          

            tutorialObj.SetActive(true);
            tutorialObj2.SetActive(true);
        }

    }

    /// <summary>
    /// Shows the monster defence marker on every initialised world while that tutorial is
    /// unfinished and hides it once the tutorial is complete; during an expedition nothing changes.
    /// </summary>
    public void UpdateMonsterDefenseTutorial()
    {
        if (Global.Instance._GameData._expeditionInfo._isExpedition)
            return;

        bool complete = Tutorial.IsTutorialComplete(DesignTutorial.Group.MonsterDefense);

        GameObject rootObj = null;
        GameObject tutorialObj = null;

        foreach (KeyValuePair<int, CompWorld> compWorld in _dicCompWorldList)
        {
            if(!compWorld.Value.IsInitialize())
                continue;

            rootObj = compWorld.Value.GetETCRoot();
            tutorialObj = rootObj.transform.Find("MonsterDefense").Find("Tutorial").gameObject;
            tutorialObj.SetActive(!complete);
        }
    }


    /// <summary>
    /// This and the other dimension and portal calls below return quietly when SetupWorld found no
    /// component.
    /// </summary>
    public void UpdateDimensionState()
    {
        if (_compDimension == null)
            return;

        _compDimension.UpdateState();
    }

    public void OpenDimension(DesignTutorial.Group tutorialGroup)
    {
        if (_compDimension == null)
            return;

        _compDimension.OpenDimension(tutorialGroup);
    }

    public void OpenGoOtherWorld()
    {
        if (_compGoOtherWorld == null)
            return;

        _compGoOtherWorld.OpenGoOtherWorld();
    }

    /// <summary>
    /// Opens the search report popup only when the manager holds at least one report.
    /// </summary>
    public void UpdateSearchReport()
    {
        if (0 == Global.Instance._searchReportDataManager.Count)
            return;

        PopupSearchReport popup = PopupManager.Instance.Show<PopupSearchReport>(PopupManager.PopupType.SearchReport);
        popup.InitPopup();
    }

    public void UpdateOtherWorldNew()
    {
        if (_compGoOtherWorld == null)
            return;

        _compGoOtherWorld.UpdateOtherWorldNew();
    }

    /// <summary>
    /// Skipped during an expedition, while Global.Instance._is53591 is set, or when there are no
    /// suppressors. Time is truncated to whole seconds: a first call at 12.7 s stores 12, and the
    /// next request goes out once whole seconds reach 72.
    /// </summary>
    public void RequestUpdateSuppressor()
    {
        if (Global.Instance._GameData._expeditionInfo._isExpedition)
            return;

        if (Global.Instance._is53591) //튜토리얼 53591번에서는 음영지대 갱신 금지
            return ;

        if (Global.Instance.GetInventory().GetWorldSuppressorList().Count == 0)
            return ;
        
        // 최초 호출이거나 60초가 지난 경우는 호출 
        if (prevSuppressorCheckSeconds == -1 || 60 <= (int)Math.Truncate(Time.time) - prevSuppressorCheckSeconds)
        {
            prevSuppressorCheckSeconds = (int)Math.Truncate(Time.time);

            WWWCalcSuppressor www = WebConnector.Instance.Add<WWWCalcSuppressor>();
            www.Req();
            
        }
    }




}
