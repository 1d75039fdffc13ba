/*
 * Request payload carrying a town data object and an item list on top of the inherited
 * WWWParamInput fields.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * @brief
 * @date : 2016-09-07 오후 1:57
 */
public class AddFuelAlchemyFacilityParamInput : WWWParamInput
{
    public GetTownPramOutPutData _data = new GetTownPramOutPutData();
    public List<Item> _itemList = new List<Item>();

    public AddFuelAlchemyFacilityParamInput()
    {

    }
}
