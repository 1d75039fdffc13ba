/*
 * Toggles whether one defender slot of an essence is hidden, and keeps the local essence in sync.
 * Ack handles two server states by showing message 102307, queuing a WWWUpdateEssence for the
 * reply's world, and reporting success. Otherwise it finds the world's essence and, if the current
 * user owns it, sets the slot's blind flag and refreshes the supplier popup. If the user does not
 * own it, it takes the same refresh path. Confirming the message runs OnUpdateEssence.
 */
using UnityEngine;

public class HideEssenceDefencerParamInput : WWWParamInput
{
    public long _worldIdx;
    public int _worldId;
    /// <summary>
    /// One-based slot number; Ack accepts 1 to 5 only.
    /// </summary>
    public byte _slot;
}

public class HideEssenceDefencerParamOutput : WWWParamOutput
{
    public long _worldIdx;
    public int _worldId;
    public byte _slot;
    public bool _isBlind;
}

public class WWWHideEssenceDefencer : WWWData
{
    private string _baseURL = "content/essence/hideEssenceDefencer/";

    public HideEssenceDefencerParamInput _inputParam = new HideEssenceDefencerParamInput();
    public HideEssenceDefencerParamOutput _outputParam = new HideEssenceDefencerParamOutput();

	public WWWHideEssenceDefencer()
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
        _outputParam = JsonUtility.FromJson<HideEssenceDefencerParamOutput>(response);

        // The essence changed on the server, so the user is told and a fresh essence fetch is
        // queued instead of applying the blind flag.
        if (_outputParam._result == WWWData.STATE.STATE_ESSENCE_UPDATE)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);

            WWWUpdateEssence web = WebConnector.Instance.Add<WWWUpdateEssence>();

            web._inputParam._worldIdx = _outputParam._worldIdx;
            web._inputParam._worldId = _outputParam._worldId;

            web.Req();

            _outputParam._result = WWWData.STATE.STATE_SUCCESS;

            return _outputParam;
        }
        else if(_outputParam._result == WWWData.STATE.STATE_ESSENCE_DEFENCE_NOT_YET)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);

            WWWUpdateEssence web = WebConnector.Instance.Add<WWWUpdateEssence>();

            web._inputParam._worldIdx = _outputParam._worldIdx;
            web._inputParam._worldId = _outputParam._worldId;

            web.Req();

            _outputParam._result = WWWData.STATE.STATE_SUCCESS;

            return _outputParam;
        }
        else if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // The world is looked up by the reply's _worldId, and its essence through
        // world._findEssenceIdx.
        World world = Global.Instance.GetInventory().GetWorld(_outputParam._worldId);
        Essence essence = Global.Instance.GetInventory().GetEssence(world._findEssenceIdx);

        // Only the owner's local copy is edited; for anyone else the essence is refetched.
        if (Global.Instance._GameData._userId == essence._owner._userId)
        {
            // Slots outside 1..5 are silently ignored, which keeps the index below in range.
            if (_outputParam._slot < 1 || _outputParam._slot > 5)
            {
            }
            else
            {
                // The slot is turned into a zero-based index: slot 3 writes _defencer[2].
                essence._owner._defencer[_outputParam._slot - 1]._isBlind = _outputParam._isBlind;

                // The changed essence is written back to the inventory before the popup redraws
                // its blind state.
                Global.Instance.GetInventory().SetEssence(essence);

                PopupSupplier popupSupplier = PopupManager.Instance.GetPopupScript<PopupSupplier>(PopupManager.PopupType.Supplier);
                if(popupSupplier != null)
                {
                    popupSupplier.UpdateBlind();
                }
            }
        }
        else
        {
            // The result stays success here, but the view is treated as stale and the essence is
            // reloaded.
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);

            WWWUpdateEssence web = WebConnector.Instance.Add<WWWUpdateEssence>();

            web._inputParam._worldIdx = _outputParam._worldIdx;
            web._inputParam._worldId = _outputParam._worldId;

            web.Req();         
        }

        return _outputParam;
    }

    /// <summary>
    /// Runs on confirming message 102307: closes the supplier popup, then the message box itself.
    /// </summary>
    public void OnUpdateEssence(GameObject popupObj, UIButton btn)
    {
        PopupManager.Instance.Close(PopupManager.PopupType.Supplier, Define.PopupAnimation.Close);

        MsgBox.Instance.Close(popupObj);
    }
}
