/*
 * Plain data row linking a range and value to an image.
 */
using UnityEngine;

public class DesignMonsterConditionFeedback
{
	public int _index;
	public int _range;
	public int _value;
	public string _folder;
	public string _atlas;
	public string _image;
}
