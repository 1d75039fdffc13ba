/*
 * Holds display settings for one monster grade, including two background colors stored as
 * comma-separated text. Each getter turns its own field into a Unity Color in the same way as the
 * character grade row.
 */
using UnityEngine;
using System;

public class DesignMonsterGrade
{
	public int _index;
	public int _name;
	public string _folder;
	public string _atlas;
	public string _image;
	public string _gradeImageFolder;
	public string _gradeImageAtlas;
	public string _gradeImage;
	public string _levelLabel;
	public string _nameLabel;
	public string _battleStatBackgroundColor;
	public string _battleStatStatLabel;
	public string _battleStatStaticLabel;
	public string _manageStatBackgroundColor;
	public string _manageStatStatLabel;
	public string _manageStatStaticLabel;

	/// <summary>
	/// Splits on commas, drops empty parts and parses at most three integers, each divided by 255,
	/// so "0,255,51" gives (0, 1, 0.2). Missing parts stay 0, extra parts are ignored, non-numeric
	/// text throws, and alpha is 1.
	/// </summary>
	public Color getBattleBackgroundColor()
	{
		string[] rgbs = this._battleStatBackgroundColor.Split(new string[]{","},StringSplitOptions.RemoveEmptyEntries);
		float[] rgbValue = new float[3];
		for(int i = 0 ; i < rgbs.Length ; ++i) {
			if(i > 2)break;
			int val = int.Parse(rgbs[i]);
			rgbValue[i] = val / (float)255;
		}
		return new Color(rgbValue[0],rgbValue[1],rgbValue[2]);
	}

	/// <summary>
	/// Same parsing as the battle color, applied to _manageStatBackgroundColor.
	/// </summary>
	public Color getManageBackgroundColor()
	{
		string[] rgbs = this._manageStatBackgroundColor.Split(new string[]{","},StringSplitOptions.RemoveEmptyEntries);
		float[] rgbValue = new float[3];
		for(int i = 0 ; i < rgbs.Length ; ++i) {
			if(i > 2)break;
			int val = int.Parse(rgbs[i]);
			rgbValue[i] = val / (float)255;
		}
		return new Color(rgbValue[0],rgbValue[1],rgbValue[2]);
	}
}
