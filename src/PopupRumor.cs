/*
 * Shows the rumors of the current rumor schedule as one text block and lets the player tap a
 * linked world name to open a search popup for that world. InitPopup looks up each rumor, fills
 * its localized template with condition and target names, and puts the joined text on the "Label"
 * child. It then attaches a TextLink that sends tapped links to moveUrl and reports a mission
 * progress event. moveUrl reads the "condition,id" link text built in InitPopup back into a world
 * ID. Message closes the popup when the Close button is pressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupRumor : PopupBase
{
    private TextLink _link;
    public void InitPopup(GameData.curRumor curRumor)
    {
        DesignRumorSchedule rumorSchedule = curRumor._rumorSchedule;
        List<DesignRumor> lstRumor = new List<DesignRumor>();
        // IDs that TableManager cannot resolve are skipped, so only rumors found in the table are
        // shown.
        foreach (int rumorID in rumorSchedule._rumorList)
        {
            DesignRumor newRumor = TableManager.Instance.getRumor(rumorID);
            if (newRumor != null)
            {
                lstRumor.Add(newRumor);
            }
        }

        string strFinalMessage = string.Empty;
        foreach (DesignRumor rumor in lstRumor)
        {
            string totalMessage = string.Empty;
            string showConditionText = string.Empty;
            string showTargetText = string.Empty;

            foreach (int id in rumor._conditionTargetList)
            {
                string strText = string.Empty;
                // Link payload in the form "condition,id", for example "2,15" for world 15;
                // moveUrl reads the second field.
                string strConditionTarget = string.Format("{0},{1}", rumor._condition, id);
                // Condition 1 resolves world type names and condition 2 resolves world names; any
                // other condition leaves strText empty, so the entry is skipped below.
                if (rumor._condition == 1)
                {
                    DesignWorldType desWorldType = TableManager.Instance.GetWorldType(id);
                    if (desWorldType != null)
                    {
                        strText = TableManager.String(desWorldType._name);
                    }
                }
                else if (rumor._condition == 2)
                {
                    DesignWorld desWorld = TableManager.Instance.GetWorld(id);
                    if (desWorld != null)
                    {
                        strText = TableManager.String(desWorld._name);
                    }
                }
                // Entries whose name did not resolve are left out, and the rest are joined with ",
                // ".
                if (strConditionTarget.Length > 0 && strText.Length > 0)
                {
                    if (showConditionText.Length > 0)
                    {
                        showConditionText += ", ";
                    }

                    if (rumor._condition != 2)
                    {
                        showConditionText += string.Format("{0}", strText);
                    }
                    else
                    {
                        // Only world names become underlined url links, which the TextLink passes
                        // to moveUrl when tapped.
                        showConditionText += string.Format("[u][url={0}]{1}[/url][/u]", strConditionTarget, strText);
                    }
                }
            }

            foreach (int id in rumor._targetList)
            {
                string strText = string.Empty;
                string strTargetData = string.Format("{0},{1}", rumor._type, id);
                // Target types 2, 3 and 7 resolve monster, item and dungeon names; targets are
                // shown as plain text with no link.
                if (rumor._type == 2)
                {
                    DesignMonster desMonster = TableManager.Instance.GetMonster(id);
                    if (desMonster != null)
                    {
                        strText = TableManager.String(desMonster._name);
                    }
                }
                else if (rumor._type == 3)
                {
                    DesignItem desItem = TableManager.Instance.GetDesignItem(id);
                    if (desItem != null)
                    {
                        strText = TableManager.String(desItem._name);
                    }
                }
                else if (rumor._type == 7)
                {
                    DesignDungeon designDungeon = TableManager.Instance.GetDungeon(id);
                    if (designDungeon != null)
                    {
                        strText = TableManager.String(designDungeon._name);
                    }
                }
                if (strTargetData.Length > 0 && strText.Length > 0)
                {
                    if (showTargetText.Length > 0)
                    {
                        showTargetText += ", ";
                    }
                    showTargetText += string.Format("{0}", strText);
                }
            }

            // Type 8 templates receive only the condition list as {0}; other templates also
            // receive the target list as {1}, e.g. "Forest, Desert" and "Slime".
            if (rumor._type != 8)
            {
                totalMessage = string.Format(TableManager.String(rumor._languageId), showConditionText, showTargetText);
            }
            else
            {
                totalMessage = string.Format(TableManager.String(rumor._languageId), showConditionText);
            }
            // Each rumor is followed by a blank line, so the final text also ends with "\n\n".
            strFinalMessage += totalMessage + "\n\n";
        }

        UILabel labelText = transform.Find("Label").GetComponent<UILabel>();
        labelText.autoResizeBoxCollider = true;
        _link = labelText.gameObject.AddComponent<TextLink>();
        _link._callback = moveUrl;
        labelText.text = strFinalMessage;

        // Counts one rumor view toward mission progress each time the popup is initialized.
        WWWMissionProgress.SendProgress(DesignMission.Condition.Rumor_Show, 1, false, 0);

    }

    private void moveUrl(string url)
    {
        if (url == null)
        {
            return;
        }
        if (url.Length < 1)
            return;
        // Only the second comma-separated field is used; with fewer than two fields nIndex stays
        // 0, and int.Parse throws if that field is not an integer.
        string[] Tmp = url.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        int nIndex = 0;
        for (int i = 0; i < Tmp.Length; i++)
        {
            if (i == 1)
            {
                nIndex = int.Parse(Tmp[1]);
            }
        }

        // If no world matches the parsed ID, the tap does nothing.
        DesignWorld des = TableManager.Instance.GetWorld(nIndex);
        if (des == null)
            return;

        PopupSearch searchResult = PopupManager.Instance.Show<PopupSearch>(PopupManager.PopupType.Search, Define.PopupAnimation.Open, true);
        // The search popup is opened with the world's own _index from the table row.
        searchResult.InitPopup(des._index);

        return;
    }

    public override void Message(UIButton btn)
    {
        // Buttons are told apart by GameObject name; only "Close" is handled here.
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
