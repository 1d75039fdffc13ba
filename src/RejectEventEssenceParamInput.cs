/*
 * Request payload that adds a single _requestIdx to the WWWParamInput base fields.
 */
using UnityEngine;

public class RejectEventEssenceParamInput : WWWParamInput
{
	public long _requestIdx;

	public RejectEventEssenceParamInput()
	{

	}
}
