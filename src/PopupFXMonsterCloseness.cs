/*
 * Shows the world's monster closeness change and, when the animation ends, looks for a
 * closeness-driven scenario to start. The two labels take the world name and the old and new
 * closeness texts. AnimationEnd scans that world's scenarios and tries only those whose last step
 * is a ChangeIntimacy step with a threshold met by the stored closeness id. It then closes the
 * popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupFXMonsterCloseness : PopupBase
{
    private int _worldID;
    private int _intimacyID;

    public PopupFXMonsterCloseness()
    {
    }

    public void InitPopup(int worldID, int intimacyID, string worldName, string prevIntimacy, string intimacy)
    {
        _worldID = worldID;
        _intimacyID = intimacyID;

        UILabel name = transform.Find("text_line_mid").Find("Label").GetComponent<UILabel>();
        name.text = string.Format(TableManager.String(53502), worldName);

        name = transform.Find("text_line_mid").Find("Label2").GetComponent<UILabel>();
        name.text = string.Format(TableManager.String(53561), prevIntimacy, intimacy);

        AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
        sequence.PlaySequence("Ani_Town_Monster_Closeness", AnimationEnd);
    }

    private void AnimationEnd(GameObject obj)
    {
        // The first argument is passed as 0. A null list skips the scan and the popup simply
        // closes.
        List<int> idList = TableManager.Instance.getScenarioListFromWorldID(0, _worldID);

        if (idList != null)
        {
            DesignScenario design = null;

            // Scenarios are tried in list order, and a missing last step or any other step type is
            // skipped.
            foreach (int id in idList)
            {
                design = TableManager.Instance.getScenarioLastStep(id);

                if (design == null)
                    continue;

                if (design._type != DesignScenario.Type.ChangeIntimacy)
                    continue;

                // For example, with _intimacyID 3, a scenario needing 4 is skipped and one needing
                // 3 or less is checked.
                if (_intimacyID < design._intimacyValue)
                    continue;

                // The scan stops at the first scenario that CheckScenario accepts, so at most one
                // is triggered per popup.
                if (Scenario.CheckScenario(id, _worldID))
                {
                    break;
                }
            }
        }

        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
    }

    public override void Message(UIButton btn)
    {
    }
}
