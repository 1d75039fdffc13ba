/*
 * Sends a character to explore a world and applies the outcome. Req marks an exploration as
 * pending in a static flag and copies the span-time setting onto the request format. Ack clears
 * that flag, applies items and currencies, converts the world's timestamp fields and stores the
 * world. It then refreshes the world map, tutorials, missions and any open fast-search or search
 * popups, and reports union progress for the world's group.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ExploreWorldParamInput : WWWParamInput
{
    public long _worldIdx;
    public int _worldId;
    public long _charIdx;
    public int _charId;
    public bool _isTutorialCheck;
}

[Serializable]
public class ExploreWorldParamOutput : WWWParamOutput
{
    public long _worldIdx;
    public int _worldId;
    public long _charIdx;
    public int _charId;
    public long _gold;
    public int _cash;
    public int _eventCash;
    public List<Item> _itemList = new List<Item>();
    public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
}

[Serializable]
public class WWWExploreWorld : WWWData
{
    private string _baseURL = "content/world/exploreWorld/";

    /// <summary>
    /// This is copied onto the request format after the format is built, so a caller can switch off
    /// the request span-time check for a single request.
    /// </summary>
    public bool _isCheckRequestSpanTime = true;
    public ExploreWorldParamInput _inputParam = new ExploreWorldParamInput();
    public ExploreWorldParamOutput _outputParam = new ExploreWorldParamOutput();

    /// <summary>
    /// Because it is static, every instance shares it. Ack clears it before checking the result, so
    /// a failed response also resets it.
    /// </summary>
    public static bool _prevExplore = false;  // true in Request method, false in Ack method

    public override void Req()
    {
        _prevExplore = true;
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, false, 3, true, string.Empty);
        _webFormat._isCheckRequestSpanTime = _isCheckRequestSpanTime;
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _prevExplore = false;

        _outputParam = JsonUtility.FromJson<ExploreWorldParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error(string.Format("response content error : {0}", _outputParam._result));
            return _outputParam;
        }

        // Log.Analytics History Logger
        DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        Character ch = Global.Instance.GetInventory().GetCharacterData(_outputParam._charIdx);
        DesignWorld world = TableManager.Instance.GetWorld(_outputParam._worldId);
        // The format "{2}" selects only its third argument, so the logged value is the world's
        // display name.
        AnalyticsIntegration.Instance.LogRetention("explore_try", 
            string.Format("{2}", string.Format("{0} {1}", TableManager.String(honor._name), TableManager.String(honor._subName)), ch._grade, TableManager.String(world._name)));
        
        Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
        Global.Instance._GameData._gold = _outputParam._gold;
        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;
         
        // Server times arrive as milliseconds since the 1970 base. Anything below 1 becomes
        // default(DateTime) to mark the time as unset; 86400000, for example, gives the base plus
        // one day. The conversion runs before SetWorld so the object passed in already holds the
        // DateTime values.
        _outputParam._data._findDungeonLimit = (1d > _outputParam._data._findDungeonLimitDouble) ? default(DateTime) : (new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble));
        _outputParam._data._findMonsterLimit = (1d > _outputParam._data._findMonsterLimitDouble) ? default(DateTime) : (new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble));
        _outputParam._data._findEssenceUpdate = (1d > _outputParam._data._findEssenceUpdateDouble) ? default(DateTime) : (new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble));

        Global.Instance._GameData._inventory.SetWorld(_outputParam._data);

        WorldScene _worldScene = SceneDirector.GetCurScene() as WorldScene;
        if (_worldScene != null)
        {
            WorldManager _worldManager = _worldScene.GetWorldManager();
            _worldManager.UpdateWorldState(_outputParam._data._worldId);

            // UI 갱신
            _worldScene._globalMenu.CheckFastSearchAfterTutorial();

            // 탐색 30턴 미션
            CompWorld comp_world = _worldManager.FindCompWorld(_outputParam._data._worldId);
            // With 10 to 29 turns left, only the tutorial check can fire. At 30 or more, the
            // mission progress is sent as well, and the tutorial check still runs if that tutorial
            // is incomplete.
            int iTurn = comp_world.GetLeftTurn();
            if (!Tutorial.IsTutorialComplete(DesignTutorial.Group.SearchTurn) && iTurn >= 10)
            {
                Tutorial.CheckTutorial(DesignTutorial.Group.SearchTurn);
            }
            if (iTurn >= 30)
            {
                WWWMissionProgress.SendProgress(DesignMission.Condition.Search_30_Turn, 1);
            }
        }

        // 빠른 탐색에서 캐릭터 보내는 팝업
        var popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.FastSearch);
        if (null != popup)
        {
            // The character just sent is removed from the fast-search popup's list so that list no
            // longer shows it.
            PopupFastSearch _popup = popup.GetComponent<PopupFastSearch>();
            _popup.RemoveList(_outputParam._charIdx);
        }
        // 보급받는 팝업 업데이트
        popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.Search);
        if (popup != null)
        {
            PopupSearch Page = popup.GetComponent<PopupSearch>();
            Page.InitPopup(_outputParam._data._worldId);
        }

        // The tutorial flag is read from the request input because the response carries no such
        // field.
        if (_inputParam._isTutorialCheck)
        {
            Tutorial.CheckTutorial(DesignTutorial.Group.Search);
        }

        if (_worldScene != null)
        {
            _worldScene.UpdateTopInfo();
            _worldScene._globalMenu.UpdateSearchReport();
        }

        // union
        DesignWorldGroup group = TableManager.Instance.GetWorldGroup(world._group);
        UnionManager.Instance.SendProgress(DesignUnion.Condition.Search_Area_Time, group._group, 1);

        return _outputParam;
    }
}
