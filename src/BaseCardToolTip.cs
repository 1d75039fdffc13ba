/*
 * Shows and hides a card tooltip panel built from a prefab, with Update driving it each frame. A
 * subclass supplies _toolTipPrefab and calls show(), which creates the panel once and parks it off
 * screen. While _time is positive, Update fills the panel through updateInfo and makes it follow
 * the first touch. Once _time is zero or below, Update fades the panel to transparent and onClose
 * parks it again. forceBlock stops all of this until the next show(), and visibility is switched
 * by swapping a fresh TweenAlpha onto the panel rather than by activating or deactivating it.
 */
using UnityEngine;

public class BaseCardToolTip : MonoBehaviour {
    /// <summary>
    /// Lifetime in seconds that subclasses copy into _time when they show the tooltip; both
    /// subclasses here set it to 0.1.
    /// </summary>
    public float _durationTime = 1f;
    /// <summary>
    /// A value above zero keeps the tooltip open in Update; forceBlock sets it to -1 so Update
    /// takes the closing branch.
    /// </summary>
    public float _time;
    public bool _isActive;
    public bool _isMoveOnce = true;
    public bool _isMove = true;
    public int _panelDepth = 10;
    public bool _pressState;

    /// <summary>
    /// World point where the current press began. Vector3.zero means nothing is recorded yet, so a
    /// press that starts exactly at the origin is recorded again on the next call.
    /// </summary>
    private Vector3 _initVec = Vector3.zero;
    /// <summary>
    /// Size of the child sprite named Background. The 50 by 50 default marks it as not yet measured
    /// (see updateInfo).
    /// </summary>
    protected Vector2 _backgroundSize = new Vector2( 50f, 50f );
    protected GameObject _toolTipObj;
    public BaseCard _cardData;
    protected bool _isEndVector = true;
    protected GameObject _toolTipPrefab;
    /// <summary>
    /// While set, Update does nothing until show() clears it.
    /// </summary>
    private bool _forceBlock;
    void Update() {
        if(_forceBlock)
            return;
        // Closing path: swaps in a 0.1 second tween from 0 to 0 alpha whose finish callback
        // onClose parks the panel. _isActive is cleared first so this runs once per close.
        if(_time <= 0f) {
            if(_isActive == true) {
                _isActive = false;
                TweenAlpha ta = _toolTipObj.GetComponent<TweenAlpha>();
                Destroy(ta);

                ta = _toolTipObj.AddComponent<TweenAlpha>();
                ta.duration = 0.1f;
                ta.from = 0f;
                ta.to = 0f;
                ta.SetOnFinished(new EventDelegate.Callback(onClose));
            }
        } else {
            // Fills the panel once per opening, because updateInfo sets _isActive and later frames
            // skip this.
            if(false == _isActive && null != _cardData)
                updateInfo();

            UpdateMove();
        }
    }
    void UpdateMove() {
        if(_isActive == false)
            return;

        // Only the first touch is followed; mouse input is not read here.
        if(null != _toolTipObj && Input.touchCount > 0)
            updatePosition(Input.GetTouch(0).position);
    }

    /// <summary>
    /// Moves the panel to local (5000, 5000) instead of deactivating it.
    /// </summary>
    protected virtual void onClose() {
        _toolTipObj.transform.localPosition = new Vector3( 5000f, 5000f, 0f );
    }

    /// <summary>
    /// Makes the panel opaque at once with a zero-length 1 to 1 alpha tween and marks it active;
    /// the overrides fill their content first and then call this.
    /// </summary>
    public virtual void updateInfo() {
        TweenAlpha ta = _toolTipObj.GetComponent<TweenAlpha>();
        Destroy(ta);

        ta = _toolTipObj.AddComponent<TweenAlpha>();
        ta.duration = 0f;
        ta.from = 1f;
        ta.to = 1f;
        _isActive = true;

        // Measures Background lazily. While either side is at or below the 50 default, the first
        // child sprite named Background supplies width and height; if none exists the size stays
        // 50 by 50 and the search repeats on the next call.
        if(_backgroundSize.x <= 50f || _backgroundSize.y <= 50f) {
            UISprite[] sps = _toolTipObj.GetComponentsInChildren<UISprite>();
            foreach(UISprite sp in sps) {
                if(sp.transform.name.Equals("Background")) {
                    _backgroundSize.x = sp.width;
                    _backgroundSize.y = sp.height;
                    break;
                }
            }
        }
    }

