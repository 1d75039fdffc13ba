using System;

/// <summary>
/// 캐릭터, 몬스터, 아이템 등 인벤토리에 들어가는 모든 objects들의 최상위 클래스 이다.
/// </summary>
[Serializable]
public abstract class BaseObject
{
	/// <summary>
	/// Character job group, the DesignCharacterJob._type values.
	/// </summary>
	public enum CharacterJobType
	{
		ATTACKER = 1,
		INVESTIGATOR = 2,
		MANAGEMENT = 3,
	}

	/// <summary>
	/// Job group read by the list filters: fast search keeps only the Profession (exploring) jobs.
	/// </summary>
	public enum eCharacterListType
	{
		Profession = 2,
	}

	/// <summary>
	/// Job group by what it does: Artisan is the deploy (produce) job.
	/// </summary>
	public enum Job
	{
		Artisan = 3,
	}

	/// <summary>
	/// Attack kind of DesignCharacter._attackType.
	/// </summary>
	public enum CharacterAttackType
	{
		MELEE = 1,
	}

	/// <summary>
	/// Equipment slots in order, _itemSlot1 .. _itemSlot5.
	/// </summary>
	public enum PartSlot
	{
		WEAPON = 0,
		ACCESSORIES,
		PERFORMANCE,
		ARMOR,
		INFORMATION,
	}

	/// <summary>
	/// Currency item ids (1 gold, 2 cash).
	/// </summary>
	public enum Type
	{
		GOLD = 1,
		CASH = 2,
	}

	/// <summary>
	/// Currency item paid for each cash use.
	/// </summary>
	public enum CashUse
	{
		SearchReportItem = 2,
	}

	/// <summary>
	/// 서버 DB 인덱스
	/// </summary>
	public long _idx;
	/// <summary>
	/// 도감(디자인) 아이디
	/// </summary>
	public int _designId;
	public byte _enchantLevel;
	/// <summary>
	/// Set when the object was just received, for the new mark and the list sort.
	/// </summary>
	public bool _isNew;

	public abstract string getName();

	/// <summary>
	/// Whether a further enchant level exists; objects without enchant steps have none.
	/// </summary>
	public virtual bool isNextEnchant()
	{
		return false;
	}
}
