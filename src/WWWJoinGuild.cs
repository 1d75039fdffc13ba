/*
 * Defines the request and reply for joining a guild: a guild id goes out, and the guild id, join
 * way, guild name and user game info come back.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class JoinGuildParamInput : WWWParamInput
{
    public int _guildId = 0;
}

public class JoinGuildParamOutput : WWWParamOutput
{
    public int _guildId = 0;
    public byte _joinWay = 0;
    public string _guildName;
    public UserInformationPramOutPutData _userGameInfo = new UserInformationPramOutPutData();
}