    public void updatePosition(Vector3 data) {
        Vector3 screenPos = new Vector3(data.x,data.y,data.z);
        // Converts through UICamera.mainCamera using the incoming z, then flattens z to 0.
        Vector3 worldPos = UICamera.mainCamera.ScreenToWorldPoint(screenPos);
        worldPos.z = 0f;

        // first_enter
        if(_initVec == Vector3.zero) {
            _initVec = worldPos;
        }

        // if first_move move
        if(_isMove && _toolTipObj.activeInHierarchy) {
            _toolTipObj.transform.position = Vector3.zero;
        }
      
        // first_move false
        if(_isMoveOnce) {
            _isMove = false;
        }

        // Once the pointer has moved at least 0.016 world units on either axis from _initVec, the
        // tooltip closes only when nothing was hit or the hit collider is named Close; any other
        // name, including AuctionBuy, EquipLabel and ShopBuy, leaves it open. For example, a start
        // at (0.10, 0.20) and a current point at (0.12, 0.20) gives dx 0.02, which triggers the
        // check.
        if(_isEndVector) {
            // hide_tooltip
            Vector3 distanceVec = _initVec - worldPos;
            if(Mathf.Abs(distanceVec.x) >= 0.016f || Mathf.Abs(distanceVec.y) >= 0.016f) {
                // have_object_and_background
                if(null != UICamera.lastHit.collider) {
                    // check_name
                    GameObject obj = UICamera.lastHit.collider.gameObject;
                    if(obj.name.Equals("AuctionBuy")) {
                        // pass
                    } else if(obj.name.Equals("EquipLabel")) {
                        // pass
                    } else if(obj.name.Equals("ShopBuy")) {
                        // pass
                    } else if(obj.name.Equals("Close")) {
                        forceBlock(true);
                    }
                } else {
                    forceBlock(true);
                }
            }
        }
    }

    /// <summary>
    /// Creates the panel once from _toolTipPrefab as a child of this object, and passes its
    /// Info/Button and StatDetail children to SceneDirector.BuildButtonMessage with this and
    /// "Message". Every call then parks the panel off screen and clears the block so Update runs
    /// again.
    /// </summary>
    public virtual void show() {
        if(null == _toolTipObj) {
            _toolTipObj = NGUITools.AddChild(gameObject, _toolTipPrefab);

            Transform attributeDetailTransform = _toolTipObj.transform.Find("Info");
            if(attributeDetailTransform != null) {
                Transform buttonTransform = attributeDetailTransform.Find("Button");
                if(buttonTransform != null)
                    SceneDirector.BuildButtonMessage(buttonTransform.gameObject,this,"Message" );
            }

            Transform statDetailTransform = _toolTipObj.transform.Find("StatDetail");
            if(null != statDetailTransform) {
                SceneDirector.BuildButtonMessage(statDetailTransform.gameObject,this,"Message" );
            }

            UIPanel panel = _toolTipObj.AddComponent<UIPanel>();
            panel.depth = _panelDepth;

            // GetComponentsInChildren also returns the UIPanel just added on the root. With
            // _panelDepth 10, the panels found get depths 11, 12, 13 and so on, in the order
            // returned.
            UIPanel[] childPanels = _toolTipObj.GetComponentsInChildren<UIPanel>();
            for(int i=0;i<childPanels.Length;i++) {
                childPanels[i].depth = _panelDepth + (i+1);
            }
        }

        _toolTipObj.transform.localPosition = new Vector3( 5000f, 5000f, 0f );
        _forceBlock = false;
    }

