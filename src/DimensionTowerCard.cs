/*
 * Drives the entrance card for dimension tower modes: season, event and fallen-event towers.
 * InitCard gates the card on the MENUOPEN_DIMENSION honor rank and the tower tutorial, loads the
 * tower event record, fills its name and condition icons, and refreshes the time left. For season
 * towers, UpdateTime works out the next season change from config values and the last update time
 * in game data; other towers count down to the record's end date. Select resets the stored floor,
 * saves the event id and loads the DimensionTower scene. While the tutorial is unfinished, it
 * instead asks the entrance popup to start the unlock, whose animation on the card reports back to
 * that popup when it ends.
 */
using UnityEngine;
using System;

internal class DimensionTowerCard : DimensionCard
{
	private DesignDimensionEvent	_designDimensionEvent;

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
		
		// Below the rank, the lock shows text naming the needed honor. At the rank with the tower
		// tutorial done, the lock is removed. Otherwise both the lock and the Tutorial marker stay
		// up.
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

		_designDimensionEvent		= TableManager.Instance.GetDimensionEvent(eventId);

		Transform	nameTransform	= this.transform.Find("Name");
		if (nameTransform != null)
		{
			UILabel	nameLabel	= nameTransform.GetComponent<UILabel>();
			nameLabel.text		= TableManager.String(_designDimensionEvent._name);
		}

		Transform	iconPosition	= this.transform.Find("IconPosition");
		if (iconPosition != null)
		{
			UIGrid	grid	= iconPosition.GetComponent<UIGrid>();
			// The event record lays out its own condition icons into the IconPosition grid.
			_designDimensionEvent.SetConditionIcon(grid);
		}
		
		UpdateTime();
	}
	
	protected override void UpdateTime()
	{
		if (null == _timeLabel)
		{
			return;
		}

		if (_designDimensionEvent == null)
		{
			_timeLabel.gameObject.SetActive(false);
			return;
		}

		DateTime currentTime	= DateTime.UtcNow.AddHours(9);
		_timeLabel.gameObject.SetActive(true);

		if (_designDimensionEvent._eventType == DesignDimensionEvent.EventType.Season)
		{
			// Without a season record for the last reached level, the label stays visible with its
			// old text.
			DesignDimensionSeason nextSeasonDesign = TableManager.Instance.GetDimensionSeason(Global.Instance._GameData._dimensionLastLevel);
			if (nextSeasonDesign == null)
			{
				return;
			}
			
			// Three config values drive the season clock. The cycle is 1 for daily and 2 for
			// weekly. The weekday is counted as System.DayOfWeek, with Sunday as 0. The hour is
			// passed with the last update time to Util.gettimeoftruncate.
			int		refreshCycle	= int.Parse(TableManager.GameConfig("DIMENSION_SEASONTERM"));
			int		refreshWeekday	= int.Parse(TableManager.GameConfig("DIMENSION_SEASONCHANGEDAY"));
			int		refreshTime		= int.Parse(TableManager.GameConfig("DIMENSION_SEASONCHANGETIME"));
			
			DateTime	resetDate	= Util.gettimeoftruncate(Global.Instance._GameData._dimensionUpdateTime, refreshTime);
			DateTime	curDate		= DateTime.UtcNow.AddHours(9);
			
			TimeSpan	remainTime	= new TimeSpan();
			
			// 갱신 주기에 따라 갱신시간 계산/더하기
			if (refreshCycle == 1)
			{
				// On the daily cycle, the next change is one day after resetDate.
				DateTime refreshDate	= resetDate;
				refreshDate				= refreshDate.AddDays(1);
				remainTime				= refreshDate - curDate;
			}
			else if (refreshCycle == 2)
			{
				DateTime refreshDate	= resetDate;
				// The weekly cycle moves resetDate forward to the configured weekday. For example,
				// a Wednesday (3) with weekday 5 adds 2 days and lands on Friday, while weekday 1
				// adds 1 - 3 + 7 = 5 days and lands on the next Monday. On the same weekday, a
				// week is added when resetDate's day of year is not after today's.
				if (refreshWeekday > (int)refreshDate.DayOfWeek)
				{
					refreshDate	= refreshDate.AddDays(refreshWeekday - (int)refreshDate.DayOfWeek);
				}
				else if (refreshWeekday < (int)refreshDate.DayOfWeek)
				{
					refreshDate	= refreshDate.AddDays(refreshWeekday - (int)refreshDate.DayOfWeek + 7);
				}
				else if (refreshDate.DayOfYear <= curDate.DayOfYear)
				{
					refreshDate	= refreshDate.AddDays(7);
				}
				
				// Any change hour under 24 pulls the date back one day. A result not after the
				// last update time is then pushed a further week, so the countdown targets a later
				// change.
				if (refreshTime < 24)
				{
					refreshDate	= refreshDate.AddDays(-1);
				}
				
				if (refreshDate <= Global.Instance._GameData._dimensionUpdateTime)
				{
					refreshDate	= refreshDate.AddDays(7);
				}
				
				remainTime	= refreshDate - curDate;
			}
			
			// Any other cycle value leaves remainTime at zero, which shows 59106. The total is cut
			// to whole seconds before the day, hour and minute buckets.
			int		remainSec	= (int)remainTime.TotalSeconds;
			
			if (remainSec > 86400)
			{
				// For example, 200000 s left gives 200000 / 86400 = 2 with 59103.
				_timeLabel.text	= string.Format(TableManager.String(59103), remainSec / 86400);
			}
			else if (remainSec > 3600)
			{
				_timeLabel.text	= string.Format(TableManager.String(59104), remainSec / 3600);
			}
			else if (remainSec > 60)
			{
				_timeLabel.text	= string.Format(TableManager.String(59105), remainSec / 60);
			}
			else
			{
				// Unlike the other branches, the string here is shown without formatting.
				_timeLabel.text	= TableManager.String(59106);
			}
		}
		else
		{
			// Non-season towers count down to _endDate on the same UTC-plus-nine clock with the
			// same thresholds.
			TimeSpan sub	= _designDimensionEvent._endDate - currentTime;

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
		
		// All three tower entrance types share one scene, and each entry starts again from floor 0
		// with the chosen event id.
		if (_entranceType == PopupDimensionEntrance.EntranceType.SeasonDimensionTower ||
			_entranceType == PopupDimensionEntrance.EntranceType.EventDimensionTower ||
			_entranceType == PopupDimensionEntrance.EntranceType.FallenEventDimensionTower)
		{
			if (Tutorial.IsTutorialComplete(DesignTutorial.Group.DimensionTower) == false )
			{
				PopupDimensionEntrance	popupEntrance	= PopupManager.Instance.GetPopupScript<PopupDimensionEntrance>(PopupManager.PopupType.DimensionEntrance);
				if (null != popupEntrance)
				{
					popupEntrance.OpenDimensionTower();
				}
				return;
			}
			
			Global.Instance._GameData._lastDimensionFloor	= 0;
			Global.Instance._GameData._curDimensionEventID	= _eventId;
			SceneDirector.ChangeScene("DimensionTower", SceneDirector.LoadingType.Fade);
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
		Destroy(obj);
		_close.SetActive(false);
		
		PopupDimensionEntrance	popupEntrance	= PopupManager.Instance.GetPopupScript<PopupDimensionEntrance>(PopupManager.PopupType.DimensionEntrance);
		if (null != popupEntrance)
		{
			popupEntrance.EndOpenDimensionTower();
		}
	}
}
