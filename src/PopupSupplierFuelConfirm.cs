/*
 * Shows the space left in the essence beside the fuel about to be added. On Ok it forwards the
 * sale to whichever fuel popup is open, supplier or alchemy, and then closes itself.
 */
using UnityEngine;

public class PopupSupplierFuelConfirm : PopupBase {

	public PopupSupplierFuelConfirm()
    {

    }

    /// <summary>
    /// Only displays the two values with thousands separators; it keeps no state.
    /// </summary>
    public void InitPopup(long remainEssence, long afterFuel)
    {
        transform.Find("Essence").Find("Count").GetComponent<UILabel>().text = string.Format("{0:N0}", remainEssence);
        transform.Find("Fuel").Find("Count").GetComponent<UILabel>().text = string.Format("{0:N0}", afterFuel);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))              // Close
        {
            PopupManager.Instance.Close(gameObject);
        }
        else if (btn.gameObject.name.Equals("Ok"))
        {
            // Each popup is looked up and checked on its own, so one, both or neither may receive
            // the call.
            PopupSupplierFuel popup = PopupManager.Instance.GetPopupScript<PopupSupplierFuel>(PopupManager.PopupType.SupplierFuel);
            if (null != popup)
            {
                popup.OnSellItem(btn);
            }
            PopupAlchemyFuel popupAlchemyFuel = PopupManager.Instance.GetPopupScript<PopupAlchemyFuel>(PopupManager.PopupType.AlchemyFuel);
            if(null != popupAlchemyFuel)
            {
                popupAlchemyFuel.OnSellItem();
            }

            PopupManager.Instance.Close(gameObject);
        }
    }
}
