/// <summary>
/// 속성 테이블
/// </summary>
public class DesignAttribute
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
	/// 인덱스 번호의 속성이 이겨야할 속성
	/// </summary>
	public int _winAttribute;
	/// <summary>
	/// 인덱스 번호의 속성이 졌을 때의 속성
	/// </summary>
	public int _loseAttribute;
}
