/*
 * Starts a dimension battle: Req fixes the battle type to Battle_Dimension, hands the input to the
 * friends manager, and builds the request with no result callback from this class.
 */
using UnityEngine;

public class WWWBattleDimension : WWWData
{
	private string _baseURL = "content/battle/battleDimension/";

	public BattleDimensionParamInput _inputParam = new BattleDimensionParamInput();
	public BattleDimensionParamOutput _outputParam = new BattleDimensionParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._inputParam._battleType = Battle.BattleType.Battle_Dimension;
        Global.Instance._friendsManager.SetBattleParam(_inputParam);

        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, (WebConnector.WebResult)null, true, 3, true, string.Empty);

		base.Req();
	}
}
