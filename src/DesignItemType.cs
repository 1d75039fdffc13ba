/*
 * Plain data row of main, sub and gear type ids with their language ids.
 */
using UnityEngine;

public class DesignItemType
{
	public int _mainType;
	public int _subType;
	public int _gearType;
	public int _mainLanguageId;
	public int _subLanguageId;
}
