/*
 * Plays a step-by-step dialogue scenario over the current scene. A lazily created singleton holds
 * one group's step table and builds one UI prefab, and each NextScenario call shows the next
 * step's text panel, character sprite or Spine skeleton, optional step prefab and overlays. Steps
 * are read from key 1 upward, and the first missing key ends the run. A tap on the ScenarioObject
 * collider advances it, polled in Update behind a lock and a short cooldown, while Skip asks for
 * confirmation first. EndScenario grants the last step's reward, calls the caller's delegate and
 * destroys the singleton, whose existence is what IsScenario reports.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scenario : MonoBehaviour
{

    #region Instance & Singleton methods
    /// <summary>
    /// Non-null exactly while a scenario object exists. RemoveScenario destroys the object and
    /// clears this field, and both IsScenario and the lazy getter depend on that reset.
    /// </summary>
    private static Scenario _instance = null;

    /// <summary>
    /// Called with the group id when a scenario finishes, but EndScenario skips it in the book
    /// replay view and in TestScene.
    /// </summary>
    public delegate void ScenarioEndDelegate(int group);
    private ScenarioEndDelegate _scenarioCallback = null;
    /// <summary>
    /// Step key into _curScenario. StartScenario sets it to 0 and NextScenario increments it before
    /// the lookup, so the first step shown is 1.
    /// </summary>
    private int _curStep;
    private int _curGroup;
    private int _curConditionID;
    /// <summary>
    /// The group's step rows keyed by step number, as returned by TableManager; null when the group
    /// has no rows.
    /// </summary>
    private Dictionary<int, DesignScenario> _curScenario;
    private BoxCollider _scenarioCollider;
    private Animation _scenarioAnimation;
    private GameObject _scenarioObject;

    /// <summary>
    /// The first access creates the object under the current scene's root, so merely reading
    /// Instance makes IsScenario return true until RemoveScenario runs.
    /// </summary>
    public static Scenario Instance
    {
        get
        {
            if (_instance == null)
            {
                var cur = SceneDirector.GetCurScene();

                GameObject go = NGUITools.AddChild(cur._root);
                go.name = "Scenario";
                _instance = go.AddComponent<Scenario>();
            }

            return _instance;
        }
    }
    #endregion

    /// <summary>
    /// Refuses during an expedition, while another scenario is running, or when the group is
    /// already complete. An open BookScenarioDetail popup lifts the completion check, so finished
    /// groups can be replayed there. Returns true only when StartScenario was actually called.
    /// </summary>
    public static bool CheckScenario(int group, int conditionID = 0, ScenarioEndDelegate del = null)
    {
        if (Global.Instance._GameData._expeditionInfo._isExpedition)
        {
            return false;
        }

        if (Scenario.IsScenario())
        {
            return false;
        }

        if (PopupManager.Instance.GetPopup(PopupManager.PopupType.BookScenarioDetail) == null)
        {
            if (IsScenarioComplete(group))
                return false;
        }

        Scenario.Instance.StartScenario(group, conditionID, del);
        return true;
    }

    /// <summary>
    /// Reports the group and condition to the server through a WWWScenario request, except in
    /// TestScene, in the book replay view, or for groups already complete.
    /// </summary>
    public static void SendScenario(int group, int conditionID)
    {
        if (SceneDirector.GetCurScene() as TestScene != null)
            return;

        if (PopupManager.Instance.GetPopup(PopupManager.PopupType.BookScenarioDetail) != null)
            return;

        if (IsScenarioComplete(group))
            return;

        var scenario = WebConnector.Instance.Add<WWWScenario>();
        scenario._inputParam._scenarioID = group;
        scenario._inputParam._conditionID = conditionID;
        scenario.Req();
    }

    /// <summary>
    /// Reads the static field directly, so unlike Instance it never creates the object.
    /// </summary>
    public static bool IsScenario()
    {
        if (_instance != null)
            return true;

        return false;
    }

    public static void RemoveScenario()
    {
        if (_instance == null)
            return;

        Destroy(_instance.gameObject);
        // Nulling the field lets the next Instance access build a fresh object instead of
        // returning the destroyed one.
        _instance = null;
    }

    public static bool IsScenarioComplete(int group)
    {
        return Global.Instance.GetInventory().IsScenarioComplete(group);
    }

    /// <summary>
    /// While true, Update ignores taps. NextScenario sets it on every step: locked when the step
    /// prefab carries a TutorialAction, unlocked otherwise.
    /// </summary>
    bool _isLock = true;
    /// <summary>
    /// Spine data and skin names of the skeleton cached under SpineRoot. Each step compares against
    /// them to decide whether the skeleton can be reused or must be rebuilt or reinitialised; empty
    /// means nothing is cached.
    /// </summary>
    string _curSpineData = string.Empty;
    string _curSkinData = string.Empty;

    /// <summary>
    /// Advancing is polled here rather than sent as a button message. Once the cooldown has run
    /// out, the end of the first touch advances only if NGUI's last raycast hit the collider named
    /// ScenarioObject.
    /// </summary>
    void Update()
    {
        if (_isLock)
            return;

        // The frame that counts the cooldown down always returns, even when it reaches zero, so
        // taps in the 0.2 seconds after a step are dropped.
        if (_touchTime > 0)
        {
            _touchTime -= Time.deltaTime;
            if (_touchTime < 0)
                _touchTime = 0;
            return;
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                if (null != UICamera.lastHit.collider && UICamera.lastHit.collider.gameObject.name.Equals("ScenarioObject"))
                    NextScenario();
            }
        }
    }

    #region Scenario progress
    /// <summary>
    /// The delegate and ids are stored and the server is notified before the table is checked, so a
    /// group with no rows is still reported and then ends on a deferred call. Otherwise the prefab
    /// is built, its buttons are routed to Message, and NextScenario shows step 1.
    /// </summary>
    public void StartScenario(int group, int conditionID, ScenarioEndDelegate del)
    {
        Tutorial.RemoveTutorial();

        if (PopupManager.Instance.GetPopup(PopupManager.PopupType.BookScenarioDetail) == null)
        {
            // Analytics are logged only outside the book replay view, keyed by group; for example,
            // group 12 logs scenario_try_12.
            AnalyticsIntegration.Instance.LogFirstTimeExperience(string.Format("scenario_try_{0}", group.ToString()));
        }

        _scenarioCallback = del;

        _curGroup = group;
        _curConditionID = conditionID;
        _curScenario = TableManager.Instance.getScenario(group);

        SendScenario(_curGroup, _curConditionID);

        if (_curScenario == null)
        {
            // Invoke looks the method up by its string name, so EndScenario must keep that exact
            // name. The delay also lets CheckScenario return true before the instance is
            // destroyed.
            Invoke("EndScenario", 0.01f);
            return;
        }

        GameObject prefab = ResManager.GetObject("Scenario/", "Prefab_Scenario");

        _scenarioObject = NGUITools.AddChild(gameObject, prefab);
        // Update recognises advance taps by this exact object name.
        _scenarioObject.name = "ScenarioObject";

        // Clicks on buttons inside the prefab reach the private Message method, which reacts only
        // to Skip.
        SceneDirector.BuildButtonMessage(_scenarioObject, this, "Message");

        _scenarioAnimation = _scenarioObject.GetComponent<Animation>();
        _scenarioCollider = _scenarioObject.GetComponent<BoxCollider>();

        _curStep = 0;

        NextScenario();
    }

    /// <summary>
    /// Tears down the previous step, advances _curStep and rebuilds every part of the prefab from
    /// the new row. That covers the text panel, character sprite or skeleton, step prefab, skip
    /// button, overlays, lock state and animation. The end of the scenario is detected here, when
    /// the next key is missing.
    /// </summary>
    public void NextScenario()
    {
        TutorialAction action = null;
        var prefabRoot = _scenarioObject.transform.Find("PrefabRoot");
        // The previous step's TutorialAction, if any, is stopped with Action(false) before its
        // prefab is destroyed further down.
        if (prefabRoot.childCount > 0)
        {
            action = prefabRoot.GetChild(0).GetComponent<TutorialAction>();
            if (action != null)
            {
                action.Action(false);
            }
        }

        _curStep++;

        DesignScenario scenario = null;
        // Steps must be contiguous: rows 1, 2 and 4 end the scenario after step 2.
        if (_curScenario.TryGetValue(_curStep, out scenario) == false)
        {
            Invoke("EndScenario", 0.01f);
            return;
        }

        UISprite skip = _scenarioObject.transform.Find("Skip").GetComponent<UISprite>();

        var leftCharacter = _scenarioObject.transform.Find("LeftCharacter");
        var rightCharacter = _scenarioObject.transform.Find("RightCharacter");
        var left = _scenarioObject.transform.Find("Left");
        var right = _scenarioObject.transform.Find("Right");
        var nothing = _scenarioObject.transform.Find("Nothing");

        var spineRoot = _scenarioObject.transform.Find("SpineRoot");

        // Everything is hidden first, so only the panels this step selects become visible.
        left.gameObject.SetActive(false);
        right.gameObject.SetActive(false);
        nothing.gameObject.SetActive(false);
        leftCharacter.gameObject.SetActive(false);
        rightCharacter.gameObject.SetActive(false);

        UILabel label = null;
        Transform desc = null;
        Transform character = null;
        // The text panel follows the speaker's side. Left and MonsterLeft use the left box; Right,
        // MonsterRight and BossRight the right box; Nothing the centre box. DescLocation None, or
        // any other position, shows no text.
        if (scenario._descLocation == DesignScenario.DescLocation.None)
        {
            desc = null;
        }
        else
        {
            if (scenario._characterPosition == DesignScenario.CharacterPosition.Left
                || scenario._characterPosition == DesignScenario.CharacterPosition.MonsterLeft)
            {
                desc = left;
            }
            else if (scenario._characterPosition == DesignScenario.CharacterPosition.Right
                || scenario._characterPosition == DesignScenario.CharacterPosition.MonsterRight
                || scenario._characterPosition == DesignScenario.CharacterPosition.BossRight)
            {
                desc = right;
            }
            else if (scenario._characterPosition == DesignScenario.CharacterPosition.Nothing)
            {
                desc = nothing;
            }
        }

        // The character holder uses the same side mapping. Nothing and unlisted positions leave it
        // null, which further down also discards the cached skeleton.
        if (scenario._characterPosition == DesignScenario.CharacterPosition.Left
            || scenario._characterPosition == DesignScenario.CharacterPosition.MonsterLeft)
        {
            character = leftCharacter;
        }
        else if (scenario._characterPosition == DesignScenario.CharacterPosition.Right
            || scenario._characterPosition == DesignScenario.CharacterPosition.MonsterRight
            || scenario._characterPosition == DesignScenario.CharacterPosition.BossRight)
        {
            character = rightCharacter;
        }
        else if (scenario._characterPosition == DesignScenario.CharacterPosition.Nothing)
        {
            character = null;
        }

        // From here on, action refers only to this step's prefab, and it later decides the lock.
        Util.RemoveChild(prefabRoot, true);
        action = null;
        GameObject child = null;

        // An empty _prefab means no step prefab. Otherwise the prefab is loaded from Scenario/,
        // and its TutorialAction, if present, is started.
        if (scenario._prefab.Length > 0)
        {
            GameObject prefab = ResManager.GetObject("Scenario/", scenario._prefab);
            child = NGUITools.AddChild(prefabRoot.gameObject, prefab);
            child.name = "ScenarioPrefab";
            action = child.GetComponent<TutorialAction>();

            if (action != null)
            {
                action.Action(true);
            }
        }

        if (character != null)
        {
            character.gameObject.SetActive(true);
            UISprite uiSprite = character.GetComponent<UISprite>();
            uiSprite.spriteName = scenario._characterImage;
            // The flat sprite is shown only on steps without Spine data; a Spine step keeps the
            // holder active but hides its sprite.
            uiSprite.enabled = scenario._spineData.Length == 0 ? true : false;

            bool isReset = false;
            if (scenario._spineData.Length > 0)
            {
                // The skeleton comes from one of three sources, in order. A skeleton inside the
                // step prefab wins; otherwise the one under SpineRoot is reused if the spine data
                // matches the cached name; otherwise a new NPC prefab is built with this step's
                // data.
                if (child != null)
                {
                    _curSpine = child.GetComponentInChildren<Spine.Unity.SkeletonAnimation>(true);
                }
                else
                {
                    if (_curSpineData.Length > 0 && _curSpineData == scenario._spineData)
                    {
                        if (spineRoot.childCount > 0)
                        {
                            _curSpine = spineRoot.gameObject.GetComponentInChildren<Spine.Unity.SkeletonAnimation>(true);
                        }
                    }
                    else
                    {
                        // Clearing SpineRoot first keeps a single skeleton under it.
                        Util.RemoveChild(spineRoot, true);
                        GameObject objNPC = ResManager.GetObject("NPC/", "Prefab_ObjectNPC");

                        GameObject objSpine = NGUITools.AddChild(spineRoot.gameObject, objNPC);
                        _curSpine = objSpine.GetComponent<Spine.Unity.SkeletonAnimation>();

                        Log.Normal(string.Format("NextScenario() - {0},{1},{2},{3}", scenario._group, scenario._step, scenario._spineFolder, scenario._spineData));

                        var skeletonDataAsset = ResManager.GetSkeletonDataAsset(scenario._spineFolder, scenario._spineData);
                        _curSpine.skeletonDataAsset = skeletonDataAsset;
                        _curSpine.state.ClearTracks();

                        if (_curSpineData != scenario._spineData)
                        {
                            isReset = true;
                        }

                        _curSpineData = scenario._spineData;
                    }
                }

                // A changed skin also forces a reset. Without a reset, the skeleton keeps its
                // current skin and pose, and Initialize(true) is skipped; an empty skin falls back
                // to normal.
                if (_curSkinData != scenario._characterSkin)
                {
                    isReset = true;
                }
                _curSkinData = scenario._characterSkin;

                string buildSkin = scenario._characterSkin;
                if (buildSkin.Length == 0)
                    buildSkin = "normal";

                _curSpine.initialSkinName = buildSkin;
                if (isReset)
                    _curSpine.Initialize(true);

                var change = _curSpine.gameObject.GetComponent<RenderQChanger>();
                change.InitRenderQueue();

                var target = _curSpine.gameObject.GetComponent<TargetRenderQChanger>();
                target.SetTarget(skip, 3);

                // Removing the handler before adding it keeps exactly one CompleteSpine
                // subscription when the same skeleton is reused across steps.
                _curSpine.state.Complete -= CompleteSpine;
                _curSpine.state.Complete += CompleteSpine;

                // An empty name means idle. Only idle loops; any other animation plays once, and
                // CompleteSpine then returns the skeleton to idle.
                string buildAni = scenario._spineAnimation;
                if (buildAni.Length == 0)
                    buildAni = "idle";

                // The track restarts only after a reset, on a skeleton with no animation, or when
                // the name changes. A step that repeats the previous animation lets it continue
                // instead of restarting it.
                if (_curSpine.AnimationName == null || isReset)
                {
                    _curSpine.state.ClearTrack(0);
                    _curSpine.state.SetAnimation(0, buildAni, buildAni.Equals("idle") ? true : false);
                }
                else if (_curSpine.AnimationName.Equals(buildAni) == false)
                {
                    _curSpine.state.ClearTrack(0);
                    _curSpine.state.SetAnimation(0, buildAni, buildAni.Equals("idle") ? true : false);
                }

                // Position and scale are reset here, and the layout blocks below then move and
                // mirror SpineRoot for the listed positions.
                spineRoot.localPosition = Vector3.zero;
                spineRoot.localScale = Vector3.one;
            }
            else
            {
                // Clearing the cached names forces the next Spine step to build a new skeleton.
                Util.RemoveChild(spineRoot, true);
                _curSpineData = string.Empty;
                _curSkinData = string.Empty;
                _curSpine = null;
            }
        }
        else
        {
            Util.RemoveChild(spineRoot, true);
            _curSpineData = string.Empty;
            _curSkinData = string.Empty;
            _curSpine = null;
        }

        // The message comes from the language table through _languageID, and the speaker name is
        // filled only when the position is not Nothing.
        if (desc != null)
        {
            desc.gameObject.SetActive(true);
            label = desc.Find("Message").GetComponent<UILabel>();
            label.text = TableManager.String(scenario._languageID);

            if (scenario._characterPosition != DesignScenario.CharacterPosition.Nothing)
            {
                label = desc.Find("Name").GetComponent<UILabel>();
                label.text = TableManager.String(scenario._name);
            }
        }

        // Top layout places the character holder at y 100 and the text at y 231. Center puts both
        // at 0, and Bottom uses -172 and -231. Right and MonsterLeft get a negative x scale to
        // mirror the skeleton; for example, Right with scale 1.2 here gives position (520, -158)
        // and scale (-1.2, 1.2, 1).
        if (scenario._descLocation == DesignScenario.DescLocation.Top)
        {
            if (character != null)
            {
                //절대 값으로 구할 수가 없네? 왜 이런건지는 몰라 일단 테스트 하면서 코드짜니 동작은 하나
                character.localPosition = new Vector3(character.localPosition.x, 100f, character.localPosition.z);
            }

            if (desc != null)
            {
                //절대 값으로 구할 수가 없네? 왜 이런건지는 몰라 일단 테스트 하면서 코드짜니 동작은 하나
                desc.localPosition = new Vector3(0, 231f, 0);
            }

            if (scenario._characterPosition == DesignScenario.CharacterPosition.Left)
            {
                spineRoot.localPosition = new Vector3(-520f, -158, 0);
                spineRoot.localScale = new Vector3(scenario._characterScale, scenario._characterScale, 1f);
            }
            else if (scenario._characterPosition == DesignScenario.CharacterPosition.Right)
            {
                spineRoot.localPosition = new Vector3(520f, -158, 0);
                spineRoot.localScale = new Vector3(-scenario._characterScale, scenario._characterScale, 1f);
            }
            else if (scenario._characterPosition == DesignScenario.CharacterPosition.BossRight)
            {
                spineRoot.localPosition = new Vector3(490f, -350, 0);
                spineRoot.localScale = new Vector3(scenario._characterScale, scenario._characterScale, 1f);
            }
            else if (scenario._characterPosition == DesignScenario.CharacterPosition.MonsterRight)
            {
                spineRoot.localPosition = new Vector3(498f, -195f, 0);
                spineRoot.localScale = new Vector3(scenario._characterScale, scenario._characterScale, 1f);
            }
            else if (scenario._characterPosition == DesignScenario.CharacterPosition.MonsterLeft)
            {
                spineRoot.localPosition = new Vector3(-498f, -195f, 0);
                spineRoot.localScale = new Vector3(-scenario._characterScale, scenario._characterScale, 1f);
            }
        }
        else if (scenario._descLocation == DesignScenario.DescLocation.Center)
        {
            if (character != null)
            {
                //절대 값으로 구할 수가 없네? 왜 이런건지는 몰라 일단 테스트 하면서 코드짜니 동작은 하나
                character.localPosition = new Vector3(character.localPosition.x, 0f, character.localPosition.z);
            }

            if (desc != null)
            {
                //절대 값으로 구할 수가 없네? 왜 이런건지는 몰라 일단 테스트 하면서 코드짜니 동작은 하나
                desc.localPosition = new Vector3(0, 0, 0);
            }

            // Only Left and Right change height between layouts (-158, -258, -430), while
            // BossRight and the Monster positions use the same placement in all three.
            if (scenario._characterPosition == DesignScenario.CharacterPosition.Left)
            {
                spineRoot.localPosition = new Vector3(-520f, -258, 0);
                spineRoot.localScale = new Vector3(scenario._characterScale, scenario._characterScale, 1f);
            }
            else if (scenario._characterPosition == DesignScenario.CharacterPosition.Right)
            {
                spineRoot.localPosition = new Vector3(520f, -258, 0);
                spineRoot.localScale = new Vector3(-scenario._characterScale, scenario._characterScale, 1f);
            }
            else if (scenario._characterPosition == DesignScenario.CharacterPosition.BossRight)
            {
                spineRoot.localPosition = new Vector3(490f, -350, 0);
                spineRoot.localScale = new Vector3(scenario._characterScale, scenario._characterScale, 1f);
            }
            else if (scenario._characterPosition == DesignScenario.CharacterPosition.MonsterRight)
            {
                spineRoot.localPosition = new Vector3(498f, -195f, 0);
                spineRoot.localScale = new Vector3(scenario._characterScale, scenario._characterScale, 1f);
            }
            else if (scenario._characterPosition == DesignScenario.CharacterPosition.MonsterLeft)
            {
                spineRoot.localPosition = new Vector3(-498f, -195f, 0);
                spineRoot.localScale = new Vector3(-scenario._characterScale, scenario._characterScale, 1f);
            }
        }
        else if (scenario._descLocation == DesignScenario.DescLocation.Bottom)
        {
            if (character != null)
            {
                //절대 값으로 구할 수가 없네? 왜 이런건지는 몰라 일단 테스트 하면서 코드짜니 동작은 하나
                character.localPosition = new Vector3(character.localPosition.x, -172, character.localPosition.z);
            }

            if (desc != null)
            {
                //절대 값으로 구할 수가 없네? 왜 이런건지는 몰라 일단 테스트 하면서 코드짜니 동작은 하나
                desc.localPosition = new Vector3(0, -231f, 0);
            }

            if (scenario._characterPosition == DesignScenario.CharacterPosition.Left)
            {
                spineRoot.localPosition = new Vector3(-520f, -430, 0);
                spineRoot.localScale = new Vector3(scenario._characterScale, scenario._characterScale, 1f);
            }
            else if (scenario._characterPosition == DesignScenario.CharacterPosition.Right)
            {
                spineRoot.localPosition = new Vector3(520f, -430, 0);
                spineRoot.localScale = new Vector3(-scenario._characterScale, scenario._characterScale, 1f);
            }
            else if (scenario._characterPosition == DesignScenario.CharacterPosition.BossRight)
            {
                spineRoot.localPosition = new Vector3(490f, -350, 0);
                spineRoot.localScale = new Vector3(scenario._characterScale, scenario._characterScale, 1f);
            }
            else if (scenario._characterPosition == DesignScenario.CharacterPosition.MonsterRight)
            {
                spineRoot.localPosition = new Vector3(498f, -195f, 0);
                spineRoot.localScale = new Vector3(scenario._characterScale, scenario._characterScale, 1f);
            }
            else if (scenario._characterPosition == DesignScenario.CharacterPosition.MonsterLeft)
            {
                spineRoot.localPosition = new Vector3(-498f, -195f, 0);
                spineRoot.localScale = new Vector3(-scenario._characterScale, scenario._characterScale, 1f);
            }
        }

        {
            GameObject go = _scenarioObject.transform.Find("Skip").gameObject;
            // Skip is shown on skippable steps and always in the editor. Otherwise it is moved to
            // 2000, 2000 rather than deactivated.
            if (scenario._isSkip || Application.isEditor)
            {
                go.transform.localPosition = new Vector3(582, 326.0f, 0);
            }
            else
            {
                go.transform.localPosition = new Vector3(2000, 2000.0f, 0);
            }
        }

        {
            GameObject go = _scenarioObject.transform.Find("TouchScreen").gameObject;
            go.SetActive(scenario._isTouchScreen);
        }

        {
            GameObject go = _scenarioObject.transform.Find("Background").gameObject;
            go.SetActive(scenario._isBackground);
        }

        // A step with a TutorialAction locks tap advancing and disables the scenario collider,
        // which leaves input to the step prefab. Steps without one unlock and re-enable the
        // collider.
        SetLock((action != null) ? true : false);

        _scenarioCollider.enabled = (action == null) ? true : false;

        if (scenario._animation.Length > 0)
        {
            _scenarioAnimation.Play(scenario._animation);
        }

        // Starts the cooldown that Update counts down, so a second tap within 0.2 seconds is
        // ignored.
        _touchTime = 0.2f;
    }

    /// <summary>
    /// Rewards and the completion delegate are skipped in the book replay view and in TestScene.
    /// The instance is destroyed in every case, so IsScenario turns false and a new scenario can
    /// start.
    /// </summary>
    void EndScenario()
    {
        // 지금 찍은 시나리오 리스트를 보는 중이면 보상 등을 안 해준다.
        if (PopupManager.Instance.GetPopup(PopupManager.PopupType.BookScenarioDetail) == null)
        {
            if ((SceneDirector.GetCurScene() as TestScene) == null)
            {
                // 보상 준다.

                DesignScenario last = TableManager.Instance.getScenarioLastStep(_curGroup);

                // The reward comes from the group's last step row: _rewardID is the item design id
                // and _rewardValue the count. An id of zero or below gives no popup.
                if (last != null && last._rewardID > 0)
                {
                    Item item = new Item();
                    item._designId = last._rewardID;
                    item._count = last._rewardValue;
                    item._isCondition = true;
                    
                    PopupTutorialRewardGet popup = PopupManager.Instance.Show<PopupTutorialRewardGet>(PopupManager.PopupType.TutorialRewardGet, Define.PopupAnimation.Open, true);
                    popup.InitPopup(item, 0L, 0, 0, 0);
                }

                if (_scenarioCallback != null)
                {
                    _scenarioCallback(_curGroup);
                }
            }
        }

        RemoveScenario();
    }

    public void SetLock(bool isLock)
    {
        _isLock = isLock;
    }

    /// <summary>
    /// Only the button named Skip reacts here. It opens a two-button confirmation whose answer
    /// arrives in OnSkip.
    /// </summary>
    void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Skip"))
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53754, OnSkip);
        }
    }

    /// <summary>
    /// Only Yes ends the scenario, deferred like the other end paths, and the box is closed
    /// whichever button was pressed.
    /// </summary>
    public void OnSkip(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            Invoke("EndScenario", 0.01f);
        }

        MsgBox.Instance.Close(popupObj);
    }

    /// <summary>
    /// When a one-shot animation finishes, the skeleton returns to idle after a short delay.
    /// Completions of idle are ignored.
    /// </summary>
    public void CompleteSpine(Spine.TrackEntry trackEntry)
    {
        var name = trackEntry.Animation.Name;
        if (name.Equals("idle") == false)
        {
            Invoke("ClearSpineAnimation", 0.01f);
        }
    }

    void ClearSpineAnimation()
    {
        // A later step can clear _curSpine before the Invoke fires, which is why it is checked for
        // null here.
        if (_curSpine != null)
        {
            _curSpine.state.ClearTrack(0);
            _curSpine.state.SetAnimation(0, "idle", true);
        }
    }

    /// <summary>
    /// Skeleton shown for the current step, taken from the step prefab or from SpineRoot; null when
    /// the step has no character or no Spine data.
    /// </summary>
    Spine.Unity.SkeletonAnimation _curSpine;
    #endregion
    float _touchTime;

}
