/*
 * Plain data holders for the battle simulator: setting classes describe the parties, units and
 * items that SimulatorTableManager hands to SimulatorScene, and result classes collect the
 * outcomes it writes to XML. A SimulatorParty's slots name units through _isMonster and _id.
 * SimulatorScene builds Character or Monster objects from the matching settings, then fills
 * SimulatorResultData per matchup and SimulatorResultStatisticsData per party during a run.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

//-------------------------------------------------------------------------------------------------------
public class SimulatorItemSetting
{
    /// <summary>
    /// Copied to Item._designId; each setting fills the next item slot of its character.
    /// </summary>
    public int                              _designId;
    public byte                             _enchant;
    public int                              _magicId;
    public int                              _magicClientId;
}

//-------------------------------------------------------------------------------------------------------
public class SimulatorIncreaseSetting
{
    public int                              _hp;
    public int                              _attack;
    public int                              _attack_m;
    public int                              _defense;
    public int                              _moveSpeed;
    public int                              _attackSpeed;
    public int                              _attackDistance;
    public int                              _criticalChance;
    public int                              _criticalDamage;
}

//-------------------------------------------------------------------------------------------------------
public class SimulatorCharacterSetting
{
    public long                             _idx;
    public string                           _id;
    public int                              _designId;
    public int                              _grade;
    public int                              _level;
    /// <summary>
    /// Byte enchant level, copied to Character._enchantLevel.
    /// </summary>
    public byte                             _enchant;
    public byte                             _honorVestiture0;
    public byte                             _honorVestiture1;
    public byte                             _honorVestiture2;
    public byte                             _honorVestiture3;
    public byte                             _honorVestiture4;
    public byte                             _honorVestiture5;

    /// <summary>
    /// Indexed 0 to 4 onto the enchant levels of skills 1 to 5; entries beyond the fifth are
    /// ignored when the unit is built.
    /// </summary>
    public List<byte>                       _skillLevel = new List<byte>();
    /// <summary>
    /// Order matters: the first five entries become item slots 1 to 5, and any further entries are
    /// dropped.
    /// </summary>
    public List<SimulatorItemSetting>       _equipItemList = new List<SimulatorItemSetting>();

    public SimulatorIncreaseSetting         _increase = new SimulatorIncreaseSetting();
}

//-------------------------------------------------------------------------------------------------------
public class SimulatorMonsterSetting
{
    public long                             _idx;
    public string                           _id;
    public int                              _designId;
    public byte                             _enchant;

    /// <summary>
    /// Uses the same index-to-skill mapping as characters.
    /// </summary>
    public List<byte>                       _skillLevel = new List<byte>();

    public SimulatorIncreaseSetting         _increase = new SimulatorIncreaseSetting();
}

//-------------------------------------------------------------------------------------------------------
public class SimulatorPartyInfo
{
    /// <summary>
    /// Chooses MakeMonster with a monster setting or MakeCharacter with a character setting, and
    /// _id is passed to that lookup.
    /// </summary>
    public bool                             _isMonster;
    public string                           _id;
    /// <summary>
    /// Label written into the SLOT columns of both XML files.
    /// </summary>
    public string                           _logName;
}

//-------------------------------------------------------------------------------------------------------
public class SimulatorParty
{
    public int                              _partyId;
    /// <summary>
    /// Slot order sets the order of units in battle and of the SLOT columns; only the first eight
    /// slots appear in the XML.
    /// </summary>
    public List<SimulatorPartyInfo>         _slot = new List<SimulatorPartyInfo>();
}

//-------------------------------------------------------------------------------------------------------
public class SimulatorMatching
{
    public int                              _teamId;
    /// <summary>
    /// The party this matching fights with; the scene de-duplicates pairs by this id, not by the
    /// matching key.
    /// </summary>
    public int                              _partyId;
}

//-------------------------------------------------------------------------------------------------------
public class SimulatorResult
{
    /// <summary>
    /// Written as the Home or Target attribute.
    /// </summary>
    public int       			            _partyID;
    public List<string>                     _partySlotList = new List<string>();

    /// <summary>
    /// The counts cover only battles whose Start succeeded.
    /// </summary>
    public int                              _winCount;
    public int                              _loseCount;
    public int                              _drawCount;
}

//-------------------------------------------------------------------------------------------------------
public class SimulatorResultData
{
    /// <summary>
    /// Numbered from 1 per simulated pair and written as MatchID.
    /// </summary>
    public long                             _matchIdx;
    /// <summary>
    /// Home is the party from the outer matching loop, and target is the party from the inner loop.
    /// </summary>
    public SimulatorResult                  _homeResult = new SimulatorResult();
    public SimulatorResult                  _targetResult = new SimulatorResult();
}

//-------------------------------------------------------------------------------------------------------
public class SimulatorResultStatisticsData
{
	public int                              _partyId;
	public List<string>                     _partySlotList = new List<string>();
	public int                              _winCount;
	public int                              _loseCount;
	public int                              _drawCount;
	/// <summary>
	/// _sumCount and _winRate stay 0 until CalcSimulatorResultStatisticsData fills them in.
	/// </summary>
	public int                              _sumCount;
	public float                            _winRate;
}

//-------------------------------------------------------------------------------------------------------
public class SimulatorMatchingCheckData
{
    /// <summary>
    /// An unordered pair: CheckExistMatch treats (1, 2) and (2, 1) as the same match.
    /// </summary>
    public int                              _partyId1;
    public int                              _partyId2;
}
