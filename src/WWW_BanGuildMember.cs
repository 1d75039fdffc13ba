/*
 * Removes a member from a guild and, on success, makes an open guild detail popup request its
 * information again so it shows the change. Req only fills the user id, so the caller must set the
 * guild and member fields before calling Req.
 */
using UnityEngine;

public class BanGuildMemberParamInput : WWWParamInput
{
	public int _guildId;
	public int _guildMemberIdx;
	public int _guildMemberUserId;
}

public class BanGuildMemberParamOutput : WWWParamOutput
{
	public int _guildId;
	public int _guildMemberIdx;
	public int _guildMemberUserId;
}

public class WWWBanGuildMember : WWWData
{
	private string _baseURL = "content/guild/banGuildMember/";

	public BanGuildMemberParamInput _inputParam = new BanGuildMemberParamInput();
	public BanGuildMemberParamOutput _outputParam = new BanGuildMemberParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(Ack), false, 3, true, string.Empty);

		base.Req();
	}


	public WWWParamOutput Ack(string response)
	{
		this._outputParam = JsonUtility.FromJson<BanGuildMemberParamOutput>(response);

		if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return this._outputParam;
		}

		// When the detail popup is not open, nothing is refreshed and the reply is simply
		// returned.
		GameObject popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildDetail);

		if( null != popup )
		{
			PopupGuildDetail guildDetailPopup = popup.GetComponent<PopupGuildDetail>();
			guildDetailPopup.RequestInformation();
		}
		return this._outputParam;
	}
}
