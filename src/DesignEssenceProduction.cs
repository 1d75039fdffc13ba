/*
 * Holds one essence production row: type, level, share limits, lifetime, costs, honor needs and
 * lists of monsters, buff skills and prices. UpdateIcon picks and shows the matching icon under a
 * UI transform.
 */
using System.Collections.Generic;

using UnityEngine;


public class DesignEssenceProduction
{
	public int _id;
	public int _name;
	public int _essenceProductionType;
	public int _fuelPenalty;
	public int _type;
	public int _level;
	public int _maxShare;
	public int _maxCurrentShare;
	public int _lifeTime;

	public int _itemType;
	public long _itemValue;
	public int _needHonor;
	public int _maxHonor;
	public int _needSearch;
	public int _seed;
	public int _needItemType;
	public int _needItemValue;
	public int _shareDescription;
	public int _shileTimeMinutes;
	public int _productionPenalty;

	public List<int>	_defenseMonsterList = new List<int>();
	public List<int>	_buffSkillList = new List<int>();
	public List<int>	_hiddenExtendPrice = new List<int>();

	/// <summary>
	/// Hides both gate objects, then re-enables only the chosen one. It then turns on the child
	/// whose name matches this row's _type and returns the chosen gate object.
	/// </summary>
	public GameObject UpdateIcon(Transform target)
	{
		target.Find("Icon_gate").gameObject.SetActive(false);
		target.Find("Icon_gate_1").gameObject.SetActive(false);
		Transform tf = null;
		// Types 1 and 3 use Icon_gate. Any other value, including 0, falls to Icon_gate_1.
		if (_essenceProductionType == 1 || _essenceProductionType == 3)
			tf = target.Find("Icon_gate"); //회복, 방어
		else
			tf = target.Find("Icon_gate_1"); //공격, 전략
		Util.ActiveChild(tf, false);
		tf.gameObject.SetActive(true);

		List<DesignEssenceProductionType> designList = TableManager.Instance.GetDesignEssenceProductionTypeList();

		// Walks every production-type row and skips those without an icon name. Only a row whose
		// _id equals _type turns its child on, so with no match the gate shows no type icon.
		foreach (DesignEssenceProductionType designData in designList)
		{
			string folderAssetName = Essence.GetIconPrefabName(designData._id);

			if (string.IsNullOrEmpty(folderAssetName))
				continue;

			if (_type == designData._id)
			{
				tf.Find(folderAssetName).gameObject.SetActive(true);
			}
		}

		return tf.gameObject;
	}
};
