using System.Collections.Generic;

/// <summary>
/// Buff of type decrease_enemy_attack built from groups of five design values.
/// </summary>
public class FightFunctionDecreaseEnemyAttack : FightFunctionBuff
{
    public FightFunctionDecreaseEnemyAttack()
    {
    }

    protected override bool checkValueCount()
    {
        bool isOk = true;

        // valueCount 형식
        // 1번째 value : 1이면 중복가능, 0이면 중복 X(새로 걸린것만), 2이면 덮어씌우기
        // 2번째 value : 버프 존재시간
        // 3번째 value : 버프 틱 간격
        // 4번째 value : 버프 수치1
        // 5번째 value : 버프 수치2
        if (_designFightFunction._valueList.Count % 5 != 0)
            isOk = false;

        return isOk;
    }

    protected override void getParam(List<int> buffTypeList, List<byte> overlapTypeList, List<decimal> remainTimeList, List<decimal> intervalList, List<decimal> buffValue1List, List<decimal> buffValue2List)
    {
        // Each group of five adds one buff: overlap type, duration, tick interval, value 1 and
        // value 2.
        for (int i = 0; i < _designFightFunction._valueList.Count; i += 5)
        {
            buffTypeList.Add((int)eType.decrease_enemy_attack);
            overlapTypeList.Add((byte)_designFightFunction._valueList[i]);
            remainTimeList.Add((decimal)_designFightFunction._valueList[i + 1]);
            intervalList.Add((decimal)_designFightFunction._valueList[i + 2]);
            buffValue1List.Add((decimal)_designFightFunction._valueList[i + 3]);
            buffValue2List.Add((decimal)_designFightFunction._valueList[i + 4]);
        }
    }
}
