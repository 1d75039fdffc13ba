/// <summary>
/// Detail screen of a normal or special dungeon: the same state and production tabs as the fortress
/// screen, opened from the world, the dungeon list, the item drop lists and the dungeon events.
/// </summary>
public class PopupDungeon : PopupDungeonFortress
{
	private long _dungeonIdx;

	public void InitPopup(long dungeonIdx)
	{
		InitPopup(dungeonIdx, false, Tab.State);
	}

	public new void InitPopup(long dungeonIdx, bool isOpenDungeonList, Tab tab = Tab.State)
	{
		_dungeonIdx = dungeonIdx;
		base.InitPopup(dungeonIdx, isOpenDungeonList, tab);
	}

	/// <summary>
	/// Whether this screen shows the dungeon.
	/// </summary>
	public bool CompareDungeonIdx(long dungeonIdx)
	{
		return _dungeonIdx == dungeonIdx;
	}

	/// <summary>
	/// Shows the dungeon's new data, keeping the list state and the tab.
	/// </summary>
	public void UpdateDungeonInfo(long dungeonIdx)
	{
		InitPopup(dungeonIdx, _isOpenDungeonList, _curTab);
	}
}
