/// <summary>
/// Plain record for one essence production type: id, name number, folder/atlas/sprite paths for its
/// building and folder/atlas/image paths for its material.
/// </summary>
public class DesignEssenceProductionType
{
	public int								_id                     = 0;
	public int								_name					= 0;
	public string							_building_folder		= null;
	public string							_building_atlas			= null;
	public string							_building_sprite		= null;
	
	public string							_material_folder		= null;
	public string							_material_atlas			= null;
	public string							_material_image			= null;
}
