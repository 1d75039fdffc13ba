/*
 * Drives one entrance card for the cube mode, covering both the regular cube and the event cube.
 * InitCard sets the card's lock state from the player's honor rank and the cube tutorial, and
 * wires the card's button to Select. Select checks the honor rank again, then either plays the
 * unlock effect through OpenDimensionCube, whose animation ends in EndOpenDimensionCube, or
 * records which cube variant was chosen and loads its scene. UpdateTime counts down to the event
 * cube's end date and hides the label when no event record was loaded.
 */
using UnityEngine;
using System;

internal class DimensionCubeCard : DimensionCard
{
	private DesignEventCube	_designEventCube;

	public void InitCard(int eventId, PopupDimensionEntrance.EntranceType entranceType)
	{
		InitBase(eventId, entranceType);

		int			menuIndex	= int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_CUBE"));

		DesignHonor	openMenuHonor		= TableManager.Instance.GetDesignHonor(menuIndex);
		DesignHonor	playerCurrentHonor	= null;
		// During an expedition the rank comes from the expedition's own honor points; Select makes
		// the same choice, so the two must stay in step.
		if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
		{
			playerCurrentHonor	= TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._expeditionInfo._honorPoint);
		}
		else
		{
			playerCurrentHonor	= TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		}
		
		Transform	tutorialTransform	= transform.Find("Tutorial");
		if (null != tutorialTransform)
		{
			tutorialTransform.gameObject.SetActive(false);
		}
		
		// There are three states. Below the required rank, the lock stays up with text naming that
		// rank. At or above it, with the cube tutorial done, the lock is removed. Otherwise the
		// lock stays and the Tutorial marker is shown until Select plays the unlock effect.
		if (playerCurrentHonor._index < menuIndex)
		{
			_close.SetActive(true);
			
			UILabel	guideLabel	= _close.transform.Find("Label").GetComponent<UILabel>();
			guideLabel.text	= string.Format(TableManager.String(50011), TableManager.String(openMenuHonor._name) + " " + TableManager.String(openMenuHonor._subName));
		}
		else if (Tutorial.IsTutorialComplete(DesignTutorial.Group.DimensionCube) == true)
		{
			_close.SetActive(false);	
		}
		else
		{
			if (null != tutorialTransform)
			{
				tutorialTransform.gameObject.SetActive(true);
			}
			UILabel	guideLabel	= _close.transform.Find("Label").GetComponent<UILabel>();
			guideLabel.text	= string.Format(TableManager.String(50011), TableManager.String(openMenuHonor._name) + " " + TableManager.String(openMenuHonor._subName));
			_close.SetActive(true);
		}

		SceneDirector.BuildButtonMessage(this.gameObject, this, "Select");

		// Only a positive id loads an event record; with zero or less, _designEventCube stays null
		// and UpdateTime hides the label.
		if (eventId > 0)
		{
			_designEventCube		= TableManager.Instance.GetEventCube(eventId);
		}
	}

	protected override void UpdateTime()
	{
		if (null == _timeLabel)
		{
			return;
		}

		if (_designEventCube == null)
		{
			_timeLabel.gameObject.SetActive(false);
			return;
		}

		DateTime currentTime	= DateTime.UtcNow.AddHours(9);
		_timeLabel.gameObject.SetActive(true);

		TimeSpan sub	= _designEventCube._endDate - currentTime;

		// Each value is shown in its largest whole unit. For example, 100000 s left shows 1 with
		// 59103, 7200 s shows 2 with 59104 and 90 s shows 1 with 59105. 60 s or less, including a
		// past end date, shows 59106 with 0. Exactly 86400 s falls to the hour branch and shows
		// 24.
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
	
	private void Select(UIButton btn)
	{
		int			menuIndex		= int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_CUBE"));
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
		
		if (_entranceType == PopupDimensionEntrance.EntranceType.Cube)
		{
			if (Tutorial.IsTutorialComplete(DesignTutorial.Group.DimensionCube) == false )
			{
				OpenDimensionCube();
				return;
			}

			Global.Instance._GameData._isDimensionEventCube	= false;
			SceneDirector.ChangeScene("DimensionCube", SceneDirector.LoadingType.Fade);
		}

		// For the Cube type this check passes, because reaching it means the tutorial was
		// complete, and the EventCube branch below does not match.
		if (Tutorial.IsTutorialComplete(DesignTutorial.Group.DimensionCube) == false)
			return;
		
		if (_entranceType == PopupDimensionEntrance.EntranceType.EventCube)
		{
			if (TableManager.Instance.CheckEventCube() == false)
				return;
			
			Global.Instance._GameData._isDimensionEventCube	= true;
			SceneDirector.ChangeScene("DimensionEventCube", SceneDirector.LoadingType.Fade);
		}
	}
	
	public void OpenDimensionCube()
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
		ani.PlaySequence("Ani_FX_RankingOpen", EndOpenDimensionCube);
		
		Transform	tutorialTransform	= transform.Find("Tutorial");
		
		if (tutorialTransform != null)
		{
			tutorialTransform.gameObject.SetActive(false);
		}
	}
	
	public void EndOpenDimensionCube(GameObject obj)
	{
		// The lock is cleared only after the animation, so it stays visible while the effect
		// plays; the tutorial step then runs with EndTutorial as its callback.
		Destroy(obj);
		_close.SetActive(false);
		
		Tutorial.CheckTutorial(DesignTutorial.Group.DimensionCube, EndTutorial);
	}
}
