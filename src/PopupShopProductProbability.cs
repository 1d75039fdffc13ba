/*
 * Builds a probability table for the gacha items a shop row contains. InitPopup first gathers
 * unique gacha item ids from monthly reward groups, package entries or the single _itemType. For
 * each id it loads the character, item or monster gacha group and records each entry's seed
 * together with the group's seed total. It then clones four hidden template rows into the grid:
 * Set4 between sections, Set1 as the section title, Set2 as the column header, and one Set3 line
 * per entry with name, percentage and grade.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupShopProductProbability : PopupBase
{
    public PopupShopProductProbability() : base() { }
    enum eType { Char, Item, Mon };
    /// <summary>
    /// One gacha entry: the string ids of its name and grade, its own seed, and its group's seed
    /// total, from which the percentage is computed.
    /// </summary>
    struct stData
    {
        public eType _type;
        public int _id;
        public int _name;
        public int _jobName;
        public int _seed;
        public int _seedSum;
    };

    /// <summary>
    /// Call once after the popup is shown. Rows appear in ascending order of gacha item id and,
    /// within a section, of entry id.
    /// </summary>
    public void InitPopup(DesignShop data)
    {
        List<int> shopItemIdList = new List<int>();

        // Monthly rows take candidates from every reward list of every monthly group. Only items
        // whose use function is a character, monster or item gacha are kept.
        if (data._functionType == DesignShop.FunctionType.Montyly)
        {
            Dictionary<byte, DesignShopMonthly> groupList = TableManager.Instance.GetShopMonthly(data._id);
            if (null != groupList)
            {
                foreach (KeyValuePair<byte, DesignShopMonthly> foundGroup in groupList)
                {
                    foreach (KeyValuePair<int, int> foundList in foundGroup.Value._rewardList)
                    {
                        DesignItem dItem = TableManager.Instance.GetDesignItem(foundList.Key);
                        if (null == dItem)
                            continue;

                        if (dItem._useFunctionType == DesignItem.functionType.gachaCharacter ||
                            dItem._useFunctionType == DesignItem.functionType.gachaMonster ||
                            dItem._useFunctionType == DesignItem.functionType.gachaItem)
                        {
                            //중복제거
                            if (!shopItemIdList.Contains(foundList.Key))
                                shopItemIdList.Add(foundList.Key);
                        }
                    }
                }
            }
        }
        else if (data._functionType == DesignShop.FunctionType.None)
        {
            // None rows use their package entries, or the single _itemType when there are none.
            // Any other function type adds nothing, so the table stays empty.
            if( 0 < data._packageItem.Count)
            {
                foreach (DesignShop.PackageData v in data._packageItem)
                {
                    DesignItem dItem = TableManager.Instance.GetDesignItem(v._id);
                    if (null == dItem)
                        continue;

                    if (dItem._useFunctionType == DesignItem.functionType.gachaCharacter ||
                        dItem._useFunctionType == DesignItem.functionType.gachaMonster ||
                        dItem._useFunctionType == DesignItem.functionType.gachaItem)
                    {
                        //중복제거
                        if (!shopItemIdList.Contains(v._id))
                            shopItemIdList.Add(v._id);
                    }
                }
            }
            else
            {
                DesignItem dItem = TableManager.Instance.GetDesignItem(data._itemType);
                if (null != dItem)
                {
                    if (dItem._useFunctionType == DesignItem.functionType.gachaCharacter ||
                        dItem._useFunctionType == DesignItem.functionType.gachaMonster ||
                        dItem._useFunctionType == DesignItem.functionType.gachaItem)
                    {
                        //중복제거
                        if (!shopItemIdList.Contains(data._itemType))
                            shopItemIdList.Add(data._itemType);
                    }
                }
            }
        }

        UIScrollView sv = transform.Find("ProductProbability").Find("ScrollView").GetComponent<UIScrollView>();
        UIGrid grid = sv.transform.Find("Grid").GetComponent<UIGrid>();

        // The templates are hidden so that only clones show. With no candidates, the method
        // returns here and the grid stays empty.
        GameObject goSet1 = grid.transform.Find("ProductProbabilitySet1").gameObject;
        goSet1.SetActive(false);
        GameObject goSet2 = grid.transform.Find("ProductProbabilitySet2").gameObject;
        goSet2.SetActive(false);
        GameObject goSet3 = grid.transform.Find("ProductProbabilitySet3").gameObject;
        goSet3.SetActive(false);
        GameObject goSet4 = grid.transform.Find("ProductProbabilitySet4").gameObject;
        goSet4.SetActive(false);

        if (1 > shopItemIdList.Count)
            return;
        
        // The outer key is the gacha item id and the inner key is the entry id. SortedDictionary
        // orders both sections and rows by ascending id.
        SortedDictionary<int, SortedDictionary<int, stData>> itemData = new SortedDictionary<int, SortedDictionary<int, stData>>();

        int seedSum = 0;

        foreach (int item in shopItemIdList)
        {
            if (itemData.ContainsKey(item))
                continue;
            DesignItem dItem = TableManager.Instance.GetDesignItem(item);
            if (null == dItem)
                continue;
            if (dItem._useFunctionType != DesignItem.functionType.gachaCharacter &&
                dItem._useFunctionType != DesignItem.functionType.gachaMonster &&
                dItem._useFunctionType != DesignItem.functionType.gachaItem
            )
                continue;

            SortedDictionary<int, stData> subData = new SortedDictionary<int, stData>();

            if (dItem._useFunctionType == DesignItem.functionType.gachaCharacter)
            {
                List<DesignCharacterGachaGroup> groups = TableManager.Instance.getDesignGachaGroup(dItem._useFunctionValue);
                if (null != groups)
                {
                    // seedSum is recomputed for each group. A group totalling below 1 is skipped,
                    // so _seedSum is at least 1 for every stored entry.
                    seedSum = 0;
                    foreach (DesignCharacterGachaGroup cg in groups)
                        seedSum += cg._characterSeed;

                    if (1 > seedSum)
                        continue;

                    foreach (DesignCharacterGachaGroup cg in groups)
                    {
                        // Entries with a seed below 1 are not listed, but their seed was already
                        // included in seedSum.
                        if (1 > cg._characterSeed)
                            continue;

                        // An entry is dropped if its character, job or job grade row is missing.
                        // Its seed stays in seedSum, so the listed rates can total under 100%.
                        DesignCharacter tData = TableManager.Instance.GetDesignCharacter(cg._characterId);
                        if (null == tData)
                            continue;

                        DesignCharacterJob dJob = TableManager.Instance.GetDesignCharacterJob(tData._job);
                        if (null == dJob)
                            continue;

                        DesignCharacterJobGrade dG = TableManager.Instance.GetDesignCharacterJobGrade(dJob._jobGrade);
                        if (null == dG)
                            continue;

                        //중복제거
                        if (subData.ContainsKey(cg._characterId))
                            continue;

                        // _seed starts at 0 and adds only this entry's seed, because duplicate ids
                        // are skipped above.
                        stData s = new stData();
                        s._id = cg._characterId;
                        s._type = eType.Char;
                        s._name = tData._name;
                        s._jobName = dG._name;
                        s._seed = 0;
                        s._seedSum = seedSum;
                        s._seed += cg._characterSeed;

                        subData.Add(s._id, s);
                    }
                }
            }
            else if (dItem._useFunctionType == DesignItem.functionType.gachaItem)
            {
                // Item gacha groups follow the same steps, with the item grade row supplying the
                // grade text.
                List<DesignItemGachaGroup> groups = TableManager.Instance.getDesignItemGachaGroup(dItem._useFunctionValue);
                if (null != groups)
                {
                    seedSum = 0;
                    foreach (DesignItemGachaGroup cg in groups)
                        seedSum += cg._itemSeed;

                    if (1 > seedSum)
                        continue;

                    foreach (DesignItemGachaGroup cg in groups)
                    {
                        if (1 > cg._itemSeed)
                            continue;

                        DesignItem tData = TableManager.Instance.GetDesignItem(cg._itemId);
                        if (null == tData)
                            continue;

                        DesignItemGrade dGi = TableManager.Instance.GetDesignItemGrade(tData._grade);
                        if (null == dGi)
                            continue;

                        //중복제거
                        if (subData.ContainsKey(cg._itemId))
                            continue;

                        stData s = new stData();
                        s._id = cg._itemId;
                        s._type = eType.Char;
                        s._name = tData._name;
                        s._jobName = dGi._name;
                        s._seed = 0;
                        s._seedSum = seedSum;
                        s._seed += cg._itemSeed;

                        subData.Add(s._id, s);
                    }
                }
            }
            else if (dItem._useFunctionType == DesignItem.functionType.gachaMonster)
            {
                // Monster gacha groups follow the same steps, with the monster grade row supplying
                // the grade text.
                List<DesignMonsterGachaGroup> groups = TableManager.Instance.getDesignMonsterGachaGroup(dItem._useFunctionValue);
                if (null != groups)
                {
                    seedSum = 0;
                    foreach (DesignMonsterGachaGroup cg in groups)
                        seedSum += cg._monsterSeed;

                    if (1 > seedSum)
                        continue;

                    foreach (DesignMonsterGachaGroup cg in groups)
                    {
                        if (1 > cg._monsterSeed)
                            continue;

                        DesignMonster tData = TableManager.Instance.GetMonster(cg._monsterId);
                        if (null == tData)
                            continue;

                        DesignMonsterGrade dM = TableManager.Instance.GetMonsterGrade(tData._grade);
                        if (null == dM)
                            continue;

                        //중복제거
                        if (subData.ContainsKey(cg._monsterId))
                            continue;

                        stData s = new stData();
                        s._id = cg._monsterId;
                        s._type = eType.Char;
                        s._name = tData._name;
                        s._jobName = dM._name;
                        s._seed = 0;
                        s._seedSum = seedSum;
                        s._seed += cg._monsterSeed;

                        subData.Add(s._id, s);
                    }
                }
            }

            // A gacha item that ends up with no listed entries gets no section.
            if (0 < subData.Count)
                itemData.Add(item, subData);
        }

        // A Set4 clone is added before every section except the first.
        bool init = true;
        foreach (KeyValuePair<int, SortedDictionary<int, stData>> d in itemData)
        {
            if (!init)
            {
                GameObject obj = NGUITools.AddChild(grid.gameObject, goSet4);
                obj.name = String.Format("{0}_{1}", d.Key, 4);
                obj.SetActive(true);
            }
            init = false;

            UILabel tempLabel = null;
            DesignItem dItem = TableManager.Instance.GetDesignItem(d.Key);
            if (null == dItem)
                continue;

            GameObject go = NGUITools.AddChild(grid.gameObject, goSet1);
            go.name = String.Format("{0}_{1}", d.Key, 1);
            go.SetActive(true);
            UILabel label = go.transform.Find("NameLabel").GetComponent<UILabel>();
            label.text = string.Format(TableManager.String(60925), TableManager.String(dItem._name));
            
            
            go = NGUITools.AddChild(grid.gameObject, goSet2);
            go.name = String.Format("{0}_{1}", d.Key, 2);
            go.SetActive(true);
            // tempLabel is filled from the first entry's type and then set to null, so the column
            // header is written once per section.
            tempLabel = go.transform.Find("Label").GetComponent<UILabel>();
            
            foreach (KeyValuePair<int, stData> g in d.Value)
            {
                if (null != tempLabel)
                {
                    if (g.Value._type == eType.Char)
                        tempLabel.text = string.Format(TableManager.String(60928), TableManager.String(60906));
                    else
                        tempLabel.text = string.Format(TableManager.String(60928), TableManager.String(53101));

                    tempLabel = null;
                }

                go = NGUITools.AddChild(grid.gameObject, goSet3);
                go.name = String.Format("{0}_{1}", d.Key, 3);
                go.SetActive(true);
                
                
                UILabel lName = go.transform.Find("NameLabel").GetComponent<UILabel>();
                lName.text = string.Format(TableManager.String(60928), TableManager.String(g.Value._name));

                UILabel lProbability = go.transform.Find("ProbabilityLabel").GetComponent<UILabel>();
                // The percentage is truncated to three decimals. A seed of 1 out of 3 gives
                // 33333.33, which truncates to 33333 and divides to 33.333.
                lProbability.text = 1 > g.Value._seed ? "-" : string.Format(TableManager.String(60929), (System.Math.Truncate((g.Value._seed / (double)g.Value._seedSum *100000d )) / 1000d));
                
                UILabel lGride = go.transform.Find("GradeLabel").GetComponent<UILabel>();
                lGride.text = string.Format(TableManager.String(60928), TableManager.String(g.Value._jobName));
            }
        }

        // Layout runs once, after all clones exist; ResetPosition then returns the view to its
        // start.
        grid.Reposition();
        sv.ResetPosition();
    }

    /// <summary>
    /// No and Close both close the popup; other button names are ignored.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);

        }
    }
}
