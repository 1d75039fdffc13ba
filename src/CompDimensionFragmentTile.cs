/*
 * Drives one tile of the fragment map. Each tile is a stage whose number is parsed from its
 * GameObject name. The tile places itself on a staggered grid from table data and shows a cleared,
 * open-with-monster, locked or hidden state from the player's fragment data. Visibility is
 * reference-counted through TriggerEnter and TriggerExit as its colliders enter or leave the area
 * trigger. Hidden tiles skip UpdateState and CheckOpenTile. InitArea or UpdateInfo must run before
 * the state logic does anything, and clicks on the Off or Monster children come back through
 * WorldMessage.
 */
using System;
using UnityEngine;

public class CompDimensionFragmentTile : MonoBehaviour
{
	/// <summary>
	/// Shared by every tile. It is loaded by the first tile's Awake and reused by the rest.
	/// </summary>
	public static GameObject _prefabMonsterInfo = null;
    bool _initialize = false;
    public short _stage = 0;

    DesignFragment _designFragment = null;
    GetDimensionFragmentPramOutPutData _fragmentData = null;

    UISprite _tileSprite;
    GameObject _off;
    GameObject _clear;
    GameObject _shadow;

    GameObject _monsterDefense;
    GameObject _spineObject;

    /// <summary>
    /// _colliderCount is the number of BoxColliders under "Colliders". _curShowColliderCount is how
    /// many of them currently overlap the area trigger, clamped to 0.._colliderCount.
    /// </summary>
    int _colliderCount = 0;
    public int _curShowColliderCount = 0;
    bool _isShow = true;
    int _prevSeconds = -1;

    void Awake ()
    {
        if (_prefabMonsterInfo == null) {
            _prefabMonsterInfo = ResManager.GetObject ("OtherWorld/Prefab/", "Prefab_OtherWorldMonster");
        }

        // Awake runs during AddComponent, so the GameObject must already be named with the stage
        // number. A non-numeric name makes Convert.ToInt16 throw.
        _stage = Convert.ToInt16 (gameObject.name);
        _tileSprite = gameObject.GetComponent<UISprite> ();
        _off = transform.Find ("Off").gameObject;
        _clear = transform.Find ("Clear").gameObject;
        _shadow = transform.Find ("Shadow").gameObject;
    }

    void Update ()
    {
        if (_initialize == false) {
            return;
        }

        if (IsShow () == false) {
            return;
        }

        if (_prevSeconds == -1 || (Math.Truncate (Time.time) - _prevSeconds) >= 1) {
            _prevSeconds = (int)Math.Truncate (Time.time);
        } else {
            return;
        }
    }

    // NGUI
    public Vector2 GetTileSize ()
    {
        return new Vector2 (_tileSprite.width, _tileSprite.height);
    }

    public bool IsInitialize ()
    {
        return _initialize;
    }

    /// <summary>
    /// Registers click routing to WorldMessage, then loads the tile's data. The flag is set before
    /// UpdateInfo because UpdateInfo calls InitArea while the flag is false, and setting it later
    /// would recurse.
    /// </summary>
    public void InitArea ()
    {
        SceneDirector.BuildButtonMessage (gameObject, this, "WorldMessage");

        _initialize = true;

        UpdateInfo ();
    }

    public bool InitIntersects ()
    {
        // The tile counts as in view if any of its colliders overlaps the scene's world trigger
        // bounds. The loop stops at the first hit.
        BoxCollider[] colliders = transform.Find ("Colliders").GetComponentsInChildren<BoxCollider> ();

        _colliderCount = colliders.Length;

        bool intersects = false;
        foreach (BoxCollider collider in colliders) {
            if (DimensionFragmentScene._worldTriggerBounds.Intersects (collider.bounds)) {
                intersects = true;
                break;
            }
        }

        // A tile starting fully outside is hidden right away by resetting the count and running
        // the exit logic.
        if (intersects == false) {
            _curShowColliderCount = 0;
            TriggerExit ();
        }

        return intersects;
    }

