/*
 * Controls one world region on the search map. InitArea must be called first: it recreates an
 * essence icon in the sprite's corner, then UpdateWorldInfo loads design data and colours the
 * sprite, UpdateState builds the area-state overlay, and UpdateEssence shows the found essence.
 * UpdateState caches the search-character form and turn label. Update then refreshes that label at
 * most once per second through UpdateStateTurn, which does nothing until those are cached. Select
 * shows a highlight sized to the world sprite and relies on UpdateState having cached it.
 */
using UnityEngine;

public class CompSearchWorld : MonoBehaviour 
{
	/// <summary>
	/// Public id used for every design-table and inventory lookup in this component.
	/// </summary>
	public int			_worldID;

	GameObject			_areaState;

	GameObject			_essenceIcon;
	UISprite			_select;

	DesignWorld			_designWorld;
	/// <summary>
	/// Set by UpdateWorldInfo. It greys out the sprite and decides whether a monster-defense world
	/// shows its own label.
	/// </summary>
	bool				_isPossibleSearchWorld;
	/// <summary>
	/// Set only when the world is being searched by a character. Until then UpdateStateTurn returns
	/// at once.
	/// </summary>
	Transform			_formSearchCharacter;
	UILabel				_labelTurn;
	Transform			_formCamp;

	/*-------------------------------------------------------------------------
	 * Interface
	-------------------------------------------------------------------------*/
	int prevSeconds = -1;
	/// <summary>
	/// Runs the turn refresh on whole-second steps of Time.time. The -1 sentinel lets the first
	/// frame through. Example: with prevSeconds at 3, a frame at 3.9 returns and a frame at 4.0
	/// refreshes.
	/// </summary>
	void		Update()
	{
		if (prevSeconds == -1 || ((int)System.Math.Truncate(Time.time) - prevSeconds) >= 1)
		{
			prevSeconds = (int)System.Math.Truncate(Time.time);
		}
		else
		{
			return;
		}

		UpdateStateTurn();
	}

	public void InitArea(GameObject prefabAreaState, GameObject prefabEssenceIcon)
	{
		// Destroys any icon from an earlier InitArea so that repeated calls leave only one icon.
		if ((_essenceIcon) != null)
		{
			GameObject.Destroy(_essenceIcon);
			_essenceIcon = null;
		}

		_essenceIcon = NGUITools.AddChild(gameObject, prefabEssenceIcon);
		_essenceIcon.name = "EssenceIcon";

		UISprite essenceSprite = _essenceIcon.GetComponent<UISprite>();
		UISprite worldSprite = gameObject.GetComponent<UISprite>();
		// Example: a 200x100 world sprite with a 40-wide icon gives x = -100 + 20 = -80 and y = 50
		// - 20 = 30. The icon's width is used for both offsets.
		int x = (int)((worldSprite.width * -0.5f) + (essenceSprite.width * 0.5f));
		int y = (int)((worldSprite.height * 0.5f) + (essenceSprite.width * -0.5f));
		_essenceIcon.transform.localPosition = new Vector3(x, y, 0);

		// Order matters: UpdateState reads _designWorld and _isPossibleSearchWorld, which are set
		// here, and UpdateEssence needs the icon created above.
		UpdateWorldInfo();
		UpdateState(prefabAreaState);
		UpdateEssence();
	}

