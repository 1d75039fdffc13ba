/// <summary>
/// Plain record of integer fields: an id, a strong and a weak type/value pair, and a damage and a
/// decline value.
/// </summary>
public class DesignAdvantage
{
    public int _id;
    public int _strongType;
    public int _strongValue;
    public int _weakType;
    public int _weakValue;
    public int _damageValue;
    public int _declineValue;
}
