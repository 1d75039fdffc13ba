using System.Collections.Generic;

/// <summary>
/// 용병
/// </summary>
public class DesignAdventurer
{
	/// <summary>
	/// Index
	/// </summary>
	public int _index;
	/// <summary>
	/// Name
	/// </summary>
	public int _name;
	/// <summary>
	/// 이미지 폴더
	/// </summary>
	public string _folder;
	/// <summary>
	/// 이미지 Atlas
	/// </summary>
	public string _atlas;
	/// <summary>
	/// 이미지 image
	/// </summary>
	public string _image;
	/// <summary>
	/// 필요한 시설
	/// </summary>
	public Dictionary<int, int> _demandFacilityList = new Dictionary<int, int>();
}