    public void UpdateInfo ()
    {
        if (_initialize == false) {
            InitArea ();
        }

        // _designFragment is this stage's row for the current event. _fragmentData is left null
        // when the player has no entry for the stage, and UpdateState treats null as not cleared.
        _designFragment = TableManager.Instance.GetFragment (Global.Instance._GameData._dimensionFragmentEventID, _stage);

        Global.Instance._GameData._dimensionFragmentInfo.TryGetValue (_stage, out _fragmentData);

        // Tile
        DesignWorldTile tile = TableManager.Instance.GetWorldTile (_designFragment._tileResourceID);
        _tileSprite.atlas = ResManager.GetAtlas (tile._folder, tile._atlas);
        _tileSprite.spriteName = tile._image;
        
        // Position
        float posWidth = _tileSprite.width * 1.05f;
        float height = _tileSprite.height * 1.1f;
        bool odd = ((Math.Abs (_designFragment._posY) % 2) == 0) ? true : false;
        float posX = (odd) ? posWidth * 0.5f : 0f;
        transform.localPosition = new Vector3 (posWidth * _designFragment._posX + posX,
            height * 0.75f * _designFragment._posY, 0f);

        // Area State
        UpdateState ();
    }

    public void UpdateState ()
    {
        if (_initialize == false) {
            return;
        }

        if (IsShow () == false) {
            return;
        }

        // Sprite and shadow are re-enabled on every refresh. The hidden-stage branch below turns
        // them off again if needed.
        _tileSprite.enabled = true;
        _shadow.SetActive (true);

        if (_fragmentData == null) {
            _clear.SetActive (false);

            if (CheckOpenTile () == true) {
                _off.SetActive (false);

                // Only the first monster in the list is shown. The monster object and its spine
                // child are created once and reused on later refreshes, and the spine is
                // re-initialised each time.
                if (_designFragment._monsterList.Count > 0) {
                    // monster
                    DesignMonster monster = TableManager.Instance.GetMonster (_designFragment._monsterList [0]);

                    if (monster != null) {
                        if (_monsterDefense == null) {
                            _monsterDefense = NGUITools.AddChild (gameObject, _prefabMonsterInfo);
                            _monsterDefense.name = "MonsterObj";

                            _spineObject = NGUITools.AddChild (_monsterDefense.transform.Find ("SpinePosition").gameObject,
                            	ResManager.GetObject ("SpineData/", "Prefab_ObjectSpine"));
                            _spineObject.name = "SpineObj";

                            SceneDirector.BuildButtonMessage (_monsterDefense, this, "WorldMessage");
                        }

                        _monsterDefense.SetActive (true);
                        UIWidget monsterFace = _monsterDefense.transform.Find ("Monster").GetComponent<UISprite> ();
                        ObjectSpine spine = _spineObject.GetComponent<ObjectSpine> ();
                        spine.Init (monster._spineFolder, monster._spineData, ObjectSpine.Animation.idle, monsterFace);
                        spine.SetRenderQValue (2);

                        // Non-boss monsters are scaled to 158, bosses to 300.
                        if (monster._isBoss == 0) {
                            spine.SetScaleSquare (158f);
                        } else {
                            spine.SetScaleSquare (300f);
                        }
                    } else {
                        Log.Normal (string.Format ("[Error] CompOtherWorldTile - UpdateState() - not exist monster {0}", _designFragment._monsterList [0]));
                    }
                }
            } else if (_designFragment._hiddenStage.Count > 0) {
                // A tile that is not open but has hidden stages stays invisible until any one of
                // those stages appears in the player's fragment info. From then on it shows as
                // locked.
                bool isHiddenStage = true;
                foreach (int stage in _designFragment._hiddenStage) {
                    if (Global.Instance._GameData._dimensionFragmentInfo.ContainsKey ((short)stage) == true) {
                        isHiddenStage = false;
                        break;
                    }
                }

                if (isHiddenStage) {
                    _tileSprite.enabled = false;
                    _off.SetActive (false);
                    _shadow.SetActive (false);
                } else {
                    _off.SetActive (true);
                }
            } else {
                _off.SetActive (true);
            }
        } else {
            _off.SetActive (false);
            _clear.SetActive (true);
        }
    }

