using System.Collections.Generic;

/// <summary>
/// Checks objects about to be sold or used up and asks the player first when one needs a warning
/// (the party leader); otherwise the delete goes on at once.
/// </summary>
public static class CheckDeleteObject
{
	/// <summary>
	/// Warning kinds; a kind with a message uses its value as the string table id. none and size
	/// carry no message and leader gets its own second confirmation.
	/// </summary>
	public enum eCheckType
	{
		none = 0,
		leader = 1,
		size,
	}

	/// <summary>
	/// Calls callback(true) when nothing needs a warning, else opens the confirm popup that calls it
	/// with the player's answer. target is the object that keeps living (it is not checked).
	/// </summary>
	public static void Check(IEnumerable<BaseObject> list, BaseObject target, PopupDeleteObjectConfirm.ConfirmDeleage callback)
	{
		List<object> checkList = new List<object>();
		AliveObject leader = Global.Instance._GameData.GetMyLeaderObject;

		foreach (BaseObject obj in list)
		{
			if (obj == null || obj == target)
				continue;

			if (leader != null && obj is Character && obj._idx == leader._idx && !checkList.Contains(eCheckType.leader))
			{
				checkList.Add(eCheckType.leader);
			}
		}

		if (checkList.Count < 1)
		{
			callback(true);
			return;
		}

		PopupDeleteObjectConfirm popup = PopupManager.Instance.Show<PopupDeleteObjectConfirm>(PopupManager.PopupType.DeleteObjectConfirm, Define.PopupAnimation.Open, true);
		popup.InitPopup(callback, checkList.ToArray());
	}
}
