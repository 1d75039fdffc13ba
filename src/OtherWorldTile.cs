/*
 * Describes one tile of another user's world: owner, world, city and tile ids, state, guard post,
 * fort and essence entries, plus lookups into the tile and city design tables.
 */
using System;

public class OtherWorldTile
{
    public long _idx;
    public int _userId;
    public int _worldId;
    public int _cityId;
    public int _tileId;
    public byte _state;
    public long _guardpostIdx;
    public int _guardpostId;
    public long _fortIdx;
    public int _fortId;
    public DateTime _fortLimit;
    public double _fortLimitDouble;
    public long _newEssenceIdx;
    public int _newEssenceId;

    public OtherWorldTile()
    {

    }

    public enum eState
    {
        none = 0,
        close,  //평화
        monster,    //몬스터
        open,
        explore,    //탐색중인
    }

    public TimeSpan _fortRemain
    {
        // Time left until _fortLimit on the fixed UTC+9 clock; it becomes negative once the limit
        // has passed.
        get { return _fortLimit - DateTime.UtcNow.AddHours(9d); }
    }

    public DesignOtherWorldTile GetDesignOtherWorldTile()
    {
        return TableManager.Instance.getOtherWorldTile(_tileId);
    }

    public DesignCity GetDesignCity()
    {
        return TableManager.Instance.getCity(_cityId);
    }
}
