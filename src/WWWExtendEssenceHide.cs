/*
 * Raises the hide level of an essence in a world. Ack handles STATE_ESSENCE_UPDATE and
 * STATE_ESSENCE_DEFENCE_NOT_YET the same way: it shows a message whose button runs
 * OnUpdateEssence, queues a WWWUpdateEssence for the same world, and rewrites the result to
 * success. On plain success it stores the gold. It then updates the hide cap only if the current
 * user owns the essence; otherwise it repeats the message-and-refresh path.
 */
using UnityEngine;
using System;

[Serializable]
public class ExtendEssenceHideParamInput : WWWParamInput
{
    public long _worldIdx;
    public int _worldId;
    public int _essenceId;
}

[Serializable]
public class ExtendEssenceHideParamOutput : WWWParamOutput
{
    public long _worldIdx;
    public int _worldId;
    public int _essenceId;
    public long _gold;
    public byte _maxBlind;
}

[Serializable]
public class WWWExtendEssenceHide : WWWData
{
    private string _baseURL = "content/essence/extendEssenceHide/";
    public ExtendEssenceHideParamInput _inputParam = new ExtendEssenceHideParamInput();
    public ExtendEssenceHideParamOutput _outputParam = new ExtendEssenceHideParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, false, 3, true, string.Empty);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<ExtendEssenceHideParamOutput>(response);
        
        // 정령이 갱신된 경우
        if (_outputParam._result == WWWData.STATE.STATE_ESSENCE_UPDATE)
        {            
            // 메시지 창
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);

            // 정령 갱신
            var reqUpdateEssence = WebConnector.Instance.Add<WWWUpdateEssence>();
            // The world index and id come from the reply, so the refresh targets the world the
            // server reported.
            reqUpdateEssence._inputParam._worldIdx   = _outputParam._worldIdx;
            reqUpdateEssence._inputParam._worldId    = _outputParam._worldId;
            reqUpdateEssence.Req();

            // The result is reported as success so the caller does not treat it as an error; the
            // message and the refresh handle this case.
            _outputParam._result = WWWData.STATE.STATE_SUCCESS;

            return _outputParam;
        }

        if (_outputParam._result == WWWData.STATE.STATE_ESSENCE_DEFENCE_NOT_YET)
        {
            // 메시지 창
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);

            // 정령 갱신
            var reqUpdateEssence = WebConnector.Instance.Add<WWWUpdateEssence>();
            reqUpdateEssence._inputParam._worldIdx   = _outputParam._worldIdx;
            reqUpdateEssence._inputParam._worldId    = _outputParam._worldId;
            reqUpdateEssence.Req();

            _outputParam._result = WWWData.STATE.STATE_SUCCESS;            

            return _outputParam;
        }

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        Global.Instance._GameData._gold = _outputParam._gold;

        // 은폐도 갱신
        World world = Global.Instance.GetInventory().GetWorld(_outputParam._worldId);
        // The essence is found through the world's _findEssenceIdx, not through the essence id in
        // the reply.
        Essence essence = Global.Instance.GetInventory().GetEssence(world._findEssenceIdx);

        // 정령주가 같으면
        if ( Global.Instance._GameData._userId == essence._owner._userId)
        {
            // The new _maxBlind is written to the local essence and stored back only when the
            // current user is its owner.
            essence._owner._maxBlind = _outputParam._maxBlind;

            Global.Instance.GetInventory().SetEssence(essence);

            // 팝업 업데이트
            var popup = PopupManager.Instance.GetPopupScript<PopupSupplier>(PopupManager.PopupType.Supplier);
            if (null != popup)
            {
                popup.UpdateBlind();
            }
        }
        else
        {
            // 다르면, 정령 정보 갱신
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);

            // 정령 갱신
            var reqUpdateEssence = WebConnector.Instance.Add<WWWUpdateEssence>();
            // A non-owner gets the same message and essence refresh as the two special statuses,
            // and _maxBlind is not applied.
            reqUpdateEssence._inputParam._worldIdx = _outputParam._worldIdx;
            reqUpdateEssence._inputParam._worldId = _outputParam._worldId;
            reqUpdateEssence.Req();
        }

        return _outputParam;
    }

    /// <summary>
    /// This is the button callback for every message shown here. It closes the supplier popup
    /// first, then the message box passed in.
    /// </summary>
    public void OnUpdateEssence(GameObject popupObj, UIButton btn)
    {
        PopupManager.Instance.Close(PopupManager.PopupType.Supplier, Define.PopupAnimation.Close);
        MsgBox.Instance.Close(popupObj);
    }
}
