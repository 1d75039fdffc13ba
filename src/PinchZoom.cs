/*
 * Zooms this object's uniform scale between MIN_SCALE and MAX_SCALE. The editor uses the E and W
 * keys, devices use a two-finger pinch, and nothing happens during the tutorial. Every change goes
 * through UpdateScale, which calls OnPress(false) on the ScrollItem on the same object. Ending a
 * pinch also calls OnScroll on that ScrollItem. IsScaling reports whether a pinch is in progress.
 */
using UnityEngine;

public class PinchZoom : MonoBehaviour {
   
   public Transform _target;

   private bool _isScaling = false;
   private float _scale_factor = 0.08f;

   
   private Vector2 _prevDist = new Vector2(0, 0);
   private Vector2 _curDist = new Vector2(0, 0);

   public const float MAX_SCALE = 1.8000001f;
   public const float MIN_SCALE = 1.0200001f;

	void Update () 
   {
       if (!enabled) {
			return;
		}

		if( Tutorial.IsTutorial() ) {
        	return;
		}

        if (Application.isEditor)
        {
            if( Input.GetKeyUp(KeyCode.E) )
            {

				// Each press multiplies by 0.9 or 1.1, and the clamp only applies on the press
				// after a limit is crossed: from 1.65, W gives about 1.815, and the next W sets
				// 1.8000001. Multiplying also scales z, while the clamped values set z to 1.
				if( this.transform.localScale.x > MIN_SCALE )
				{
					UpdateScale( this.transform.localScale * 0.9f );
				}
				else {
					UpdateScale( new Vector3(MIN_SCALE, MIN_SCALE, 1f) );
				}
            }
            // 확대
            else if (Input.GetKeyUp(KeyCode.W))
            {
                if( this.transform.localScale.x < MAX_SCALE )
				{
                	UpdateScale( this.transform.localScale * 1.1f );
				}
				else {
					UpdateScale( new Vector3(MAX_SCALE, MAX_SCALE, 1f) );
				}
            }

        }
        else
        {
           CheckMultiTouch();
        }
    }
    
    void CheckMultiTouch()
    {   
        // 멀티 터치 
        if (Input.touchCount == 2)
        {
            // 손가락이 움직였을때
            if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
            {
                // 두번째 손가락 터치가 판단
                if (Input.GetTouch(0).phase != TouchPhase.Began && Input.GetTouch(1).phase != TouchPhase.Began)
                {                    
                    _curDist = Input.GetTouch(0).position - Input.GetTouch(1).position;
                    // The previous distance is rebuilt by subtracting each touch's deltaPosition,
                    // so only the change in finger spread since the last frame is measured.
                    _prevDist = ((Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition));
                    float touch_delta = _curDist.magnitude - _prevDist.magnitude;

                    // Only the sign of the change matters, and each qualifying frame moves the
                    // scale by a fixed 0.08. Pinching out from 1.5 gives 1.58, 1.66 and 1.74, then
                    // 1.82 is capped at 1.8000001.
                    if (touch_delta > 0)
                    {
                        if (this.transform.localScale.x < MAX_SCALE)
                        {
                            _isScaling = true;
                            float scale_value = this.transform.localScale.x + _scale_factor;                            
                            scale_value = scale_value >= MAX_SCALE ? MAX_SCALE : scale_value;                           
                            Vector3 scale = new Vector3(scale_value,scale_value, 1);                            
                            UpdateScale(scale);
                        }
                    }
                    else if (touch_delta < 0)
                    {                     
                        if (this.transform.localScale.x > MIN_SCALE)
                        {
                            _isScaling = true;
                            float scale_value = this.transform.localScale.x + (_scale_factor*-1);
                            scale_value = scale_value <= MIN_SCALE? MIN_SCALE: scale_value;
                            Vector3 scale = new Vector3(scale_value,scale_value, 1);
                            UpdateScale(scale);
                        }
                    }
                }
            }  
        }

        if (Input.touchCount == 2)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled || Input.GetTouch(1).phase == TouchPhase.Ended || Input.GetTouch(1).phase == TouchPhase.Canceled )
            {             
	            // _isScaling is set by any pinch step above and cleared only here, when either of
	            // the two fingers lifts or is canceled.
	            _isScaling = false;

	            if( this.transform.localScale.x <= MIN_SCALE )
				{
	            	UpdateScale( new Vector3(MIN_SCALE, MIN_SCALE, 1f) );
	            }

				ScrollItem item = this.gameObject.GetComponent<ScrollItem>();
				// Runs once the pinch ends. Like UpdateScale, it needs a ScrollItem on the same
				// GameObject.
				item.OnScroll( 0.001f );
            }
        }   
    }

	void UpdateScale(Vector3 scale)
	{
		this.transform.localScale = scale;
		ScrollItem item = this.gameObject.GetComponent<ScrollItem>();
		item.OnPress( false );
	}

	public bool IsScaling()
	{
		return _isScaling;
	}
}
