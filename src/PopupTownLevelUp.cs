/*
 * Shows a town level-up popup that compares the current town with the next one: icons, names, land
 * and character counts, the facility cards the next grade adds, and the honor and industry
 * requirements. InitPopup must run first, because it finds the consume-check component that
 * UpdateInformation passes the next town to. Money and cash labels are filled separately by
 * UpdateMoneyInfo. Message handles the Close and LevelUP buttons. For LevelUP it checks the same
 * conditions again, in order, before sending an extend-town request.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupTownLevelUp : PopupBase
{
    private CheckConsumeTownLevelUp _checkConsumeScript = null;
    private UILabel _moneyLabel = null;
    private UILabel _cashLabel = null;

    private List<GameObject> _facilityList = new List<GameObject>();

    /// <summary>
    /// These hold the label text as authored, used as a format string. The first UpdateInformation
    /// call saves it before overwriting the label, so later calls still format from the template
    /// and not from text that is already filled in.
    /// </summary>
    private string _landFormat = string.Empty;
    private string _characterFormat = string.Empty;

    public void InitPopup()
    {
        // 건설비
        _checkConsumeScript = transform.Find("Resource").Find("ConsumeCondition").GetComponent<CheckConsumeTownLevelUp>();

        // This runs before the money labels are looked up, which is fine because UpdateInformation
        // does not touch them.
        UpdateInformation();


        // 골드 & 캐시
        _moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
        _cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
        UpdateMoneyInfo();
    }

    public void UpdateMoneyInfo()
    {
        // N0 adds group separators and drops decimals, for example 1234567 shows as "1,234,567" in
        // an en-US culture.
        _moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
        // Cash shown is regular plus event cash, for example 100 + 50 shows "150".
        _cashLabel.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
    }


    public void UpdateInformation()
    {
        DesignTown oldTownData = TableManager.Instance.GetTown(Global.Instance._GameData._inventory.GetTownState(true)._townId);
        // The next level is the town id one above the current id. A null result means the town is
        // already at its highest level.
        DesignTown newTownData = TableManager.Instance.GetTown(Global.Instance._GameData._inventory.GetTownState(true)._townId + 1);

        if(newTownData != null)
        {
            _checkConsumeScript.init(newTownData, this);
        }
        else
        {
            // At max level, every comparison and requirement section is hidden, only MaxLevel is
            // shown, and the method returns early.
            transform.Find("VillageInfo").gameObject.SetActive(false);
            transform.Find("LevelUpInfo").gameObject.SetActive(false);

            transform.Find("Resource").gameObject.SetActive(false);
            transform.Find("Condition").gameObject.SetActive(false);

            transform.Find("MaxLevel").gameObject.SetActive(true);
            return;
        }

        // 업글전
        UISprite icon = transform.Find("VillageInfo").Find("Icon1").GetComponent<UISprite>();
        icon.atlas = ResManager.GetAtlas(oldTownData._folder, oldTownData._atlas);
        icon.spriteName = oldTownData._image;

        UILabel name = transform.Find("VillageInfo").Find("Name1").GetComponent<UILabel>();
        name.text = TableManager.String(oldTownData._name);

        name = transform.Find("LevelUpInfo").Find("TopInfo").Find("Land").Find("Before").GetComponent<UILabel>();
        if(string.IsNullOrEmpty(_landFormat))
            _landFormat = name.text;
        // Before and After both use the same cached format, so the After lines further down depend
        // on this caching step.
        name.text = string.Format(_landFormat, oldTownData._maxFacility);

        name = transform.Find("LevelUpInfo").Find("TopInfo").Find("Character").Find("Before").GetComponent<UILabel>();
        if (string.IsNullOrEmpty(_characterFormat))
            _characterFormat = name.text;
        name.text = string.Format(_characterFormat, oldTownData._characterEquipment);


        // 업글후
        icon = transform.Find("VillageInfo").Find("Icon2").GetComponent<UISprite>();
        icon.atlas = ResManager.GetAtlas(newTownData._folder, newTownData._atlas);
        icon.spriteName = newTownData._image;

        name = transform.Find("VillageInfo").Find("Name2").GetComponent<UILabel>();
        name.text = TableManager.String(newTownData._name);

        name = transform.Find("LevelUpInfo").Find("TopInfo").Find("Land").Find("After").GetComponent<UILabel>();
        name.text = string.Format(_landFormat, newTownData._maxFacility);

        name = transform.Find("LevelUpInfo").Find("TopInfo").Find("Character").Find("After").GetComponent<UILabel>();
        name.text = string.Format(_characterFormat, newTownData._characterEquipment);


        // The card list is cleared and the grid children are removed, so calling this method again
        // does not pile up duplicate facility cards.
        _facilityList.Clear();

        GameObject facility = ResManager.GetObject("Prefab/Object/", "Prefab_FacilityCard");

        UIScrollView iconPosition = transform.Find("LevelUpInfo").Find("Facility").Find("IconPosition").GetComponent<UIScrollView>();
        UIGrid grid = iconPosition.transform.Find("Grid").GetComponent<UIGrid>();

        // 하위 제거
        Util.RemoveChild(grid.transform, true);

        // 업글 후, 추가되는 시설물
        Dictionary<int, DesignFacility> facilityList = TableManager.Instance.GetFacilityListByGrade(newTownData._grade);
        // One card is created for each facility whose grade matches the next town's grade.
        foreach (KeyValuePair<int, DesignFacility> table in facilityList)
        {
            GameObject newFacility = NGUITools.AddChild(grid.gameObject, facility);
            _facilityList.Add(newFacility);

            icon = newFacility.transform.Find("Icon").GetComponent<UISprite>();
            icon.atlas = ResManager.GetAtlas(table.Value._folder, table.Value._atlas);
            icon.spriteName = table.Value._image;

            name = newFacility.transform.Find("Name").GetComponent<UILabel>();
            name.text = TableManager.String(table.Value._name);
        }

        // Grid 따로 reposition 해줄 필요없다.
        grid.enabled = true;

        // ScrollView는 이렇게..
        iconPosition.ResetPosition();



        // Requirement lines are built up here. A newline is added only when text already has
        // content, so there is no leading blank line. An unmet requirement is wrapped in NGUI's
        // [FF0000FF]...[-] color tag so it shows in red.
        string text = string.Empty;

        // 명성
        if (0 < newTownData._needHonor)
        {
            DesignHonor honor = TableManager.Instance.GetDesignHonor(newTownData._needHonor);
            DesignHonor current = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

            if (!string.IsNullOrEmpty(text))
                text = string.Format("{0}\n", text);

            // The requirement value is both the honor table key and the bar that the current honor
            // index must reach. For example, with needHonor 3 and a current index of 2, the line
            // is shown red.
            if (current._index < newTownData._needHonor)
                text = string.Format("{0}{1}: [FF0000FF]{2} {3}[-]", text, TableManager.String(50302), TableManager.String(honor._name), TableManager.String(honor._subName));
            else
                text = string.Format("{0}{1}: {2} {3}", text, TableManager.String(50302), TableManager.String(honor._name), TableManager.String(honor._subName));
        }

        // 산업
        if (0 < newTownData._needIndustry)
        {
            Industry industry = Global.Instance.GetInventory().GetIndustry(newTownData._needIndustry);
            DesignIndustry industryTable = TableManager.Instance.getIndustry(newTownData._needIndustry);

            if (!string.IsNullOrEmpty(text))
                text = string.Format("{0}\n", text);

            // The industry counts as met only if the player owns it and it is enabled. A missing
            // industry is shown red.
            if (industry != null && industry._isEnable)
                text = string.Format("{0}{1}: {2}", text, TableManager.String(65511), TableManager.String(industryTable._name));
            else
                text = string.Format("{0}{1}: [FF0000FF]{2}[-]", text, TableManager.String(65511), TableManager.String(industryTable._name));
        }

        // When the next town has no honor or industry requirement, this label is set to an empty
        // string.
        name = transform.Find("Condition").Find("Condition").GetComponent<UILabel>();
        name.text = text;
    }

    /// <summary>
    /// The action is chosen by the pressed button's GameObject name.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if(btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if(btn.gameObject.name.Equals("LevelUP"))
        {
            DesignTown newTownData = TableManager.Instance.GetTown(Global.Instance.GetInventory().GetTownState(true)._townId + 1);
            if(newTownData == null)
            {
                // This guards against a level-up press when there is no next town.
                InstanceMsg.Instance.AddMsg(TableManager.String(53514), InstanceMsg.Position.Center, 1f);
                return;
            }

            // 재화 부족..
            CheckConsume.eResult result = _checkConsumeScript.check();
            if(result != CheckConsume.eResult.result_Completed)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53503), InstanceMsg.Position.Center, 1f);
                return;
            }

            if (0 < newTownData._needHonor)
            {
                DesignHonor current = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

                // This repeats the red-text comparison from UpdateInformation, so what the popup
                // shows matches what blocks the request.
                if(current._index < newTownData._needHonor)
                {
                    InstanceMsg.Instance.AddMsg(TableManager.String(53556), InstanceMsg.Position.Center, 1f);
                    return;
                }
            }

            // 산업
            if (0 < newTownData._needIndustry)
            {
                Industry industry = Global.Instance.GetInventory().GetIndustry(newTownData._needIndustry);
                if (industry == null || !industry._isEnable)
                {
                    InstanceMsg.Instance.AddMsg(TableManager.String(53557), InstanceMsg.Position.Center, 1f);
                    return;
                }
            }

            WWWExtendTown www = WebConnector.Instance.Add<WWWExtendTown>();
            // The request names the next town's table index as its target and carries the pressed
            // button along with it.
            www._inputParam._townId = newTownData._index;
            www._reqButton = btn;
            www.Req();
        }
    }
}
