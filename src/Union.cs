using UnityEngine;

/// <summary>
/// 연합요청 클래스
/// </summary>
[System.Serializable]
public class Union
{
    // 연합 아이디
    public int _unionId;

    // 현재 점수
    public int _curValue;

    // 연합 레벨
    public short _level;

    // 연합이 결성되었는지 여부
    public bool _isEstablished;

    public Union()
    {

    }
}
