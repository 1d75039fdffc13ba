/*
 * Builds the camp tab of the search report. Init makes one hidden row per world. Refresh rebuilds
 * those rows from the shared report data manager and fills each one with a location label and item
 * cards. Rows sit under a UIGrid inside a scroll view and are tracked in a dictionary keyed by
 * world id, which AddReportResultItem uses to find the row for a report. Init must run before
 * Refresh, because Refresh reuses the prefabs and grid that Init caches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SearchReportView
{
    internal class ReportCampView : ReportView
    {
        /// <summary>
        /// Row prefab for one camp report, loaded once in Init and cloned for every row.
        /// </summary>
        private GameObject _prefabReportItem = null;
        /// <summary>
        /// Card prefab cloned once per found item inside a row.
        /// </summary>
        private GameObject _prefabItemCard = null;

        private UIScrollView _scrollView = null;
        private UIGrid _grid = null;

        /// <summary>
        /// Completed world camps from the inventory, used only to lay out placeholder rows when
        /// there are no camp reports yet.
        /// </summary>
        private List<WorldCamp> _reportWorldCamp = null;

        /// <summary>
        /// Maps a world id to its row. AddReportResultItem finds rows here, so a report whose world
        /// id has no entry is never drawn.
        /// </summary>
        private Dictionary<int, GameObject> _reportObjectList = new Dictionary<int, GameObject>();

        public ReportCampView()
        {
        }

        public override void Init(string name, Transform tap, Transform root, PopupBase parentForm)
        {
            base.Init(name, tap, root, parentForm);

            _reportWorldCamp = Global.Instance.GetInventory().GetCompleteWorldCampList();

            _prefabReportItem = ResManager.GetObject("Prefab/Object/", "Prefab_SearchReportCampItem");
            _prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

            _scrollView = root.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();

            // When reports exist, rows are keyed by the report dictionary's keys; otherwise they
            // are keyed by each completed camp's world id. Either way every row starts hidden and
            // appears only once it is filled, and Dictionary.Add throws if two entries share a
            // world id.
            if (Global.Instance._searchReportDataManager.CountCampReport > 0)
            {
                foreach (KeyValuePair<int, ReportWorldCamp2ParamOutput> outputParam in Global.Instance._searchReportDataManager._campReportDataList)
                {
                    GameObject reportObj = NGUITools.AddChild(_grid.gameObject, _prefabReportItem);
                    reportObj.name = "World " + outputParam.Key + " Report";
                    reportObj.SetActive(false);

                    _reportObjectList.Add(outputParam.Key, reportObj);
                }
            }
            else
            {
                foreach (WorldCamp world in _reportWorldCamp)
                {
                    GameObject reportObj = NGUITools.AddChild(_grid.gameObject, _prefabReportItem);
                    reportObj.name = "World " + world._worldId + " Report";
                    reportObj.SetActive(false);

                    _reportObjectList.Add(world._worldId, reportObj);
                }
            }
        }

        public override void Refresh()
        {
            // With no camp reports, the placeholder rows from Init are left as they are and stay
            // hidden.
            if (Global.Instance._searchReportDataManager.CountCampReport == 0)
                return;

            // The lookup is cleared and the grid emptied before rebuilding, so rows from an
            // earlier Refresh are neither kept nor looked up again.
            _reportObjectList.Clear();
            Util.RemoveChild(_grid.transform);

            foreach (KeyValuePair<int, ReportWorldCamp2ParamOutput> outpurParam in Global.Instance._searchReportDataManager._campReportDataList)
            {
                GameObject reportObj = NGUITools.AddChild(_grid.gameObject, _prefabReportItem);
                reportObj.name = "World " + outpurParam.Key + " Report";
                reportObj.SetActive(false);

                _reportObjectList.Add(outpurParam.Key, reportObj);
            }

            SearchReportDataManager searchReportDataManager = Global.Instance._searchReportDataManager;
            foreach (KeyValuePair<int, ReportWorldCamp2ParamOutput> outputParam in searchReportDataManager._campReportDataList)
            {
                ReportWorldCamp2ParamOutput searchReportData = outputParam.Value;

                GameObject itemObj = this.AddReportResultItem(searchReportData);
                if (null == itemObj)
                    continue;
            }

            // The grid is laid out once, after every row has been filled, so it sees the final set
            // of active rows.
            _grid.Reposition();
        }

        public GameObject AddReportResultItem(ReportWorldCamp2ParamOutput outputParam)
        {
            UILabel lblTemp = null;

            GameObject repostObj = null;
            // The row is found by the camp's world id, not by the dictionary key. A report whose
            // key differs from its camp's world id returns here, and its row stays hidden.
            if (false == this._reportObjectList.TryGetValue(outputParam._camp._worldId, out repostObj))
                return null;

            DesignWorld world = TableManager.Instance.GetWorld(outputParam._camp._worldId);
            DesignWorldCamp worldCamp = TableManager.Instance.GetDesignWorldCamp(outputParam._camp._campId);

            repostObj.SetActive(true);
            lblTemp = repostObj.transform.Find("LocationLabel").GetComponent<UILabel>();
            // The label reads world name, a dash, then camp name. The string-table format 51268 is
            // then applied to the result count and appended. For example, world "X" and camp "Y"
            // give "X - Y" followed by that formatted text.
            lblTemp.text = string.Format("{0} - {1}", TableManager.String(world._name), TableManager.String(worldCamp._name));
            lblTemp.text += string.Format(TableManager.String(51268), outputParam._resultCount);

            UIGrid itemGrid = repostObj.transform.Find("ItemPosition").Find("Grid").GetComponent<UIGrid>();

            // One item card per found item; _isCondition is always set true here, and the rumor
            // flag is copied from the report.
            foreach (ItemReportTownPramOutPutData each in outputParam._resultItemList)
            {
                GameObject itemObj = NGUITools.AddChild(itemGrid.gameObject, this._prefabItemCard);
                ItemCard itemCard = itemObj.GetComponent<ItemCard>();

                Item item = new Item();
                item._designId = each._designId;
                item._count = each._count;
                item._isCondition = true;
                item._isRumor = each._isRumor;

                itemCard.setCard(item, BaseCard.CardType.Item_Explore);
            }

            // The inner grid is laid out only after all of its cards exist.
            itemGrid.Reposition();

            return null;
        }
    }
}
