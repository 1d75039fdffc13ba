/*
 * Promotes an owned character and spreads the new grade across the client. Req sends the user id
 * together with the character index, id, level, grade and target grade that the caller filled in.
 * On success, Ack logs analytics and writes the returned level and grade onto the owned character
 * and its collection entry. It then replaces items and currency totals, refreshes the character
 * screens and shows the level-up popup. Finally it updates the world colour, mission progress and
 * town state, and sends a tutorial step.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

///////////////////////////////////////////////////////////////////////////////////////////
// 파라미터
public class PromotionCharacterParamInput : WWWParamInput
{
    public long _idx;
    public int _characterId;
    public int _level;
    public int _grade;
    public int _targetGrade;
}

public class PromotionCharacterParamOutput : WWWParamOutput
{
    public long _idx;
    public int _characterId;
    public int _level;
    public int _grade;
    public long _gold;
    public int _cash;
    public int _eventCash;
    public List<Item> _listData = new List<Item>();
}

///////////////////////////////////////////////////////////////////////////////////////////
public class WWWPromotionCharacter : WWWData
{
    //////////////////////////////////////////////////////////////////////////////
    // 통신
    //////////////////////////////////////////////////////////////////////////////
    private string _baseURL = "content/character/promotionCharacter/";
    public PromotionCharacterParamInput _inputParam = new PromotionCharacterParamInput();
    public PromotionCharacterParamOutput _outputParam = new PromotionCharacterParamOutput();

    //--------------------------------------------------------------------------
    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    // 리턴 -------------------------------------------------------------------
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<PromotionCharacterParamOutput>(response);
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // 애널리틱스 : 캐릭터 승급
        DesignCharacter cdata = TableManager.Instance.GetDesignCharacter(_outputParam._characterId);
        AnalyticsIntegration.Instance.LogRetention(
            string.Format(
                "character_promotion_{0}",
                _outputParam._grade
            ),
            TableManager.String(cdata._name)
        );

        // The character is found by the index echoed in the reply. Level and grade are set before
        // UpdateCollection, which reads them from this object.
        Character charData = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(_outputParam._idx);
        charData._level = _outputParam._level;
        charData._grade = _outputParam._grade;
        CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eCharacter, charData._designId, charData._grade, charData._level, charData._enchantLevel);
        
        Global.Instance._GameData._inventory.changeItemListData(_outputParam._listData);
        Global.Instance._GameData._gold = _outputParam._gold;
        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;

        // 보유 캐릭터 리스트 정보 갱신
        PopupCharacterInfo popupCharacterInfo = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
        if (null != popupCharacterInfo)
        {
            // The list is rebuilt before the info panel refresh, and only when the character info
            // popup is open.
            popupCharacterInfo.getCharacterList().initList(false, false);
            popupCharacterInfo.UpdateCharacterInfo();
        }

        SceneDirector.Instance.UpdateCharacterInfo(_outputParam._idx);

        // The level-up popup receives only the index, so it is shown after the character data
        // above has been updated.
        PopupLevelUp popupLevelUp = PopupManager.Instance.Show<PopupLevelUp>(PopupManager.PopupType.LevelUp, Define.PopupAnimation.None, false);
        popupLevelUp.CharacterPromotion(_outputParam._idx);

        // 월드 정보 업데이트(색상) : 캐릭터 승급이 인식되면 바로 업데이트 되는 것으로 수정
        WorldScene.SearchWorldChange(_outputParam._idx);

        // 미션에 승급 - 1주씩 체크
        WWWMissionProgress.SendProgress(DesignMission.Condition.Character_Promotion, 1);
        // 미션에 승품 - 최대값 체크
        WWWMissionProgress.SendProgress(DesignMission.Condition.Character_Grade, _outputParam._grade, true);

        // Town state is refreshed only while the world scene is current; other scenes skip it.
        WorldScene curScene = SceneDirector.GetCurScene() as WorldScene;
        if (curScene != null)
        {
            WorldManager worldManager = curScene.GetWorldManager();
            worldManager.UpdateTownState();
        }

        //튜토리얼 추가
        Tutorial.SendTutorial(DesignTutorial.Group.CharacterPromotionCheck);

        return _outputParam;
    }
}
