/// <summary>
/// World camp record: name, description, world group and price to build, lifetime, image paths and
/// an explore stat need.
/// </summary>
public class DesignWorldCamp
{
	public int		_id = 0;
	public int		_name = 0;
	public int		_description = 0;

	public int		_buildWorldGroup = 0;
	public int		_buildPrice = 0;

	public int		_lifeTime = 0;

	public string	_folder = null;
	public string	_atlas = null;
	public string	_image = null;

	public int		_needExploreStat = 0;
}
