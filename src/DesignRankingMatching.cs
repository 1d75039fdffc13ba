/// <summary>
/// Ranking matching row: a rank id with minus and plus values, and temp minus and plus values.
/// </summary>
public class DesignRankingMatching
{
	public		int _rankId = 0;
	public		int	_minusValue = 0;
	public		int _plusValue = 0;

	public		int	_tempMinusValue = 0;
	public		int _tempPlusValue = 0;
}
