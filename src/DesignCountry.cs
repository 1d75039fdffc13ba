/// <summary>
/// Plain record of a country: id, name number and image path strings.
/// </summary>
public class DesignCountry
{
	public int					_id;
	public int					_name;
	public string				_folder						= null;
	public string				_atlas						= null;
	public string				_image						= null;
}
