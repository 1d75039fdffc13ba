/*
 * Builds and drives a search popup over a scrollable world map. InitPopup replaces the map prefab
 * instance, caches widgets by child path, and registers each CompSearchWorld by world ID in
 * SetupWorld before choosing the initial selection. Selection goes through
 * SelectArea(CompSearchWorld), which moves the highlight, scrolls to the area, hides every
 * AreaInfo child and calls the parameterless SelectArea to rebuild the info panel and action
 * buttons from inventory data and design tables. Message routes button clicks by tag or object
 * name to other popups or web requests. It relies on _selectWorld and _checkCondition, which
 * SelectArea leaves set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;


public class PopupSearch : PopupBase {

	/// <summary>
	/// Instance of the world map prefab. InitPopup destroys and recreates it on every call, so
	/// nothing outside that method should keep references into it.
	/// </summary>
	private GameObject _searchWorldRoot;

	/// <summary>
	/// Parent of the Monster, Normal, WorldGroup and NoSellect panels. SelectArea(CompSearchWorld)
	/// hides all of its children before each rebuild.
	/// </summary>
	private Transform _areaInfo;

	private GameObject _search;
	private GameObject _dropInfo;
	private GameObject _searchCancel;
	private GameObject _searchComplete;
	private GameObject _cantSearch;
	private GameObject _selectCharacter;
	private GameObject _imPossibleSearch;
    private GameObject _campPosition;
	private GameObject _noSelect;

	private UILabel _worldGroup;
    /// <summary>
    /// Format string read once from the label's authored text. It must be captured before the label
    /// is first overwritten, because later reads would return already formatted text.
    /// </summary>
    private string _worldGroupFormat;

    /// <summary>
    /// Area components keyed by _worldID, refilled by SetupWorld. Dictionary.Add throws if two
    /// areas in the prefab share a world ID.
    /// </summary>
    private Dictionary<int, CompSearchWorld> _dicSearchWorldList = new Dictionary<int, CompSearchWorld>();

	private CompSearchWorld _selectWorld;

	private UILabel _searchCountLabel;

	private UILabel _minimumTurn;

	/// <summary>
	/// Count of unmet entry conditions (honor, intimacy) for the selected world, set by SelectArea.
	/// The Search click is refused while it is nonzero. It is forced to zero for inventory worlds
	/// whose state is not 3.
	/// </summary>
	private int _checkCondition;
	/// <summary>
	/// Both format strings are cached from label text on first use, for the same reason as
	/// _worldGroupFormat.
	/// </summary>
	private string _formatConditionCount = string.Empty;
	private string _formatCondition = string.Empty;

	public void InitPopup(int selectWorldID = -1)
	{
		// The reference is cleared so that the rest of InitPopup works only on the new instance.
		if(_searchWorldRoot != null)
		{
			GameObject.Destroy(_searchWorldRoot);
			_searchWorldRoot = null;
		}
		{
			// idx is fixed at 1, so the prefab name always resolves with the suffix 1.
			int idx = 1;
			
			GameObject prefab = ResManager.GetObject("World/", "Prefab_Search_World_" + idx);
			GameObject searchWorldParent = transform.Find("SearchWorld").gameObject;
			_searchWorldRoot = NGUITools.AddChild(searchWorldParent, prefab);
			_searchWorldRoot.name = "SearchWorldRoot_"+ idx;
			SceneDirector.BuildButtonMessage(_searchWorldRoot, this, "Message");
			
			UIPanel thisPanel = this.gameObject.GetComponent<UIPanel>();
			UIPanel panel = _searchWorldRoot.GetComponent<UIPanel>();
			// Offsets the map panel's authored depth by the popup's depth so it keeps its relative
			// order. For example, popup depth 10 and prefab depth 2 give 12.
			panel.depth = thisPanel.depth + panel.depth;
		}
		
		_areaInfo = transform.Find("AreaInfo");

		_search = transform.Find("Search").gameObject;
		_dropInfo = transform.Find("DropInfoBtn").gameObject;
		_searchCancel = transform.Find("SearchCancel").gameObject;
		_searchComplete = transform.Find("SearchComplete").gameObject;
		_cantSearch = transform.Find("CantSearch").gameObject;
		_selectCharacter = transform.Find("SelectCharacter").gameObject;
		_imPossibleSearch = transform.Find("ImPossibleSearchBtn").gameObject;

        _campPosition = _areaInfo.Find("Normal").Find("CampPosition").gameObject;

        _noSelect = _areaInfo.Find("NoSellect").gameObject;

		_worldGroup = _areaInfo.Find("WorldGroup").GetComponent<UILabel>();
        // Only the first InitPopup captures the format, since the label text is replaced by
        // SelectArea afterwards.
        if (string.IsNullOrEmpty(_worldGroupFormat))
        {
            _worldGroupFormat = _worldGroup.text;
        }

		_searchCountLabel = transform.Find("SearchCountLabel").GetComponent<UILabel>();
		_minimumTurn = _areaInfo.Find("MinimumTurn").GetComponent<UILabel>();

		// SetupWorld must run before the selection lookup below because it fills
		// _dicSearchWorldList.
		SetupWorld();

		// -1 means no preselection. If the ID is not in the dictionary, no SelectArea call is made
		// at all, and the panels keep whatever state they had.
		if(selectWorldID != -1)
		{
			CompSearchWorld world = null;
			if(_dicSearchWorldList.TryGetValue(selectWorldID, out world))
			{
				SelectArea(world);
			}
		}
		else
		{
			// Passing null clears any previous highlight and hides all panels and buttons. The
			// no-selection placeholder is then shown and the group label hidden.
			SelectArea(null);
			if(_noSelect.activeSelf == false)
			{
				_noSelect.SetActive(true);
			}

            if (_worldGroup.gameObject.activeSelf == true)
            {
                _worldGroup.gameObject.SetActive(false);
            }
		}

		// Both steps run after selection because CheckCampLevel reads _selectWorld.
		UpdateSearchCount();
		CheckCampLevel();

	    // Reports one progress step for the popup-shown mission condition on every initialisation.
	    WWWMissionProgress.SendProgress(DesignMission.Condition.Search_Popup_Show, 1);
	}

	/// <summary>
	/// Returns early if InitPopup has not yet found the label. It uses string 51015 when the
	/// searching count has reached or passed the maximum, so 3 of 3 picks 51015 and 2 of 3 picks
	/// 51013. It then refreshes the world scene's top bar when the current scene is a WorldScene.
	/// </summary>
	public void UpdateSearchCount()
	{
		if (null == _searchCountLabel)
			return;

		int searchingWorldCount = Global.Instance.GetInventory().GetSearchWorldCount();
		int maxSearchCount = Global.Instance.GetInventory().GetMaxSearchWorldCount();
		if(searchingWorldCount >= maxSearchCount)
		{
			_searchCountLabel.text = string.Format(TableManager.String(51015), searchingWorldCount, maxSearchCount);
		}
		else
		{
			_searchCountLabel.text = string.Format(TableManager.String(51013), searchingWorldCount, maxSearchCount);
		}

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if(worldScene != null)
		{
			worldScene.UpdateTopInfo();
		}
	}

	private void SetupWorld()
	{
		// Town art and name come from the current town state. A custom town name takes precedence,
		// and the design table name is used only when that name is empty.
		DesignTown townInfo = TableManager.Instance.GetTown(Global.Instance._GameData._inventory.GetTownState(true)._townId);
		Transform bgTrans = _searchWorldRoot.transform.Find("Scroll").Find("Town");
		UISprite bg = bgTrans.GetComponent<UISprite>();
		bg.atlas = ResManager.GetAtlas(townInfo._folder, townInfo._atlas);
		bg.spriteName = townInfo._image;


		UILabel townNameLabel = bgTrans.Find("Info").Find("Label").GetComponent<UILabel>();

		townNameLabel.text = Global.Instance.GetInventory().GetTownState(true)._townName;
		if(string.IsNullOrEmpty(townNameLabel.text))
		{
			townNameLabel.text = TableManager.String(townInfo._name);
		}

		// The true argument includes inactive children, so hidden areas are registered too.
		CompSearchWorld[] searchWorldList = _searchWorldRoot.GetComponentsInChildren<CompSearchWorld>(true);

		GameObject statePrefab = _searchWorldRoot.transform.Find("Prefab_AreaState").gameObject;
		GameObject rareEssencePrefab = _searchWorldRoot.transform.Find("Prefab_EssenceIcon").gameObject;

		// Cleared because InitPopup can run again on the same popup with a fresh map instance.
		_dicSearchWorldList.Clear();
		for(int i = 0; i < searchWorldList.Length; ++i)
		{
			searchWorldList[i].InitArea(statePrefab, rareEssencePrefab);
			_dicSearchWorldList.Add(searchWorldList[i]._worldID, searchWorldList[i]);
		}

        // The camp slot belongs to the popup, not the map, so it survives reinitialisation and the
        // camp item is created only once. The child name "Camp" is what UpdateCampInfo and
        // UpdateSuppressor look up.
        if(_campPosition.transform.childCount == 0)
        {
			GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_CampItem");
            GameObject item = NGUITools.AddChild(_campPosition, prefab);
            item.name = "Camp";
        }
	}

	/// <summary>
	/// Rebuilds the info panel and buttons for _selectWorld. Every action button and the camp slot
	/// are hidden first, so each branch below only has to enable what applies. A null selection
	/// stops after hiding.
	/// </summary>
	public void SelectArea()
	{
		_search.SetActive(false);
		_dropInfo.SetActive(false);
		_searchCancel.SetActive(false);
		_cantSearch.SetActive(false);
		_selectCharacter.SetActive(false);
		_searchComplete.SetActive(false);
		_searchCancel.SetActive(false);
		_imPossibleSearch.SetActive(false);
        _campPosition.SetActive(false);

		if(_selectWorld == null)
		{
			return;
		}

		if(_noSelect.activeSelf == true)
		{
			_noSelect.SetActive(false);
		}

		if(_worldGroup.gameObject.activeSelf == false)
		{
			_worldGroup.gameObject.SetActive(true);
		}

		World worldData = Global.Instance.GetInventory().GetWorld(_selectWorld._worldID);

		DesignWorld design = _selectWorld.GetDesignWorld();

		DesignWorldGroup group = TableManager.Instance.GetWorldGroup(design._group);

        if (null != _worldGroup)
        {
            _worldGroup.text = string.Format(_worldGroupFormat, TableManager.String(group._name));
        }

		Transform desc = null;
		Transform condition = null;
		Transform intimacy = null;
		Transform stable = null;
		Transform descTrans = null;

		UISprite thumbnail = null;
		UILabel name = null;

        // Re-evaluated here so the camp or lock button matches the new selection.
        CheckCampLevel();

       
		// Union bonuses shorten the minimum turn. Each threshold is tested against the unreduced
		// design value, and the second bonus is computed from the already reduced count. Example:
		// a design value of 60 passes both tests; if the first bonus is 5, the second is computed
		// from 55.
		int needTurn = design._exploreMinTurn;
		if (30 <= design._exploreMinTurn)
		{
			needTurn -= (int)UnionManager.CalcUnionBonusValue(needTurn, DesignUnionLevel.FunctionType.Search_Turn_30);
		}
		if (60 <= design._exploreMinTurn)
		{
			needTurn -= (int)UnionManager.CalcUnionBonusValue(needTurn, DesignUnionLevel.FunctionType.Search_Turn_60);
		}
		_minimumTurn.text = string.Format(TableManager.String(51056), needTurn);

		// A monster-defense world not yet in the inventory hides the minimum-turn label.
		if(worldData == null && design.IsMonsterDefense() == true)
		{
			if(_minimumTurn.gameObject.activeSelf == true)
			{
				_minimumTurn.gameObject.SetActive(false);
			}
		}
		else
		{
			if(_minimumTurn.gameObject.activeSelf == false)
			{
				_minimumTurn.gameObject.SetActive(true);
			}
		}

		// The same test chooses the Monster panel over the Normal panel.
		if(worldData == null && design.IsMonsterDefense() == true)
		{
			desc = _areaInfo.Find("Monster");

			desc.gameObject.SetActive(true);

			name = desc.Find("Name").Find("Label").GetComponent<UILabel>();
			name.text = TableManager.String(design._name);

			GameObject cardGrid = desc.Find("Grid").gameObject;
			GameObject cardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

			MonsterCard cardObj = null;
			// There are five fixed slots, Monster1 to Monster5. Slots past the list length are
			// hidden, and list entries beyond the fifth are not shown. A card object is created
			// once per slot and reused on later selections.
			for(int i = 1; i <= 5; i++)
			{
				GameObject obj = cardGrid.transform.Find("Monster" + i).gameObject;

				if(i <= design._defenseMonsterList.Count)
				{
					Transform thisCardTransform = obj.transform.Find("CardObj");

					if(null == thisCardTransform)
					{
						thisCardTransform = NGUITools.AddChild(obj, cardPrefab).transform;
						thisCardTransform.name = "CardObj";
					}

					int monsterID = design._defenseMonsterList[i - 1];

					cardObj = thisCardTransform.GetComponent<MonsterCard>();
					cardObj.setCard(TableManager.Instance.GetMonster(monsterID), BaseCard.CardType.Monster_DefenseRegion);

					obj.SetActive(true);
				}
				else
				{
					obj.SetActive(false);
				}
			}

			if(Global.Instance.GetInventory().PossibleSearchWorld(_selectWorld._worldID) == true)
			{
				// The character button appears only when the area's transform has child objects.
				_selectCharacter.SetActive(_selectWorld.transform.childCount > 0);

				_dropInfo.SetActive(true);				
			}
			else
			{
				_imPossibleSearch.SetActive(true);
			}
		}
		else
		{
			desc = _areaInfo.Find("Normal");
			
			desc.gameObject.SetActive(true);

			thumbnail = desc.Find("Image").GetComponent<UISprite>();
			thumbnail.atlas = design.GetWorldAtlas();
			thumbnail.spriteName = design._imgae;
            thumbnail.MakePixelPerfect();
            // MakePixelPerfect sets native size, and the half scale then shows the image at half
            // that size.
            thumbnail.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

			name = desc.Find("Name").Find("Label").GetComponent<UILabel>();
			name.text = TableManager.String(design._name);

			DesignWorldType type = TableManager.Instance.GetWorldType(design._type);

			thumbnail = desc.Find("Type").GetComponent<UISprite>();
			thumbnail.atlas = ResManager.GetAtlas(type._folder, type._atlas);
			thumbnail.spriteName = type._image;

			name = desc.Find("Type").Find("Label").GetComponent<UILabel>();
			name.text = TableManager.String(type._name);

			condition = desc.Find("Condition");
			intimacy = desc.Find("Intimacy");
			stable = desc.Find("Stability");
			descTrans = desc.Find("Desc");

			WorldCamp worldCampData = Global.Instance.GetInventory().GetWorldCamp(_selectWorld._worldID);
			DesignHonor curHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			// Counts the conditions that apply: honor when _needHonor is positive, intimacy when
			// _needIntimacyType is positive. conditionCnt keeps the total while each met condition
			// decrements _checkCondition. With both required and only honor met, the label reads 1
			// met of 2.
			_checkCondition = 0;
			if (0 < design._needHonor)
			{
				_checkCondition++;
			}
			if (0 < design._needIntimacyType)
			{
				_checkCondition++;
			}
			int conditionCnt = _checkCondition;

			string honorCondition = string.Empty;
			if (0 < design._needHonor)
			{
				DesignHonor honorTable = TableManager.Instance.GetDesignHonor(design._needHonor);

				// Unmet honor is wrapped in NGUI colour markup, and met honor is shown plain.
				if (curHonor._index < design._needHonor)
				{
					honorCondition = string.Format("[ff0000]{0} {1}[-]", TableManager.String(honorTable._name), TableManager.String(honorTable._subName));
				}
				else
				{
					honorCondition = string.Format("{0} {1}", TableManager.String(honorTable._name), TableManager.String(honorTable._subName));
					_checkCondition--;
				}
			}

			string intimacyCondition = string.Empty;
			if (0 < design._needIntimacyType)
			{
				// _needIntimacyType is used as the ID of another world. Its current intimacy is 0
				// when that world is not in the inventory, and the value is converted to an
				// intimacy ID before comparing with _needIntimacyValue.
				World worldIntimacy = Global.Instance.GetInventory().GetWorld(design._needIntimacyType);
				DesignWorld worldIntimacyName = TableManager.Instance.GetWorld(design._needIntimacyType);
				int worldInitmacyID = TableManager.Instance.GetIntimacyID(design._needIntimacyType, worldIntimacy != null ? worldIntimacy._intimacy : 0);
				if (design._needIntimacyValue > worldInitmacyID)
				{
					intimacyCondition = string.Format("[ff0000]{0}[-]", TableManager.String(worldIntimacyName._name) + " " + TableManager.Instance.GetIntimacyString(design._needIntimacyValue));
				}
				else
				{
					intimacyCondition = string.Format("{0}", TableManager.String(worldIntimacyName._name) + " " + TableManager.Instance.GetIntimacyString(design._needIntimacyValue));
					_checkCondition--;
				}
			}

			// The mobility requirement is only displayed. It never changes _checkCondition, so it
			// does not block Search.
			string checkMobilityStat = string.Empty;
			if (0 < design._needMobilityStat)
			{
				checkMobilityStat = string.Format(TableManager.String(51014), design._needMobilityStat);
			}

			// int.Parse throws if the config value is not an integer.
			int menuopen_suppressor = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_SUPPRESSOR"));


			// A world not yet in the inventory shows its conditions, intimacy level 1 with zero
			// value, and stability level 0 with zero points.
			if (worldData == null)
			{
				condition.gameObject.SetActive(true);
				intimacy.gameObject.SetActive(true);
				descTrans.gameObject.SetActive(false);

				int intimacyID = 1;
				name = intimacy.Find("Desc").GetComponent<UILabel>();
				name.text = TableManager.Instance.GetIntimacyString(intimacyID);

				name = intimacy.Find("Label").GetComponent<UILabel>();
				UISlider guage = intimacy.Find("Guage").GetComponent<UISlider>();

				TableManager.Instance.ChangeIntimacyValue(_selectWorld._worldID, 0, name, guage);

				stable.gameObject.SetActive(menuopen_suppressor <= curHonor._index);
				name = stable.Find("Desc").GetComponent<UILabel>();
				name.text = string.Format(TableManager.String(106530), 0);

				int needSuppressorValue = 0;
				// Entry 0 of the suppressor list is the level-0 requirement. An empty list leaves
				// 0, which shows "Max" and a full gauge.
				if(0 < design._needSuppressorValueList.Count)
				{
					needSuppressorValue = design._needSuppressorValueList[0];
				}

				name = stable.Find("Label").GetComponent<UILabel>();
				if (needSuppressorValue == 0)
				{
					name.text = "Max";
				}
				else
				{
					name.text = string.Format("{0} / {1}", 0, needSuppressorValue);
				}
				guage = stable.Find("Guage").GetComponent<UISlider>();
				if (needSuppressorValue == 0)
				{
					guage.value = 1f;
				}
				else
				{
					guage.value = 0 / (float)needSuppressorValue;
				}
				
				name = condition.Find("ConditionCount").GetComponent<UILabel>();
				if (string.IsNullOrEmpty(_formatConditionCount))
				{
					_formatConditionCount = name.text;
				}
				// Colour depends on whether every condition is met. The format receives a status
				// string, the met count and the total.
				if (_checkCondition == 0)
				{
					name.text = string.Format("[00C42F]{0}[-]", string.Format(_formatConditionCount, TableManager.String(50305), conditionCnt - _checkCondition, conditionCnt));
				}
				else
				{
					name.text = string.Format("[FF0000]{0}[-]", string.Format(_formatConditionCount, TableManager.String(50306), conditionCnt - _checkCondition, conditionCnt));
				}
				name = condition.Find("Honor").GetComponent<UILabel>();
				if (string.IsNullOrEmpty(_formatCondition))
				{
					_formatCondition = name.text;
				}
				// Lines are appended in the order honor, intimacy, mobility, joined by newlines.
				name.text = string.Empty;
				if (0 < design._needHonor)
				{
					if (string.IsNullOrEmpty(name.text))
					{
						name.text = string.Format("{0}", string.Format(_formatCondition, TableManager.String(50302), honorCondition));
					}
					else
					{
						name.text = string.Format("{0}\n{1}", name.text, string.Format(_formatCondition, TableManager.String(50302), honorCondition));
					}
				}

				if (0 < design._needIntimacyType)
				{
					if (string.IsNullOrEmpty(name.text))
					{
						name.text = string.Format("{0}", string.Format(_formatCondition, TableManager.String(50307), intimacyCondition));
					}
					else
					{
						name.text = string.Format("{0}\n{1}", name.text, string.Format(_formatCondition, TableManager.String(50307), intimacyCondition));
					}
				}

				if (0 < design._needMobilityStat)
				{
					if (string.IsNullOrEmpty(name.text))
					{
						name.text = string.Format("{0}", checkMobilityStat);
					}
					else
					{
						name.text = string.Format("{0}\n{1}", name.text, checkMobilityStat);
					}
				}
				// An existing camp shows the camp info, which also enables Search regardless of
				// conditions. Otherwise a searchable world shows Search or CantSearch depending on
				// _checkCondition.
				if(worldCampData != null)
				{
					UpdateCampInfo(worldCampData);
				}
				else if(Global.Instance.GetInventory().PossibleSearchWorld(_selectWorld._worldID) == true)
				{
					if (_checkCondition == 0)
					{
						_search.SetActive(true);
					}
					else
					{
						LanguageApply cantSearchLabel = _cantSearch.transform.Find("Label").GetComponent<LanguageApply>();
						cantSearchLabel._languageID = 50508;
						cantSearchLabel.Apply();
						_cantSearch.SetActive(true);
					}
					_dropInfo.SetActive(true);
				}
				else
				{
					_imPossibleSearch.SetActive(true);
				}

				desc.Find("Searching").gameObject.SetActive(false);
			}
			else
			{
				// For state 3 the condition list is shown again. Any other state shows the
				// description instead and zeroes _checkCondition, so conditions no longer block
				// the Search click.
				if (worldData._state == 3)
				{
					name = condition.Find("ConditionCount").GetComponent<UILabel>();
					if (string.IsNullOrEmpty(_formatConditionCount))
					{
						_formatConditionCount = name.text;
					}
					if (_checkCondition == 0)
					{
						name.text = string.Format("[00C42F]{0}[-]", string.Format(_formatConditionCount, TableManager.String(50305), conditionCnt - _checkCondition, conditionCnt));
					}
					else
					{
						name.text = string.Format("[FF0000]{0}[-]", string.Format(_formatConditionCount, TableManager.String(50306), conditionCnt - _checkCondition, conditionCnt));
					}
					name = condition.Find("Honor").GetComponent<UILabel>();
					if (string.IsNullOrEmpty(_formatCondition))
					{
						_formatCondition = name.text;
					}
					name.text = string.Empty;
					if (0 < design._needHonor)
					{
						if (string.IsNullOrEmpty(name.text))
						{
							name.text = string.Format("{0}", string.Format(_formatCondition, TableManager.String(50302), honorCondition));
						}
						else
						{
							name.text = string.Format("{0}\n{1}", name.text, string.Format(_formatCondition, TableManager.String(50302), honorCondition));
						}
					}

					if (0 < design._needIntimacyType)
					{
						if (string.IsNullOrEmpty(name.text))
						{
							name.text = string.Format("{0}", string.Format(_formatCondition, TableManager.String(50307), intimacyCondition));
						}
						else
						{
							name.text = string.Format("{0}\n{1}", name.text, string.Format(_formatCondition, TableManager.String(50307), intimacyCondition));
						}
					}
					condition.gameObject.SetActive(true);
					descTrans.gameObject.SetActive(false);
				}
				else
				{
					_checkCondition = 0;
					condition.gameObject.SetActive(false);
					descTrans.gameObject.SetActive(true);
				}

				intimacy.gameObject.SetActive(true);

				int intimacyID = TableManager.Instance.GetIntimacyID(worldData._worldId, worldData._intimacy);
				name = intimacy.Find("Desc").GetComponent<UILabel>();
				name.text = TableManager.Instance.GetIntimacyString(intimacyID);

				name = intimacy.Find("Label").GetComponent<UILabel>();
				UISlider guage = intimacy.Find("Guage").GetComponent<UISlider>();

				TableManager.Instance.ChangeIntimacyValue(worldData._worldId, worldData._intimacy, name, guage);

				stable.gameObject.SetActive(menuopen_suppressor <= curHonor._index);
				name = stable.Find("Desc").GetComponent<UILabel>();
				name.text = string.Format(TableManager.String(106530), worldData._stabilityLevel);

				int needSuppressorValue = 0;
				// Stability level indexes the requirement list. Past its end the requirement stays
				// 0 and shows "Max"; for example, list [100, 200] at level 2 shows "Max".
				if(worldData._stabilityLevel < design._needSuppressorValueList.Count)
				{
					needSuppressorValue = design._needSuppressorValueList[worldData._stabilityLevel];
				}

				name = stable.Find("Label").GetComponent<UILabel>();
				if (needSuppressorValue == 0)
				{
					name.text = "Max";
				}
				else
				{
					name.text = string.Format("{0} / {1}", worldData._stabilityPoint, needSuppressorValue);
				}
				guage = stable.Find("Guage").GetComponent<UISlider>();
				if (needSuppressorValue == 0)
				{
					guage.value = 1f;
				}
				else
				{
					guage.value = worldData._stabilityPoint / (float)needSuppressorValue;
				}


				UILabel noticeLabel = descTrans.GetComponent<UILabel>();

				// A positive _charIdx means a character is currently searching this world.
				if (worldData._charIdx > 0)
				{
					desc.Find("Searching").gameObject.SetActive(true);

					name = desc.Find("Searching").Find("Label").GetComponent<UILabel>();

					Character charData = Global.Instance.GetInventory().GetCharacterData(worldData._charIdx);
					DesignCharacter charProfile = TableManager.Instance.GetDesignCharacter(charData._designId);

					int exploreTurn = Global.Instance.GetInventory().GetExploreTurn(worldData._worldId, worldData._charIdx);

					// Remaining turns are start turn plus explore turn minus shortened turns minus
					// the current total turn, clamped at 0. Example: 100 + 20 - 5 - 110 = 5. Below
					// 1, the complete button replaces the cancel button.
					int remainTurn = (int)(worldData._totalTurn + exploreTurn - worldData._shortenTurn - (Scheduler.Instance._data._totalTurn));
					remainTurn = Mathf.Max(0, remainTurn);

					if (remainTurn < 1)
					{
						name.text = TableManager.String(51251);
						noticeLabel.text = TableManager.String(51053);
						_searchComplete.SetActive(true);
					}
					else
					{
						name.text = string.Format(TableManager.String(51008), TableManager.String(charProfile._name), remainTurn);
						noticeLabel.text = TableManager.String(51052);
						_searchCancel.SetActive(true);
					}
				}
				else 
				{
					// Priority is camp first, then suppressor, then the Search or CantSearch
					// button.
					if(worldCampData != null)
					{
						UpdateCampInfo(worldCampData);
					}
					else if(worldData._suppressorIdx > 0)
					{
						UpdateSuppressor(worldData._suppressorIdx);
					}
					else
					{
						noticeLabel.text = TableManager.String(51051);

						desc.Find("Searching").gameObject.SetActive(false);
						if (_checkCondition == 0)
						{
							_search.SetActive(true);
						}
						else
						{
							LanguageApply cantSearchLabel = _cantSearch.transform.Find("Label").GetComponent<LanguageApply>();
							cantSearchLabel._languageID = 50508;
							cantSearchLabel.Apply();
							_cantSearch.SetActive(true);
						}
					}
				}

				// Drop info is shown for every world already in the inventory.
				_dropInfo.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Moves the highlight from the previous area to the new one and scrolls the map to it. It then
	/// hides all AreaInfo children before the rebuild, so panels from the prior selection cannot
	/// linger. Null clears the selection.
	/// </summary>
	private void SelectArea(CompSearchWorld select)
	{
		if(_selectWorld != null)
		{
			_selectWorld.Select(false);
		}

		_selectWorld = select;

		if(_selectWorld != null)
		{
			_selectWorld.Select(true);

			UIScrollView scrollView = _searchWorldRoot.GetComponent<UIScrollView>();
			Util.MoveScrollView(scrollView, _selectWorld.transform, true, true);
		}

		Util.ActiveChild(_areaInfo, false);

		SelectArea();
	}

	public override void Message(UIButton btn)
	{
		// The area tag is checked before any name match.
		if(btn.gameObject.tag.Equals("SearchArea"))
		{
			CompSearchWorld area = btn.gameObject.GetComponent<CompSearchWorld>();

			SelectArea(area);
		}
        else if(btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
		else if(btn.gameObject.name.Equals("Search"))
		{
			// Guards run in order: selection, unmet conditions, existing camp, existing
			// suppressor. The first failure shows a message and stops.
			if(_selectWorld == null)
			{
				InstanceMsg.Instance.AddMsg("Please Select World!!!", InstanceMsg.Position.Center, 1f);
				return;
			}

			if (_checkCondition != 0)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53504), InstanceMsg.Position.Center, 1f);
				return;
			}

			if(Global.Instance.GetInventory().GetWorldCamp(_selectWorld._worldID) != null)
			{
                InstanceMsg.Instance.AddMsg(TableManager.String(53634), InstanceMsg.Position.Center, 1f);
				return;
			}

			if(Global.Instance.GetInventory().GetWorldSuppressor(_selectWorld._worldID) != null)
			{
                InstanceMsg.Instance.AddMsg(TableManager.String(53711), InstanceMsg.Position.Center, 1f);
				return;
			}

			PopupSearchCharacter popup = PopupManager.Instance.Show<PopupSearchCharacter>(PopupManager.PopupType.SearchCharacter);
			popup.InitPopup(_selectWorld);
		}
		else if(btn.gameObject.name.Equals("DropInfoBtn") || btn.gameObject.name.Equals("ImPossibleSearchBtn"))
		{
			PopupSearchDropInfo popup = PopupManager.Instance.Show<PopupSearchDropInfo>(PopupManager.PopupType.SearchDropInfo);
			popup.InitPopup(_selectWorld);
		}
		else if(btn.gameObject.name.Equals("SearchCancel"))
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53677), OnSearchCancel);
		}
		else if(btn.gameObject.name.Equals("SelectCharacter"))
		{
			// Opens a battle with the world's defense monsters and buff skills taken from the
			// design table.
			DesignWorld design = TableManager.Instance.GetWorld(_selectWorld._worldID);

			PopupBattle popup = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle);

			List<int> monsterList = new List<int>();

			monsterList = design._defenseMonsterList;

			popup.InitPopup(_selectWorld._worldID, monsterList, Battle.BattleType.Battle_Open_Region,0,0,null,design._buffSkillList);
		}
		else if(btn.gameObject.name.Equals("SearchComplete"))
		{
			// Refuses to collect results while the item inventory is full.
			if (Global.Instance._GameData.isItemFull(0) == true)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53520), InstanceMsg.Position.Center, 1f);
				return;
			}

			World worldData = Global.Instance.GetInventory().GetWorld(_selectWorld._worldID);

			// The request is filled from the inventory copy of the world and set to use neither
			// cash nor explore AP. _reqButton is set to the clicked button.
			WWWResultExploreWorld www = WebConnector.Instance.Add<WWWResultExploreWorld>();
			www._inputParam._worldIdx = worldData._idx;
			www._inputParam._worldId = worldData._worldId;
			www._inputParam._charIdx = worldData._charIdx;
			www._inputParam._charId = worldData._charId;
			www._inputParam._useCash = false;
			www._inputParam._useExploreAP = false;
			www._reqButton = btn;
			www.Req();
		}
		else if(btn.gameObject.name.Equals("Camp"))
		{
			PopupCampShop popup = PopupManager.Instance.Show<PopupCampShop>(PopupManager.PopupType.CampShop);
			popup.InitPopup(_selectWorld._worldID);
		}
	}
	
	/// <summary>
	/// Callback for the two-button confirmation box. Only Yes sends the cancel request with the
	/// world's index, world, and character IDs, and the box is closed whichever button was pressed.
	/// </summary>
	void OnSearchCancel(GameObject popupObj, UIButton btn)
	{
		if(btn.gameObject.name.Equals("Yes"))
		{
			World worldData = Global.Instance.GetInventory().GetWorld(_selectWorld._worldID);

			WWWCancelExploreWorld www = WebConnector.Instance.Add<WWWCancelExploreWorld>();
			www._inputParam._worldIdx = worldData._idx;
			www._inputParam._worldId = worldData._worldId;
			www._inputParam._charIdx = worldData._charIdx;
			www._inputParam._charId = worldData._charId;
			www._reqButton = btn;
			www.Req();
		}

		MsgBox.Instance.Close(popupObj);
	}


	private void CheckCampLevel()
	{
		// During an expedition both buttons are left exactly as they were.
		if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
			return;

		Transform lockTransform = gameObject.transform.Find("CampLock");
		Transform campTransform = gameObject.transform.Find("Camp");

		// Both buttons are hidden first, so a missing or unsearchable selection leaves neither
		// visible.
		lockTransform.gameObject.SetActive(false);
		campTransform.gameObject.SetActive(false);

		if(_selectWorld == null)
		{
			return;
		}

		if(Global.Instance.GetInventory().PossibleSearchWorld(_selectWorld._worldID) == false)
		{
			return;
		}

		// The config value is an honor index. The camp button needs the player's honor index to be
		// at least that value, otherwise the lock is shown with the required honor name.
		int menuopen_suppressor = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_CAMP"));

		DesignHonor curHonor = TableManager.Instance.GetDesignHonor(menuopen_suppressor);
		DesignHonor myHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

		if(myHonor._index < curHonor._index)
		{
			lockTransform.gameObject.SetActive(true);
			UILabel lockInfoLabel = lockTransform.GetComponentInChildren<UILabel>();

            lockInfoLabel.text = string.Format(TableManager.String(51055), TableManager.String(curHonor._name), TableManager.String(curHonor._subName));
		}
		else
		{
			campTransform.gameObject.SetActive(true);
			UILabel campInfoLabel = campTransform.GetComponentInChildren<UILabel>();
            campInfoLabel.text = TableManager.String(65501);
		}
	}

	/// <summary>
	/// Fills the camp icon inside the slot created by SetupWorld from the camp's design entry and
	/// level. It clears the Normal description, shows the slot and the Search button, and hides the
	/// searching row.
	/// </summary>
	public void UpdateCampInfo(WorldCamp worldCamp)
	{
		if(worldCamp == null)
		{
			return;
		}

		DesignWorldCamp campInfo = TableManager.Instance.GetDesignWorldCamp(worldCamp._campId);

		Transform icon = _campPosition.transform.Find("Camp").Find("CampIcon");

		UISprite thumbnail = icon.Find("Icon").GetComponent<UISprite>();
		thumbnail.atlas = ResManager.GetAtlas(campInfo._folder, campInfo._atlas);
		thumbnail.spriteName = campInfo._image;

		UILabel name = icon.Find("Name").GetComponent<UILabel>();
		name.text = TableManager.String(campInfo._name);

		UILabel level = icon.Find("Lv").GetComponent<UILabel>();
		level.text = string.Empty + worldCamp._level;

		Transform desc = _areaInfo.Find("Normal");
		Transform descTrans = desc.Find("Desc");

		UILabel descLabel = descTrans.GetComponent<UILabel>();
		descLabel.text = string.Empty;

		_campPosition.SetActive(true);
		_search.SetActive(true);
		
		desc.Find("Searching").gameObject.SetActive(false);
	}

	/// <summary>
	/// Reuses the camp slot to show a suppressor icon and name. It does nothing if the inventory
	/// has no suppressor for the index, and otherwise ends with the same panel state as
	/// UpdateCampInfo.
	/// </summary>
	public void UpdateSuppressor(long suppressorIdx)
	{
		SuppressorData suppressor = Global.Instance.GetInventory().GetSuppressor(suppressorIdx);

		if(suppressor == null)
		{
			return;
		}

        Transform icon = _campPosition.transform.Find("Camp").Find("CampIcon");
		UISprite thumbnail = icon.Find("Icon").GetComponent<UISprite>();
		thumbnail.atlas = ResManager.GetAtlas("Popup/Atlas/", "Prefab_Popup_DungeonIcon_Atlas");
		thumbnail.spriteName = "Suppressor";

		UILabel name = icon.Find("Name").GetComponent<UILabel>();
		name.text = TableManager.String(106521);

		Transform desc = _areaInfo.Find("Normal");
		Transform descTrans = desc.Find("Desc");

		UILabel descLabel = descTrans.GetComponent<UILabel>();
		descLabel.text = string.Empty;

		_campPosition.SetActive(true);
		_search.SetActive(true);
		
		desc.Find("Searching").gameObject.SetActive(false);
	}

}
