/*
 * Request flag and response fields for looking up the player's guild id and name.
 */
using UnityEngine;

public class GetGuildIdParamInput : WWWParamInput
{
	public bool _isOpenGuild;
}

public class GetGuildIdParamOutput : WWWParamOutput
{
	public int _guildId;
	public string _guildName;
}
