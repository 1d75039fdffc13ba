/*
 * Caches a guild's agit on the client: the agit and guild records, the facilities keyed by idx,
 * the facilities that count as active, and a map of build-supporter characters. Server data
 * arrives through the SetAgitInfo overloads. The list overload rebuilds the facility map one
 * facility at a time through the single-facility overload and refills the active list, which
 * GetActiveSkillList later turns into skills. Clear must run before agit or guild data is set,
 * because those overloads copy into _data and _dataGuild, and both fields start unassigned.
 */
using System.Collections.Generic;

public class Agit
{
	/// <summary>
	/// Maps a facility idx to its facility id, only for facilities whose active time has not
	/// passed. GetActiveSkillList reads only the values.
	/// </summary>
	public Dictionary<long, int> _facilityActiveList = new Dictionary<long, int>();
    public bool _facilityDeactiveExist = false;

	public PopupGuildDetail.ePosition _position;
    /// <summary>
    /// isCharacterSupporter searches only the values; this class never reads the keys.
    /// </summary>
    public Dictionary<long, long> _facilityBuildSupporterCharacterList = new Dictionary<long, long>();

    public Dictionary<long, AgitFacilityPramOutPutData> _facilityList = new Dictionary<long, AgitFacilityPramOutPutData>();

	public AgitPramOutPutData _data;
	public GetGuildPramOutPutData _dataGuild;
	
	/// <summary>
	/// CheckMyAgit compares this with the player's guild id; Clear resets it to 0.
	/// </summary>
	public int _curGuildID = 0;

	/// <summary>
	/// Leaves _facilityList as it is; the list overload of SetAgitInfo clears that map instead.
	/// </summary>
	public void Clear()
	{
		_curGuildID = 0;

		_facilityActiveList.Clear();
		_facilityDeactiveExist = false;

		_facilityBuildSupporterCharacterList.Clear();

		_data = new AgitPramOutPutData();
		_dataGuild = new GetGuildPramOutPutData();
	}
	
	public void SetAgitInfo(AgitPramOutPutData data)
	{
		_data.Copy(data);
	}
	
	public void SetAgitInfo(GetGuildPramOutPutData data)
	{
		_dataGuild.Copy(data);
	}

    /// <summary>
    /// Replaces the whole facility map. The active list it clears and fills belongs to
    /// Global.Instance._GameData._agit, which is this object only when that global is the instance
    /// being updated.
    /// </summary>
    public void SetAgitInfo(List<AgitFacilityPramOutPutData> list)
    {
        _facilityList.Clear();

		Global.Instance._GameData._agit._facilityActiveList.Clear();
		
        foreach(AgitFacilityPramOutPutData data in list)
        {
            // Converts the raw timestamp before the stored copy and the active check read it.
            data._timeActive = Util.gettimeof64bit(data._timeActiveDouble);		

            SetAgitInfo(data);
			
			if(data._isActive == true)
			{
				// A facility counts as active while its active time is at or after the current UTC
				// time plus nine hours. Dictionary.Add throws if one idx reaches this branch twice
				// in the same list.
				if (data._timeActive >= System.DateTime.UtcNow.AddHours(9))
				{//활성화가 되었다.
					Global.Instance._GameData._agit._facilityActiveList.Add(data._idx, data._facilityId);
				}
			}			
        }
    }

    /// <summary>
    /// Removing any old entry with the same idx first makes repeated updates replace the entry, not
    /// throw. The map stores a new object filled by Copy, not the caller's object.
    /// </summary>
    public void SetAgitInfo(AgitFacilityPramOutPutData data)
    {
        //기존에 제거한다.
        if (_facilityList.ContainsKey(data._idx) == true)
        {
            _facilityList.Remove(data._idx);
        }

        AgitFacilityPramOutPutData cloneData = new AgitFacilityPramOutPutData();
        cloneData.Copy(data);

        _facilityList.Add(cloneData._idx, cloneData);
    }

