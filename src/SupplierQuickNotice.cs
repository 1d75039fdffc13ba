/*
 * Shows supplier notices in a vertical NGUI grid held by one lazily created component under the
 * current scene root. Static Add, Remove and RemoveALL all go through Instance, whose first use
 * builds the host and runs Init.
 */
using UnityEngine;



public class SupplierQuickNotice : MonoBehaviour
{
    private static SupplierQuickNotice _instance = null;

    public static SupplierQuickNotice Instance
    {
        get
        {
            if (_instance == null)
            {
                SceneBase scene = SceneDirector.GetCurScene();

                GameObject newObj = NGUITools.AddChild(scene._root);
                newObj.name = "SupplierQuickNotice";
                _instance = newObj.AddComponent<SupplierQuickNotice>();
                _instance.Init();
            }
            return _instance;
        }
    }

    GameObject _prefab;

    UIGrid _grid;

    public void Init()
    {
        _prefab = ResManager.GetObject("Prefab/Object/", "Prefab_SupplierQuickNotice");
        _grid = gameObject.AddComponent<UIGrid>();
        _grid.arrangement = UIGrid.Arrangement.Vertical;
        _grid.cellHeight = 78;
        _grid.animateSmoothly = true;
    }

    public void AddNotice(long idx, int essenceId)
    {
        string scene = SceneDirector.GetLastScene();
        // A notice is shown only when the last scene is World and the current scene is a
        // WorldScene; otherwise it is dropped, with no queue like the mission notices keep.
        if (scene.Equals("World"))
        {
            WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
            if (worldScene != null)
            {
                GameObject noticeObj = NGUITools.AddChild(gameObject, _prefab);

                SupplierQuickNoticeInfo notice = noticeObj.AddComponent<SupplierQuickNoticeInfo>();

                notice.InitInfo(idx, essenceId);

                RefreshPosition();

            }
        }
    }

    public void RefreshPosition()
    {
        _grid.Reposition();
    }
    public void RemoveNotice()
    {
        if (transform.childCount == 0)
        {
            return;
        }
        Util.RemoveChild(transform, true);
    }


    static public void Add(long idx, int essenceId)
    {
        Instance.AddNotice(idx, essenceId);
    }

    static public void Remove(GameObject obj)
    {
        // The delayed call finds RefreshPosition by name after 0.1 seconds; renaming that method
        // breaks it without a compile error.
        Instance.Invoke("RefreshPosition", 0.1f);
    }

    static public void RemoveALL()
    {
        Instance.RemoveNotice();
    }
}
