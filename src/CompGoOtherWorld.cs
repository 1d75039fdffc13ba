/*
 * Shows one of three states for the button that leads to other worlds: a lock that names the
 * required honor rank, an unlock effect shown before a tutorial group is done, or the open button.
 * UpdateState picks the state by comparing the player's current honor index against a configured
 * threshold. While the button is open, it asks the server to create every configured other world
 * that has no city in the inventory yet. OpenGoOtherWorld plays an unlock animation, and its
 * callback, EndOpenGoOtherWorld, runs UpdateState again, checks the tutorial and hides the effect.
 * UpdateOtherWorldNew toggles a "New" marker that UpdateState caches, so the marker does nothing
 * before UpdateState has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompGoOtherWorld : MonoBehaviour 
{
    /// <summary>
    /// Child "New" under "GoOtherWorld", cached by UpdateState. It stays null until then, and
    /// UpdateOtherWorldNew checks for that.
    /// </summary>
    private GameObject _new;

	/*-------------------------------------------------------------------------
	 * Interface
	-------------------------------------------------------------------------*/
	public CompGoOtherWorld() 
	{
	}

	public void		InitGoOtherWorld() 
	{
		UpdateState();
	}

	public void		UpdateState()
	{
		// The config value is the honor index needed to unlock. int.Parse throws if the entry is
		// missing or not numeric.
		int designHonor = int.Parse(TableManager.Instance.GetGameConfig("OPENMENU_WORLDMAP"));
		DesignHonor honor = TableManager.Instance.GetDesignHonor(designHonor);

		DesignHonor nowHonor = null;
		// During an expedition the rank comes from the expedition's own honor points, not from the
		// player's.
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
			nowHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._expeditionInfo._honorPoint);
		else
			nowHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

		GameObject lockObject = transform.Find("Lock").gameObject;
		GameObject openObject = transform.Find("GoOtherWorld").gameObject;
		GameObject openEffectObject = transform.Find("OpenGoOtherWorld").gameObject;

		_new = openObject.transform.Find("New").gameObject;
		// Example: a config value of 5 with a current rank index of 4 shows the lock, while index
		// 5 or more unlocks.
		if (nowHonor._index < designHonor)
		{
			openObject.SetActive(false);
			openEffectObject.SetActive(false);
			lockObject.SetActive(true);
			UILabel label = lockObject.transform.Find("Label").GetComponent<UILabel>();
			// Fills the lock text's format string with the required honor's name and sub-name
			// joined by a space.
			label.text = string.Format(TableManager.String(50011), TableManager.String(honor._name) + " " + TableManager.String(honor._subName));
		}
		else
		{
			// Once unlocked, the real button appears only after this tutorial group is complete.
			// Until then the unlock effect object stands in for it.
			if (Tutorial.IsTutorialComplete(DesignTutorial.Group.GoOtherWorld_Open))
			{
				openObject.SetActive(true);
				openEffectObject.SetActive(false);

				// Gathers the ids of configured other worlds whose city is absent from the
				// inventory. One request covers them all, and nothing is sent when the list is
				// empty.
				List<int> notCreateWorldid = new List<int>();
				List<DesignOtherWorld> designOtherWorlds = TableManager.Instance.getOtherWorldList();
				foreach (DesignOtherWorld designOtherWorld in designOtherWorlds)
				{
					CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(designOtherWorld._cityID);
					if (cityInfo == null)
					{
						notCreateWorldid.Add((int)designOtherWorld._id);
					}
				}
				if (notCreateWorldid.Count > 0)
				{
					WWWCreateWorld wwwCreateworld = WebConnector.Instance.Add<WWWCreateWorld>();
					wwwCreateworld._inputParam._worldList = notCreateWorldid;
					wwwCreateworld.Req();
				}
			}
			else
			{
				openObject.SetActive(false);
				openEffectObject.SetActive(true);
			}
			lockObject.SetActive(false);
		}

		// An expedition overrides the result above and hides all three objects whatever the honor
		// rank.
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			openObject.SetActive(false);
			openEffectObject.SetActive(false);
			lockObject.SetActive(false);
		}

		// Runs last so that _new is already cached.
		UpdateOtherWorldNew();
	}

	public void		OpenGoOtherWorld()
	{
		GameObject openEffect = transform.Find("OpenEffect").gameObject;
		openEffect.SetActive(true);
		openEffect = openEffect.transform.Find("Prefab_FX_LockOpen").gameObject;
		AnimationSequence animSequence = openEffect.AddComponent<AnimationSequence>();
		animSequence.PlaySequence("Ani_FX_RankingOpen", EndOpenGoOtherWorld);
	}

	/// <summary>
	/// UpdateState runs before the tutorial check so the button shows its unlocked state first. The
	/// effect root is reached as the parent of the object the animation hands back.
	/// </summary>
	public void		EndOpenGoOtherWorld(GameObject obj)
	{
		UpdateState();
		Tutorial.CheckTutorial(DesignTutorial.Group.GoOtherWorld, null);
		obj.transform.parent.gameObject.SetActive(false);
	}

	public void		UpdateOtherWorldNew()
	{
		if (_new == null)
			return;

		// The marker is always hidden during an expedition.
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			_new.SetActive(false);
			return;
		}


		List<CityInfoData> cities = Global.Instance.GetInventory().GetCityInfoList();
		// The marker shows if any city is flagged new, with an early return on the first match. An
		// empty list hides it.
		foreach (CityInfoData city in cities)
		{
			if (city._isNew)
			{
				_new.SetActive(true);
				return;
			}
		}
		_new.SetActive(false);
	}
}
