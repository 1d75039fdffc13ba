/// <summary>
/// Plain record linking a city id to lord, registration and trade ids, with image paths for the
/// city and for its nation plus a popup prefab name.
/// </summary>
public class DesignCity
{
	public int						_cityId						= 0;
	public int						_lordId						= 0;
	public int						_registrationId				= 0;
	public int						_tradeId					= 0;
	
	public string					_folder						= null;
	public string					_atlas						= null;
	public string					_image						= null;
	
	public string					_nationFolder				= null;
	public string					_nationAtlas				= null;
	public string					_nationImage				= null;
	
	public string					_popupbackPrefab			= null;
}
