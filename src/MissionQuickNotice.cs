/*
 * Shows mission notices stacked in a vertical NGUI grid under the current scene root, through one
 * lazily created component. Static Add, Remove and RemoveALL route through Instance, which builds
 * the host object and runs Init on first use. Notices raised outside the World, Town and Shop
 * scenes are queued in the global game data instead of shown.
 */
using UnityEngine;



public class MissionQuickNotice : MonoBehaviour
{
    private static MissionQuickNotice _instance = null;

    public static MissionQuickNotice Instance
    {
        get
        {
            // A destroyed host compares equal to null under Unity's overloaded ==, so a fresh one
            // is built under whichever scene is current at that moment.
            if (_instance == null)
            {
                SceneBase scene = SceneDirector.GetCurScene();

                GameObject newObj = NGUITools.AddChild(scene._root);
                newObj.name = "MissionQuickNotice";
                _instance = newObj.AddComponent<MissionQuickNotice>();
                _instance.Init();
            }
            return _instance;
        }
    }

    GameObject _prefab;

    UIGrid _grid;

    public void Init()
    {
        _prefab = ResManager.GetObject("Prefab/Object/","Prefab_MissionQuickNotice");
        _grid = gameObject.AddComponent<UIGrid>();
        _grid.arrangement = UIGrid.Arrangement.Vertical;
        _grid.cellHeight = 78;
        _grid.animateSmoothly = true;
    }

    public void AddNotice(int missionID, bool isGroup)
    {
        string scene = SceneDirector.GetLastScene();
        // The scene check uses the last scene name, while the mission icon refresh below also
        // needs the current scene to be a WorldScene.
        if(scene.Equals("World") || scene.Equals("Town") || scene.Equals("Shop"))
        {
            GameObject noticeObj = NGUITools.AddChild(gameObject, _prefab);

            MissionQuickNoticeInfo notice = noticeObj.AddComponent<MissionQuickNoticeInfo>();

            notice.InitInfo(missionID, isGroup);

            RefreshPosition();

            WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
            if (worldScene != null)
            {
                worldScene._globalMenu.UpdateMissionIconNew();
            }
        }
        else
        {
            MissionQuickNoticeData data = new MissionQuickNoticeData();
            data._missionID = missionID;
            data._isGroup = isGroup;
            Global.Instance._GameData._missionQuickNoticeData.Add(data);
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


    static public void Add(int missionID, bool isGroup)
    {
        Instance.AddNotice(missionID, isGroup);
    }

    static public void Remove(GameObject obj)
    {
        // Invoke finds RefreshPosition by its name string, so renaming that method silently stops
        // the delayed relayout; the 0.1 second delay lets the removed notice leave the grid first.
        Instance.Invoke("RefreshPosition", 0.1f);
    }

    static public void RemoveALL()
    {
        Instance.RemoveNotice();
    }
}