    /// <summary>
    /// Closes the tooltip only for a press that hit a collider not tagged DropToolTip or EquipLabel
    /// whose parent is not named like this object. A press on nothing leaves the tooltip open.
    /// </summary>
    private void Hide() {
        if(null == UICamera.lastHit.collider) {
            return;
        }

        if(UICamera.lastHit.collider.tag.Equals("DropToolTip")) {
            return;
        }
        if(UICamera.lastHit.collider.tag.Equals("EquipLabel")) {
            return;
        }

        if(null != UICamera.lastHit.collider.transform.parent) {
            if(UICamera.lastHit.collider.transform.parent.name.Equals(gameObject.name)) {
                return;
            }
        }

        forceBlock(true);
    }

    /// <summary>
    /// Closes at once, unless the last hit is tagged DropToolTip or EquipLabel, or this is a
    /// CharacterCardToolTip whose IsItemToolTip returns true. Otherwise it resets the press start
    /// and _time so Update takes the closed path, and fades the panel to 0 with no delay before
    /// onClose parks it.
    /// </summary>
    public void forceBlock(bool isForce)
    {
        if(null != UICamera.lastHit.collider)
        {
            if(UICamera.lastHit.collider.tag.Equals("DropToolTip")) {
                return;
            }
            if(UICamera.lastHit.collider.tag.Equals("EquipLabel")) {
                return;
            }
        }

        if(this is CharacterCardToolTip) {
            CharacterCardToolTip tooltip = this as CharacterCardToolTip;
            if(tooltip.IsItemToolTip()) {
                return;
            }
        }

        // With isForce false the tooltip still closes, but Update keeps running, so a later
        // positive _time reopens it.
        _forceBlock = isForce;
        _isActive = false;
        _time = -1;
        _initVec = Vector3.zero;

        if(null != _toolTipObj) {
            TweenAlpha ta = _toolTipObj.GetComponent<TweenAlpha>();
            Destroy(ta);

            ta = _toolTipObj.AddComponent<TweenAlpha>();
            ta.duration = 0f;
            ta.from = 0f;
            ta.to = 0f;
            ta.SetOnFinished(new EventDelegate.Callback(onClose));
        }
    }

    /// <summary>
    /// Pulls the panel back by half its Background size on any axis where its half-size edge
    /// crosses the screen half-extent, with local coordinates centred on 0. For example, width
    /// 1280, a background 300 wide and x 550 give 550 + 150 = 700 &gt; 640, so x becomes 400. A
    /// coordinate of exactly 0 is left unchanged.
    /// </summary>
    protected virtual void correctPosition()
    {
        if(null == _toolTipObj) {
            return;
        }

        float x = _toolTipObj.transform.localPosition.x;
        float y = _toolTipObj.transform.localPosition.y;
        int width = Define.SCREEN_WIDTH;
        int height = Define.SCREEN_HEIGHT;

        if(x < 0f) {
            if(x - (_backgroundSize.x * 0.5f) < (width * -0.5f)) {
                x = x + (_backgroundSize.x * 0.5f);
            }
        } else if(x > 0f) {
            if(x + (_backgroundSize.x * 0.5f) > (width * 0.5f)) {
                x = x - (_backgroundSize.x * 0.5f);
            }
        }

        if(y < 0f) {
            if(y - (_backgroundSize.y * 0.5f) < (height * -0.5f)) {
                y = y + (_backgroundSize.y * 0.5f);
            }
        } else if(y > 0f) {
            if(y + (_backgroundSize.y * 0.5f) > (height * 0.5f)) {
                y = y - (_backgroundSize.y * 0.5f);
            }
        }

        _toolTipObj.transform.localPosition = new Vector3( x, y, 0f );
    }

    /// <summary>
    /// Target for the buttons wired in show(); it does nothing here, so subclasses override it.
    /// </summary>
    public virtual void Message(UIButton btn) { }
}
