/// <summary>
/// Test PvP battle. Initialize records Battle_PVP_TEST as the battle type, then runs the base setup
/// with the players' values but passes zero for all four long parameters, whatever the caller gave.
/// CalcBattleReward is empty, so this battle computes no reward.
/// </summary>
public class BattlePvpTest : Battle
{
    public BattlePvpTest()
    {
    }

    override public bool Initialize(int player1, string player1Name, int player1HonorPoint, int player1MaxHonorPoint, int player1IndustryPoint, int player1MaxIndustryPoint, int player2 = 0, string player2Name = "", int player2HonorPoint = 0, int player2MaxHonorPoint = 0, int player2IndustryPoint = 0, int player2MaxIndustryPoint = 0, long param1 = 0, long param2 = 0, long param3 = 0, long param4 = 0)
    {
        _battleType = BattleType.Battle_PVP_TEST;

        if (!base.Initialize(player1, player1Name, player1HonorPoint, player1MaxHonorPoint, player1IndustryPoint, player1MaxIndustryPoint, player2, player2Name, player2HonorPoint, player2MaxHonorPoint, player2IndustryPoint, player2MaxIndustryPoint, 0, 0, 0, 0))
            return false;

        return true;
    }

    public override void CalcBattleReward()
    {

    }
}
