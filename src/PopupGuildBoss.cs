using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Guild boss window: the record of bosses the guild members fought, one row each with the
/// finder, the boss and its HP left.
/// </summary>
public class PopupGuildBoss : PopupBase
{
	/// <summary>
	/// Tab numbers of the guild tab list request (boss record is 2).
	/// </summary>
	public enum eGuildTab
	{
		Record = 2,
	}

	public void UpdateList(List<GetGuildTabBossPramOutPutData> bossList)
	{
		UIGrid grid = transform.Find("ScrollView").Find("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(grid.transform, true);

		GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_GuildBossItem");
		foreach (GetGuildTabBossPramOutPutData data in bossList)
		{
			GameObject row = NGUITools.AddChild(grid.gameObject, prefab);
			row.name = string.Format("{0}", data._idx);

			DesignMonster monster = TableManager.Instance.GetMonster(data._monsterId);
			row.transform.Find("Name").GetComponent<UILabel>().text = data._userName;
			row.transform.Find("Boss").GetComponent<UILabel>().text = (monster == null) ? string.Empty : TableManager.String(monster._name);
			row.transform.Find("Hp").GetComponent<UILabel>().text = string.Format("{0:N0}", data._hp);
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
