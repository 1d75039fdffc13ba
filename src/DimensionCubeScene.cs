/*
 * Runs the weekday cube screen, where five cubes for Monday to Friday sit in carousel slots and
 * the selected day and level drive the detail panel. InitScene builds the prefab and fills the
 * slot position and scale tables. EnterScene finds the widgets, hooks swipe input, calls MakeCube
 * to place the cubes starting from the last played day, and schedules CheckEffect. The cube
 * components report finished moves through callBackCubeAnimationEnd, which re-selects a day via
 * SelectCube. The static helpers reach whichever instance is the current scene, so they only
 * return real values while this scene is active.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DimensionCubeScene : SceneBase
{
    // Root
    public GameObject _dimensionCubeRoot;
    
    // Top
    private UILabel _money;

    // Right - Top
    private UISprite _mark;
    private UILabel _name;
    private UILabel _resetTime;
    private UILabel _resetTimeDesc;
    private UISprite _conditionBack;
    private UILabel _difficultyLabel;
    private UILabel _condition;
    private UILabel _playCount;
    private UILabel _playCountBtn;
    private UISprite _spineTarget;
    public Transform _spineForm;
    private UILabel _description;
    private UIGrid _rewardGrid;
    private UIButton _startBtn;

    // Left
    private GameObject _selectInfo;
    private UILabel _selectName;
    private UISprite _selectMark;

    // Data
    private short _level = 1;
    private DayOfWeek _dayOfWeek = DayOfWeek.Monday;

    /// <summary>
    /// One cube component per weekday, Monday to Friday, rebuilt by MakeCube and moved together by
    /// MoveCube.
    /// </summary>
    private Dictionary<DayOfWeek, CompDimensionCubeSpine> _cubeSpineList = new Dictionary<DayOfWeek, CompDimensionCubeSpine>();

    /// <summary>
    /// Slot number (1 to 5) to local position; read by cubes through the static GetCubePos.
    /// </summary>
    public Dictionary<int, Vector3> _cubePosTable = new Dictionary<int, Vector3>();
    public Dictionary<int, Vector3> _cubeScaleTable = new Dictionary<int, Vector3>();

    /// <summary>
    /// Level to cube data for the selected day; stays null until the first SelectCube call, which
    /// is what UpdateResetTime checks before touching labels.
    /// </summary>
    private Dictionary<short, DesignCube> _selectCubeInfo;

    // Last Play
    private DayOfWeek _lastPlayWeek = DayOfWeek.Monday;
    /// <summary>
    /// Last played cube ID per weekday, loaded from saved options; 0 means none is stored.
    /// </summary>
    private Dictionary<DayOfWeek, int> _lastPlayData = new Dictionary<DayOfWeek, int>();

    // Effect
    public List<ShowEffect> _effectList = new List<ShowEffect>();
    public enum ShowEffect
    {
        HonorChange,
        ShowResult
    }

    // First In
    private bool _firstIn = true;

    // FxChoose Prefab
    private GameObject _prefabChoose;

    /// <summary>
    /// Refreshes the reset countdown every frame; the call does nothing until a day has been
    /// selected.
    /// </summary>
    void Update()
    {
        UpdateResetTime();
    }

    public override void InitScene()
    {
        InitSceneStart();

        GameObject prefabObject;
        prefabObject = ResManager.GetObject("DimensionCube/", "Prefab_DimensionCubeScene");
        _dimensionCubeRoot = NGUITools.AddChild(_root, prefabObject);
        _dimensionCubeRoot.name = "DimensionCubeScene";

        _prefabChoose = ResManager.GetObject("DimensionCube/", "Prefab_DimensionCubeChoose");

        SceneDirector.BuildButtonMessage(_dimensionCubeRoot, this, "Message");

        // Slot 1 is the origin; slots 2 to 5 spread to the right and left above it, with slots 3
        // and 4 drawn at 0.8 scale.
        _cubePosTable.Add(1, new Vector3(0f, 0f, 0f));
        _cubePosTable.Add(2, new Vector3(270f, 134f, 0f));
        _cubePosTable.Add(3, new Vector3(127f, 255f, 0f));
        _cubePosTable.Add(4, new Vector3(-101f, 255f, 0f));
        _cubePosTable.Add(5, new Vector3(-270f, 134f, 0f));

        _cubeScaleTable.Add(1, new Vector3(1f, 1f, 1f));
        _cubeScaleTable.Add(2, new Vector3(1f, 1f, 1f));
        _cubeScaleTable.Add(3, new Vector3(0.8f, 0.8f, 1f));
        _cubeScaleTable.Add(4, new Vector3(0.8f, 0.8f, 1f));
        _cubeScaleTable.Add(5, new Vector3(1f, 1f, 1f));

        InitSceneEnd();
    }

    public override void EnterScene()
    {
        EnterSceneStart();

        SoundManager.Instance.PlayBGM(Sound.BGM___BG_Barren_Boss_LOOP_Cube);

        _money = _dimensionCubeRoot.transform.Find("TopInfo").Find("Gold").Find("Count").GetComponent<UILabel>();

        Transform rightTopInfo = _dimensionCubeRoot.transform.Find("RightInfo").Find("RightTopInfo").Find("Title");
        _mark = rightTopInfo.Find("CubeMark").GetComponent<UISprite>();
        _name = rightTopInfo.Find("CubeLabel").GetComponent<UILabel>();
        _resetTime = rightTopInfo.Find("TimeLabel").Find("Time").GetComponent<UILabel>();
        _resetTimeDesc = rightTopInfo.Find("TimeLabel").GetComponent<UILabel>();
        
        rightTopInfo = _dimensionCubeRoot.transform.Find("RightInfo").Find("RightTopInfo").Find("Condition");
        _conditionBack = rightTopInfo.Find("Background").GetComponent<UISprite>();
        _difficultyLabel = rightTopInfo.Find("DifficultyLabel").GetComponent<UILabel>();
        _condition = rightTopInfo.Find("ConditionLabel").GetComponent<UILabel>();
        _playCount = rightTopInfo.Find("CountLabel").GetComponent<UILabel>();

        _spineTarget = _dimensionCubeRoot.transform.Find("RightInfo").Find("Background").GetComponent<UISprite>();
        _spineForm = _dimensionCubeRoot.transform.Find("RightInfo").Find("SpinePosition").transform;

        _description = _dimensionCubeRoot.transform.Find("RightInfo").Find("Desc").GetComponent<UILabel>();

        _rewardGrid = _dimensionCubeRoot.transform.Find("RightInfo").Find("Reward").Find("ItemCard").GetComponent<UIGrid>();
        _startBtn = _dimensionCubeRoot.transform.Find("RightInfo").Find("StartBtn").GetComponent<UIButton>();
        _playCountBtn = _startBtn.transform.Find("Count").GetComponent<UILabel>();

        _selectInfo = _dimensionCubeRoot.transform.Find("LeftInfo").Find("SelectInfo").gameObject;
        _selectMark = _selectInfo.transform.Find("CubeMark").GetComponent<UISprite>();
        _selectName = _selectInfo.transform.Find("CubeName").GetComponent<UILabel>();

        // Reuses an existing swipe component if present, so entering the scene again does not
        // stack input handlers.
        SlideTouchInput slideTouch = gameObject.GetComponent<SlideTouchInput>();
        if (slideTouch == null)
            slideTouch = gameObject.AddComponent<SlideTouchInput>();
        slideTouch.SetDelegate(callBackSlideTouchInputDelegate);

        UpdateMoneyInfo();

        MakeCube();

        // Effects are checked after a short delay rather than immediately, once the scene has been
        // built.
        Invoke("CheckEffect", 0.2f);

        // tutorial
        Tutorial.CheckTutorial(DesignTutorial.Group.DimensionCube_First, null);

        // Cleared only after MakeCube, so the selection made while first entering shows no monster
        // spine.
        _firstIn = false;
        EnterSceneEnd();
    }

    /// <summary>
    /// Reads the saved week and per-day cube IDs; int.Parse throws if a stored value is not a
    /// number.
    /// </summary>
    private void LoadPlayData()
    {
        _lastPlayData.Clear();

        String dataStr = Option.GetOption("DimensionCube_Play_Week", string.Empty);
        if (!string.IsNullOrEmpty(dataStr))
        {
            _lastPlayWeek = (DayOfWeek)int.Parse(dataStr);
        }
        else
        {
            _lastPlayWeek = DayOfWeek.Monday;
        }

        // Casting 1 to 5 gives Monday to Friday, so the option keys are the weekday names with the
        // prefix.
        for (int i = 1; i <= 5; i++)
        {
            DayOfWeek week = (DayOfWeek)i;
            dataStr = Option.GetOption("DimensionCube_Play_" + week.ToString(), string.Empty);
            if (!string.IsNullOrEmpty(dataStr))
            {
                _lastPlayData.Add(week, int.Parse(dataStr));
            }
            else
            {
                _lastPlayData.Add(week, 0);
            }
        }
    }

    /// <summary>
    /// Places all five cubes so the day to show lands in slot 1 and the others follow in weekday
    /// order.
    /// </summary>
    private void MakeCube()
    {
        LoadPlayData();

        UITexture back = _dimensionCubeRoot.transform.Find("Background").GetComponent<UITexture>();
        back.mainTexture = ResManager.GetTexture2D("BattleBG/", "BattleBG_05");
        Transform cubeRoot = _dimensionCubeRoot.transform.Find("LeftInfo");

        DayOfWeek dayOfWeek = _lastPlayWeek;
        _level = 1;

        int cubeID = 0;
        // A missing day leaves cubeID at 0; only a non-null result from the table changes the day
        // and level.
        _lastPlayData.TryGetValue(dayOfWeek, out cubeID);
        DesignCube designCube = TableManager.Instance.GetCube(cubeID);

        if (designCube != null)
        {
            // The saved cube's own day and level override the saved week, so both come from the
            // same table row.
            dayOfWeek = designCube._dayOfWeek;
            _level = designCube._level;
        }

        Dictionary<DayOfWeek, int> positionTable = new Dictionary<DayOfWeek, int>();
        // Assigns slots 1 to 5 to consecutive weekdays, wrapping Saturday back to Monday. Starting
        // from Wednesday: Wed 1, Thu 2, Fri 3, Mon 4, Tue 5. After five steps dayOfWeek is back at
        // Wednesday, which is why SelectCube below gets the starting day.
        for (int i = 1; i <= 5; i++)
        {
            positionTable.Add(dayOfWeek, i);

            dayOfWeek += 1;
            if (dayOfWeek == DayOfWeek.Saturday)
                dayOfWeek = DayOfWeek.Monday;
        }

        int position = 0;
        CompDimensionCubeSpine cubeSpine = null;
        _cubeSpineList.Clear();
        for (DayOfWeek i = DayOfWeek.Monday; i <= DayOfWeek.Friday; i++)
        {
            positionTable.TryGetValue(i, out position);
            // Expects child objects named CubePosition1 to CubePosition5 under LeftInfo, matching
            // the DayOfWeek values.
            cubeSpine = cubeRoot.Find("CubePosition" + (int)i).gameObject.AddComponent<CompDimensionCubeSpine>();
            cubeSpine.InitDimensionCube(position, i, back, callBackCubeAnimationEnd);
            _cubeSpineList.Add(i, cubeSpine);
        }

        SelectCube(dayOfWeek);
    }

    /// <summary>
    /// Fills the right panel for the given day at the current _level. If that level is not in the
    /// day's list it returns early, but _dayOfWeek and _selectCubeInfo have already changed.
    /// </summary>
    private void SelectCube(DayOfWeek dayOfWeek)
    {
        _dayOfWeek = dayOfWeek;
        _selectCubeInfo = TableManager.Instance.GetCubeList(_dayOfWeek);

        DesignCube designCube = null;
        if (!_selectCubeInfo.TryGetValue(_level, out designCube))
        {
            return;
        }

        _mark.spriteName = DesignCube.GetCubeMarkName(_dayOfWeek);
        _name.text = TableManager.String(designCube._name);

        UpdateResetTime();

        _description.text = TableManager.String(designCube._desc);

        ItemCard itemCard = null;
        GameObject itemCardObj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

        // Clears old cards first so switching day or level does not pile up rewards.
        Util.RemoveChild(_rewardGrid.transform, true);
        foreach (KeyValuePair<int, int> reward in designCube._rewardList)
        {
            Item item = new Item();
            item._designId = reward.Key;
            item._count = reward.Value;
            item._isCondition = true;

            itemCard = NGUITools.AddChild(_rewardGrid.gameObject, itemCardObj).GetComponent<ItemCard>();
            itemCard.setCard(item, BaseCard.CardType.Item_Normal, false, null);
        }

        // Two hidden cards follow the real rewards; tapping either opens the same drop info popup
        // as DropInfoBtn.
        for (int i = 0; i < 2; i++)
        {
            itemCard = NGUITools.AddChild(_rewardGrid.gameObject, itemCardObj).GetComponent<ItemCard>();
            itemCard.setHiddonItem();
            SceneDirector.BuildButtonMessage(itemCard.gameObject, this, "SelectRandomIcon");
        }

        _rewardGrid.Reposition();

        _startBtn.enabled = true;

        _selectInfo.SetActive(true);
        _selectMark.spriteName = DesignCube.GetCubeMarkName(_dayOfWeek);
        _selectName.text = TableManager.String(designCube._name);

        AttachChooseEffect();

        _conditionBack.color = Util.GetColor(100, 187, 21);

        DesignHonor designHonor = TableManager.Instance.GetDesignHonor(designCube._needHonor);
        string strHonor = string.Format("{0} {1}", TableManager.String(designHonor._name), TableManager.String(designHonor._subName));
        _difficultyLabel.text = string.Format(TableManager.String(64509), _level);
        _condition.text = string.Format(TableManager.String(64519), strHonor);

        // The daily maximum comes from config text; Int16.Parse throws if it is missing or not
        // numeric.
        Int16 playMax = Int16.Parse(TableManager.Instance.GetGameConfig("CUBE_DAILYTICKET"));
        _playCount.text = string.Format(TableManager.String(64510), Global.Instance._GameData._dimensionCubeAP, playMax);
        _playCountBtn.text = string.Format("{0}/{1}", Global.Instance._GameData._dimensionCubeAP, playMax);

        // Any previous monster spine is removed even on the first entry, when no new one is
        // created.
        Util.RemoveChild(_spineForm, true);
        if (!_firstIn)
        {
            DesignMonster designMonster = TableManager.Instance.GetMonster(designCube._monsterID);
            if (designMonster != null)
            {
                GameObject prefabObject = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
                ObjectSpine _spine = null;
                _spine = NGUITools.AddChild(_spineForm.gameObject, prefabObject).GetComponent<ObjectSpine>();
                _spine.Init(designMonster._spineFolder, designMonster._spineData, ObjectSpine.Animation.victory, _spineTarget);

                // A day already in the complete list shows its monster at 3x scale with
                // SetDeath(false); otherwise it is shown at 0.5 scale.
                if (Global.Instance._GameData._dimensionCompleteList.Contains((int)designCube._dayOfWeek))
                {
                    _spineForm.localScale = new Vector3(3f, 3f, 1f);
                    _spine.SetDeath(false);
                }
                else
                {
                    _spineForm.localScale = new Vector3(0.5f, 0.5f, 1f);
                }
            }
        }
    }

    /// <summary>
    /// Wired to the two hidden reward cards; shows drop info for the current day and level.
    /// </summary>
    private void SelectRandomIcon(UIButton btn)
    {
        DesignCube designCube = null;
        if (!_selectCubeInfo.TryGetValue(_level, out designCube))
        {
            return;
        }

        PopupDimensionCubeDropInfo popup = PopupManager.Instance.Show<PopupDimensionCubeDropInfo>(PopupManager.PopupType.DimensionCubeDropInfo, Define.PopupAnimation.Open, true);
        popup.InitPopup(designCube);
    }

    /// <summary>
    /// Every cube moves one step in the same direction; each one reports back through
    /// callBackCubeAnimationEnd.
    /// </summary>
    private void MoveCube(bool isLeft)
    {
        foreach (CompDimensionCubeSpine item in _cubeSpineList.Values)
        {
            item.MovePosition(isLeft);
        }
    }

    /// <summary>
    /// Counts down to the next midnight on a clock nine hours ahead of UTC. At 22:30 on that clock
    /// 5400 seconds remain, so the label shows 1 with the hours text; at 23:20, 2400 seconds give
    /// 40 with the minutes text. Exactly 3600 seconds falls to the minutes branch and shows 60.
    /// </summary>
    private void UpdateResetTime()
    {
        if (_selectCubeInfo == null)
        {
            return;
        }

        DateTime today = DateTime.UtcNow.AddHours(9);
        DateTime tomorrow = today.AddDays(1);
        DateTime tomorrow00 = new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day);

        TimeSpan timeSpan = tomorrow00 - today;
        if (timeSpan.TotalSeconds > 3600)
        {
            _resetTime.text = string.Format("{0}", (int)(timeSpan.TotalSeconds / 3600));
            _resetTimeDesc.text = TableManager.String(64502);
        }
        else
        {
            _resetTime.text = string.Format("{0}", (int)(timeSpan.TotalSeconds / 60));
            _resetTimeDesc.text = TableManager.String(64503);
        }
    }

    /// <summary>
    /// Queues honor change before the play result, and zeroes the played cube ID so the result is
    /// queued only once.
    /// </summary>
    public void CheckEffect()
    {
        if (Global.Instance._GameData._isHonorChange)
        {
            _effectList.Add(ShowEffect.HonorChange);
        }

        if (Global.Instance._GameData._playDimensionCubeID > 0)
        {
            _effectList.Add(ShowEffect.ShowResult);

            Global.Instance._GameData._playDimensionCubeID = 0;
        }

        Invoke("NextEffect", 0.2f);
    }

    /// <summary>
    /// Shows only the first queued effect and removes it; the rest stay queued until NextEffect
    /// runs again, for example through NextShowEffect.
    /// </summary>
    public void NextEffect()
    {
        if (_effectList.Count == 0)
            return;

        ShowEffect effect = _effectList[0];

        if (effect == ShowEffect.HonorChange)
        {
            PopupRankUp popup = PopupManager.Instance.Show<PopupRankUp>(PopupManager.PopupType.RankUp, Define.PopupAnimation.None, false);

            // Both honor flags are cleared after the popup is shown, so the same rank change is
            // not queued again.
            popup.HonorChange(Global.Instance._GameData._isFirstHonorUp);

            Global.Instance._GameData._isFirstHonorUp = false;
            Global.Instance._GameData._isHonorChange = false;
        }
        else if (effect == ShowEffect.ShowResult)
        {
            PopupDimensionCubeReward popup = PopupManager.Instance.Show<PopupDimensionCubeReward>(PopupManager.PopupType.DimensionCubeReward, Define.PopupAnimation.None, true);
            popup.InitPopup();
        }

        _effectList.RemoveAt(0);
    }

    /// <summary>
    /// Lets code outside this scene trigger the next queued effect; does nothing when another scene
    /// is current.
    /// </summary>
    public static void NextShowEffect()
    {
        DimensionCubeScene Scene = SceneDirector.GetCurScene() as DimensionCubeScene;
        if (Scene != null)
        {
            Scene.Invoke("NextEffect", 0.1f);
        }
    }

    public void UpdateMoneyInfo()
    {
        _money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
    }

    /// <summary>
    /// Runs the Close button's first click handler, which goes through Message and leaves for the
    /// World scene.
    /// </summary>
    public override bool AndroidBackButton()
    {
        UIButton close = _dimensionCubeRoot.transform.Find("TopInfo").Find("Close").GetComponent<UIButton>();
        close.onClick[0].Execute();

        return true;
    }

    /// <summary>
    /// Routes every button built in InitScene by its GameObject name, so renaming a button in the
    /// prefab breaks its action.
    /// </summary>
    private void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            SceneDirector.ChangeScene("World", SceneDirector.LoadingType.Fade);
        }
        else if (btn.gameObject.name.Equals("StartBtn"))
        {
            BattleStart();
        }
        else if (btn.gameObject.name.Equals("Left"))
        {
            // Note the Left button moves with false, while a left swipe moves with true.
            MoveCube(false);
        }
        else if (btn.gameObject.name.Equals("Right"))
        {
            MoveCube(true);
        }
        else if (btn.gameObject.name.Equals("LevelUp"))
        {
            // Level wraps: with a maximum of 5, level 5 goes up to 1. If the maximum is 1 the new
            // level equals the old one and nothing is refreshed.
            Int16 select = (Int16)(_level + 1);
            if (select > DesignCube._cubeMaxLevel)
                select = 1;

            if (_level == select)
                return;

            _level = select;
            SelectCube(_dayOfWeek);
        }
        else if (btn.gameObject.name.Equals("LevelDown"))
        {
            // Mirrors LevelUp: level 1 goes down to the maximum level.
            Int16 select = (Int16)(_level - 1);
            if (select < 1)
                select = DesignCube._cubeMaxLevel;

            if (_level == select)
                return;

            _level = select;
            SelectCube(_dayOfWeek);
        }
        else if (btn.gameObject.name.Equals("DropInfoBtn"))
        {
            DesignCube designCube = null;
            if (!_selectCubeInfo.TryGetValue(_level, out designCube))
            {
                return;
            }

            PopupDimensionCubeDropInfo popup = PopupManager.Instance.Show<PopupDimensionCubeDropInfo>(PopupManager.PopupType.DimensionCubeDropInfo, Define.PopupAnimation.Open, true);
            popup.InitPopup(designCube);
        }
    }

    /// <summary>
    /// Checks in order: the level exists, the day is not already complete, the player's honor rank
    /// meets the requirement, then the remaining play count. Only when all pass does the battle
    /// popup open directly.
    /// </summary>
    private void BattleStart()
    {
        DesignCube designCube = null;
        if (!_selectCubeInfo.TryGetValue(_level, out designCube))
        {
            return;
        }

        if (Global.Instance._GameData._dimensionCompleteList.Contains((int)designCube._dayOfWeek))
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 64524);
            return;
        }

        DesignHonor myHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        DesignHonor needHonor = TableManager.Instance.GetDesignHonor(designCube._needHonor);
        // Ranks are compared by table index, not by honor points.
        if (myHonor._index < needHonor._index)
        {
            InstanceMsg.Instance.AddMsg(string.Format(TableManager.String(53615), TableManager.String(needHonor._name), TableManager.String(needHonor._subName)), InstanceMsg.Position.Top, 1f);
            return;
        }
        else
        {
            if (Global.Instance._GameData._dimensionCubeAP <= 0)
            {
                // With no plays left, a two-button box asks first and hands the answer to
                // GotoBattle.
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 64565, GotoBattle);
                return;
            }

            PopupDimensionCubeBattle popup = PopupManager.Instance.Show<PopupDimensionCubeBattle>(PopupManager.PopupType.DimensionCubeBattle, Define.PopupAnimation.Open, true);
            popup.InitPopup(_dayOfWeek, _level, designCube._monsterID);
        }
    }

    /// <summary>
    /// On Yes it opens the same battle popup as BattleStart without checking the play count again;
    /// the message box is closed on either answer.
    /// </summary>
    public void GotoBattle(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            DesignCube designCube = null;
            if (!_selectCubeInfo.TryGetValue(_level, out designCube))
            {
                return;
            }

            PopupDimensionCubeBattle popup = PopupManager.Instance.Show<PopupDimensionCubeBattle>(PopupManager.PopupType.DimensionCubeBattle, Define.PopupAnimation.Open, true);
            popup.InitPopup(_dayOfWeek, _level, designCube._monsterID);
        }

        MsgBox.Instance.Close(popupObj);
    }

    /// <summary>
    /// Returns Vector3.zero when this scene is not current or the slot is not in the table.
    /// </summary>
    public static Vector3 GetCubePos(int index)
    {
        Vector3 returnVector3 = Vector3.zero;

        DimensionCubeScene Scene = SceneDirector.GetCurScene() as DimensionCubeScene;
        if (Scene != null)
        {
            Scene._cubePosTable.TryGetValue(index, out returnVector3);
        }

        return returnVector3;
    }

    /// <summary>
    /// Vector3.one is returned only when this scene is not current; a missing slot makes
    /// TryGetValue write the default, which is Vector3.zero.
    /// </summary>
    public static Vector3 GetCubeScale(int index)
    {
        Vector3 returnVector3 = Vector3.one;

        DimensionCubeScene Scene = SceneDirector.GetCurScene() as DimensionCubeScene;
        if (Scene != null)
        {
            Scene._cubeScaleTable.TryGetValue(index, out returnVector3);
        }

        return returnVector3;
    }

    /// <summary>
    /// Block_In selects the arriving day at its last played level, or at level 1 when none is
    /// saved. Block_Out hides the selection panel and disables the start button until a new day
    /// arrives.
    /// </summary>
    private void callBackCubeAnimationEnd(CompDimensionCubeSpine.MoveEvent moveEvent, DayOfWeek dayOfWeek)
    {
        if (moveEvent == CompDimensionCubeSpine.MoveEvent.Block_In)
        {
            _level = 1;
            int cubeID = 0;
            _lastPlayData.TryGetValue(dayOfWeek, out cubeID);
            DesignCube designCube = TableManager.Instance.GetCube(cubeID);

            if (designCube != null)
            {
                _level = designCube._level;
            }

            SelectCube(dayOfWeek);
        }
        else if (moveEvent == CompDimensionCubeSpine.MoveEvent.Block_Out)
        {
            _selectInfo.SetActive(false);
            _startBtn.enabled = false;
        }
    }

    void callBackSlideTouchInputDelegate(SlideTouchInput.Direction direction)
    {
        // A left swipe moves the cubes with true, the same direction as the Right button.
        MoveCube((direction == SlideTouchInput.Direction.Left) ? true : false);
    }

    /// <summary>
    /// Replaces the choose effect under FxChoose so only one copy plays at a time. Each
    /// render-queue component in the effect is tied to the BG sprite with offset 5, so the effect
    /// draws relative to that background.
    /// </summary>
    void AttachChooseEffect()
    {
        UISprite back = _selectInfo.transform.Find("BG").GetComponent<UISprite>();

        Transform fxRoot = _selectInfo.transform.Find("FxChoose");
        Util.RemoveChild(fxRoot, true);

        GameObject fxObj = NGUITools.AddChild(fxRoot.gameObject, _prefabChoose);

        RenderQChanger[] qRenders = fxObj.GetComponentsInChildren<RenderQChanger>(true);
        TargetRenderQChanger qTarget = null;

        foreach (RenderQChanger qRender in qRenders)
        {
            qTarget = qRender.gameObject.AddComponent<TargetRenderQChanger>();
            qTarget.SetTarget(back, 5);
        }

        AnimationSequence animSeq = fxObj.AddComponent<AnimationSequence>();
        animSeq.PlaySequence("Ani_DimensionCube_Choose");
    }

    /// <summary>
    /// These overrides only pass through to the base scene; InitScene and EnterScene depend on
    /// their Start and End calls wrapping the setup.
    /// </summary>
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
