/*
 * Connects Unity to an Android in-app billing adapter through JNI and turns its JSON callbacks
 * into game-server requests. A purchase starts at RequestCheckPurchasability. Its success reply in
 * CommandResponse asks for product info, and a matching product starts a WWWPrevPayment server
 * request plus a coroutine that later calls Payment with the _last* fields stored by
 * RequestPaymenet. PaymentResponse then forwards the store's txid and receipt to the server as a
 * WWWBuyItem. Failure codes, and any result code other than "0000", go to OnResult, which notifies
 * the caller's delegate and clears per-purchase state. A non-null _selectIAP blocks a second
 * purchase, and GetInstance must run before InAppInit so the activity handle exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region IapResponse
namespace IapResponse
{
	/// <summary>
	/// JsonUtility fills these public fields by matching JSON key names, which is why the class is
	/// serializable and the field names must not change; ToString only formats them for the logs.
	/// </summary>
	[System.Serializable]
	public class Status
	{
		public string code;
		public string message;

		public override string ToString()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("[Status]\n");
			stringBuilder.Append("code: " + code + "\n");
			stringBuilder.Append("message: " + message + "\n");
			return stringBuilder.ToString();
		}
	}

	/// <summary>
	/// Payload of a Response. code "0000" is the only value CommandResponse and PaymentResponse
	/// accept as success. product is searched for the selected item after a product-info reply, and
	/// txid and receipt are forwarded to the server after payment.
	/// </summary>
	[System.Serializable]
	public class Result
	{
		public string message;
		public string code;
		public string txid;
		public string receipt;
		public int count;
		public List<Product> product;

		public override string ToString()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("[Result]\n");
			stringBuilder.Append("message: " + message + "\n");
			stringBuilder.Append("code: " + code + "\n");
			stringBuilder.Append("txid: " + txid + "\n");
			stringBuilder.Append("receipt: " + receipt + "\n");
			stringBuilder.Append("count: " + count + "\n");

			// The null check lets a result without a product array still print.
			if (null != product)
			{
				foreach(Product p in product)
				{
					stringBuilder.Append(p.ToString());
				}
			}

			return stringBuilder.ToString();
		}
	}

	/// <summary>
	/// Top-level reply shape. method tells CommandResponse which request step answered, and result
	/// carries the outcome.
	/// </summary>
	[System.Serializable]
	public class Response
	{
		public string api_version;
		public string identifier;
		public string method;
		public Result result;

		public override string ToString()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("[Response]\n");
			stringBuilder.Append("api_version: " + api_version + "\n");
			stringBuilder.Append("identifier: " + identifier + "\n");
			stringBuilder.Append("method: " + method + "\n");

			if (null != result)
			{
				stringBuilder.Append("\n" + result.ToString());
			}

			return stringBuilder.ToString();
		}
	}
}
#endregion IapResponse

#region IapVerifyReceipt
namespace IapVerifyReceipt
{
	/// <summary>
	/// JsonUtility shape for a receipt-verification reply. Unlike Result, it carries status as an
	/// int rather than a string code.
	/// </summary>
	[System.Serializable]
    public class VerifyReceipt
	{
		public int status;
		public string detail;
		public string message;
		public int count;
		public List<Product> product;

		public override string ToString()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("[VerifyReceipt]\n");
			stringBuilder.Append("status: " + status + "\n");
			stringBuilder.Append("detail: " + detail + "\n");
			stringBuilder.Append("message: " + message + "\n");
			stringBuilder.Append("count: " + count + "\n");

			if (null != product)
			{
				foreach(Product p in product)
				{
					stringBuilder.Append(p.ToString());
				}
			}

			return stringBuilder.ToString();
		}
	}
}
#endregion IapVerifyReceipt

public class OneStoreBilling : MonoBehaviour
{
	#region AdditionError
	/// <summary>
	/// Local error codes sent through OnResult as decimal strings, so they follow the same path as
	/// store codes. For example, billing_lock becomes "50002".
	/// </summary>
	public enum AdditionError
	{
		not_initialize		= 50001,
		billing_lock		= 50002,
	}
	#endregion AdditionError

	/// <summary>
	/// Set only by InAppInit once the native adapter exists. Every request method checks it and
	/// reports not_initialize while it is false.
	/// </summary>
	private bool _init = false;
	/// <summary>
	/// Passed as the first argument of the check and product-info calls. Nothing here changes it,
	/// so those calls always receive false.
	/// </summary>
	private bool _notForeGroundUI = false;
	/// <summary>
	/// Sent as the app id on every adapter call and also written into _productId of each
	/// WWWBuyItem.
	/// </summary>
	public const string _strAppId = "YOUR_ONESTORE_APP_ID";
	/// <summary>
	/// Item of the purchase in progress. While it is non-null IsBillingLock returns true, and
	/// OnResult or InAppInit clears it.
	/// </summary>
	private DesignShopIAP _selectIAP = null;

	public delegate void CallBack(DesignShopIAP shopIAP, bool isResult);
	/// <summary>
	/// Fired by OnResult with the item and success flag.
	/// </summary>
	public CallBack _del = null;

	// 결제 후 응답시 사용
	public string _lastProductID = string.Empty;
	public string _lastProductName = string.Empty;
	public string _lastTID = string.Empty;

	// 결제정보 보관
	private Dictionary<string, long> _tidList = new Dictionary<string, long>();

	/// <summary>
	/// Static JNI handles shared by the single instance, filled by GetInstance and InAppInit and
	/// released by Destroy.
	/// </summary>
	private static AndroidJavaClass _unityPlayerClass = null;
	private static AndroidJavaObject _currentActivity;
	private static AndroidJavaObject _iapRequestAdapter;

	private static OneStoreBilling _instance = null;
	/// <summary>
	/// Yields one end-of-frame wait per pass for as long as its argument is non-null, then sends
	/// the store payment through Payment.
	/// </summary>
	private System.Collections.IEnumerator RequestPayment(WWWPrevPayment www)
	{
		while (null != www)
		{
			yield return new WaitForEndOfFrame();
		}

		GetInstance().Payment();
		yield return null;
	}

	/// <summary>
	/// Lazily creates a persistent GameObject holding the component and grabs the Unity player's
	/// current activity. Repeat calls return the same instance.
	/// </summary>
	public static OneStoreBilling GetInstance()
	{
		if (_instance == null)
		{
			GameObject obj = new GameObject("OneStoreBilling");
			_instance = obj.AddComponent<OneStoreBilling>();
			DontDestroyOnLoad(obj);

            _unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            _currentActivity = _unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        }

		return _instance;
	}

	/// <summary>
	/// Clearing _selectIAP here also releases any billing lock. Without an activity handle
	/// (GetInstance not yet called, or no Android player), _init stays false.
	/// </summary>
	public void InAppInit()
	{
        _selectIAP = null;

        if (null != _currentActivity)
		{
			bool sandboxState = false;

			// Sandbox mode is used only when the value is exactly "1"; an empty value leaves it
			// false.
			string environment = Global.Instance.GetEnvironmentConfig("ONESTORE_DEV");
			if (environment.Length > 0)
			{
				sandboxState = environment.Equals("1");
			}

            // The first argument equals the GameObject name set in GetInstance, which is the
            // object exposing the public string callbacks below.
            _iapRequestAdapter = new AndroidJavaObject("com.onestore.iap.unity.RequestAdapter", "OneStoreBilling", _currentActivity, sandboxState);

			_init = true;
		}
	}

	/// <summary>
	/// Disposes each static JNI handle that exists.
	/// </summary>
	private void Destroy()
	{
		if (null != _unityPlayerClass)
		{
			_unityPlayerClass.Dispose();
		}

		if (null != _currentActivity)
		{
			_currentActivity.Dispose();
		}

		if (null != _iapRequestAdapter)
		{
			_iapRequestAdapter.Dispose();
		}
	}

	public void Exit()
	{
		// A no-op until InAppInit has created the adapter.
		if (null != _iapRequestAdapter)
		{
			Log.Normal("Exit called!!!");
			_iapRequestAdapter.Call("exit");
		}
	}

	/// <summary>
	/// First step of a purchase. The native reply arrives in CommandResponse or CommandError.
	/// </summary>
	public void RequestCheckPurchasability(DesignShopIAP shopIAP, CallBack del = null)
	{
		// OnResult here still sees the delegate and item of the purchase already in progress,
		// because _del and _selectIAP are assigned only after this check.
		if(IsBillingLock() == true)
		{
			OnResult(false,Convert.ToInt32(AdditionError.billing_lock).ToString());
			return;
		}

		_del = del;
		_selectIAP = shopIAP;

		if (false == _init)
		{
			Log.Normal("OneStoreBilling::RequestCheckPurchasability() init false");
			OnResult(false,Convert.ToInt32(AdditionError.not_initialize).ToString());
			return;
		}

		Log.Normal("OneStoreBilling::RequestCheckPurchasability()");

		// Checks only the one selected product.
		string[] productArray = { _selectIAP._productValue };
		_iapRequestAdapter.Call("requestCheckPurchasability", _notForeGroundUI, _strAppId, productArray);
	}

	/// <summary>
	/// Second step, reached only from a successful purchasability reply. The reply returns to
	/// CommandResponse with method "request_product_info".
	/// </summary>
	private void RequestProductInfo()
	{
		if (false == _init)
		{
			Log.Normal("OneStoreBilling::RequestProductInfo() init false");
			OnResult(false, Convert.ToInt32(AdditionError.not_initialize).ToString());
			return;
		}

		Log.Normal("OneStoreBilling::RequestProductInfo()");
		_iapRequestAdapter.Call("requestProductInfo", _notForeGroundUI, _strAppId);
	}

	public void CommandResponse(string response)
	{
		Log.Normal("--------------------------------------------------------");
		Log.Normal("[UNITY] CommandResponse >>> " + response);
		Log.Normal("--------------------------------------------------------");

		IapResponse.Response iapResponse = JsonUtility.FromJson<IapResponse.Response>(response);
		Log.Normal(">>> " + iapResponse.ToString());
		Log.Normal("--------------------------------------------------------");

		// Any code other than "0000" fails the whole purchase, whichever step answered.
		if (false == iapResponse.result.code.Equals("0000"))
		{
			OnResult(false, iapResponse.result.code, response);
			return;
		}

		// Stays true unless a known method is handled successfully.
		bool isError = true;
		switch (iapResponse.method)
		{
		case "check_purchasability":
			RequestProductInfo();
			isError = false;
			break;

		case "request_product_info":
			if (null != iapResponse.result.product)
			{
				foreach (IapResponse.Product product in iapResponse.result.product)
				{
                    // Only the product whose id equals the selected item's _productValue continues
                    // to payment.
                    if (_selectIAP._productValue.Equals(product.id))
					{
						WWWPrevPayment payment = WebConnector.Instance.Add<WWWPrevPayment>();
						// Payment reads the _last* fields, so RequestPaymenet must have filled
						// them before the coroutine calls it.
						StartCoroutine (this.RequestPayment(payment));

						payment._inputParam._iapDesignId = _selectIAP._id;
						payment._inputParam._productID = product.id;
						payment._inputParam._productName = product.name;
						payment.Req();

						isError = false;
						// Leaves only the foreach; the following break ends the switch.
						break;
					}
				}
			}
			break;

		default:
			break;
		}

		// Reached for an unknown method, a null product list or no matching id. The code passed is
		// then "0000".
		if (true == isError)
		{
			OnResult(false, iapResponse.result.code, response);
		}
	}

	/// <summary>
	/// Store errors end the purchase with the error's own code.
	/// </summary>
	public void CommandError(string message)
	{
		Log.Normal("--------------------------------------------------------");
		Log.Normal("[UNITY] CommandError >>> " + message);
		Log.Normal("--------------------------------------------------------");

		IapError.Error iapError = JsonUtility.FromJson<IapError.Error>(message);
		Log.Normal(">>> " + iapError.ToString());
		Log.Normal("--------------------------------------------------------");

		OnResult(false, iapError.errorCode, message);
	}

	/// <summary>
	/// Stores what Payment sends to the adapter. OnResult resets these fields to empty.
	/// </summary>
	public void RequestPaymenet(string productID, string productName, string TID)
	{
		_lastProductID = productID;
		_lastProductName = productName;
		_lastTID = TID;
	}

	public void Payment()
	{
		if (false == _init)
		{
			Log.Normal("OneStoreBilling::RequestPaymenet() init false");
			OnResult(false, Convert.ToInt32(AdditionError.not_initialize).ToString());
			return;
		}

		Log.Normal("OneStoreBilling::RequestPaymenet()");
		_iapRequestAdapter.Call("requestPayment", _strAppId, _lastProductID, _lastProductName, _lastTID, "BPINFO_1");
	}

	/// <summary>
	/// Final store step. On success the purchase is handed to the server as a WWWBuyItem.
	/// </summary>
	public void PaymentResponse(string response)
	{
		Log.Normal("--------------------------------------------------------");
		Log.Normal("[UNITY] PaymentResponse >>> " + response);
		Log.Normal("--------------------------------------------------------");

		IapResponse.Response iapResponse = JsonUtility.FromJson<IapResponse.Response>(response);
		Log.Normal(">>> " + iapResponse.ToString());
		Log.Normal("--------------------------------------------------------");

		if (false == iapResponse.result.code.Equals("0000"))
		{
			OnResult(false, iapResponse.result.code, response);
			return;
		}

        WWWBuyItem buyItem = WebConnector.Instance.Add<WWWBuyItem>();
		buyItem._inputParam._iap = new BuyItemParamInput.IAPData();
		// Receives the app id, not the item id.
		buyItem._inputParam._iap._productId = _strAppId;
		buyItem._inputParam._iap._orderId = iapResponse.result.txid;
		buyItem._inputParam._iap._strReceipt = iapResponse.result.receipt;
		buyItem._inputParam._iap._TID = _lastTID;

		// 분석로그
		buyItem._inputParam._iap._analyticsReceipt = iapResponse.result.receipt;
		buyItem._inputParam._iap._analyticsTID = _lastTID;
		buyItem._inputParam._iap._analyticsSignature = string.Empty;

		// 이전 구매TIDidx
		long TIDidx;
		// TryGetValue leaves 0 when the TID is not stored, so an unknown TID sends TIDidx 0.
		_tidList.TryGetValue(_lastTID, out TIDidx);
		buyItem._inputParam._iap._TIDidx = TIDidx;

		buyItem.Req();
	}

	public void PaymentError(string message)
	{
		Log.Normal("--------------------------------------------------------");
		Log.Normal("[UNITY] PaymentError >>> " + message);
		Log.Normal("--------------------------------------------------------");

		IapError.Error iapError = JsonUtility.FromJson<IapError.Error>(message);
		Log.Normal(">>> " + iapError.ToString());
		Log.Normal("--------------------------------------------------------");

		OnResult(false, iapError.errorCode, message);
	}

	/// <summary>
	/// Ends a purchase. It calls the delegate once, shows string 53589 for any failure except
	/// billing_lock, then clears the per-purchase state and the shop indicator.
	/// </summary>
	public void OnResult(bool isResult, string errCode = "", string msg = "")
	{
		if (_del != null)
		{
			_del(_selectIAP, isResult);
		}

		if (false == isResult
			&& string.Empty != errCode && 0 < errCode.Length
			)
		{
			// Returning here skips the message box and the reset below, so the purchase in
			// progress keeps its state; its delegate has already been called with false.
			if (errCode.Equals(Convert.ToInt32(AdditionError.billing_lock).ToString()) == true)
			{
				return;
			}

			// 실패 메세지 출력
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, string.Format("{0}", TableManager.String(53589)));
		}
		else if (false == isResult)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, string.Format("{0}", TableManager.String(53589)));
		}

		_del = null;
		_selectIAP = null;
		_lastProductID = string.Empty;
		_lastProductName = string.Empty;
		_lastTID = string.Empty;
		WWWData.removeShopIndicator();
	}



	/// <summary>
	/// Locked exactly while an item is selected, from RequestCheckPurchasability until OnResult or
	/// InAppInit.
	/// </summary>
	public bool IsBillingLock()
	{
		if (_selectIAP == null)
		{
			return false;
		}

		return true;
	}


	#region Event TID
	/// <summary>
	/// A TID already present keeps its original index.
	/// </summary>
	public void AddTID(string TID, long TIDidx)
	{
		if (_tidList.ContainsKey(TID) == false)
		{
			_tidList.Add(TID, TIDidx);
		}
	}

	/// <summary>
	/// Unlike AddTID, Dictionary.Add throws ArgumentException when a TID is already stored.
	/// </summary>
	public void AddRangeTID(List<CTID> addList)
	{
		foreach (CTID tid in addList)
		{
			_tidList.Add(tid._TID, tid._TIDidx);
		}
	}

	public void DelTID(string TID)
	{
		if (_tidList.ContainsKey(TID) == true)
		{
			_tidList.Remove(TID);
		}
	}

	/// <summary>
	/// Returns the live dictionary, so callers' changes alter the stored list.
	/// </summary>
	public Dictionary<string, long> GetTIDList()
	{
		return _tidList;
	}

	/// <summary>
	/// Sends one restore WWWBuyItem per stored TID, with an empty receipt and no request-interval
	/// check, then clears the whole list whatever the server replies.
	/// </summary>
	public bool RequestRestore()
	{
		bool isResult = false;

		Dictionary<string, long> dicTIDList = OneStoreBilling.GetInstance().GetTIDList();
		foreach (KeyValuePair<string, long> kv in dicTIDList)
		{
			isResult = true;

			string TID = kv.Key;
			long TIDidx = kv.Value;

			WWWBuyItem buyItem = WebConnector.Instance.Add<WWWBuyItem>();
			buyItem._inputParam._iap = new BuyItemParamInput.IAPData();
			buyItem._inputParam._iap._productId = _strAppId;
			buyItem._inputParam._iap._TID = TID;
			buyItem._inputParam._iap._TIDidx = TIDidx;
			buyItem._inputParam._iap._strReceipt = string.Empty;

			// For example, TIDidx 42 gives "OneStoreRestore42".
			buyItem._inputParam._iap._analyticsReceipt = string.Format("OneStoreRestore{0}", TIDidx);
			buyItem._inputParam._iap._analyticsTID = TID;
			buyItem._inputParam._iap._analyticsSignature = string.Empty;

			buyItem._inputParam._isRestore = true;

			// 복원 메세지는 시간체크 없이 일괄적용
			buyItem._isCheckRequestSpanTime = false;

			buyItem.Req();
		}

		// 처리한 TID 목록 제거
		GetInstance().GetTIDList().Clear();

		// True when at least one TID was sent, false for an empty list.
		return isResult;
	}
	#endregion Event TID
}
