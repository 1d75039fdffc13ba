/*
 * Plain data row for a dungeon state, holding a minimum and maximum percent range, its display
 * assets and a visit item count.
 */
using UnityEngine;

public class DesignDungeonState
{
	public int _index;
	public int _minPercent;
	public int _maxPercent;
	public int _name;
	public int _desctiption;
	public string _folder;
	public string _atlas;
	public string _image;
	public int _talk;
	public int _visitItemCount;
}
