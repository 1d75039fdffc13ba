using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps the user's union (연합) list from the server, reports condition progress to it and applies
/// the established unions' bonuses to values (same formats as the industry bonuses).
/// </summary>
public class UnionManager
{
	private static UnionManager _instance = null;
	public static UnionManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UnionManager();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Set once the whole union list has been received; until then progress is not computed.
	/// </summary>
	public bool _callGetUnion = false;

	private Dictionary<int, UnionDataParam> _unionList = new Dictionary<int, UnionDataParam>();

	/// <summary>
	/// Current pvp win streak of this session.
	/// </summary>
	private int _pvpWinCombo = 0;
	/// <summary>
	/// Characters of the last won battle, to see whether the party was changed.
	/// </summary>
	private List<long> _lastBattleCharIdxList = null;

	public void clear()
	{
		_unionList.Clear();
		_callGetUnion = false;
		_pvpWinCombo = 0;
		_lastBattleCharIdxList = null;
	}

	/// <summary>
	/// Replaces the listed unions and marks the list as loaded.
	/// </summary>
	public void setUnionListData(List<UnionDataParam> list)
	{
		foreach (UnionDataParam data in list)
		{
			Add(data);
		}
		_callGetUnion = true;
	}

	/// <summary>
	/// Adds the union or replaces the one with the same id.
	/// </summary>
	public void Add(UnionDataParam data)
	{
		if (data == null)
			return;

		_unionList[data._unionId] = data;
	}

	public UnionDataParam GetUnion(int unionId)
	{
		UnionDataParam data;
		_unionList.TryGetValue(unionId, out data);
		return data;
	}

	public UnionDataParam GetUnion(DesignUnion.Condition condition)
	{
		DesignUnion design = TableManager.Instance.GetDesignUnion(condition);
		if (design == null)
			return null;

		return GetUnion(design._id);
	}

	public List<UnionDataParam> GetEstablishedUnionList()
	{
		return GetList(u => u._isEstablished);
	}

	public List<UnionDataParam> GetCanEstablishUnionList()
	{
		return GetList(CanEstablishUnion);
	}

	/// <summary>
	/// Unions listed in the make popup: not established yet and with some progress.
	/// </summary>
	public List<UnionDataParam> GetShownUnionList()
	{
		return GetList(CanShowUnion);
	}

	private List<UnionDataParam> GetList(Predicate<UnionDataParam> match)
	{
		List<UnionDataParam> list = new List<UnionDataParam>();
		foreach (UnionDataParam data in _unionList.Values)
		{
			if (match(data))
				list.Add(data);
		}
		list.Sort((a, b) => a._unionId.CompareTo(b._unionId));
		return list;
	}

	public bool CanShowUnion(UnionDataParam data)
	{
		if (data == null || data._isEstablished)
			return false;

		return TableManager.Instance.GetDesignUnion(data._unionId) != null && data._curValue > 0;
	}

	public bool CanEstablishUnion(UnionDataParam data)
	{
		if (data == null || data._isEstablished)
			return false;

		DesignUnion design = TableManager.Instance.GetDesignUnion(data._unionId);
		return design != null && data._curValue >= design._needValue;
	}

	/// <summary>
	/// Progress toward the condition, 0..1.
	/// </summary>
	public float GetUnionProgress(int unionId)
	{
		UnionDataParam data = GetUnion(unionId);
		DesignUnion design = TableManager.Instance.GetDesignUnion(unionId);
		if (data == null || design == null || design._needValue <= 0)
			return 0.0f;

		return Mathf.Clamp01((float)data._curValue / design._needValue);
	}

	public string GetProgressText(UnionDataParam data)
	{
		DesignUnion design = TableManager.Instance.GetDesignUnion(data._unionId);
		return string.Format("{0:N0}/{1:N0}", Math.Min(data._curValue, design._needValue), design._needValue);
	}

	public string GetConditionDescription(DesignUnion design)
	{
		return string.Format(TableManager.String(design._needConditionDescription), design._needShowValue);
	}

	/// <summary>
	/// Raises the new-union mark when a union can be established and refreshes the scene's menu.
	/// </summary>
	public void UpdateState()
	{
		Global.Instance._GameData._isEstablishUnion = GetCanEstablishUnionList().Count > 0;

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (worldScene != null)
		{
			worldScene.CheckNewUnion();
		}

		OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
		if (otherWorldScene != null)
		{
			otherWorldScene.CheckNewUnion();
		}
	}

