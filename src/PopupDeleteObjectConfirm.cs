/*
 * Asks the player to confirm deleting objects, listing one warning label per check type and
 * reporting the answer through a bool callback. When a leader check is present, a first Yes opens
 * a second copy of this popup that shows only the leader warning, and that copy's Yes reports
 * true. With nothing to list, the popup closes at once and either reports true or goes straight to
 * the leader step.
 */
using System;
using UnityEngine;

public class PopupDeleteObjectConfirm : PopupBase
{
    public delegate void ConfirmDeleage(bool result);
    ConfirmDeleage _callBack;
    bool _isCheckLeader;

    public void InitPopup(ConfirmDeleage del, object[] checkType)
    {
        _callBack = del;

        UIGrid grid = transform.Find("Grid").GetComponent<UIGrid>();
        GameObject draw = transform.Find("MsgClone").gameObject;
        UILabel msg = null;

        for (int i = 0; i < checkType.Length; ++i)
        {
            // Entries are boxed check type values. none and size add nothing, leader only sets the
            // flag, and any other value becomes a label whose string id is the enum's integer
            // value.
            CheckDeleteObject.eCheckType nType = (CheckDeleteObject.eCheckType)checkType[i];

            if (nType == CheckDeleteObject.eCheckType.none)
                continue;
            else if (nType == CheckDeleteObject.eCheckType.size)
                continue;

            if (nType == CheckDeleteObject.eCheckType.leader)
            {
                _isCheckLeader = true;
                continue;
            }

            msg = NGUITools.AddChild(grid.gameObject, draw).GetComponent<UILabel>();
            msg.text = TableManager.String((int)nType);
        }

        grid.Reposition();

        // No labels means there is nothing to confirm on this popup.
        if (grid.transform.childCount < 1)
        {
            if(_isCheckLeader)
            {
                PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);

                // The new popup's _isCheckLeader stays false, so its Yes reports true.
                PopupDeleteObjectConfirm popup = PopupManager.Instance.Show<PopupDeleteObjectConfirm>(PopupManager.PopupType.DeleteObjectConfirm, Define.PopupAnimation.Open, true);
                popup.CheckLeader(_callBack);
            }

            else
            {
                PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
                _callBack(true);
            }
        }

        // Clones are switched on explicitly so they show regardless of the MsgClone template's own
        // active state.
        foreach (Transform t in grid.transform)
        {
            t.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Used on the second popup: stores the callback and shows only the leader warning, string
    /// 63305.
    /// </summary>
    public void CheckLeader(ConfirmDeleage del)
    {
        _callBack = del;

        UIGrid grid = transform.Find("Grid").GetComponent<UIGrid>();
        GameObject draw = transform.Find("MsgClone").gameObject;
        UILabel msg = null;

        msg = NGUITools.AddChild(grid.gameObject, draw).GetComponent<UILabel>();
        msg.text = TableManager.String(63305);
   
        grid.Reposition();

        foreach (Transform t in grid.transform)
        {
            t.gameObject.SetActive(true);
        }
    }

    //-----------------------------------------------------------------------------------

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            // Close reports false. Yes either opens the leader step or reports true. Every button
            // closes this popup afterwards, including buttons with other names.
            _callBack(false);
        }
        else if (btn.gameObject.name.Equals("Yes"))
        {
            if (_isCheckLeader)
            {
                PopupDeleteObjectConfirm popup = PopupManager.Instance.Show<PopupDeleteObjectConfirm>(PopupManager.PopupType.DeleteObjectConfirm, Define.PopupAnimation.Open, true);
                popup.CheckLeader(_callBack);
            }
            else
                _callBack(true);
        }

        PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
    }
}
