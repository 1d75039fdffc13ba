/// <summary>
/// Monster party row: party id, seed, and five fixed monster slots that default to 0.
/// </summary>
public class DesignMonsterParty
{
	public int	_id				= 0;
	public int	_partyId		= 0;
	public int	_seed			= 0;

	public int	_monster1		= 0;
	public int	_monster2		= 0;
	public int	_monster3		= 0;
	public int	_monster4		= 0;
	public int	_monster5		= 0;
}
