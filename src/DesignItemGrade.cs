/*
 * Plain data row for an item grade, holding display labels, images, material exchange and point
 * values, and a plus-option grade.
 */
using UnityEngine;

public class DesignItemGrade
{
	public int _index;
	public int _name;
	public string _nameLabel;
	public string _folder;
	public string _atlas;
	public string _image;
	public string _gradeImageFolder;
	public string _gradeImageAtlas;
	public string _gradeImage;
	public long _materialExchange;
	public int _materialPoint;
	public int _plusOptionGrade;
}
