/// <summary>
/// Fight type record: a byte id, limited to 0–255, and a name number.
/// </summary>
public class DesignFightType
{
	public byte		_id;
	public int		_name			= 0;
}
