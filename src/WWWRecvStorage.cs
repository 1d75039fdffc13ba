/*
 * Claims storage entries and applies every kind of reward they carry. Req sends the user id with
 * the chosen entries. Ack first turns user-name errors into a message box plus a success result.
 * It then removes each claimed, non-declined entry from storage while logging currency analytics,
 * and stores currency and action-point totals, storage counts and items. Finally it shows one
 * result: a generic mail popup when nothing special came back; otherwise a character, monster or
 * item gain popup, or the effect of a single claimed usable item such as promotion, rename or
 * enchant. isCheckCurrency is turned off for this request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;


public class WWWRecvStorage : WWWData
{
    private string _baseURL = "content/Storage/recvStorage/";
    public RecvStorageParamInput _inputParam = new RecvStorageParamInput();
    public RecvStorageParamOutput _outputParam = new RecvStorageParamOutput();

    public WWWRecvStorage()
    {
    }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<RecvStorageParamOutput>(response);

        // The four user-name errors show a message and are rewritten to success before returning
        // early, so callers see success although nothing was applied. The interval error keeps its
        // code and only gets a normal log.
        switch (_outputParam._result)
        {
            case STATE.STATE_USERNAME_EXIST:
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54866));
                _outputParam._result = STATE.STATE_SUCCESS;
                return _outputParam;
            case STATE.STATE_USERNAME_PROHIBITION:
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54863));
                _outputParam._result = STATE.STATE_SUCCESS;
                return _outputParam;
            case STATE.STATE_USERNAME_IMPOSSIBLE_LENGTH:
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54864));
                _outputParam._result = STATE.STATE_SUCCESS;
                return _outputParam;
            case STATE.STATE_USERNAME_IMPOSSIBLE:
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54865));
                _outputParam._result = STATE.STATE_SUCCESS;
                return _outputParam;
            case STATE.STATE_TIME_INTERVAL_ABNORMAL_STORAGE_RECV:
                Log.Normal("response content error - STATE_TIME_INTERVAL_ABNORMAL");
                return _outputParam;
            default:
                // Any other non-success result logs and returns before game data is touched.
                if (_outputParam._result != STATE.STATE_SUCCESS) { Log.Error("response content error"); return _outputParam; }
                break;
        }

        List<Item> listData = new List<Item>();
        bool isDelete = false;
        bool isCharacterMonsterAdd = false;
        DesignItem arrivalDesignItem = null;

        //캐릭터나 몬스터 정보가 있으면 캐릭터 GET 팝업만 띄운다
        if (_outputParam._characterList.Count > 0 || _outputParam._monsterList.Count > 0 || _outputParam._itemList.Count > 0)
        {
            isCharacterMonsterAdd = true;
        }

        // A single claimed entry whose design item reports isActive also suppresses them and is
        // later handled by the usable-item branch. With two or more entries, arrivalDesignItem
        // stays null.
        if (_inputParam._listData.Count == 1)
        {
            arrivalDesignItem = TableManager.Instance.GetDesignItem(_inputParam._listData[0]._itemId);
            if (arrivalDesignItem != null && arrivalDesignItem.isActive())
            {
                isCharacterMonsterAdd = true;
            }
        }

        foreach (Storage data in _inputParam._listData)
        {
            bool isPassPage = false;
            //수령 거절 팝업에 정보(_idx, _type)가 존재하는지 확인하여 처리
            if (_outputParam._cancelListData.Count > 0)
            {
                foreach (Storage cancelList in _outputParam._cancelListData)
                {
                    if (data._idx == cancelList._idx && data._type == cancelList._type)
                    {
                        isPassPage = true;
                        isDelete = true;
                        break;
                    }
                }
            }

            if (!isPassPage)
            {
                //PopupCharacterGet 호출을 위해 리스트에 보관
                Item item = new Item();
                item._designId = data._itemId;
                item._count = data._count;
                item._isCondition = true;
                if (data._type == Storage.eType.eAuction)
                {
                    item._enchantLevel = (byte)data._value2;
                    item._magicId = data._value3;
                    item._magicClientId = data._value4;
                }
                listData.Add(item);

                //인벤토리에서 Storage item 삭제
                Global.Instance._GameData._inventory.RemoveStorage(data);
                // The analytics label is the lower-cased class name minus its first three
                // characters, so WWWRecvStorage gives "recvstorage".
                string strKPIEvent = GetType().Name.Substring(3).ToLower();
                try
                {
                    // A suffix is appended according to the mail box id. A missing mail box row
                    // gives _Abnormal_1, and any exception from the lookup or from non-argument
                    // parsing gives _Abnormal_2.
                    DesignMailBox designMailBox = TableManager.Instance.getDesignMailBox(data._mailBoxId);
                    if (designMailBox != null)
                    {
                        try
                        {
                            // A numeric string parses to an enum value even when that value is
                            // undefined, so the defined check or a comma in a flags-style name
                            // decides between the name and _Abnormal_4. An ArgumentException from
                            // parsing gives _Abnormal_3.
                            DesignMailBox.eDescriptionType eDescriptionType = (DesignMailBox.eDescriptionType)Enum.Parse(typeof(DesignMailBox.eDescriptionType), data._mailBoxId.ToString());
                            if (Enum.IsDefined(typeof(DesignMailBox.eDescriptionType), eDescriptionType) | eDescriptionType.ToString().Contains(","))
                            {
                                strKPIEvent += string.Format("_{0}", eDescriptionType.ToString());
                            }
                            else
                            {
                                strKPIEvent += "_Abnormal_4";
                            }
                        }
                        catch (ArgumentException)
                        {
                            strKPIEvent += "_Abnormal_3";
                        }
                    }
                    else
                    {
                        strKPIEvent += "_Abnormal_1";
                    }
                }
                catch
                {
                    strKPIEvent += "_Abnormal_2";
                }

                // The analytics event is chosen by item id: 1 logs gold, 9 or 2 log cash, and 201
                // to 210 log a Currency.eCurrency name found by subtracting 200, so 203 logs
                // increase_ plus the name for 3. Other ids log nothing.
                if (data._itemId == 1)
                {
                    AnalyticsIntegration.Instance.LogEvent("Currency", "gold_increase_quantity", strKPIEvent, data._count);
                }
                else if (data._itemId == 9 || data._itemId == 2)
                {
                    AnalyticsIntegration.Instance.LogEvent("Currency", "cash_increase_quantity", strKPIEvent, data._count);
                }
                else if (data._itemId > 200 && data._itemId < 211)
                {
                    DesignItem designItem = TableManager.Instance.GetDesignItem(data._itemId);
                    if (designItem != null)
                    {
                        AnalyticsIntegration.Instance.LogEvent("Currency", "increase_" + (Currency.eCurrency)(data._itemId - 200), strKPIEvent, data._count);
                    }
                }
            }
        }

        // Each gain is the new total minus the stored total, taken before the overwrite; stored
        // gold of 1000 and a reply of 1500 give reGold 500. A reply value of 0 or less counts as
        // absent and leaves both the delta and the total untouched.
        long reGold = 0;
        if (_outputParam._gold > 0)
        {
            reGold = _outputParam._gold - Global.Instance._GameData._gold;
            Global.Instance._GameData._gold = _outputParam._gold;
        }

        int reCash = 0;
        if (_outputParam._cash > 0)
        {
            // reCash adds paid and event cash gains together, so +30 cash and +20 event cash give
            // 50.
            reCash += _outputParam._cash - Global.Instance._GameData._cash;
            Global.Instance._GameData._cash = _outputParam._cash;
        }
        if (_outputParam._eventCash > 0)
        {
            reCash += _outputParam._eventCash - Global.Instance._GameData._eventCash;
            Global.Instance._GameData._eventCash = _outputParam._eventCash;
        }

        int reActionPoint = 0;
        if (_outputParam._actionPoint > 0)
        {
            reActionPoint = _outputParam._actionPoint - Global.Instance._GameData._actionPoint;
            Global.Instance._GameData._actionPoint = _outputParam._actionPoint;

        }

        int rePvpActionPoint = 0;
        // The PVP gain comes straight from the reply's gain field rather than from a difference.
        // The stored value and its update time are replaced only when that gain is positive.
        if (_outputParam._getPvpActionPoint > 0)
        {
            Global.Instance._GameData._pvpActionPointUpdateTime = Convert.ToDateTime(_outputParam._strPvpActionPointUpdateTime);
            Global.Instance._GameData._pvpActionPoint = _outputParam._pvpActionPoint;

            rePvpActionPoint = _outputParam._getPvpActionPoint;
        }

        if (_outputParam._getDimensionApList.Count > 0)
        {
            foreach (GetDimensionPramOutPutData.DimensionAPInfo info in _outputParam._getDimensionApList)
            {
                // The loop stops at the first match; the scene refresh below still receives the
                // whole list.
                if (info._apDesignId == 5)     //5차원 차원조각 추가여부 확인
                {
                    Global.Instance._GameData._dimensionAPUpdateTime = Util.gettimeof64bit(info._apTimeDouble);
                    Global.Instance._GameData._dimensionAP = info._apCount;
                    break;
                }
            }
        }


        // Explore AP and its update time are replaced only when the reply reports a positive gain.
        if (_outputParam._getExploreAP > 0)
        {
            Global.Instance._GameData._exploreActionPointUpdateTime = Convert.ToDateTime(_outputParam._strExploreAPUpdateTime);
            Global.Instance._GameData._exploreActionPoint = _outputParam._exploreAP;
        }

        // All six storage counts and last indices are overwritten, even when some entries were
        // declined.
        Global.Instance.GetInventory().setStorageCount(_outputParam._normalStorageCount, _outputParam._auctionStorageCount, _outputParam._masterStorageCount, _outputParam._normalStorageLastIdx, _outputParam._auctionStorageLastIdx, _outputParam._masterStorageLastIdx);


        // 인벤에서 아이템 제거			
        Global.Instance._GameData._inventory.changeItemListData(_outputParam._listData);

        // 우편이 있다면, 업데이트 해주자 (팝업 관리를 제대로 할 수 있도록...)
        GameObject objMail = PopupManager.Instance.GetPopup(PopupManager.PopupType.Mail);
        if (null != objMail)
        {
            PopupMail popupMail = objMail.gameObject.GetComponent<PopupMail>();
            if (null != popupMail)
            {
                // receiveEnd gets true when more than one entry was claimed, counting declined
                // ones.
                popupMail.receiveEnd(_inputParam._listData.Count > 1 ? true : false);
            }
        }

        if (isDelete)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53562));
        }

        // 월드 화면에서 받았다면, 재화 UPDATE, 현재 월드의 화면을 UPDATE
        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
        DimensionFragmentScene dimensionFragmentScene = SceneDirector.GetCurScene() as DimensionFragmentScene;
        //캐릭터나 몬스터 정보가 있으면 PopupCharacterGet 팝업만 띄운다
        if (!isCharacterMonsterAdd)
        {
            // The single-item popup is also used when no item came back but some currency was
            // gained; PopupMailGet then shows the currency, so no item is passed.
            if (listData.Count == 1 || (listData.Count == 0 && reGold > 0) || (listData.Count == 0 && reCash > 0) || (listData.Count == 0 && reActionPoint > 0) || (listData.Count == 0 && rePvpActionPoint > 0))
            {
                // 1개만 받는 경우에는 PopupMailGet을 띄워주는게 맞는거 같은데... 이것도 괴물상자때문에 PopupMailGetAll로만 처리하면 뭔가 이상함ㅠㅠ
                PopupMailGet popupMailGet = PopupManager.Instance.Show<PopupMailGet>(PopupManager.PopupType.MailGet);
                popupMailGet.InitPopup(listData.Count > 0 ? listData[0] : null, reGold, reCash, reActionPoint, rePvpActionPoint);
            }
            else if (listData.Count > 0 || reGold > 0 || reCash > 0 || reActionPoint > 0 || rePvpActionPoint > 0)
            {
                // 기본
                PopupMailGetAll popupMailGetAll = PopupManager.Instance.Show<PopupMailGetAll>(PopupManager.PopupType.MailGetAll);
                popupMailGetAll.InitPopup(listData, reGold, reCash, reActionPoint, rePvpActionPoint);
            }
        }

        // The world scene refreshes its top bar and search report, and the dimension-fragment
        // scene receives the full dimension AP list. The other-world scene gets neither.
        if (worldScene != null)
        {
            worldScene.UpdateTopInfo();
            worldScene._globalMenu.UpdateSearchReport();
        }
        else if (otherWorldScene == null)
        {
            //비경이지만 차원의 조각을 보상으로 받았을 경우...
            if (dimensionFragmentScene != null)
            {
                dimensionFragmentScene.RecvFragmentAP(_outputParam._getDimensionApList);
            }
        }

        // Only one gain branch runs, checked in the order character, monster, item, usable item,
        // so a reply with both characters and monsters shows only the characters.
        if (_outputParam._characterList.Count > 0)  // 캐릭터
        {
            List<BaseObject> listCharacter = new List<BaseObject>();
            foreach (GachaCharacterParamOutputData data in _outputParam._characterList)
            {
                Character character = new Character();
                character._idx = data._idx;
                character._designId = data._characterId;
                character._grade = data._grade;
                character._level = data._level;
                character._enchantLevel = data._enchantLevel;
                // Every granted character is marked new and added to the inventory and collection
                // before the popup lists them.
                character._isNew = true;

                Global.Instance.GetInventory().AddCharacter(character);
                listCharacter.Add(character);

                CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eCharacter, character._designId, character._grade, character._level, character._enchantLevel);
            }

            PopupCharacterGet popupCharacterGet = PopupManager.Instance.Show<PopupCharacterGet>(PopupManager.PopupType.CharacterGet, Define.PopupAnimation.None, false);
            popupCharacterGet.InitPopup(listCharacter, true);

            // 미션 캐릭터 획득 - 뽑기, 보상우편, 퀘스트 보상우편 포함
            WWWMissionProgress.SendProgress(DesignMission.Condition.Character_Get, _outputParam._characterList.Count);
            UnionManager.Instance.SendProgress(DesignUnion.Condition.Character_Get, 0, _outputParam._characterList.Count);
        }
        else if (_outputParam._monsterList.Count > 0)       // 몬스터
        {
            List<BaseObject> listMonster = new List<BaseObject>();
            foreach (GachaMonsterParamOutputData data in _outputParam._monsterList)
            {
                Monster monster = new Monster();
                monster._idx = data._idx;
                monster._designId = data._monsterId;
                monster._conditionId = data._conditionId;
                monster._enchantLevel = data._enchantLevel;
                // The first-met time string is parsed with Convert.ToDateTime.
                monster._firstmetTime = Convert.ToDateTime(data._strFirstMetTime);
                monster._isNew = true;

                Global.Instance.GetInventory().AddMonster(monster);
                listMonster.Add(monster);

                CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eMonster, monster._designId, 0, 0, monster._enchantLevel);
            }

            PopupCharacterGet popupCharacterGet = PopupManager.Instance.Show<PopupCharacterGet>(PopupManager.PopupType.CharacterGet, Define.PopupAnimation.None, false);
            popupCharacterGet.InitPopup(listMonster, true);

            // 인기 몬스터 출현 체크
            UnionManager.Instance.CheckHave_Popular_Monster();
        }
        else if (_outputParam._itemList.Count > 0)          // 아이템
        {
            List<Item> chooseItemList = new List<Item>();
            List<Item> resultItemList = new List<Item>();

            foreach (GachaItemParamOutputData data in _outputParam._itemList)
            {
                Item item = new Item();
                item._idx = data._idx;
                item._designId = data._itemId;
                item._count = data._itemCount;
                resultItemList.Add(item);

                Item resultItem = new Item();
                // The popup count is the returned count minus the count already owned, read before
                // changeItemListData below overwrites it. Owning 5 and receiving a returned count
                // of 8 shows 3; an item not yet owned shows the full returned count.
                Item resultData = Global.Instance.GetInventory().GetItemData(data._idx);
                if (resultData == null)
                {
                    resultItem._idx = data._idx;
                    resultItem._designId = data._itemId;
                    resultItem._count = data._itemCount;
                }
                else
                {
                    resultItem._idx = resultData._idx;
                    resultItem._designId = resultData._designId;
                    resultItem._count = item._count - resultData._count;
                }
                chooseItemList.Add(resultItem);
            }

            // Runs after the loop, because the loop needs the counts from before the update.
            Global.Instance._GameData._inventory.changeItemListData(resultItemList);

            if (_outputParam._itemList.Count == 1)
            {
                // 1개만 받는 경우에는 PopupMailGet을 띄워주는게 맞는거 같은데... 이것도 괴물상자때문에 PopupMailGetAll로만 처리하면 뭔가 이상함ㅠㅠ
                PopupMailGet popupMailGet = PopupManager.Instance.Show<PopupMailGet>(PopupManager.PopupType.MailGet);
                popupMailGet.InitPopup(chooseItemList[0], 0, 0, 0, 0);
            }
            else
            {
                // 기본
                PopupMailGetAll popupMailGetAll = PopupManager.Instance.Show<PopupMailGetAll>(PopupManager.PopupType.MailGetAll);
                popupMailGetAll.InitPopup(chooseItemList, 0, 0, 0, 0);
            }
        }
        else if (isCharacterMonsterAdd && arrivalDesignItem != null)    //캐릭터 or 몬스터 선택 아이템
        {
            // 캐릭터 승급
            if (arrivalDesignItem._useFunctionType == DesignItem.functionType.characterPromotion)
            {
                // The chosen character's grade is set to the server's promotion grade. The
                // collection, analytics, level-up popup, world colour, missions and town state
                // then follow, as in a normal promotion.
                Character character = Global.Instance.GetInventory().GetCharacterData(_outputParam._chooseIdx);
                character._grade = _outputParam._promotionGrade;

                CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eCharacter, character._designId, character._grade, character._level, character._enchantLevel);

                DesignCharacter designData = character.getDesignData();
                AnalyticsIntegration.Instance.LogRetention(string.Format("character_promotion_useItem_{0}", _outputParam._promotionGrade), TableManager.String(designData._name));

                PopupLevelUp popup = PopupManager.Instance.Show<PopupLevelUp>(PopupManager.PopupType.LevelUp, Define.PopupAnimation.None, false);
                popup.CharacterPromotion(_outputParam._chooseIdx);
                WorldScene.SearchWorldChange(_outputParam._chooseIdx);

                WWWMissionProgress.SendProgress(DesignMission.Condition.Character_Promotion, 1);
                WWWMissionProgress.SendProgress(DesignMission.Condition.Character_Grade, _outputParam._promotionGrade, true);

                if (worldScene != null) worldScene.GetWorldManager().UpdateTownState();
            }
            // 닉네임 변경
            else if (arrivalDesignItem._useFunctionType == DesignItem.functionType.changeUserName)
            {
                // The name-input popup is closed and the stored name is replaced with the reply's;
                // the top bar is refreshed only in the world scene.
                PopupManager.Instance.Close(PopupManager.PopupType.NameInput, Define.PopupAnimation.Close);
                Global.Instance._GameData._userName = _outputParam._userName;

                if (worldScene != null) worldScene._globalTop.InitTop();

                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54867);
            }
            // 캐릭터 강화
            else if (arrivalDesignItem._useFunctionType == DesignItem.functionType.characterEnchant)
            {
                // The enchant level is raised by one locally rather than taken from the reply,
                // before the collection and effect use it.
                Character character = Global.Instance.GetInventory().GetCharacterData(_outputParam._chooseIdx);
                character._enchantLevel++;
                CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eCharacter, character._designId, character._grade, character._level, character._enchantLevel);

                PopupFXCharacterEnchant popup = PopupManager.Instance.Show<PopupFXCharacterEnchant>(PopupManager.PopupType.FX_CharacterEnchant, Define.PopupAnimation.None, true);
                popup.InitPopup(PopupFXCharacterEnchant.eType.character, _outputParam._chooseIdx, 0);

                DesignCharacter designCharacter = TableManager.Instance.GetDesignCharacter(character._designId);
                if (character != null && designCharacter != null)
                {
                    AnalyticsIntegration.Instance.LogRetention(string.Format("character_enchant_{0}", character._enchantLevel), TableManager.String(designCharacter._name));
                }

                if (worldScene != null)
                {
                    WorldManager worldManager = worldScene.GetWorldManager();
                    worldManager.UpdateTownState();
                }

                WorldScene.SearchWorldChange(_outputParam._chooseIdx);

                WWWMissionProgress.SendProgress(DesignMission.Condition.Enchant_Character, 1);
                if (character != null)
                {
                    // A milestone mission fires only when the new level is exactly 2, 5, 8 or 10.
                    // Going from 4 to 5, for example, sends Enchant_Character_5 alongside the
                    // generic enchant count.
                    if (character._enchantLevel == 2)
                    {
                        WWWMissionProgress.SendProgress(DesignMission.Condition.Enchant_Character_2, 1);
                    }
                    else if (character._enchantLevel == 5)
                    {
                        WWWMissionProgress.SendProgress(DesignMission.Condition.Enchant_Character_5, 1);
                    }
                    else if (character._enchantLevel == 8)
                    {
                        WWWMissionProgress.SendProgress(DesignMission.Condition.Enchant_Character_8, 1);
                    }
                    else if (character._enchantLevel == 10)
                    {
                        WWWMissionProgress.SendProgress(DesignMission.Condition.Enchant_Character_10, 1);
                    }
                }
            }
        }

        return _outputParam;
    }


    /// <summary>
    /// Opts this request out of the base class currency check.
    /// </summary>
    protected override bool isCheckCurrency()
    {
        return false;
    }
}