    /// <summary>
    /// Checks run in order: uninitialised, hidden or no data means closed; stage 1 or an empty open
    /// list means open; a stage listed in _dimensionFragmentOpenRegionStage is closed; otherwise
    /// the tile is open as soon as any listed prerequisite stage is in the player's fragment info.
    /// </summary>
    bool CheckOpenTile ()
    {
        if (_initialize == false) {
            return false;
        }

        if (IsShow () == false) {
            return false;
        }

        if (_designFragment == null) {
            return false;
        }

        if (_stage == 1) {
            return true;
        }

        if (_designFragment._openStage.Count == 0) {
            return true;
        }

        if (_designFragment._openStage.Count == 0 && _designFragment._openStage [0] == 0) {
            // <-- always
            return true;
        }

        if (Global.Instance._GameData._dimensionFragmentOpenRegionStage.Contains (_stage) == true) {
            return false;
        }

        foreach (short stage in _designFragment._openStage) {
            if (Global.Instance._GameData._dimensionFragmentInfo.ContainsKey (stage) == true) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Example: a tile with 3 colliders. Two enter and the count is 2. One exits and it is 1, so
    /// the tile stays shown. The other exits, the count reaches 0 and the tile hides. On becoming
    /// visible, a tile that was never initialised runs InitArea, and the others just refresh their
    /// state.
    /// </summary>
    public void TriggerEnter ()
    {
        _curShowColliderCount++;
        if (_curShowColliderCount > _colliderCount) {
            _curShowColliderCount = _colliderCount;
        }

        if (_curShowColliderCount >= 1 && _isShow == false) {
            _isShow = true;
            _tileSprite.enabled = true;

            if (_initialize == false) {
                InitArea ();
            } else {
                UpdateState ();
            }
        }
    }

    public void TriggerExit ()
    {
        _curShowColliderCount--;
        if (_curShowColliderCount < 0) {
            _curShowColliderCount = 0;
        }

        // Hiding turns off every visual but keeps the data and the monster object, so showing the
        // tile again only needs UpdateState.
        if (_curShowColliderCount <= 0 && _isShow == true) {
            _isShow = false;
            _tileSprite.enabled = false;
            _off.SetActive (false);
            _clear.SetActive (false);
            _shadow.SetActive (false);

            if (_monsterDefense != null) {
                _monsterDefense.SetActive (false);
            }
        }
    }

    public bool IsShow ()
    {
        return _isShow;
    }

    /// <summary>
    /// A tile whose sprite is off, such as a hidden stage, is first shown as locked so the effect
    /// plays over a visible tile. Each effect renderer is tied to the tile sprite's render queue
    /// with offset 5.
    /// </summary>
    public void OpenRegionEffect ()
    {
        if (_tileSprite.enabled == false) {
            _tileSprite.enabled = true;
            _off.SetActive (true);
        }

        GameObject prefabEffect = ResManager.GetObject ("FxData/", "Prefab_FX_LockOpen");
        GameObject effect = NGUITools.AddChild (transform.Find ("OpenEffect").gameObject,
                                                prefabEffect);
        effect.name = "OpenEffect";

        UISprite sprite = gameObject.GetComponent<UISprite> ();

        TargetRenderQChanger[] renders = effect.GetComponentsInChildren<TargetRenderQChanger> (true);
        for (int i = 0; i < renders.Length; i++) {
            renders [i].SetTarget (sprite, 5);
        }

        AnimationSequence animationSequence = effect.AddComponent<AnimationSequence> ();
        animationSequence.PlaySequence ("Ani_FX_RankingOpen", EndOpenEffect);
    }

    /// <summary>
    /// Runs when the effect sequence ends. It reloads the tile from the now-current data, removes
    /// the effect, then asks the scene to play the next queued effect, so effects run one after
    /// another.
    /// </summary>
    void EndOpenEffect (GameObject obj)
    {
        UpdateInfo ();
        Destroy (obj);

        DimensionFragmentScene.NextShowEffect ();
    }

    public void WorldMessage (UIButton btn)
    {
        if (btn.gameObject.name.Equals ("Off") == true) {
            PopupDimensionFragmentInfo popup = PopupManager.Instance.Show<PopupDimensionFragmentInfo> (PopupManager.PopupType.DimensionFragmentInfo, Define.PopupAnimation.Open);
            popup.InitPopup (CheckOpenTile (), _designFragment._eventID, _designFragment._stage);
        } else if (btn.gameObject.name.Equals ("Monster") == true) {
            // A positive _beforeScenario is checked first. The info popup then opens immediately,
            // whatever the scenario does.
            if (_designFragment._beforeScenario > 0) {
                Scenario.CheckScenario (_designFragment._beforeScenario, _designFragment._id, null);
            }
            PopupDimensionFragmentInfo popup = PopupManager.Instance.Show<PopupDimensionFragmentInfo> (PopupManager.PopupType.DimensionFragmentInfo, Define.PopupAnimation.Open);
            popup.InitPopup (CheckOpenTile (), _designFragment._eventID, _designFragment._stage);
        }
    }
}
