using UnityEngine;
using System;

public class BaseCard : MonoBehaviour
{
    /// <summary>
    /// The Character_Size, Monster_Size and Item_Size markers split the enum into groups; new
    /// members must go inside the right group for range checks to keep working.
    /// </summary>
    public enum CardType
    {
        /// <summary>
        /// 준비 안됨. 타입을 수정하라.
        /// </summary>
        Card_None,  // 타입을 정확히 입력하면 할당 됩니다.

        Character_Normal,                       // 기본카드.
        Character_FastSearch_SelectItem,        // 빠른 탐색 캐릭터 선택시.
        Character_Search_SelectItem,            // 탐색 캐릭터 선택시.
        Character_Search_Result,                // 탐색시 나오는 캐릭터 결과.
        Character_Search_Information,           // 탐색 정보시
        Character_Battle_Selected,              // 전투 캐릭터 결정.
        Character_Battle_SelectItem,            // 전투 캐릭터 선택시.
        Character_BattleScene,                  // 전투씬에서는 사용하지 않는다. 전투자는 Character_Normal   // 기본카드 전투시. 2015년 5월 19일 사용 안함. Character_Normal로 통합 함.
        Character_Dungeon_Selected,             // 던전배치 캐릭터 결정.
        Character_Dungeon_SelectItem,           // 던전 캐릭터 선택시.
        Character_Town_Selected,                // 마을배치 캐릭터 결정.
        Character_Town_SelectItem,              // 마을 캐릭터 선택시.
        Character_Pub,                          // 펍시 캐릭터?
        Character_Inventory_Selected,           // 인벤토리 캐릭터 결정.
        Character_Inventory_SelectItem,         // 인벤토리 캐릭터 선택.
        Character_Inventory_Leader_SelectItem,  // 파티장 선택.
        Character_Sell_Selected,                // 캐릭터 판매 캐릭터 결정.
        Character_Sell_SelectItem,              // 캐릭터 판매 캐릭터 선택.
        Character_Combine_Seleted,              // 캐릭터 조합 결정 
        Character_Combine_SelectItem,           // 캐릭터 조합 선택.
        Character_Upgrade,                      // 캐릭터 강화.
        Character_Promotion,                    // 캐릭터 승급. - 아직 미사용. 강화서 대용
        Character_Gacha,                        // 캐릭터 가챠
        Character_Equip_Selected,               // 캐릭터 장착 결정.
        Character_Enchant_Selected,              // 캐릭터 아이템 강화.
        Character_Enchant_SelectItem,
        Character_Essence_Occupy_Selected,         // 캐릭터 핵(보더측) 점령/해제 결정.
        Character_Essence_Occupy_SelectItem,       // 캐릭터 핵(보더측) 점령/해제 선택.
        Character_Essence_Selected,             // 캐릭터 핵(보더측) 결정.
        Character_Essence_SelectItem,           // 캐릭터 핵(보더측) 선택.
        Character_ChooseGet,
        Character_ItemUpgrade_SelectItem,      
        Character_Camp_Selected,                // 야영지 선택.
        Character_Camp_SelectItem,              // 야영지 선택.
        Character_WatchHouse_Selected,          // 망루 선택
        Character_WatchHouse_SelectItem,        // 망루 선택
        Character_Registration_Selected,        // 계약 선택
        Character_Registration_SelectItem,      // 계약 선택
        Character_Registration_BattleSelected,  // 계약 횃불병선택
        Character_Registration_BattleSelectItem,// 계약 횃불병선택
        Character_Sacntum_Selected,             // 신성 선택
        Character_Sacntum_SelectItem,           // 신성 선택
        Character_Suppressor_Selected,          // 억제인 선택
        Character_Suppressor_SelectItem,        // 억제인 선택
        Character_AgitFacility_Selected,        // 아지트시설 적용 선택
        Character_AgitFacility_SelectItem,      // 아지트시설 적용 선택
        Character_HonorVestiture_Stuff_Selected,
        Character_HonorVestiture_Stuff_SelectItem,

        Character_Size,

