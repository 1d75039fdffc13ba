/*
 * Loads the agit of the current guild and the user's position in it, and stores them in Global
 * agit data. Req sends _curGuildID, and on success Ack writes _position and passes both the agit
 * data and the guild data to SetAgitInfo.
 */
using UnityEngine;
using System;

public class AgitGetParamInput : WWWParamInput
{
	public int _guildId;
}

public class AgitGetParamOutput : WWWParamOutput
{
	public byte _position;
	public AgitPramOutPutData _data = new AgitPramOutPutData();
	public GetGuildPramOutPutData _dataGuild = new GetGuildPramOutPutData();
}

public class WWWAgitGet : WWWData
{
	private string _baseURL = "content/guild/AgitGet/";

	public AgitGetParamInput _inputParam = new AgitGetParamInput();
	public AgitGetParamOutput _outputParam = new AgitGetParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._inputParam._guildId = Global.Instance._GameData._agit._curGuildID;
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(Ack), false, 3, true, string.Empty);

		base.Req();
	}


	public WWWParamOutput Ack(string jsonData)
	{
		this._outputParam = JsonUtility.FromJson<AgitGetParamOutput>(jsonData);
		AgitGetParamOutput outputParam = this._outputParam;

		if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return this._outputParam;
		}
		
		// The byte is turned into its decimal text and parsed back, so a value of 2 maps to the
		// ePosition member whose numeric value is 2.
		Global.Instance._GameData._agit._position = (PopupGuildDetail.ePosition)Enum.Parse(typeof(PopupGuildDetail.ePosition), outputParam._position.ToString());
		Global.Instance._GameData._agit.SetAgitInfo(outputParam._data);
		Global.Instance._GameData._agit.SetAgitInfo(outputParam._dataGuild);

		return this._outputParam;
	}
}

/// <summary>
/// Serializable lets JsonUtility fill this type when it appears as a field of a reply such as
/// AgitGetParamOutput.
/// </summary>
[Serializable]
public class AgitPramOutPutData 
{
    public int _guildId;
    public int _level;
	public int _point;
    public int _colorsLook;
    public int _colorsPattern;
    public int _colorsCOA;
    public byte _colorsCnt;

    /// <summary>
    /// Copies every field from the given instance into this one; a null argument throws.
    /// </summary>
    public void Copy(AgitPramOutPutData copy)
    {
		_guildId = copy._guildId;
		_level = copy._level;
		_point = copy._point;
		_colorsLook = copy._colorsLook;
		_colorsPattern = copy._colorsPattern;
		_colorsCOA = copy._colorsCOA;
		_colorsCnt = copy._colorsCnt;
    }
}
