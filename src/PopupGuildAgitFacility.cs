/*
 * Shows one guild facility's build progress and lets the player send three kinds of support to it:
 * a character, equipment, or materials. InitPopup copies the given data, reads the facility's
 * design row, caches the panel and label references, and fills in the static info and support
 * sections. After that, Update calls UpdateSupportTime about once a second to redraw the
 * countdowns, and UpdateSupportTime relies on the labels that InitPopup cached. An active facility
 * shows only its completion countdown; when that countdown runs out, the popup asks the scene to
 * update the slot and closes itself. An inactive facility shows the support sections, and a server
 * refresh is requested once the support cooldown has ended and waiting panels are still visible.
 */
using UnityEngine;

public class PopupGuildAgitFacility : PopupBase
{
	/// <summary>
	/// Set by Refresh and never cleared in this class, so the stale-state check in
	/// UpdateSupportTime sends at most one refresh request per popup instance.
	/// </summary>
	public bool					_isRefresh;

	private DesignAgitFacility 	_designAgitFacility;
	private CharacterCard 		_characterCard;
	private Transform			_characterWaiting;
	private Transform			_equipmentWaiting;
	private Transform			_materialWaiting;
	private Transform			_supportComplete;
	private UILabel				_limitTime;
	private UILabel 			_characterSuppoertWorkingTime;
	private UILabel 			_characterWaitingTime;
	private UILabel 			_equipmentWaitingTime;
	private UILabel 			_materialWaitingTime;
	private UILabel 			_supportCompleteTime;
	private GameObject			_characterSupportBtn;
	private GameObject			_equipmentSupportBtn;
	private GameObject			_materialSupportBtn;

	/// <summary>
	/// Filled by Copy in InitPopup, so this popup works from its own snapshot of the values it was
	/// opened with; both objects are handed on to the support popups.
	/// </summary>
	private AgitFacilityPramOutPutData _data 			= new AgitFacilityPramOutPutData();
	private AgitFacilitySupportPramOutPutData _dataSupport	= new AgitFacilitySupportPramOutPutData();

	/// <summary>
	/// Whole seconds of Time.time at the last countdown redraw; -1 means none has happened yet, so
	/// the first Update redraws at once.
	/// </summary>
	private int _prevWorkCheckSeconds	= -1;

	void Update()
	{
		// Redraws when the truncated second changes. Example: last redraw at 12.7 stored 12; at
		// 12.9 the difference is 0 and nothing happens; at 13.1 it is 1, so it redraws and stores
		// 13.
		if(_prevWorkCheckSeconds == -1 || 1 <= (int)System.Math.Truncate(Time.time) - _prevWorkCheckSeconds )
		{
			_prevWorkCheckSeconds = (int)System.Math.Truncate(Time.time);
			UpdateSupportTime();
		}
	}

	public void InitPopup( AgitFacilityPramOutPutData data, AgitFacilitySupportPramOutPutData dataSupport )
	{
		_data.Copy(data);
		_dataSupport.Copy(dataSupport);

		// The design row supplies the name, icon, description, tool item type and build item list
		// used below and in UpdateSupportInfo.
		_designAgitFacility = TableManager.Instance.GetAgitFacility(_data._facilityId);

		UILabel tLabel = null;
		UISprite tSprite = null;

		tLabel = transform.Find("TopInfo").Find("Label").GetComponent<UILabel>();
		tLabel.text = TableManager.String(_designAgitFacility._name);

		tSprite = transform.Find("FacilityIcon").GetComponent<UISprite>();
		tSprite.atlas = ResManager.GetAtlas( _designAgitFacility._folder, _designAgitFacility._atlas );
		tSprite.spriteName = _designAgitFacility._image;

		tLabel = transform.Find("FacilityInfo").Find("Label").GetComponent<UILabel>();
		tLabel.text = TableManager.String(_designAgitFacility._description);

		// The card is created only once, so calling InitPopup again reuses it instead of stacking
		// another card under CardPosition.
		if( _characterCard == null )
		{
			_characterCard = NGUITools.AddChild(
				transform.Find("CharacterSupport").Find("CardPosition").gameObject,
				ResManager.GetObject( "Prefab/Object/", "Prefab_CharacterCard" ) ).GetComponent<CharacterCard>();
		}
		
		_characterWaiting	= transform.Find("CharacterWaiting");
		_equipmentWaiting	= transform.Find("EquipmentWaiting");
		_materialWaiting	= transform.Find("MaterialWaiting");
		_supportComplete	= transform.Find("SupportComplete");
		_limitTime			= transform.Find("LimitTimeLabel").GetComponent<UILabel>();
		_characterSuppoertWorkingTime	= transform.Find("CharacterSupport").Find("Label").GetComponent<UILabel>();
		_characterWaitingTime			= _characterWaiting.Find("TimeLabel").GetComponent<UILabel>();
		_equipmentWaitingTime			= _equipmentWaiting.Find("TimeLabel").GetComponent<UILabel>();
		_materialWaitingTime			= _materialWaiting.Find("TimeLabel").GetComponent<UILabel>();
		_supportCompleteTime			= _supportComplete.Find("TimeLabel").GetComponent<UILabel>();

		_characterSupportBtn			= transform.Find("CharacterSupport").Find("GoSupportBtn").gameObject;
		_equipmentSupportBtn			= transform.Find("EquipmentSupport").Find("GoSupportBtn").gameObject;
		_materialSupportBtn				= transform.Find("MaterialSupport").Find("GoSupportBtn").gameObject;

		// The labels above must be cached first, because UpdateSupportInfo ends by calling
		// UpdateSupportTime, which writes to them.
		UpdateFacilityBuildInfo();		
		UpdateSupportInfo();
	}

