/*
 * Asks the server for one union's progress for the current user and stores the returned union in
 * UnionManager. It then refreshes the union-making popup if it is open. Req fills in the user id
 * and builds the web format, and Ack runs on the server's JSON response.
 */
using UnityEngine;
public class WWWUnionProgress : WWWData{
	string _baseURL = "content/union/unionProgress/";
	public UnionProgressParamInput _inputParam = new UnionProgressParamInput();
	public UnionProgressParamOutput _outputParam = new UnionProgressParamOutput();
	public WWWUnionProgress()
	{
	}
	public override void Req() {
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam
			, Ack, 
			false, 
			3,
			true,           // true, 이 요청을 처리할 때 DataProcess에 처리중이라는 Status를 보낸다.
			string.Empty);
		// Set only after getWebFormat returns, because that call creates the format object this
		// flag lives on.
		this._webFormat._isCheckRequestSpanTime = false;
		base.Req();
	}

	public WWWParamOutput Ack(string response) {
		this._outputParam = JsonUtility.FromJson<UnionProgressParamOutput>(response);
		
		// A failed result is logged and returned before any union data or popup is touched.
		if (this._outputParam._result != STATE.STATE_SUCCESS) {
			Log.Error("response content error");
			return this._outputParam;
		}
		
		UnionDataParam buf = UnionManager.Instance.GetUnion(this._outputParam._dataParam._unionId);
		if (buf == null)
		{
			UnionManager.Instance.Add(this._outputParam._dataParam);	

		}
		else
		{			
			UnionManager.Instance.Add(this._outputParam._dataParam);			
		}		

		PopupUnionMake unionMake = PopupManager.Instance.GetPopupScript<PopupUnionMake>(PopupManager.PopupType.UnionMake);
		if (null != unionMake)
		{
			unionMake.UpdatePopup();
		}
		return this._outputParam;
	}
}
