/*
 * Holds one character's base stats, per-level growth values, look and sprite asset names, and
 * skill ids as public fields. Growth values are stored as integers scaled by ten, and the getters
 * turn them back into fractional values. The class keeps no other state and calls nothing outside
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class DesignCharacter
{
	// Lowest grade and level of a character.
	public enum Grade
	{
		Grade1 = 1,
	}

	public enum Level
	{
		Min = 1,
	}

	public int _index;
	public int _name;
	public int _job;
	public byte _fightType;
	public int _attackType;
	public int _hp;
	public int _attack;
	public int _attack_m;
	public int _defense;
	public int _mobility;
	public int _lucky;
	public int _search;
	public int _produce;
	public int _excavate;
	public int _transport;
	public int _growHp;
	public int _growAttack;
	public int _growAttack_m;
	public int _growDefense;
	public int _growMobility;
	public int _growLucky;
	public int _growSearch;
	public int _growProduce;
	public int _growExcavate;
	public int _growTransport;
	public int _moveSpeed;
	public float _attackSpeed;
	public int _attackDistance;
	public int _criticalChance;
	public int _criticalDamage;
	public int _hair;
	public int _face;
	public int _body;
	public int _weapon;
	public int _foot;
	public int _promotionType;
	public int _baseSkill;
	public int _skill1;
	public int _skill2;
	public int _skill3;
	public int _skill4;
	public int _skill5;
	public int _skill6;
	public int _skill7;
	public int _skill8;
	public int _skill9;
	public int _skill10;
	public int _characterSize;
	public float _effectSize;
	public string _spineFolder;
	public string _spineData;
	public string _folder;
	public string _atlas;
	public string _image;
	public string _characterAniOnce;
	public string _characterSkinOnce;
	public string _characterAniLoop;
	public string _characterSkinLoop;
	public int _order;
	public bool _isLord;
	public bool _isAlbum;
	public byte _honorVestitureType;
	public int _camp;
	public int _country;
	public int _attributeStat;
	public string _backgroundFolder;
	public string _backgroundAtlas;
	public string _backgroundImage;
	public List<int> _skillList = new List<int>();

	/// <summary>
	/// Each grow getter divides its stored integer by 10 in double arithmetic, so a stored 25 reads
	/// as 2.5 and a stored 3 as 0.3. The remaining getters below follow the same rule for their own
	/// field.
	/// </summary>
	public double getGrowHp()
	{
		return this._growHp / (double)10;
	}

	public double getGrowAttack()
	{
		return this._growAttack / (double)10;
	}

	public double getGrowAttack_m()
	{
		return this._growAttack_m / (double)10;
	}

	public double getGrowDefense()
	{
		return this._growDefense / (double)10;
	}

	public double getGrowMobility()
	{
		return this._growMobility / (double)10;
	}

	public double getGrowLucky()
	{
		return this._growLucky / (double)10;
	}

	public double getGrowSearch()
	{
		return this._growSearch / (double)10;
	}

	public double getGrowProduce()
	{
		return this._growProduce / (double)10;
	}

	public double getGrowExcavate()
	{
		return this._growExcavate / (double)10;
	}

	public double getGrowTransport()
	{
		return this._growTransport / (double)10;
	}
}
