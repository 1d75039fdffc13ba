/*
 * Starts a boss monster battle request, choosing the battle type from the boss id and recording
 * the dark invasion flag before the request is built. No result callback is passed from this
 * class.
 */
using UnityEngine;

public class WWWBattleBossMonster : WWWData
{
	private string _baseURL = "content/battle/battleBossMonster/";

	public BattleBossMonsterParamInput _inputParam = new BattleBossMonsterParamInput();
	public BattleBossMonsterParamOutput _outputParam = new BattleBossMonsterParamOutput();

    private bool _bDarkInvaision = false; // 다크인베이젼 인경우 True가 된다.

    public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;

		// Only the boss id equal to Defaults.CommMathBossId is sent as Battle_Common_Math; every
		// other id is sent as a regular boss battle.
		if( this._inputParam._bossId != (int)Defaults.CommMathBossId )
	        this._inputParam._battleType = Battle.BattleType.Battle_Boss_Monster;
		else
			this._inputParam._battleType = Battle.BattleType.Battle_Common_Math;

        this._bDarkInvaision = Global.Instance._GameData._darkInvasion == true;

        Global.Instance._friendsManager.SetBattleParam(_inputParam);
        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, (WebConnector.WebResult)null, true, 3, true, string.Empty);

		base.Req();
	}
}
