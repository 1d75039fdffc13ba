/*
 * Holds a per-type map from tree position to value and can fill in the missing positions. The map
 * stays sparse until Normalize is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class DesignDungeonTechTree
{
	/// <summary>
	/// Set by the first Normalize call so that later calls return at once.
	/// </summary>
	private bool _isNormalize;

	public int _type;
	public Dictionary<int,int> _positionList = new Dictionary<int, int>();

	/// <summary>
	/// Adds a 0 entry for each key from 1 to 15 that is missing and leaves existing entries
	/// unchanged. For example, {3:7} becomes 15 entries with key 3 still set to 7. Keys outside
	/// 1..15 are kept, and entries added after the first call are not checked again.
	/// </summary>
	public void Normalize()
	{
		if(this._isNormalize) return;

		for(int i = 1; i <= 15 ; ++i) {
			if(this._positionList.ContainsKey(i) == false) {
				this._positionList.Add(i,0);
			}
		}
		this._isNormalize = true;
	}
}
