/*
 * Shows a facility-built banner and then opens the screen for the facility now in that town slot.
 * InitPopup keeps the build data, writes a label from the facility's level and name, and starts
 * the animation. On completion, AnimationEnd reads the town entry for the saved slot and routes it
 * to a popup. The pub is checked first, then the design type and production type decide the popup.
 * Message lets the player close the popup early with No or Close.
 */
using UnityEngine;

public class PopupFXFacilityBuildComplete : PopupBase
{
    /// <summary>
    /// Kept for AnimationEnd, which needs the slot to look up the town entry.
    /// </summary>
    private GetTownPramOutPutData _data;

    public PopupFXFacilityBuildComplete()
    {
    }

    public void InitPopup(GetTownPramOutPutData data)
    {
        _data = data;

        DesignFacility facility = TableManager.Instance.GetFacility(data._facilityId);

        // The level goes through format string 66301 and is joined to the facility's localized
        // name with a space, giving "<level text> <name>". That combined text then fills the {0}
        // of format 66001.
        string facilityName = string.Format("{0} {1}", string.Format(TableManager.String(66301), data._level), TableManager.String(facility._name));
        UILabel name = transform.Find("text_line_mid").Find("Label").GetComponent<UILabel>();
        name.text = string.Format(TableManager.String(66001), facilityName);

        AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
        sequence.PlaySequence("Ani_Industry_Complete", AnimationEnd);
    }

    private void AnimationEnd(GameObject obj)
    {
        // The facility id comes from the inventory's town entry for this slot, not from _data, so
        // AnimationEnd acts on whatever the slot holds when it runs.
        Town town = Global.Instance.GetInventory().GetTownFacility(_data._slot);
        DesignFacility design = TableManager.Instance.GetFacility(town._facilityId);
        DesignFacility pubDesign = TableManager.Instance.GetFacilityPub();

        // The pub is matched by design index before any type test, so the pub always gets PopupPub
        // whatever its type.
        if (town._facilityId == pubDesign._index)
		{
			PopupPub popup = PopupManager.Instance.Show<PopupPub>(PopupManager.PopupType.Pub, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
        else if ((design._type == 3 || design._type == 11) && design._productionType > 0)
		{
            // Type 11 opens PopupFacility2 with 0 as its second argument, and type 3 takes the
            // final else and opens PopupFacility.
            if (design._type == 11)
            {
                PopupFacility2 popup = PopupManager.Instance.Show<PopupFacility2>(PopupManager.PopupType.Facility2, Define.PopupAnimation.Open, true);
                popup.InitPopup(town._facilityId, 0);
            }
            else if (design._type == 8)
            {
                PopupAlchemy popup = PopupManager.Instance.Show<PopupAlchemy>(PopupManager.PopupType.Alchemy, Define.PopupAnimation.Open, true);
                popup.InitPopup(town._facilityId);
            }
            else
            {
                PopupFacility popup = PopupManager.Instance.Show<PopupFacility>(PopupManager.PopupType.Facility, Define.PopupAnimation.Open, true);
                popup.InitPopup(town._facilityId, 0);
            }
		}
        else if (design._type == 6 || design._type == 7)
        {
            PopupFacilityInfoSpecial popup = PopupManager.Instance.Show<PopupFacilityInfoSpecial>(PopupManager.PopupType.FacilityInfo_Special, Define.PopupAnimation.Open, true);
            popup.InitPopup(town._facilityId, _data._slot);
        }
        else if (design._type == 8)
        {
            PopupAlchemy popup = PopupManager.Instance.Show<PopupAlchemy>(PopupManager.PopupType.Alchemy, Define.PopupAnimation.Open, true);
            popup.InitPopup(town._facilityId);
        }
        else
        {
            // This covers every type not matched above, including types 3 and 11 whose production
            // type is 0 or below.
            PopupFacilityInfo popup = PopupManager.Instance.Show<PopupFacilityInfo>(PopupManager.PopupType.FacilityInfo, Define.PopupAnimation.Open, true);
            popup.InitPopup(town._facilityId, _data._slot);
        }

        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
    }

    public override void Message(UIButton btn)
    {
        // Only buttons named No or Close react. Closing here skips AnimationEnd's routing only if
        // the sequence callback no longer fires after close.
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
