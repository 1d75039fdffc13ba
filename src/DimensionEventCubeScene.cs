/*
 * Builds and runs the dimension cube event screen. InitScene instantiates the root prefab and
 * sends its button clicks to Message. EnterScene then finds every label, sprite and grid by child
 * path, refreshes the currency display and calls MakeCube, which spawns the cube Spine and then
 * calls SelectCube. SelectCube fills the right-hand panel for the level held in _level, and the
 * LevelUp and LevelDown buttons move _level around a wrapping range and call it again. Pending
 * popups are queued in _effectList by CheckEffect and shown one per NextEffect call, which other
 * code can reschedule through the static NextShowEffect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DimensionEventCubeScene : SceneBase
{
    /// <summary>
    /// Kinds of queued popup; CheckEffect adds HonorChange before ShowResult, so that is the order
    /// they appear in.
    /// </summary>
    public enum ShowEffect
    {
        HonorChange = 0,
        ShowResult = 1,
    }

    public GameObject _dimensionCubeRoot = null;

    AutoCurrency _autoCurrency = null;

    UILabel _name = null;

    UISprite _conditionBack = null;
    UILabel _difficultyLabel = null;
    UILabel _condition = null;

    UISprite _spineTarget = null;
    public Transform _spineForm = null;

    UILabel _description = null;

    UIGrid _rewardGrid = null;

    UIButton _startBtn = null;
    UILabel _startClose = null;

    GameObject _selectInfo = null;
    UILabel _selectName = null;
    GameObject _selectClose = null;

    /// <summary>
    /// Event cube table keyed by level, reloaded on each SelectCube call; the click handlers and
    /// BattleStart look up _level here, so they depend on SelectCube having run first.
    /// </summary>
    Dictionary<short, DesignEventCube> _selectCubeInfo = null;

    /// <summary>
    /// Level currently shown; MakeCube restores it from game data, and Message keeps it between 1
    /// and DesignEventCube._cubeMaxLevel.
    /// </summary>
    short _level = 1;


    /// <summary>
    /// Loaded once in InitScene; AttachChooseEffect makes a new copy of it on every SelectCube
    /// call.
    /// </summary>
    GameObject _prefabChoose = null;

    /// <summary>
    /// Queue of popups still to show; NextEffect handles only the head and then removes it.
    /// </summary>
    public List<ShowEffect> _effectList = new List<ShowEffect>();

    public override void InitScene()
    {
        InitSceneStart();

        // Every lookup in EnterScene is a path search under this root, so the prefab's child names
        // must match those Find calls; a missing child yields null and the following GetComponent
        // call throws.
        GameObject prefab = ResManager.GetObject("DimensionCube/", "Prefab_DimensionCubeScene_Sp");
        _dimensionCubeRoot = NGUITools.AddChild(_root, prefab);
        _dimensionCubeRoot.name = "DimensionCubeScene";

        _prefabChoose = ResManager.GetObject("DimensionCube/", "Prefab_DimensionCubeChoose");


        // 메뉴 버튼 기능 메시지 전달
        SceneDirector.BuildButtonMessage(_dimensionCubeRoot, this, "Message");

        InitSceneEnd();
    }

    public override void EnterScene()
    {
        EnterSceneStart();


        SoundManager.Instance.PlayBGM(Sound.BGM___BG_Barren_Boss_LOOP_Cube);

        Transform trTop = _dimensionCubeRoot.transform.Find("TopInfo");
        // The currency display is attached at runtime, and UpdateMoneyInfo reads this field, so it
        // must be set before that call.
        _autoCurrency = trTop.Find("MoneyPosition").gameObject.AddComponent<AutoCurrency>();
        _autoCurrency.SetCurrency(702, 1);

        Transform trRightInfo = _dimensionCubeRoot.transform.Find("RightInfo");
        Transform trRightTopInfo = trRightInfo.Find("RightTopInfo");
        Transform trTitle = trRightTopInfo.Find("Title");
        _name = trTitle.Find("CubeLabel").GetComponent<UILabel>();

        Transform trCondition = trRightTopInfo.Find("Condition");
        _conditionBack = trCondition.Find("Background").GetComponent<UISprite>();
        _difficultyLabel = trCondition.Find("DifficultyLabel").GetComponent<UILabel>();
        _condition = trCondition.Find("ConditionLabel").GetComponent<UILabel>();

        _spineTarget = trRightInfo.Find("Background").GetComponent<UISprite>();
        _spineForm = trRightInfo.Find("SpinePosition");

        _description = trRightInfo.Find("Desc").GetComponent<UILabel>();

        _rewardGrid = trRightInfo.Find("Reward").Find("ItemCard").GetComponent<UIGrid>();

        _startBtn = trRightInfo.Find("StartBtn").GetComponent<UIButton>();
        _startClose = trRightInfo.Find("CloseLabel").GetComponent<UILabel>();

        _selectInfo = _dimensionCubeRoot.transform.Find("LeftInfo").Find("SelectInfo").gameObject;

        _selectName = _selectInfo.transform.Find("CubeName").GetComponent<UILabel>();
        _selectClose = _dimensionCubeRoot.transform.Find("LeftInfo").Find("Close").gameObject;


        // Both calls use the fields assigned above, so they must stay after all the lookups.
        UpdateMoneyInfo();
        MakeCube();


        // CheckEffect waits another 0.2 s before its first NextEffect, so the first popup appears
        // about 0.4 s after entering the scene.
        Invoke("CheckEffect", 0.2f);

        Tutorial.CheckTutorial(DesignTutorial.Group.DimensionCube_First, null);

        EnterSceneEnd();
    }

    /// <summary>
    /// Spawns the cube Spine under LeftInfo/CubePosition, restores the last played level and ends
    /// by filling the panel through SelectCube.
    /// </summary>
    void MakeCube()
    {
        UITexture wheelPartsTexture = _dimensionCubeRoot.transform.Find("Background").GetComponent<UITexture>();

        Transform trLeftInfo = _dimensionCubeRoot.transform.Find("LeftInfo");

        _level = Global.Instance._GameData._dimensionEventCubeLastPlayLevel;
        // A stored 0 is treated as level 1, so the table lookup in SelectCube still finds a row.
        if (_level == 0) _level = 1;

        GameObject wheelPartsPrefab = ResManager.GetObject("DimensionCube/", "Prefab_DimensionCubeSpine");
        GameObject wheelPartsObj = NGUITools.AddChild(trLeftInfo.Find("CubePosition").gameObject, wheelPartsPrefab);
        Spine.Unity.SkeletonAnimation wheelSkeletonAnimation = wheelPartsObj.GetComponent<Spine.Unity.SkeletonAnimation>();
        Spine.Unity.SkeletonDataAsset data = ResManager.GetSkeletonDataAsset("DimensionCube/", "DimensionCubeSpine_SkeletonData");

        // 스킨 선택.
        wheelSkeletonAnimation.initialSkinName = "07";

        wheelSkeletonAnimation.skeletonDataAsset = data;
        // The skin name and data asset are set before Initialize(true), so the skeleton is built
        // with both.
        wheelSkeletonAnimation.Initialize(true);

        RenderQChanger wheelChanger = wheelPartsObj.gameObject.GetComponent<RenderQChanger>();
        wheelChanger.InitRenderQueue();

        TargetRenderQChanger wheelTargetRenderQChanger = wheelPartsObj.gameObject.GetComponent<TargetRenderQChanger>();
        // Ties the cube's render order to the background texture so the Spine draws in the right
        // layer against it.
        wheelTargetRenderQChanger.SetTarget(wheelPartsTexture, 1);

        SelectCube();

    }

    /// <summary>
    /// Refreshes the rewards, selection label, entry condition, start button and monster Spine for
    /// _level; if the table has no row for _level, it returns before changing any UI.
    /// </summary>
    void SelectCube()
    {
        _selectCubeInfo = TableManager.Instance.GetEventCubeList();

        DesignEventCube info = null;
        if (_selectCubeInfo.TryGetValue(_level, out info) == false) return;

        _name.text = TableManager.String(info._name);
        _description.text = TableManager.String(info._desc);


        ItemCard card = null;
        GameObject cardObj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

        // Old cards are cleared first, so switching level does not pile up cards from the previous
        // level.
        Util.RemoveChild(_rewardGrid.transform);

        // Each entry maps an item design id to its count; each one becomes a normal item card.
        foreach (KeyValuePair<int, int> item in info._rewardList)
        {
            Item it = new Item();
            it._designId = item.Key;
            it._count = item.Value;
	        it._isCondition = true;

            card = NGUITools.AddChild(_rewardGrid.gameObject, cardObj).GetComponent<ItemCard>();            
            card.setCard(it, BaseCard.CardType.Item_Normal, false);
        }

        // Two hidden cards always follow the real rewards; clicking either one runs
        // SelectRandomIcon, which opens the drop info popup.
        for (int idx = 0; idx < 2; ++idx)
        {
            card = NGUITools.AddChild(_rewardGrid.gameObject, cardObj).GetComponent<ItemCard>();
            card.setHiddonItem();
            SceneDirector.BuildButtonMessage(card.gameObject, this, "SelectRandomIcon");
        }
        _rewardGrid.Reposition();

        AttachChooseEffect();

        // A level can be entered only if it is at most one above _dimensionEventCubeLastLevel. For
        // example, with a value of 3, levels 1 to 4 show the start button and level 5 shows the
        // lock text.
        bool enteranceLevel = _level <= Global.Instance._GameData._dimensionEventCubeLastLevel + 1 ? true : false;
        _selectInfo.SetActive(true);
        _selectName.text = TableManager.String(info._name);        

        _selectClose.SetActive(!enteranceLevel);


        _conditionBack.color = info._levelColor;
        _difficultyLabel.text = TableManager.String(info._levelName);

        // A _needHonor of 0 means no rank requirement. Otherwise the required honor's name and sub
        // name are joined with a space and placed into the condition format.
        if (info._needHonor == 0)
        {
            _condition.text = TableManager.String(64631);
        }
        else
        {
            
            DesignHonor designHonor = TableManager.Instance.GetDesignHonor(info._needHonor);
            // "필요 {0} 등급"
            string rank = string.Format("{0} {1}", TableManager.String(designHonor._name), TableManager.String(designHonor._subName));
            _condition.text = string.Format(TableManager.String(64519), rank);       
        }


        DesignMonster monster = TableManager.Instance.GetMonster(info._monsterID);
        _startBtn.gameObject.SetActive(enteranceLevel);
        _startClose.gameObject.SetActive(!enteranceLevel);
        // For a locked level, the message combines the monster's name with the level name of the
        // row for _level - 1.
        if (enteranceLevel == false)
        {
            DesignEventCube conditionInfoDesignEventCube = TableManager.Instance.GetEventCubeLevel((short)(_level - 1));
           

            _startClose.text = string.Format(TableManager.String(64672), TableManager.String(monster._name), TableManager.String(conditionInfoDesignEventCube._levelName));            
        }


        // The previous monster Spine is removed first, so only the selected level's monster is
        // shown.
        Util.RemoveChild(_spineForm);
        GameObject prefab = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
        ObjectSpine spine = null;

        spine = NGUITools.AddChild(_spineForm.gameObject, prefab).GetComponent<ObjectSpine>();
        spine.Init(monster._spineFolder, monster._spineData, ObjectSpine.Animation.victory, _spineTarget);
    }

    /// <summary>
    /// Click handler for the two hidden reward cards; it opens the same drop info popup as
    /// DropInfoBtn in Message, for the current level.
    /// </summary>
    void SelectRandomIcon(UIButton btn)
    {
        DesignEventCube info = null;
        if (_selectCubeInfo.TryGetValue(_level, out info) == false) return;

        PopupDimensionCubeDropInfo popupDropInfo = PopupManager.Instance.Show<PopupDimensionCubeDropInfo>(PopupManager.PopupType.DimensionCubeDropInfo, Define.PopupAnimation.Open);
        popupDropInfo.InitPopup(info);

    }

    /// <summary>
    /// Reads shared game data to decide which popups to queue; the honor flag is cleared only when
    /// its popup is shown in NextEffect.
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
            // The result id is reset when the popup is queued, so the same result is not queued
            // again on a later visit.
            Global.Instance._GameData._playDimensionCubeID = 0;
        }

        Invoke("NextEffect", 0.2f);
    }

    /// <summary>
    /// Nothing here schedules the following entry, so later queue entries wait until NextShowEffect
    /// invokes this again.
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
            PopupDimensionCubeReward popup = PopupManager.Instance.Show<PopupDimensionCubeReward>(PopupManager.PopupType.DimensionCubeReward, Define.PopupAnimation.None);
            popup.InitPopup();
        }


        _effectList.RemoveAt(0);
    }

    /// <summary>
    /// Does nothing unless the current scene is a DimensionEventCubeScene. It schedules the next
    /// queued popup after 0.1 s and plays the after-scenario of the table row for
    /// _dimensionEventCubeLastLevel, if that row has one.
    /// </summary>
    public static void NextShowEffect()
    {
        DimensionEventCubeScene scene = SceneDirector.GetCurScene() as DimensionEventCubeScene;
        if (scene != null)
        {
            scene.Invoke("NextEffect", 0.1f);

            DesignEventCube tableInfo = TableManager.Instance.GetEventCubeLevel(Global.Instance._GameData._dimensionEventCubeLastLevel);
            if (tableInfo != null && tableInfo._scenarioAfter > 0)
            {
                Scenario.CheckScenario(tableInfo._scenarioAfter, tableInfo._monsterID, null);                
            }

        }
    }

    public void UpdateMoneyInfo()
    {
        _autoCurrency.UpdateMyCurrency();
    }

    /// <summary>
    /// Runs the first onClick handler of the top Close button, so the back key behaves exactly like
    /// pressing Close.
    /// </summary>
    public override bool AndroidBackButton()
    {
        // 메뉴 버튼 
        Transform trTopInfo = _dimensionCubeRoot.transform.Find("TopInfo");
        UIButton close = trTopInfo.Find("Close").GetComponent<UIButton>();
        close.onClick[0].Execute();

        return true;
    }

    /// <summary>
    /// Dispatches on the clicked GameObject's name, so these strings must match the object names in
    /// the prefab.
    /// </summary>
    void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            SceneDirector.ChangeScene("World", SceneDirector.LoadingType.Fade);
        }
        else if (btn.gameObject.name.Equals("StartBtn"))
        {          
            BattleStart();
        }
        else if (btn.gameObject.name.Equals("LevelUp"))
        {
            short level = (short)(_level + 1);
            // Wraps from _cubeMaxLevel back to 1. If the maximum is 1, the new level equals the
            // current one and the next check skips the refresh.
            if (level > DesignEventCube._cubeMaxLevel) level = 1;

            if (_level == level) return;

            _level = level;
            SelectCube();
        }
        else if (btn.gameObject.name.Equals("LevelDown"))
        {
            short level = (short)(_level - 1);
            // Wraps from 1 to _cubeMaxLevel. For example, with a maximum of 10, pressing LevelDown
            // at level 1 shows level 10.
            if (level < 1) level = DesignEventCube._cubeMaxLevel;

            if (_level == level) return;

            _level = level;
            SelectCube();
        }
        else if (btn.gameObject.name.Equals("DropInfoBtn"))
        {
            DesignEventCube info = null;
            if (_selectCubeInfo.TryGetValue(_level, out info) == false) return;

            PopupDimensionCubeDropInfo popupDropInfo = PopupManager.Instance.Show<PopupDimensionCubeDropInfo>(PopupManager.PopupType.DimensionCubeDropInfo, Define.PopupAnimation.Open);
            popupDropInfo.InitPopup(info);
        }
    }

    /// <summary>
    /// Checks the rank requirement first and then the AP count; if both pass, it opens the battle
    /// popup for the current level and its monster.
    /// </summary>
    void BattleStart()
    {
        DesignEventCube info = null;
        if (_selectCubeInfo.TryGetValue(_level, out info) == false) return;

        if (info._needHonor > 0)
        {
            DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            DesignHonor honorMin = TableManager.Instance.GetDesignHonor(info._needHonor);
            // Compares the honor row for the player's points with the required row by _index. For
            // example, if the player's index is 3 and the required index is 5, the required rank
            // is shown and no battle starts.
            if (honor._index < honorMin._index)
            {
                // 현재 {0} {1}등급입니다.
                InstanceMsg.Instance.AddMsg(string.Format(TableManager.String(53615), TableManager.String(honorMin._name), TableManager.String(honorMin._subName)), InstanceMsg.Position.Top);
                return;
            }
        }


        // An AP count of zero or less blocks the battle with a message.
        if (Global.Instance._GameData._dimensionEventCubeAP._apCount <= 0)
        {            
            InstanceMsg.Instance.AddMsg(53757, InstanceMsg.Position.Top);
            return;
        }            

        PopupDimensionCubeBattle popup = PopupManager.Instance.Show<PopupDimensionCubeBattle>(PopupManager.PopupType.DimensionCubeBattle, Define.PopupAnimation.Open);
        popup.InitPopup(DayOfWeek.Monday, _level, info._monsterID);
    }

    /// <summary>
    /// Replaces the selection effect under FxChoose. Every RenderQChanger in the new copy,
    /// including inactive ones, gets a TargetRenderQChanger bound to the BG sprite, and then the
    /// choose animation sequence is played.
    /// </summary>
    void AttachChooseEffect()
    {
        UISprite sprFx = _selectInfo.transform.Find("BG").GetComponent<UISprite>();

        Transform trFxChoose = _selectInfo.transform.Find("FxChoose");
            
        Util.RemoveChild(trFxChoose);

        GameObject fx = NGUITools.AddChild(trFxChoose.gameObject, _prefabChoose);
        RenderQChanger[] listChanger = fx.GetComponentsInChildren<RenderQChanger>(true);
        TargetRenderQChanger trqc = null;
        foreach (RenderQChanger qChanger in listChanger)
        {
            trqc = qChanger.gameObject.AddComponent<TargetRenderQChanger>();
            trqc.SetTarget(sprFx, 3);
        }

        AnimationSequence seq = fx.AddComponent<AnimationSequence>();
        seq.PlaySequence("Ani_DimensionCube_Choose");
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
