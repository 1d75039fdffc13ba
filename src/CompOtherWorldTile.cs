/*
 * Drives one tile of the other-world map. It builds child widgets (area name, defending monster
 * spine, guard post, fortress, sanctum card) from the inventory tile record and its design row,
 * and destroys them when the record no longer calls for them. Visibility is counted per collider:
 * TriggerEnter and TriggerExit raise or lower a counter, and the tile sprite's enabled flag is the
 * shown state that every refresh checks. InitArea must run before UpdateState does anything, and
 * UpdateWorldInfo reloads both records and then redraws. While shown, Update refreshes the
 * fortress countdown once per second and asks the server for sanctum totals at most once per
 * minute, and presses on the child widgets come back to WorldMessage by the pressed object's name.
 */
using System;
using UnityEngine;

public class CompOtherWorldTile : MonoBehaviour
{
    /// <summary>
    /// Prefabs are static, so they are loaded once and shared by every tile; Awake fills them only
    /// while the first is still null.
    /// </summary>
    public static GameObject _prefabTileInfo = null;        // 월드 지역 이름 정보
    public static GameObject _prefabMonsterInfo = null;     // 월드 몬스터 정보
    public static GameObject _prefabWatchHouseInfo = null;
    public static GameObject _prefabFortressInfo = null;
    public static GameObject _prefabSanctumCard = null;

    // 기본 인자
    private bool _initialize = false;
    /// <summary>
    /// Key used to look up both the inventory tile and its design row in UpdateWorldInfo; it is
    /// also sent with the sanctum close request.
    /// </summary>
    public int _tileID = 0;
    // 현재 상태
    private OtherWorldTile _otherWorldTile = null;
    private DesignOtherWorldTile _designOtherWorldTile = null;
    // 겉으로 보여지는 오브젝트
    private GameObject _tileInfo = null;
    private GameObject _monsterDefense = null;
    private GameObject _watchHouse = null;
    private GameObject _fortress = null;            // 파견지가 포진되어 있는 경우
    private GameObject _sanctum = null;             // 에센스를 생산하는 타일일 경우
    private UISprite _tileSprite = null;
    private GameObject _spineObject = null;
    private UILabel _fortLimitTime = null;      // 파견지 임시 보관이기 때문에 시간이 일정 시간을 넘어가면 NULL 처리
    // 생태계
    private int _colliderCount = 0;
    public int _curShowColliderCount = 0;       // 화면 상에 표시되어야 할 Collider 체크수

    private void Awake()
    {
        // Only the first prefab is checked, because all five are loaded together in this block.
        if (_prefabTileInfo == null)
        {
            _prefabTileInfo = ResManager.GetObject("OtherWorld/Prefab/", "Prefab_OtherWorldAreaName");
            _prefabMonsterInfo = ResManager.GetObject("OtherWorld/Prefab/", "Prefab_OtherWorldMonster");
            _prefabWatchHouseInfo = ResManager.GetObject("OtherWorld/Prefab/", "Prefab_OtherWorldWatchhouse");
            _prefabFortressInfo = ResManager.GetObject("OtherWorld/Prefab/", "Prefab_OtherWorldFortress");
            _prefabSanctumCard = ResManager.GetObject("OtherWorld/Prefab/", "Prefab_SanctumCard");
        }

        // The tile's own sprite doubles as the visibility flag: IsShow returns its enabled state,
        // and TriggerEnter and TriggerExit switch it.
        _tileSprite = gameObject.GetComponent<UISprite>();
    }

    /// <summary>
    /// Whole second of Time.time at the last once-per-second refresh; -1 means it has never run.
    /// </summary>
    private int _prevSeconds = -1;

