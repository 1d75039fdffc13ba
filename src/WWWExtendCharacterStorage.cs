/*
 * Buys more character storage. Req sends the current storage cap, and Ack stores the cap returned
 * by the server along with the new cash and event-cash balances. It then rebuilds the character
 * lists of whichever character info, search or sell popups are open, and reports mission progress.
 */
using UnityEngine;
using System;

[Serializable]
public class ExtendCharacterStorageParamInput : WWWParamInput
{
    public short _extendStorageCount;
}

[Serializable]
public class ExtendCharacterStorageParamOutput : WWWParamOutput
{
    public short _extendStorageCount;
    public long _gold;
    public int _cash;
    public int _eventCash;
}

[Serializable]
public class WWWExtendCharacterStorage : WWWData
{
    private string _baseURL = "content/character/extendCharacterStorage/";
    public ExtendCharacterStorageParamInput _inputParam = new ExtendCharacterStorageParamInput();
    public ExtendCharacterStorageParamOutput _outputParam = new ExtendCharacterStorageParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        // This sends the locally known current cap; the new value comes only from the reply
        // handled in Ack.
        _inputParam._extendStorageCount = Global.Instance._GameData._characterStorageMax;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, false, 3, true, string.Empty);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<ExtendCharacterStorageParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        AnalyticsIntegration.Instance.LogRetention("character_inventory_extend");

        // The cap and balances are assigned from the reply rather than computed locally.
        Global.Instance._GameData._characterStorageMax = _outputParam._extendStorageCount;
        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;

        // Each popup is refreshed only if it is open. initList is called after the cap is stored,
        // so each open list is rebuilt against the updated game data.
        var popup = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
        if ( null != popup)
        {
            popup.getCharacterList().initList();
        }

        var searchPopup = PopupManager.Instance.GetPopupScript<PopupSearchCharacter>(PopupManager.PopupType.SearchCharacter);
        if (null != searchPopup)
        {
            searchPopup.getCharacterList().initList();
        }

        var sellPopup = PopupManager.Instance.GetPopupScript<PopupCharacterSell>(PopupManager.PopupType.CharacterSell);
        if (null != sellPopup)
        {
            sellPopup.getCharacterList().initList();
        }

        // 캐릭터 인벤토리 확장 미션
        WWWMissionProgress.SendProgress(DesignMission.Condition.Inventory_Character_Extend, 1);

        return _outputParam;
    }
}
