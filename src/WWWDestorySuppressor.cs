/*
 * Demolishes a suppressor. Req stamps the user id and sends. On success, Ack removes the
 * suppressor from the inventory by the index the reply returns, closes the suppressor popup and
 * shows the demolition effect.
 */
using UnityEngine;

//-------------------------------------------------------------
public class DestroySuppressorParamInput : WWWParamInput
{
	public long		_idx;
	public int		_suppressorId;
}

//-------------------------------------------------------------
public class DestroySuppressorParamOutput : WWWParamOutput
{
	public long		_idx;
	public int		_suppressorId;

}

//-------------------------------------------------------------
public class WWWDestroySuppressor : WWWData
{
    private string _baseURL     = "content/suppressor/destroySuppressor/";
    
	public DestroySuppressorParamInput		_inputParam  = new DestroySuppressorParamInput();  
	public DestroySuppressorParamOutput		_outputParam = new DestroySuppressorParamOutput();   

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

        base.Req();
    }

	public WWWParamOutput Ack(string response)
    {
		_outputParam = JsonUtility.FromJson<DestroySuppressorParamOutput>(response);

		if ( _outputParam._result != STATE.STATE_SUCCESS ) {
			Log.Error("response content error");
			return _outputParam;
		}

		// Removal uses the index from the reply, not the index that was sent.
		Global.Instance.GetInventory().RemoveSuppressor(_outputParam._idx);

		// The suppressor popup closes before the effect opens.
		PopupManager.Instance.Close(PopupManager.PopupType.Suppressor, Define.PopupAnimation.Close);

		// effect result
		PopupFXSuppressorDemolish popup = PopupManager.Instance.Show<PopupFXSuppressorDemolish>(PopupManager.PopupType.FX_Suppressor_Demolish);
		popup.InitPopup(-1);

		return _outputParam;
    }
}
