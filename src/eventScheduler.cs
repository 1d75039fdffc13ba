/*
 * Lazily creates a single persistent scheduler that, after Init, sends a connect-reward request
 * each time more than 600 seconds have accumulated, but only while the current scene is one of the
 * six listed types.
 */
using UnityEngine;

public class eventScheduler : MonoBehaviour
{
    private static eventScheduler _instance = null;

    public static eventScheduler Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject singleton = new GameObject("eventScheduler");
                _instance = singleton.AddComponent<eventScheduler>();
                // Kept across scene loads so the timer keeps running between scenes.
                DontDestroyOnLoad(singleton);
            }
            
            return _instance;
        }
    }

    private bool _isInit = false;
    private float _time = 0;

    public int _reqCount = 0;

    public void Init()
    {
        if (_isInit)
            return;

        _isInit = true;

    }

    void Update()
    {
        if (_isInit == false)
            return;

        // Time accumulates even outside the listed scenes, so a request can fire on the first
        // frame after entering one.
        _time += Time.deltaTime;

        if (!(SceneDirector.GetCurScene() is DimensionCubeScene
            || SceneDirector.GetCurScene() is DimensionTowerScene
            || SceneDirector.GetCurScene() is OtherWorldScene
            || SceneDirector.GetCurScene() is ShopScene
            || SceneDirector.GetCurScene() is TownScene
            || SceneDirector.GetCurScene() is WorldScene))
            return;


        if (_time > 600)
        {

            _reqCount++;
            // Counts 1 through 10, then the eleventh request resets it to 0.
            if (_reqCount > 10)
                _reqCount = 0;

            WWWEventConnectReward reward = WebConnector.Instance.Add<WWWEventConnectReward>();
            reward.Req();
            _time = 0;
        }

    }


}
