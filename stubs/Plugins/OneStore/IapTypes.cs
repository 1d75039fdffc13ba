// Stand-in for the OneStore IAP sample's data classes: IapResponse.Product (a product in a
// response), IapVerifyReceipt.Product (a product in a receipt check) and IapError.Error (an error
// message). Public fields, filled by JsonUtility from the store's JSON.
using System;

namespace IapResponse
{
	[Serializable]
	public class Product
	{
		public string id;
		public string name;
	}
}

namespace IapVerifyReceipt
{
	[Serializable]
	public class Product
	{
	}
}

namespace IapError
{
	[Serializable]
	public class Error
	{
		public string errorCode;
	}
}
