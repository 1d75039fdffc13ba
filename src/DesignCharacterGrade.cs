/*
 * Holds the display settings for one character grade, including stat label names and three
 * background colors stored as comma-separated text. Each color getter turns its own text field
 * into a Unity Color. The three getters differ only in which field they read.
 */
using UnityEngine;
using System;

public class DesignCharacterGrade
{
	public int _grade;
	public int _name;
	public int _maxLevel;
	public int _itemSlot;
	public int _skillSlot;
	public int _salePrice;
	public int _gachaEffectProbability1;
	public int _gachaEffectProbability2;
	public int _gachaEffectProbability3;
	public string _folder;
	public string _atlas;
	public string _image;
	public string _levelLabel;
	public string _nameLabel;
	public string _battleStatBackgroundColor;
	public string _battleStatStatLabel;
	public string _battleStatStaticLabel;
	public string _exploreStatBackgroundColor;
	public string _exploreStatStatLabel;
	public string _exploreStatStaticLabel;
	public string _manageStatBackgroundColor;
	public string _manageStatStatLabel;
	public string _manageStatStaticLabel;

	/// <summary>
	/// Splits the text on commas and drops empty pieces, so "255,,0" gives two parts. It parses at
	/// most the first three parts as integers and scales each by 1/255. For example "255,128,0"
	/// gives about (1, 0.502, 0). A missing part stays 0, parts past the third are ignored, and a
	/// non-numeric part makes int.Parse throw. The three-argument Color constructor sets alpha to
	/// 1.
	/// </summary>
	public Color getBattleBackgroundColor()
	{
		string[] rgbs = this._battleStatBackgroundColor.Split(new string[]{","},StringSplitOptions.RemoveEmptyEntries);
		float[] rgbValue = new float[3];
		// The break at i > 2 keeps the loop inside the three-slot array when the text has more
		// than three parts.
		for(int i = 0 ; i < rgbs.Length ; ++i) {
			if(i > 2)break;
			int val = int.Parse(rgbs[i]);
			rgbValue[i] = val / (float)255;
		}
		return new Color(rgbValue[0],rgbValue[1],rgbValue[2]);
	}

	public Color getExploreBackgroundColor()
	{
		string[] rgbs = this._exploreStatBackgroundColor.Split(new string[]{","},StringSplitOptions.RemoveEmptyEntries);
		float[] rgbValue = new float[3];
		for(int i = 0 ; i < rgbs.Length ; ++i) {
			if(i > 2)break;
			int val = int.Parse(rgbs[i]);
			rgbValue[i] = val / (float)255;
		}
		return new Color(rgbValue[0],rgbValue[1],rgbValue[2]);
	}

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
