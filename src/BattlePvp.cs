/*
 * Runs a PVP arena battle on top of Battle. Initialize sets the battle type to PVP before handing
 * setup to the base class. CalcBattleReward fills both players' rewards once the result is known,
 * in the order honor, rank points and expedition tickets, and then reports player 1's result to
 * the union win-combo check.
 */
using System;

/// <summary>
/// pvp 결투장
/// </summary>
public class BattlePvp : Battle
{
	/// <summary>
	/// Read by CalcBattleReward to decide whether an entry paid with money withholds expedition
	/// tickets.
	/// </summary>
	public PvpMatchingInput.eConsumeType 	_matchingConsumeType;
	
	public BattlePvp() : base()
	{
	}
	
	public override bool Initialize(int player1, string player1Name, int player1HonorPoint, int player1MaxHonorPoint, int player1IndustryPoint, int player1MaxIndustryPoint,
	                                int player2 = 0, string player2Name = "", int player2HonorPoint = 0, int player2MaxHonorPoint = 0, int player2IndustryPoint = 0, int player2MaxIndustryPoint = 0,
	                                long param1 = 0, long param2 = 0, long param3 = 0, long param4 = 0)
	{
		// The type is set before base.Initialize so that setup runs as PVP; the incoming params
		// are replaced by zeros.
		_battleType = BattleType.Battle_PVP;
		
		if (!base.Initialize(player1, player1Name, player1HonorPoint, player1MaxHonorPoint, player1IndustryPoint, player1MaxIndustryPoint,
		                     player2, player2Name, player2HonorPoint, player2MaxHonorPoint, player2IndustryPoint, player2MaxIndustryPoint,
		                     0, 0, 0, 0))
		{
			return false;
		}

		return true;
	}

	public override void CalcBattleReward()
	{
		//////////////////////
		// 서버의 계산 미포함
		//////////////////////
		
		// 명예, 진급 포인트
		_player1.getHonorPoint(_battleType);
		_player2.getHonorPoint(_battleType);
        
		// 랭크 포인트
		BattlePlayer.getRankPoint (_player1._win, _player1._curRankPoint, _player1._enemyPlayer._curRankPoint, ref _player1._battleReward._getRankPoint);
		// Each side's rank change comes from its own point and its opponent's point, read through
		// _enemyPlayer, and is written into its reward by ref.
		BattlePlayer.getRankPoint (_player2._win, _player2._curRankPoint, _player2._enemyPlayer._curRankPoint, ref _player2._battleReward._getRankPoint);
		
		// 원정 티켓 획득
		// 몬스터 투기장 돈으로 입장한 경우 원정 티켓 미리워드
		bool isShowWingTicket = true;
		// Tickets are withheld only when the entry was paid with money and the
		// RANKING_GOLDPLAY_TICKETREWARDFLAG config is not the string "1".
		if (_matchingConsumeType == PvpMatchingInput.eConsumeType.money &&
		    TableManager.Instance.GetGameConfig( "RANKING_GOLDPLAY_TICKETREWARDFLAG" ).Equals("1") == false)
		{
			isShowWingTicket = false;
		}
		
		if (isShowWingTicket)
		{
			_player1.getExpeditionTicket();
			_player2.getExpeditionTicket();
		}

        // Only player 1's win flag is passed to the union win-combo check.
        UnionManager.Instance.CheckPvp_WinCombo(_player1._win == 1);
    }
}
