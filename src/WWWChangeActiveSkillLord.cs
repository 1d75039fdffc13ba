/*
 * Sends the chosen active skill list for a lord in another-world town and stores the lord data the
 * server returns. Req fills in the user id and registers Ack. On success, Ack replaces the stored
 * lord data and refreshes whichever of the lord info, battle and boss battle popups are open.
 */
using LitJson;
using UnityEngine;

public class ChangeActiveSkillParamInput : WWWParamInput
{
	public long _lordIdx = 0;
	public int _lordId = 0;
	public int _worldId = 0;
	public int _cityId = 0;
	public System.Collections.Generic.List<int> _skillList = new System.Collections.Generic.List<int>();
}

public class ChangeActiveSkillParamOutput : WWWParamOutput
{
	public long _lordIdx = 0;
	public int _lordId = 0;
	public int _worldId = 0;
	public int _cityId = 0;

	public LordData _data = new LordData();
}

public class WWWChangeActiveSkillLord : WWWData
{
	private string _baseURL = "content/otherworld/changeActiveSkillLord/";

	public ChangeActiveSkillParamInput _inputParam = new ChangeActiveSkillParamInput();
	public ChangeActiveSkillParamOutput _outputParam = new ChangeActiveSkillParamOutput();

	public WWWChangeActiveSkillLord()
       	{
       	}

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, 
		                                       _inputParam, new WebConnector.WebResult(Ack), false
		                                       );

		base.Req();
	}
	
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ChangeActiveSkillParamOutput>(response);

		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The whole LordData object from the response is assigned over the stored one; no fields
		// are merged from the previous value.
		Global.Instance.GetInventory().GetOtherTownParam()._lordData = _outputParam._data;

		// Each popup refresh is skipped when that popup isn't open, so in that case only the
		// stored lord data carries the change.
		PopupLordInfo script = PopupManager.Instance.GetPopupScript<PopupLordInfo>(PopupManager.PopupType.LordInfo);
		if( null != script )
		{
			script.UpdateLord();
		}

		PopupOtherWorldBattle battleScript = PopupManager.Instance.GetPopupScript<PopupOtherWorldBattle>(PopupManager.PopupType.OtherWorldBattle);
		if( null != battleScript )
		{
			battleScript.UpdateLordCard();
		}

		PopupOtherWorldBattleBoss battlerBossScript = PopupManager.Instance.GetPopupScript<PopupOtherWorldBattleBoss>(PopupManager.PopupType.OtherWorldBattle_Boss);
		if( null != battlerBossScript )
		{
			battlerBossScript.UpdateLordCard();
		}

		return _outputParam;
	}
}
