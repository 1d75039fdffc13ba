/*
 * One row of a pvp ranking list: position, win, loss and draw counts, rank points, player name and
 * guild name.
 */
using UnityEngine;
using System;

[Serializable]
public class pvpRank
{
    public int _rank;
    public int _winCount;
    public int _loseCount;
    public int _drawCount;
    public int _rankPoint;
    public string _name;
    public string _guildName;

    public pvpRank()
    {
    }
}
