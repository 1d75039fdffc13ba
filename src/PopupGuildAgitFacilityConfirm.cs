/*
 * Shows a confirmation popup for a guild agit supporter action of either the character or the
 * equipment kind. InitPopup stores the kind and writes a cooldown figure into the message label.
 * The "Yes" button then forwards the action to whichever supporter popup matches that kind and
 * closes. InitPopup must run before Message, because Message branches on the stored kind.
 */
using UnityEngine;
using System;

public class PopupGuildAgitFacilityConfirm : PopupBase
{
    /// <summary>
    /// Set by InitPopup. Message reads it to decide which supporter popup receives OnSupport.
    /// </summary>
    private SupporterType _type;
    public enum SupporterType
    {
        Character,
        Equip
    }

    public PopupGuildAgitFacilityConfirm()
    {
        
    }

    public void InitPopup(SupporterType type, int supportCount)
    {
        _type = type;
        int costTime = 0;
        // The config value is a comma-separated list of times indexed by support count. With
        // "10,20,30", a supportCount of 1 gives 20.
        string costCash = TableManager.GameConfig("AGIT_REWORKCOOLDOWNTIME");
        string[] costCashList = costCash.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        if (0 < costCashList.Length)
        {
            if (supportCount < costCashList.Length)
               costTime = int.Parse(costCashList[supportCount]);
            else
            {
                // A count past the end of the list takes the last entry. With "10,20,30", a
                // supportCount of 5 gives 30, because each pass of the loop overwrites costTime.
                // An empty list leaves costTime at 0.
                foreach (string costData in costCashList)
                    costTime = int.Parse(costData);
            }
        }
        UILabel msg = transform.Find("Msg").GetComponent<UILabel>();
        if (type == SupporterType.Character)
           msg.text = string.Format(TableManager.String(106981), costTime, costTime);
        else if (type == SupporterType.Equip)
           msg.text = string.Format(TableManager.String(106982), costTime);
    }
    
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Yes"))
        {
            // Each supporter popup is looked up only if it is open, and a missing one is skipped
            // without error. This popup still closes either way.
            if (_type == SupporterType.Character)
            {
                PopupGuildAgitFacilityCharacter script = PopupManager.Instance.GetPopupScript<PopupGuildAgitFacilityCharacter>(PopupManager.PopupType.GuildAgitFacilityCharacter);
                if (script != null)
                   script.OnSupport();
            }
            else if (_type == SupporterType.Equip)
            {
                // The equipment supporter popup is fetched under the ItemInfo popup type rather
                // than a dedicated one.
                PopupGuildAgitEquipItemSupport script = PopupManager.Instance.GetPopupScript<PopupGuildAgitEquipItemSupport>(PopupManager.PopupType.ItemInfo);
                if (script != null)
                    script.OnSupport();
            }
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
    }
}
