/*
 * Plain data row for a facility state within a minimum and maximum percentage band, with state
 * image and description fields.
 */
using UnityEngine;

public class DesignFacilityState
{
	public int _index;
	public double _minPercentage;
	public double _maxPercentage;
	public int _name;
	public string _folder;
	public string _atlas;
	public string _image;
	public string _stateFolder;
	public string _stateAtlas;
	public string _stateImage;
	public int _stateDescription;
}
