/*
 * Returns the DesignGuide entry that TableManager holds for this component's _id.
 */
using UnityEngine;

public class AttachPopupGuide : MonoBehaviour 
{
	public int _id;

	public DesignGuide GetDesignGuide(){
		return TableManager.Instance.getGuide(_id);
	}
}
