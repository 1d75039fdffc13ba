/// <summary>
/// One tile of a world map; what the tile value means depends on the tile type.
/// </summary>
public class DesignOtherWorldTile
{
	public enum TileType
	{
		Normal				= 0,
		City				= 1,
		GuardPost			= 2,
	}

	public int						_id;
	public int						_otherWorldId;
	public int						_name;				// 타일 이름. 현재 Placeholder였는데 만약을 위해서 그대로 둔다.
	public TileType					_tileType;			// 타일 타입
	/// <summary>
	/// Holds a city id only for city tiles.
	/// </summary>
	public int						_tileValue;			// 타일타입이 도시라면 '도시Id'.
	public int						_type;
	
	public System.Collections.Generic.List< int >	_defenseMonsterList = new System.Collections.Generic.List< int >();		//  몬스터 ID.
}
