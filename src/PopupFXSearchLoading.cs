/*
 * Shows a search-loading effect that stays up until ClosePopup is called. ClosePopup plays the
 * exit sequence on the axis child, then closes the popup 0.1 seconds after that sequence ends.
 */
using UnityEngine;

public class PopupFXSearchLoading : PopupBase
{
    public PopupFXSearchLoading()
    {
    }

    public void InitPopup()
    {
    }

    public void ClosePopup()
	{
		// 나갈 때
        AnimationSequence sequence = transform.Find("axis").gameObject.AddComponent<AnimationSequence>();
		sequence.PlaySequence("Ani_Search_Loading_Out", EndOut);
    }

    private void EndOut(GameObject obj)
    {
        // Invoke looks the method up by name, so renaming DestroyPopup would break this call with
        // no compile error.
        Invoke("DestroyPopup", 0.1f);
    }

	private void DestroyPopup()
	{
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
		
	}
}
