/*
 * Serializable record of a lord's level, ten skill levels and five active skill ids, kept as
 * numbered fields. Two getters return each group as a list in field order.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LordData
{
    public long _lordIdx;
    public int _lordId;
    public short _level;
    public short _skillLevel1;
    public short _skillLevel2;
    public short _skillLevel3;
    public short _skillLevel4;
    public short _skillLevel5;
    public short _skillLevel6;
    public short _skillLevel7;
    public short _skillLevel8;
    public short _skillLevel9;
    public short _skillLevel10;
    public int _activeSkillId1;
    public int _activeSkillId2;
    public int _activeSkillId3;
    public int _activeSkillId4;
    public int _activeSkillId5;

    public LordData()
    {
    }

    /// <summary>
    /// Builds a new list on each call, with index 0 holding _skillLevel1 through index 9 holding
    /// _skillLevel10. The values are shorts copied into the list, so editing the list never changes
    /// these fields.
    /// </summary>
    public List<short> getSkillLevel()
    {
        List<short> array = new List<short>();
        array.Add(_skillLevel1);
        array.Add(_skillLevel2);
        array.Add(_skillLevel3);
        array.Add(_skillLevel4);
        array.Add(_skillLevel5);
        array.Add(_skillLevel6);
        array.Add(_skillLevel7);
        array.Add(_skillLevel8);
        array.Add(_skillLevel9);
        array.Add(_skillLevel10);
        return array;
    }

    /// <summary>
    /// Returns a new five-element list in field order, with index 0 holding _activeSkillId1; zero
    /// ids are included as they are.
    /// </summary>
    public List<int> getActiveSkill()
    {
        List<int> array = new List<int>();
        array.Add(_activeSkillId1);
        array.Add(_activeSkillId2);
        array.Add(_activeSkillId3);
        array.Add(_activeSkillId4);
        array.Add(_activeSkillId5);

        return array;
    }
}
