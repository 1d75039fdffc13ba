/*
 * Plain data row holding three sets of image fields, a penalty value and a name id, with one
 * accessor.
 */
using UnityEngine;

public class DesignMonsterConditionPenalty
{
	public int _index;
	public string _folder;
	public string _atlas;
	public string _image;
	public string _outlineFolder;
	public string _outlineAtlas;
	public string _outlineImage;
	public string _tabFolder;
	public string _tabAtlas;
	public string _tabImage;
	public int _penalty;
	public int _name;

	/// <summary>
	/// Returns the outline image name, not _image or _tabImage.
	/// </summary>
	public string getCard()
	{
		return _outlineImage;
	}
}
