/*
 * Fetches one dungeon of the current expedition target and syncs it into the cached expedition
 * info. Req fills the target user from that cache, so the cache must hold the target first. If the
 * server says the dungeon no longer exists, Ack removes it, refreshes the world and shows a
 * message. Otherwise it stores up to three guarding monsters, updates the cached dungeon and opens
 * the dungeon popup.
 */
using UnityEngine;

//--------------------------------------------------------------------
public class ExpeditionGetDungeonParamInput : WWWParamInput
{
	/// <summary>
	/// Overwritten by Req from the cached expedition info, so only _dungeonIdx needs to be set by
	/// the caller.
	/// </summary>
	public int _expeditionUserId;
	public long _dungeonIdx;
}

public class ExpeditionGetDungeonParamOutput : WWWParamOutput
{
	/// <summary>
	/// False means the dungeon is gone; the monster and dungeon fields are used only when this is
	/// true.
	/// </summary>
	public bool _isExists;
	public int _expeditionUserId;
	public long _dungeonIdx;
	public int _dungeonId;
	public short _extend;
	public int _reservesRemain;
	public int _reservesLimit;
	public GetMonsterPramOutPutData _monster1 = new GetMonsterPramOutPutData();
	public GetMonsterPramOutPutData _monster2 = new GetMonsterPramOutPutData();
	public GetMonsterPramOutPutData _monster3 = new GetMonsterPramOutPutData();
}

//--------------------------------------------------------------------
public class WWWExpeditionGetDungeon : WWWData
{
	string _baseURL = "content/Expedition/ExpeditionGetDungeon/";

	// sending	
	public ExpeditionGetDungeonParamInput _inputParam = new ExpeditionGetDungeonParamInput();
	// recieve
	public ExpeditionGetDungeonParamOutput _outputParam = new ExpeditionGetDungeonParamOutput();	

	//--------------------------------------------------------------------
	public WWWExpeditionGetDungeon() { }

	//--------------------------------------------------------------------
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._expeditionUserId = Global.Instance._GameData._expeditionInfo._userId;
	
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, false, 3, true );
	
		base.Req();
	}

	//--------------------------------------------------------------------
	public WWWParamOutput Ack( string response  )
	{
		_outputParam = JsonUtility.FromJson<ExpeditionGetDungeonParamOutput>(response);

		if ( _outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error( "response content error" );
			return _outputParam;
		}

        // Each time arrives as milliseconds since the 1970 epoch. Values below 1 become the
        // default DateTime, so 0 gives the year 1, and 86400000 gives one day after the epoch. The
        // conversion runs even when the dungeon turns out to be missing.
        _outputParam._monster1._firstmetTime = (1 > _outputParam._monster1._firstmetTimeDouble) ? new System.DateTime() : new System.DateTime(1970, 1, 1).AddMilliseconds(_outputParam._monster1._firstmetTimeDouble);
        _outputParam._monster2._firstmetTime = (1 > _outputParam._monster2._firstmetTimeDouble) ? new System.DateTime() : new System.DateTime(1970, 1, 1).AddMilliseconds(_outputParam._monster2._firstmetTimeDouble);
        _outputParam._monster3._firstmetTime = (1 > _outputParam._monster3._firstmetTimeDouble) ? new System.DateTime() : new System.DateTime(1970, 1, 1).AddMilliseconds(_outputParam._monster3._firstmetTimeDouble);

        if (_outputParam._isExists == false)
        {
            Global.Instance._GameData._expeditionInfo.RemoveDungeon(_outputParam._dungeonIdx);

            WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
            if (worldScene != null)
            {
                WorldManager worldManager = worldScene.GetWorldManager();
                worldManager.UpdateWorldState(-1);
            }

            InstanceMsg.Instance.AddMsg(TableManager.String(62255), InstanceMsg.Position.Top, 1.0f);                
        }
        else
        {
            for (int ix = 0; ix < 3; ++ix)
            {
                GetMonsterPramOutPutData monsterData = null;

                if (ix == 0)
                    monsterData = _outputParam._monster1;
                else if (ix == 1)
                    monsterData = _outputParam._monster2;
                else if (ix == 2)
                    monsterData = _outputParam._monster3;

                // A slot index of zero or less means an empty slot and is skipped.
                if (monsterData._idx <= 0)
                    continue;

                // A monster not yet cached is created with this index, registered, and then filled
                // by the shared assignments below, so new and existing monsters end up with the
                // same fields.
                Monster monsterclient = Global.Instance._GameData._expeditionInfo.GetMonsterData(monsterData._idx);
                if (monsterclient == null)
                {
                    monsterclient = new Monster();
                    monsterclient._idx = monsterData._idx;
                    Global.Instance._GameData._expeditionInfo.AddMonster(monsterclient);
                }

                monsterclient._idx = monsterData._idx;
                monsterclient._designId = monsterData._monsterId;
                monsterclient._conditionId = monsterData._conditionId;
                monsterclient._enchantLevel = monsterData._enchantLevel;
                monsterclient._firstmetTime = monsterData._firstmetTime;
                monsterclient._firstmetTimeDouble = monsterData._firstmetTimeDouble;
            }

            // Only an already cached dungeon is updated. Its slots take the monster indexes as
            // sent, so an empty slot becomes 0, and its state is reset to null.
            Dungeon dungeonclient = Global.Instance._GameData._expeditionInfo.GetDungeon(_outputParam._dungeonIdx);
            if (dungeonclient != null)
            {
                dungeonclient._dungeonId = _outputParam._dungeonId;
                dungeonclient._extend = _outputParam._extend;
                dungeonclient._monSlot1 = _outputParam._monster1._idx;
                dungeonclient._monSlot2 = _outputParam._monster2._idx;
                dungeonclient._monSlot3 = _outputParam._monster3._idx;

                dungeonclient._dungeonState = null;

                dungeonclient._reservesRemain = _outputParam._reservesRemain;
                dungeonclient._reservesLimit = _outputParam._reservesLimit;
            }

            // Whether the dungeon list popup exists is read before the dungeon popup is shown, and
            // that result is passed to InitPopup.
            GameObject gameObject = PopupManager.Instance.GetPopup(PopupManager.PopupType.ExpeditionDungeonList);
            PopupExpeditionDungeon popup = PopupManager.Instance.Show<PopupExpeditionDungeon>(PopupManager.PopupType.ExpeditionDungeon, Define.PopupAnimation.Open, true);
            popup.InitPopup(_outputParam._dungeonIdx, (null != gameObject));
        }

        return _outputParam;
	}

}
