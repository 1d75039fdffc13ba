/*
 * Records one pvp battle: the opponent's name and points, both sides' rank point changes, the play
 * type and the result. For each side it also stores five characters and one monster with id,
 * grade, level and enchant level, plus six honor vestiture bytes per character. It ends with the
 * opponent's title id. As in PvpInfo, only the string event time is serialized.
 */
using System;

[Serializable]
public class pvpRecord
{
    public long _idx;
    [NonSerialized]
    public DateTime _eventTime;
    public string _strEventTime;

    //전적
    public string _otherName;   //)이름만 있으면 된다.
    /// <summary>
    /// Opponent counterparts of _rankPoint and _getRankPoint below; all four are short, so their
    /// values are limited to -32768 through 32767.
    /// </summary>
    public short _otherRankPoint;
    public short _otherGetRankPoint;
    public byte _playType;      //)공격 / 방어
    public byte _result;        //)승패
    public short _rankPoint; //내 랭킹 점수
    public short _getRankPoint;//내가 받은 랭킹 점수

    //내 캐릭터 정보
    public int _myCharacter1Id;
    /// <summary>
    /// Characters are numbered 1 to 5 per side and the monster uses 1 only; the same numbering runs
    /// through the grade, level and enchant groups.
    /// </summary>
    public int _myCharacter2Id;
    public int _myCharacter3Id;
    public int _myCharacter4Id;
    public int _myCharacter5Id;
    public int _myMonster1Id;

    public byte _myCharacter1Grade;
    public byte _myCharacter2Grade;
    public byte _myCharacter3Grade;
    public byte _myCharacter4Grade;
    public byte _myCharacter5Grade;
    public byte _myMonster1Grade;

    public short _myCharacter1Level;
    public short _myCharacter2Level;
    public short _myCharacter3Level;
    public short _myCharacter4Level;
    public short _myCharacter5Level;
    public short _myMonster1Level;

    public byte _myCharacter1EnchantLevel;
    public byte _myCharacter2EnchantLevel;
    public byte _myCharacter3EnchantLevel;
    public byte _myCharacter4EnchantLevel;
    public byte _myCharacter5EnchantLevel;
    public byte _myMonster1EnchantLevel;

    //상대방 캐릭터 정보
    public int _otherCharacter1Id;
    /// <summary>
    /// Same layout as the player's side above: ids, then grades, levels and enchant levels for five
    /// characters and one monster.
    /// </summary>
    public int _otherCharacter2Id;
    public int _otherCharacter3Id;
    public int _otherCharacter4Id;
    public int _otherCharacter5Id;
    public int _otherMonster1Id;

    public byte _otherCharacter1Grade;
    public byte _otherCharacter2Grade;
    public byte _otherCharacter3Grade;
    public byte _otherCharacter4Grade;
    public byte _otherCharacter5Grade;
    public byte _otherMonster1Grade;

    public short _otherCharacter1Level;
    public short _otherCharacter2Level;
    public short _otherCharacter3Level;
    public short _otherCharacter4Level;
    public short _otherCharacter5Level;
    public short _otherMonster1Level;

    public byte _otherCharacter1EnchantLevel;
    public byte _otherCharacter2EnchantLevel;
    public byte _otherCharacter3EnchantLevel;
    public byte _otherCharacter4EnchantLevel;
    public byte _otherCharacter5EnchantLevel;
    public byte _otherMonster1EnchantLevel;

    //내 캐릭터 명예 장비 정보
    public byte _myCharacter1HonorVestiture0;
    /// <summary>
    /// Six honor slots, numbered 0 to 5, for each of the five characters; the monster has none.
    /// </summary>
    public byte _myCharacter1HonorVestiture1;
    public byte _myCharacter1HonorVestiture2;
    public byte _myCharacter1HonorVestiture3;
    public byte _myCharacter1HonorVestiture4;
    public byte _myCharacter1HonorVestiture5;

    public byte _myCharacter2HonorVestiture0;
    public byte _myCharacter2HonorVestiture1;
    public byte _myCharacter2HonorVestiture2;
    public byte _myCharacter2HonorVestiture3;
    public byte _myCharacter2HonorVestiture4;
    public byte _myCharacter2HonorVestiture5;

    public byte _myCharacter3HonorVestiture0;
    public byte _myCharacter3HonorVestiture1;
    public byte _myCharacter3HonorVestiture2;
    public byte _myCharacter3HonorVestiture3;
    public byte _myCharacter3HonorVestiture4;
    public byte _myCharacter3HonorVestiture5;

    public byte _myCharacter4HonorVestiture0;
    public byte _myCharacter4HonorVestiture1;
    public byte _myCharacter4HonorVestiture2;
    public byte _myCharacter4HonorVestiture3;
    public byte _myCharacter4HonorVestiture4;
    public byte _myCharacter4HonorVestiture5;

    public byte _myCharacter5HonorVestiture0;
    public byte _myCharacter5HonorVestiture1;
    public byte _myCharacter5HonorVestiture2;
    public byte _myCharacter5HonorVestiture3;
    public byte _myCharacter5HonorVestiture4;
    public byte _myCharacter5HonorVestiture5;

    //상대방 캐릭터 명예 장비 정보
    public byte _otherCharacter1HonorVestiture0;
    /// <summary>
    /// Same six-slot layout for the opponent's five characters.
    /// </summary>
    public byte _otherCharacter1HonorVestiture1;
    public byte _otherCharacter1HonorVestiture2;
    public byte _otherCharacter1HonorVestiture3;
    public byte _otherCharacter1HonorVestiture4;
    public byte _otherCharacter1HonorVestiture5;

    public byte _otherCharacter2HonorVestiture0;
    public byte _otherCharacter2HonorVestiture1;
    public byte _otherCharacter2HonorVestiture2;
    public byte _otherCharacter2HonorVestiture3;
    public byte _otherCharacter2HonorVestiture4;
    public byte _otherCharacter2HonorVestiture5;

    public byte _otherCharacter3HonorVestiture0;
    public byte _otherCharacter3HonorVestiture1;
    public byte _otherCharacter3HonorVestiture2;
    public byte _otherCharacter3HonorVestiture3;
    public byte _otherCharacter3HonorVestiture4;
    public byte _otherCharacter3HonorVestiture5;

    public byte _otherCharacter4HonorVestiture0;
    public byte _otherCharacter4HonorVestiture1;
    public byte _otherCharacter4HonorVestiture2;
    public byte _otherCharacter4HonorVestiture3;
    public byte _otherCharacter4HonorVestiture4;
    public byte _otherCharacter4HonorVestiture5;

    public byte _otherCharacter5HonorVestiture0;
    public byte _otherCharacter5HonorVestiture1;
    public byte _otherCharacter5HonorVestiture2;
    public byte _otherCharacter5HonorVestiture3;
    public byte _otherCharacter5HonorVestiture4;
    public byte _otherCharacter5HonorVestiture5;

    /// <summary>
    /// Only the opponent's title is kept; the record has no title for the player's side.
    /// </summary>
    public int _otherTitleId;

    public pvpRecord()
    {
    }
}
