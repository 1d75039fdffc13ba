/*
 * Sends a lock or unlock request for one character. On success it writes the server's lock state
 * into the inventory and refreshes the character info popup if that popup is open. Non-success
 * replies are logged and returned without touching local data.
 */
using UnityEngine;
using System;

//------------------------------------------------------------------------------
// lockCharacter
//------------------------------------------------------------------------------
[System.Serializable]
public class LockCharacterParamInput : WWWParamInput
{
    public enum eType
    {
        none,
        eLock,		
        eUnLock,
        size
    };
    /// <summary>
    /// This is the requested action only; the local lock state is later taken from the reply's
    /// _isLock, not from this value.
    /// </summary>
    public eType _type;

    /// <summary>
    /// Index of the character to change; the reply's _Idx decides which inventory entry is updated.
    /// </summary>
    public long _Idx;
};

[System.Serializable]
public class LockCharacterParamOutput : WWWParamOutput
{
    public long _Idx;
    public bool _isLock;
};

public class WWWLockCharacter : WWWData
{
    string _baseURL = "content/character/lockCharacter/";

    public LockCharacterParamInput _inputParam = new LockCharacterParamInput();
    public LockCharacterParamOutput _outputParam = new LockCharacterParamOutput();

    //------------------------------------------------------------------------------
    // Request HTTP
    //------------------------------------------------------------------------------
    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }


    //------------------------------------------------------------------------------
    // Process response
    //------------------------------------------------------------------------------
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<LockCharacterParamOutput>(response);

        if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        //캐릭터 데이타 갱신.
        Global.Instance._GameData._inventory.setCharacterLock(_outputParam._Idx, _outputParam._isLock);

        // GetPopupScript yields null when the popup is not open, in which case no UI refresh
        // happens.
        PopupCharacterInfo popupCharacterInfo = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
        if(popupCharacterInfo != null)
        {
            (popupCharacterInfo.getCharacterList() as CharacterList).onSortAndFilter(CharacterListSort.listFilter.max, false, false);
            // After the list is re-sorted with the max filter and both flags false, the info panel
            // is redrawn with argument 0.
            popupCharacterInfo.UpdateCharacterInfo(0);
        }

        return _outputParam;
    }
}
