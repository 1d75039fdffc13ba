/// <summary>
/// Plain record mapping an id to a short type and a name number.
/// </summary>
public class DesignGuardPostType
{
	public int						_id;
	public short					_type;
	public int						_name;
}
