/*
 * Asks the server to recalculate one essence entry and stores the result. Req passes extra
 * connector options, and Ack stores the returned essence in inventory. When the world scene is
 * active, Ack also refreshes the matching world's essence state. isIndicator returns false for
 * this request.
 */
using UnityEngine;

public class CalcEssenceParamInput : WWWParamInput
{
	public long _essenceIdx = 0;
}

public class CalcEssenceParamOutput : WWWParamOutput
{
	public long _essenceIdx = 0;
	public Essence _essence = new Essence ();
}

public class WWWCalcEssence : WWWData
{
	string _baseURL = "content/essence/calcEssence/";
	public CalcEssenceParamInput _inputParam = new CalcEssenceParamInput ();
	public CalcEssenceParamOutput _outputParam = new CalcEssenceParamOutput ();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, false, 3, false, string.Empty);
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<CalcEssenceParamOutput> (response);

		if (_outputParam._result == STATE.STATE_INVALID_REQUEST_KEY)
		{
			Log.Normal ("response content error - STATE_INVALID_REQUEST_KEY");
			return _outputParam;
		}
		else if (_outputParam._result == STATE.STATE_ESSENCE_UPDATE)
		{
			Log.Normal ("response content error - STATE_ESSENCE_UPDATE");
			_outputParam._result = STATE.STATE_SUCCESS;
			return _outputParam;
		}
		else if (_outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}
			
		Global.Instance.GetInventory().SetEssence( _outputParam._essence );

		// The scene refresh runs only when the last recorded scene is World; the cast below still
		// guards against another scene type.
		if( !SceneDirector.GetLastScene().Equals("World") )
			return _outputParam;

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if( null != worldScene )
		{	
			WorldManager worldManager = worldScene.GetWorldManager();
			if( null != worldManager )
			{
				// The world is found by the essence's index, so an essence not tied to any stored
				// world updates no world marker.
				World world = Global.Instance.GetInventory().GetWorldByEssenceIdx( _outputParam._essence._idx );
				if( null != world )
				{
					worldManager.UpdateWorldEssenceState( world._worldId );
				}
			}
		}

		return _outputParam;
	}

	public override bool isIndicator ()
	{
		return false;
	}
}
