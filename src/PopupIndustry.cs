/*
 * Lets the player plan which industries to enable against a point budget before saving.
 * ResetIndustry copies the inventory's industries into _tempIndustryList and works out the free
 * points. EnableIndustry spends points and marks entries in that copy, and only callbackSave sends
 * the copy to the server. Tab contents are CompIndustry components that register in
 * _compIndustryList the first time their tab opens, and they are refreshed through UpdateState or
 * UpdateEnableButton. InitPopup must run first, since every other method uses the fields it fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupIndustry : PopupBase
{
    public enum Tab
    {
        ReSearch = 0,
        Construction = 1,
        Education = 2,
        Management = 3,
        Trade = 4,
        Max = 5
    }

    /// <summary>
    /// Points still free in the working copy: the maximum minus the cost of every enabled industry,
    /// less anything spent since.
    /// </summary>
    public int _tempIndustryPoint = 0; //산업 포인트 temp
    public int _maxIndustryPoint = 0;

    public Tab _curTab = Tab.Max;
    
    /// <summary>
    /// Working copy keyed by industry index. Edits go here, not to the inventory, until they are
    /// saved.
    /// </summary>
    public Dictionary<int, Industry> _tempIndustryList = new Dictionary<int, Industry>();
    /// <summary>
    /// Every CompIndustry registered so far, keyed by _industryID across all tabs. Ids must be
    /// unique across tabs, or Dictionary.Add throws.
    /// </summary>
    public Dictionary<int, CompIndustry> _compIndustryList = new Dictionary<int, CompIndustry>();

    UILabel _labelPoint;
    UIScrollView _scrollView;

    UIButton _undo;
    UIButton _reset;

    /// <summary>
    /// Per tab, whether its CompIndustry children have already been initialized and registered.
    /// </summary>
    bool[] _listCreate = new bool[(int)Tab.Max];

    public PopupIndustry()
    {
    }

    public void InitPopup()
    {
        // Opening the popup clears the new-point flag and lets the world scene refresh its
        // indicator at once.
        Global.Instance._GameData._newIndustryPoint = false;
        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if( worldScene != null )
            worldScene.CheckNewIndustryPoint();

        _labelPoint = this.transform.Find("PointLabel").GetComponent<UILabel>();
        _scrollView = this.transform.Find("ScrollView").GetComponent<UIScrollView>();

        _undo = this.transform.Find("Undo").GetComponent<UIButton>();
        _reset = this.transform.Find("Reset").GetComponent<UIButton>();

        for (int i = 0; i < (int)Tab.Max; i++)
            _listCreate[i] = false;

        ResetIndustry();

        ChangeTab(Tab.ReSearch);
    }

    public void ChangeTab(Tab tab)
    {
        _curTab = tab;

        // Hides every industry set before showing the chosen one, so only one tab's content is
        // visible.
        Util.ActiveChild(_scrollView.transform, false);

        //tab
        Transform parentTab = null;
        for (Tab i = Tab.ReSearch; i < Tab.Max; i++)
        {
            // Tab objects are named "Tab" plus the enum number, the same names Message matches.
            // The sets under the scroll view are named "IndustrSet" plus the same number.
            parentTab = this.transform.Find("Tab" + (int)i);
            parentTab.Find("On").gameObject.SetActive(i == _curTab);
            parentTab.Find("Off").gameObject.SetActive(i != _curTab);
        }

        //industry
        parentTab = _scrollView.transform.Find("IndustrSet" + (int)_curTab);
        parentTab.gameObject.SetActive(true);

        if (_listCreate[(int)tab] == false)
        {
            // Passing true also collects inactive components, so hidden industries are registered
            // too.
            CompIndustry[] list = parentTab.GetComponentsInChildren<CompIndustry>(true);
            for (int i = 0; i < list.Length; i++)
            {
                list[i].InitIndustry(this);
                _compIndustryList.Add(list[i]._industryID, list[i]);
            }

            _listCreate[(int)tab] = true;
        }

        _scrollView.ResetPosition();
    }

    public void ResetIndustry()
    {
        // Undo starts disabled because the working copy now matches the inventory. The first
        // EnableIndustry turns it on, which also makes Close ask about saving.
        _undo.isEnabled = false;
        _maxIndustryPoint = UnionManager.CalcUnionValue(Global.Instance._GameData._maxIndustryPoint, DesignUnionLevel.FunctionType.Industry_Point, 0);

        _tempIndustryList.Clear();
        int usedIndustryPoint = 0;

        bool isLearn = false;
        Dictionary<int, Industry> myList = Global.Instance.GetInventory().GetIndustryList();
        DesignIndustry designIndustry = null;

        foreach (KeyValuePair<int, Industry> it in myList)
        {
            // A fresh Industry is built for each entry, so edits to the working copy never touch
            // the inventory's objects.
            Industry newindustry = new Industry();
            newindustry._industryIdx = it.Value._industryIdx;
            newindustry._isEnable = it.Value._isEnable;
            newindustry._level = it.Value._level;

            if (newindustry._isEnable)
            {
                if (isLearn == false)
                    isLearn = true;

                designIndustry = TableManager.Instance.getIndustry(newindustry._industryIdx);
                // For example, a maximum of 10 with two enabled industries costing 3 and 4 leaves
                // _tempIndustryPoint at 3.
                usedIndustryPoint += designIndustry._needIndustryPoint;
            }

            _tempIndustryList.Add(newindustry._industryIdx, newindustry);
        }

        _tempIndustryPoint = _maxIndustryPoint - usedIndustryPoint;

        foreach (CompIndustry it in _compIndustryList.Values)
        {
            it.UpdateState();
        }

        // Reset is offered only when at least one industry is enabled.
        _reset.isEnabled = isLearn;

        UpdateIndustryPoint();
    }

    public void UpdateIndustryPoint()
    {
        _labelPoint.text = string.Format("{0:N0} / {1:N0}", _tempIndustryPoint, _maxIndustryPoint);
    }

    public void EnableIndustry(int industryID)
    {
        // Any pending change enables Undo, which also makes Close prompt to save.
        _undo.isEnabled = true;

        DesignIndustry designIndustry = TableManager.Instance.getIndustry(industryID);
        // Points are subtracted here without a check; PopupIndustryDetail calls
        // CheckEnableIndustry before calling this.
        _tempIndustryPoint -= designIndustry._needIndustryPoint;
        UpdateIndustryPoint();

        Industry industry = null;

        // An industry not yet in the copy is added at level 1. One already present only has its
        // flag set and keeps its level.
        if (_tempIndustryList.TryGetValue(industryID, out industry) == false)
        {
            industry = new Industry();
            industry._industryIdx = industryID;
            industry._isEnable = true;
            industry._level = 1;

            _tempIndustryList.Add(industry._industryIdx, industry);
        }
        else
            industry._isEnable = true;

        CompIndustry comp = null;
        // Refreshed only if its tab has already been opened, since components register when their
        // tab is first shown.
        if (_compIndustryList.TryGetValue(industryID, out comp))
        {
            comp.UpdateEnableButton();
        }
    }

    public void SuccessIndustryLevelUp(int industryID)
    {
        CompIndustry comp = null;
        if (_compIndustryList.TryGetValue(industryID, out comp))
        {
            comp.UpdateState();
        }
    }

    public override void Message(UIButton btn)
    {
        if ( btn.gameObject.name.Equals("Close") )
        {
            // With pending changes, Close asks whether to save, and callbackSave closes the popup
            // for either answer.
            if ( _undo.isEnabled )
                MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_Two, 61074, callbackSave );
            else
                PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.Close );
        }
        else if (btn.gameObject.name.Equals("Reset"))
        {
            int resetPrice = 0;

            // The price is picked using _industryActionPoint as an index into the comma list, and
            // past the end the loop leaves the last entry. With "100,200,300", index 1 gives 200
            // and index 5 gives 300. An empty config leaves the price at 0.
            string priceText = TableManager.GameConfig("INDUSTRY_RESETPRICE");
            string[] priceList = priceText.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

            if (0 < priceList.Length)
            {
                if (Global.Instance._GameData._industryActionPoint < priceList.Length)
                    resetPrice = int.Parse(priceList[Global.Instance._GameData._industryActionPoint]);
                else
                {
                    foreach (string it in priceList)
                        resetPrice = int.Parse(it);
                }
            }

            // This is the next index, not a price, or -1 once that index is past the end. With 3
            // entries, index 1 gives 2 and index 2 gives -1.
            int nextResetPrice = Global.Instance._GameData._industryActionPoint + 1;
            if (nextResetPrice >= priceList.Length)
                nextResetPrice = -1;

            PopupIndustryReset popup = PopupManager.Instance.Show<PopupIndustryReset>(PopupManager.PopupType.IndustryReset, Define.PopupAnimation.Open, true);
            popup.InitPopup(nextResetPrice, resetPrice);
        }
        else if (btn.gameObject.name.Equals("Undo"))
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 61073, callbackUndo);
        }
        else if (btn.gameObject.name.Equals("Tab0"))
        {
            ChangeTab(Tab.ReSearch);
        }
        else if (btn.gameObject.name.Equals("Tab1"))
        {
            ChangeTab(Tab.Construction);
        }
        else if (btn.gameObject.name.Equals("Tab2"))
        {
            ChangeTab(Tab.Education);
        }
        else if (btn.gameObject.name.Equals("Tab3"))
        {
            ChangeTab(Tab.Management);
        }
        else if (btn.gameObject.name.Equals("Tab4"))
        {
            ChangeTab(Tab.Trade);
        }
    }

    void callbackSave(GameObject obj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            WWWIndustryChange api = WebConnector.Instance.Add<WWWIndustryChange>();
            // Sends the remaining points and every entry of the working copy, enabled or not, as 1
            // or 0.
            api._inputParam._industryPoint = _tempIndustryPoint;

            foreach (KeyValuePair<int, Industry> it in _tempIndustryList)
            {
                IndustryChangePramOutPutData pramData = new IndustryChangePramOutPutData();

                pramData._industryIdx = it.Key;
                pramData._isEnable = (byte)(it.Value._isEnable ? 1 : 0);

                api._inputParam._listData.Add(pramData);
            }

            api.Req();
        }

        // Both answers close the message box and the popup, but only Yes sends the changes.
        MsgBox.Instance.Close(obj);

        PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
    }

    void callbackUndo( GameObject obj, UIButton btn )
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            // Discards every unsaved change by rebuilding the working copy from the inventory.
            ResetIndustry();
        }

        MsgBox.Instance.Close(obj);
    }

    public void OnReset()
    {
        int resetPrice = 0;

        // Same price lookup as the Reset button branch in Message. The two must stay in step so
        // the charged price matches the one shown.
        string priceText = TableManager.GameConfig("INDUSTRY_RESETPRICE");
        string[] priceList = priceText.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

        if (0 < priceList.Length)
        {
            if (Global.Instance._GameData._industryActionPoint < priceList.Length)
                resetPrice = int.Parse(priceList[Global.Instance._GameData._industryActionPoint]);
            else
            {
                foreach (string it in priceList)
                    resetPrice = int.Parse(it);
            }
        }

        // Stops with message 53551 when gold falls short, and no request is sent.
        if( resetPrice > Global.Instance._GameData._gold )
        {
            MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, 53551 );
            return;
        }

        WWWIndustryReset api = WebConnector.Instance.Add<WWWIndustryReset>();
        api.Req();

        // Progress is reported right after the request is queued, not after a response.
        UnionManager.Instance.SendProgress( DesignUnion.Condition.Reset_Industry_Count, 0, 1 );
    }
}
