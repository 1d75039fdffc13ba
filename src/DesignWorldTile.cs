/// <summary>
/// Plain data holder with a tile id and its image location strings.
/// </summary>
public class DesignWorldTile
{
	public int _id;
	public string	_folder;
	public string	_atlas;
	public string	_image;
}
