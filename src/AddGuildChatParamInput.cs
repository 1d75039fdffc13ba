/// <summary>
/// Request body for one chat line in the player's guild.
/// </summary>
public class AddGuildChatParamInput : WWWParamInput
{
	public int _guildId;
	public string _chat;
}
