/*
 * Asks the server for the connect reward event. When a successful response reports a reward, it
 * chains a storage count request so that count is fetched again.
 */
using UnityEngine;

//--------------------------------------------------------------------
public class GeConnectRewardParamInput : WWWParamInput
{
}

public class GetConnectRewardParamOutput : WWWParamOutput
{
	/// <summary>
	/// Read only after a success result; when true, Ack follows up with a storage count request.
	/// </summary>
	public bool isRecv;
}

//--------------------------------------------------------------------
public class WWWEventConnectReward : WWWData
{
	string _baseURL = "content/Event/GetConnectReward/";
	
	// sending	
	public GeConnectRewardParamInput _inputParam = new GeConnectRewardParamInput();
	// recieve	
	public GetConnectRewardParamOutput _outputParam = new GetConnectRewardParamOutput();		

	//--------------------------------------------------------------------
	public WWWEventConnectReward() {}

	//--------------------------------------------------------------------
	public override void Req( )
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, false, 3, true );

		base.Req();
	}

	//--------------------------------------------------------------------
	public WWWParamOutput Ack( string res )
	{
        _outputParam = JsonUtility.FromJson<GetConnectRewardParamOutput>(res);

		if ( _outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error( "response content error" );
			return _outputParam;
		}

        if (_outputParam.isRecv)
        {
            // The follow-up is added through WebConnector and sent immediately; a false flag or a
            // failure result sends nothing further.
            WWWGetStorageCount reqStorageCount = WebConnector.Instance.Add<WWWGetStorageCount>();
            reqStorageCount.Req();
        }

        return _outputParam;
	}
}
