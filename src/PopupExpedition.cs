/*
 * Shows the gold cost of a world exploration and starts the matching request. Awake caches the
 * honor table row for the player's honor points and the cost label. UpdateCost derives the price
 * from that row, the union bonus and the event discount, and Message checks inventory space,
 * action points and gold before sending the request with that price.
 */
using System;
using UnityEngine;

public class PopupExpedition : PopupBase
{
    private UILabel _costLabel;
    /// <summary>
    /// Read once in Awake, so honor changes while the popup is open do not change the price base.
    /// </summary>
    private DesignHonor _designHonor;

    /// <summary>
    /// Set by UpdateCost and 0 until then; InitPopup calls UpdateCost.
    /// </summary>
    public int _worldExplorePrice = 0;
    //---------------------------------------------------------------------------------------------------
    // 초기화
    //---------------------------------------------------------------------------------------------------
    void Awake()
    {
        _designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        _costLabel = transform.Find("Search").Find("Cost").GetComponent<UILabel>();
    }
    public void InitPopup()
    {
        UpdateCost();
        Tutorial.CheckTutorial(DesignTutorial.Group.Expedition, null);
    }
    public void UpdateCost()
    {
        if (null != _costLabel)
        {
            _worldExplorePrice = UnionManager.CalcUnionValue(_designHonor._worldExplorePrice, DesignUnionLevel.FunctionType.Expedition_Cost);

            // The buff value is a discount in ten-thousandths of the price.
            int dicount = Global.Instance._eventBuffManager.GetBuffValue(EventBuff.type.down_expedition_gold_price, new EventBuffUserValue { _honorPoint = Global.Instance._GameData._honorPoint });
            if (0 < dicount)
            {
                // Example: a price of 1000 with a discount of 500 loses 50 and becomes 950;
                // truncation rounds the discount down, and the clamp keeps the price from going
                // below 0.
                _worldExplorePrice -= Math.Max(0, (int)Math.Truncate(_worldExplorePrice * (dicount / 10000.0f)));
                _worldExplorePrice = Math.Max(0, _worldExplorePrice);
            }

            _costLabel.text = string.Format("{0:N0}", _worldExplorePrice);
            // The cost turns red when current gold cannot cover it.
            if (Global.Instance._GameData._gold < _worldExplorePrice)
                _costLabel.color = Color.red;
            else
                _costLabel.color = Color.white;
        }
    }

    //---------------------------------------------------------------------------------------------------
    // 버튼 메시지
    //---------------------------------------------------------------------------------------------------
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Search"))
        {
            // The gold check and the request both use the discounted _worldExplorePrice.
            int decreaseValue = UnionManager.CalcUnionValue(_designHonor._worldExplorePrice, DesignUnionLevel.FunctionType.Expedition_Cost);
            // Checks run in this order, and the first one that fails shows its message and stops.
            if (Global.Instance._GameData.isItemFull(0))
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 62203);
                return;
            }
            else if (Global.Instance._GameData._actionPoint < System.Convert.ToInt32(TableManager.Instance.GetGameConfig("EXPLOREWORLD_NEEDTICKET")))
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 62201);
                return;
            }
            else if (Global.Instance._GameData._gold < _worldExplorePrice)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 62202);
                return;
            }

            // The wait popup is shown before the request is sent.
            PopupManager.Instance.Show<PopupInteractionWait>(PopupManager.PopupType.InteractionWait, Define.PopupAnimation.None, false);
            WWWExpeditionMatching www = WebConnector.Instance.Add<WWWExpeditionMatching>();
            www._inputParam._reqCount = 1;
            www._inputParam._reqGold = _worldExplorePrice;
            www._reqButton = btn;
            www.Req();

            // The honor row is read again for analytics instead of reusing _designHonor.
            DesignHonor honorTable = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            AnalyticsIntegration.Instance.LogRetention("expedition", string.Format("{0} {1}", TableManager.String(honorTable._name), TableManager.String(honorTable._subName)));
        }
        else if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
