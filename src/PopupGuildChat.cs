using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Guild chat window: the chat lines of the player's guild, newest first, each in the "My" or
/// "Other" look of the chat row.
/// </summary>
public class PopupGuildChat : PopupBase
{
	/// <summary>
	/// Tab numbers of the guild tab list request (chat is 1).
	/// </summary>
	public enum eGuildTab
	{
		Chatting = 1,
	}

	private List<GetGuildTabChatPramOutPutData> _dataList = new List<GetGuildTabChatPramOutPutData>();

	/// <summary>
	/// Shows the received lines; isAdd puts them before the lines already shown, otherwise they
	/// replace them.
	/// </summary>
	public void UpdateList(List<GetGuildTabChatPramOutPutData> chatList, bool isAdd)
	{
		if (!isAdd)
		{
			_dataList.Clear();
		}
		_dataList.InsertRange(0, chatList);

		UIGrid grid = transform.Find("ScrollView").Find("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(grid.transform, true);

		GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_GuildChatItem");
		foreach (GetGuildTabChatPramOutPutData data in _dataList)
		{
			GameObject row = NGUITools.AddChild(grid.gameObject, prefab);
			row.name = string.Format("{0}", data._idx);

			bool isMy = data._userId == Global.Instance._GameData._userId;
			Transform my = row.transform.Find("My");
			Transform other = row.transform.Find("Other");
			my.gameObject.SetActive(isMy);
			other.gameObject.SetActive(!isMy);

			Transform form = isMy ? my : other;
			form.Find("Name").GetComponent<UILabel>().text = data._userName;
			form.Find("Chatting").GetComponent<UILabel>().text = data._chat;
		}
		grid.Reposition();
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}
}
