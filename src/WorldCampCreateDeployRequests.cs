/*
 * Client requests for building and demolishing camps, creating cities, guilds and worlds, and
 * deploying units to dungeons, guardians, event sanctums and guard posts, plus the WorldCamp
 * record they exchange. Each WWW class runs the same cycle: Req stamps the current user id into
 * its input, builds the web format with Ack as the response callback and hands off to base.Req.
 * Ack then parses the JSON reply into the output object and returns early on a failed result. On
 * success it writes the new state into the inventory or GameData before refreshing whichever
 * popups and scenes are open. Some replies chain further requests, and some turn specific server
 * errors into a message box reported as success.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using LitJson;

/// <summary>
/// Camp record as received from the server. The two times arrive as doubles, and ToDateTimeMebers
/// must run after parsing before _endTime or _lastUpdateTime are read.
/// </summary>
[System.Serializable]
public class WorldCamp
{
    public long                     _campIdx;                                               // worldCamp PK
    public int                      _campId;                                                // 캠프 번호
    public int                      _worldId;                                               // 월드 번호
    public long                     _characterIdx;                                          // 캐릭터 index
    public int                      _itemCount;                                             // 아이템 이동 가능 회수
    public int                      _level;                                                 // 레벨
    public bool                     _running;                                               // 가동중인지 여부

    public System.DateTime          _endTime;                                               // 완료시각
    public double                   _endTimeDouble;                                         // 완료시각

    public System.DateTime          _lastUpdateTime;                                        // 마지막에 손질한 시각
    public double                   _lastUpdateTimeDouble;                                  // 마지막에 손질한 시각


    public WorldCamp()
    {
    }

    /// <summary>
    /// Converts both double timestamps with Util.gettimeof64bit. The Ack methods here call it right
    /// after parsing and before the camp is stored, removed or compared with the clock.
    /// </summary>
    public void ToDateTimeMebers()
    {
        _endTime            = Util.gettimeof64bit(_endTimeDouble);                          // 완료시각
        _lastUpdateTime     = Util.gettimeof64bit(_lastUpdateTimeDouble);                   // 마지막에 손질한 시각
    }
}

//=====================================================================================
// 캠프 건설 (WWWConstructWorldCamp)
//=====================================================================================
public class WWWConstructWorldCamp : WWWData
{
    /// <summary>
    /// Relative endpoint path handed to WebConnector.getWebFormat; each request class has its own.
    /// </summary>
    private string _baseURL = "content/camp/constructCamp/";

    public ConstructWorldCampParamInput _inputParam     = new ConstructWorldCampParamInput();
    public ConstructWorldCampParamOutput _outputParam   = new ConstructWorldCampParamOutput();

    /// <summary>
    /// The user id is filled in here, not by callers, so callers set only the action-specific input
    /// fields before Req. Ack is registered as the callback, so the reply is handled there.
    /// </summary>
    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    /// <summary>
    /// On success the camp's times are converted before SetCampData stores it, all three balances
    /// are replaced with the server's values, the shop and search popups close and the construction
    /// effect popup opens for the new camp. The gold write goes through the _gold setter, so its
    /// cohort, top-bar and mission side effects run too.
    /// </summary>
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<ConstructWorldCampParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        _outputParam._camp.ToDateTimeMebers();
        Global.Instance.GetInventory().SetCampData(_outputParam._camp);
        Global.Instance._GameData._gold         = _outputParam._gold;
        Global.Instance._GameData._eventCash    = _outputParam._eventCash;
        Global.Instance._GameData._cash         = _outputParam._cash;

        PopupManager.Instance.Close(PopupManager.PopupType.CampShop, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.Search, Define.PopupAnimation.Close);

        PopupFXCampConstruct popup = PopupManager.Instance.Show<PopupFXCampConstruct>(PopupManager.PopupType.FX_CampConstruct, Define.PopupAnimation.Open);
        popup.InitPopup(_outputParam._camp);



        // Counts one camp for missions, then reports union progress for the group of the camp's
        // world, taken from the world record's group id in the world-group table.
        WWWMissionProgress.SendProgress(DesignMission.Condition.ConstructWorldCamp, 1);
        {
            DesignWorld         worldRecord = TableManager.Instance.GetWorld(_outputParam._camp._worldId);
            DesignWorldGroup    groupRecord = TableManager.Instance.GetWorldGroup(worldRecord._group);

            UnionManager.Instance.SendProgress(DesignUnion.Condition.Construct_Camp, groupRecord._group);
        }

        return _outputParam;
    }
}

//=====================================================================================
// 도시의 데이터 생성 ( WWWCreateCity )
//=====================================================================================
public class CreateCityParamInput : WWWParamInput
{
    public int _worldId;            // 월드 번호
    public int _cityId;             // 도시 번호
}
public class CreateCityParamOutput : WWWParamOutput
{
    public int                          _worldId;                                               // 월드 번호
    public int                          _cityId;                                                // 도시 번호
    public LordData                     _lordData           = new LordData();                   // 영주데이터
    public CharacterRegistrationData    _registrationData   = new CharacterRegistrationData();  // 등용 캐릭터 데이터
    public TradeCenterData              _tradeCenterData    = new TradeCenterData();            // 교역소 데이터
}

public class WWWCreateCity : WWWData
{
    private string _baseURL = "content/otherworld/createCity/";

    public CreateCityParamInput _inputParam     = new CreateCityParamInput();
    public CreateCityParamOutput _outputParam   = new CreateCityParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat          = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    /// <summary>
    /// On success the city's inventory entry takes the new lord, registration and trade-center
    /// indexes. The three data blocks become the current other-town parameters, the registration
    /// list for the world is rebuilt, and only then does the scene change to World.
    /// </summary>
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<CreateCityParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        CityInfoData cityInfo      = Global.Instance.GetInventory().GetCityInfo(_outputParam._cityId);
        cityInfo._lordIdx           = _outputParam._lordData._lordIdx;
        cityInfo._registrationIdx   = _outputParam._registrationData._registrationIdx;
        cityInfo._tradeCenterIdx    = _outputParam._tradeCenterData._idx;

        // Converted before the object is stored, so readers of the other-town parameters get the
        // DateTime form.
        _outputParam._tradeCenterData._remainTradeUpdateTime = Util.gettimeof64bit(_outputParam._tradeCenterData._remainTradeUpdateTimeDouble);

        Global.Instance.GetInventory().GetOtherTownParam()._lordData                = _outputParam._lordData;
        Global.Instance.GetInventory().GetOtherTownParam()._registrationData        = _outputParam._registrationData;
        Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData         = _outputParam._tradeCenterData;
        
        {
            // Keeps one registration entry per world: an existing entry has its character list
            // emptied; otherwise a new entry is created for this world and city and stored. Either
            // way it is then filled with the character indexes just received.
            RegistrationParam param = Global.Instance.GetInventory().GetRegistration(_outputParam._worldId);

            if (param != null)
            {
                param._registrationData._characterList.Clear();
            }
            else
            {
                param           = new RegistrationParam();
                param._worldId  = _outputParam._worldId;
                param._cityId   = _outputParam._cityId;

                Global.Instance.GetInventory().SetRegistration(param);
            }

            CharacterRegistrationData registrationData = Global.Instance.GetInventory().GetOtherTownParam()._registrationData;

            foreach (long characterIdx in registrationData._characterList)
            {
                param._registrationData._characterList.Add(characterIdx);
            }
        }

        // The scene change comes last, after every piece of city data is stored.
        SceneDirector.ChangeScene("World");
        return _outputParam;
    }
}

//=====================================================================================
// 우니온 생성 ( WWWCreateGuild )
//=====================================================================================
public class CreateGuildParamInput : WWWParamInput
{
    public string   _guildName;     // 우니온명
    public byte     _joinWay;       // 가입방법(0 : 자유가입 / 1 : 심사제)
    public int      _nationId;      // 국가 ID
    public int      _colorsLook;    // 문장디자인, 외관
    public int      _colorsPattern; // 문장디자인, 문양
    public int      _colorsCOA;     // 문장디자인, 문장색
}
public class CreateGuildParamOutput : WWWParamOutput
{
    public string   _guildName;     // 우니온명
    public byte     _joinWay;       // 가입방법(0 : 자유가입 / 1 : 심사제)
    public int      _nationId;      // 국가 ID
    public long     _gold;          // 남은 골드

    public GetGuildPramOutPutData   _data           = new GetGuildPramOutPutData();                 // 우니온 정보
    public AgitPramOutPutData       _dataAgit       = new AgitPramOutPutData();                     // 우니온 거점 정보
}

public class WWWCreateGuild : WWWData
{
    private string                  _baseURL        = "content/guild/createGuild/";

    public CreateGuildParamInput    _inputParam     = new CreateGuildParamInput();
    public CreateGuildParamOutput   _outputParam    = new CreateGuildParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    /// <summary>
    /// Name and membership errors are handled here. Each shows its message box and rewrites the
    /// result to success before returning, so the caller sees success and nothing is logged. The
    /// already-joined case also closes the four guild popups. Other failures are logged and
    /// returned as they are.
    /// </summary>
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<CreateGuildParamOutput>(response);

        if (_outputParam._result == WWWData.STATE.STATE_GUILD_NAME_EXIST)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60403); // 이름이 겹칩니다
            // Rewritten to success once the message is shown; the four cases below do the same.
            _outputParam._result = WWWData.STATE.STATE_SUCCESS;
            return _outputParam;
        }
        if (_outputParam._result == WWWData.STATE.STATE_USERNAME_PROHIBITION)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(60405)); // 이름이 금지입니다
            _outputParam._result = WWWData.STATE.STATE_SUCCESS;
            return _outputParam;
        }
        if (_outputParam._result == WWWData.STATE.STATE_USERNAME_IMPOSSIBLE_LENGTH)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(60404)); // 이름이 길이 불가!
            _outputParam._result = WWWData.STATE.STATE_SUCCESS;
            return _outputParam;
        }
        if (_outputParam._result == WWWData.STATE.STATE_USERNAME_IMPOSSIBLE)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(60405)); // 이름이 초과 불가!
            _outputParam._result = WWWData.STATE.STATE_SUCCESS;
            return _outputParam;
        }
        if (_outputParam._result == WWWData.STATE.STATE_GUILD_ALREADY_JOIN)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60230); // 이미 우니온에 가입하고 있습니다.

            PopupManager.Instance.Close(PopupManager.PopupType.Guild, Define.PopupAnimation.Close);
            PopupManager.Instance.Close(PopupManager.PopupType.GuildDetail, Define.PopupAnimation.Close);
            PopupManager.Instance.Close(PopupManager.PopupType.GuildCreate, Define.PopupAnimation.Close);
            PopupManager.Instance.Close(PopupManager.PopupType.GuildSearch, Define.PopupAnimation.Close);

            _outputParam._result = WWWData.STATE.STATE_SUCCESS;
            return _outputParam;
        }


        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Gold is set from the remaining balance through the _gold setter; the guild id and name
        // come from the guild data block rather than the top-level _guildName.
        Global.Instance._GameData._gold        = _outputParam._gold;
        Global.Instance._GameData._guildId     = _outputParam._data._guildId;
        Global.Instance._GameData._guildName   = _outputParam._data._guildName;


        // 생성 팝업창 닫기
        PopupManager.Instance.Close(PopupManager.PopupType.GuildCreate, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.GuildSearch, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.GuildAgitEmblemChange, Define.PopupAnimation.Close);

        // 생성완료 팝업창 보여주기
        PopupGuild popup = PopupManager.Instance.Show<PopupGuild>(PopupManager.PopupType.Guild, Define.PopupAnimation.Open);
        // The result popup is initialised with the id stored just above, so that assignment must
        // happen first; the agit block from the same reply fills its base info.
        popup.InitPopup(Global.Instance._GameData._guildId);
        popup.UpdateAgitInfo(_outputParam._dataAgit);


        // 우니온에 가입하지않은 상태에서 신규 우니온보스 및 선물보상 '유/무'를 가져옴.
        WWWGetGuildNewBossState wwwGetGuildNewBossState = WebConnector.Instance.Add<WWWGetGuildNewBossState>();
        // Queues the boss-state request at once; its reply is handled by WWWGetGuildNewBossState.
        wwwGetGuildNewBossState.Req();


        // 우니온 가입
        WWWMissionProgress.SendProgress(DesignMission.Condition.Guild_Join, 1, true);


        return _outputParam;
    }
}

//=====================================================================================
// 세계의 생성 ( WWWCreateWorld )
//=====================================================================================
public class CreateWorldParamInput : WWWParamInput
{
    public List<int>      _worldList = new List<int>();

}
public class CreateWorldParamOutput : WWWParamOutput
{
    public List<CityInfoData>        _cityDataList = new List<CityInfoData>();
}

public class WWWCreateWorld : WWWData
{
    private string _baseURL = "content/otherworld/createWorld/";

    public CreateWorldParamInput _inputParam = new CreateWorldParamInput();
    public CreateWorldParamOutput _outputParam = new CreateWorldParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    /// <summary>
    /// On success the returned cities are added to the inventory in one call; no scene or popup is
    /// touched.
    /// </summary>
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<CreateWorldParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        Global.Instance.GetInventory().AddCityInfo(_outputParam._cityDataList); 

        return _outputParam;
    }
}
// 캠프 철거 (WWWDemolishWorldCamp)
//=====================================================================================
public class DemolishWorldCampParamInput : WWWParamInput
{
    public long _campIdx;   // worldCamp PK
    public int _campId;     // worldCamp ID
    public int _worldId;    // 월드 번호
    public long _worldIdx;
    public bool _isReport;  // 보고 여부
    public bool _isEndTime;
}

public class DemolishWorldCampParamOutput : WWWParamOutput
{
    public int _resultCount;

    public WorldCamp    _camp           = new WorldCamp();

    public List<ItemReportTownPramOutPutData> _resultItemList   = new List<ItemReportTownPramOutPutData>();

    public List<Item>   _itemList       = new List<Item>();
}

public class WWWDemolishWorldCamp : WWWData
{
    private string             _baseURL         = "content/camp/demolishCamp/";

    public DemolishWorldCampParamInput _inputParam      = new DemolishWorldCampParamInput();
    public DemolishWorldCampParamOutput _outputParam    = new DemolishWorldCampParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    /// <summary>
    /// After the camp is removed, the reply takes one of two paths. With result items, it applies
    /// the returned items and shows the camp report. Without them, it shows a demolition effect,
    /// first asking for confirmation if the camp's end time has passed. Both paths then close an
    /// open camp info popup and refresh the search report count.
    /// </summary>
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<DemolishWorldCampParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Times are converted before RemoveCamp and before _endTime is compared with the clock
        // below.
        _outputParam._camp.ToDateTimeMebers();
        Global.Instance.GetInventory().RemoveCamp(_outputParam._camp);



        // The path is chosen by _resultItemList, while the inventory update below uses _itemList;
        // both come from the same reply.
        if (_outputParam._resultItemList.Count > 0)
        {
            // Entries with _designId 1 are applied to _gold instead of the item inventory. They
            // are collected first and removed afterwards, because removing from _itemList while
            // iterating it would throw.
            List<Item> goldList = new List<Item>();

            foreach (var i in _outputParam._itemList)
            {
                if (i._designId == 1)
                {
                    goldList.Add(i);
                }
            }

            bool changeGold = false;
            long gold = 0;

            // Each such entry's count overwrites the value rather than adding to it, so with two
            // entries the last one's count becomes the balance; _gold is written once, after the
            // loop.
            foreach (var i in goldList)
            {
                _outputParam._itemList.Remove(i);

                changeGold = true;
                gold = i._count;
            }

            if (changeGold)
            {
                Global.Instance._GameData._gold = gold;
            }

            // The remaining items, without the design-id-1 entries, go to changeItemListData.
            Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

            PopupCampReport popup = PopupManager.Instance.Show<PopupCampReport>(PopupManager.PopupType.CampReport, Define.PopupAnimation.Open);
            popup.InitPopup(_outputParam._camp, _outputParam._resultCount, _outputParam._resultItemList);
        }
        else
        {
            // Remaining time is measured against UTC shifted by nine hours, the same offset the
            // invite code uses. An end time one minute ago gives a negative span and takes the
            // confirmation path.
            TimeSpan time = (_outputParam._camp._endTime - DateTime.UtcNow.AddHours(9));

            if (time.TotalSeconds <= 0)
            {
                // OnDemolish runs when the message's button is pressed and shows the same effect
                // popup as the other branch.
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53633, OnDemolish);
            }
            else
            {
                PopupFXCampDemolish temp = PopupManager.Instance.Show<PopupFXCampDemolish>(PopupManager.PopupType.FX_CampDemolish, Define.PopupAnimation.Open, true);
                temp.InitPopup(_outputParam._camp._campId);
            }
        }

        // 캠프 정보 팝업
        {
            // Closed on both paths, and only when it is open.
            GameObject popupObj = PopupManager.Instance.GetPopup(PopupManager.PopupType.CampInfo);

            if (null != popupObj)
            {
                PopupManager.Instance.Close(popupObj, Define.PopupAnimation.Close);
            }
        }

        // 검색 보고 수 표시 새로 고침
        {
            WorldScene scene = SceneDirector.GetCurScene() as WorldScene;

            if (scene != null) 
            {
                scene._globalMenu.UpdateSearchReport();
            }
        }

        return _outputParam;
    }

    /// <summary>
    /// Reads the camp id from _outputParam, which still holds the reply parsed in Ack, then closes
    /// the message box.
    /// </summary>
    public void OnDemolish(GameObject popupObj, UIButton btn)
    {
        PopupFXCampDemolish temp = PopupManager.Instance.Show<PopupFXCampDemolish>(PopupManager.PopupType.FX_CampDemolish, Define.PopupAnimation.Open, true);
        temp.InitPopup(_outputParam._camp._campId);

        MsgBox.Instance.Close(popupObj);
    }
}

//=====================================================================================
// 던전 진입 부대 갱신 ( WWWDeployDungeon )
//=====================================================================================
public class DeployDungeonParamInput : WWWParamInput
{
    public long _dungeonIdx;    // 던전 IDX
    public int  _dungeonId;     // 던전 ID
    public long _monSlot1;      // 몬스터 인덱스 1
    public long _monSlot2;      // 몬스터 인덱스 2
    public long _monSlot3;      // 몬스터 인덱스 3
    public long _charSlot1;     // 캐릭터 인덱스 1
}
public class DeployDungeonParamOutput : WWWParamOutput
{
    public long          _dungeonIdx;
    public int           _dungeonId;        // 던전 ID
    public long          _monSlot1;         // 몬스터 인덱스 1
    public long          _monSlot2;         // 몬스터 인덱스 2
    public long          _monSlot3;         // 몬스터 인덱스 3
    public long          _charSlot1;        // 캐릭터 인덱스 1
    public GetDungeonPramOutPutData _data = new GetDungeonPramOutPutData();
}

public class WWWDeployDungeon : WWWData
{
    private string                  _baseURL = "content/world/deployDungeon/";

    public DeployDungeonParamInput  _inputParam     = new DeployDungeonParamInput();
    public DeployDungeonParamOutput _outputParam    = new DeployDungeonParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    /// <summary>
    /// On success, mission progress is checked against the old deployment, the dungeon is stored,
    /// and every open dungeon, monster and character popup is refreshed. Town stats and union
    /// facilities are recalculated and the world scene's dungeon and town state updated.
    /// </summary>
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<DeployDungeonParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // 몬스터나 캐릭터의 슬롯 인덱스 차이점으로 미션 진행
        {
            // Must run before SetDungeon below: the stored dungeon still holds the old slots here.
            // Any monster slot difference counts one Dungeon_Change_Monster step and a character
            // slot difference one Dungeon_Change_Character step; comparing after the store would
            // always find them equal.
            Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(_outputParam._data._idx);

            if (dungeon._monSlot1 != _outputParam._data._monSlot1 ||
                dungeon._monSlot2 != _outputParam._data._monSlot2 ||
                dungeon._monSlot3 != _outputParam._data._monSlot3)
            {
                WWWMissionProgress.SendProgress(DesignMission.Condition.Dungeon_Change_Monster, 1);
            }


            if (dungeon._charSlot1 != _outputParam._data._charSlot1)
            {
                WWWMissionProgress.SendProgress(DesignMission.Condition.Dungeon_Change_Character, 1);
            }
        }

        // --> 던전 부대 갱신
        Global.Instance._GameData._inventory.SetDungeon(_outputParam._data);

        GameObject popupObj = null;

        // Each dungeon-related popup is refreshed in place; GetPopup returns null for popups that
        // are not open, and those are skipped.
        popupObj = PopupManager.Instance.GetPopup(PopupManager.PopupType.Dungeon);

        if (popupObj != null)
        {
            PopupDungeon popup = popupObj.GetComponent<PopupDungeon>();
            // Re-initialised with its own current list flag and tab, so the view keeps its state
            // while showing the new deployment.
            popup.InitPopup(_outputParam._data._idx, popup._isOpenDungeonList, popup._curTab);
        }

        popupObj = PopupManager.Instance.GetPopup(PopupManager.PopupType.DungeonFortress);

        if (popupObj != null)
        {
            PopupDungeonFortress popup = popupObj.GetComponent<PopupDungeonFortress>();
            popup.InitPopup(_outputParam._data._idx, popup._isOpenDungeonList, popup._curTab);
        }

        popupObj = PopupManager.Instance.GetPopup(PopupManager.PopupType.DungeonManage);

        if (popupObj != null)
        {
            PopupDungeonManage popup = popupObj.GetComponent<PopupDungeonManage>();
            popup.UpdateDungeonInfo(_outputParam._data._idx);
        }

        popupObj = PopupManager.Instance.GetPopup(PopupManager.PopupType.Monster);

        if (popupObj != null)
        {
            PopupMonster popup = popupObj.GetComponent<PopupMonster>();
            // Both unit lists are rebuilt so the assignment marks they show reflect the new
            // deployment.
            popup.getMonsterList().initList();
            popup.UpdateSelectMonster();
        }

        popupObj = PopupManager.Instance.GetPopup(PopupManager.PopupType.CharacterInfo);

        if (popupObj != null)
        {
            PopupCharacterInfo popup = popupObj.GetComponent<PopupCharacterInfo>();
            popup.getCharacterList().initList();
            popup.UpdateCharacterInfo(0);
        }

        // Set when a character or monster picker was opened from the dungeon list; that picker
        // closes without animation and the manage popup is reopened at the end.
        bool isReturnDungeonManage = false;

        popupObj = PopupManager.Instance.GetPopup(PopupManager.PopupType.DungeonCharacter);

        if (popupObj != null)
        {
            PopupDungeonCharacter popup = popupObj.GetComponent<PopupDungeonCharacter>();

            if (popup._isOpenDungeonList)
            {
                isReturnDungeonManage = true;
                PopupManager.Instance.Close(popup.gameObject, Define.PopupAnimation.None);
            }            
        }

        popupObj = PopupManager.Instance.GetPopup(PopupManager.PopupType.DungeonMonster);

        if (popupObj != null)
        {
            PopupDungeonMonster popup = popupObj.GetComponent<PopupDungeonMonster>();

            // A monster picker opened from dungeon detail clears that flag and opens the visitor
            // info for the deployed dungeon instead; this branch does not reopen the manage popup.
            if (popup._isOpenDungeonDetail)
            {
                popup._isOpenDungeonDetail = false;
                PopupDungeonVisitorInfo popupVisitorInfo = PopupManager.Instance.Show<PopupDungeonVisitorInfo>(PopupManager.PopupType.DungeonVisitorInfo, Define.PopupAnimation.Open);
                popupVisitorInfo.InitPopup(_outputParam._dungeonIdx);
            }
            else if (popup._isOpenDungeonList)
            {
                isReturnDungeonManage = true;
                PopupManager.Instance.Close(popup.gameObject, Define.PopupAnimation.None);
            }
        }



        if (isReturnDungeonManage)
        {
            PopupDungeonManage popup = PopupManager.Instance.Show<PopupDungeonManage>(PopupManager.PopupType.DungeonManage, Define.PopupAnimation.Open);
            popup.InitPopup();
        }

        // Town stats and union facility bonuses are recalculated because the deployment changed.
        PopupTownStatInfo.Calculation();

        UnionManager.Instance.CheckFacilitySpecial();


        // In the world scene, the town state and dungeon badges refresh, and the tile of the world
        // owning this dungeon updates when that world is found.
        WorldScene popupScene = SceneDirector.GetCurScene() as WorldScene;

        if (popupScene != null)
        {
            WorldManager manager = popupScene.GetWorldManager();
            manager.UpdateTownState();

            popupScene._globalMenu.CalcDungeonState();
            popupScene._globalMenu.UpdateDungeonState();

            World world = Global.Instance.GetInventory().GetWorldByDungeonIdx(_outputParam._data._idx);

            if (world != null)
            {
                manager.UpdateWorldState(world._worldId);
            }
        }

        return _outputParam;
    }


}

//=====================================================================================
// 수호자의 부대갱신 ( WWWDeployEssence )
//=====================================================================================
public class DeployEssenceParamInput : WWWParamInput
{
    public long         _worldIdx;                      // 월드 IDX
    public int          _worldId;                       // 월드 ID
    public bool         _isManager;                     // Manager Yes / No
    public long         _mngSlot1;                      // Manager 인덱스1

    /// <summary>
    /// Five parallel slots: each _isMon entry tells whether the _defSlot entry at the same position
    /// is a monster or a character index.
    /// </summary>
    public bool[]       _isMon          = new bool[5];  // 방어 몬스터 /  캐릭터 Yes / No
    public long[]       _defSlot        = new long[5];  // 방어 몬스터 /  캐릭터 인덱스1
}
public class DeployEssenceParamOutput : WWWParamOutput
{
    public long         _worldIdx;                      // 월드 IDX
    public int          _worldId;                       // 월드 ID
    public bool         _isManager;                     // Manager Yes / No
    public long         _mngSlot1;                      // Manager 인덱스1

    public bool[]       _isMon      = new bool[5];      // 방어 몬스터 /  캐릭터 Yes / No
    public long[]       _defSlot    = new long[5];      // 방어 몬스터 /  캐릭터 인덱스1
}

public class WWWDeployEssence : WWWData
{
    private string                  _baseURL = "content/essence/deployEssence/";

    public DeployEssenceParamInput  _inputParam = new DeployEssenceParamInput();
    public DeployEssenceParamOutput _outputParam = new DeployEssenceParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    /// <summary>
    /// Two states mean the guardian data must be refreshed first. Both show message 102307,
    /// immediately request WWWUpdateEssence for the same world and report success; the supplier
    /// popups close only when the message's button runs OnUpdateEssence.
    /// </summary>
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<DeployEssenceParamOutput>(response);


        if (_outputParam._result == WWWData.STATE.STATE_ESSENCE_UPDATE)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);

            // The update request is queued at once, not from the button callback, so the refresh
            // starts while the message is still on screen.
            WWWUpdateEssence wWWUpdateEssence   = WebConnector.Instance.Add<WWWUpdateEssence>();
            wWWUpdateEssence._inputParam._worldIdx   = _outputParam._worldIdx; // 워리드 IDX
            wWWUpdateEssence._inputParam._worldId    = _outputParam._worldId; // 워리드 ID;
            wWWUpdateEssence.Req();

            _outputParam._result = WWWData.STATE.STATE_SUCCESS;
            return _outputParam;
        }
        // updateEssence 버튼을 누를 때와 동일한 팝업보임.
        if (_outputParam._result == WWWData.STATE.STATE_ESSENCE_DEFENCE_NOT_YET)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);

            WWWUpdateEssence wWWUpdateEssence = WebConnector.Instance.Add<WWWUpdateEssence>();
            wWWUpdateEssence._inputParam._worldIdx = _outputParam._worldIdx; // 워리드 IDX
            wWWUpdateEssence._inputParam._worldId = _outputParam._worldId; // 워리드 ID;
            wWWUpdateEssence.Req();

            _outputParam._result = WWWData.STATE.STATE_SUCCESS;
            return _outputParam;
        }

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // On success the four supplier popups close, the world's essence is fetched again with its
        // popup opened when the world has one, and an open character info list is rebuilt.
        PopupManager.Instance.Close(PopupManager.PopupType.Supplier, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierDefenseParty, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierCharacter, Define.PopupAnimation.Close);

        {
            World world = Global.Instance.GetInventory().GetWorld(_outputParam._worldId);

            // Skipped when the world is unknown or has no essence index above zero.
            if (world != null && 0 < world._findEssenceIdx)
            {
                WWWGetEssence wWWGetEssence = WebConnector.Instance.Add<WWWGetEssence>();
                wWWGetEssence._inputParam._idxList.Add(world._findEssenceIdx);
                wWWGetEssence._inputParam._openPopup = true;
                wWWGetEssence.isCreateIndicator = true;
                wWWGetEssence.Req();
            }
        }

        {
            GameObject popupObj = PopupManager.Instance.GetPopup(PopupManager.PopupType.CharacterInfo);

            if (popupObj != null)
            {
                PopupCharacterInfo popup = popupObj.GetComponent<PopupCharacterInfo>();
                popup.getCharacterList().initList();
                popup.UpdateCharacterInfo(0);
            }
        }
        
        return _outputParam;
    }

    /// <summary>
    /// Button callback for the update message: closes the same four supplier popups as the success
    /// path, then the message itself.
    /// </summary>
    public void OnUpdateEssence(GameObject popupObj, UIButton btn)
    {
        PopupManager.Instance.Close(PopupManager.PopupType.Supplier, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierDefenseParty, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierCharacter, Define.PopupAnimation.Close);

        MsgBox.Instance.Close(popupObj);
    }
}


//=====================================================================================
// 수호자의 부대갱신 ( WWWDeployEventEssence )
//=====================================================================================
public class DeployEventEssenceParamInput : WWWParamInput
{
    public long     _eventEssenceIdx;   // 월드 IDX
    public int      _eventEssenceId;    // 월드 ID
    public long     _charIdx;           // CharacterInventory PK
    public int      _charId;            // Character Id
    
    public List<int>    _skipUserIdList     = new List<int>();
}
public class DeployEventEssenceParamOutput : WWWParamOutput
{
    public NewEssenceData                   _essenceData    = new NewEssenceData();
    public List<NewEssenceUserDetail>       _userList       = new List<NewEssenceUserDetail>();
}
public class WWWDeployEventEssence : WWWData
{
    private string                 _baseURL         = "content/eventEssence/deployEventEssence/";

    public DeployEventEssenceParamInput _inputParam     = new DeployEventEssenceParamInput();
    public DeployEventEssenceParamOutput _outputParam   = new DeployEventEssenceParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        // Fills _skipUserIdList with the users already cached for this event essence before the
        // input is serialised, so the list goes out with the request; Ack hands the same list to
        // Add.
        Global.Instance._GameData._inviteEssenceUserData.FindExistUserIdList(_inputParam._eventEssenceIdx, ref _inputParam._skipUserIdList);

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    /// <summary>
    /// On success the event essence is stored and the cached user list extended. The character
    /// picker closes if open, both sanctum views that are open receive the new user list, and the
    /// world scene's top bar refreshes.
    /// </summary>
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<DeployEventEssenceParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        Global.Instance.GetInventory().SetEventEssence(_outputParam._essenceData);
        Global.Instance._GameData._inviteEssenceUserData.Add( _outputParam._userList, _inputParam._skipUserIdList);


        {
            // GetPopup returns the open popup object or null; the picker is closed with animation
            // only when present.
            var inviteSanctumCharacter = PopupManager.Instance.GetPopup(PopupManager.PopupType.EventSanctumCharacter);

            if (null != inviteSanctumCharacter)
            {
                PopupManager.Instance.Close(inviteSanctumCharacter.gameObject, Define.PopupAnimation.Close);
            }

            var eventSanctum = PopupManager.Instance.GetPopupScript<PopupEventSanctum>(PopupManager.PopupType.EventSanctum);

            if (null != eventSanctum)
            {
                eventSanctum.UpdateSanctumInfo(_outputParam._userList);
            }

            var inviteSanctum = PopupManager.Instance.GetPopupScript<PopupInviteSanctum>(PopupManager.PopupType.InviteSanctum);

            if (null != inviteSanctum)
            {
                inviteSanctum.UpdateSanctumInfo(_outputParam._userList);
            }

        }

        {
            GameObject popupObj = PopupManager.Instance.GetPopup(PopupManager.PopupType.CharacterInfo);

            if (popupObj != null)
            {
                PopupCharacterInfo popup = popupObj.GetComponent<PopupCharacterInfo>();
                popup.getCharacterList().initList();
                popup.UpdateCharacterInfo(0);
            }
        }

        WorldScene popupScene = SceneDirector.GetCurScene() as WorldScene;

        if (popupScene != null)
        {
            // Refreshes the top bar in the world scene only.
            popupScene.UpdateTopInfo();
        }

        return _outputParam;
    }
}

//=====================================================================================
// 수비대의 부대 갱신 ( WWWDeployGuardpost )
//=====================================================================================
public class DeployGuardpostParamInput : WWWParamInput
{
    public int      _worldId;               // World ID
    public int      _cityId;                // City ID
    public int      _tileId;                // Tile ID
    public long     _guardpostIdx;          // 수비대 IDX
    public int      _guardpostId;           // 수비대 ID

    public long     _charIdx;               // [CharacterInventory]PK
    public int      _charId;                // [CharacterInventory]Character ID            
}
public class DeployGuardpostParamOutput : WWWParamOutput
{
    public GuardpostPramOutPutData _data = new GuardpostPramOutPutData();
}
public class WWWDeployGuardpost : WWWData
{
    private string _baseURL = "content/otherworld/DeployGuardpost/";

    public DeployGuardpostParamInput _inputParam = new DeployGuardpostParamInput();
    public DeployGuardpostParamOutput _outputParam = new DeployGuardpostParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    public WWWParamOutput Ack(string res)
    {
        _outputParam = JsonUtility.FromJson<DeployGuardpostParamOutput>(res);
        // result is the same object as _outputParam, not a copy.
        DeployGuardpostParamOutput result = _outputParam;

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Stores the guard post, then lets UnionManager check the deployed character for a bonus.
        // After that the picker closes and the watch-house, other-world tile and character views
        // refresh.
        Global.Instance.GetInventory().SetGuardPost(result._data);

        {
            UnionManager.Instance.CheckGuardPostBonusCharacter(result._data);
        }
        
        PopupManager.Instance.Close(PopupManager.PopupType.WatchHouseCharacter, Define.PopupAnimation.Close);


        PopupWatchHouse popupStatInfo = PopupManager.Instance.GetPopupScript<PopupWatchHouse>(PopupManager.PopupType.WatchHouse);

        if (popupStatInfo != null)
        {
            popupStatInfo.UpdateInfo();
        }

        OtherWorldScene popupScene = SceneDirector.GetCurScene() as OtherWorldScene;

        if (popupScene != null)
        {
            OtherWorldManager manager = popupScene.GetOtherWorldManager();
            // Only this guard post's tile is redrawn, and only when the other-world scene is
            // current.
            manager.UpdateWorldState(result._data._tileId);
        }

        {
            // An open character info popup rebuilds its list and reselects index 0, the same
            // refresh the other deploy replies run.
            GameObject popupObj = PopupManager.Instance.GetPopup(PopupManager.PopupType.CharacterInfo);

            if (popupObj != null)
            {
                PopupCharacterInfo popup = popupObj.GetComponent<PopupCharacterInfo>();
                popup.getCharacterList().initList();
                popup.UpdateCharacterInfo(0);
            }
        }

        return _outputParam;
    }
}