	/// <summary>
	/// Takes the server's answer to a progress report and tells the user when the union became
	/// establishable (notice 1) or newly shown (notice 2).
	/// </summary>
	public void Progress(UnionDataParam data)
	{
		UnionDataParam before = GetUnion(data._unionId);
		bool beforeShow = CanShowUnion(before);
		bool beforeEstablish = CanEstablishUnion(before);

		Add(data);

		if (!beforeEstablish && CanEstablishUnion(data))
		{
			QuickNotice.AddUnion(1, data._unionId);
			UpdateState();
		}
		else if (!beforeShow && CanShowUnion(data))
		{
			QuickNotice.AddUnion(2, data._unionId);
		}
	}

	/// <summary>
	/// New state of the union for the condition after adding (or, with isFixValue, setting) curValue.
	/// Null when there is nothing to report: no such union, list not loaded, already established or
	/// complete, or no change.
	/// </summary>
	public UnionDataParam BuildProgress(DesignUnion.Condition condition, int conditionTarget, long curValue, bool isFixValue)
	{
		if (!_callGetUnion)
			return null;

		DesignUnion design = TableManager.Instance.GetDesignUnion(condition, conditionTarget);
		if (design == null)
			return null;

		UnionDataParam union = GetUnion(design._id);
		long lastValue = 0;
		if (union != null)
		{
			if (union._isEstablished || union._curValue >= design._needValue)
				return null;
			lastValue = union._curValue;
		}

		long value = isFixValue ? curValue : lastValue + curValue;
		value = Math.Min(value, design._needValue);
		if (value <= lastValue)
			return null;

		UnionDataParam data = new UnionDataParam();
		data._unionId = design._id;
		data._lastValue = lastValue;
		data._curValue = value;
		if (union != null)
		{
			data._level = union._level;
			data._functionType = union._functionType;
		}
		return data;
	}

	/// <summary>
	/// Reports progress of a union condition: adds value, or sets it when isFixValue.
	/// </summary>
	public void SendProgress(DesignUnion.Condition condition, int conditionTarget = 0, long value = 1, bool isFixValue = false)
	{
		UnionDataParam data = BuildProgress(condition, conditionTarget, value, isFixValue);
		if (data == null)
			return;

		WWWUnionProgressList www = WebConnector.Instance.Add<WWWUnionProgressList>();
		www.Add(data);
		www.Req();
	}

	/// <summary>
	/// Reports a count that is set, not added (e.g. how many of something the user has now).
	/// </summary>
	public void SendFixProgressCount(DesignUnion.Condition condition, int conditionTarget, long value)
	{
		SendProgress(condition, conditionTarget, value, true);
	}

	public void ReqEstablish(int unionId, UIButton btn)
	{
		WWWUnionEstablish www = WebConnector.Instance.Add<WWWUnionEstablish>();
		www._inputParam._unionId = unionId;
		www._reqButton = btn;
		www.Req();
	}

	public void ReqInvest(int unionId, UIButton btn)
	{
		WWWUnionInvest www = WebConnector.Instance.Add<WWWUnionInvest>();
		www._inputParam._unionId = unionId;
		www._reqButton = btn;
		www.Req();
	}

	public void CheckHave_Gold(long gold)
	{
		SendFixProgressCount(DesignUnion.Condition.Have_Gold, 0, gold);
	}

	public void CheckHave_Myth_Character(int count)
	{
		SendFixProgressCount(DesignUnion.Condition.Have_Myth_Character, 0, count);
	}

	public void CheckHave_OverLevel_Character(int count)
	{
		SendFixProgressCount(DesignUnion.Condition.Have_OverLevel_Character, 0, count);
	}

	/// <summary>
	/// Largest stack of one item kind.
	/// </summary>
	public void CheckHave_Item_Count()
	{
		long max = 0;
		foreach (BaseObject obj in Global.Instance.GetInventory().getItemList())
		{
			max = Math.Max(max, ((Item)obj)._count);
		}
		SendFixProgressCount(DesignUnion.Condition.Have_Item_Count, 0, max);
	}

