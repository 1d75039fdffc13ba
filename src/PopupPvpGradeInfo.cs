/*
 * Shows a scrolling table of PvP grades built from the ranking mode table. InitPopup caches a
 * hidden template row, the scroll view and its grid, then calls updateList, which needs those
 * references. updateList clones one row per grade in descending rank order. It fills in the grade
 * name, the accumulated point and two reset points, and alternates the row background.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupPvpGradeInfo : PopupBase
{
    GameObject _prefab;

    UIScrollView _scrollView;
    UIGrid _grid;

    public PopupPvpGradeInfo()
    {

    }

    public void InitPopup()
    {
        // The template is kept inactive so it never shows on its own; each clone is activated
        // separately.
        _prefab = transform.Find("Prefab_Grade").gameObject;
        _prefab.SetActive(false);

        _scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
        _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();

        updateList();
    }

    private void updateList()
    {
        List<DesignRankingMode> list = TableManager.Instance.getRankingModeList();
        // gradeSort puts the highest rank first, so ranks 1, 2, 3 appear in the order 3, 2, 1.
        list.Sort(gradeSort);

        GameObject gradeObj = null;
        UILabel label = null;
        UISprite sprite = null;

        foreach (DesignRankingMode _mode in list)
        {
            // grade 프리팹 추가.
            gradeObj = NGUITools.AddChild(_grid.gameObject, _prefab);
            gradeObj.SetActive(true);
            // Each row's name carries its rank, for example "Grade3".
            gradeObj.name = "Grade" + _mode._rank;

            // 각 정보 셋팅.
            label = gradeObj.transform.Find("Grade").GetComponent<UILabel>();
            label.text = TableManager.String(_mode._rankName);

            label = gradeObj.transform.Find("Point").GetComponent<UILabel>();
            // N0 adds group separators and drops decimals, using the current culture; for example
            // 12500 can show as 12,500.
            label.text = string.Format("{0:N0}", _mode._rankAccumulatePoint);

            label = gradeObj.transform.Find("ResetPoint1").GetComponent<UILabel>();
            label.text = string.Format("{0:N0}", _mode._rankResetPoint);

            // 상대가 없는 경우 보여지는 포인트는 따로 존재.
            label = gradeObj.transform.Find("ResetPoint2").GetComponent<UILabel>();
            label.text = string.Format("{0:N0}", _mode._rankNoPlayerResetPoint);

            sprite = gradeObj.transform.Find("Background").GetComponent<UISprite>();
            // Odd ranks (1, 3, …) get the white base at alpha 10/255 and even ranks the black base
            // at 180/255, so rows are striped by rank value and not by position.
            sprite.spriteName = ((_mode._rank - 1) % 2 == 0) ? "sub-shadowbase-white" : "sub-shadowbase-black";
            sprite.alpha = ((_mode._rank - 1) % 2 == 0) ? 10f / 255f : 180f / 255f;
        }

        _grid.Reposition();
        // The scroll position is reset after layout so the view starts at its origin.
        _scrollView.ResetPosition();
    }

    private int gradeSort(DesignRankingMode a, DesignRankingMode b)
    {
        return b._rank.CompareTo(a._rank);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
