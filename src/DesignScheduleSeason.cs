/*
 * Plain data row holding icon and gauge sprite names for one season.
 */
using UnityEngine;

public class DesignScheduleSeason
{
	public int _index;
	public int _name;
	public string _iconFolder;
	public string _iconAtlas;
	public string _icon;
	public string _iconShadow;
	public string _folder;
	public string _atlas;
	public string _turnGauge;
	public string _monthGauge;
}
