/*
 * Shows the player's town on the world map: its sprite and name from the town table, "new" markers
 * for the pub and for upgrades, a summary of income and visitors, and a ray animation. InitTown
 * caches the child objects and sets isInit; UpdateState, UpdateTownNew and UpdateIncome return at
 * once until then. TriggerEnter and TriggerExit show or hide the town by toggling the sprite's
 * enabled flag. Update uses the same flag so the markers refresh at most once per second, and only
 * while the town is visible. UpdateIncome runs PopupTownStatInfo.Calculation and then reads its
 * shared static _town data.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompTown : MonoBehaviour 
{
	UISprite			_townSprite;
	UIButton			_townButton;
	GameObject			_infoRoot;
	UILabel				_townLabel;
    GameObject          _pubNew;
    GameObject          _upgradeNew;

    GameObject          _income;
    UILabel             _incomeLabel;
    /// <summary>
    /// Taken from the label's authored text on the first InitTown. Later calls keep it, since by
    /// then the label holds a formatted number.
    /// </summary>
    string              _incomeFormat = string.Empty;

    UILabel             _visitorLabel;
    GameObject          _facilitySpecialNoVisitor;

    GameObject          _rayObject;
    UnityEngine.Animation			_rayAnimation;

	bool				isInit;
	
    /*-------------------------------------------------------------------------
	 * Interface
	-------------------------------------------------------------------------*/
    int prevSeconds = -1;
    /// <summary>
    /// Skips all work while the town is hidden, then throttles to whole-second steps of Time.time;
    /// the -1 sentinel lets the first visible frame through.
    /// </summary>
    void Update()
    {
        if (_townSprite.enabled == false)
        {
            return;
        }

        if (prevSeconds == -1 || ((int)System.Math.Truncate(Time.time) - prevSeconds) >= 1)
        {
            prevSeconds = (int)System.Math.Truncate(Time.time);
        }
        else
        {
            return;
        }

        UpdateTownNew();
    }

	public void InitTown(GameObject rayObject)
	{
		// Ray Object
		_rayObject = rayObject;
		_rayAnimation = _rayObject.GetComponent<UnityEngine.Animation>();
		_rayObject.SetActive(false);

		_townSprite = gameObject.GetComponent<UISprite>();
		_townButton = gameObject.GetComponent<UIButton>();
		_infoRoot = transform.Find("Info").gameObject;
		_townLabel = _infoRoot.transform.Find("Label").GetComponent<UILabel>();
        _pubNew = transform.Find("PubNew").gameObject;
        _upgradeNew = transform.Find("UpgradeNew").gameObject;

        _income = transform.Find("Income").gameObject;
        _incomeLabel = _income.transform.Find("Income").Find("label").GetComponent<UILabel>();
        if (string.IsNullOrEmpty(_incomeFormat))
        {
            _incomeFormat = _incomeLabel.text;
        }
        _visitorLabel = _income.transform.Find("Visitor").Find("Label").GetComponent<UILabel>();
        _facilitySpecialNoVisitor = transform.Find("NoVisitor").gameObject;
		// Does nothing if the ray animation is already playing.
		PlayRayAnimation();

		// Set before the updates below, since each of them returns early while isInit is false.
		isInit = true;

		UpdateState();
        UpdateTownNew();
        UpdateIncome();
	}

	public void		UpdateState()
	{
		if (isInit == false)
		{
			return;
		}

		// Uses the inventory's town state for the id and for a custom name, falling back to the
		// table name when the custom name is empty.
		int townId = Global.Instance.GetInventory().GetTownState(true)._townId;
		DesignTown table = TableManager.Instance.GetTown(townId);
		_townSprite.atlas = ResManager.GetAtlas(table._folder, table._atlas);
		_townSprite.spriteName = table._image;
		_townButton.normalSprite = table._image;

		_townLabel.text = Global.Instance.GetInventory().GetTownState(true)._townName;
		if (string.IsNullOrEmpty(_townLabel.text))
		{
			_townLabel.text = TableManager.String(table._name);
		}
	}

	public void UpdateTownNew()
	{
		if (isInit == false)
		{
			return;
		}

		if (Global.Instance._GameData._inventory.isPubUpdate())
		{
			_pubNew.SetActive(true);
		}
		else
		{
			_pubNew.SetActive(false);
		}

		if (TownScene.ExtendAble())
		{
			_upgradeNew.SetActive(true);
		}
		else
		{
			_upgradeNew.SetActive(false);
		}
	}

	public void UpdateIncome()
	{
		if (isInit == false)
		{
			return;
		}

        // Must run first: it fills PopupTownStatInfo._town, which every loop below reads.
        PopupTownStatInfo.Calculation();

        double goldSum = 0;
        List<DesignSkillFunction> adventurerExeptItem = new List<DesignSkillFunction>();
        foreach (KeyValuePair<int, FacilityReportTownPramOutPutData> facility in PopupTownStatInfo._town._facility)
        {
            // Base gold is the facility profit divided by the REPORT_GOLDBALANCE config. Example:
            // profit 5000 with a balance of 100 gives 50.
            double gold = facility.Value._profit / (double)int.Parse(TableManager.Instance.GetGameConfig("REPORT_GOLDBALANCE"));
            double totalGold = gold;

            // totalGold is replaced by the industry-adjusted value of the truncated base gold, and
            // then the union bonus is added on top.
            totalGold = Global.Instance.GetInventory().CalcIndustryValue((int)gold
                , DesignIndustry.FunctionType.TownFacility, facility.Value._index);

            totalGold += UnionManager.CalcUnionBonusValue((int)gold
                , DesignUnionLevel.FunctionType.Facility_Gold, facility.Value._index);

            // 스킬 적용
            foreach (BaseObject baseObject in PopupTownStatInfo._town._character)
            {
                var adventurer = baseObject as Character;

                // 모든 시설
                adventurerExeptItem = Character.GetSkillExceptItem(adventurer, DesignSkill.eSkill.deploy_facility_profit, 0);
                foreach (DesignSkillFunction function in adventurerExeptItem)
                {
                    // A skill value acts as a multiplier, so value - 1 is the extra share.
                    // Non-item skills scale by the character's transport / 100. Example: gold 50,
                    // value 1.2 and transport 50 give 50 * 0.2 * 50 / 100 = 5.
                    totalGold += gold * (function.getValue() - 1) * adventurer.getTransport() / 100;
                }
                adventurerExeptItem = Character.GetSkillByItem(adventurer, DesignSkill.eSkill.deploy_facility_profit, 0);
                foreach (DesignSkillFunction function in adventurerExeptItem)
                {
                    // Item-granted skills add the full extra share without transport scaling: 50 *
                    // 0.2 = 10.
                    totalGold += gold * (function.getValue() - 1);
                }

                // 특정 시설
                adventurerExeptItem = Character.GetSkillExceptItem(adventurer, DesignSkill.eSkill.deploy_facility_profit_condition, facility.Value._index);
                foreach (DesignSkillFunction function in adventurerExeptItem)
                {
                    // Skills tied to this facility scale by transport / 20 instead. Example:
                    // transport 10 gives 50 * 0.2 * 10 / 20 = 5.
                    totalGold += gold * (function.getValue() - 1) * adventurer.getTransport() / 20;
                }
                adventurerExeptItem = Character.GetSkillByItem(adventurer, DesignSkill.eSkill.deploy_facility_profit_condition, facility.Value._index);
                foreach (DesignSkillFunction function in adventurerExeptItem)
                {
                    totalGold += gold * (function.getValue() - 1);
                }
            }

            // Each facility's total is truncated before it is summed, so fractions are dropped per
            // facility, not once overall.
            goldSum += (int)System.Math.Truncate(totalGold);
        }

        _incomeLabel.text = string.Format(_incomeFormat, (int)System.Math.Truncate(goldSum));

        int visitor = 0;
        foreach (KeyValuePair<int, PopupTownStatInfo.Adventurer> adventurer in PopupTownStatInfo._town._adventurer)
        {
            // The visitor count is the sum of every adventurer entry's _demand.
            visitor += adventurer.Value._demand;
        }

        _visitorLabel.text = string.Format(TableManager.String(52652), visitor);

        // The NoVisitor object shows whenever CheckFacilitySpecialVisitor returns true.
        _facilitySpecialNoVisitor.SetActive(Global.Instance.GetInventory().CheckFacilitySpecialVisitor());
    }

    public void TriggerEnter()
    {
        // The enabled flag doubles as the visibility state, so repeated enters are ignored.
        if (_townSprite.enabled)
        {
            return;
        }

        _townSprite.enabled = true;
        _infoRoot.SetActive(true);

        // Refreshes the markers right away instead of waiting for Update's next one-second tick.
        UpdateTownNew();

        _income.SetActive(true);
    }

    public void TriggerExit()
    {
        if (_townSprite.enabled == false)
        {
            return;
        }

        _townSprite.enabled = false;
        _infoRoot.SetActive(false);

        // The markers are hidden explicitly because Update stops refreshing them while the sprite
        // is disabled.
        _pubNew.SetActive(false);
        _upgradeNew.SetActive(false);

        _income.SetActive(false);
    }

	void	PlayRayAnimation()
	{
		if (_rayAnimation.isPlaying)
			return;

		_rayObject.SetActive(true);
		// Adds a new AnimationSequence on each play; EndRayAnimation hides the ray again when it
		// finishes.
		AnimationSequence animSequence = _rayObject.AddComponent<AnimationSequence>();
		animSequence.PlaySequence("Ani_WorldRay", EndRayAnimation);
	}

	void	EndRayAnimation(GameObject obj)
	{
		_rayObject.SetActive(false);
	}

	public void	OpenEffect()
	{
		GameObject prefabOpenEffect = ResManager.GetObject("FxData/", "Prefab_OpenWorld");
		// Instantiates the open effect as a child of the town and plays its sequence with no
		// completion callback.
		GameObject openEffect = NGUITools.AddChild(gameObject, prefabOpenEffect);
		AnimationSequence animSequence = openEffect.AddComponent<AnimationSequence>();
		animSequence.PlaySequence("FxDestroy");
	}
}