        Monster_Normal,                         // 기본카드.
        Monster_DefenseRegion,                  // 몬스터 연구 카드.
        Monster_DugeonOccupy,                   // 몬스터 던전점령 카드.
        Monster_Battle_EnemyMonster,            // 전투 적 몬스터결정.
        Monster_BattleScene,                    // 전투씬에서는 사용하지 않는다. 전투자는 Character_Normal  // 전투씬 배치 몬스터.
        Monster_Battle_Ready,                   // 셋업준비시 배치 몬스터.
        Monster_Catch,                          // 몬스터 포획 카드.
        Monster_Dungeon,                        // 몬스터 던전설정.
        Monster_Dungeon_Selected,               // 던전배치 몬스터 결정.
        Monster_Dungeon_SelectItem,             // 던전 몬스터 선택시
        Monster_Dungeon_VisitorInfo,            // 진행중인 던전 임시배치 몬스터 카드
        Monster_DungeonList_Selected,           // 던전 몬스터 리스트 선택.
        Monster_Inventory_Selected,             // 인벤토리 몬스터 결정.
        Monster_Inventory_SelectItem,           // 인벤토리 몬스터 선택.
        Monster_Inventory_SelectItem_Condition, // 인벤토리 몬스터 선택(던전 몬스터)
        Monster_Sell_Selected,                  // 몬스터 판매.
        Monster_Sell_SelectItem,                // 몬스터 판매 선택.
        Monster_Duegon_Attack,                  // 몬스터 던전 방어 카드
        Monster_Expedition_Duegon,              // 원정에서 셋업중인 던전정보.
        Monster_BossKill,                       // 몬스터 보스 토벌 카드
        Monster_SearchDrop,                     // 몬스터 플랑드르탐색 카드
        Monster_Enchant_Selected,               // 던전 점령시 적몬스터
        Monster_Enchant_SelectItem,                     // 던전 결과 카드.
        Monster_Essence_Occupy_Selected,        // 핵 점령시 적 몬스터.
        Monster_Essence_Occupy_SelectItem,      // 핵 결과 카드.
        Monster_Essence_Selected,               // 던전 핵 비우기 선택시.
        Monster_Essence_SelectItem,             // 핵 비우기/강화할 몬스터 선택.
        Monster_ChooseGet,
        Monster_Battle_HpMonster,       
        Monster_HonorVestiture_Stuff_Selected,
        Monster_HonorVestiture_Stuff_SelectItem,

        Monster_Size,

        Item_Normal,                            // 기본카드.
        Item_Sell_Selected,                     // 아이템 판매.
        Item_Sell_SelectItem,                   // 아이템 판매 선택.
        Item_Inventory_Selected,                // 아이템 변경 결정.
        Item_Inventory_SelectItem,              // 아이템 변경 선택.
        Item_Check_Condition,                   // 아직 미사용된 컨디션.
        Item_Character_Inventory,               // 캐릭터 상세보기 아이템.
        Item_Character_Inventory_ToolTip,       // 캐릭터 상세보기 아이템 툴팁.
        Item_Explore,                           // 탐색 아이템카드
        Item_ExploreReward,                     // 탐색 결과 아이템카드
        Item_Expedition_Reward,                 // 원정 결과 아이템카드
        Item_EquipIventory_SelectItem,          // 장착인벤토리 선택.
        Item_Reward,                            // 보상 결과 카드.
        Item_Dungeon,                           // 던전진행시보상아이템카드
        Item_DungeonOccupy,                     // 던전점령에 사용하는 아이템
        Item_Facility,                          // 시설 결과 카드.     
        Item_Auction_Sell,                      // 경매장 카드.
        Item_Auction_Sell_BUY,                  // 경매장 구입.
        Item_mail,                              // 우편함.
        Item_SearchDrop,                        // 플랑드르 탐색 결과 드롭템.
        Item_Report,                            // 조사 드롭템
        Item_BossDrop,                          // 보스토벌 드롭템
        Item_Shop_ETC,                          // 상점보이는 상품템 표시용.
        Item_Shop_Image,                        // 상점보이는 상품 이미지표시용.
        Item_Upgrade,
        Item_Enchant,
        Item_Upgrade_Select,                    // 아이템 강화 선택.
        Item_RandomboxDrop,                     // 혼돈의상자 드롭 아이템.
        Item_TradeCenter,                       // 교역소 발송 아이템 리스트
        Item_AlchemySelectItem,                 // 연금술 재룔아이템선택.
        Item_AgitSupportSelectItem,             // 아지트 보조아이템선택.
        Item_GeneralStore,                      // 잡화점 보이는 상품템 표시   
        Item_Invite_Sanctum,
        Item_HotTime,

        Item_Size,

        Skill_Normal,                           // 기본 스킬카드
        Skill_CharacterInfo,                    // 캐릭터 정보 카드
        Skill_Lord,                             // 영주 스킬

        Card_Size,
    }


    public delegate void CardValidDelegate();

    protected CardType _cardType;               // 카드 타입.

