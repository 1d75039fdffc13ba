/*
 * Reads when the user's world camp ticket ends, turns that into remaining seconds in the
 * inventory, then refreshes whatever UI shows it. Req stamps the user ID and registers Ack. On
 * success, Ack converts the end time and computes the remaining time against UTC+9. It then
 * updates the world scene's top info and relists the shop, special shop and quick shop popups that
 * are open.
 */
using System;

using UnityEngine;

public class GetTicketWorldCampParamInput : WWWParamInput
{
}

public class GetTicketWorldCampParamOutput : WWWParamOutput
{
    public DateTime _endTime = new DateTime();
    public double _endTimeDouble;
}

public class WWWGetTicketWorldCamp : WWWData
{
    private string _baseURL = "content/camp/getTicketCamp/";

    public GetTicketWorldCampParamInput _inputParam = new GetTicketWorldCampParamInput();
    public GetTicketWorldCampParamOutput _outputParam = new GetTicketWorldCampParamOutput();
    
    public override void Req()
	{
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<GetTicketWorldCampParamOutput>(response);

        if (STATE.STATE_SUCCESS != _outputParam._result)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // An end time of 0 means no ticket, so zero seconds remain.
        if (0 == _outputParam._endTimeDouble)
        {
            Global.Instance.GetInventory()._campTicketRemainSec = 0;
        }
        else
        {
            // The value is read as milliseconds since 1970-01-01; 3,600,000 gives 01:00 that day.
            // A value below 1 gives the default DateTime, whose remaining time is negative.
            _outputParam._endTime = 1 > _outputParam._endTimeDouble ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._endTimeDouble);
            // The remaining time is measured against UTC+9, the same offset the storage request
            // uses for its inquiry time.
            TimeSpan ts = _outputParam._endTime - System.DateTime.UtcNow.AddHours(9); //JPin
            // Ticket times in the past are clamped to 0 instead of going negative.
            Global.Instance.GetInventory()._campTicketRemainSec = ts.TotalSeconds <= 0 ? 0 : ts.TotalSeconds;
        }

        // The UI refresh runs on every success, including the no-ticket case. Each screen is
        // updated only if it is currently present.
        WorldScene curWorldScene = SceneDirector.GetCurScene() as WorldScene;
        if (curWorldScene != null && curWorldScene != default(WorldScene)) curWorldScene.UpdateTopInfo();

        PopupShop popupShop = PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop);
        if (null != popupShop)
        {                    
            popupShop.UpdateList(false);
        }

        PopupShopSpecial popupShopSpecial = PopupManager.Instance.GetPopupScript<PopupShopSpecial>(PopupManager.PopupType.ShopSpecial);
        if (null != popupShopSpecial)
        {
            popupShopSpecial.UpdateList(false); 
        }

        PopupQuickShopList popupQuickShopList = PopupManager.Instance.GetPopupScript<PopupQuickShopList>(PopupManager.PopupType.QuickShopList);
        if (null != popupQuickShopList)
        {
            popupQuickShopList.UpdateList();
        }

        return _outputParam;
    }       
}
