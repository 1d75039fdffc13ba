/*
 * Plain data row holding a facility level, a supply list and the items that level needs.
 */
using UnityEngine;
using System.Collections.Generic;

public class DesignFacilityLevel
{
	public int _facilityID;
	public int _level;
	public List<int> _supply = new List<int>();
	public Dictionary<int,int> _needItemList = new Dictionary<int,int>();
}
