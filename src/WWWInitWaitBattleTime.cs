/*
 * Clears the waiting time for battle registration. On success Ack applies item changes from the
 * reply and replaces the local wait list with an empty one. It then redraws both character lists
 * of the registration popup if it is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class InitWaitBattleTimeParamInput : WWWParamInput
{
    public int      _worldId = 0;
    public int      _cityId = 0;
    public long     _registrationIdx = 0;
}

public class InitWaitBattleTimeParamOutput : WWWParamOutput
{
    /// <summary>
    /// The world, city and registration fields in the reply are not read by Ack.
    /// </summary>
    public int                  _worldId = 0;
    public int                  _cityId = 0;
    public long                 _registrationIdx = 0;
    public List<Item>           _itemList = new List<Item>();
}

public class WWWInitWaitBattleTime : WWWData
{
    private string _baseURL = "content/otherworld/InitWaitBattleTIme/";

    public InitWaitBattleTimeParamInput _inputParam = new InitWaitBattleTimeParamInput();
    public InitWaitBattleTimeParamOutput _outputParam = new InitWaitBattleTimeParamOutput();

    public WWWInitWaitBattleTime()
    {

    }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<InitWaitBattleTimeParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Item changes from the reply, such as a spent cost, are applied first.
        Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

        // All waits are dropped, not only the one for _registrationIdx.
        Global.Instance.GetInventory().SetWaitBattleTimeList(new System.Collections.Generic.List<WaitBattleTimeData>());

        PopupOtherWorldRegistration popup = PopupManager.Instance.GetPopupScript<PopupOtherWorldRegistration>(PopupManager.PopupType.OtherWorldRegistration);
        if (popup != null)
        {
            // Both lists are redrawn, so characters that were waiting show as free.
            popup.UpdateCharacterList();
            popup.UpdateBottomCharacterList();
        }

        return _outputParam;
    }
}