	public void UpdateWorldInfo()
	{
		_designWorld = TableManager.Instance.GetWorld(_worldID);
		_isPossibleSearchWorld = Global.Instance.GetInventory().PossibleSearchWorld(_worldID);
        
		if (_worldID == 1)
		{	// 0번 지역
			// Only the button is disabled here; the colouring and boss marker below still apply.
			UIButton button = gameObject.GetComponent<UIButton>();
			button.isEnabled = false;
		}

		// Color
		UISprite worldSprite = gameObject.GetComponent<UISprite>();
		// Worlds that cannot be searched get a translucent grey and skip the type colour. A type
		// outside 1 to 11 leaves the sprite colour unchanged.
		if (_isPossibleSearchWorld == false)
		{
			worldSprite.color = Util.GetColor(128, 128, 128, 120);
		}
		else
		{
			switch (_designWorld._type)
			{
				case 1:
					worldSprite.color = Util.GetColor(116, 255, 61);
					break;
				case 2:
					worldSprite.color = Util.GetColor(255, 198, 0);
					break;
				case 3:
					worldSprite.color = Util.GetColor(53, 186, 255);
					break;
				case 4:
					worldSprite.color = Util.GetColor(34, 152, 53);
					break;
				case 5:
					worldSprite.color = Util.GetColor(196, 129, 0);
					break;
				case 6:
					worldSprite.color = Util.GetColor(0, 120, 255);
					break;
				case 7:
					worldSprite.color = Util.GetColor(98, 122, 102);
					break;
				case 8:
					worldSprite.color = Util.GetColor(230, 49, 0);
					break;
				case 9:
					worldSprite.color = Util.GetColor(160, 211, 255);
					break;
				case 10:
					worldSprite.color = Util.GetColor(52, 0, 100);
					break;
				case 11:
					worldSprite.color = Util.GetColor(5, 0, 209);
					break;
			}
		}

		// Boss Search
		if (Global.Instance._GameData._guildId > 0)
		{
			// The boss marker appears only for a guild member (_guildId above 0) when the current
			// schedule lists this world's design index. Each call adds a new marker child.
			DesignGuildBossSchedule bossSchedule = TableManager.Instance.GetGuildBossSchedule(Global.Instance._GameData._newBossSchedule._schedule);
			if(bossSchedule != null)
            {
				if (bossSchedule._worldIds.ContainsKey(_designWorld._index))
                {
					GameObject prefabBossSearch = ResManager.GetObject("Prefab/Object/", "Prefab_SearchPopup_BossSearch");
					NGUITools.AddChild(gameObject, prefabBossSearch);
				}
			}
		}
	}

	public void UpdateStateTurn()
	{
		if (null == _formSearchCharacter)
			return;

		if (null == _labelTurn)
			return;

		// Repeats the turn calculation in UpdateState so the label keeps counting down as the
		// scheduler's total turn advances.
		World world = Global.Instance.GetInventory().GetWorld(_worldID);
		if (world != null)
		{
			if (world._state == 3 || world._state == 4) // 수색중 or 보스 출현 중
			{
				if (0 < world._charIdx)
				{
					int turn = Global.Instance.GetInventory().GetExploreTurn(_worldID, world._charIdx);
					// Remaining turns equal the world's total plus the character's explore turn,
					// minus the shortened turns and the scheduler's global turn, clamped at 0.
					// Example: 10 + 5 - 2 - 11 = 2 fills string 51301 with 2. A result of -1
					// clamps to 0 and shows string 51257.
					int remainTurn = (int)(world._totalTurn + turn - world._shortenTurn - Scheduler.Instance._data._totalTurn);
					remainTurn = Mathf.Max(0, remainTurn);
					if (0 < remainTurn)
					{
						_labelTurn.text = string.Format(
							TableManager.String(51301),
							remainTurn);
					}
					else
					{
						_labelTurn.text = TableManager.String(51257);
					}
				}
			}
		}
	}