	/// <summary>
	/// Whether the user owns a monster that is popular now.
	/// </summary>
	public void CheckHave_Popular_Monster()
	{
		Inventory inventory = Global.Instance.GetInventory();
		foreach (BaseObject obj in inventory.getMonsterList())
		{
			if (inventory.isPopularMonster(obj._designId))
			{
				SendFixProgressCount(DesignUnion.Condition.Have_Popular_Monster, 0, 1);
				return;
			}
		}
	}

	/// <summary>
	/// Highest intimacy of the user's areas.
	/// </summary>
	public void CheckIntimacy_Area()
	{
		int max = 0;
		foreach (World world in Global.Instance.GetInventory().GetWorldList())
		{
			max = Math.Max(max, world._intimacy);
		}
		SendFixProgressCount(DesignUnion.Condition.Intimacy_Area, 0, max);
	}

	public void CheckGuardPostCount()
	{
		SendFixProgressCount(DesignUnion.Condition.Have_GuardPost, 0, Global.Instance.GetInventory().GetGuardPost().Count);
	}

	/// <summary>
	/// A guard post was deployed with a character (scout) in it.
	/// </summary>
	public void CheckGuardPostBonusCharacter(GuardpostPramOutPutData data)
	{
		if (data != null && data._charIdx > 0)
		{
			SendProgress(DesignUnion.Condition.Have_GuardPost_BonusCharacter, 0, 1);
		}
	}

	/// <summary>
	/// Number of special facilities (type 6, 7) that are active.
	/// </summary>
	public void CheckFacilitySpecial()
	{
		if (PopupTownStatInfo._town == null)
			return;

		int count = 0;
		foreach (Town town in PopupTownStatInfo._town._data)
		{
			DesignFacility design = town.GetDesignFacility();
			if ((design._type == 6 || design._type == 7) && PopupTownStatInfo._town.IsActiveFacilitySpecial(design))
			{
				++count;
			}
		}
		SendFixProgressCount(DesignUnion.Condition.Active_FacilitySpecial, 0, count);
	}

	/// <summary>
	/// Characters that died in the other world battle and now wait.
	/// </summary>
	public void CheckOtherWorldDiedCharacter(List<WaitBattleTimeData> waitBattleTimeList, int worldId)
	{
		if (waitBattleTimeList != null && waitBattleTimeList.Count > 0)
		{
			SendProgress(DesignUnion.Condition.Died_OtherWorld, 0, waitBattleTimeList.Count);
		}
	}

	public void CheckPvp_WinCombo(bool isWin)
	{
		if (!isWin)
		{
			_pvpWinCombo = 0;
			return;
		}

		++_pvpWinCombo;
		SendFixProgressCount(DesignUnion.Condition.Pvp_WinCombo, 0, _pvpWinCombo);
	}

	/// <summary>
	/// A battle won with characters of one fight type only (1 guardman, 2 swordman, 3 archer, 4 wizard).
	/// </summary>
	public void CheckBattleUnionList(BattleSimulationParamOutput output)
	{
		if (output._win != 1)
			return;

		List<BattleObject> list = GetUserObjectList(output);
		if (list == null)
			return;

		int fightType = 0;
		foreach (BattleObject obj in list)
		{
			if (obj == null || obj._characterData == null || obj._isSummon)
				continue;

			int type = obj._characterData.getFightType();
			if (fightType != 0 && fightType != type)
				return;
			fightType = type;
		}

		switch (fightType)
		{
			case 1: SendProgress(DesignUnion.Condition.Battle_ALL_Guardman_Count); break;
			case 2: SendProgress(DesignUnion.Condition.Battle_ALL_Sowrdman_Count); break;
			case 3: SendProgress(DesignUnion.Condition.Battle_ALL_Archer_Count); break;
			case 4: SendProgress(DesignUnion.Condition.Battle_ALL_Wizard_Count); break;
		}
	}

	/// <summary>
	/// A battle won with another party than the last won battle.
	/// </summary>
	public void CheckChange_Battle_Character(BattleSimulationParamOutput output)
	{
		if (output._win != 1)
			return;

		List<long> list = new List<long>(output._charIdxList);
		list.Sort();
		if (_lastBattleCharIdxList != null && !IsSameList(_lastBattleCharIdxList, list))
		{
			SendProgress(DesignUnion.Condition.Change_Battle_Character);
		}
		_lastBattleCharIdxList = list;
	}

