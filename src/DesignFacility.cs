/*
 * Holds one facility type's build rules, reward settings and sprite names as public fields.
 * BuildType orders its members from None = 0 through Etc = 3. FacilityType gives named constants
 * for the _type values the code tells apart, and other _type values have no constant. Build prices
 * and required adventurers are kept as maps of two integers.
 */
using UnityEngine;
using System.Collections.Generic;

public class DesignFacility
{
	public enum BuildType
	{
		None = 0,
		Profit,
		Special,
		Etc
	}

	// _type values the code tells apart: housing (supply for guests), industry, alchemy, invention.
	public static class FacilityType
	{
		public const int FACILITY_HOUSING = 1;
		public const int FACILITY_INDUSTRY = 3;
		public const int FACILITY_ALCHEMY = 8;
		public const int FACILITY_INVENTION = 11;
	}

	public int _index;
	public int _type;
	public int _productionType;
	public int _name;
	public int _getMoney;
	public DesignFacility.BuildType _buildType;
	public int _order;
	public int _canMaxBuild;
	public int _needTownGrade;
	public int _needIndustry;
	public bool _canDemolish;
	public string _folder;
	public string _atlas;
	public string _image;
	public int _description;
	public int _rewardTurn;
	public int _rewardItemType;
	public int _rewardItemValue;
	public Dictionary<int,int> _buildItemPrice = new Dictionary<int,int>();
	public Dictionary<int,int> _needAdventurer = new Dictionary<int,int>();
	public int _limitCount;
	public int _skillId;
}