    private void Update()
    {
        if (_initialize == false) return;

        if (IsShow() == false) return;

        // Spine visibility follows popups every frame, before the once-per-second throttle below.
        UpdateSearchSpinObj();
        // Truncates Time.time to whole seconds and goes on only when at least one second has
        // passed. For example, with a last value of 12, a time of 12.9 gives 12 and returns, while
        // 13.1 gives 13 and refreshes.
        if (_prevSeconds == -1 || 1 <= ((int)Math.Truncate(Time.time) - _prevSeconds))
            _prevSeconds = (int)Math.Truncate(Time.time);
        else
            return;

        // The fortress countdown and the sanctum request run at most once per second here;
        // UpdateCalcSanctum adds its own one-minute gate.
        UpdateFortTime();
        UpdateCalcSanctum();
    }

    public bool IsInitialize()
    {
        return _initialize;
    }

    public void InitArea()
    {
        // Routes presses on the tile itself to WorldMessage.
        SceneDirector.BuildButtonMessage(gameObject, this, "WorldMessage");
        // Set before UpdateWorldInfo, which would otherwise call InitArea again.
        _initialize = true;

        _tileInfo = NGUITools.AddChild(gameObject, _prefabTileInfo);
        _tileInfo.name = "TileInfo";

        UpdateWorldInfo();
    }

    /// <summary>
    /// Counts the tile's box colliders and reports whether any of them overlaps the scene's world
    /// trigger bounds. With no overlap, the shown counter is reset and the sprite is hidden, so the
    /// tile starts out of view.
    /// </summary>
    public bool InitIntersects()
    {
        BoxCollider[] boxColliders = transform.Find("Colliders").GetComponentsInChildren<BoxCollider>();
        _colliderCount = boxColliders.Length;

        bool initializeArea = false;
        foreach (BoxCollider boxCollider in boxColliders)
        {
            // Stops at the first overlapping collider; one is enough to count the tile as in view.
            if (OtherWorldScene._worldTriggerBounds.Intersects(boxCollider.bounds))
            {
                initializeArea = true;
                break;
            }
        }

        if (initializeArea == false)
        {
            // Zeroed first, so that TriggerExit's decrement clamps back to zero and disables the
            // sprite.
            _curShowColliderCount = 0;
            TriggerExit();      // 생태계 노드가 보이지 않는 경우 꺼준다.
        }

        return initializeArea;
    }

    public void UpdateWorldInfo()
    {
        // InitArea sets the flag and calls this method again, so the records are loaded in that
        // nested call and once more here.
        if (_initialize == false) InitArea();

        _otherWorldTile = Global.Instance.GetInventory().GetOtherWorldTile(_tileID);
        _designOtherWorldTile = TableManager.Instance.getOtherWorldTile(_tileID);

        UpdateState();
    }

