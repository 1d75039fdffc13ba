/*
 * Lists a dungeon's stats at every extend level, from 0 through its grade's maximum, with one
 * prefab row per level inside a grid. Each row's labels hold format templates. These are filled
 * with the base value plus the per-level growth times the level. The row's consume-condition block
 * is filled from that level's extend data, or shows its Nothing marker when there is none.
 */
using UnityEngine;

public class PopupBookDungeonLevelUp : PopupBase
{
    public PopupBookDungeonLevelUp()
    {
    }

    public void InitPopup(int dungeonId )
    {
        GameObject levelButton = ResManager.GetObject("Prefab/Object/", "Prefab_BookDungeonLevelUpSet");

        UIScrollView scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
        UIGrid grid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();
        
        GameObject gridObj = grid.gameObject;

        DesignDungeon designDungeon = TableManager.Instance.GetDungeon(dungeonId);
        DesignDungeonGrade designDungeonGrade = designDungeon.GetDesignDungeonGrade();

        UILabel tempLabel = null;
        CheckConsumeDungeonLevelUp tempCheckConsumeDungeonLevelUp = null;

        // The bound is inclusive, so a maximum of 5 gives six rows, levels 0 to 5.
        for (int n = 0; n <= designDungeonGrade._maxExtend; ++n)
        {
            GameObject tempObj = NGUITools.AddChild(gridObj, levelButton);
            Transform data = tempObj.transform.Find("DungeonStat");

            tempLabel = data.Find("Level").GetComponent<UILabel>();
            // The label's own text is the template; it receives the current level and the maximum.
            tempLabel.text = string.Format(tempLabel.text, n, designDungeonGrade._maxExtend);

            tempLabel = data.Find("Size").GetComponent<UILabel>();
            // The stat at level n is base + growth × n; for size 10 and growth 2, level 3 shows
            // 16. Style, resource and relic follow the same rule.
            tempLabel.text = string.Format(tempLabel.text, designDungeon._size + designDungeon._growSize * n);

            tempLabel = data.Find("Style").GetComponent<UILabel>();
            tempLabel.text = string.Format(tempLabel.text, designDungeon._style + designDungeon._growStyle * n);

            tempLabel = data.Find("Resource").GetComponent<UILabel>();
            tempLabel.text = string.Format(tempLabel.text, designDungeon._resource + designDungeon._growResource * n);

            tempLabel = data.Find("Relic").GetComponent<UILabel>();
            tempLabel.text = string.Format(tempLabel.text, designDungeon._relic + designDungeon._growRelic * n);
            
            DesignDungeonExtend designDungeonExtend = designDungeon.GetDesignDungeonExtend(n);
            // Levels with no extend entry show only the Nothing marker.
            if ( designDungeonExtend != null )
            {
                tempCheckConsumeDungeonLevelUp = tempObj.transform.Find("ConsumeCondition").GetComponent<CheckConsumeDungeonLevelUp>();
                tempCheckConsumeDungeonLevelUp.init(designDungeonExtend, this);
                tempObj.transform.Find("ConsumeCondition").Find("Nothing").gameObject.SetActive(false);
            }
            else
            {
                tempObj.transform.Find("ConsumeCondition").Find("Nothing").gameObject.SetActive(true);
            }
            
        }

        // The grid is laid out after all rows exist, before the scroll view is reset against that
        // content.
        grid.Reposition();

        scrollView.ResetPosition();
        // Fewer than seven rows, that is a maximum below 6, turn dragging off.
        if ( 7 > (designDungeonGrade._maxExtend + 1) )
        {
            scrollView.enabled = false;
        }
        else
        {
            scrollView.enabled = true;
        }
    }
    override public void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close") )
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
