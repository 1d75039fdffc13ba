/*
 * Plain data row for a world type, holding allowed job ids, sprite names and an explore penalty
 * stored as an integer.
 */
using UnityEngine;
using System.Collections.Generic;

public class DesignWorldType
{
	public int _type;
	public int _name;
	public List<int> _charJobs = new List<int>();
	public int _explorePenalty;
	public string _folder;
	public string _atlas;
	public string _image;

	/// <summary>
	/// Divides by 10000 in double arithmetic, so a stored 2500 returns 0.25.
	/// </summary>
	public double getExplorePenalty()
	{
		return this._explorePenalty / (double)10000;
	}
}
