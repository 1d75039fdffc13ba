using UnityEngine;

/// <summary>
/// Base of every request's input; its public fields are sent to the server as JSON.
/// </summary>
public class WWWParamInput
{
	public int _userId;

	/// <summary>
	/// The store platform of this build: ios on iPhone, otherwise aos (the build's config is "aos").
	/// </summary>
	public BuyItemParamInput.ePlatform _ePlatForm = (Application.platform == RuntimePlatform.IPhonePlayer) ? BuyItemParamInput.ePlatform.ios : BuyItemParamInput.ePlatform.aos;
}
