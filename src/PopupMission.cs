/*
 * Displays one mission group: title, a reset countdown or description, an optional group
 * completion reward with progress, a remaining-time label and a scrolled mission list for the
 * selected step. InitPopup loads the group row, caches UI references and opens the player's latest
 * step. ChangeStep restyles the step buttons, refills the scroll view with UpdateStepMission as
 * the per-row callback, and refreshes the New markers. Update redraws the daily countdown about
 * once a second. Message closes the popup, claims the group reward through WWWMissionReward or
 * switches steps, and RefreshMission redraws after mission state changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupMission : PopupBase {
	/// <summary>
	/// Static and shared by all instances; InitPopup clears it each time a mission popup is
	/// initialised.
	/// </summary>
	public static bool _missionGuide = false;

	/// <summary>
	/// Whole seconds of Time.time at the last countdown redraw. The value -1 makes the first Update
	/// redraw at once.
	/// </summary>
	int prevSeconds = -1;
	/// <summary>
	/// Highest step the player has reached in this group, according to the inventory; buttons above
	/// it are drawn locked.
	/// </summary>
	int _lastStep;
	int _curStep;
	List<DesignMission> _curMissionList;
	DesignMissionGroup _designMissionGroup;
	UIScrollView _scrollView;
	/// <summary>
	/// Stays null for groups that use the layout without step buttons, which makes ChangeStep and
	/// UpdateStepNewMark skip the button work.
	/// </summary>
	Transform _stepGrid;
	Transform _completeReward;
	UILabel _resetNotice;

	void Update() {
		// Time.time is truncated to whole seconds. For example, with prevSeconds 12, a time of
		// 12.9 skips the redraw and 13.1 redraws and stores 13.
		if( prevSeconds == -1 || (int)System.Math.Truncate(Time.time) - prevSeconds >= 1 ) {
			prevSeconds = (int)System.Math.Truncate(Time.time);
		} else {
			return;
		}
		// Returns early until a daily group is loaded, so it is harmless before InitPopup.
		UpdateResetTime();
	}

	public void InitPopup(int missionGroupID) {
		_missionGuide = false;
		QuickNotice.RemoveALL();

		_designMissionGroup = TableManager.Instance.GetMissionGroup(missionGroupID);
		// An unknown group id leaves every field unset and the prefab unchanged.
		if (_designMissionGroup == null) {
			return;
		}

		if (_designMissionGroup._type == DesignMissionGroup.MissionType.Daily) {
			// Daily groups reset their repeat missions in the inventory before any step or
			// progress is read below.
			Global.Instance.GetInventory().ResetRepeatMission();
		}
		
		_lastStep = Global.Instance.GetInventory().GetMissionGroupLastStep(_designMissionGroup._id);

		UILabel label = null;
		label = transform.Find("Name").Find("Label").GetComponent<UILabel>();
		label.text = TableManager.String(_designMissionGroup._title);
		
        // Must be assigned before UpdateResetTime, which writes to it. Non-daily groups keep their
        // description text because later countdown updates return early for them.
        _resetNotice = transform.Find("ResetNotice").Find("Label").GetComponent<UILabel>();
		
		if(_designMissionGroup._type != DesignMissionGroup.MissionType.Daily) {
            _resetNotice.text = TableManager.String(_designMissionGroup._desc);
		} else {
			UpdateResetTime();
		}
		_completeReward = transform.Find("CompleteReward");

		// A reward id of 0 means the group has no completion reward, so the panel is hidden.
		if(_designMissionGroup._rewardID == 0) {
			_completeReward.gameObject.SetActive(false);
		} else {
			_completeReward.gameObject.SetActive(true);

			Transform itemPos = _completeReward.Find("ItemPosition");
			label = _completeReward.Find("RewardLabel").GetComponent<UILabel>();

			DesignItem design = TableManager.Instance.GetDesignItem(_designMissionGroup._rewardID);
			// If no item row exists, the panel stays visible with no card, and RewardLabel keeps
			// its prefab text.
			if(design != null) {
				GameObject obj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
				GameObject i = NGUITools.AddChild(itemPos.gameObject, obj);
				ItemCard card = i.GetComponent<ItemCard>();
				Item item = new Item();
				item._designId = _designMissionGroup._rewardID;
				item._count = _designMissionGroup._rewardValue;
				item._isCondition = true;
				card.setCard(item, BaseCard.CardType.Item_Normal);

				// Items matching type 99 and detail type 1 show only the amount; all other items
				// show their name and the amount.
				if(design._type == 99 && design._detailType == 1) {
					label.text = string.Format(TableManager.String(100021), _designMissionGroup._rewardValue);
				} else {
					label.text = string.Format(TableManager.String(100022), TableManager.String(design._name), _designMissionGroup._rewardValue);
				}
			}
		}
		UpdateCompleteReward();

		Transform stepList = transform.Find("MissionStepList");
		Transform noStepList = transform.Find("NoStepList");

		// _isDailyMission decides which of the two list layouts is active; only MissionStepList
		// carries step buttons.
		stepList.gameObject.SetActive(_designMissionGroup._isDailyMission);
		noStepList.gameObject.SetActive(_designMissionGroup._isDailyMission == false);
		
		Transform activeStepList = null;
		activeStepList = _designMissionGroup._isDailyMission ? stepList : noStepList;

		// Remaining time is _endTime minus the current UTC time shifted by nine hours. For
		// example, 1 day 3 h 20 min uses string 100018, and 0 days 5 h uses 100019. Under an hour
		// uses 100020 with minutes only, and a past end time shows zero or negative minutes.
		TimeSpan span = _designMissionGroup._endTime - DateTime.UtcNow.AddHours(9);
		label = activeStepList.Find("Date").Find("Label").GetComponent<UILabel>();

		if(span.Days > 0) {
			label.text = string.Format(TableManager.String(100018), span.Days, span.Hours, span.Minutes);
		} else if(span.Hours > 0) {
			label.text = string.Format(TableManager.String(100019), span.Hours, span.Minutes);
		} else {
			label.text = string.Format(TableManager.String(100020), span.Minutes);
		}

		// The date row is hidden when _isDateShow is false, though its text is still computed.
		activeStepList.Find("Date").gameObject.SetActive(_designMissionGroup._isDateShow);

		if(_designMissionGroup._isDailyMission) {
			// 스크롤뷰
			_scrollView = stepList.Find("ScrollView").GetComponent<UIScrollView>();
			_stepGrid = stepList.Find("Step").Find("StepGrid");
		} else {
			// 스크롤뷰
			_scrollView = noStepList.Find("ScrollView").GetComponent<UIScrollView>();
		}

		_curStep = 0;
		// The popup opens on the latest step the player has reached.
		ChangeStep(_lastStep);

		int cmc = Global.Instance.GetInventory().GetCompletedDailyMissionCount();
	}
	
	/// <summary>
	/// Fetches the sorted missions for the step, restyles every step button, rebuilds the scroll
	/// list from the list count, then refreshes New markers.
	/// </summary>
	void ChangeStep(int step) {
		_curStep = step;
		_curMissionList = Global.Instance.GetInventory().GetMissionListFromStepSort(_designMissionGroup, _curStep);

		if (_stepGrid != null) {
			Transform trOne = null;
			UIButton btn = null;
			UILabel label = null;
			// Buttons are named "1", "2" and so on, and are found by that name. The loop is
			// bounded by childCount, so children beyond the group's _lastStep are hidden.
			for (int i = 1; i <= _stepGrid.childCount; ++i) {
				trOne = _stepGrid.Find(i.ToString());
				// Example with a 5-step group, a player at step 3 and current step 2: button 2
				// uses the _02 sprite, 1 and 3 use _01, and 4 and 5 are locked.
				if (i <= _designMissionGroup._lastStep){
					trOne.gameObject.SetActive(true);
					btn = trOne.GetComponent<UIButton>();
					label = trOne.Find("Label").GetComponent<UILabel>();
					if (i <= _lastStep) {
						if (i == _curStep) {
							// Normal groups use the plain sprites with a blue outline; other types
							// use the blue sprites with a red outline.
							if (_designMissionGroup._type == DesignMissionGroup.MissionType.Normal) {
								btn.normalSprite = "mission_btn_02";
								label.color = Util.GetColor(255f, 255f, 255f);
							} else {
								btn.normalSprite = "mission_btn_blue_02";
								label.color = Util.GetColor(155f, 255f, 25f);
							}
						} else {
							if (_designMissionGroup._type == DesignMissionGroup.MissionType.Normal) {
								btn.normalSprite = "mission_btn_01";
								label.color = Util.GetColor(255f, 255f, 255f);
							} else {
								btn.normalSprite = "mission_btn_blue_01";
								label.color = Util.GetColor(255f, 255f, 255f);
							}
						}
						btn.isEnabled = true;
						trOne.Find("Lock").gameObject.SetActive(false);
						if (_designMissionGroup._type == DesignMissionGroup.MissionType.Normal) {
							label.effectStyle = UILabel.Effect.Outline;
							label.effectColor = Util.GetColor(14f, 78f, 107f);	
						} else {
							label.effectStyle = UILabel.Effect.Outline;
							label.effectColor = Util.GetColor(107f, 14f, 14f);	
						}
					} else {
						btn.normalSprite = "mission_btn_03";
						btn.isEnabled = false;
						label.effectStyle = UILabel.Effect.None;
						label.color = Util.GetColor(196f, 196f, 196f);
						trOne.Find("Lock").gameObject.SetActive(true);
					}
				} else {
					trOne.gameObject.SetActive(false);
				}
			}
		}

		// 스크롤뷰 리스트 초기화.
		GameObject wrapObj = null;
		if (_designMissionGroup._type == DesignMissionGroup.MissionType.Normal) {
			wrapObj = ResManager.GetObject("Prefab/Object/", "Prefab_MissionSet");
		} else {
			wrapObj = ResManager.GetObject("Prefab/Object/", "Prefab_MissionSetBeginner");
		}
		// Creates list rows from the chosen prefab for _curMissionList.Count entries, filling each
		// through UpdateStepMission.
		Util.SetupWrapContentItem(_scrollView, wrapObj, _curMissionList.Count, UpdateStepMission);

		UpdateStepNewMark();
	}
	
	void UpdateStepNewMark() {
		if (_stepGrid != null) {
			Transform trOne = null;
			GameObject newObj = null;
			for (int i = 1; i <= _stepGrid.childCount; ++i) {
				trOne = _stepGrid.Find(i.ToString());
				newObj = trOne.Find("New").gameObject;
				newObj.SetActive(false);
				// Every marker is cleared first, then shown only for steps the group has and the
				// player has reached whose reward CheckMissionGroupReward reports.
				if (i <= _designMissionGroup._lastStep && i <= _lastStep) {
					if(Global.Instance.GetInventory().CheckMissionGroupReward(_designMissionGroup._id, i)) {
						newObj.SetActive(true);
					}
				}
			}
		}
	}

	void UpdateStepMission(GameObject obj, int wrapIndex, int realIndex) {
		// realIndex is made non-negative before indexing the list; for example, -2 reads entry 2.
		int idx = Mathf.Abs(realIndex);
		
		DesignMission design = _curMissionList[idx];
		obj.name = design._id.ToString();
		CompMission comp = obj.GetComponent<CompMission>();
		comp.InitData(idx, design);
	}
	
	/// <summary>
	/// Progress runs from 0 to 1. Below 1 shows Ing. At 1 or more, RewardClear shows if the group's
	/// mission record has _isReward set, otherwise GetReward shows, and a missing record counts as
	/// unclaimed.
	/// </summary>
	void UpdateCompleteReward() {
		if(_designMissionGroup._rewardID > 0) {
			UISlider slider = _completeReward.Find("Progress").GetComponent<UISlider>();
			slider.value = Global.Instance.GetInventory().GetMissionGroupProgress(_designMissionGroup._id);
			GameObject ing = _completeReward.Find("Ing").gameObject;
			GameObject getReward = _completeReward.Find("GetReward").gameObject;
			GameObject rewardClear = _completeReward.Find("RewardClear").gameObject;
			if(slider.value < 1f) {
				ing.SetActive(true);
				getReward.SetActive(false);
				rewardClear.SetActive(false);
			} else {
				ing.SetActive(false);

				Mission m = Global.Instance.GetInventory().GetMission(_designMissionGroup._id, true);
				if(m != null) {
					if(m._isReward == true) {
						getReward.SetActive(false);
						rewardClear.SetActive(true);
					} else {
						getReward.SetActive(true);
						rewardClear.SetActive(false);
					}
				} else {
					getReward.SetActive(true);
					rewardClear.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Counts down to the next midnight on a UTC+9 clock. For example, 21:15 gives a span of 2 h 45
	/// min. Only hours and minutes are shown.
	/// </summary>
	void UpdateResetTime() {
		if (_designMissionGroup == null) {
			return;
		}
		if (_designMissionGroup._type != DesignMissionGroup.MissionType.Daily) {
			return;
		}
		DateTime nowdate = DateTime.UtcNow.AddHours(9);
		DateTime tomorrow = nowdate.AddDays(1);
		DateTime nextdate = new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day);
		TimeSpan span = nextdate - nowdate;
		_resetNotice.text = string.Format(TableManager.String(100023), span.Hours, span.Minutes);
	}

	public override void Message(UIButton btn) {
		if( btn.gameObject.name.Equals("Close") ) {
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		} else if( btn.gameObject.name.Equals("GetReward") ) {
			// Before the request, a full roster or inventory for the reward's kind blocks the
			// claim with a message. Characters are checked with 0, while monsters and gacha items
			// use the reward amount.
			if(_designMissionGroup._rewardID > 0) {
				DesignItem design = TableManager.Instance.GetDesignItem(_designMissionGroup._rewardID);
				if (design._useFunctionType == DesignItem.functionType.character || design._useFunctionType == DesignItem.functionType.gachaCharacter ) {
					if( Global.Instance._GameData.isCharacterFull(0) ) {
                        InstanceMsg.Instance.AddMsg(TableManager.String(100016), InstanceMsg.Position.Center, 1.0f);
						return;
					}
				} else if (design._useFunctionType == DesignItem.functionType.monster || design._useFunctionType == DesignItem.functionType.gachaMonster) {
					if( Global.Instance._GameData.isMonsterFull(_designMissionGroup._rewardValue) ) {
						InstanceMsg.Instance.AddMsg(TableManager.String(100017), InstanceMsg.Position.Center, 1.0f);
						return;
					}
				} else if (design._useFunctionType == DesignItem.functionType.gachaItem) {
					if( Global.Instance._GameData.isItemFull(_designMissionGroup._rewardValue) ) {
						InstanceMsg.Instance.AddMsg(TableManager.String(53562), InstanceMsg.Position.Center, 1.0f);
						return;
					}
				}
			}

			// The request carries the group flag, the group id and the completed daily mission
			// count, and keeps the pressed button.
			WWWMissionReward www = WebConnector.Instance.Add<WWWMissionReward>();
			www._inputParam._isGroup = true;
			www._inputParam._missionID = _designMissionGroup._id;
			www._inputParam._completedDailyMissionCount = Global.Instance.GetInventory().GetCompletedDailyMissionCount();
			www._reqButton = btn;
			www.Req();
		} else if (btn.transform.parent != null && btn.transform.parent.name.Equals("StepGrid")) {
			int s = int.Parse(btn.gameObject.name);
			ChangeStep(s);
		}
	}

	/// <summary>
	/// Group updates redraw only the reward panel. Single-mission updates reread the reached step
	/// and rebuild the current step's list.
	/// </summary>
	public void RefreshMission(int missionID, bool isGroup) {
		if(isGroup) {
			UpdateCompleteReward();
		} else {
			_lastStep = Global.Instance.GetInventory().GetMissionGroupLastStep(_designMissionGroup._id);
			ChangeStep(_curStep);
		}
	}
}