    protected UIButton _btn;                    // 카드 선택 버튼.
    private Vector3 _initVec = Vector3.zero;    // 카드 누르고 있을때 움직이는지 체크.
    protected float _pressTime = 0.0f;          // 누르고 있는 시간.
    /// <summary>
    /// Hold time in seconds before the enlarged-card effect is allowed.
    /// </summary>
    private float _validDuplicateTime = 0.30f;    // 유효 체크 시간 ( 커진 카드 효과 사용 여부 )
    /// <summary>
    /// The default tooltip delay is near zero, so a tooltip opens almost at once; setCard raises it
    /// to 0.65 or 0.8 for some types.
    /// </summary>
    private float _validToolTipTime = 0.001f;   // 유효 체크 시간 ( 카드 정보 보기 )
    protected bool _isPressed;                  // 눌림 체크.
    protected bool _isDetail;                   // 상세정보 보기 체크.

    public BaseObject _data;                    // 다양한 오브젝트 입력.(캐릭터, 몬스터, 아이템, 스킬?)
    public BaseCardToolTip _toolTipScript;      // 툴팁 정보
    public ObjectList _ownerList;               // 카드의 속한 상위 리스트 정보.

    public bool _validDuplicateCheck;       // 유효 카드 확대 체크 한번만 확대.
    public bool _validToolTipCheck;             // 유효 툴팁 보여주기 체크 한번만 확대.

    public CardValidDelegate _cardValidDelegate = null; // 툴팁 보여주기전 체크하는 딜리게이트.

    private bool _validDuplicate;                       // 유효 카드 확대.
    private bool _validToolTip;                 // 유효 툴팁 보여주기.

    // Use this for initialization
    void Awake()
    {
        _btn = gameObject.GetComponent<UIButton>();
    }

    // Update is called once per frame
    public void Update()
    {
        if (_isPressed)
        {
            _pressTime += Time.deltaTime;

            if (Input.touchCount > 0 )
            {
                updatePosition(Input.GetTouch(0).position);
            }
        }
        else
        {
            _pressTime = 0.0f;
        }

        // _validDuplicate stays true while held; the check flag is set only when movement is
        // detected or by outside code.
        if (_pressTime >= _validDuplicateTime)
        {
            if (!_validDuplicateCheck)
            {
                _validDuplicate = true;
            }
        }
        else
        {
            _validDuplicate = false;
        }

        if (_pressTime >= _validToolTipTime)
        {
            if (!_validToolTipCheck)
            {
                // When a delegate is set, the built-in tooltip is skipped and the delegate fires
                // once per press.
                if (_cardValidDelegate != null)
                {
                    _validToolTip = false;
                    _validToolTipCheck = true;
                    _cardValidDelegate();
                }
                else
                {
                    _validToolTip = true;
                }
            }
        }
        else
        {
            _validToolTip = false;
        }

        BaseCardToolTip script = _toolTipScript;
        if (null != script)
        {
            if (_validToolTip)
            {
                if (!_validToolTipCheck)
                {
                    _validToolTipCheck = true;
                    script._cardData = this;
                    script._isActive = false;
                    script._isMove = true;
                    script.show();
                }
            }

            // While the card is pressed, the tooltip timer is held at its full duration, so the
            // countdown only starts after release.
            script._pressState = _isPressed;
            if (script._pressState)
            {
                script._time = script._durationTime;
            }
        }

        // The scale progress uses the tooltip delay, not the duplicate delay. For example, with a
        // 0.65 delay and 0.325 seconds held, it passes 0.5; the value is capped at 1.
        duplicateCard(_validDuplicate, Math.Min(1.0f, _pressTime / _validToolTipTime));
    }

    public CardType getCardType()
    {
        return _cardType;
    }

    // 카드 현재 위치 업데이트.
    private void updatePosition(Vector3 data)
    {
        Vector3 currentVec = UICamera.mainCamera.ScreenToWorldPoint(data);


        // A zero vector marks "no start point yet", so the first touch of each press becomes the
        // reference point.
        if (_initVec == Vector3.zero)
        {
            _initVec = currentVec;
        }

        
        Vector3 subVec = _initVec - currentVec;

        float x = Mathf.Abs(subVec.x);
        float y = Mathf.Abs(subVec.y);

        // Moving 0.05 world units on either axis counts as a drag, which blocks both the tooltip
        // and the enlargement until release.
        if (x >= 0.05f || y >= 0.05f)
        {
            // 강제로 체크 해제 해줌. 커지게 보이는 효과와 툴팁 보여주기 는 사용 하지 않는다.
            _validDuplicateCheck = true;
            _validToolTipCheck = true;
        }
    }

    protected virtual void duplicateCard(bool isValid, float scaleTime)
    {
    }

