/*
 * Lists the buildable guild agit facilities as cards in a shop popup and shows the guild's
 * accumulated medals. It also shows details for the selected facility and starts construction when
 * the player confirms. UpdateList rebuilds the cards from the facility table and fills _list,
 * which maps each facility id to its card. OnSelect moves the highlight and refreshes the info
 * panel through UpdateInformation. Message runs a chain of checks: position, facility cap, build
 * limit, town grade and medal cost. It then either sends a build request for a preset slot or
 * hands the chosen facility to the scene's build-select mode.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class PopupGuildAgitFacilityShop : PopupBase
{
    private UILabel _guildMedal;

    /// <summary>
    /// Facility id of the highlighted card. It starts at 0, so the first OnSelect finds no previous
    /// card to unhighlight unless one happens to be keyed 0.
    /// </summary>
    private int _selectedId;
    /// <summary>
    /// Maps each facility id to its card GameObject. It is cleared and refilled on every
    /// UpdateList, so OnSelect ignores any id not in the current list.
    /// </summary>
    private Dictionary<int, GameObject> _list = new Dictionary<int, GameObject>();
    /// <summary>
    /// -1 means no target slot was given. In that case Construct switches the scene to build-select
    /// mode instead of sending a build request.
    /// </summary>
    private short _slot = -1;

    public PopupGuildAgitFacilityShop()
    {
        
    }

    /// <summary>
    /// The medal label must be found before UpdateMoneyInfo runs, and UpdateList ends by selecting
    /// the first card, so the info panel is filled on open.
    /// </summary>
    public void InitPopup(short slot = -1)
    {
        _slot = slot;
        this._guildMedal = this.transform.Find("Medal").Find("Count").GetComponent<UILabel>();

        UpdateMoneyInfo();
        UpdateList();
    }

    public void UpdateMoneyInfo()
    {
        this._guildMedal.text = string.Format("{0:N0}", Global.Instance._GameData._agit._dataGuild._accumMedal);
    }

    public void UpdateList()
    {
        UIScrollView scrollView = null;
        UIGrid grid = null;
        Transform tr = this.transform.Find("NormalList");
        scrollView = tr.Find("ScrollView").GetComponent<UIScrollView>();
        grid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();

        // Old cards are destroyed and the id map is emptied together, so the map never points at
        // destroyed objects.
        Util.RemoveChild(grid.transform, true);
        _list.Clear();

        Dictionary<int, DesignAgitFacility> list = TableManager.Instance.GetAgitFacilityList();
        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_GuildAgitFacilityShopCard");
        GameObject prefabFacility = ResManager.GetObject("Prefab/Object/", "Prefab_GuildAgitFacilityCard");
        foreach(KeyValuePair<int, DesignAgitFacility> data in list)
        {
            // Facilities with _canBuild equal to 0 get no card and so can never be selected.
            if (data.Value._canBuild == 0)
                continue;

            GameObject child = NGUITools.AddChild(grid.gameObject, prefab);
            _list.Add(data.Key, child);
            child.name = data.Key.ToString();

            int placeCount = Global.Instance._GameData._agit.GetFacilityCount(data.Key);
            int max = data.Value._canMaxBuild;
            string count = string.Format(TableManager.String(65513), placeCount, max);

            UILabel lbl = child.transform.Find("Count").GetComponent<UILabel>();
            // Green when more can still be placed, red once the placed count has reached the
            // maximum. For example, 2 placed of a maximum of 2 shows red.
            if (max > placeCount)
                lbl.text = string.Format("[13AE06FF]{0}[-]", count);
            else
                lbl.text = string.Format("[FF0000FF]{0}[-]", count);

            lbl = child.transform.Find("Cost").GetComponent<UILabel>();
            lbl.text = string.Format("{0:N0}", data.Value._needItemValue);

            Transform iconPos = child.transform.Find("IconPosition");
            GameObject newFacility = NGUITools.AddChild(iconPos.gameObject, prefabFacility);
            newFacility.name = "Icon";

            UISprite img = newFacility.transform.Find("Img").GetComponent<UISprite>();
            img.atlas = ResManager.GetAtlas(data.Value._folder, data.Value._atlas);
            img.spriteName = data.Value._image;

            lbl = child.transform.Find("Name").GetComponent<UILabel>();
            lbl.text = TableManager.String(data.Value._name);

            // Enlarges the icon's collider so that taps on the whole card area select it.
            BoxCollider coll = newFacility.transform.GetComponent<BoxCollider>();
            coll.center = new Vector3(0, -33.0f, -10f);
            coll.size = new Vector3(200, 285, 0);
            UIButton btn = newFacility.GetComponent<UIButton>();
            if (null != btn)
            {
                // The handler parses the card's name, which was set to the facility id above, so
                // renaming the card would break selection.
                EventDelegate.Add(btn.onClick, () =>
                {
                    OnSelect(int.Parse(child.name));
                });
            }

            // A card is locked when the agit's current town grade is below the grade of the town
            // the facility requires. Locking only toggles the overlay; the Construct handler
            // checks the grade again on its own.
            bool isLocked = false;
            if (!isLocked && 0 < data.Value._needTownGrade)
            {
                DesignTown town = TableManager.Instance.GetTown(Global.Instance._GameData._agit._data._level);
                DesignTown facilityTown = TableManager.Instance.GetTown(data.Value._needTownGrade);
                if (town._grade < facilityTown._grade)
                    isLocked = true;
            }

            // The child object's name is looked up as it stands, so it must match the prefab
            // exactly.
            child.transform.Find("Diable").gameObject.SetActive(isLocked);
        }

        grid.enabled = true;
        // Scrolling is disabled while fewer than 11 cards exist. From 11 cards up it is enabled.
        if (11 > _list.Count)
            scrollView.enabled = false;
        else
            scrollView.enabled = true;

        OnFirstSelect();
    }

    /// <summary>
    /// Ids not in the current list are ignored. Otherwise the highlight moves from the old card to
    /// the new one and the info panel is refreshed.
    /// </summary>
    public void OnSelect(int index)
    {
        if (!_list.ContainsKey(index))
            return;

        GameObject obj = null;
        if (_list.TryGetValue(_selectedId, out obj))
            obj.transform.Find("Select").gameObject.SetActive(false);

        _selectedId = index;
        if (_list.TryGetValue(_selectedId, out obj))
            obj.transform.Find("Select").gameObject.SetActive(true);

        UpdateInformation();
    }

    /// <summary>
    /// Selects the card that comes first in the dictionary's enumeration. Nothing happens when the
    /// list is empty.
    /// </summary>
    public void OnFirstSelect()
    {
        if (1 > _list.Count)
            return;

        int index = int.Parse(_list.Values.ToList()[0].name);
        OnSelect(index);
    }

    /// <summary>
    /// Builds the condition text line by line. First comes the placed count against the limit, in
    /// red when full. Then, if a town grade is required, the required town's name is added, in red
    /// when the current grade is lower. The cost turns red when it exceeds the guild's accumulated
    /// medals.
    /// </summary>
    public void UpdateInformation()
    {
        DesignAgitFacility design = TableManager.Instance.GetAgitFacility(_selectedId);
        if (design == null)
            return;

        Transform tr = this.transform.Find("FacilityInfo");

        string conditions = string.Empty;
        int count = Global.Instance._GameData._agit.GetFacilityCount(design._id);
        int max = design._canMaxBuild;
        string placeCount = string.Format(TableManager.String(65508), count, max);
        if (!string.IsNullOrEmpty(conditions))
            conditions = string.Format("{0}\n", conditions);
        if (max > count)
            conditions = string.Format("{0}{1}: {2}", conditions, TableManager.String(65507), placeCount);
        else
            conditions = string.Format("{0}{1}: [FF0000FF]{2}[-]", conditions, TableManager.String(65507), placeCount);

        // Grades are compared through town table rows. The current row is looked up by agit level
        // and the required row by _needTownGrade.
        if (0 < design._needTownGrade)
        {
            DesignTown town = TableManager.Instance.GetTown(Global.Instance._GameData._agit._data._level);
            DesignTown facilityTown = TableManager.Instance.GetTown(design._needTownGrade);
            if (!string.IsNullOrEmpty(conditions))
                conditions = string.Format("{0}\n", conditions);
            if (town._grade >= facilityTown._grade)
                conditions = string.Format("{0}{1}: {2}", conditions, TableManager.String(106897), TableManager.String(facilityTown._name));
            else
                conditions = string.Format("{0}{1}: [FF0000FF]{2}[-]", conditions, TableManager.String(106897), TableManager.String(facilityTown._name));
        }
        
        UILabel lbl = tr.Find("Name").Find("Label").GetComponent<UILabel>();
        lbl.text = TableManager.String(design._name);

        lbl = tr.Find("FacilityDesc").GetComponent<UILabel>();
        lbl.text = TableManager.String(design._description);

        lbl = tr.Find("Cost").Find("Cost").GetComponent<UILabel>();
        if(design._needItemValue > Global.Instance._GameData._agit._dataGuild._accumMedal)
            lbl.text = string.Format("[FF0000FF]{0:N0}[-]", design._needItemValue);
        else
            lbl.text = string.Format("{0:N0}", design._needItemValue);

        lbl = tr.Find("Condition").Find("Condition").GetComponent<UILabel>();
        lbl.text = conditions;
    }
    
    /// <summary>
    /// Construct runs its checks in order and stops at the first failure with a top message. The
    /// order is owner position, total facility cap for the current town, a missing design, the
    /// per-facility build limit, the required town grade, and the medal cost.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") ||btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Construct"))
        {
            if (Global.Instance._GameData._agit._position != PopupGuildDetail.ePosition.owner)
            {
                InstanceMsg.Instance.AddMsg(53733, InstanceMsg.Position.Top);
                return;
            }

            DesignTown townInfo = TableManager.Instance.GetTown(Global.Instance._GameData._agit._data._level);
            // The count returned for -1 is the one compared against the town's _maxFacility cap.
            int totalFacilityCount = Global.Instance._GameData._agit.GetFacilityCount(-1);
            if (totalFacilityCount >= townInfo._maxFacility)
            {
                InstanceMsg.Instance.AddMsg(53732, InstanceMsg.Position.Top);
                return;
            }

            DesignAgitFacility design = TableManager.Instance.GetAgitFacility(_selectedId);
            if(design == null)
            {
                InstanceMsg.Instance.AddMsg(53552, InstanceMsg.Position.Top);
                return;
            }

            int count = Global.Instance._GameData._agit.GetFacilityCount(design._id);
            int max = design._canMaxBuild;
            if (max <= count)
            {
                InstanceMsg.Instance.AddMsg(53548, InstanceMsg.Position.Top);
                return;
            }

            if (0 < design._needTownGrade)
            {
                DesignTown facilityTown = TableManager.Instance.GetTown(design._needTownGrade);
                if (townInfo._grade < facilityTown._grade)
                {
                    InstanceMsg.Instance.AddMsg(53735, InstanceMsg.Position.Top);
                    return;
                }
            }

            if (design._needItemValue > Global.Instance._GameData._agit._dataGuild._accumMedal)
            {
                InstanceMsg.Instance.AddMsg(53503, InstanceMsg.Position.Top);
                return;
            }

            // With a preset slot, a build request goes out directly with direction 0. Without one,
            // the scene takes over placement. The popup closes in both cases.
            if (_slot != -1)
            {
                WWWAgitFacilityBuild msg = WebConnector.Instance.Add<WWWAgitFacilityBuild>();
                msg._inputParam._guildId = Global.Instance._GameData._agit._data._guildId;
                msg._inputParam._slot = _slot;
                msg._inputParam._direction = 0;
                msg._inputParam._facilityId = _selectedId;
                msg.Req();
            }
            else
            {
                GuildAgitScene scene = SceneDirector.GetCurScene() as GuildAgitScene;
                if (scene != null)
                    scene.SetSelectMode(GuildAgitScene.SelectMode.BuildSelect, _selectedId);
            }

            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if(btn.transform.parent.name.Equals("IconPosition"))
        {
            int index = int.Parse(btn.transform.parent.parent.name);
            OnSelect(index);
        }
    }
}
