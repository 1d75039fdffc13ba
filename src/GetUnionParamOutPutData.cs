/// <summary>
/// Serializable union record: id, current value, established flag and level.
/// </summary>
[System.Serializable]
public class GetUnionParamOutPutData
{
    public int _unionId;
    public int _curValue;
    public bool _isEstablished;
    public short _level;
}
