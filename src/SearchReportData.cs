/*
 * Caches world-exploration results for the search report. Each SearchReportData pairs a server
 * result with four found-flags, and SearchReportDataManager keeps these, plus camp reports, in
 * dictionaries keyed by world id. Callers add entries, look them up with Get or GetCamp, or read
 * them back sorted by world id, and Clear empties both maps and resets the selection. The manager
 * also saves several filter values through Option and holds one greeting reward list in memory.
 */
using System;
using System.Collections.Generic;

public class SearchReportData
{
    public ResultExploreWorldParamOutput _output;
    public bool _findDungeon;
    public bool _findMonster;
    public bool _findEssence;
    public bool _findEventEssence;

    public SearchReportData()
    {

    }

    /// <summary>
    /// Stores references only; Add later reads output._worldId as its key, so output must be
    /// non-null by then.
    /// </summary>
    public void Set(ResultExploreWorldParamOutput output, bool findDungeon, bool findMonster, bool findEssence, bool findEventEssence)
    {
        _output = output;
        _findDungeon = findDungeon;
        _findMonster = findMonster;
        _findEssence = findEssence;
        _findEventEssence = findEventEssence;
    }
}

public class SearchReportDataManager
{
    public Dictionary<int, SearchReportData> _searchReportDataList = new Dictionary<int, SearchReportData>();
    public Dictionary<int, ReportWorldCamp2ParamOutput> _campReportDataList = new Dictionary<int, ReportWorldCamp2ParamOutput>();
    public int _selectedId;
    public List<Item> _rewardItemList;

    public int Count
    {
        get { return _searchReportDataList.Count; }
    }

    /// <summary>
    /// Null data is logged and rejected with false; a second entry for the same world id makes
    /// Dictionary.Add throw instead of replacing the first one.
    /// </summary>
    public bool Add(SearchReportData data)
    {
        if (data == null)
        {
            Log.Normal("Failed SearchReportData ");
            return false;
        }
        _searchReportDataList.Add(data._output._worldId, data);
        return true;
    }

    /// <summary>
    /// Same rules as Add, keyed by the camp's _worldId.
    /// </summary>
    public bool AddCampData(ReportWorldCamp2ParamOutput campData)
    {
        if (campData == null)
        {
            Log.Normal("Failed AddCampData ");
            return false;
        }
        _campReportDataList.Add(campData._camp._worldId, campData);
        return true;
    }

    /// <summary>
    /// Returns null when no report exists for the world id; GetCamp behaves the same way for camp
    /// reports.
    /// </summary>
    public SearchReportData Get(int worldId)
    {
        SearchReportData data = null;
        _searchReportDataList.TryGetValue(worldId, out data);

        return data;
    }

    public ReportWorldCamp2ParamOutput GetCamp(int worldId)
    {
        ReportWorldCamp2ParamOutput data = null;
        _campReportDataList.TryGetValue(worldId, out data);

        return data;
    }

    public int CountCampReport
    {
        get { return _campReportDataList.Count; }
    }


    /// <summary>
    /// Empties both report maps and sets the selected id on the global manager instance back to 0.
    /// </summary>
    public void Clear()
    {
        _searchReportDataList.Clear();
        _campReportDataList.Clear();

        Global.Instance._searchReportDataManager._selectedId = 0;
    }

    /// <summary>
    /// Each Load passes 0 to Option.GetOption as the default for the option that its matching Save
    /// writes.
    /// </summary>
    public int LoadGreetingFilter()
    {
        return Option.GetOption(Option.OptionType.GreetingFilter, 0);
    }

    public void SaveGreetingFilter(int greetingFilter)
    {
        Option.SetOption(Option.OptionType.GreetingFilter, greetingFilter);
    }

    public int LoadCatchFilter()
    {
        return Option.GetOption(Option.OptionType.CatchMonsterFilter, 0);
    }

    public void SaveCatchFilter(int greetingFilter)
    {
        Option.SetOption(Option.OptionType.CatchMonsterFilter, greetingFilter);
    }

    public int LoadDungeonOccupyCancelFilter()
    {
        return Option.GetOption(Option.OptionType.DungeonOccupyCancelFilter, 0);
    }

    public void SaveDungeonOccupyCancelFilter(int filter)
    {
        Option.SetOption(Option.OptionType.DungeonOccupyCancelFilter, filter);
    }

    public int LoadSupplierOccupyCancelFilter()
    {
        return Option.GetOption(Option.OptionType.SupplierOccupyCancelFilter, 0);
    }

    public void SaveSupplierOccupyCancelFilter(int filter)
    {
        Option.SetOption(Option.OptionType.SupplierOccupyCancelFilter, filter);
    }


    /// <summary>
    /// Keeps only the caller's list reference in memory and does not write it to Option;
    /// DestroyGreetingRewardItem sets it back to null.
    /// </summary>
    public void SaveGreetingRewardItem(List<Item> rewardItemList)
    {
        _rewardItemList = rewardItemList;
    }

    public List<Item> LoadGreetingRewardItem()
    {
        return _rewardItemList;
    }

    public void DestroyGreetingRewardItem()
    {
        _rewardItemList = null;
    }

    /// <summary>
    /// Copies the values into a new list, so sorting leaves the dictionary unchanged; the order is
    /// descending, so ids 3, 7, 5 come out as 7, 5, 3.
    /// </summary>
    public List<SearchReportData> GetListOrderByWorldId()
    {
        List<SearchReportData> orderUserList = new List<SearchReportData>();
        foreach (SearchReportData data in _searchReportDataList.Values)
        {
            orderUserList.Add(data);
        }
        orderUserList.Sort(SortByWorldId);
        return orderUserList;
    }

    /// <summary>
    /// Returns 1 when a's id is smaller, so larger world ids sort first; equal ids compare as 0.
    /// </summary>
    private int SortByWorldId(SearchReportData a, SearchReportData b)
    {
        if (a._output._worldId < b._output._worldId)
            return 1;
        else if (a._output._worldId > b._output._worldId)
            return -1;
        return 0;
    }

}