    public int GetFacilityCount(int facilityId)
    {
        // -1 counts every facility. Otherwise only matching facility ids count: with ids 5, 5 and
        // 7, asking for 5 gives 2.
        if (facilityId == -1)
        {
            return _facilityList.Count;
        }

        int count = 0;
        foreach (AgitFacilityPramOutPutData data in _facilityList.Values)
        {
            if (data._facilityId == facilityId)
            {
                ++count;
            }
        }

        return count;
    }

    public AgitFacilityPramOutPutData GetFacility(short slot)
    {
        // Linear scan that returns the first facility in the given slot, or null when no facility
        // uses it.
        foreach (AgitFacilityPramOutPutData data in _facilityList.Values)
        {
            if (data._slot == slot)
            {
                return data;
            }
        }

        return null;
    }

    public void RemoveFacility(long idx)
    {
        if (_facilityList.ContainsKey(idx) == false)
        {
            return;
        }

        _facilityList.Remove(idx);
    }

    public bool isCharacterSupporter(long idx, long notSkipGuildAgitSupportIdx = 0)
    {
        // Any match returns true unless idx equals notSkipGuildAgitSupportIdx; then every match is
        // skipped and the result is false. With the default 0, only idx 0 is excluded.
        foreach (long data in _facilityBuildSupporterCharacterList.Values)
        {             
            if (data == idx && data != notSkipGuildAgitSupportIdx)
            {
                return true;
            }
        }
        return false;
    }

    //시설의 진행률
    public float GetFacilityBuildPercent(short slot)
    {
        AgitFacilityPramOutPutData facility = GetFacility(slot);

        // The config value holds three comma-separated weights for work, equipped supporters and
        // materials. Each part is its ratio times its weight: with weights 40,30,30, work 2/4,
        // equipped 1/2 and materials 5/10, the result is 20+15+15 = 50.
        string[] rate = TableManager.GameConfig("AGIT_FACILITYBUILDRATE").Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

        float workCntRate = 0.0f;
        if (facility._workCnt > 0)
        {
            workCntRate = (facility._workCnt / (float)facility._workMax) * float.Parse(rate[0]);
        }

        float manCntRate = 0.0f;
        if (facility._equipCnt > 0)
        {
            manCntRate = (facility._equipCnt / (float)facility._equipMax) * float.Parse(rate[1]);
        }

        float matCntRate = 0.0f;
        int matCnt = 0;
        int matMax = 0;
        // Material counts are summed across all kinds before dividing, so 3/4 of one material and
        // 0/6 of another gives 3/10.
        foreach (int data in facility._matCnt)
        {
            matCnt = matCnt + data;
        }
        foreach (int data in facility._matMax)
        {
            matMax = matMax + data;
        }
        if (matCnt > 0)
        {
            matCntRate = (matCnt / (float)matMax) * float.Parse(rate[2]);
        }

        return workCntRate + manCntRate + matCntRate;
    }

    public List<DesignSkill> GetActiveSkillList(Battle.BattleType battleType, List<int> monsterIds)
    {
        // Active facilities are handled in ascending facility id order. Facilities or level-1
        // skills missing from the tables are skipped. The battle-type and monster checks apply
        // only when battleType is not Battle_None.
        List<DesignSkill> activeSkillList = new List<DesignSkill>();

        DesignAgitFacility agitFacility = null;
        DesignSkill skill = null;

        List<int> facilityIdList = new List<int>();
        facilityIdList.AddRange(_facilityActiveList.Values);
        facilityIdList.Sort((int x, int y) => { return x.CompareTo(y); });
        foreach (int facilityId in facilityIdList)
        {
            agitFacility = TableManager.Instance.GetAgitFacility(facilityId);
            if (agitFacility == null)
            {
                continue;
            }
            skill = TableManager.Instance.GetSkill(agitFacility._skillId, 1);
            if (skill == null)
            {
                continue;
            }

            if (battleType != Battle.BattleType.Battle_None)
            {
                if(skill.IsValidBattleType((byte)battleType) == false)
                {
                    continue;
                }
                
                if (skill.CheckAdditionSkill(monsterIds) == false)
                {
                    continue;
                }
            }

            activeSkillList.Add(skill);
        }

        return activeSkillList;
    }

	public bool CheckMyAgit()
	{
		if(_curGuildID == Global.Instance._GameData._guildId)
			return true;
		return false;
	}
}
