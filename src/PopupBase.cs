using UnityEngine;
using System.Collections;

/// <summary>
/// Base of every popup. PopupManager adds the popup's component to the prefab copy and wires each
/// button to Message, or to GuideMessage for a button carrying a guide.
/// </summary>
public class PopupBase : MonoBehaviour
{
	/// <summary>
	/// A button of the popup was pressed; popups tell their buttons apart by object name.
	/// </summary>
	public virtual void Message(UIButton btn)
	{
	}

	/// <summary>
	/// A guide button opens its guide; a guide whose reward is not taken yet also claims it.
	/// </summary>
	public void GuideMessage(UIButton btn)
	{
		AttachPopupGuide attach = btn.GetComponent<AttachPopupGuide>();
		PopupManager.Instance.Show(attach);

		if (Global.Instance.GetInventory().IsRewardGuide(attach._id) == false)
		{
			WWWGuideReward www = WebConnector.Instance.Add<WWWGuideReward>();
			www._inputParam._guideID = attach._id;
			www.Req();
		}
	}

	/// <summary>
	/// The popup is parked off screen for one frame so it is not seen at rest before the clip of the
	/// same name as the animation (added by PopupManager) starts.
	/// </summary>
	public void OpenAnimation(Define.PopupAnimation openAnimation)
	{
		transform.localPosition = new Vector3(0, 5000, 0);
		StartCoroutine(Open(openAnimation));
	}

	IEnumerator Open(Define.PopupAnimation openAnimation)
	{
		yield return new WaitForEndOfFrame();
		OpenOpenAnimationAnd();
		gameObject.GetComponent<Animation>().Play(openAnimation.ToString());
		SoundManager.Instance.PlaySE(Sound.SE___UI_PopupOpen);
	}

	/// <summary>
	/// Opening without an animation (or the end of the wait before one): the popup sits at rest.
	/// </summary>
	public void OpenOpenAnimationAnd()
	{
		transform.localPosition = Vector3.zero;
	}
}
