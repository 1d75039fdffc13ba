/*
 * Builds the fragment map for the current event. It makes one tile per fragment, sizes the
 * scrollable world around them and then scrolls to a focus tile. Awake runs InitWorld, which
 * returns early without an event. Otherwise SetupWorld runs at once, then ResetWorldPosition on
 * the next Invoke, then MoveFocusTile 0.1 s later. Tiles are kept by stage number for the update,
 * effect and lookup calls.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class DimensionFragmentManager : MonoBehaviour
{
    Transform _worldRoot;
    Transform _world;
    GameObject _tileParent;
    /// <summary>
    /// Keyed by stage. It is filled only in SetupWorld, and Add throws on a duplicate stage.
    /// </summary>
    Dictionary<short, CompDimensionFragmentTile> _dicCompTileList = new Dictionary<short, CompDimensionFragmentTile> ();
    ScrollItem _worldScrollItem;

    DesignFragmentEvent _designFragmentEvent = null;

    int _prevSeconds = -1;
    
    void Awake ()
    {
        InitWorld ();
    }

    void Update ()
    {
        if (_prevSeconds == -1 || (Math.Truncate (Time.time) - _prevSeconds) >= 1) {
            _prevSeconds = (int)Math.Truncate (Time.time);
        } else {
            return;
        }
    }
    
    public void InitWorld ()
    {
        _worldRoot = transform.Find ("WorldRoot");
        _world = _worldRoot.Find ("World");
        _worldScrollItem = _world.GetComponent<ScrollItem> ();

        SceneDirector.BuildButtonMessage (_world.gameObject, this, "Message");

        _designFragmentEvent = TableManager.Instance.GetFragmentEvent(Global.Instance._GameData._dimensionFragmentEventID);
        if (_designFragmentEvent == null) {
            return;
        }

        UITexture worldBack = transform.Find ("WorldBack").GetComponent<UITexture> ();
        worldBack.mainTexture = ResManager.GetTexture2D (_designFragmentEvent._folder, _designFragmentEvent._image);

        SetupWorld ();

        // The reset and focus steps are deferred through Invoke instead of running inside Awake.
        Invoke ("ResetWorldPosition", 0f);
    }

    void ResetWorldPosition ()
    {
        _world.GetComponent<PinchZoom> ().enabled = true;
        _world.GetComponent<ScrollItem> ().enabled = true;

        // The scroll and zoom components are enabled, then the world gets a fixed 1.02 scale and
        // offset before MoveFocusTile scrolls to a tile 0.1 s later.
        _world.transform.localScale = new Vector3 (1.02f, 1.02f, 1f);
        _world.transform.localPosition = new Vector3 (10000f, 10000f, 0);

        Invoke ("MoveFocusTile", 0.1f);
    }

    #region [Delegate]
    void Message (UIButton btn)
    {

    }
    #endregion

    public List<short> GetCompWorldList ()
    {
        // Returns a new list of the stage keys, so callers can change it without affecting the
        // dictionary.
        List<short> compWorldList = new List<short> ();

        foreach (short key in _dicCompTileList.Keys) {
            compWorldList.Add (key);
        }

        return compWorldList;
    }

    void SetupWorld ()
    {
        Util.RemoveChild (_world.transform, true);
        _tileParent = NGUITools.AddChild (_world.gameObject);
        _tileParent.name = "TileParent";

        GameObject prefabObject = ResManager.GetObject ("DimensionFragment/", "Prefab_DimensionFragmentTile");

        GameObject tile = null;
        CompDimensionFragmentTile comp = null;

        List<DesignFragment> fragmentList = _designFragmentEvent.GetFragmentList();

        Vector2 tileSize = Vector2.zero;
        foreach (DesignFragment designFragment in fragmentList) {
            tile = NGUITools.AddChild (_tileParent, prefabObject);
            // The name must be set before AddComponent, because the tile's Awake parses the stage
            // number from it.
            tile.name = designFragment._stage.ToString();

            comp = tile.AddComponent<CompDimensionFragmentTile> ();
            comp.InitArea ();
            _dicCompTileList.Add (comp._stage, comp);

            // The size of the first tile that reports a non-zero size is used as the margin for
            // the whole world.
            if (tileSize == Vector2.zero) {
                tileSize = comp.GetTileSize ();
            }
        }

        Bounds b = NGUIMath.CalculateRelativeWidgetBounds (_world);

        UIWidget widget = _world.GetComponent<UIWidget> ();
        BoxCollider collider = _world.GetComponent<BoxCollider> ();

        // The widget and collider cover the tiles' bounds plus one tile on each side. For example,
        // 1000x800 bounds with 100x90 tiles give 1200x980.
        Vector3 calSize = new Vector3 (b.size.x + tileSize.x * 2f, b.size.y + tileSize.y * 2f, 0);
        widget.SetDimensions ((int)calSize.x, (int)calSize.y);
        collider.size = calSize;

        // Offsetting the tile parent by the negative bounds centre centres the tiles inside the
        // sized world.
        _tileParent.transform.localPosition = new Vector3 (b.center.x * -1f, b.center.y * -1f, 0);

        foreach (CompDimensionFragmentTile comp2 in _dicCompTileList.Values) {
            // Tiles outside the trigger bounds are hidden. InitIntersects already runs the exit
            // logic, and the exit count is clamped at 0.
            if (comp2.InitIntersects () == false) {
                comp2.TriggerExit ();
            }
        }
    }

    public void OpenRegionEffect (short stage)
    {
        CompDimensionFragmentTile comp = null;
        if (_dicCompTileList.TryGetValue (stage, out comp) == true) {
            // The tile's effect starts 0.1 s later, called by name through Invoke.
            comp.Invoke ("OpenRegionEffect", 0.1f);
        }
    }

    /// <summary>
    /// The default -1 refreshes every tile. Any other value refreshes just that stage, and an
    /// unknown stage does nothing.
    /// </summary>
    public void UpdateWorldState (short stage = -1)
    {
        if (stage == -1) {
            foreach (KeyValuePair<short, CompDimensionFragmentTile> comp in _dicCompTileList) {
                comp.Value.UpdateInfo ();
            }
        } else {
            CompDimensionFragmentTile resComp = null;
            if (_dicCompTileList.TryGetValue (stage, out resComp) == true) {
                resComp.UpdateInfo ();
            }
        }
    }

    public CompDimensionFragmentTile FindCompTile (short stage)
    {
        CompDimensionFragmentTile comp = null;
        _dicCompTileList.TryGetValue (stage, out comp);

        return comp;
    }

    void MoveFocusTile ()
    {
        // find tile
        CompDimensionFragmentTile comp = FindCompTile(Global.Instance._GameData._focusDimensionFragmentStage);

        // When the focused stage has no tile, the map falls back to stage 1 and stores option
        // "DimensionFragment_<eventID>" as 1.
        if (comp == null) {
            comp = FindCompTile (1);
            Option.SetOption (string.Format("{0}_{1}", Option.OptionType.DimensionFragment.ToString(), _designFragmentEvent._eventID), 1);
        }

        // move
        if (comp != null) {
            Util.MoveScrollItem (_worldScrollItem, comp.transform, true, false);
        }
    }
}
