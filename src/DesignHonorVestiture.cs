/*
 * Honor vestiture entry: world, honor level, a card requirement typed by eNeedCardType, stat
 * bonuses and needed items. GetSumPlus adds up the three bonuses that match a job type.
 */
using System.Collections.Generic;

public class DesignHonorVestiture
{
	public enum eNeedCardType
	{
		none				= 0,
		CharacterId			= 1,
		CharacterGrade		= 2,
		CharacterJobGrade	= 3,
		MonsterId			= 4,
		MonsterGrade		= 5,
		/// <summary>
		/// Takes the implicit value 6, one past MonsterGrade.
		/// </summary>
		size				, 
	}

	public int					_id;
	public byte					_honorVestitureType;
	public DesignOtherWorld.WorldID					_worldId;
	public byte					_honor;
	
	public eNeedCardType		_needCardType			= eNeedCardType.none;
	public int					_needCardValue			= 0;

	public int					_plusHp;
	public int					_plusAttack;
	public int					_plusAttack_m;
	public int					_plusDefense;
	public int					_plusMobility;
	public int					_plusLucky;
	public int					_plusSearch;
	public int					_plusProduce;
	public int					_plusExcavate;
	public int					_plusTransport;

	public List< int >			_needItemTypeList		= new List< int >();
	public List< int >			_needItemValueList		= new List< int >();

	/// <summary>
	/// Job 1 sums hp, defense and _plusAttack when attackType is 1, else _plusAttack_m; jobs 2 and
	/// 3 sum their own three fields; any other job gives 0. Example: job 1, attackType 2, hp 10,
	/// _plusAttack_m 5 and defense 3 give 18.
	/// </summary>
	public int GetSumPlus(int jobType, int attackType)
	{
		int plus = 0;

		if (jobType == 1)
		{
			if (attackType == 1)
			{
				plus = _plusHp + _plusAttack + _plusDefense;
			}
			else
			{
				plus = _plusHp + _plusAttack_m + _plusDefense;
			}
		}
		else if (jobType == 2)
		{
			plus = _plusMobility + _plusLucky + _plusSearch;
		}
		else if (jobType == 3)
		{
			plus = _plusProduce + _plusExcavate + _plusTransport;
		}

		return plus;
	}
}
