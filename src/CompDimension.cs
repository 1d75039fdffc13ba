/*
 * Decides how the dimension menu entry looks from the player's honor level and tutorial progress,
 * and plays its unlock effect. UpdateState reads two honor thresholds from game config and shows
 * one of three child objects: a lock with the required honor named, an "OpenDimension" object
 * while an opening tutorial is still pending, or the normal entry. During an expedition the
 * expedition honor points are used for that choice, but all three objects end up hidden anyway.
 * OpenDimension starts the unlock animation, and its end callbacks refresh the state, hide the
 * effect, open the entrance popup and send a tutorial group.
 */
using UnityEngine;

public class CompDimension : MonoBehaviour
{
    public void InitDimension()
    {
        UpdateState();
    }

    public void UpdateState()
    {
        // Both config values must parse as integers, or int.Parse throws. They are compared with
        // honor indices below.
        int designId = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_DIMENSION"));
        int cubeDesignId = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_CUBE"));

        DesignHonor unlockData = TableManager.Instance.GetDesignHonor(designId);
        DesignHonor currentData = null;

        if (Global.Instance._GameData._expeditionInfo._isExpedition)
        {
            currentData = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._expeditionInfo._honorPoint);
        }
        else
        {
            currentData = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        }

        GameObject lockObj = transform.Find("Lock").gameObject;
        GameObject dimensionObj = transform.Find("Dimension").gameObject;
        GameObject openDimensionObj = transform.Find("OpenDimension").gameObject;

        // Lock when the current honor index is below the unlock threshold. For example, with
        // designId 5 and a current index of 3, the lock label is shown. With an index of 5 or
        // more, the else branch runs.
        if (currentData._index < designId)
        {
            dimensionObj.SetActive(false);
            openDimensionObj.SetActive(false);
            lockObj.SetActive(true);

            UILabel label = lockObj.transform.Find("Label").GetComponent<UILabel>();
            // The label's format string takes one argument, the unlock honor's name and sub name
            // joined by a space.
            label.text = string.Format(TableManager.String(50011), (TableManager.String(unlockData._name) + " " + TableManager.String(unlockData._subName))); 
        }
        else
        {
            bool openAnimation = false;

            // The opening animation is chosen while the tower tutorial is incomplete. Otherwise it
            // is chosen when the cube threshold is reached and the cube tutorial is incomplete.
            if (Tutorial.IsTutorialComplete(DesignTutorial.Group.DimensionTower_Open) == false)
            {
                openAnimation = true;
            }

            if (openAnimation == false && currentData._index >= cubeDesignId)
            {
                if (Tutorial.IsTutorialComplete(DesignTutorial.Group.DimensionCube_Open) == false)
                {
                    openAnimation = true;
                }
            }

            if (openAnimation == true)
            {
                dimensionObj.SetActive(false);
                openDimensionObj.SetActive(true);
            }
            else
            {
                dimensionObj.SetActive(true);
                openDimensionObj.SetActive(false);
            }

            lockObj.SetActive(false);
        }

		// This runs after the branch above and overrides it, so during an expedition none of the
		// three objects stays visible.
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			dimensionObj.SetActive (false);
			openDimensionObj.SetActive (false);
			lockObj.SetActive (false);
		} 
		else 
		{
            string icon = TableManager.GameConfig ("DIMENSION_ICON");
            // Every icon child is turned off first, so only one of them ends up active.
            Util.ActiveChild(dimensionObj, false);

            // An empty DIMENSION_ICON value falls back to the child named "Season". Otherwise the
            // child whose name equals the config value must exist, or Find returns null.
            if (icon.Length > 0)
            {
                dimensionObj.transform.Find(icon).gameObject.SetActive(true);
            }
            else
            {
                dimensionObj.transform.Find("Season").gameObject.SetActive(true);
            }
		}
    }

    public void OpenDimension(DesignTutorial.Group tutorialGroup)
    {
        GameObject effect = transform.Find("OpenEffect").gameObject;
        effect.SetActive(true);

        // The animation runs on the effect's child. A new AnimationSequence component is added on
        // each call.
        effect = effect.transform.Find("Prefab_FX_LockOpen").gameObject;
        AnimationSequence anim = effect.AddComponent<AnimationSequence>();

        // Any other group value only activates the effect and plays nothing, so no end callback
        // runs.
        if (tutorialGroup == DesignTutorial.Group.DimensionTower_Open)
        {
            anim.PlaySequence("Ani_FX_RankingOpen", EndOpenDimensionTower);
        }
        else if (tutorialGroup == DesignTutorial.Group.DimensionCube_Open)
        {
            anim.PlaySequence("Ani_FX_RankingOpen", EndOpenDimensionCube);
        }
    }

    public void EndOpenDimensionTower(GameObject obj)
    {
        UpdateState();

        // obj is the animated child, so deactivating its parent hides the whole "OpenEffect"
        // object.
        obj.transform.parent.gameObject.SetActive(false);
        PopupDimensionEntrance popup = PopupManager.Instance.Show<PopupDimensionEntrance>(PopupManager.PopupType.DimensionEntrance, Define.PopupAnimation.Open, true);
        popup.InitPopup();

        int cubeDesignId = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_CUBE"));
        // Uses the regular honor points, not the expedition ones, to decide whether the cube
        // tutorial also applies.
        DesignHonor currentData = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

        if (currentData._index >= cubeDesignId)
        {
            Tutorial.SendTutorial(DesignTutorial.Group.DimensionCube_Open);
        }
    }

    public void EndOpenDimensionCube(GameObject obj)
    {
        UpdateState();

        // Follows the same sequence as the tower callback: refresh, hide the effect, then show and
        // initialise the entrance popup.
        obj.transform.parent.gameObject.SetActive(false);
        PopupDimensionEntrance popup = PopupManager.Instance.Show<PopupDimensionEntrance>(PopupManager.PopupType.DimensionEntrance, Define.PopupAnimation.Open, true);
        popup.InitPopup();

        Tutorial.SendTutorial(DesignTutorial.Group.DimensionTower_Open);
    }
}
