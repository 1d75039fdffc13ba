/*
 * Levels up a dungeon on the server and resyncs everything that shows it. Ack logs analytics,
 * applies items and currency balances, and stores the returned dungeon. It then refreshes any open
 * level-up, dungeon and fortress popups, always shows the level-up popup, and reports mission and
 * tutorial progress. Finally it refreshes the town on the world map and queues a fresh dungeon
 * fetch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ExtendDungeonParamInput : WWWParamInput
{
    public long _dungeonIdx;
    public int _dungeonId;
}

[Serializable]
public class ExtendDungeonParamOutput : WWWParamOutput
{
    public long _dungeonIdx;
    public int _dungeonId;
    public long _gold;
    public int _cash;
    public int _eventCash;
    public List<Item> _itemList = new List<Item>();
    public GetDungeonPramOutPutData _data = new GetDungeonPramOutPutData();
}

[Serializable]
public class WWWExtendDungeon : WWWData
{
    private string _baseURL = "content/world/extendDungeon/";
    public ExtendDungeonParamInput _inputParam = new ExtendDungeonParamInput();
    public ExtendDungeonParamOutput _outputParam = new ExtendDungeonParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, false, 3, true, string.Empty);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<ExtendDungeonParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }


        // Analytics uses the dungeon id from the returned data block rather than the top-level id.
        DesignDungeon dungeon = TableManager.Instance.GetDungeon(_outputParam._data._dungeonId);
        AnalyticsIntegration.Instance.LogRetention("dungeon_extend", TableManager.String(dungeon._name));

        Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
        Global.Instance._GameData._gold = _outputParam._gold;
        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;
        // SetDungeon runs before the popup refreshes below so that they read the updated dungeon.
        Global.Instance._GameData._inventory.SetDungeon(_outputParam._data);

        var popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.DungeonLevelUp);
        if (null != popup)
        {
            PopupDungeonLevelUp _popup = popup.GetComponent<PopupDungeonLevelUp>();
            _popup.UpdateInformation();
        }


        popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.Dungeon);
        if (popup != null)
        {
            PopupDungeon Page = popup.GetComponent<PopupDungeon>();
            // The popup is re-initialised with its own list-open state and current tab, so the
            // user's view is kept while the data refreshes.
            Page.InitPopup(_outputParam._data._idx, Page._isOpenDungeonList, Page._curTab);
        }


        popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.DungeonFortress);
        if (popup != null)
        {
            PopupDungeonFortress Page = popup.GetComponent<PopupDungeonFortress>();
            Page.InitPopup(_outputParam._data._idx, Page._isOpenDungeonList, Page._curTab);
        }

        // Unlike the conditional refreshes above, this popup is shown on every successful extend.
        PopupLevelUp _popupLevelUp = PopupManager.Instance.Show<PopupLevelUp>(PopupManager.PopupType.LevelUp);
        _popupLevelUp.DungeonLevelUp(_outputParam._data._idx);

        // dungeon extend mission check
        WWWMissionProgress.SendProgress(DesignMission.Condition.Dungeon_LevelUp, 1);
        Tutorial.SendTutorial(DesignTutorial.Group.ExtendDungeon);

        WorldScene _worldScene = SceneDirector.GetCurScene() as WorldScene;

        if (_worldScene != null)
        {
            WorldManager _worldManager = _worldScene.GetWorldManager();
            
            // 타운 UI 갱신
            _worldManager.UpdateTownState();
        }

        // 던전 정보 갱신
        WWWGetDungeon _wwwGetDungeon = WebConnector.Instance.Add<WWWGetDungeon>();
        _wwwGetDungeon.Req();

        return _outputParam;
    }
}
