/*
 * Keeps a shown submenu open until a touch ends somewhere outside it, and ignores touches for a
 * short delay right after it opens.
 */
using UnityEngine;

public class GlobalSubMenu : MonoBehaviour {

	/// <summary>
	/// Seconds left during which ended touches are ignored; ToggleMenu sets 0.2 on open so a touch
	/// ending just after opening does not close it again.
	/// </summary>
	private float _touchDelayTime = 0f;
	private bool _isShow = false;
	
	void Update () 
	{
		if(_isShow == false)
			return;
		
		// 메뉴 열리고 딜레이 만큼 체크 제외
		if(_touchDelayTime > 0)
		{
			_touchDelayTime -= Time.deltaTime;
			if(_touchDelayTime < 0)
				_touchDelayTime = 0;
			
			return;
		}
		
		// Only the first touch is checked, and only when it ends.
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Ended)
			{
				CheckMenu();
			}
		}   
	}

	private void CheckMenu()
	{	
		if(_isShow == false)
			return;
		
		if(UICamera.lastHit.collider == null)
			return;

		// 서브 메뉴 터치시 리턴
		if(UICamera.lastHit.collider.transform.parent != null)
		{
			// Only a collider whose direct parent has this object's name counts as inside the
			// menu; any other hit closes it.
			if(UICamera.lastHit.collider.transform.parent.name.Equals(gameObject.name) == true)
				return;
		}	

		// While the tutorial runs, outside taps leave the menu open.
		if(Tutorial.IsTutorial() == true)
			return;

		HideMenu();
	}
	
	public void HideMenu()
	{
		_isShow = false;
		gameObject.SetActive(false);
		_touchDelayTime = 0f;
	}
	
	public void ToggleMenu()
	{
		_isShow = !_isShow;
		gameObject.SetActive(_isShow);
		if(_isShow == true)
		{
			// 메뉴 터치 딜레이 시간
			_touchDelayTime = 0.2f;
		}
	}
}
