/// <summary>
/// Title record: name, display order, a GetType category with its value, and a description number.
/// </summary>
public class DesignTitle
{
	public enum GetType
	{
		None								= 0,
		Base								= 1,
		Mission								= 2,
		Union								= 3,
		Collection							= 4,
	};

	public int						_id;
	public int						_name;
	public int						_order				= 0;
	public GetType					_getType			= GetType.None;
	public int						_getValue			= 0;
	public int						_desc				= 0;
}
