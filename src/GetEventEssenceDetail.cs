/*
 * Parameter shapes for an event essence detail request: the input names one essence and the user
 * ids to skip, and the output carries its data and per-user details.
 */
using UnityEngine;
using System.Collections.Generic;


public class GetEventEssenceDetailParamInput : WWWParamInput
{
    public long _eventEssenceIdx;
    public List<int> _skipUserIdList = new List<int>();
}

public class GetEventEssenceDetailParamOutput : WWWParamOutput
{
    public long _eventEssenceIdx;
    public NewEssenceData _essenceData = new NewEssenceData();
    public List<NewEssenceUserDetail> _userList = new List<NewEssenceUserDetail>();
}
