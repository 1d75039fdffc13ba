/*
 * Handles slot-selection markers in the town or agit scene. SelectPosition reads the slot from the
 * name of the button's third ancestor and passes it to the scene. When a touch ends on any
 * collider other than "Select", CheckMenu cancels selection mode, unless that touch scrolled or
 * pinched the map. Init must run first, since it finds the map's ScrollItem and PinchZoom under
 * the scene's root.
 */
using System;
using UnityEngine;

public class FacilitySelect : MonoBehaviour
{
	private FacilitySelect.Type _type = FacilitySelect.Type.None;

	private bool _ignoreCheck;

	private ScrollItem _scrollItem;

	private PinchZoom _pinchZoom;

	private void Update()
	{
		// A touch that drags or pinch-zooms the map sets this, so its release does not cancel
		// selection; CheckMenu clears it on the next ended touch.
		if (this._scrollItem != null && this._scrollItem.mStarted)
		{
			this._ignoreCheck = true;
		}
		if (this._pinchZoom != null && this._pinchZoom.IsScaling())
		{
			this._ignoreCheck = true;
		}
		if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)
		{
			this.CheckMenu();
		}
	}

	public void Init(FacilitySelect.Type type)
	{
		this._type = type;
		if (this._type == FacilitySelect.Type.Town)
		{
			TownScene townScene = SceneDirector.GetCurScene() as TownScene;
			GameObject gameObject = townScene._townRoot.transform.Find("BackgroundRoot").Find("Town").gameObject;
			this._scrollItem = gameObject.GetComponent<ScrollItem>();
			this._pinchZoom = gameObject.GetComponent<PinchZoom>();
		}
		else if (this._type == FacilitySelect.Type.Agit)
		{
			GuildAgitScene guildAgitScene = SceneDirector.GetCurScene() as GuildAgitScene;
			GameObject gameObject = guildAgitScene._agitRoot.transform.Find("BackgroundRoot").Find("Agit").gameObject;
			this._scrollItem = gameObject.GetComponent<ScrollItem>();
			this._pinchZoom = gameObject.GetComponent<PinchZoom>();
		}
		SceneDirector.BuildButtonMessage(base.gameObject, this, "SelectPosition");
	}

	private void CheckMenu()
	{
		if (this._ignoreCheck)
		{
			this._ignoreCheck = false;
			return;
		}
		// Releasing over no collider, or over a "Select" marker, leaves the mode unchanged.
		if (UICamera.lastHit.collider == null)
		{
			return;
		}
		if (UICamera.lastHit.collider.gameObject.name.Equals("Select"))
		{
			return;
		}
		if (this._type == FacilitySelect.Type.Town)
		{
			TownScene townScene = SceneDirector.GetCurScene() as TownScene;
			if (townScene != null)
			{
				townScene.SetSelectMode(TownScene.SelectMode.None, 0);
			}
		}
		else if (this._type == FacilitySelect.Type.Agit)
		{
			GuildAgitScene guildAgitScene = SceneDirector.GetCurScene() as GuildAgitScene;
			if (guildAgitScene != null)
			{
				guildAgitScene.SetSelectMode(GuildAgitScene.SelectMode.None, 0);
			}
		}
	}

	public void SelectPosition(UIButton btn)
	{
		// The slot comes from three levels up, so a button whose great-grandparent is named "7"
		// selects slot 7.
		short slot = short.Parse(btn.transform.parent.parent.parent.name);
		if (this._type == FacilitySelect.Type.Town)
		{
			TownScene townScene = SceneDirector.GetCurScene() as TownScene;
			if (townScene != null)
			{
				townScene.SelectPosition(slot);
			}
		}
		else if (this._type == FacilitySelect.Type.Agit)
		{
			GuildAgitScene guildAgitScene = SceneDirector.GetCurScene() as GuildAgitScene;
			if (guildAgitScene != null)
			{
				guildAgitScene.SelectPosition(slot);
			}
		}
	}

	public enum Type
	{
		None,
		Town,
		Agit
	}
}
