/*
 * Request adds no fields; the response adds one PvP auto-save flag.
 */
using UnityEngine;


public class GetUserOptionParamInput : WWWParamInput
{
}

public class GetUserOptionParamOutput : WWWParamOutput
{
    public bool _isPvpAutoSave;
}
