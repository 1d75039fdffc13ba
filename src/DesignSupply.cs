using System.Collections.Generic;

/// <summary>
/// 생산 테이블
/// </summary>
public class DesignResource
{
	/// <summary>
	/// stat
	/// </summary>
	public int _stat;
	/// <summary>
	/// 생산 아이템 ID
	/// </summary>
	public int _itemId;
	/// <summary>
	/// 생산 아이템 갯수
	/// </summary>
	public int _itemCount;
	/// <summary>
	/// 열매의 제작 조각 id
	/// </summary>
	public int _seed;
}

/// <summary>
/// 열매 생산 구조 묶음 테이블
/// </summary>
public class DesignResourceType
{
	/// <summary>
	/// index
	/// </summary>
	public int _index;
	/// <summary>
	/// name
	/// </summary>
	public int _name;
	/// <summary>
	/// description
	/// </summary>
	public int _description;
	/// <summary>
	/// 열매 생산 List
	/// </summary>
	public List<DesignResource> _resourceList = new List<DesignResource>();
}