	public void UpdateState(GameObject prefabAreaState)
	{
		// Each call adds a new overlay child; InitArea is its caller.
		_areaState = NGUITools.AddChild(gameObject, prefabAreaState);
		_areaState.name = "AreaState";
		_areaState.SetActive(true);

		_select = _areaState.transform.Find("Select").GetComponent<UISprite>();

		_formCamp = _areaState.transform.Find("Camp");
		// The camp form starts hidden and is shown only while a searched world has a camp or a
		// suppressor.
		_formCamp.gameObject.SetActive(false);

		UILabel label = null;
		UISprite sprite = null;
		Transform school = null;
		World world = Global.Instance.GetInventory().GetWorld(_worldID);
		// When the world has no inventory entry, the name comes, in order of priority, from the
		// monster-defense world (if searchable), then from a camp at this design index, then from
		// the design name. The intimacy badge stays hidden.
		if (world == null)
		{
			WorldCamp camp = Global.Instance.GetInventory().GetWorldCamp(_designWorld._index);

			if (_designWorld.IsMonsterDefense() && _isPossibleSearchWorld)
			{
				school = _areaState.transform.Find("Monster");
				school.gameObject.SetActive(true);
				label = school.Find("Name").GetComponent<UILabel>();
				label.text = TableManager.String(_designWorld._name);
			}
			else if (camp != null)
			{
				DesignWorldCamp designWorldCamp = TableManager.Instance.GetDesignWorldCamp(camp._campId);
				school = _areaState.transform.Find("Normal");
				school.gameObject.SetActive(true);
				label = school.Find("Name").GetComponent<UILabel>();
				label.text = TableManager.String(designWorldCamp._name);
			}
			else
			{
				school = _areaState.transform.Find("Normal");
				school.gameObject.SetActive(true);
				label = school.Find("Name").GetComponent<UILabel>();
				label.text = TableManager.String(_designWorld._name);
			}

			Transform masterState = _areaState.transform.Find("IntimacyMaster");
			masterState.gameObject.SetActive(false);
		}
		else
		{
			if (world._state == 3 || world._state == 4) // 수색중 or 보스 출현 중
			{
				school = _areaState.transform.Find("Normal");
				school.gameObject.SetActive(true);
				label = school.Find("Name").GetComponent<UILabel>();
				label.text = TableManager.String(_designWorld._name);

				// A searching character takes precedence over a camp, and a camp over a
				// suppressor. At most one of these forms is filled in.
				if (0 < world._charIdx)
				{
					_formSearchCharacter = _areaState.transform.Find("SearchCharacter");
					_formSearchCharacter.gameObject.SetActive(true);
					_labelTurn = _formSearchCharacter.Find("Turn").GetComponent<UILabel>();

					int turn = Global.Instance.GetInventory().GetExploreTurn(_worldID, world._charIdx);
					int remainTurn = (int)(world._totalTurn + turn - world._shortenTurn - Scheduler.Instance._data._totalTurn);
					remainTurn = Mathf.Max(0, remainTurn);
					if (0 < remainTurn)
					{
						_labelTurn.text = string.Format(
							TableManager.String(51301),
							remainTurn);
					}
					else
					{
						_labelTurn.text = TableManager.String(51257);
					}
				}
				else if (0 < world._campId)
				{
					WorldCamp camp = Global.Instance.GetInventory().GetWorldCamp(_worldID);
					DesignWorldCamp designWorldCamp = TableManager.Instance.GetDesignWorldCamp(camp._campId);
					_formCamp.gameObject.SetActive(true);
					label = _formCamp.Find("Name").GetComponent<UILabel>();
					label.text = TableManager.String(designWorldCamp._name);
				}
				else if (0 < world._suppressorIdx)
				{
					_formCamp.gameObject.SetActive(true);
					label = _formCamp.Find("Name").GetComponent<UILabel>();
					label.text = TableManager.String(106521);
				}
			}

			// The intimacy badge shows only when the intimacy id is 5. Stability 0 uses "3star",
			// and any other level is appended, so level 2 gives "3star_2".
			if (TableManager.Instance.GetIntimacyID(world._worldId, world._intimacy) == 5)
			{
				Transform masterState = _areaState.transform.Find("IntimacyMaster");
				masterState.gameObject.SetActive(true);
				sprite = _areaState.transform.Find("IntimacyMaster").Find("MasterIcon").GetComponent<UISprite>();
				if (world._stabilityLevel == 0)
				{
					sprite.spriteName = "3star";
				}
				else
				{
					sprite.spriteName = "3star_" + world._stabilityLevel;
				}
			}
			else
			{
				Transform masterState = _areaState.transform.Find("IntimacyMaster");
				masterState.gameObject.SetActive(false);
			}
		}
	}

	public void UpdateEssence()
	{
		// Hidden first, so the icon stays off when the world or its found essence is absent.
		_essenceIcon.gameObject.SetActive(false);

		World world = Global.Instance.GetInventory().GetWorld(_worldID);
		if (world != null)
		{
			Essence essence = Global.Instance.GetInventory().GetEssence(world._findEssenceIdx);
			if (essence != null)
			{
				_essenceIcon.gameObject.SetActive(true);

				UISprite sprite = _essenceIcon.GetComponent<UISprite>();
				sprite.spriteName = essence.GetIconName();
			}
		}
	}

	public DesignWorld GetDesignWorld()
	{
		return _designWorld;
	}

	public void Select(bool select)
	{
		// The highlight is resized to the world sprite's current size each time it is selected;
		// deselecting only hides it.
		_select.gameObject.SetActive(select);
		if (select)
		{
			UISprite worldSprite = gameObject.GetComponent<UISprite>();
			_select.SetDimensions(worldSprite.width, worldSprite.height);
		}
	}
}
