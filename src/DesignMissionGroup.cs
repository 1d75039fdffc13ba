/*
 * Groups missions under one id, with type, daily flag, time window, texts, reward and button
 * image. It indexes missions both by id and by step, and the lookups read from these two maps.
 */
using System.Collections.Generic;

public class DesignMissionGroup
{
	public int	_id;
	public MissionType	_type;
	public int	_name;
	public bool	_isDailyMission;
	public System.DateTime	_startTime;
	public System.DateTime	_endTime;
	public bool	_isDateShow;
	public int	_title;
	public int	_desc;
	public int	_rewardID;
	public int	_rewardValue;
	public string	_buttonFolder;
	public string	_buttonAtlas;
	public string	_buttonImage;
	public int	_needMissionComplete;
	public int _lastStep;
	public Dictionary<int, DesignMission> _designMissionList = new Dictionary<int, DesignMission>();
	public Dictionary<int, List<DesignMission>> _designStepMissionList = new Dictionary<int, List<DesignMission>>();

	public enum MissionType
	{
		Daily = 0,
		Beginner = 1,
		Normal = 2
	}

	/// <summary>
	/// Returns null rather than throwing when the id is absent.
	/// </summary>
	public DesignMission GetDesignMission(int missionID)
	{
		DesignMission t;
		if (!_designMissionList.TryGetValue(missionID, out t))
		{
			return null;
		}
		return t;
	}

	/// <summary>
	/// Returns null, not an empty list, when no missions are stored for the step.
	/// </summary>
	public List<DesignMission> GetMissionListFromStep(int step)
	{
		List<DesignMission> t;
		if (!_designStepMissionList.TryGetValue(step, out t))
		{
			return null;
		}
		return t;
	}

	/// <summary>
	/// Hands back the live dictionary, so changes made by the caller change this group.
	/// </summary>
	public Dictionary<int, DesignMission> GetAllMissionList()
	{
		return _designMissionList;
	}

	/// <summary>
	/// Collects every mission whose _step is at most step. For example, step 2 keeps steps 1 and 2
	/// and drops 3. It returns a new list, empty when nothing qualifies.
	/// </summary>
	public List<DesignMission> GetAllMissionListFromStep(int step)
	{
		List<DesignMission> t = new List<DesignMission>();
		foreach (DesignMission it in _designMissionList.Values)
		{
			if (it._step > step)
			{
				continue;
			}

			t.Add(it);
		}
		return t;
	}
}
