/*
 * Drives the entrance card for the dimension fragment mode, gated by the MENUOPEN_DIMENSION honor
 * rank and by the dimension tower tutorial. InitCard sets the lock and the tutorial marker from
 * those two checks, loads the fragment event record, fills the Name label and refreshes the
 * remaining time. Select checks the rank again. While the tutorial is unfinished it hands the
 * unlock to the open PopupDimensionEntrance; otherwise it stores the event id in game data and
 * loads the DimensionFragment scene. The card's own unlock effect ends in EndOpenDimensionTower,
 * which clears the lock and reports back to that popup.
 */
using UnityEngine;
using System;

internal class DimensionFragmentCard : DimensionCard
{
	private DesignFragmentEvent	_designFragmentEvent;

	public void InitCard(int eventId, PopupDimensionEntrance.EntranceType entranceType)
	{
		InitBase(eventId, entranceType);

		int			menuIndex	= int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_DIMENSION"));

		DesignHonor	openMenuHonor		= TableManager.Instance.GetDesignHonor(menuIndex);
		DesignHonor	playerCurrentHonor	= null;
		if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
		{
			playerCurrentHonor	= TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._expeditionInfo._honorPoint);
		}
		else
		{
			playerCurrentHonor	= TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		}
		
		UILabel		guideLabel			= null;
		Transform	tutorialTransform	= transform.Find("Tutorial");
		if (null != tutorialTransform)
		{
			tutorialTransform.gameObject.SetActive(false);
		}
		
		// These are the same three lock states as the cube card, but the unlock depends on the
		// DimensionTower tutorial group rather than a fragment group.
		if (playerCurrentHonor._index < menuIndex)
		{
			_close.SetActive(true);
			
			guideLabel	= _close.transform.Find("Label").GetComponent<UILabel>();
			guideLabel.text	= string.Format(TableManager.String(50011), TableManager.String(openMenuHonor._name) + " " + TableManager.String(openMenuHonor._subName));
		}
		else if (Tutorial.IsTutorialComplete(DesignTutorial.Group.DimensionTower) == true)
		{
			_close.SetActive(false);	
		}
		else
		{
			if (null != tutorialTransform)
			{
				tutorialTransform.gameObject.SetActive(true);
			}
			
			guideLabel	= _close.transform.Find("Label").GetComponent<UILabel>();
			guideLabel.text	= string.Format(TableManager.String(50011), TableManager.String(openMenuHonor._name) + " " + TableManager.String(openMenuHonor._subName));
			_close.SetActive(true);
		}

		SceneDirector.BuildButtonMessage(this.gameObject, this, "Select");

		// The record is fetched for any id and is read both by the Name label below and by
		// UpdateTime.
		_designFragmentEvent		= TableManager.Instance.GetFragmentEvent(eventId);

		Transform	nameTransform	= this.transform.Find("Name");
		if (nameTransform != null)
		{
			UILabel	nameLabel	= nameTransform.GetComponent<UILabel>();
			nameLabel.text		= TableManager.String(_designFragmentEvent._name);
		}
		
		// Calling it here fills the time label as soon as the card is built.
		UpdateTime();
	}
	
	protected override void UpdateTime()
	{
		if (null == _timeLabel)
		{
			return;
		}

		if (_designFragmentEvent == null)
		{
			_timeLabel.gameObject.SetActive(false);
			return;
		}

		DateTime currentTime	= DateTime.UtcNow.AddHours(9);
		_timeLabel.gameObject.SetActive(true);

		// Only Normal events get a countdown; for other types the label is made visible but its
		// text is left as it was.
		if (_designFragmentEvent._eventType == DesignFragmentEvent.EventType.Normal)
		{
			TimeSpan sub	= _designFragmentEvent._endDate - currentTime;
			
			// For example, 5400 s left is above 3600, so 59104 is shown with 1; the int cast drops
			// the fraction of an hour.
			if ( sub.TotalSeconds > 86400 )
			{
				_timeLabel.text	= string.Format(TableManager.String(59103), (int)(sub.TotalSeconds / 86400));
			}
			else if ( sub.TotalSeconds > 3600 )
			{
				_timeLabel.text	= string.Format(TableManager.String(59104), (int)(sub.TotalSeconds / 3600));
			}
			else if ( sub.TotalSeconds > 60 )
			{
				_timeLabel.text	= string.Format(TableManager.String(59105), (int)(sub.TotalSeconds / 60));
			}
			else
			{
				_timeLabel.text	= string.Format(TableManager.String(59106), 0);
			}
		}
	}
	
	private void Select(UIButton btn)
	{
		int			menuIndex		= int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_DIMENSION"));
		DesignHonor	playerHonor	= null;
		if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
		{
			playerHonor	= TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._expeditionInfo._honorPoint);
		}
		else
		{
			playerHonor	= TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		}
		
		if (playerHonor._index < menuIndex)
		{
			return;
		}
		
		if (_entranceType == PopupDimensionEntrance.EntranceType.DimensionFragment)
		{
			// Before the tower tutorial is finished, selecting asks the entrance popup to run its
			// OpenDimensionTower and leaves the scene unchanged; with no popup found, nothing
			// happens.
			if (Tutorial.IsTutorialComplete(DesignTutorial.Group.DimensionTower) == false )
			{
				PopupDimensionEntrance	popupEntrance	= PopupManager.Instance.GetPopupScript<PopupDimensionEntrance>(PopupManager.PopupType.DimensionEntrance);
				if (null != popupEntrance)
				{
					popupEntrance.OpenDimensionTower();
				}
				return;
			}

			// The chosen event id reaches the DimensionFragment scene through game data, so it
			// must be stored before the scene change.
			Global.Instance._GameData._dimensionFragmentEventID	= _eventId;
			SceneDirector.ChangeScene("DimensionFragment", SceneDirector.LoadingType.Fade);
		}
	}
	
	public void OpenDimensionTower()
	{
		GameObject	effectData			= ResManager.GetObject("FxData/", "Prefab_FX_LockOpen");
		GameObject	effect				= NGUITools.AddChild(gameObject, effectData);
		effect.name						= "OpenEffect";
		
		UISprite	backgorundSpr		= transform.Find("Background").GetComponent<UISprite>();
		TargetRenderQChanger[]	chg		= effect.GetComponentsInChildren<TargetRenderQChanger>(true);
		for (int i=0; i<chg.Length; ++i)
		{
			chg[i].SetTarget(backgorundSpr, 3);
		}
		AnimationSequence	ani			= effect.AddComponent<AnimationSequence>();
		ani.PlaySequence("Ani_FX_RankingOpen", EndOpenDimensionTower);
		
		Transform	tutorialTransform	= transform.Find("Tutorial");
		
		if (tutorialTransform != null)
		{
			tutorialTransform.gameObject.SetActive(false);
		}
	}
	
	public void EndOpenDimensionTower(GameObject obj)
	{
		// The finished effect is destroyed and the lock cleared before the popup is told that the
		// unlock is done.
		Destroy(obj);
		_close.SetActive(false);
		
		PopupDimensionEntrance	popupEntrance	= PopupManager.Instance.GetPopupScript<PopupDimensionEntrance>(PopupManager.PopupType.DimensionEntrance);
		if (null != popupEntrance)
		{
			popupEntrance.EndOpenDimensionTower();
		}
	}
}
