/// <summary>
/// Guild chat response that carries nothing beyond what WWWParamOutput holds.
/// </summary>
public class AddGuildChatParamOutput : WWWParamOutput
{
}
