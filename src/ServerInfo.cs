using System;
using UnityEngine;

/// <summary>
/// Holds only the shard number, which is zero until something assigns it.
/// </summary>
[Serializable]
public class ServerInfo
{
    public ServerInfo()
    {
    }

    public short GameDB_ShardNumber; //지금 서버에 연결되어 있는 DB_SHARD 넘버.
}
