/*
 * QuickNotice.cs
 *  - 메인 미션 완료 및 서플라이어, 공제 요청 알림
 */

using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Each notice becomes one child object under this component's object, which sits under the current
/// scene root, and a vertical UIGrid stacks them. The static Add methods check which scene is
/// active and either show the notice at once, store its data in the game data, or drop it.
/// </summary>
public class QuickNotice : MonoBehaviour
{
    public enum NoticeType
    {
        Mission = 0,
        Supplier = 1,
        Union = 2,
        Collection = 3,
    }

    /// <summary>
    /// Created lazily on first access. If the current scene or its root is null, nothing is created
    /// and null is returned, so the next access tries again.
    /// </summary>
    public static QuickNotice Instance
    {
        get
        {
            if (_instance == null)
            {
                var sceneBase = SceneDirector.GetCurScene();
                if (null != sceneBase && null != sceneBase._root)
                {
                    var goQuickNotice = NGUITools.AddChild(sceneBase._root);
                    if (null != goQuickNotice)
                    {
                        goQuickNotice.name = "QuickNotice";
                        // Init runs right after AddComponent, before any caller can reach the new
                        // instance.
                        _instance = goQuickNotice.AddComponent<QuickNotice>();
                        if (null != _instance)
                        {
                            _instance.Init();
                        }
                    }
                }
            }
            return _instance;
        }
    }
	
    /// <summary>
    /// Set only after Init has added the grid. Every Add...Notice method returns without doing
    /// anything while it is false.
    /// </summary>
    private bool _init = false;
	
    private GameObject _prefabMissionQuickNotice = null;
    private GameObject _prefabSupplierQuickNotice = null;
	private GameObject _prefabUnionQuickNotice = null;
	private GameObject _prefabCollectionQuickNotice = null;
    private GameObject _prefabTitleNotice = null;

    /// <summary>
    /// Unity's overloaded == reports a destroyed component as null. So if the scene root holding
    /// this object is destroyed, the next access to Instance builds a new one.
    /// </summary>
    private static QuickNotice _instance = null;

    private UIGrid _grid = null;

    /// <summary>
    /// Loads every notice prefab up front. A prefab that fails to load only turns off its own
    /// notice type, since each Add method checks its prefab.
    /// </summary>
    public void Init()
    {
        _prefabMissionQuickNotice = ResManager.GetObject("Prefab/Object/", "Prefab_MissionQuickNotice");
        _prefabSupplierQuickNotice = ResManager.GetObject("Prefab/Object/", "Prefab_SupplierQuickNotice");
		_prefabUnionQuickNotice = ResManager.GetObject("Prefab/Object/", "Prefab_UnionQuickNotice");
		_prefabCollectionQuickNotice = ResManager.GetObject("Prefab/Object/", "Prefab_CollectionQuickNotice");
        _prefabTitleNotice = ResManager.GetObject("Prefab/Object/", "Prefab_TitleNameQuickNotice");

        if (null != gameObject)
        {
            _grid = gameObject.AddComponent<UIGrid>();
        }

        if (null != _grid)
        {
            _grid.arrangement = UIGrid.Arrangement.Vertical;
            // Rows sit 78 units apart, so the third notice is placed 156 units from the first.
            // Smooth animation slides the existing rows when the grid is repositioned.
            _grid.cellHeight = 78f;
            _grid.animateSmoothly = true;

            _init = true;
        }
    }

    // 미션 완료 공지
    public static void AddMission(int missionID, bool isGroup)
    {
        // Notices are shown only in World, Shop or ShopSpecial. In any other scene the mission ID
        // and group flag are added to _missionQuickNoticeData instead of being displayed.
        string sceneName = SceneManager.GetActiveScene().name;
        if (sceneName == null) return;

        if (sceneName.Equals("World") || sceneName.Equals("Shop") || sceneName.Equals("ShopSpecial"))
        {
            Instance.AddMissionNotice(missionID, isGroup);
        }
        else
        {
            MissionQuickNoticeData data = new MissionQuickNoticeData();
            data._missionID = missionID;
            data._isGroup = isGroup;
            Global.Instance._GameData._missionQuickNoticeData.Add(data);
        }
    }

    public void AddMissionNotice(int missionID, bool isGroup)
    {
        if (!_init)
            return;

        if (null == _prefabMissionQuickNotice)
            return;

        var go = NGUITools.AddChild(gameObject, _prefabMissionQuickNotice);
        MissionQuickNoticeInfo missionQuickNoticeInfo = null;
        if (null != go)
            missionQuickNoticeInfo = go.AddComponent<MissionQuickNoticeInfo>();

        if (null != missionQuickNoticeInfo)
            missionQuickNoticeInfo.InitInfo(missionID, isGroup);

        // Repositions after the child is added so the new notice gets its row in the stack.
        RefreshPosition();

        // The cast gives null outside WorldScene, so the mission icon refresh is skipped in other
        // scenes.
        WorldScene scene = SceneDirector.GetCurScene() as WorldScene;

        if (null != scene)
        {
            scene._globalMenu.UpdateMissionIconNew();
        }
    }

