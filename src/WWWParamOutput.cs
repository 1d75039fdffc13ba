
/// <summary>
/// Base of every request's reply, read from the server's JSON. _result decides success.
/// </summary>
public class WWWParamOutput
{
	public WWWData.STATE _result = WWWData.STATE.STATE_SUCCESS;
	public int _userId;
}