    /// <summary>
    /// Redraws the tile from the cached records. It hides the object when the tile record is
    /// missing and returns early for city tiles and tiles out of view. Otherwise it sets the name
    /// and, when no defending monster is shown, handles the guard post, fortress and sanctum
    /// widgets, each created on first need and destroyed when no longer needed.
    /// </summary>
    public void UpdateState()
    {
        UILabel label = null;
        UISprite sprite = null;

        if (_initialize == false) return;

        if (_otherWorldTile == null)
        {
            // No inventory record for this tile means the object is deactivated.
            gameObject.SetActive(false);
            return;
        }

        // Tiles out of view keep their old widgets; TriggerEnter calls this again when the tile
        // comes into view.
        if (IsShow() == false) return;

        gameObject.SetActive(true);

        // City tiles get no area name and no overlay widgets.
        if (_designOtherWorldTile._tileType == DesignOtherWorldTile.TileType.City)
            return;

        // 일반 타일 정보
        label = _tileInfo.transform.Find("Normal").Find("Name").GetComponent<UILabel>();
        // A name id of zero or less leaves the label empty instead of looking up a string.
        if (_designOtherWorldTile._name > 0)
            label.text = TableManager.String(_designOtherWorldTile._name);
        else
            label.text = string.Empty;

        // 방어몬스터
        if (_designOtherWorldTile._defenseMonsterList.Count > 0)
        {
            // Only state 2 shows the defending monster; any other state removes the monster
            // widget.
            if (_otherWorldTile._state == 2)
            {
                // Only the first entry of the defense list is drawn.
                DesignMonster designMonster = TableManager.Instance.GetMonster(_designOtherWorldTile._defenseMonsterList[0]);
                if (designMonster != null)
                {
                    // Created once and reused; later calls only re-initialise the spine.
                    if (_monsterDefense == null)
                    {
                        _monsterDefense = NGUITools.AddChild(gameObject, _prefabMonsterInfo);
                        _monsterDefense.name = "MonsterObj";
                        _spineObject = NGUITools.AddChild(_monsterDefense.transform.Find("SpinePosition").gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
                        _spineObject.name = "SpineObj";
                        SceneDirector.BuildButtonMessage(_monsterDefense, this, "WorldMessage");
                    }

                    UIWidget monsterBase = _monsterDefense.transform.Find("Monster").GetComponent<UISprite>();

                    ObjectSpine spine = _spineObject.GetComponent<ObjectSpine>();
                    spine.Init(designMonster._spineFolder, designMonster._spineData, ObjectSpine.Animation.idle, monsterBase);
                    spine.SetRenderQValue(2);
                    // Non-boss monsters are scaled to 158 and bosses to 300.
                    if(designMonster._isBoss == 0)
                        spine.SetScaleSquare(158);
                    else
                        spine.SetScaleSquare(300);
                }
                else
                {
                    Log.Normal(string.Format("[Error] CompOtherWorldTile - UpdateState() - not exist monster {0}", _designOtherWorldTile._defenseMonsterList[0]));
                }
            }
            else
            {
                // The spine reference is dropped along with its parent, so UpdateSearchSpinObj
                // stops touching it.
                _spineObject = null;
                Util.SafeDestroy(ref _monsterDefense);
            }
        }

        // While a defending monster is shown, the guard post, fortress and sanctum blocks are
        // skipped, so existing widgets are neither built nor destroyed.
        if (_monsterDefense == null)
        {
            // [일반지역] 감시초소
            if (_designOtherWorldTile._tileType == DesignOtherWorldTile.TileType.GuardPost)
            {
                GuardPost guardPost = Global.Instance.GetInventory().GetGuardPost(_otherWorldTile._guardpostIdx);
                if (guardPost != null)
                {
                    if (_watchHouse == null)
                    {
                        _watchHouse = NGUITools.AddChild(gameObject, _prefabWatchHouseInfo);
                        _watchHouse.name = "GuardPostObj";
                        SceneDirector.BuildButtonMessage(_watchHouse, this, "WorldMessage");
                    }

                    DesignGuardPost designGuardPost = guardPost.GetDesignGuardPost();

                    sprite = _watchHouse.transform.Find("Watchhouse").GetComponent<UISprite>();
                    sprite.atlas = ResManager.GetAtlas(designGuardPost._folder, designGuardPost._atlas);
                    sprite.spriteName = designGuardPost._image;

                    label = _watchHouse.transform.Find("Name").GetComponent<UILabel>();
                    label.text = string.Format("Lv{0}. {1}", guardPost._guardpostLevel, TableManager.String(designGuardPost._name));

                    // A character index above zero turns on the effect child.
                    if (guardPost._charIdx > 0)
                        _watchHouse.transform.Find("effect").gameObject.SetActive(true);

                    // 월드별 튜토리얼이 끝나면 실행한다.
                    DesignTutorial.Group t_id = (DesignTutorial.Group)(500 + _otherWorldTile._worldId);
                    // The world's tutorial group is 500 plus the world id. The touch hint is shown
                    // once that group is complete and the watch-house touch tutorial is not.
                    if (Tutorial.IsTutorialComplete(t_id) == true && Tutorial.IsTutorialComplete(DesignTutorial.Group.TouchWatchHouse) == false)
                        ShowTouchTutorial(true);
                }
                else
                {
                    // A guard-post tile whose guard post is missing from the inventory loses its
                    // widget, and the index is logged.
                    Util.SafeDestroy(ref _watchHouse);
                    Log.Normal(string.Format("[Error] CompOtherWorldTile - UpdateState() - not exist guardpost {0}", _otherWorldTile._guardpostIdx));
                }
            }
            else
            {
                Util.SafeDestroy(ref _watchHouse);
            }

            // 파견지(요새)
            if (_otherWorldTile._fortIdx > 0)
            {
                // A remaining time under one millisecond clears the fort index and id on the
                // shared tile record, so the next check falls into the destroy branch.
                TimeSpan fortRemain = _otherWorldTile._fortRemain;
                if (fortRemain.TotalMilliseconds < 1)
                {
                    _otherWorldTile._fortIdx = 0;
                    _otherWorldTile._fortId = 0;
                }
                
                if (_otherWorldTile._fortIdx > 0)
                {
                    FortressData fortressData = Global.Instance.GetInventory().GetFortress(_otherWorldTile._fortIdx);
                    if( _fortress == null )
                    {
                        _fortress = NGUITools.AddChild(gameObject, _prefabFortressInfo);
                        _fortress.name = "FortressObj";
                        SceneDirector.BuildButtonMessage(_fortress, this, "WorldMessage");
                    }

                    DesignFort designFort = TableManager.Instance.getFort(_otherWorldTile._fortId);

                    sprite = _fortress.transform.Find("Fortress").GetComponent<UISprite>();
                    sprite.atlas = ResManager.GetAtlas(designFort._folder, designFort._atlas);
                    sprite.spriteName = designFort._image;

                    label = _fortress.transform.Find("Name").GetComponent<UILabel>();
                    label.text = string.Format("{0} Stage {1}", TableManager.String(designFort._name), fortressData._stageLevel);

                    // Cached so the once-per-second Update can refresh the countdown without
                    // searching the hierarchy.
                    _fortLimitTime = _fortress.transform.Find("LimitTime").GetComponent<UILabel>();

                    // Draws the countdown at once instead of waiting for the next tick.
                    UpdateFortTime();
                    UpdateFortSiegeState(_fortress.transform, fortressData);
                }
                else
                {
                    // Clearing the label reference makes UpdateFortTime return early.
                    _fortLimitTime = null;
                    Util.SafeDestroy(ref _fortress);
                }
            }
            else
            {
                _fortLimitTime = null;
                Util.SafeDestroy(ref _fortress);
            }

            // 에테르 구역 건물 정보
            if (_otherWorldTile._newEssenceIdx > 0)
            {
                NewEssenceData newEssenceData = Global.Instance.GetInventory().GetNewEssence(_otherWorldTile._newEssenceIdx);
                if (newEssenceData != null)
                {
                    if (_sanctum == null)
                    {
                        _sanctum = NGUITools.AddChild(gameObject, _prefabSanctumCard);
                        _sanctum.name = "SanctumObj";
                        SceneDirector.BuildButtonMessage(_sanctum, this, "WorldMessage");
                    }
                    DesignNewEssenceProduction designNewEssenceProduction = TableManager.Instance.getNewEssenceProduction(newEssenceData._essenceId);
                    label = _sanctum.transform.Find("Name").GetComponent<UILabel>();
                    label.text = TableManager.String(designNewEssenceProduction._name);
                    label = _sanctum.transform.Find("LV").GetComponent<UILabel>();
                    label.text = designNewEssenceProduction._level.ToString();
                    AnimationSequence Anim = _sanctum.transform.Find("Sanctum/axis").gameObject.AddComponent<AnimationSequence>();
                    Anim.PlaySequence(designNewEssenceProduction._animation);

                    sprite = _sanctum.transform.Find("JobIcon").GetComponent<UISprite>();
                    // The stat type picks the job icon; any other value leaves the previous sprite
                    // name.
                    NewEssenceData.StatType type = (NewEssenceData.StatType)newEssenceData._needStatType;
                    if (type == NewEssenceData.StatType.Excavate)
                        sprite.spriteName = "jobicon-excavate";
                    else if (type == NewEssenceData.StatType.Produce)
                        sprite.spriteName = "jobicon-manage";
                    else if (type == NewEssenceData.StatType.Transport)
                        sprite.spriteName = "jobicon-labor";

                    DesignItem designItem = TableManager.Instance.GetDesignItem(newEssenceData._makeItemType);
                    Transform rewardTouch = _sanctum.transform.Find("RewardTouch");
                    // Reward state is per user: the current user's entry decides whether the
                    // collect and no-reward buttons show.
                    NewEssenceUser user = newEssenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
                    if (user != null)
                    {
                        // The collect button appears only when the user has essence waiting.
                        rewardTouch.gameObject.SetActive(user._getEssence > 0);
                        sprite = rewardTouch.Find("Icon").GetComponent<UISprite>();
                        sprite.atlas = ResManager.GetAtlas(designItem._folder, designItem._atlas);
                        sprite.spriteName = designItem._image;

                        Transform noReward = _sanctum.transform.Find("NoReward");
                        // The no-reward button shows when the user has nothing to collect and the
                        // make count equals the design's make count. For example, 0 waiting with
                        // 10 of 10 made shows it, and 0 waiting with 9 of 10 hides it.
                        bool model1 = user._getEssence == 0 && newEssenceData._makeCount == designNewEssenceProduction._makeCount;
                        noReward.gameObject.SetActive(model1);
                    }
                    else
                    {
                        // With no entry for this user, both buttons are hidden.
                        rewardTouch.gameObject.SetActive(false);
                        Transform noReward = _sanctum.transform.Find("NoReward");
                        noReward.gameObject.SetActive(false);
                    }
                }
                else
                {
                    Util.SafeDestroy(ref _sanctum);
                }
            }
            else
            {
                Util.SafeDestroy(ref _sanctum);
            }
        }
    }

    /// <summary>
    /// 팝업이 띄워졌을 시점에 Search Spine Hide처리.
    /// </summary>
    private void UpdateSearchSpinObj()
    {
        if (_spineObject == null) return;
        bool isPopupActivated = PopupManager.Instance.CheckOpenPopup(PopupManager.PopupType.None);
        // The active state is changed only when it differs from what the popup state calls for, so
        // repeated frames do no work.
        if (_spineObject.activeInHierarchy == true && isPopupActivated == true)
            _spineObject.SetActive(false);
        else if (_spineObject.activeInHierarchy == false && isPopupActivated == false)
            _spineObject.SetActive(true);
    }

    /// <summary>
    /// Shows the fortress's remaining time as hours:minutes and tears the fortress down once the
    /// time runs out. It is called from UpdateState and once per second from Update, and returns
    /// early until a fortress label exists.
    /// </summary>
    public void UpdateFortTime()
    {
        if (_initialize == false) return;
        if (_otherWorldTile == null) return;

        if (_fortLimitTime == null) return;
        if (_otherWorldTile._fortIdx == 0) return;

        TimeSpan fortRemain = _otherWorldTile._fortRemain;
        // On expiry, the fort is cleared on the tile record, the widget is destroyed, and the
        // fortress popup and both battle popups are closed.
        if (fortRemain.TotalMilliseconds < 1)
        {
            _otherWorldTile._fortIdx = 0;
            _otherWorldTile._fortId = 0;

            _fortLimitTime = null;
            Util.SafeDestroy(ref _fortress);            // Destroy > _fortress
            PopupManager.Instance.Close(PopupManager.PopupType.Fortress, Define.PopupAnimation.Close);
            PopupManager.Instance.Close(PopupManager.PopupType.OtherWorldBattle, Define.PopupAnimation.Close);
            PopupManager.Instance.Close(PopupManager.PopupType.OtherWorldBattle_Boss, Define.PopupAnimation.Close);
            return;
        }

        // Only Hours and Minutes are shown, so days are dropped: 1 day 2 h 5 min displays 02:05,
        // and 45 seconds displays 00:00.
        _fortLimitTime.text = string.Format("{0:00}:{1:00}", fortRemain.Hours, fortRemain.Minutes);
    }

    /// <summary>
    /// Shows the alert child while the fortress data reports a siege.
    /// </summary>
    public void UpdateFortSiegeState(Transform fortForm, FortressData fortressData)
    {
        fortForm.Find("CatchMonsterUI").gameObject.SetActive(fortressData._isSiege);        // 괴물 포획 Alert UI
    }

    /// <summary>
    /// Called once per collider that enters. The count is capped at the collider total, so repeated
    /// enters cannot overrun it.
    /// </summary>
    public void TriggerEnter()
    {
        _curShowColliderCount++;
        if (_curShowColliderCount > _colliderCount)
            _curShowColliderCount = _colliderCount;

        // Acts only on the change from hidden to shown. The first show initialises the tile, and
        // later shows redraw it, because UpdateState skipped any changes while the tile was
        // hidden.
        if (_curShowColliderCount >= 1 && _tileSprite.enabled == false)
        {
            _tileSprite.enabled = true;
            if (_initialize == false) InitArea();
            else UpdateState();
        }
    }
    public void TriggerExit()
    {
        // Clamped at zero, so extra exits such as the one from InitIntersects never push the count
        // negative. The sprite is hidden once no collider is in view.
        _curShowColliderCount--;
        if (_curShowColliderCount < 0) _curShowColliderCount = 0;

        if (_curShowColliderCount <= 0 && _tileSprite.enabled == true)
            _tileSprite.enabled = false;
    }

    public bool IsShow()
    {
        // Before Awake has found the sprite, the tile counts as hidden.
        if (_tileSprite == null) return false;
        return _tileSprite.enabled;
    }

    /// <summary>
    /// Dispatches presses from the tile and its child widgets by the pressed object's name; names
    /// not listed do nothing.
    /// </summary>
    public void WorldMessage(UIButton btn)
    {
        // Monster opens the battle popup for this tile.
        if (btn.gameObject.name.Equals("Monster"))
        {
            PopupOtherWorldBattle popup = PopupManager.Instance.Show<PopupOtherWorldBattle>(PopupManager.PopupType.OtherWorldBattle, Define.PopupAnimation.Open, true);
            popup.InitPopup(Battle.BattleType.Battle_Other_Open_Region, _tileID, null, null);
        }
        else if (btn.gameObject.name.Equals("Watchhouse"))
        {
            // 해당 구역에 거점구역 튜토리얼 텍스트 완료가 나오기 전까지 거점 선택 불가능
            if (Tutorial.IsTutorialComplete(DesignTutorial.Group.TouchOtherWorldTown) == false) 
                return;
            
            PopupWatchHouse popup = PopupManager.Instance.Show<PopupWatchHouse>(PopupManager.PopupType.WatchHouse, Define.PopupAnimation.Open, true);
            popup.InitPopup(_otherWorldTile);
        }
        else if (btn.gameObject.name.Equals("Fortress"))
        {
            PopupFortress popupFortress = PopupManager.Instance.Show<PopupFortress>(PopupManager.PopupType.Fortress, Define.PopupAnimation.Open, true);
            popupFortress.InitPopup(_otherWorldTile._fortIdx);
        }
        else if (btn.gameObject.name.Equals("Sanctum"))
        {
            // Sanctum asks the server for details; the request keeps the button and shows an
            // indicator.
            WWWGetNewEssenceDetail www = WebConnector.Instance.Add<WWWGetNewEssenceDetail>();
            www._inputParam._newEssenceIdx = _otherWorldTile._newEssenceIdx;
            www._inputParam._newEssenceId = _otherWorldTile._newEssenceId;
            www._reqButton = btn;
            www.isCreateIndicator = true;
            www.Req();
		}
        else if (btn.gameObject.name.Equals("RewardTouch"))		// 좌클릭이미지 클릭시.
        {
            NewEssenceData newEssenceData = Global.Instance.GetInventory().GetNewEssence(_otherWorldTile._newEssenceIdx);
            // Collecting requires the sanctum to still be in the inventory.
            if (newEssenceData == null) return;
			WWWGetNewEssenceProduction www = WebConnector.Instance.Add<WWWGetNewEssenceProduction>();
            www._inputParam._worldId = Global.Instance._GameData._otherWorldID;
            www._inputParam._newEssenceIdx = _otherWorldTile._newEssenceIdx;
            www._inputParam._newEssenceId = _otherWorldTile._newEssenceId;
            www._reqButton = btn;
            www.Req();
		}
        else if (btn.gameObject.name.Equals("NoReward"))		// 우클릭이미지 클릭시.
        {
            NewEssenceData newEssenceData = Global.Instance.GetInventory().GetNewEssence(_otherWorldTile._newEssenceIdx);
            // Closing also requires the sanctum in the inventory.
            if (newEssenceData == null) return;

            // When the item inventory is full, a message is shown and no close request is sent.
            if(Global.Instance._GameData.isItemFull(0))
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(55702), InstanceMsg.Position.Center, 1.0f);
                return;
            }

			WWWCloseNewEssence www = WebConnector.Instance.Add<WWWCloseNewEssence>();
            www._inputParam._worldId = Global.Instance._GameData._otherWorldID;
            www._inputParam._cityId = Global.Instance._GameData._otherWorldCityID;
            www._inputParam._newEssenceIdx = newEssenceData._idx;
            www._inputParam._newEssenceId = newEssenceData._essenceId;
            www._inputParam._tileId = _tileID;
            // The tile index comes from a fresh inventory lookup rather than the cached record.
            OtherWorldTile otherWorldTile = Global.Instance.GetInventory().GetOtherWorldTile(_tileID);
            www._inputParam._tileIdx = otherWorldTile._idx;
            www._reqButton = btn;
            www.Req();
        }
    }

    public DesignOtherWorldTile GetDesignOtherWorldTile()
    {
        return _designOtherWorldTile;
    }

    public UISprite GetTileSprite()
    {
        return _tileSprite;
    }

    /// <summary>
    /// 몬스터 죽음 이펙트 재생.
    /// </summary>
    public void OpenRegionEffect()
    {
        // An existing DeathObj child stops a second one from being added.
        if (transform.Find("DeathObj") != null) return;
        
        // Tiles without a defending monster have nothing to play.
        if (_designOtherWorldTile._defenseMonsterList.Count < 1) return;

        DesignMonster designMonster = TableManager.Instance.GetMonster(_designOtherWorldTile._defenseMonsterList[0]);
        if (designMonster != null)
        {
            GameObject death = NGUITools.AddChild(gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
            death.name = "DeathObj";
            ObjectSpine spine = death.GetComponent<ObjectSpine>();
            // The death spine is sized against the tile sprite rather than the monster widget,
            // with unit scale.
            spine.Init(designMonster._spineFolder, designMonster._spineData, ObjectSpine.Animation.idle, _tileSprite);
            spine.SetRenderQValue(3);
            spine.transform.localScale = Vector3.one;
            spine.SetDeathAutoDestroy(false);
        }
    }

    public void ShowTouchTutorial(bool isShow)
    {
        // Nothing to do until the guard post widget exists.
        if (_watchHouse == null) return;

        _watchHouse.transform.Find("Tutorial").gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Animation end callback: reloads both records and redraws the tile.
    /// </summary>
    public void EndOpenEffect(GameObject obj)
    {
        UpdateWorldInfo();
    }

    /// <summary>
    /// Whole second of the last sanctum request; -1 means none has been sent yet.
    /// </summary>
    private int _prevSeconds_EssenceGet = -1;
    
    /// <summary>
    /// 징수, 생산량 정보 갱신하기.
    /// 일정시간 주기(1분)마다 서버에 요청한다.
    /// </summary>
    public void UpdateCalcSanctum()
    {
        // While Global.Instance._is53591 is set, no request is sent.
        if (Global.Instance._is53591) return;
        
        // A tile lacking either the sanctum index or id loses its sanctum widget and sends no
        // request.
        if (_otherWorldTile._newEssenceIdx == 0 || _otherWorldTile._newEssenceId == 0)
        {
            Util.SafeDestroy(ref _sanctum);
            return;
        }

        bool isDetail = false;
        
        if (isDetail == false)
        {
            // Same truncation as Update, but with a 60-second gap: after a send at 100, the next
            // send happens at 160 or later.
            if (_prevSeconds_EssenceGet == -1 || 60 <= ((int)Math.Truncate(Time.time) - _prevSeconds_EssenceGet))
                _prevSeconds_EssenceGet = (int)Math.Truncate(Time.time);
            else
                return;
        }

        PopupSanctum popupSanctum = PopupManager.Instance.GetPopupScript<PopupSanctum>(PopupManager.PopupType.Sanctum);

        WWWCalcNewEssence www = WebConnector.Instance.Add<WWWCalcNewEssence>();
        www._inputParam._newEssenceIdx = _otherWorldTile._newEssenceIdx;
        www._inputParam._newEssenceId = _otherWorldTile._newEssenceId;
        www._inputParam._worldId = Global.Instance._GameData._otherWorldID;
        www._inputParam._cityId = Global.Instance._GameData._otherWorldCityID;
        // Detail data is requested only when the sanctum popup is open on this same sanctum.
        www._inputParam._isDetailData = popupSanctum != null && popupSanctum._sanctumIdx == _otherWorldTile._newEssenceIdx;
        www.Req();
    }

    #region Animation
    /// <summary>
    /// 에테르 생산 보상 나타나기	
    /// </summary>
    /// <param name="itemID"></param>
    /// <param name="count"></param>
    public void AddNewEssenceProduction(int itemID, long count)
    {
        // The reward pop-up needs the tile to be initialised, shown and holding a sanctum widget.
        if (_initialize == false) return;

        if (IsShow() == false) return;

        if (_otherWorldTile == null) return;

        if (_sanctum == null) return;

        Transform rewardPosition = _sanctum.transform.Find("RewardPosition");
        // Any earlier reward objects under the anchor are removed first.
        Util.RemoveChild(rewardPosition, true);
        DesignItem designItem = TableManager.Instance.GetDesignItem(itemID);
        GameObject item = NGUITools.AddChild(rewardPosition.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ExpeditionVisitorReward"));
        // Setting the parent keeps the world position, so the item stays at the anchor's spot but
        // now belongs to the tile.
        item.transform.parent = transform;
        UISprite sprite = item.transform.Find("Reward").Find("Icon").GetComponent<UISprite>();
        sprite.atlas = ResManager.GetAtlas(designItem._folder, designItem._atlas);
        sprite.spriteName = designItem._image;
        UILabel label = item.transform.Find("Reward").Find("Label").GetComponent<UILabel>();
        // The count is cast to int and formatted with group separators; for example, 12500 shows
        // +12,500.
        label.text = string.Format("+{0:N0}", (int)count);
        AnimationSequence Anim = item.transform.Find("Reward").gameObject.AddComponent<AnimationSequence>();
        // EndAni runs when the sequence ends.
        Anim.PlaySequence("Ani_ExpeditionVisitorReward", 0.1f, EndAni);
    }

    void EndAni(GameObject obj)
    {
        // Receives the animated Reward child and destroys its parent, which is the whole reward
        // object.
        Destroy(obj.transform.parent.gameObject);
    }
    #endregion
}
