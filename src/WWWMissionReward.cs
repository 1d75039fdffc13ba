/*
 * Claims a mission reward and applies it locally. Req stamps the request with a year and day of
 * year taken after shifting UTC by nine hours. Ack parses the reply and, on failure, only logs and
 * returns. Otherwise it records the reward and adds the items, shows the reward popup, refreshes
 * whichever mission popup is open and uses the first active reward item right away. It then
 * updates the world menu and money display, fetches the storage count when flagged, and checks for
 * a new title after single missions.
 */
using UnityEngine;
using System;

public class WWWMissionReward : WWWData
{
    private string _baseURL = "content/mission/missionReward/";

    public MissionRewardParamInput _inputParam = new MissionRewardParamInput();
    public MissionRewardParamOutput _outputParam = new MissionRewardParamOutput();

    public WWWMissionReward() : base()
    {

    }


    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        // The nine-hour shift moves the day boundary: 20:00 UTC on the last day of a year already
        // counts as day 1 of the next year.
        DateTime time = DateTime.UtcNow.AddHours(9);
        _inputParam._rewardYear = time.Year;
        _inputParam._rewardDayOfYear = time.DayOfYear;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<MissionRewardParamOutput>(response);

        

        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        Global.Instance.GetInventory().MissionReward(_outputParam._missionID, _outputParam._isGroup, _outputParam._rewardTime);
        // Items are merged into the inventory before the popup and before the auto-use loop below,
        // which reads counts back from the inventory.
        Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);

        // The reward popup opens only when the reply carries at least one item.
        if (_outputParam._itemList.Count > 0)
        {
            PopupMissionRewardGet popup = PopupManager.Instance.Show<PopupMissionRewardGet>(PopupManager.PopupType.MissionRewardGet);
            popup.InitPopup(_outputParam._missionID, _outputParam._isGroup);
        }

        // The mission popup is looked up under three popup types in turn, and only the first one
        // found is refreshed.
        PopupMission popupMission = PopupManager.Instance.GetPopupScript<PopupMission>(PopupManager.PopupType.Mission);
        if (popupMission == null)
            popupMission = PopupManager.Instance.GetPopupScript<PopupMission>(PopupManager.PopupType.MissionBeginner);
        if (popupMission == null)
            popupMission = PopupManager.Instance.GetPopupScript<PopupMission>(PopupManager.PopupType.MissionDaily);
        if (popupMission != null)
        {
            popupMission.RefreshMission(_outputParam._missionID, _outputParam._isGroup);
        }

        {
            DesignItem designItem = null;
            foreach (Item item in _outputParam._itemList)
            {
                designItem = item.getDesignData();
                if (designItem == null)
                    continue;

                // Only the first active item is used. Its inventory copy is fetched by idx so that
                // the whole stored count is sent, the reward popup just shown is closed without
                // animation, and the loop stops.
                if (designItem.isActive())
                {
                    Item useItem = Global.Instance.GetInventory().GetItemData(item._idx);

                    WWWUseItem www = WebConnector.Instance.Add<WWWUseItem>();
                    www._inputParam._useItem = useItem;
                    www._inputParam._count = useItem._count;
                    www.Req();

                    PopupManager.Instance.Close(PopupManager.PopupType.MissionRewardGet, Define.PopupAnimation.None);
                    break;
                }
            }
        }

        WorldScene worldScene = (SceneDirector.GetCurScene() as WorldScene);
        if (worldScene != null)
        {
            // A group reward rebuilds the menu's mission info; every reward updates the
            // new-mission icon.
            if (_outputParam._isGroup)
                worldScene._globalMenu.InitMissionInfo();

            worldScene._globalMenu.UpdateMissionIconNew();
        }

        SceneDirector.Instance.UpdateMoneyInfo();

        // The storage count is requested only when the reply flags a storage reward.
        if (_outputParam._isStorageReward)
        {
            WWWGetStorageCount www = WebConnector.Instance.Add<WWWGetStorageCount>();
            www.Req();
        }

        // Titles are checked only after single missions; a result above 0 is the title id to
        // announce.
        if (_outputParam._isGroup == false)
        {
            int nTitleID = TableManager.Instance.CheckTitleCondition(DesignTitle.GetType.Mission, _outputParam._missionID);
            if (nTitleID > 0)
            {
                QuickNotice.Instance.AddNewTitleNotice(nTitleID);
            }
        }

        return _outputParam;
    }
}
