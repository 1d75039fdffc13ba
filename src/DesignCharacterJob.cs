using UnityEngine;

/// <summary>
/// One row of the character job table.
/// </summary>
public class DesignCharacterJob
{
	public enum eType
	{
		None = 0,
		Attack,			// 공격 계열 : 공격
		Search,			// 탐험 계열 : 탐사
		Deploy			// 배치 계열 : 행정
	}

	public int _index;
	/// <summary>
	/// Holds an eType value stored as an int.
	/// </summary>
	public int _type;
	public int _name;
	public string _folder;
	public string _atlas;
	public string _image;
	public int _jobGrade;
}
