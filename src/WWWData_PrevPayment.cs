/*
 * Adds product fields to the request and a TID with its index to the reply; both classes are
 * partial.
 */
using UnityEngine;


public partial class PrevPaymentParamInput : WWWParamInput
{
    public int _iapDesignId;
    public string _productID;
    public string _productName;
}

public partial class PrevPaymentParamOutput : WWWParamOutput
{
    public string _TID;
    public long _TIDIdx;
}
