/// <summary>
/// What one side gets from a battle; BattlePlayer fills it and the result popup shows it.
/// </summary>
[System.Serializable]
public class BattleReward
{
	public int _getHonorPoint;
	/// <summary>
	/// Part of _getHonorPoint that comes from an event bonus.
	/// </summary>
	public int _getEventBonusHonorPoint;
	public int _getIndustryPoint;
	public int _getRankPoint;
	public int _getExpeditionTicket;
	/// <summary>
	/// Intimacy gained (or lost) in the world _intimacyWorldId.
	/// </summary>
	public int _getIntimacy;
	public int _intimacyWorldId;
}
