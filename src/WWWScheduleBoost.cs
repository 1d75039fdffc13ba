/*
 * Sends a boost value for the schedule and, on a successful reply, hands the parsed reply to
 * Scheduler.WWWResponseChangeBoost; failed replies are only logged.
 */
using UnityEngine;

public class ScheduleBoostParamInput : WWWParamInput
{
    /// <summary>
    /// Boost value sent to the server; the reply's _boost is what the Scheduler receives.
    /// </summary>
    public float _boost;
}

public class ScheduleBoostParamOutput : WWWParamOutput
{
    public float _boost;
}

public class WWWScheduleBoost : WWWData
{
    private string _baseURL = "content/schedule/scheduleBoost/";

    public ScheduleBoostParamInput _inputParam = new ScheduleBoostParamInput();
    public ScheduleBoostParamOutput _outputParam = new ScheduleBoostParamOutput();

    public WWWScheduleBoost()
    {
    }

    override public void Req()
    {
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<ScheduleBoostParamOutput>(response);

        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        Scheduler.Instance.WWWResponseChangeBoost( _outputParam );

        return _outputParam;
    }
}
