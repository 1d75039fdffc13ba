/*
 * Builds and updates one floor of the dimension tower list. InitFloor fills the floor number,
 * background, reward card and click handler from the design row, then sets the clear and lock
 * state and deselects the floor. Monster spines are built only when a trigger reports that the
 * floor has entered, and they are hidden when it leaves. OpenEffect plays a lock-open effect; when
 * it ends, the state is refreshed and the scene is told to show the next effect. Clicks go to the
 * scene's SelectFloor.
 */
using UnityEngine;


public class DimensionFloor : MonoBehaviour {
    public DesignDimension _designDimension = null;
    public DesignDimensionEvent _designDimensionEvent = null;

    // 선택 yes
    private GameObject _selectObj = null;
    // 선택 no
    private GameObject _noSelectObj = null;

    // 몬스터들을 그릴 그리드
    private UIGrid _monsterGrid = null;
    // 몬스터 스파인초기화 여부
    private bool _isMonsterSpineInit = false;

	public void InitFloor( DesignDimension designDimension, ItemCardToolTip itemToolTip )
    {
        _designDimension = designDimension;
        // The event row supplies the background atlas and sprite below, so it must exist for this
        // design row.
        _designDimensionEvent = _designDimension.GetDimensionEvent();

        Transform rewardPosition = null;

        UILabel floorLabel = null;
        UISprite background = null;
        
        // 선택 UI
        _selectObj = transform.Find("Sellect").gameObject;
        floorLabel = _selectObj.transform.Find("FloorLabel").GetComponent<UILabel>();
        floorLabel.text = _designDimension._stage.ToString();

        // 비선택 UI
        _noSelectObj = transform.Find("NoSellect").gameObject;
        floorLabel = _noSelectObj.transform.Find("FloorLabel").GetComponent<UILabel>();
        floorLabel.text = _designDimension._stage.ToString();

        background = transform.Find("Background").GetComponent<UISprite>();
        background.atlas = ResManager.GetAtlas(_designDimensionEvent._floorFolder, _designDimensionEvent._floorAtlas);
        background.spriteName = _designDimensionEvent._floorImage;

        _monsterGrid = transform.Find("MonsterPosition").GetComponent<UIGrid>();
        // Children are removed first, so initialising again does not stack old monsters or reward
        // cards.
        Util.RemoveChild(_monsterGrid.transform, true);

        // 보상 UI
        rewardPosition = transform.Find("ItemPosition");
        Util.RemoveChild(rewardPosition, true);

        int type = _designDimension._firstRewardType;
        long value = _designDimension._firstRewardValue;
        // 이미 깬 층
        if (Global.Instance._GameData._dimensionLastFloor >= _designDimension._stage)
        {
            type = _designDimension._rewardType;
            value = _designDimension._rewardValue;
        }
        if (type > 0)
        {
            GameObject prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
            GameObject objItem = NGUITools.AddChild(rewardPosition.gameObject, prefabItemCard);
            ItemCard item = objItem.GetComponent<ItemCard>();

            Item cardItem = new Item( );
            cardItem._designId = type;
            cardItem._count = value;
            cardItem._isCondition = true;
            item.setCard(cardItem, global::BaseCard.CardType.Item_Normal, false, itemToolTip);
        }

        SceneDirector.BuildButtonMessage(gameObject, this, "Message");

        UpdateState();
        Select(false);
	}

    public void UpdateState()
    {
        GameObject obj = transform.Find("Clear").gameObject;
        obj.SetActive( Global.Instance._GameData._dimensionLastFloor >= _designDimension._stage ? true:false );

        obj = transform.Find("Lock").gameObject;
        // If _openDimensionFloor is above 0, every floor past the last cleared one is locked;
        // otherwise the next floor stays open. Example: with last cleared 4, floor 5 is locked in
        // the first case and open in the second, since 4 + 1 < 5 is false.
        if( Global.Instance._GameData._openDimensionFloor > 0 )
            obj.SetActive( Global.Instance._GameData._dimensionLastFloor <  _designDimension._stage ? true : false );
        else
            obj.SetActive(Global.Instance._GameData._dimensionLastFloor + 1 < _designDimension._stage ? true : false);
    }

