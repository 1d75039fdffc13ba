/*
 * Plain data row for an exploration event, holding counts, a time limit and a seed list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DesignExplore
{
	public int _type;
	public int _eventType;
	public int _id;
	public int _count;
	public int _timeLimit;
	public int _exploreIntimacyID;
	public List<int> _seedList = new List<int>();
	public int _seedCamp;
}