	void UpdateFacilityBuildInfo()
	{
		// The value is used as a fraction. The slider takes it directly, and the label shows it
		// times 100, truncated, so 0.456 displays as 45.
		float tPercent = Global.Instance._GameData._agit.GetFacilityBuildPercent(_data._slot);
		
		UILabel tLabel = transform.Find("FacilityInfo").Find("Point").Find("Label").GetComponent<UILabel>();
		tLabel.text = string.Format(TableManager.String(106923), (int)(tPercent * 100));
		
		UISlider tSlider = transform.Find("FacilityInfo").Find("Point").Find("Guage").GetComponent<UISlider>();
		tSlider.value = tPercent;
	}

	void UpdateSupportInfo()
	{
		// Every time comparison in this class uses UTC shifted by nine hours, the same basis as
		// the deadlines in _data and _dataSupport.
		System.DateTime tDate = System.DateTime.UtcNow.AddHours( 9 );

		UILabel tLabel = null;

		// An active facility takes no more support, so only the completion panel stays visible.
		if( _data._isActive )
		{
			transform.Find("CharacterSupport").gameObject.SetActive(false);
			transform.Find("EquipmentSupport").gameObject.SetActive(false);
			transform.Find("MaterialSupport").gameObject.SetActive(false);
		
			_characterWaiting.gameObject.SetActive(false);
			_equipmentWaiting.gameObject.SetActive(false);
			_materialWaiting.gameObject.SetActive(false);
			_supportComplete.gameObject.SetActive(true);
		}
		else
		{
			transform.Find("CharacterSupport").gameObject.SetActive(true);
			transform.Find("EquipmentSupport").gameObject.SetActive(true);
			transform.Find("MaterialSupport").gameObject.SetActive(true);

			Transform tParent = transform.Find("CharacterSupport");
			tLabel = tParent.Find("CountLabel").GetComponent<UILabel>();
			tLabel.text = string.Format(TableManager.String(106928), _data._workCnt, _data._workMax);
			tLabel = tParent.Find("NowWorkingLabel").GetComponent<UILabel>();
			tLabel.text = string.Format(TableManager.String(106943), _data._workingCnt);
			Character tCharacter = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(_dataSupport._charIdx);
			_characterCard.setCard(tCharacter, BaseCard.CardType.Character_AgitFacility_Selected, false, null);

			tParent = transform.Find("EquipmentSupport");
			// _needToolItemType is read as three entries: [0] is the grade id, and [1] and [2] are
			// the two keys for the item type lookup.
			DesignItemGrade tGrade = TableManager.Instance.GetDesignItemGrade(_designAgitFacility._needToolItemType[0] );
			DesignItemType tItemType = TableManager.Instance.GetDesignItemType(_designAgitFacility._needToolItemType[1], _designAgitFacility._needToolItemType[2]);
			tLabel = tParent.Find("EquipmentInfo").Find("GradeLabel").GetComponent<UILabel>();
			tLabel.text = string.Format(TableManager.String(106939), TableManager.String(tGrade._name) );
			tLabel = tParent.Find("EquipmentInfo").Find("TypeLabel").GetComponent<UILabel>();
			tLabel.text = string.Format(TableManager.String(106940), TableManager.String(tItemType._mainLanguageId) + " " + TableManager.String(tItemType._subLanguageId) );
			tLabel = tParent.Find("CountLabel").GetComponent<UILabel>();
			tLabel.text = string.Format(TableManager.String(106928), _data._equipCnt, _data._equipMax);

			tParent = transform.Find("MaterialSupport");
			GameObject tObject = ResManager.GetObject( "Prefab/Object/", "Prefab_ItemCard" ) ;
			ItemCard itemCard = null;
			UIGrid tGrid = tParent.Find("ItemSet").GetComponent<UIGrid>();
			// Old cards are removed first, so that re-running this does not duplicate the material
			// list.
			Util.RemoveChild( tGrid.transform, true );
			// One card is shown per required build item key, always with count 1; the pair's value
			// is not read here.
			foreach( var index in _designAgitFacility._needBuildItem )
			{
				itemCard = NGUITools.AddChild(tGrid.gameObject, tObject).GetComponent<ItemCard>();
				Item tItem = new Item();
				tItem._designId = index.Key;
				tItem._count = 1;
				tItem._isCondition = true;
				itemCard.setCard(tItem, BaseCard.CardType.Item_AgitSupportSelectItem, false, null );
			}
			tGrid.Reposition();

			// Counts the materials whose delivered amount has reached its maximum. Example:
			// _matCnt {5,2,3} against _matMax {5,4,3} gives 2, so the label shows 2 of 3. Message
			// repeats the same count.
			int tMatCnt = 0;
			int tMatMax = _data._matMax.Count;
			for( int i = 0; i < _data._matMax.Count; i++ )
			{
				if( _data._matCnt[i] >= _data._matMax[i] )
				{
					tMatCnt++;
				}
			}
			tLabel = tParent.Find("CountLabel").GetComponent<UILabel>();
			tLabel.text = string.Format(TableManager.String(106928), tMatCnt, tMatMax );

			// Waiting panels show while the support cooldown is still running, or while a
			// character sent last time (type 1 with a character index) is still assigned. The
			// panel and button for the type used last stay hidden, so only the other two types
			// show as waiting.
			if( tDate < _dataSupport._timeSupport || (_dataSupport._lastSupportType == 1 && 0 < _dataSupport._charIdx) )
			{
				_characterWaiting.gameObject.SetActive( _dataSupport._lastSupportType == 1 ? false : true );
				_equipmentWaiting.gameObject.SetActive( _dataSupport._lastSupportType == 2 ? false : true );
				_materialWaiting.gameObject.SetActive( _dataSupport._lastSupportType == 3 ? false : true );
				_characterSupportBtn.SetActive( _dataSupport._lastSupportType == 1 ? false : true );
				_equipmentSupportBtn.SetActive( _dataSupport._lastSupportType == 2 ? false : true );
				_materialSupportBtn.SetActive( _dataSupport._lastSupportType == 3 ? false : true );
			}
			else
			{
				_characterWaiting.gameObject.SetActive(false);
				_equipmentWaiting.gameObject.SetActive(false);
				_materialWaiting.gameObject.SetActive(false);
				_characterSupportBtn.SetActive(true);
				_equipmentSupportBtn.SetActive(true);
				_materialSupportBtn.SetActive(true);
			}
		}
		
		// Draws the countdown text right away rather than waiting for the next Update tick.
		UpdateSupportTime();
	}

