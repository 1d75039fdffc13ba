/// <summary>
/// 국가
/// </summary>
public class DesignNation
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
}
