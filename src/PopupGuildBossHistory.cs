/*
 * Shows the last guild boss record, or the NoInfo panel when the record's _schedule is 0 or below.
 * With a record, it fills in the boss name and level, the medal value and the top three dealers.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupGuildBossHistory : PopupBase
{
    public void InitPopup(GetGuildNewBossRecordPramOutPutData data)
    {
        bool isActiveHistory = data._schedule > 0 ? true : false;
        
        Transform isInfo = base.transform.Find("IsInfo");
        isInfo.gameObject.SetActive(isActiveHistory);
        base.transform.Find("NoInfo").gameObject.SetActive(!isActiveHistory);

        if (isActiveHistory)
        {
            UILabel label = null;

            DesignMonster dm = TableManager.Instance.GetMonster(data._bossId);
            label = isInfo.Find("BossInfo").Find("BossName").GetComponent<UILabel>();
            label.text = string.Format( TableManager.String(54118), TableManager.String(dm._name) );

            label = isInfo.Find("BossInfo").Find("Label").GetComponent<UILabel>();
            label.text = data._lv.ToString();

            label = isInfo.Find("MedalInfo").Find("Label").GetComponent<UILabel>();
            label.text = string.Format(TableManager.String(103207), data._medal);

            // Parallel lists let the three rank rows be filled in one loop, with index i holding
            // the name and damage of rank i + 1.
            List<string> nameList = new List<string>();
            List<int> dealList = new List<int>();
            nameList.Add(data._rank1Name);
            dealList.Add(data._rank1Atk);
            nameList.Add(data._rank2Name);
            dealList.Add(data._rank2Atk);
            nameList.Add(data._rank3Name);
            dealList.Add(data._rank3Atk);

            Transform ranking = isInfo.Find("RankingInfo");
            // Rows come from children 1 to 3 of RankingInfo, and child 0 is not filled here.
            for (int i = 0; i < 3; i++)
            {
                label = ranking.GetChild(i + 1).Find("Rank").GetComponent<UILabel>();
                // The rank number goes through string entry 60254 as a format, e.g. i = 0 prints
                // rank 1.
                label.text = string.Format( TableManager.String(60254), i + 1);

                label = ranking.GetChild(i + 1).Find("Name").GetComponent<UILabel>();
                label.text = string.Format(TableManager.String(54118), nameList[i]);

                label = ranking.GetChild(i + 1).Find("Deal").GetComponent<UILabel>();
                label.text = string.Format(TableManager.String(103207), dealList[i]);
            }
        }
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