	public void UpdateSupportTime()
	{
		System.DateTime tDate = System.DateTime.UtcNow.AddHours( 9 );

		if( _data._isActive )
		{
			// Checking activeSelf first avoids a SetActive call on every per-second tick.
			if( _limitTime.gameObject.activeSelf == true )
			{
				_limitTime.gameObject.SetActive(false);
			}

			// Hours are truncated (2h59m shows 2). Below one hour the minutes component is shown.
			// Below one minute a fixed string is shown instead.
			System.TimeSpan tSpanDate = _data._timeActive - tDate;
			if( tSpanDate.TotalMilliseconds > 0 )
			{
				if(tSpanDate.TotalHours >= 1)
				{
					_supportCompleteTime.text = string.Format(TableManager.String(106944), (int)(tSpanDate.TotalHours) );
				}
				else if(  tSpanDate.Minutes >= 1 )
				{
					_supportCompleteTime.text = string.Format(TableManager.String(106945), tSpanDate.Minutes );
				}
				else
				{
					_supportCompleteTime.text = TableManager.String(53743) ;
				}
			}
			else
			{
				// Deadline passed: the text shows zero minutes, the current GuildAgitScene is told
				// to update this slot, and the popup closes. Because this runs from Update, it
				// fires on the first tick after the deadline.
				_supportCompleteTime.text = string.Format(TableManager.String(106945), 0 );
				GuildAgitScene tScene = SceneDirector.GetCurScene() as GuildAgitScene;

				tScene.UpdateFacilityState( _data._slot );

				PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.Close );
			}
		}
		else
		{
			if( _limitTime.gameObject.activeSelf == false )
			{
				_limitTime.gameObject.SetActive(true);
			}

			// A negative span (the limit has passed) has TotalHours below 1 and a Minutes value at
			// or below 0, so it falls through to the fixed string.
			System.TimeSpan tSpanLimit = _data._timeLimit - System.DateTime.UtcNow.AddHours( 9 );
			if( tSpanLimit.TotalHours >= 1 )
			{
				_limitTime.text = string.Format(TableManager.String(106936),  (int)(tSpanLimit.TotalHours) );
			}
			else if( tSpanLimit.Minutes >= 1)
			{
				_limitTime.text = string.Format(TableManager.String(106937), tSpanLimit.Minutes);
			}
			else 
			{
				_limitTime.text = TableManager.String(53743);
			}

			// The cooldown counts as over only five minutes after _timeSupport. Between
			// _timeSupport and that point, the else branch runs with a negative span, so all four
			// labels show the fixed string 53742.
			if( tDate > _dataSupport._timeSupport.AddMinutes(5) )
			{
				_characterSuppoertWorkingTime.text = TableManager.String(106927 );

				// A waiting panel that is still visible after the grace period means the displayed
				// support state is out of date, so fresh data is requested, and _isRefresh keeps
				// it to one request.
				if( true == _characterWaitingTime.gameObject.activeInHierarchy ||
					true == _equipmentWaitingTime.gameObject.activeInHierarchy ||
					true == _materialWaitingTime.gameObject.activeInHierarchy )
				{
					if( _isRefresh == false )
					{
						Refresh();
					}
				}
			}
			else
			{
				// Uses the same hour, minute and under-a-minute bands as the completion countdown,
				// written to all four cooldown labels.
				System.TimeSpan tSpan = _dataSupport._timeSupport - tDate;

				if(tSpan.TotalHours >= 1)
				{
					_characterSuppoertWorkingTime.text = string.Format(TableManager.String(106944), (int)(tSpan.TotalHours) );
					_characterWaitingTime.text = string.Format(TableManager.String(106944), (int)(tSpan.TotalHours) );
					_equipmentWaitingTime.text = string.Format(TableManager.String(106944), (int)(tSpan.TotalHours) );
					_materialWaitingTime.text = string.Format(TableManager.String(106944), (int)(tSpan.TotalHours) );
				}
				else if(  tSpan.Minutes >= 1 )
				{
					_characterSuppoertWorkingTime.text = string.Format(TableManager.String(106945), tSpan.Minutes );
					_characterWaitingTime.text = string.Format(TableManager.String(106945), tSpan.Minutes );
					_equipmentWaitingTime.text = string.Format(TableManager.String(106945), tSpan.Minutes );
					_materialWaitingTime.text = string.Format(TableManager.String(106945), tSpan.Minutes );
				}
				else
				{
					_characterSuppoertWorkingTime.text = TableManager.String(53742) ;
					_characterWaitingTime.text = TableManager.String(53742) ;
					_equipmentWaitingTime.text = TableManager.String(53742) ;
					_materialWaitingTime.text = TableManager.String(53742) ;
				}
			}
		}
	}

	/// <summary>
	/// Sends a facility get request keyed by index, guild, slot and facility id, and marks the
	/// popup as refreshed right after Req.
	/// </summary>
	public void Refresh()
	{
		WWWAgitFacilityGet wwwGet = WebConnector.Instance.Add<WWWAgitFacilityGet>();
		wwwGet._inputParam._idx 		= _data._idx;
		wwwGet._inputParam._guildId 	= _data._guildId;
		wwwGet._inputParam._slot 		= _data._slot;
		wwwGet._inputParam._facilityId	= _data._facilityId;
		wwwGet.Req();
		_isRefresh = true;
	}

	/// <summary>
	/// All three support buttons share the name GoSupportBtn, so they are told apart by their
	/// parent's name.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close") == true)
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close) ;
		}
		else if(btn.gameObject.name.Equals("Delete") == true)
		{
			// Only the owner position may delete; anyone else gets a short message and no confirm
			// dialog.
			if( Global.Instance._GameData._agit._position != PopupGuildDetail.ePosition.owner )
			{
				InstanceMsg.Instance.AddMsg(53733, InstanceMsg.Position.Top, 1.0f);
				return ;
			}
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53555, callbackAgitFacilityDelete);
		}
		else if(btn.gameObject.name.Equals("GoSupportBtn") == true)
		{
			if(btn.transform.parent.name.Equals("CharacterSupport") == true)
			{
				// Character support is blocked when the facility is active or completed work has
				// reached the maximum. It is also blocked when completed plus in-progress work
				// would reach it: workCnt 3, workingCnt 2, workMax 5 gives 5 ≥ 5, so the second
				// message is shown.
				if(  _data._isActive == true || _data._workCnt >= _data._workMax )
				{
					InstanceMsg.Instance.AddMsg( 53729, InstanceMsg.Position.Top, 1.0f);
					return ;
				}
				else if( (_data._workCnt + _data._workingCnt) >= _data._workMax )
				{
					InstanceMsg.Instance.AddMsg( 53744, InstanceMsg.Position.Top, 1.0f);
					return ;
				}
				
				PopupGuildAgitFacilityCharacter tPopupChar = PopupManager.Instance.Show<PopupGuildAgitFacilityCharacter>(PopupManager.PopupType.GuildAgitFacilityCharacter, Define.PopupAnimation.Open, true);
				tPopupChar.InitPopup( _data, _dataSupport );
			}
			else if(btn.transform.parent.name.Equals("EquipmentSupport") == true)
			{
				if(  _data._isActive == true || _data._equipCnt >= _data._equipMax )
				{
					InstanceMsg.Instance.AddMsg( 53729, InstanceMsg.Position.Top, 1.0f);
					return ;
				}
				
				PopupGuildAgitEquipItemSupport tPopup = PopupManager.Instance.Show<PopupGuildAgitEquipItemSupport>(PopupManager.PopupType.ItemInfo, Define.PopupAnimation.Open, true);
				tPopup.InitPopup( _data, _dataSupport );
			}
			else if(btn.transform.parent.name.Equals("MaterialSupport") == true)
			{
				// Same full-material count as in UpdateSupportInfo. Support is refused once every
				// material is full; with no materials at all, 0 ≥ 0 also refuses.
				int tMatCnt = 0;
				int tMatMax = _data._matMax.Count;
				for( int i = 0; i < _data._matMax.Count; i++ )
				{
					if( _data._matCnt[i] >= _data._matMax[i] )
					{
						tMatCnt++;
					}
				}

				if(  _data._isActive == true || tMatCnt >= tMatMax )
				{
					InstanceMsg.Instance.AddMsg( 53729, InstanceMsg.Position.Top, 1.0f);
					return ;
				}
				
				PopupGuildFacilityMaterialSupport tPopup = PopupManager.Instance.Show<PopupGuildFacilityMaterialSupport>(PopupManager.PopupType.GuildFacilityMaterialSupport, Define.PopupAnimation.Open, true);
				tPopup.InitPopup(_data, _dataSupport);
			}
		}
	}

	/// <summary>
	/// Only the Yes button sends the destroy request, which carries no slot. The box is closed for
	/// any button.
	/// </summary>
	private void callbackAgitFacilityDelete(GameObject obj, UIButton btn)
	{
		if( btn.gameObject.name.Equals("Yes"))
		{
			WWWAgitFacilityDestroy tWWW = WebConnector.Instance.Add<WWWAgitFacilityDestroy>();
			tWWW._inputParam._idx 		= _data._idx;
			tWWW._inputParam._guildId 	= _data._guildId;
			tWWW._inputParam._facilityId = _data._facilityId;
			tWWW.Req();	
		}
		MsgBox.Instance.Close(obj) ;
	}
}
