/*
 * Turns the design value list into decrease_enemy_defense buff parameters for `FightFunctionBuff`,
 * read five values per buff. `checkValueCount` fails when the count is not a multiple of five.
 * `getParam` adds one entry per group to each of the six lists, keeping them index-aligned. The
 * buff type is fixed.
 */
using UnityEngine;
using System.Collections.Generic;

public class FightFunctionEnemyDefense : FightFunctionBuff
{
    public FightFunctionEnemyDefense()
		: base()
    {
    }

    protected override bool checkValueCount()
    {
        bool ret = true;
        // Zero values pass, since 0 % 5 is 0; fifteen values give three groups.
        if (_designFightFunction._valueList.Count % 5 != 0)
        {
            ret = false;
        }
        return ret;
    }

    protected override void getParam( List<int> buffTypeList,
                                  List<byte> overlapTypeList,
                                  List<decimal> remainTimeList,
                                  List<decimal> intervalList,
                                  List<decimal> buffValue1List,
                                  List<decimal> buffValue2List )
    {
        // Group layout: overlap type, remaining time, interval, value 1, value 2; the second group
        // reads indices 5 to 9.
        for (int i = 0; i < _designFightFunction._valueList.Count; i += 5)
        {
            buffTypeList.Add((int)eType.decrease_enemy_defense);
            overlapTypeList.Add((byte)_designFightFunction._valueList[i + 0]);
            remainTimeList.Add((decimal)_designFightFunction._valueList[i + 1]);
            intervalList.Add((decimal)_designFightFunction._valueList[i + 2]);
            buffValue1List.Add((decimal)_designFightFunction._valueList[i + 3]);
            buffValue2List.Add((decimal)_designFightFunction._valueList[i + 4]);
        }
    }
}
