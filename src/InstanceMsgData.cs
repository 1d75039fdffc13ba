using UnityEngine;

/// <summary>
/// Shows a short message: Open sets the Msg label and plays the open sequence; when it ends,
/// CloseWaiting runs after the given seconds, plays the close sequence, and the message's parent
/// object is then destroyed.
/// </summary>
public class InstanceMsgData : MonoBehaviour
{
	float _duration = 1f;
	
	public void Open(string msg, float duration)
	{
		_duration = duration;
		
		UILabel label = transform.Find("Msg").GetComponent<UILabel>();
		label.text = msg;
		
		AnimationSequence seq = gameObject.AddComponent<AnimationSequence>();
		seq.PlaySequence( "InstanceMsgOpen", callBackOpen );
	}
	
	private void callBackOpen(GameObject obj)
	{
		Invoke("CloseWaiting", _duration);
	}
	
	private void CloseWaiting()
	{
		AnimationSequence seq = gameObject.GetComponent<AnimationSequence>();
		// The finished sequence is removed at once so only the new close sequence is on the
		// object.
		DestroyImmediate(seq);
		
		seq = gameObject.AddComponent<AnimationSequence>();
		seq.PlaySequence( "InstanceMsgClose", callBackDestroy );
	}
	
	private void callBackDestroy(GameObject obj)
	{
		// The parent is destroyed, so this object must sit under a container made for this
		// message.
		Destroy(obj.transform.parent.gameObject);
	}
}
