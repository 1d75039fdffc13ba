/*
 * Builds a suppressor on a world through the server and applies the result. Req stamps the user id
 * and registers Ack as the callback. Ack parses the reply and logs and returns on any non-success
 * result. Otherwise it stores the suppressor data and overwrites gold, both cash values and the
 * world data with the server's. It then closes the camp shop and search popups and opens the
 * suppressor effect popup for the suppressor's world.
 */
using UnityEngine;

//	수탁 - 진압기 설치
public class ContructSuppressorParamInput : WWWParamInput
{
	public long _worldIdx;		//월드 IDX
	public int _worldId;		//월드 아이디
	public int _suppressorId;	//진압기 ID

	public ContructSuppressorParamInput()	{}
}

public class ContructSuppressorParamOutput : WWWParamOutput
{
	public long _gold;										//	보유 금화
	public int  _eventCash;									//	보유 이벤트 캐쉬
	public int  _cash;										//	보유 캐쉬
	public SuppressorData _data = new SuppressorData();	//	진압기 설치 정보
	public GetWorldPramOutPutData _worldData = new GetWorldPramOutPutData();
}

public class WWWConstructSuppressor : WWWData
{
	string _baseURL = "content/suppressor/constructSuppressor/";
	public ContructSuppressorParamInput _inputParam = new ContructSuppressorParamInput();
	public ContructSuppressorParamOutput _outputParam = new ContructSuppressorParamOutput();

	public WWWConstructSuppressor()	{}

	public override void Req()
	{
		_inputParam._userId		= Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL,
		                                       _inputParam,
		                                       Ack,
		                                       false,
		                                       3,
		                                       true);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ContructSuppressorParamOutput>(response);
		if (_outputParam._result != STATE.STATE_SUCCESS) {
			Log.Error("response content error");
			return _outputParam;
		}

		// The suppressor data is stored before the currency and world record are set, so both are
		// in place when the effect popup opens below.
		Global.Instance.GetInventory().SetSuppressorData(_outputParam._data);
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._cash = _outputParam._cash;

		Global.Instance._GameData._inventory.SetWorld(_outputParam._worldData);

		PopupManager.Instance.Close ( PopupManager.PopupType.CampShop);
		PopupManager.Instance.Close ( PopupManager.PopupType.Search);

		PopupFXSuppressorDemolish popup;
		// The effect popup opens with the open animation and is initialised with _data._worldId
		// from the reply, not with the request's world id.
		popup = PopupManager.Instance.Show<PopupFXSuppressorDemolish>( PopupManager.PopupType.FX_Suppressor_Demolish, Define.PopupAnimation.Open, true );
		popup.InitPopup(_outputParam._data._worldId);

		return _outputParam;
	}
}
