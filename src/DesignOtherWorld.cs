/// <summary>
/// World definition: a WorldID, a world Type, name numbers, honor need, image and prefab paths, a
/// turn animation and a city id. Both id and type default to their zero members.
/// </summary>
public class DesignOtherWorld
{
	public enum WorldID
	{
		// akeatalos    = 起源の世界
		// grana        = 灼熱の世界
		// liveruna     = 豊潤の世界
		// eledenmora   = 夢幻の世界
		// mion         = 慟哭の世界

		Default			= 0,
		Akeatalos		= 1,
		Grana			= 2,
		Liveruna		= 3,
		EledenMora		= 4,
		Mion			= 5,

		/// <summary>
		/// Takes the value 6 implicitly, counting Default among the members before it.
		/// </summary>
		Size			,
	}

	public enum Type
	{
		None						= 0,
		NormalWorld					= 1,
		CompetitionWorld			= 2,
		DisputeWorld				= 3,
	}

	public WorldID						_id					= WorldID.Default;
	public Type							_type				= Type.None;

	public int							_name;
	public int							_nationName;
	public int							_needHonor;
	public int							_loadId;

	public string						_folder;
	public string						_atlas;
	public string						_image;
	
	public string						_prefabFolder;
	public string						_prefabName;
	public string						_turnAnimation		= null;

	public int							_cityID				= 0;
}
