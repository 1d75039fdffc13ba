/*
 * Shows the popup for a monster found while exploring a world, and turns the player's button
 * presses into server requests or a battle. InitPopup must run first: it stores the World and
 * looks up the monster's design row, and every handler in Message reads both. Boss monsters get a
 * timer, battle-point and HP view. Other monsters get intimacy, greeting, flee, catch and
 * rank-based skip controls. Message chooses its action from the pressed button's GameObject name,
 * and OnGiveUp sends the world-boss calm-down request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class PopupFindMonster : PopupBase
{
    /// <summary>
    /// World whose found monster is displayed; its ids and indices are copied into every request
    /// the buttons send.
    /// </summary>
    World _world;
    /// <summary>
    /// Design row for the found monster, or null if the lookup failed; Message reads it without
    /// checking.
    /// </summary>
    DesignMonster _designMonster;

    MonsterCardToolTip _monsterToolTip;

    public void InitPopup(World world)
    {
        _world = world;

        // The monster comes from the world's _findMonsterId. If no design row exists, the method
        // returns before building any UI, so the popup keeps whatever its layout already shows.
        _designMonster = TableManager.Instance.GetMonster(_world._findMonsterId);
        if(_designMonster == null)
        {
            return;
        }

        DesignMonsterGrade grade = TableManager.Instance.GetMonsterGrade(_designMonster._grade);
        DesignAttribute attribute = TableManager.Instance.GetAttribute(_designMonster._attribute);
        DesignCamp campaign = TableManager.Instance.GetCamp(_designMonster._camp);

        _monsterToolTip = this.gameObject.AddComponent<MonsterCardToolTip>();
        // Adds this popup's panel depth plus 5 to the tooltip's own depth, so the tooltip draws
        // above this panel.
        _monsterToolTip._panelDepth += this.gameObject.GetComponent<UIPanel>().depth + 5;

        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        GameObject monsterObj = NGUITools.AddChild(transform.Find("Monster").gameObject, prefab);
        MonsterCard monster_card = monsterObj.GetComponent<MonsterCard>();

        // Builds a display-only Monster from design values, marked with _isCondition. Enchant and
        // skill levels are copied only when positive; otherwise the Monster keeps its own
        // defaults.
        Monster monsterData = new Monster();
        monsterData._designId = _designMonster._index;
        monsterData._isCondition = true;
        
        if( _designMonster._enchantLevel > 0 )
            monsterData._enchantLevel = _designMonster._enchantLevel;
        if( _designMonster._skillLevel > 0 )
        {
            monsterData._skill1EnchantLevel = _designMonster._skillLevel;
            monsterData._skill2EnchantLevel = _designMonster._skillLevel;
            monsterData._skill3EnchantLevel = _designMonster._skillLevel;
            monsterData._skill4EnchantLevel = _designMonster._skillLevel;
            monsterData._skill5EnchantLevel = _designMonster._skillLevel;
        }
    
        monster_card.setCard(monsterData, BaseCard.CardType.Monster_Catch, false, _monsterToolTip);

        // 기본 스킵버튼 이용 못하게 하는 조건
        monster_card.setChildSkipBattle();

        // Each label is found by child name under this popup, so renaming a child in the prefab
        // breaks these lookups.
        UILabel label = null;        
        label = transform.Find("Name").GetComponent<UILabel>();
        label.text = TableManager.String(_designMonster._name);

        label = transform.Find("Grade").GetComponent<UILabel>();
        label.text = TableManager.String(grade._name);

        label = transform.Find("Level").GetComponent<UILabel>();
        label.text = _designMonster._level.ToString();

        UISprite sprite = transform.Find("Attribute").Find("Icon").GetComponent<UISprite>();
        sprite.atlas = ResManager.GetAtlas(attribute._folder, attribute._atlas);
        sprite.spriteName = attribute._image;

        label = transform.Find("Camp").GetComponent<UILabel>();
        label.text = TableManager.String(campaign._name);
       
        Transform intimacy_root = transform.Find("Intimacy");       

        // Any nonzero _isBoss switches to the boss layout: it hides greeting, flee, catch and
        // intimacy, and fills in time, battle point and HP.
        if(_designMonster._isBoss != 0)
        {                      
            transform.Find("Greeting").gameObject.SetActive(false);
            transform.Find("Flee").gameObject.SetActive(false);            
            transform.Find("Catch").gameObject.SetActive(false);
            transform.Find("Boss").gameObject.SetActive(true);
            intimacy_root.gameObject.SetActive(false);

            label = transform.Find("Boss").Find("Time").Find("Label").GetComponent<UILabel>();
            // The remaining time is the world's limit minus the current UTC time shifted forward
            // nine hours. Below one minute, including a limit already passed, 0 is shown;
            // otherwise the fractional TotalMinutes is passed to the format string.
            TimeSpan ts = _world._findMonsterLimit - DateTime.UtcNow.AddHours(9);
            label.text = string.Format(TableManager.String(51303), ts.TotalMinutes < 1 ? 0 : ts.TotalMinutes);

            label = transform.Find("Boss").Find("BattlePoint").Find("Label").GetComponent<UILabel>();
            Monster mon = new Monster();
            mon._designId = _world._findMonsterId;
            // The label's own text is the format template, and the average stat of a Monster built
            // from the found id fills its placeholder.
            label.text = string.Format(label.text, mon.getAvgStatA());

            Int64 hp = _world._findMonsterHp;
            UISlider hp_slider = transform.Find("Boss").Find("Hp").Find("Slider").GetComponent<UISlider>();
            label = transform.Find("Boss").Find("Hp").Find("Label").GetComponent<UILabel>();
            // The maximum HP is the design HP times the HP_BALANCE config. For example, design HP
            // 1000, balance 10 and current HP 2500 give a slider value of 0.25 and the text "2,500
            // / 10,000".
            hp_slider.value = hp / (float)(_designMonster._hp * Convert.ToInt32(TableManager.Instance.GetGameConfig("HP_BALANCE")));            
            label.text = string.Format("{0:N0} / {1:N0}", hp, (_designMonster._hp * Convert.ToInt32(TableManager.Instance.GetGameConfig("HP_BALANCE"))) );
        }
        else
        {
            // 금지몬스터라면 도망가기 선택
            bool bForbiddenMonster = TableManager.Instance.CheckMonsterFallenEvent(_designMonster._index);
            
            // Forbidden monsters show Flee in place of Greeting; Catch is shown either way.
            transform.Find("Greeting").gameObject.SetActive(!bForbiddenMonster);
            transform.Find("Flee").gameObject.SetActive(bForbiddenMonster);
            
            transform.Find("Catch").gameObject.SetActive(true);
            transform.Find("Boss").gameObject.SetActive(false);
            transform.Find("AfterSkipButtons").gameObject.SetActive(false);
            
            intimacy_root.gameObject.SetActive(true);

            // 친밀도 텍스트

            int intimacy_id = TableManager.Instance.GetIntimacyID(world._worldId, world._intimacy);

            label = intimacy_root.Find("Desc").GetComponent<UILabel>();
            label.text = TableManager.Instance.GetIntimacyString(intimacy_id);

            // 친밀도 Num, Guage
            label = intimacy_root.Find("Label").GetComponent<UILabel>();
            UISlider slider = intimacy_root.Find("Guage").GetComponent<UISlider>();
            TableManager.Instance.ChangeIntimacyValue(world._worldId, world._intimacy, label, slider);

            // 계급별 스킵버튼
            DesignHonor HonorData = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            // The skip layout is used when the player's honor rank index is at least the monster's
            // _skipBattle value. For example, _skipBattle 3 and rank index 5 give skip buttons.
            // The plain buttons are hidden, and the AfterSkipButtons group shows the same
            // Greeting/Flee choice.
            if(_designMonster._skipBattle <= HonorData._index)
            {
                transform.Find("Greeting").gameObject.SetActive(false);
                transform.Find("Flee").gameObject.SetActive(false);
                transform.Find("Catch").gameObject.SetActive(false);
           
                var afterSkipBtn = transform.Find("AfterSkipButtons");
                afterSkipBtn.gameObject.SetActive(true);
                afterSkipBtn.Find("Greeting").gameObject.SetActive(!bForbiddenMonster);
                afterSkipBtn.Find("Flee").gameObject.SetActive(bForbiddenMonster);
            }
        }

        MonsterEventData data = null;
        // When the world has an event monster entry and its event group resolves, the card is
        // marked with that event.
        if(Global.Instance._GameData.GetEventMonsterData(world._worldId, out data))
        {
            DesignMonsterEventGroup eventData = null;
            if(TableManager.Instance.GetMonsterEventGroup(data._eventId, ref eventData))
            {
                monster_card.SetMonsterEvent(eventData, true);
            }
        }
        
        // The tutorial check runs only after the whole layout is built.
        Tutorial.CheckTutorial(DesignTutorial.Group.FindMonster, null);
    }
    
    /// <summary>
    /// Dispatches on the pressed button's GameObject name. Close, Greeting and Flee each close the
    /// popup; the other branches leave it open.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if(btn.gameObject.name.Equals("Close"))
        {
            var ws = SceneDirector.GetCurScene() as WorldScene;
            // The world's OpenEffect is scheduled 0.4 seconds later, and only when the current
            // scene is a WorldScene.
            if (ws != null) ws.GetWorldManager().Invoke("OpenEffect", 0.4f);
            
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if( btn.gameObject.name.Equals("Greeting") )
        {                        
            // Monsters with zero intimacy gain only show a message; the popup stays open and no
            // request is sent.
            if( _designMonster._intimacyPlus == 0 )
            {
                // 친밀도 획득 못하는 몬스터
                InstanceMsg.Instance.AddMsg(52908, InstanceMsg.Position.Top, 1);
                return;                
            }
            
            WWWGreetingExploreWorld www = WebConnector.Instance.Add<WWWGreetingExploreWorld>();
            www._inputParam._worldIdx = _world._idx;
            www._inputParam._worldId = _world._worldId;

            // Event ids are attached only when the world has an event monster; otherwise the
            // request goes without them.
            MonsterEventData data = null;
            if( Global.Instance._GameData.GetEventMonsterData(_world._worldId, out data) )
            {
                www._inputParam._monsterEventIdx = data._idx;
                www._inputParam._monsterEventId = data._eventId;
            }

            // The request is sent and the popup closed at once, without waiting for the server's
            // reply.
            www.Req();

            var ws = SceneDirector.GetCurScene() as WorldScene;
            if (ws != null) ws.GetWorldManager().Invoke("OpenEffect", 0.4f);

            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if( btn.gameObject.name.Equals("Catch") )
        {
            // 포획하기 or 계속해서 배틀하기
            // PopupSearchReportGreeting
            
            // 아이템 저장
            var popup = PopupManager.Instance.GetPopupScript<PopupSearchReportGreeting>(PopupManager.PopupType.SearchReportGreeting);
            // Greeting rewards are saved only if that report popup currently exists.
            if (null != popup)
            {
                popup.SaveGreetingRewardItem();
            }
            
            // The battle popup is shown first and initialised afterwards with the monster list,
            // the world id, the monster index and the design's capture battle skills.
            PopupBattle popupBattle = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle, Define.PopupAnimation.Open, true);
            
            List<int> monsterIdList = new List<int>();
            monsterIdList.Add(_designMonster._index);    // popup.InitPopup()에 [0]에는 몬스터 인덱스가 들어가야 한다.
            monsterIdList.AddRange(_designMonster._friendMonsterList);
            
            popupBattle.InitPopup(_world._worldId, monsterIdList, Battle.BattleType.Battle_Catch_Monster, 0, _designMonster._index, null, _designMonster._captureBattleSkillList);
        }
        else if( btn.gameObject.name.Equals("Fight") )
        {
            // 배틀하기 
            // PopupSearchReportGreeting
            
            // 아이템 저장
            var popup = PopupManager.Instance.GetPopupScript<PopupSearchReportGreeting>(PopupManager.PopupType.SearchReportGreeting);
            if (null != popup)
            {
                popup.SaveGreetingRewardItem();
            }
            
            PopupBattle popupBattle = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle, Define.PopupAnimation.Open, true);
            
            List<int> monsterIdList = new List<int>();
            monsterIdList.Add(_designMonster._index);
            monsterIdList.AddRange(_designMonster._friendMonsterList);
            
            popupBattle.InitPopup(_world._worldId, monsterIdList, Battle.BattleType.Battle_Catch_Monster, 0, _designMonster._index, null, _designMonster._captureBattleSkillList);
        }
        else if( btn.gameObject.name.Equals("GiveUp") )
        {
            Int64 AC = 0;
            
            int count = 0;
            // The calm-down cost is the count stored under key 1 of the needed fight items, times
            // BOSS_CALMDOWNVALUE. For example, count 4 and value 50 give 200. Without key 1 the
            // count stays 0, so the cost is 0.
            if( _designMonster._needFightItemList.ContainsKey(1) )
            {
                _designMonster._needFightItemList.TryGetValue(1, out count);
            }

            AC = count * int.Parse(TableManager.GameConfig("BOSS_CALMDOWNVALUE"));
  
            PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);            
            popup.InitPopup(PopupBuySell.eType.calmdownWorldBoss, AC, 1);
        }
        else if( btn.gameObject.name.Equals("SkipBattle") )
        {
            // Quick catch is refused with a message when isMonsterFull(0) reports the monster
            // storage as full.
            if(Global.Instance._GameData.isMonsterFull(0))
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53522), InstanceMsg.Position.Top, 1);
                return;
            }
            
            WWWQuickCatchMonster www = WebConnector.Instance.Add<WWWQuickCatchMonster>();
            
            // One entry is built for the found monster, with event ids added when the world has an
            // event monster.
            QuickCatchMonsterData data = new QuickCatchMonsterData();
            data._worldIdx = _world._idx;
            data._worldId = _world._worldId;
            data._monsterId = _world._findMonsterId;
            
            MonsterEventData eventData = null;
            if( Global.Instance._GameData.GetEventMonsterData(_world._worldId, out eventData) )
            {
                data._monsterEventIdx = eventData._idx;
                data._monsterEventId = eventData._eventId;
            }
            
            www._inputParam._catchMonsterDataList.Add(data);
            
            // The pressed button is handed to the request, and the popup stays open.
            www._reqButton = btn;
            www.Req();            
        }
        else if( btn.gameObject.name.Equals("Flee") )
        {            
            // Fleeing sends the world's index and id, then closes the popup without waiting for
            // the reply.
            WWWFleeExploreWorld www = WebConnector.Instance.Add<WWWFleeExploreWorld>();
            www._inputParam._worldIdx = _world._idx;
            www._inputParam._worldId = _world._worldId;
            www.Req();

            var ws = SceneDirector.GetCurScene() as WorldScene;
            if (ws != null) ws.GetWorldManager().Invoke("OpenEffect", 0.4f);
            
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
    }

    /// <summary>
    /// Sends the calm-down request for the world's found boss, using its boss index, the monster id
    /// and the world's index and id.
    /// </summary>
    public void OnGiveUp()
    {
        WWWCalmdownWorldBoss www = WebConnector.Instance.Add<WWWCalmdownWorldBoss>();
        www._inputParam._bossIdx = _world._findBossMonsterIdx;
        www._inputParam._bossId = _world._findMonsterId;
        www._inputParam._worldIdx = _world._idx;
        www._inputParam._worldId = _world._worldId;
        www.Req();
    }
}