    private void OnPress(bool isPressed)
    {
        // Presses on cards without valid data are ignored, so _isPressed never becomes true for
        // them.
        if (!getState())
        {
            return;
        }

        _isPressed = isPressed;


        // Release resets all flags and the press origin so the next press starts fresh.
        if (isPressed == false)
        {
            _validToolTipCheck = false;
            _validDuplicateCheck = false;

            _validDuplicate = false;
            _validToolTip = false;

            _pressTime = 0f;
            _initVec = Vector3.zero;
        }
    }

    public virtual void setCard(BaseObject data, CardType type, bool  isDetail = false, BaseCardToolTip toolTipScript = null)
    {
        _data = data;
        _cardType = type;
        _toolTipScript = toolTipScript;
        _isDetail = isDetail;

        // Order matters: design data is loaded before the state and info setters that may read it.
        getDesignData();

        bool isActive = getState();
        setCardState(isActive);
        setCardMainInfo();
        setCardSubInfo();

        // The tooltip delay is only raised for listed types, never lowered. A card reused with
        // another type keeps the earlier delay.
        switch( type )
        {
            // 0.65초로 통일.
            case CardType.Item_Sell_SelectItem:
            case CardType.Item_Inventory_SelectItem:
            case CardType.Item_Character_Inventory:
            case CardType.Item_Character_Inventory_ToolTip:
            case CardType.Item_EquipIventory_SelectItem:
            case CardType.Item_Reward:
            case CardType.Character_Battle_Selected:
            case CardType.Character_Battle_SelectItem:
            case CardType.Character_Dungeon_SelectItem:
            case CardType.Character_Town_SelectItem:
            case CardType.Monster_Battle_EnemyMonster:
            case CardType.Monster_BattleScene:
            case CardType.Monster_Battle_Ready:
            case CardType.Monster_Dungeon_SelectItem:
            case CardType.Character_Registration_SelectItem:
            case CardType.Character_Registration_BattleSelectItem:
            case CardType.Character_Sacntum_SelectItem:
            case CardType.Item_Report:
            case CardType.Item_BossDrop:
            case CardType.Skill_CharacterInfo:
            case CardType.Skill_Lord:
            case CardType.Character_Combine_SelectItem:
            case CardType.Monster_SearchDrop:
            case CardType.Monster_Battle_HpMonster:
            case CardType.Item_RandomboxDrop:
            case CardType.Item_GeneralStore:
                _validToolTipTime = 0.65f;
                break;
            
            // 0.8초.

            case CardType.Character_FastSearch_SelectItem:
                _validToolTipTime = 0.8f;
                break;
        }
    }


    protected virtual void setCardMainInfo()
    {
    }

    protected virtual void setCardSubInfo()
    {

    }

    protected virtual void getDesignData()
    {
    
    }

    /// <summary>
    /// The prefab must have children named On and Off, or Find returns null and this throws.
    /// </summary>
    protected virtual void setCardState(bool active)
    {
        if (active)
        {
            transform.Find("On").gameObject.SetActive(true);
            transform.Find("Off").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("On").gameObject.SetActive(false);
            transform.Find("Off").gameObject.SetActive(true);
        }
    }

    public virtual bool isSell()
    {
        if (getState() == false)
        {
            return false;
        }
        
        return true;
    }
    
    /// <summary>
    /// A card is active only with data whose _idx and _designId are both nonzero.
    /// </summary>
    public virtual bool getState()
    {
        if (_data == null)
        {
            return false;
        }
        
        if (_data._idx == 0)
        {
            return false;
        }

        if (_data._designId == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 아이템 사용 금지 설정.
    /// </summary>
    /// <param name="isProhibition"></param>
    public virtual void setProhibition(bool isProhibition, long count = -1)
    {
    
    }

    /// <summary>
    /// 친밀도 뷰 설정
    /// </summary>
    /// <param name="intimacyID"></param>
    public virtual void setIntimacy(int intimacyID)
    {
    
    }
    /// <summary>
    /// 아이템 레벨 상승 설정
    /// </summary>
    /// <param name="isDungeonLevelUp"></param>
    public virtual void setDungeonLevelUp(bool isDungeonLevelUp)
    {

    }

    /// <summary>
    /// 선택표시.
    /// </summary>
    /// <param name="isSelect"></param>
    public virtual void Select(bool isSelect)
    {
    }

    public virtual void setChildProhibitionCondition(System.Collections.Generic.Dictionary<DesignDimensionEvent.StartConditionType, System.Collections.Generic.List<int>> startCondition)
    {
    }
}
