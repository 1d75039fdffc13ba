/*
 * Sends a batch of union progress entries for the current user and merges the unions the server
 * returns into UnionManager. Callers queue entries with either Add overload, and Add keeps one
 * entry per union id in the input list. Req then stamps the user id and builds the web format. Ack
 * parses the response and passes each returned union to UnionManager.Add.
 */
using UnityEngine;
using System.Collections.Generic;
#region InputParam
//load
public class UnionProgressListParamInput : WWWParamInput {
	/// <summary>
	/// Entries waiting to be sent; going through Add, a second entry for the same _unionId updates
	/// the first instead of being appended.
	/// </summary>
	public List<UnionDataParam> _dataParamList = new List<UnionDataParam>();
}
#endregion

#region OutputParam
public class UnionProgressListParamOutput : WWWParamOutput {
	
	public List<UnionDataParam> _dataParamList = new List<UnionDataParam>();
}
#endregion

public class WWWUnionProgressList : WWWData{
	string _baseURL = "content/union/unionProgressList/";
	public UnionProgressListParamInput _inputParam = new UnionProgressListParamInput();
	public UnionProgressListParamOutput _outputParam = new UnionProgressListParamOutput();
	public WWWUnionProgressList()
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
		this._outputParam = JsonUtility.FromJson<UnionProgressListParamOutput>(response);
		
		// A failed result is logged and returned before UnionManager is changed.
		if (this._outputParam._result != STATE.STATE_SUCCESS) {
			Log.Error("response content error");
			return this._outputParam;
		}
		bool linkAlarm = false;
		bool ShowAlarm = false;
		// Each returned union is merged through UnionManager.Add. For a union already held, the
		// show and establish checks are read before Add and again after it, so a change caused by
		// the new data can be seen.
		foreach(UnionDataParam data in this._outputParam._dataParamList)
		{
			UnionDataParam buf = UnionManager.Instance.GetUnion(data._unionId);
			if (buf == null)
			{
				if (UnionManager.Instance.CanShowUnion(data) == true)
				{
					if (ShowAlarm == false)
						ShowAlarm = true;
				}
				UnionManager.Instance.Add(data);		
				if (UnionManager.Instance.CanEstablishUnion(data) == true)
				{
					if (linkAlarm == false)
						linkAlarm = true;
				}			
			}
			else
			{
				bool beforeShow = UnionManager.Instance.CanShowUnion(buf);
				bool beforeEstablished = UnionManager.Instance.CanEstablishUnion(buf);
				
				UnionManager.Instance.Add(data);
				
				bool afterShow = UnionManager.Instance.CanShowUnion(data);
				bool afterEstablished = UnionManager.Instance.CanEstablishUnion(data);
				
				if (beforeShow != afterShow)
				{
					if (ShowAlarm == false)
						ShowAlarm = true;
				}
				if (beforeEstablished != afterEstablished)
				{
					if (linkAlarm == false)
						linkAlarm = true;
				}
			}
		}
		return this._outputParam;
	}
	
	public void Add(UnionDataParam unionDataParam)
	{
		// A null entry is ignored and nothing is queued.
		if (unionDataParam == null) 
			return;

		// Linear search by _unionId. A match has its five progress fields overwritten and keeps
		// its place, and the passed object itself is not stored. Example: the list holds union 7
		// at level 1; Add of union 7 at level 2 still leaves one entry for 7, now at level 2.
		foreach(UnionDataParam data in this._inputParam._dataParamList)
		{
			if (data._unionId == unionDataParam._unionId)
			{
				data._level = unionDataParam._level;
				data._isEstablished = unionDataParam._isEstablished; 
				data._curValue = unionDataParam._curValue;
				data._functionType = unionDataParam._functionType;
				data._lastValue = unionDataParam._lastValue;
				return;
			}
		}
		// Reached only when no queued entry has this _unionId, so the list grows by one.
		this._inputParam._dataParamList.Add(unionDataParam);		
	}
	
	public void Add(DesignUnion.Condition unionCondition, int conditionTarget = 0, long curValue = 1, bool isFixValue = false)
	{
		// A null result from BuildProgress queues nothing; otherwise the entry goes through the
		// id-matching Add above.
		UnionDataParam buf = UnionManager.Instance.BuildProgress(unionCondition, conditionTarget, curValue, isFixValue);
		if (buf != null){
			Add(buf);
		}
	}
		
	void DataCopy(ref UnionDataParam data ,UnionDataParam copyData)
	{
		// Copies the same five fields as Add, and only when both ids match; otherwise data is left
		// unchanged.
		if (data._unionId != copyData._unionId) return;
		data._level = copyData._level;
		data._isEstablished = copyData._isEstablished; 
		data._curValue = copyData._curValue;
		data._functionType = copyData._functionType;
		data._lastValue = copyData._lastValue;
	}
}
