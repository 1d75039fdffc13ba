/*
 * Sends the current user id to the prevPayment endpoint and parses the reply into _outputParam.
 * Req fills the id from the global game data, builds the web format with Ack as the callback, and
 * then hands off to the base request. Ack only deserializes the reply and logs a failure. It
 * changes no game state, so callers read the result from the returned output or from the field.
 * The partial input and output classes declare no fields here.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////
// 파라미터
public partial class PrevPaymentParamInput : WWWParamInput
{
}

public partial class PrevPaymentParamOutput : WWWParamOutput
{
}

///////////////////////////////////////////////////////////////////////////////////////////
public class WWWPrevPayment : WWWData
{
    //////////////////////////////////////////////////////////////////////////////
    // 통신
    //////////////////////////////////////////////////////////////////////////////
    private string _baseURL = "content/item/prevPayment/";
    public PrevPaymentParamInput _inputParam = new PrevPaymentParamInput();
    public PrevPaymentParamOutput _outputParam = new PrevPaymentParamOutput();

    //--------------------------------------------------------------------------
    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    // 리턴 -------------------------------------------------------------------
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<PrevPaymentParamOutput>(response);
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        return _outputParam;
    }
}
