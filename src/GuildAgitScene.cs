/*
 * Builds and runs the guild hideout scene. InitScene creates the scene prefab, caches its UI
 * objects, indexes the slot anchors by their numeric names, and sets what is shown based on editor
 * mode and ownership. EnterScene then registers Message as the root button handler and fills in
 * the facility slots, title, town art and medal count from the shared agit data. A slot whose data
 * has a positive _idx gets a facility card; any other slot gets an empty build base. SetSelectMode
 * lays selectable bases over eligible slots, and SelectPosition turns the chosen slot into a build
 * or move web request and then drops back to None.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildAgitScene : SceneBase
{
	/// <summary>
	/// Size is a count sentinel used as the loop bound in UpdateEditorMode. Every value before it
	/// must match a child name under the EditorMode form.
	/// </summary>
	public enum EditorMode
	{
		Off,
		On,
		Size
	}
	
	public enum SelectMode
	{
		None,
		BuildSelect,
		MoveSelect,
	}
	
	/// <summary>
	/// This is static, so it outlives a scene instance. InitScene reloads it from the saved option
	/// each time.
	/// </summary>
	public static EditorMode	_editorMode = EditorMode.Off;
	
	public GameObject						_agitRoot;
	private GameObject						_guildAgitEmblem;
	private UILabel							_guildName;
	private UIButton						_guildAgitBtn;
	private UISprite						_guildAgitImg;
	private UILabel							_guildMedal;
	private GameObject						_agitSkillBuff;
	
	private Transform						_formExtend;
	
	private GameObject						_cancelSelect;
	private SelectMode						_selectMode = SelectMode.None;
	/// <summary>
	/// In BuildSelect this holds the facility id sent with the build request. In MoveSelect it
	/// holds the source slot number, which SelectPosition casts to short.
	/// </summary>
	private int								_selectFacility = 0;
	
	private Transform						_editorModeForm;
	
	/// <summary>
	/// Keys are parsed from each anchor's child name, so every anchor must have a unique numeric
	/// name. A repeated name makes Add throw, and a non-numeric one makes Parse throw.
	/// </summary>
	private Dictionary<short, GameObject>	_facilityPosList = new Dictionary<short, GameObject>();
	
	/// <summary>
	/// Holds the cards and bases made by the last UpdateFacilityList call. Cards are named by slot
	/// number and bases "Empty", and FacilityRotate and FacilityMove rely on those names to find
	/// them.
	/// </summary>
	private List<GameObject>				_facilityList = new List<GameObject>();
	
	void Update() 
	{
	}

	public override void	InitScene()
	{
		InitSceneStart();
		
		// 씬 로딩
		GameObject	prefab = ResManager.GetObject("GuildAgit/", "Prefab_GuildAgitScene");
		_agitRoot = NGUITools.AddChild(_root, prefab);
		
		Transform	uiRoot = _agitRoot.transform.Find("UI");
		Transform	topInfo = uiRoot.Find("AgitTopInfo");
		
		GameObject	prefabEmblem = ResManager.GetObject("Prefab/Object/", "Prefab_GuildAgitEmblem");
		_guildAgitEmblem = NGUITools.AddChild(topInfo.Find("AgitEmblemPosition").gameObject, prefabEmblem);
		
		// 타이틀
		_guildName = topInfo.Find("GuildName").Find("Label").GetComponent<UILabel>();
		
		// 시설
		_guildAgitBtn = _agitRoot.transform.Find("BackgroundRoot").Find("Agit").Find("GuildAgitFacility").GetComponent<UIButton>();
		
		// 이미지
		_guildAgitImg = _guildAgitBtn.transform.Find("Img").GetComponent<UISprite>();
		
		Transform	facilityPosition = _agitRoot.transform.Find("BackgroundRoot").Find("Agit").Find("FacilityPosition");
		for (int i = 0; i < facilityPosition.childCount; i++)
		{
			Transform	child = facilityPosition.GetChild(i);
			if (null == child)
				continue;
			
			// For example, a child named "3" is stored under key 3. That child becomes the parent
			// for slot 3's card or base.
			_facilityPosList.Add(System.Int16.Parse(child.gameObject.name), child.gameObject);
		}
		
		_guildMedal = topInfo.Find("Medal").Find("Count").GetComponent<UILabel>();
		_agitSkillBuff = topInfo.Find("Buff").gameObject;
		
		_formExtend = _agitRoot.transform.Find("BackgroundRoot").Find("Agit").Find("Extend");
		_cancelSelect = _agitRoot.transform.Find("BackgroundRoot").Find("CancelSelect").gameObject;
		
		_editorModeForm = uiRoot.Find("EditorMode");
		// Only the owner position can see the editor toggle. CheckOtherGuildAgit can still hide it
		// afterwards.
		_editorModeForm.gameObject.SetActive(Global.Instance._GameData._agit._position == PopupGuildDetail.ePosition.owner ? true : false);
		// Must run after _editorModeForm is assigned, because UpdateEditorMode looks up the form's
		// "Off" and "On" children.
		UpdateEditorMode((EditorMode)Option.GetOption(Option.OptionType.GuildAgitEditorMode));
		
		// This needs _cancelSelect and the filled slot dictionary, so it has to come after both
		// are set up.
		SetSelectMode(SelectMode.None);
		
		CheckOtherGuildAgit();
		
		InitSceneEnd();
	}
	
	public override void	EnterScene()
	{
		EnterSceneStart();
		
		SceneDirector.BuildButtonMessage(_root, this, "Message");
		
		UpdateFacilityList();
		UpdateAgitInfo();
		UpdateMoneyInfo();
		
		EnterSceneEnd();
	}
	
	/// <summary>
	/// The editor form can only be narrowed here: if it is already hidden, it stays hidden. Medal,
	/// menus and buff follow CheckMyAgit, though EnterScene's UpdateAgitSkillBuff later sets the
	/// buff object again from the buff count.
	/// </summary>
	private void	CheckOtherGuildAgit()
	{
		// 내 아지트에서만 관련 버튼을 보여줌
		if (_editorModeForm.gameObject.activeInHierarchy)
			_editorModeForm.gameObject.SetActive(Global.Instance._GameData._agit.CheckMyAgit());
		
		_agitRoot.transform.Find("UI").Find("AgitTopInfo").Find("Medal").gameObject.SetActive(Global.Instance._GameData._agit.CheckMyAgit());
		
		_agitRoot.transform.Find("UI").Find("AgitMenus").gameObject.SetActive(Global.Instance._GameData._agit.CheckMyAgit());
		
		_agitSkillBuff.gameObject.SetActive(Global.Instance._GameData._agit.CheckMyAgit());
	}
	
	public void	UpdateMoneyInfo()
	{
		// N0 adds group separators and drops decimals, so 12345 shows as "12,345" (the separator
		// depends on culture).
		_guildMedal.text = string.Format("{0:N0}", Global.Instance._GameData._agit._dataGuild._accumMedal);
	}
	
	public void	UpdateAgitInfo()
	{
		TableManager.Instance.UpdateGuildAgitEmblem(_guildAgitEmblem);
		
		_guildName.text = Global.Instance._GameData._agit._dataGuild._guildName;
		
		// The town row is picked by agit level. Its image serves as both the button's normal
		// sprite and the Img sprite.
		DesignTown	tableTown = TableManager.Instance.GetTown(Global.Instance._GameData._agit._data._level);
		_guildAgitBtn.normalSprite = tableTown._image;
		_guildAgitImg.atlas = ResManager.GetAtlas(tableTown._folder, tableTown._atlas);
		_guildAgitImg.spriteName = tableTown._image;
		
		UpdateAgitSkillBuff();
	}
	
	public void	UpdateFacilityList()
	{
		DesignTown	tableTown = TableManager.Instance.GetTown(Global.Instance._GameData._agit._data._level);
		
		foreach (GameObject oldFacilityObj in _facilityList)
		{
			// DestroyImmediate removes the old objects at once instead of at frame end, so the
			// Find(slot) lookups that follow see only the new cards under each anchor.
			Object.DestroyImmediate(oldFacilityObj);
		}
		
		_facilityList.Clear();
		
		GameObject	prefab_FacilityCard = ResManager.GetObject("Prefab/Object/", "Prefab_FacilityAgitCard");
		GameObject	prefab_Base = ResManager.GetObject("Town/", "Prefab_Town_BuildBase");
		
		FacilityMenu	facilityMenu = null;
		GameObject		facilityObj = null;
		
		foreach (KeyValuePair<short, GameObject> pair in _facilityPosList)
		{
			// Slots numbered above the town's limit get nothing. With _maxFacility 4, for example,
			// slots 5 and up stay bare.
			if (pair.Key > tableTown._maxFacility)
				continue;
			
			AgitFacilityPramOutPutData	facilityData = Global.Instance._GameData._agit.GetFacility(pair.Key);
			// A missing record, or one with _idx of 0 or less, falls through to an empty build
			// base.
			if (facilityData != null && 0 < facilityData._idx)
			{
				facilityObj = NGUITools.AddChild(pair.Value, prefab_FacilityCard);
				// The card is named with the slot number so UpdateFacilityState, FacilityRotate
				// and FacilityMove can find it.
				facilityObj.name = pair.Key.ToString();
				
				DesignAgitFacility	tableFacility = TableManager.Instance.GetAgitFacility(facilityData._facilityId);
				UISprite			icon = facilityObj.transform.Find("Icon").GetComponent<UISprite>();
				icon.atlas = ResManager.GetAtlas(tableFacility._folder, tableFacility._atlas);
				icon.spriteName = tableFacility._image;
				
				// A direction of 0 draws the icon unflipped. Any other value mirrors it
				// horizontally.
				if (0 == facilityData._direction)
					icon.flip = UIBasicSprite.Flip.Nothing;
				else
					icon.flip = UIBasicSprite.Flip.Horizontally;
				
				UILabel	label = facilityObj.transform.Find("Name").GetComponent<UILabel>();
				label.text = TableManager.String(tableFacility._name);
				
				_facilityList.Add(facilityObj);
				
				facilityMenu = facilityObj.AddComponent<FacilityMenu>();
				facilityMenu.Init(FacilityMenu.Type.Agit);
				
				// Called only after the card is parented and named, because UpdateFacilityState
				// finds it by that name under the anchor.
				UpdateFacilityState(pair.Key);
			}
			else
			{
				facilityObj = NGUITools.AddChild(pair.Value, prefab_Base);
				facilityObj.name = "Empty";
				
				// SelectEmpty reads the slot number from the clicked button's third ancestor, so
				// this base's hierarchy depth must stay fixed.
				SceneDirector.BuildButtonMessage(facilityObj, this, "SelectEmpty");
				
				_facilityList.Add(facilityObj);
			}
		}
		
		///////////////////////////////
		// 길 연장선
		///////////////////////////////
		Util.ActiveChild(_formExtend, true);
		
		// ActiveChild re-enables every extension first, so each refresh starts from all shown
		// before hiding some by town index.
		Transform	extend = null;
		for (int i = 0; i < _formExtend.childCount; i++)
		{
			extend = _formExtend.Find("LV" + (i + 2));
			if (extend == null)
				continue;
			
			// Child "LV(i+2)" is hidden while i < _index - 101. With _index 103, LV2 and LV3 are
			// hidden and LV4 onward stay shown.
			if (i < tableTown._index - 100 - 1)
				extend.gameObject.SetActive(false);
		} // for (int i = 0; i < _formExtend.childCount; i++)
	}
	
	/// <summary>
	/// Refreshes one card's building and removal markers. facilityData is read without a null
	/// check, and slots with _idx of 0 or less are left alone.
	/// </summary>
	public void	UpdateFacilityState(short slot)
	{
		AgitFacilityPramOutPutData	facilityData = Global.Instance._GameData._agit.GetFacility(slot);
		
		if (facilityData._idx <= 0)
			return;
		
		GameObject	posObj = null;
		if (_facilityPosList.TryGetValue(slot, out posObj))
		{
			Transform	facility = posObj.transform.Find(slot.ToString());
			if (null == facility)
				return;
			
			// The current time is taken as UTC+9 and compared against the facility's stored active
			// and limit times.
			System.DateTime	now = System.DateTime.UtcNow.AddHours(9);
			
			if (facilityData._isActive)
			{
				// 상태 체크
				facility.Find("NowMaking").gameObject.SetActive(false);
				
				// 철거 체크
				System.TimeSpan	afterDate = facilityData._timeActive - now;
				
				// For an active facility, the Delete marker appears once _timeActive has been
				// reached.
				facility.Find("Delete").gameObject.SetActive(afterDate.TotalMilliseconds <= 0 ? true : false);
			}
			else
			{
				// 상태 체크
				facility.Find("NowMaking").gameObject.SetActive(true);
				
				// 철거 체크
				System.TimeSpan	afterDate = facilityData._timeLimit - now;

				// For a facility still being built, Delete appears once _timeLimit has been
				// reached.
				facility.Find("Delete").gameObject.SetActive(afterDate.TotalMilliseconds <= 0 ? true : false);
				
				// 제작완료 체크
				UILabel	productLabel = facility.Find("NowMaking").Find("Progress").Find("Label").GetComponent<UILabel>();
				// The percent is truncated toward zero, so 0.456 shows as "45%".
				productLabel.text = string.Format("{0}%", (int)(Global.Instance._GameData._agit.GetFacilityBuildPercent(slot) * 100));
			}
		}
	}
	
	/// <summary>
	/// Applies the facility's current _direction to its card icon and plays a flip effect. Only the
	/// first card named with the slot is changed, and nothing happens if no card matches.
	/// </summary>
	public void	FacilityRotate(short slot)
	{
		AgitFacilityPramOutPutData	facilityData = Global.Instance._GameData._agit.GetFacility(slot);
		
		foreach (GameObject facilityObj in _facilityList)
		{
			if (false == facilityObj.name.Equals(slot.ToString()))
				continue;
			
			UISprite	icon = facilityObj.transform.Find("Icon").GetComponent<UISprite>();
			if (0 == facilityData._direction)
				icon.flip = UIBasicSprite.Flip.Nothing;
			else
				icon.flip = UIBasicSprite.Flip.Horizontally;
			
			GameObject	prefabFlip = ResManager.GetObject("FxData/", "Prefab_Fx_Teleport_Flip");
			
			GameObject			flipObj = NGUITools.AddChild(facilityObj, prefabFlip);
			AnimationSequence	flipSeq = flipObj.AddComponent<AnimationSequence>();
			
			flipSeq.PlaySequence("FxDestroy");
			
			break;
		}
	}
	
	/// <summary>
	/// Plays the teleport-out effect on each listed slot's card. Slots without a card are skipped,
	/// and the inner loop does not break, so every object with that name gets the effect.
	/// </summary>
	public void	FacilityMove(List<short> slotList)
	{
		GameObject	prefabFlip = ResManager.GetObject("FxData/", "Prefab_Fx_Teleport_Out");
		
		foreach (short slot in slotList)
		{
			foreach (GameObject facilityObj in _facilityList)
			{
				if (false == facilityObj.name.Equals(slot.ToString()))
					continue;
				
				GameObject			flipObj = NGUITools.AddChild(facilityObj, prefabFlip);
				AnimationSequence	flipSeq = flipObj.AddComponent<AnimationSequence>();
				
				flipSeq.PlaySequence("FxDestroy");
			}
		}
	}
	
	/// <summary>
	/// Turns on only the child whose name matches the mode. For example, On shows "On" and hides
	/// "Off".
	/// </summary>
	void	UpdateEditorMode(EditorMode mode)
	{
		_editorMode = mode;
		
		for (EditorMode i = EditorMode.Off; i < EditorMode.Size; i++)
		{
			_editorModeForm.Find(i.ToString()).gameObject.SetActive(_editorMode == i ? true : false);
		}
	}
	
	public SelectMode	GetSelectMode()
	{
		return _selectMode;
	}
	
	/// <summary>
	/// None restores the "Empty" bases and destroys the "PosSelect" overlays. Any other mode hides
	/// the bases on eligible slots and adds an overlay to each.
	/// </summary>
	public void	SetSelectMode(SelectMode mode, int selectFacility = 0)
	{
		_selectMode = mode;
		_selectFacility = selectFacility;
		
		_cancelSelect.SetActive(SelectMode.None != mode ? true : false);
		
		Transform	childTrans = null;
		if (SelectMode.None == _selectMode)
		{
			foreach (GameObject posObj in _facilityPosList.Values)
			{
				// Empty 켜기
				childTrans = posObj.transform.Find("Empty");
				if (childTrans != null)
				{
					childTrans.gameObject.SetActive(true);
				}
				
				// PosSelect 지우기
				childTrans = posObj.transform.Find("PosSelect");
				if (childTrans == null)
					continue;
				
				GameObject.Destroy(childTrans.gameObject);
			}
		}
		else
		{
			DesignTown	tableTown = TableManager.Instance.GetTown(Global.Instance._GameData._agit._data._level);
			
			GameObject			prefab_Base = ResManager.GetObject("Town/", "Prefab_Town_BuildBase");
			GameObject			obj = null;
			FacilitySelect		select = null;
			
			AgitFacilityPramOutPutData	facilityData;
			
			foreach (KeyValuePair<short,GameObject> pair in _facilityPosList)
			{
				facilityData = Global.Instance._GameData._agit.GetFacility(pair.Key);
				
				// 건축 가능한 슬롯만 보여줌
				if (SelectMode.BuildSelect == _selectMode)
				{
					// In build mode, only slots with no facility (none listed, or _idx 0) are offered
					// as targets.
					if (facilityData != null && facilityData._idx != 0)
						continue;
				}
				
				if (pair.Key > tableTown._maxFacility)
					continue;
				
				// Empty 끄기
				childTrans = pair.Value.transform.Find("Empty");
				if (childTrans != null)
				{
					childTrans.gameObject.SetActive(false);
				}
				
				obj = NGUITools.AddChild(pair.Value, prefab_Base);
				// This name lets the None branch find the overlay and destroy it.
				obj.name = "PosSelect";
				
				select = obj.AddComponent<FacilitySelect>();
				select.Init(FacilitySelect.Type.Agit);
			}
		}
	}
	
	/// <summary>
	/// Build requests always send direction 0. Move requests keep the source facility's direction.
	/// Selection returns to None in every case.
	/// </summary>
	public void	SelectPosition(short position)
	{
		if (SelectMode.BuildSelect == _selectMode)
		{
			// 신전 건축
			WWWAgitFacilityBuild		www = WebConnector.Instance.Add<WWWAgitFacilityBuild>();
			www._inputParam._guildId = Global.Instance._GameData._agit._data._guildId;
			www._inputParam._slot = position;
			www._inputParam._direction = 0;
			www._inputParam._facilityId = _selectFacility;
			www.Req();
		}
		else if (SelectMode.MoveSelect == _selectMode)
		{
			// Picking the source slot itself sends nothing and simply cancels the move.
			if ((short)_selectFacility != position)
			{
				AgitFacilityPramOutPutData	facilityData = Global.Instance._GameData._agit.GetFacility((short)_selectFacility);
				
				// 신전 이동
				WWWAgitFacilityMove		www = WebConnector.Instance.Add<WWWAgitFacilityMove>();
				www._inputParam._guildId = Global.Instance._GameData._agit._data._guildId;
				www._inputParam._beforeSlot = (short)_selectFacility;
				www._inputParam._afterSlot = position;
				www._inputParam._direction = facilityData._direction;
				www.Req();
			}
		}
		
		SetSelectMode(SelectMode.None);
	}
	
	/// <summary>
	/// Always reports the back press as handled. It first cancels any selection; otherwise it runs
	/// the first onClick delegate of the Close button.
	/// </summary>
	public override bool AndroidBackButton()
	{
		if (SelectMode.None != _selectMode)
		{
			SetSelectMode(SelectMode.None);
			return true;
		}
		else
		{
			UIButton	btn = _agitRoot.transform.Find("UI").Find("Close").GetComponent<UIButton>();
			btn.onClick[0].Execute();
			return true;
		}
	}

	/// <summary>
	/// Non-owners get message 53736 and no shop. Owners get the shop popup opened for the slot
	/// taken from the base's third ancestor, which is the numbered anchor.
	/// </summary>
	void	SelectEmpty(UIButton btn)
	{
		if (false == Global.Instance._GameData._agit.CheckMyAgit())
		{
			// 지을 수 있는 권한이 없음
			InstanceMsg.Instance.AddMsg(53736, InstanceMsg.Position.Top, 1f);
			return;
		}
		
		// Parse throws if that ancestor's name is not numeric.
		short 						slot = System.Int16.Parse(btn.transform.parent.parent.parent.gameObject.name);
		PopupGuildAgitFacilityShop	popup = PopupManager.Instance.Show<PopupGuildAgitFacilityShop>(PopupManager.PopupType.GuildAgitFacilityShop, Define.PopupAnimation.Open, true);
		popup.InitPopup(slot);
	}
	
	public void	UpdateAgitSkillBuff()
	{
		// The buff list is requested with Battle_None and an empty list, and the label shows only
		// how many buffs there are.
		List<DesignSkill>	buffList = Global.Instance._GameData._agit.GetActiveSkillList(Battle.BattleType.Battle_None, new System.Collections.Generic.List<int>());
		if (buffList.Count > 0)
		{
			_agitSkillBuff.SetActive(true);
			
			UILabel	labelName = _agitSkillBuff.transform.Find("Label").GetComponent<UILabel>();
			labelName.text = buffList.Count.ToString();
		}
		else
		{
			_agitSkillBuff.SetActive(false);
		}
	}
	
	/// <summary>
	/// Any click while a slot is being selected only cancels the selection. Otherwise the action is
	/// chosen by the clicked object's name.
	/// </summary>
	void	Message(UIButton btn)
	{
		if (SelectMode.None != _selectMode)
		{
			SetSelectMode(SelectMode.None);
			return;
		}
		
		if (btn.gameObject.name.Equals("Close"))
		{
			SceneDirector.ChangeScene("World", SceneDirector.LoadingType.Normal);
		}
		else if (btn.gameObject.name.Equals("GuildAgitFacility"))
		{
			if (false == Global.Instance._GameData._agit.CheckMyAgit())
			{
				// 관리할 수 있는 권한이 없음
				InstanceMsg.Instance.AddMsg(53736, InstanceMsg.Position.Top, 1f);
				return;
			}
			
			PopupGuildAgitOffice	popup = PopupManager.Instance.Show<PopupGuildAgitOffice>(PopupManager.PopupType.GuildAgitOffice, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("Build"))
		{
			if (false == Global.Instance._GameData._agit.CheckMyAgit())
			{
				// 지을 수 있는 권한이 없음
				InstanceMsg.Instance.AddMsg(53736, InstanceMsg.Position.Top, 1f);
				return;
			}
			
			PopupGuildAgitFacilityShop	popup = PopupManager.Instance.Show<PopupGuildAgitFacilityShop>(PopupManager.PopupType.GuildAgitFacilityShop, Define.PopupAnimation.Open, true);
			// -1 opens the shop with no slot, unlike SelectEmpty, which passes the clicked slot.
			popup.InitPopup(-1);
		}
		else if (btn.gameObject.name.Equals("Ranking"))
		{
			PopupGuildFacilitySupportRanking	popup = PopupManager.Instance.Show<PopupGuildFacilitySupportRanking>(PopupManager.PopupType.GuildFacilitySupportRanking, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("Shop"))
		{
			SceneDirector.ChangeScene("ShopAgit", SceneDirector.LoadingType.FadeEffect);
		}
		else if (btn.gameObject.name.Equals("Buff"))
		{
			PopupGuildAgitBuffList	popup = PopupManager.Instance.Show<PopupGuildAgitBuffList>(PopupManager.PopupType.GuildAgitBuffList, Define.PopupAnimation.Open, true);
			popup.InitPopup(Battle.BattleType.Battle_None, new List<int>());
		}
		else if (btn.transform.parent != null && btn.transform.parent.name.Equals("EditorMode"))
		{
			// Clicking the visible "On" switches to Off and the other way round. The choice is
			// saved so the next InitScene restores it.
			if (btn.gameObject.name.Equals("On"))
			{
				Option.SetOption(Option.OptionType.GuildAgitEditorMode, (int)EditorMode.Off);
				UpdateEditorMode(EditorMode.Off);
			}
			else if (btn.gameObject.name.Equals("Off"))
			{
				Option.SetOption(Option.OptionType.GuildAgitEditorMode, (int)EditorMode.On);
				UpdateEditorMode(EditorMode.On);
			}
		}
	}
	
	public void	AgitChangeInfo()
	{
		// 아지트 변경 메세지 박스
		MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53730, new MsgBox.PopupMessage(callbackAgitChangeInfo));
	}
	
	/// <summary>
	/// Points the current agit back to the player's own guild, reloads the GuildAgit scene and then
	/// closes the box.
	/// </summary>
	void	callbackAgitChangeInfo(GameObject obj, UIButton btn)
	{
		Global.Instance._GameData._agit._curGuildID = Global.Instance._GameData._guildId;
		
		SceneDirector.ChangeScene("GuildAgit", SceneDirector.LoadingType.Normal);
		
		MsgBox.Instance.Close(obj);
	}
	
	public override void InitSceneStart()
	{
		base.InitSceneStart();
	}
	
	public override void InitSceneEnd()
	{
		base.InitSceneEnd();
	}
	
	public override void EnterSceneStart()
	{
		base.EnterSceneStart();
	}
	
	public override void EnterSceneEnd()
	{
		base.EnterSceneEnd();
	}
}
