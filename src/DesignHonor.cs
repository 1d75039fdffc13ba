/*
 * Holds one honor level's point threshold, the previous threshold, caps, rewards and sprite names,
 * and adds helpers for NGUI icons and experience progress. AddGradeIcon and AddMonsterIcon both
 * manage a child sprite named "GradeIcon": the first reuses or creates it, and the second removes
 * it. GetExpValue measures progress within the band from _prevPoint to _point.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DesignHonor
{
	public int _index;
	public int _point;
	public byte _honorLevel;
	public byte _subHonorLevel;
	public int _name;
	public int _subName;
	public int _honorVestiture;
	public string _folder;
	public string _atlas;
	public string _image;
	public int _getIndustryPoint;
	public int _worldExplorePrice;
	public int _maxExplore;
	public int _maxDungeon;
	public int _maxEssence;
	public int _maxFriend;
	public string _cardFolder;
	public string _cardAtlas;
	public string _cardImage;
	public string _backFolder;
	public string _backAtlas;
	public string _backImage;
	public short _maxCamp;
	public int _downFriendRecommend;
	public int _upFriendRecommend;
	public int _prevPoint;
	public Dictionary<int,int> _rewardItemList = new Dictionary<int, int>();
	public List<int> _worldExploreDownPoint = new List<int>();
	public List<int> _worldExploreUpPoint = new List<int>();

	/// <summary>
	/// Sets the main icon from this row's folder, atlas and image, then sets the depth back to the
	/// value it had before. It then gives the "GradeIcon" child the back image, reusing the child
	/// if it exists or creating it one depth above the icon.
	/// </summary>
	public void AddGradeIcon(UISprite iconSprite)
	{
		int cacheDepth = iconSprite.depth;

		iconSprite.atlas = ResManager.GetAtlas(this._folder,this._atlas);
		iconSprite.spriteName = this._image;
		iconSprite.depth = cacheDepth;

		Transform gradeIconTrans = iconSprite.transform.Find("GradeIcon");
		if(gradeIconTrans != null) {
			UISprite gradeSprite = gradeIconTrans.GetComponent<UISprite>();
			gradeSprite.atlas = ResManager.GetAtlas(this._backFolder,this._backAtlas);
			gradeSprite.spriteName = this._backImage;
		} else {
			// 등급 백그라운드 이미지
			UISprite bgSprite = NGUITools.AddSprite(iconSprite.gameObject,
				ResManager.GetAtlas(this._backFolder,this._backAtlas),this._backImage,iconSprite.depth + 1);
			bgSprite.gameObject.name = "GradeIcon";
			bgSprite.MakePixelPerfect();
			bgSprite.depth = cacheDepth + 1;
		}
	}

	/// <summary>
	/// Sets the icon to a fixed atlas and sprite name whatever this row holds, and destroys any
	/// grade background child so no leftover badge shows.
	/// </summary>
	public void AddMonsterIcon(UISprite iconSprite)
	{
		UIAtlas monsterAtlas = ResManager.GetAtlas("NobilityIcon/","Prefab_NobilityIcon");
		iconSprite.atlas = monsterAtlas;
		iconSprite.spriteName = "mon_em_01";

		// 등급 이미지가 있다면..
		Transform gradeIconTrans = iconSprite.transform.Find("GradeIcon");
		if(gradeIconTrans != null) {
			UnityEngine.Object.Destroy(gradeIconTrans.gameObject);
		}
	}

	/// <summary>
	/// Both outputs are clamped at 0. With _prevPoint 100, _point 300 and value 150, curValue is 50
	/// and maxValue is 200. A value above _point is not clamped, so curValue can exceed maxValue.
	/// </summary>
	public void GetExpValue(int value , out int curValue , out int maxValue)
	{
		curValue = Math.Max(0,value - this._prevPoint);
		maxValue = Math.Max(0,this._point - this._prevPoint);
	}

	/// <summary>
	/// Returns curValue/maxValue as a float, so the example above gives 0.25. When _point equals
	/// _prevPoint, maxValue is 0 and the float division gives NaN for a zero curValue and positive
	/// infinity otherwise.
	/// </summary>
	public float GetExpValue(int value)
	{
		int curValue = 0;
		int maxValue = 0;
		this.GetExpValue(value,out curValue,out maxValue);
		return curValue / (float)maxValue;
	}
}