    // 선택/비선택
    public void Select( bool select )
    {
        _selectObj.SetActive(select);
        _noSelectObj.SetActive(!select);

        // 스크롤뷰 이동
        if (select)
        {
            // When the floor becomes selected, the parent scroll view moves to it.
            UIScrollView scrollView = gameObject.GetComponentInParent<UIScrollView>();
            Util.MoveScrollView(scrollView, transform, true, true);
        }
    }

    // 몬스터 스파인 초기화
    public void MonsterSpineInit()
    {
        // This only returns early while the flag is true, which is set once the spines are built,
        // so spines are built on the first call only.
        if (_isMonsterSpineInit)
            return;

        GameObject prefabSpine = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
        DesignMonster designMonster = null;
        ObjectSpine objDungeonPotalSpine = null;
        UISprite background = transform.Find("Background").GetComponent<UISprite>();
        
        // Monster IDs with no table row are skipped, and a single monster is drawn at half scale.
        for( int index=0; index<_designDimension._monsterList.Count; index++ )
        {
            designMonster = TableManager.Instance.GetMonster(_designDimension._monsterList[index]);
            if (designMonster == null)
                continue;

            objDungeonPotalSpine = NGUITools.AddChild(_monsterGrid.gameObject.gameObject, prefabSpine).GetComponent<ObjectSpine>();
            objDungeonPotalSpine.Init(designMonster._spineFolder, designMonster._spineData, ObjectSpine.Animation.idle, background);
            objDungeonPotalSpine.gameObject.AddComponent<PopupDungeonMonsterSpine>();

            if (_designDimension._monsterList.Count == 1)
                objDungeonPotalSpine.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
        _monsterGrid.Reposition();

        _isMonsterSpineInit = true;
    }

    // 트리거 InOut 몬스터 스파인 On/Off
    public void FloorTrigger(bool isEnter)
    {
        // Entering builds the spines once; after that the grid is shown or hidden to match the
        // trigger.
        if( isEnter )
            MonsterSpineInit();

        _monsterGrid.gameObject.SetActive(isEnter);
    }

    // 개방 이펙트
    public void OpenEffect()
    {
        GameObject prefabOpenFx = ResManager.GetObject("FxData/", "Prefab_FX_LockOpen");
        GameObject fx = NGUITools.AddChild(gameObject, prefabOpenFx);
        fx.name = "OpenEffect";

        // Q ORDER 지정
        UISprite target = transform.Find("Lock").Find("Icon").GetComponent<UISprite>(); 
        TargetRenderQChanger[] quqenes = fx.GetComponentsInChildren<TargetRenderQChanger>(true);
        for (int i = 0; i < quqenes.Length; i++)
            quqenes[i].SetTarget(target, 1);

        AnimationSequence seq = fx.AddComponent<AnimationSequence>();
        seq.PlaySequence("Ani_FX_RankingOpen", EndOpenEffect);
    }

    /// <summary>
    /// Runs when the sequence ends. It moves the scene's effect queue on, refreshes the clear and
    /// lock state so the lock matches the new floor, and destroys the object the sequence passes
    /// back.
    /// </summary>
    private void EndOpenEffect(GameObject obj)
    {
        DimensionTowerScene.NextShowEffect();
        UpdateState();
        Destroy(obj);
    }

    void Message(UIButton btn)
    {
        // Only buttons on a floor object select a floor, and they do so through the current tower
        // scene. The Close branch does nothing.
        DimensionFloor dimensionFloor = btn.gameObject.GetComponent<DimensionFloor>();
        if (dimensionFloor != null)
        {
            DimensionTowerScene dimensionTowerScene = SceneDirector.GetCurScene() as DimensionTowerScene;
            if (dimensionTowerScene != null)
                dimensionTowerScene.SelectFloor(this);
        }

        // 닫기 버튼
        else if (btn.gameObject.name.Equals("Close"))
        {
        }
    }
}
