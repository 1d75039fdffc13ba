/// <summary>
/// Wrap content whose items can be filled again in place (after the list data changed) without
/// moving the scroll view.
/// </summary>
public class UIWrapContentReBase : UIWrapContent
{
	/// <summary>
	/// Calls onInitializeItem again for every item where it stands.
	/// </summary>
	public void updateItem()
	{
		WrapContent();
	}
}
