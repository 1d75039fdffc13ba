/*
 * Request and response fields for a suppressor upgrade; WWWUpgradeSuppressor sends the input and
 * reads world and suppressor data from the output.
 */
using UnityEngine;
#region InputParam
//load
public class UpgradeSuppressorParamInput : WWWParamInput {
	public long _idx;
	public int _suppressorId;
	public int _stabilityPoint;
}
#endregion

#region OutputParam
public class UpgradeSuppressorParamOutput : WWWParamOutput {
	public bool _isBoosted;
	public SuppressorData _data = new SuppressorData();
	public GetWorldPramOutPutData _worldData = new GetWorldPramOutPutData();
	
}
#endregion