	private static bool IsSameList(List<long> a, List<long> b)
	{
		if (a.Count != b.Count)
			return false;

		for (int i = 0; i < a.Count; ++i)
		{
			if (a[i] != b[i])
				return false;
		}
		return true;
	}

	private static List<BattleObject> GetUserObjectList(BattleSimulationParamOutput output)
	{
		return output._player1 == Global.Instance._GameData._userId ? output._initPlayer1ObjectList : output._initPlayer2ObjectList;
	}

	/// <summary>
	/// Value of the union level's function for display or calculation, by _formatType: 1 is the
	/// percent above 10000, 2 the percent below 10000, others the raw value. Without isDetailInfo
	/// percents come as rates (15 -> 0.15).
	/// </summary>
	public static decimal GetFunctionValue(DesignUnionLevel design, int level, bool isDetailInfo)
	{
		DesignUnionLevel.DesignInvest invest;
		if (design == null || !design._InvestList.TryGetValue(level, out invest))
			return 0.0m;

		decimal value = invest._functionValue;
		if (design._formatType == 1)
		{
			value = (value - 10000.0m) * 0.01m;
			if (!isDetailInfo)
				value *= 0.01m;
		}
		else if (design._formatType == 2)
		{
			value = (10000.0m - value) * 0.01m;
			if (!isDetailInfo)
				value *= 0.01m;
		}
		return value;
	}

	/// <summary>
	/// Applies the user's established unions of the function type to value.
	/// </summary>
	public static int CalcUnionValue(int value, DesignUnionLevel.FunctionType functionType, int condition = 0)
	{
		return CalcUnionValue(new List<UnionDataParam>(Instance._unionList.Values), value, functionType, condition);
	}

	/// <summary>
	/// Applies the given unions (e.g. another user's, from a battle report) of the function type to
	/// value: format 0 adds, 1 raises and 2 lowers by the summed rate. A lowered value never becomes 0.
	/// </summary>
	public static int CalcUnionValue(List<UnionDataParam> unionList, int value, DesignUnionLevel.FunctionType functionType, int condition = 0)
	{
		int formatType;
		decimal total = SumFunctionValue(unionList, functionType, condition, out formatType);
		if (formatType == 0)
		{
			return value + (int)total;
		}

		if (total == 0.0m || value == 0)
			return value;

		int result = (formatType == 1) ? value + (int)Math.Round(value * total) : value - (int)Math.Round(value * total);
		return result == 0 ? 1 : result;
	}

	/// <summary>
	/// Only the change the unions make to value (negative for a decrease), rounded.
	/// </summary>
	public static double CalcUnionBonusValue(double value, DesignUnionLevel.FunctionType functionType, int condition = 0)
	{
		return Math.Round(CalcUnionBonusValueNoRound(value, functionType, condition));
	}

	public static double CalcUnionBonusValueNoRound(double value, DesignUnionLevel.FunctionType functionType, int condition = 0)
	{
		int formatType;
		decimal total = SumFunctionValue(new List<UnionDataParam>(Instance._unionList.Values), functionType, condition, out formatType);
		if (formatType == 0)
			return (double)total;
		if (formatType == 1)
			return value * (double)total;
		if (formatType == 2)
			return -value * (double)total;
		return 0.0;
	}

	/// <summary>
	/// Sum of the function values of the established unions of the type that apply to condition
	/// (a union with function condition 0 applies to all). formatType is -1 when none applies.
	/// </summary>
	private static decimal SumFunctionValue(List<UnionDataParam> unionList, DesignUnionLevel.FunctionType functionType, int condition, out int formatType)
	{
		formatType = -1;
		decimal total = 0.0m;
		foreach (UnionDataParam union in unionList)
		{
			if (!union._isEstablished)
				continue;

			DesignUnionLevel design = TableManager.Instance.GetDesignUnionLevel(union._unionId);
			if (design == null || design._functionType != functionType)
				continue;

			if (design._functionCondition != 0 && design._functionCondition != condition)
				continue;

			if (formatType == -1)
				formatType = design._formatType;

			total += GetFunctionValue(design, union._level, false);
		}
		return total;
	}
}
