/// <summary>
/// Dimension fragment battle; it fails to start with an empty _listData.
/// </summary>
public class BattleDimensionFragment : Battle {
    public BattleDimensionFragment() {
    }
    /// <summary>
    /// param1 to param4 are accepted but not forwarded; the base always receives 0L for all four.
    /// </summary>
    public override bool Initialize(int player1, string player1Name, int player1HonorPoint, int player1MaxHonorPoint, int player1IndustryPoint, int player1MaxIndustryPoint, int player2 = 0, string player2Name = "", int player2HonorPoint = 0, int player2MaxHonorPoint = 0, int player2IndustryPoint = 0, int player2MaxIndustryPoint = 0, long param1 = 0L, long param2 = 0L, long param3 = 0L, long param4 = 0L) {
        // Set before the base call so the battle type is already in place while base.Initialize
        // runs.
        _battleType = Battle.BattleType.Battle_DimensionFragment;
        // Only the twelve player values pass through; param1 to param4 are replaced by 0L, so the
        // caller's values for them are dropped here.
        if (!base.Initialize(player1, player1Name, player1HonorPoint, player1MaxHonorPoint, player1IndustryPoint, player1MaxIndustryPoint, player2, player2Name, player2HonorPoint, player2MaxHonorPoint, player2IndustryPoint, player2MaxIndustryPoint, 0L, 0L, 0L, 0L)) {
            return false;
        }
        return true;
    }
    public override bool Start() {
        // The base start runs first in every case, so its side effects happen even when the check
        // below then reports failure.
        bool started = base.Start();
        if (_listData.Count < 1) {
            return false;
        }
        return started;
    }
}
