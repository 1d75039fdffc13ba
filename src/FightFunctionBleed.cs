/*
 * Supplies bleed debuff parameters to the `FightFunctionDeBuff` base by slicing the design value
 * list into groups of seven. `checkValueCount` rejects lengths that are not a multiple of seven.
 * `getParam` adds one entry per group to each of the eight lists, so entries at the same index
 * describe one debuff. The buff type is always bleed; the other fields come from the group in
 * order.
 */
using UnityEngine;
using System.Collections.Generic;

public class FightFunctionBleed : FightFunctionDeBuff
{
    public FightFunctionBleed()
		: base()
    {
    }

    protected override bool checkValueCount()
    {
        bool ret = true;
        // An empty list passes, since 0 % 7 is 0; a length of 14 yields two groups.
        if (_designFightFunction._valueList.Count % 7 != 0)
        {
            ret = false;
        }
        return ret;
    }

    protected override void getParam( List<int> buffTypeList,
                                  List<byte> overlapTypeList,
                                  List<decimal> attackAmountList,
                                  List<decimal> dotDamageAmountList,
                                  List<decimal> remainTimeList,
                                  List<decimal> intervalList,
                                  List<decimal> buffValue1List,
                                  List<decimal> buffValue2List )
    {
        // Group layout: overlap type, attack amount, damage-over-time amount, remaining time,
        // interval, value 1, value 2. For example, the second group reads indices 7 to 13.
        for (int i = 0; i < _designFightFunction._valueList.Count; i += 7)
        {
            buffTypeList.Add((int)eType.bleed);
            overlapTypeList.Add((byte)_designFightFunction._valueList[i + 0]);
            attackAmountList.Add((decimal)_designFightFunction._valueList[i + 1]);
            dotDamageAmountList.Add((decimal)_designFightFunction._valueList[i + 2]);
            remainTimeList.Add((decimal)_designFightFunction._valueList[i + 3]);
            intervalList.Add((decimal)_designFightFunction._valueList[i + 4]);
            buffValue1List.Add((decimal)_designFightFunction._valueList[i + 5]);
            buffValue2List.Add((decimal)_designFightFunction._valueList[i + 6]);
        }
    }
}
