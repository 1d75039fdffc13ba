/*
 * Shows a camp's upgrade popup, comparing current and next-level stats, or a max-level view when
 * no next-level row exists. InitPopup adds a drop tooltip, caches the camp's design row, the item
 * prefab and the consume-check script, then calls UpdatePopup. UpdatePopup is public so the same
 * popup can be refreshed with new WorldCamp data; it rebuilds the icons through SetCampIcon and
 * the stat labels through SetCampInfo each time.
 */
using UnityEngine;
using System;

public class PopupCampUpgrade : PopupBase {
    private ItemCardDropToolTip _itemToolTip;
    private DesignWorldCamp _designWorldCamp;
    private GameObject _prefabCampItem;
    private CheckConsumeCampLevelUp _checkConsumeScript;

    private WorldCamp _worldCamp;

    public void InitPopup( WorldCamp worldCamp ) {
        _itemToolTip = gameObject.AddComponent<ItemCardDropToolTip>();
        // Raises the tooltip's existing depth by the popup panel's depth plus 5, so NGUI draws it
        // above this popup.
        _itemToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

        UILabel desc = transform.Find("Desc").GetComponent<UILabel>();
        desc.text = TableManager.String( 51681 );

        _designWorldCamp = TableManager.Instance.GetDesignWorldCamp( worldCamp._campId );
        _prefabCampItem = ResManager.GetObject("Prefab/Object/", "Prefab_CampItem");
        _checkConsumeScript = transform.Find("UpgradeInfo").Find("Resource").GetComponentInChildren< CheckConsumeCampLevelUp >();

        UpdatePopup( worldCamp );
	}

    public void UpdatePopup(WorldCamp worldCamp)
    {
        _worldCamp = worldCamp;

        UILabel money = transform.Find("Money").GetComponentInChildren<UILabel>();
        money.text = string.Format( "{0:N0}", Global.Instance._GameData._gold);

        DesignWorldCampLevel.Level curLevel = TableManager.Instance.GetDesignWorldCampLevel( _worldCamp._campId,_worldCamp._level );
		// A null next-level row is what selects the max-level layout below.
		DesignWorldCampLevel.Level upLevel = TableManager.Instance.GetDesignWorldCampLevel( _worldCamp._campId,_worldCamp._level + 1);
		
		Transform maxLevel = transform.Find("MaxLevel");
		Transform upgradeInfo = transform.Find("UpgradeInfo");
		
		if(upLevel == null)		// 최대 레벨에 도달했을때 세팅
		{
			upgradeInfo.gameObject.SetActive(false);
            maxLevel.gameObject.SetActive(true);

            // The Upgrade button is hidden at max level, since no next level exists to pay for.
            transform.Find("Upgrade").gameObject.SetActive(false);

            SetCampIcon(maxLevel.Find("IconPosition"), _worldCamp._level );

            UILabel label = maxLevel.Find("Label").GetComponent<UILabel>();
            label.text = TableManager.String(66105);

            Transform benefit = maxLevel.Find("UpgradeBenefit");
            SetCampInfo( benefit, curLevel );
		}
		else
		{
            upgradeInfo.gameObject.SetActive(true);
            maxLevel.gameObject.SetActive(false);

			SetCampIcon(upgradeInfo.Find("IconPosition1"), _worldCamp._level );
            SetCampIcon(upgradeInfo.Find("IconPosition2"), _worldCamp._level + 1 );

			Transform benefit = upgradeInfo.Find("UpgradeBenefit");
			SetCampInfo(benefit.Find("Before"), curLevel);
            SetCampInfo(benefit.Find("After"), upLevel);

            // The consume checker gets the next level's data, so it reflects the cost of going up
            // one level.
            _checkConsumeScript.init(upLevel, this);
        }
    }

    /// <summary>
    /// Clears the slot first so repeated UpdatePopup calls do not stack icons; it reads
    /// _designWorldCamp, so InitPopup must have run.
    /// </summary>
    void SetCampIcon( Transform parent, int level )
    {
        Util.RemoveChild(parent, true);

        GameObject campItemInstance = NGUITools.AddChild(parent.gameObject, _prefabCampItem);

        UISprite icon = campItemInstance.GetComponentInChildren<UISprite>();
        icon.atlas = ResManager.GetAtlas(_designWorldCamp._folder, _designWorldCamp._atlas);
        icon.spriteName = _designWorldCamp._image;

        UILabel name = campItemInstance.transform.Find("CampIcon").Find("Name").GetComponent<UILabel>();
        name.text = TableManager.String( _designWorldCamp._name );

        UILabel levelLabel = campItemInstance.transform.Find("CampIcon").Find("Lv").GetComponent<UILabel>();
        levelLabel.text = "" + level;
    }

    void SetCampInfo(Transform infoLabels, DesignWorldCampLevel.Level campLevel)
    {
        UILabel explore = infoLabels.Find("Time").GetComponent<UILabel>();
        TimeSpan t = TimeSpan.FromSeconds(campLevel._exploreTime);
        // Seconds become whole minutes, truncated, e.g. 5430 seconds is 90.5 minutes and shows 90.
        explore.text = string.Format(TableManager.String(51652), Math.Truncate(t.TotalMinutes));

        UILabel exploreCount = infoLabels.Find("Count").GetComponent<UILabel>();
        exploreCount.text = string.Format(TableManager.String(51653), campLevel._exploreItemCount);

        UILabel inventory = infoLabels.Find("MaxCount").GetComponent<UILabel>();
        inventory.text = string.Format(TableManager.String(51654), campLevel._inventory);
    }

    void SetNeedUpgradeItemList()
    {
    }
        
    public override void Message(UIButton btn)
    {
        if (btn.transform.name.Equals("Upgrade"))
        {
        }
        else if (btn.transform.name.Equals("Close"))
        {
            PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close);
        }
    }
}
