/*
 * Shows the cost and effect of raising a guard post by one level and sends the upgrade request.
 * InitPopup caches the panels and labels once, then UpdateInfo re-reads the guard post and looks
 * up the design rows for its current and next level. It either fills the before/after explore
 * points and the cost checker or, when no next level exists, shows only the MaxLevel panel. The
 * Upgrade button sends WWWUpgradeGuardpost only after the cost check completes.
 */
using UnityEngine;

public class PopupWatchHouseUpgrade : PopupBase {

    /// <summary>
    /// Set by InitPopup. UpdateInfo re-reads the guard post through this key on each call, so
    /// calling it again picks up a changed level.
    /// </summary>
    long _guardPostIdx;
    GuardPost _guardPost;
    DesignGuardPostLevel _designGuardPostLevel;
    DesignGuardPostLevel _designNextGuardPostLevel;
    
    GameObject _normalObj;
    GameObject _maxLevelObj;
    GameObject _upgradeObj;

    UILabel _money;
    UILabel _beforeLevel;
    UILabel _beforeInfo;
    UILabel _afterLevel;
    UILabel _afterInfo;

    CheckConsumeWatchHouseUpgrade _checkConsumeWatchHouseUpgrade;

    public void InitPopup(long guardPostIdx) {
        _guardPostIdx = guardPostIdx;
        
        _money = transform.Find ("Money").Find ("Count").GetComponent<UILabel> ();
        
        _normalObj = transform.Find("Normal").gameObject;
        _maxLevelObj = transform.Find("MaxLevel").gameObject;
        
        _beforeLevel = _normalObj.transform.Find("UpgradeBenefit").Find("BeforeLevel").GetComponent<UILabel>();
        _beforeInfo = _normalObj.transform.Find("UpgradeBenefit").Find("Now").Find("Label1").GetComponent<UILabel>();
        _afterLevel = _normalObj.transform.Find("UpgradeBenefit").Find("AfterLevel").GetComponent<UILabel>();
        _afterInfo = _normalObj.transform.Find("UpgradeBenefit").Find("After").Find("Label1").GetComponent<UILabel>();
        _checkConsumeWatchHouseUpgrade = _normalObj.transform.Find("Resource").Find("CheckConsume").GetComponent<CheckConsumeWatchHouseUpgrade>();

        _upgradeObj = transform.Find("Upgrade").gameObject;

        UpdateInfo();
    }

    public void UpdateInfo() {
        _guardPost = Global.Instance.GetInventory().GetGuardPost(_guardPostIdx);
        _designGuardPostLevel = TableManager.Instance.getGuardPost(_guardPost._guardpostId, _guardPost._guardpostLevel);
        // The next level is current + 1 cast back to short, so level 3 looks up level 4. A null
        // row marks the maximum level and selects the MaxLevel panel below.
        _designNextGuardPostLevel = TableManager.Instance.getGuardPost(_guardPost._guardpostId, (short)(_guardPost._guardpostLevel+1));

        UpdateMoneyInfo ();
        
        if(_designNextGuardPostLevel == null) {	// max 레벨
            _normalObj.gameObject.SetActive(false);
            _upgradeObj.gameObject.SetActive(false);
            _maxLevelObj.gameObject.SetActive(true);
        } else {
            _normalObj.gameObject.SetActive(true);
            _upgradeObj.gameObject.SetActive(true);
            _maxLevelObj.gameObject.SetActive(false);

            _beforeLevel.text = _designGuardPostLevel._level.ToString();
            _beforeInfo.text = string.Format(TableManager.String(105801), _designGuardPostLevel._explorePoint);

            _afterLevel.text = _designNextGuardPostLevel._level.ToString();
            _afterInfo.text = string.Format(TableManager.String(105801), _designNextGuardPostLevel._explorePoint);

            // The cost checker is initialised with the next level's design row and with this
            // popup.
            _checkConsumeWatchHouseUpgrade.init(_designNextGuardPostLevel, this);
        }
    }

    public void UpdateMoneyInfo() {
        // Shows gold with thousands separators, e.g. 1234567 becomes 1,234,567. It is called from
        // UpdateInfo and is public, so gold can be refreshed on its own.
        _money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
    }

    public override void Message(UIButton btn) {
        if(btn.gameObject.name.Equals("Close")) {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        } else if(btn.gameObject.name.Equals("Upgrade")) {
            // 강화 수행 
            CheckConsume.eResult result =_checkConsumeWatchHouseUpgrade.check();
            // Any result other than result_Completed shows message 53625 at the top and sends
            // nothing. The request carries the current level, not the target level, and passes the
            // pressed button as _reqButton.
            if(result != CheckConsume.eResult.result_Completed) {
                InstanceMsg.Instance.AddMsg (53625, InstanceMsg.Position.Top, 1f);
                return ;
            }
        
            WWWUpgradeGuardpost www = WebConnector.Instance.Add<WWWUpgradeGuardpost>();
            www._inputParam._worldId = _guardPost._worldId;
            www._inputParam._cityId = _guardPost._cityId;
            www._inputParam._tileId = _guardPost._tileId;
            www._inputParam._guardpostIdx = _guardPost._idx;
            www._inputParam._guardpostId = _guardPost._guardpostId;
            www._inputParam._guardpostLevel = _guardPost._guardpostLevel;
            www._reqButton = btn;
            www.Req();
        }
    }
}
