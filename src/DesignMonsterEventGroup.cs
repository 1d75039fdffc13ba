/// <summary>
/// Monster event group row: group, monster grade, seed and monster id.
/// </summary>
public class DesignMonsterEventGroup
{
	public int			_id = 0;
	public int			_group = 0;
	public short		_monsterGrade = 0;
	public int			_seed = 0;
	public int			_monsterId = 0;
}
