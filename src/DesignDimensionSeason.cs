/*
 * Plain data holder with an id, a name value and image location strings.
 */
using UnityEngine;

public class DesignDimensionSeason
{
	public int _id;
	public int _name;
	public string _folder;
	public string _atlas;
	public string _image;
}
