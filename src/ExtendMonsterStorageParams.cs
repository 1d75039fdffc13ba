/*
 * Payloads for extending monster storage: the request adds no fields of its own, and the response
 * returns the new cap and both currency balances.
 */
using UnityEngine;
using System;

[Serializable]
public class ExtendMonsterStorageParamInput : WWWParamInput
{
    public ExtendMonsterStorageParamInput()
    {
    }
}

[Serializable]
public class ExtendMonsterStorageParamOutput : WWWParamOutput
{
    public short _extendStorageCount;
    public int _cash;
    public int _eventCash;
}
