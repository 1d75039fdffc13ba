/*
 * Request and response data for expedition matching: the request carries an attempt counter and
 * the previously matched user, and the response carries the matched user and balances.
 */
using UnityEngine;

//--------------------------------------------------------------------
public class ExpeditionMatchingParamInput : WWWParamInput
{
	public int _reqCount = 0;

    public int _prevExpeditionUserId = 0;

    public int _reqGold = 0;
};

public class ExpeditionMatchingParamOutput : WWWParamOutput
{
    public int _expeditionUserId;

    public long _gold;

    public int _cash;
    public int _eventCash;
    public short _actionPoint;
};
