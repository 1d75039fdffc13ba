/*
 * Fills the guild boss ranking list from server rows sorted by rank, and mirrors the player's own
 * row into the MyInfo panel. An empty list hides MyInfo, shows NoRanking and returns before
 * anything else is built.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupGuildBossRanking : PopupBase
{
    public void InitPopup(List<GetGuildNewBossRankingPramOutPutData> list)
    {
        Transform myInfo = base.transform.Find("MyInfo");
        if (list.Count == 0)
        {
            myInfo.gameObject.SetActive(false);
            base.transform.Find("NoRanking").gameObject.SetActive(true);
            return;
        }
        base.transform.Find("NoRanking").gameObject.SetActive(false);

        // Sorts the caller's list in place, ascending by rank, so rows are added with the top rank
        // first.
        list.Sort(SortRank);

        UILabel label = null;
        myInfo.gameObject.SetActive(true);
        UIScrollView scrollView = base.transform.Find("ScrollView").GetComponent<UIScrollView>();
        UIGrid grid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();

        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_GuildBossRankingLabel");
        GameObject target = null;

        DesignTitle dt = null;

        // MyInfo starts as dashes and keeps them when the player's user id is not among the rows.
        label = myInfo.Find("Rank").GetComponent<UILabel>();
        label.text = "-";
        label = myInfo.Find("TitleName").GetComponent<UILabel>();
        label.text = "-";
        label = myInfo.Find("Name").GetComponent<UILabel>();
        label.text = "-";
        label = myInfo.Find("Deal").GetComponent<UILabel>();
        label.text = "-";

        foreach (var item in list)
        {
            // The title lookup can return null, and such rows show a dash for the title in both
            // places.
            dt = TableManager.Instance.GetTitle(item._titleId);
            // The matching row is written to MyInfo and still gets its own grid row below.
            if (item._userId == Global.Instance._GameData._userId)
            {
                label = myInfo.Find("Rank").GetComponent<UILabel>();
                label.text = string.Format(TableManager.String(107087), item._rank);
                label = myInfo.Find("TitleName").GetComponent<UILabel>();
                label.text = dt == null ? "-" : TableManager.String(dt._name);
                label = myInfo.Find("Name").GetComponent<UILabel>();
                label.text = string.Format(TableManager.String(54118), item._userName);
                label = myInfo.Find("Deal").GetComponent<UILabel>();
                label.text = string.Format(TableManager.String(103207), item._attack);
            }

            target = NGUITools.AddChild(grid.gameObject, prefab);
            // Each row object is named after its rank.
            target.name = item._rank.ToString();

            label = target.transform.Find("Rank").GetComponent<UILabel>();
            label.text = string.Format(TableManager.String(107087), item._rank);
            label = target.transform.Find("TitleName").GetComponent<UILabel>();
            label.text = dt == null ? "-" : TableManager.String(dt._name);
            label = target.transform.Find("Name").GetComponent<UILabel>();
            label.text = string.Format(TableManager.String(54118), item._userName);
            label = target.transform.Find("Deal").GetComponent<UILabel>();
            label.text = string.Format(TableManager.String(103207), item._attack);
        }

        // Lays out the new rows, then resets the scroll view so the list opens at its start.
        grid.Reposition();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Ascending rank order, so rank 1 comes before rank 2.
    /// </summary>
    private int SortRank(GetGuildNewBossRankingPramOutPutData a, GetGuildNewBossRankingPramOutPutData b)
    {
        return a._rank.CompareTo(b._rank);
    }

    public override void Message(UIButton btn)
    {
        if (btn.transform.name.Equals("Close"))
        {
            // 닫기
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
    }
}