    // 서플라이어 방문 공지
    public static void AddSupplier(long idx, int essenceId)
    {
        // Checks the scene from SceneDirector.GetLastScene, not Unity's active scene. When that
        // scene is not "World", the notice is dropped with no queue.
        string lastSceneName = SceneDirector.GetLastScene();
        if (lastSceneName == null) return;

        if (lastSceneName.Equals("World"))
        {
            Instance.AddSupplierNotice(idx, essenceId);
        }
    }

    public void AddSupplierNotice(long idx, int essenceId)
    {
        if (!_init)
            return;

        // A second check: the current scene must also be a WorldScene before the supplier notice
        // is built.
        WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
        if (null != scene)
        {
            if (null == _prefabSupplierQuickNotice)
                return;

            var go = NGUITools.AddChild(gameObject, _prefabSupplierQuickNotice);
            SupplierQuickNoticeInfo supplierQuickNoticeInfo = null;
            if (null != go)
                supplierQuickNoticeInfo = go.AddComponent<SupplierQuickNoticeInfo>();

            if (null != supplierQuickNoticeInfo)
                supplierQuickNoticeInfo.InitInfo(idx, essenceId);

            RefreshPosition();
        }
    }

    // 공제 도움 공지
    public static void AddUnion(int type, int unionId)
	{
        string sceneName = SceneManager.GetActiveScene().name;
        if (sceneName == null) return;

        // Union notices show in World or OtherWorld. Elsewhere the type and union ID are stored in
        // _unionNotiDataList.
        if (sceneName.Equals("World") || sceneName.Equals("OtherWorld"))
        {
            Instance.AddUnionNotice(type, unionId);
        }
        else
        {
            UnionQuickNoticeData data = new UnionQuickNoticeData();
            data._type = type;
            data._unionId = unionId;
            Global.Instance._GameData._unionNotiDataList.Add(data);
        }
    }

    public void AddUnionNotice(int type, int unionId)
    {
        if (!_init)
            return;

        if (null == _prefabUnionQuickNotice)
            return;

        var go = NGUITools.AddChild(gameObject, _prefabUnionQuickNotice);
        UnionQuickNoticeInfo unionQuickNoticeInfo = null;
        if (null != go)
            unionQuickNoticeInfo = go.AddComponent<UnionQuickNoticeInfo>();

        if (null != unionQuickNoticeInfo)
            unionQuickNoticeInfo.InitInfo(type, unionId);

        RefreshPosition();
    }
	
	// 도감 획득 공지
	public static void AddCollection()
	{
        string sceneName = SceneManager.GetActiveScene().name;
        if (sceneName == null) return;

        // Same scene rule as AddMission, but a collection notice raised in any other scene is
        // discarded rather than stored.
        if (sceneName.Equals("World") || sceneName.Equals("Shop") || sceneName.Equals("ShopSpecial"))
        {
            Instance.AddCollectionNotice();
        }
	}
	
	public void AddCollectionNotice()
	{
		if (!_init)
			return;
		
		if (null == _prefabCollectionQuickNotice)
			return;
		
		var go = NGUITools.AddChild(gameObject, _prefabCollectionQuickNotice);
		CollectionQuickNoticeInfo collectionQuickNoticeInfo = null;
		if (null != go)
			collectionQuickNoticeInfo = go.AddComponent<CollectionQuickNoticeInfo>();
		
		if (null != collectionQuickNoticeInfo)
			collectionQuickNoticeInfo.InitInfo();
		
		RefreshPosition();
	}

    public void AddNewTitleNotice(int titleId)
    {
        if (!_init)
            return;

        // The Contains check keeps each title ID in _newTitleList only once, even if the same
        // title is announced again.
        if (!Global.Instance._GameData._newTitleList.Contains(titleId))
        {
            Global.Instance._GameData._newTitleList.Add(titleId);
        }

        // At most one of the two casts can succeed, so only the current scene's top bar refreshes
        // its title badge.
        WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
        if (null != scene)
        {
            scene._globalTop.UpdateTitleNew();
        }

        OtherWorldScene otherScene = SceneDirector.GetCurScene() as OtherWorldScene;
        if (null != otherScene)
        {
            otherScene._globalTop.UpdateTitleNew();
        }

        var go = NGUITools.AddChild(gameObject, _prefabTitleNotice);
        TitleQuickNoticeInfo titleQuickNoticeInfo = go.AddComponent<TitleQuickNoticeInfo>();
        titleQuickNoticeInfo.InitInfo();
        RefreshPosition();
    }

    public void RefreshPosition()
    {
        if (null != _grid)
            _grid.Reposition();
    }

    public void RemoveNotice()
    {
        // Returns early when there are no notice children. Otherwise the children are removed
        // through Util.RemoveChild.
        if (null == transform)
            return;

        if (transform.childCount == 0)
            return;

        Util.RemoveChild(transform, true);
    }

    public static void Remove(GameObject obj)
    {
        // Delays RefreshPosition by 0.1 seconds through Invoke, so the grid is laid out again
        // after the removed notice has left the hierarchy.
        Instance.Invoke("RefreshPosition", 0.1f);
    }

    public static void RemoveALL()
    {
        // Goes through Instance, so the notice object is created first if none exists yet.
        Instance.RemoveNotice();
    }
}
