/*
 * Claims a guide reward and applies the server's currency totals. The caller sets _guideID. On
 * success, Ack overwrites gold, cash, event cash and action points with the returned values,
 * records the guide in the inventory, and refreshes the money display. For a reward item of design
 * type 99, it also shows the mail-get popup.
 */
using UnityEngine;

public class WWWGuideReward : WWWData
{
    private string _baseURL = "content/account/guideReward/";
    
    public GuideRewardParamInput _inputParam = new GuideRewardParamInput();
    public GuideRewardParamOutput _outputParam = new GuideRewardParamOutput();
    
	public WWWGuideReward()
	{

	}

	public override void Req()
	{
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
	}

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<GuideRewardParamOutput>(response);
        
        if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // These are assignments, not additions: the reply carries the new balances.
        Global.Instance._GameData._gold = _outputParam._gold;
        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;
        Global.Instance._GameData._actionPoint = _outputParam._actionPoint;

        Global.Instance.GetInventory().AddGuide(_outputParam._guideID);

        SceneDirector.Instance.UpdateMoneyInfo();

        DesignGuide design_guide = TableManager.Instance.getGuide(_outputParam._guideID);
        DesignItem design_item = TableManager.Instance.GetDesignItem(design_guide._rewardType);
        if ( design_item._type == 99 )
        {
            PopupMailGet popup_mail_get = PopupManager.Instance.Show<PopupMailGet>(PopupManager.PopupType.MailGet);

            // The detail type picks which popup slot gets the reward count: 1 the second, 2 the
            // third, 3 the fourth. For example, detail 2 with count 500 calls InitPopup(null, 0,
            // 500, 0, 0). Other detail types show the popup without calling InitPopup.
            if ( design_item._detailType == 1 )
            {
                popup_mail_get.InitPopup(null, design_guide._rewardCount, 0, 0, 0);
            }
            else if ( design_item._detailType == 2 )
            {
                popup_mail_get.InitPopup(null, 0, design_guide._rewardCount, 0, 0);
            }
            else if ( design_item._detailType == 3 )
            {
                popup_mail_get.InitPopup(null, 0, 0, design_guide._rewardCount, 0);
            }
        }

        return _outputParam;
    }


}
