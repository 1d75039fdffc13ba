/*
 * Lets the player choose how many runs to do, either as auto play or as a skip sent to the server.
 * The count starts at the dimension AP, capped at 100, and is kept in _curCount, which both the
 * slider and the Minus and Plus buttons change. On Yes, auto mode stores the count in the game
 * data, opens the auto overlay and schedules its CallReady; skip mode builds a skip request from
 * the dimension ID, the count and a character list read from saved options.
 */
using UnityEngine;

public class PopupDimensionTowerAutoCount : PopupBase
{
	public enum Type
	{
		Auto = 0,	//자동 진행.
		Skip,		//소탕.
		Max,
	}

	Type _type;

	int _dimensionID;


	int _curCount;			//현재 선택카운트.
	int _maxPlayCount;		//플레이 가능한 카운트.

	UILabel _count;
	UISlider _countSlider;
	bool _sliderChangeLock = false;

	public void InitPopup(int dimensionID , Type type)
	{
		_dimensionID = dimensionID;
		_type = type;

		// Both the start value and the limit come from AP: AP 250 gives a limit of 100 with the
		// count at 100, while AP 30 gives 30 for both.
		_curCount = Global.Instance._GameData._dimensionAP;

		_maxPlayCount = _curCount;

		if (_maxPlayCount > 100)
		{
			_maxPlayCount = 100;
			_curCount = _maxPlayCount;
		}

		Transform work = transform.Find("Background").Find("Count");

		_count = work.Find("Label").GetComponent<UILabel>();
		_countSlider = work.Find("Slider").GetComponent<UISlider>();
		// The slider starts full to match the starting count, which equals the limit.
		_countSlider.value = 1;
		_countSlider.numberOfSteps = _maxPlayCount;


		// Old handlers are cleared so that reopening the popup does not add a second one; the
		// delegate finds the method by name, so ChangeCountSlider must keep that name.
		_countSlider.onChange.Clear();
		
		EventDelegate eventDelegate = new EventDelegate();
		eventDelegate.Set(this , "ChangeCountSlider");
		_countSlider.onChange.Add(eventDelegate);
			
		UpdateCount();
	}

	//카운트가 바뀔때.
	void ChangeCountSlider()
	{
		if (_sliderChangeLock)
			return;

		// The cast truncates: with a limit of 30, a value of 0.5 gives 15 and a value of 0.99
		// gives 29.
		_curCount = (int)(_maxPlayCount * _countSlider.value);

		UpdateCount();
	}

	//카운트가 업데이트 됐을때.
	void UpdateCount()
	{
		_count.text =  string.Format(TableManager.String(64403) , _curCount);
	}

	public override void Message(UIButton btn)
	{
		if( btn.gameObject.name.Equals("Close") )
		{
			PopupManager.Instance.Close(gameObject);
		}
		else if(btn.gameObject.name.Equals("Minus"))
		{
			// Setting the slider value below fires onChange, so the lock stops ChangeCountSlider
			// from deriving the count again from the slider through the truncating cast.
			_sliderChangeLock = true;

			_curCount--;

			// The count never goes below 0, and the slider is set to exactly 0 at that end.
			if (_curCount <= 0)
			{
				_curCount = 0;
				_countSlider.value = 0;
			}
			else
			{
				_countSlider.value = _curCount / (float)_maxPlayCount;
			}
			
			_sliderChangeLock = false;
				
			UpdateCount();
		}
		else if(btn.gameObject.name.Equals("Plus"))
		{
			_sliderChangeLock = true;
			
			_curCount++;
			
			// The count never goes above the limit, and the slider is set to exactly 1 there.
			if (_curCount >= _maxPlayCount)
			{
				_curCount = _maxPlayCount;
				_countSlider.value = 1;
			}
			else
			{
				_countSlider.value = _curCount / (float)_maxPlayCount;
			}
			
			_sliderChangeLock = false;
				
			UpdateCount();
		}
		else if( btn.gameObject.name.Equals("Yes") )
		{
			// The popup closes first, so every early return below leaves it closed.
			PopupManager.Instance.Close(gameObject);

			// A count of zero only closes the popup.
			if (_curCount > 0)
			{
				if(_type == Type.Auto)
				{

					Global.Instance._GameData._isAutoDimensionPlay = true;
					Global.Instance._GameData._autoDimensionPlayCount = _curCount;
					// The run counter restarts at 0; GotoBattle compares it with the stored count
					// to know when to stop.
					Global.Instance._GameData._autoCurDimensionPlayCount = 0;

					PopupDimensionTowerAuto popup = PopupManager.Instance.Show<PopupDimensionTowerAuto>( PopupManager.PopupType.DimensionTowerAuto , Define.PopupAnimation.None, true );	
					popup.InitPopup(PopupDimensionTowerAuto.Type.Normal);
					
					// CallReady runs by name on the overlay after two seconds.
					popup.Invoke ("CallReady" , 2.0f);
				}
				else if(_type == Type.Skip)
				{
					DimensionTowerScene curScene = (SceneDirector.GetCurScene () as DimensionTowerScene);
					if(curScene != null)
					{
						// If the event tower check returns true, no skip request is sent.
						if(curScene.CheckEndEventTower() == true)
						{
							return;
						}
					}

					WWWBattleDimensionSkip wwwBattleDimensionSkip = WebConnector.Instance.Add<WWWBattleDimensionSkip>();

					wwwBattleDimensionSkip._inputParam._dimensionId = _dimensionID;
					// The count is at most 100, so it fits in a short.
					wwwBattleDimensionSkip._inputParam._skipCount = (short)_curCount;
					wwwBattleDimensionSkip._inputParam._charIdxList.Clear();
					wwwBattleDimensionSkip._inputParam._charIdList.Clear();


					string charOption = Option.GetOption(Option.OptionType.BattleDimensionCharList, string.Empty);
					string monsterOption = Option.GetOption(Option.OptionType.BattleDimensionMonList, string.Empty);

					// A saved value of "0" counts as no list.
					if(charOption.Equals("0"))
					{
						charOption = string.Empty;
					}
					if(monsterOption.Equals("0"))
					{
						monsterOption = string.Empty;
					}

					bool isFirstInit = false;
					// When neither dimension list is saved, the general battle character list is
					// used instead.
					if(string.IsNullOrEmpty(charOption) && string.IsNullOrEmpty(monsterOption))
					{
						isFirstInit = true;
					}

					if(isFirstInit)
					{
						charOption = Option.GetOption(Option.OptionType.BattleCharList, string.Empty);
					}

					// With no characters and a FallenEvent tower, a message is shown and nothing
					// is sent; other event types send the request with an empty list.
					if(string.IsNullOrEmpty(charOption) &&  curScene != null)
					{
						DesignDimensionEvent.EventType type = curScene.GetTypeEventTower();
						
						if(type == DesignDimensionEvent.EventType.FallenEvent)
						{
							MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53772);
							return;
						}
					}

					Character character = null;
					if(string.IsNullOrEmpty(charOption) == false)
					{
						// The option is a comma-separated list of IDs, so "12,34" looks up 12 and
						// 34; IDs with no matching owned character are skipped.
						string[] optionValList = charOption.Split(new string[]{","}, System.StringSplitOptions.RemoveEmptyEntries);
						
						foreach(string val in optionValList)
						{
							character = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(long.Parse(val));
							
							if (character != null)
							{
								wwwBattleDimensionSkip._inputParam._charIdxList.Add(character._idx);
								wwwBattleDimensionSkip._inputParam._charIdList.Add(character._designId);
							}
						}
					}
					
					wwwBattleDimensionSkip.Req();
				}
			}
		}
	}
}
