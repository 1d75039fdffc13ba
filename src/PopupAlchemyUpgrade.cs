/*
 * Shows the upgrade for the facility in one slot: its current and next level with the first supply
 * value of each, or a max-level panel when no higher level exists. The consume check gets the next
 * level's data. The Upgrade button sends the request only when that check passes and the slot
 * holds a facility with a nonzero index.
 */
using UnityEngine;
public class PopupAlchemyUpgrade : PopupBase 
{
    short			_slot;
    CheckConsumeFacilityUpgrade _checkConsumeScript;
    UILabel _moneyLabel;

	public void InitPopup(short slot)
	{
		_slot = slot;
        _checkConsumeScript = transform.Find("Normal").Find("Resource").Find("CheckConsume").GetComponent<CheckConsumeFacilityUpgrade>();
        UpdateInformation();
        _moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
        UpdateMoneyInfo();
        
	}
    public void UpdateMoneyInfo()
    {
        // Shows the player's gold with thousands separators.
        _moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
    }

	public void UpdateInformation()
	{
        // Town stats are calculated on first use; the facility entry is read from them below.
        if (PopupTownStatInfo._town == null)
            PopupTownStatInfo.Calculation();
        
        Town facility = Global.Instance.GetInventory().GetTownFacility(_slot);

        // Both panels are hidden first so only the one chosen below is shown.
        transform.Find("Normal").gameObject.SetActive(false);
        transform.Find("MaxLevel").gameObject.SetActive(false);
		if(facility._level >= TableManager.Instance.GetFacilityMaxLevel(facility._facilityId))
		{
            // At max level the Upgrade button is hidden too, and no next-level row is read.
            transform.Find("Normal").gameObject.SetActive(false);
            transform.Find("Upgrade").gameObject.SetActive(false);
            transform.Find("MaxLevel").gameObject.SetActive(true);
            return;
        }
        Transform networkInfo = transform.Find("Normal");
        networkInfo.gameObject.SetActive(true);

        UILabel label;
        DesignFacilityLevel designBefore = TableManager.Instance.GetFacilityLevel(facility._facilityId, facility._level);
        // Next-level row; it feeds both the After label and the consume check.
        DesignFacilityLevel designAfter = TableManager.Instance.GetFacilityLevel(facility._facilityId, (short)(facility._level+1));
        FacilityReportTownPramOutPutData calData = null;
        PopupTownStatInfo._town._facility.TryGetValue(facility._facilityId, out calData);
        
        Transform upgradeInfo = networkInfo.Find("UpgradeBenefit");
        label = upgradeInfo.Find("BeforeLevel").GetComponent<UILabel>();
        label.text = facility._level.ToString();
        label = upgradeInfo.Find("AfterLevel").GetComponent<UILabel>();
        label.text = (facility._level + 1).ToString();
        label = upgradeInfo.Find("Now").Find("Label").GetComponent<UILabel>();
        // Only the first supply entry of each level is shown.
        label.text = string.Format(TableManager.String(106752), designBefore._supply[0]);
        label = upgradeInfo.Find("After").Find("Label").GetComponent<UILabel>();
        label.text = string.Format(TableManager.String(106752), designAfter._supply[0]);

        _checkConsumeScript.init(designAfter, this);
	}
	    
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Upgrade"))
        {
            CheckConsume.eResult checkResult = _checkConsumeScript.check();
            if(checkResult != CheckConsume.eResult.result_Completed)
            {
                InstanceMsg.Instance.AddMsg(53503, InstanceMsg.Position.Center);
                return;
            }
            
            
            Town base_Target = Global.Instance.GetInventory().GetTownFacility(_slot);
            // An index of 0 is treated as an empty slot, and nothing is sent.
            if(base_Target == null || base_Target._idx == 0)
            {
                return;
            }

            WWWUpgradeFacility request = WebConnector.Instance.Add<WWWUpgradeFacility>();
            base_Target.Copy(ref request._inputParam._data);
            request._reqButton = btn;
            request.Req();
        }
    } 
}
