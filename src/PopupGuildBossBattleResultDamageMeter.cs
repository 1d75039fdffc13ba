/*
 * Shows a paged damage meter for guild boss battle records. InitPopup copies the record list,
 * caches the navigation buttons, labels and spine prefab, and then has UpdateData draw the record
 * at _index. UpdateData sets the Up and Down arrow states and calls UpdateAttackData, which
 * rebuilds one grid row per party member with attack, damage and heal bars. It then calls
 * UpdateBossData, which fills the boss spine and totals on the right. Message moves _index by one
 * within the list bounds and redraws through UpdateData. InitPopup must run before any button
 * message, because the redraw uses the objects it finds.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PopupGuildBossBattleResultDamageMeter : PopupBase
{
    /// <summary>
    /// Loaded once in InitPopup and instantiated again for every party member and boss spine on
    /// each redraw.
    /// </summary>
    private GameObject _prefabSpine = null;
    /// <summary>
    /// Background sprite handed to each spine's Init, so every spine created here gets the same
    /// one.
    /// </summary>
    private UISprite _spineTarget = null;
    /// <summary>
    /// Position of the shown record in _list. It stays within 0 to Count - 1, which Message checks
    /// before each step.
    /// </summary>
    private int _index = 0;
    private GameObject _upBtn = null;
    private GameObject _upDisableBtn = null;
    private UILabel _upLabel = null;
    private GameObject _downBtn = null;
    private GameObject _downDisableBtn = null;
    private UILabel _downLabel = null;
    private GameObject _noBattle = null;
    /// <summary>
    /// Own copy of the caller's records, so later additions or removals in the passed list do not
    /// change paging.
    /// </summary>
    private List<GetGuildNewBossBattleRecordPramOutPutData> _list = new List<GetGuildNewBossBattleRecordPramOutPutData>();
    
    public void InitPopup(List<GetGuildNewBossBattleRecordPramOutPutData> dataList)
    {
        // Cleared first so that a repeated InitPopup replaces the records instead of appending to
        // them.
        _list.Clear();
        _list.AddRange(dataList);

        _upBtn = this.transform.Find("RightInfo").Find("Condition").Find("Up").gameObject;
        _upDisableBtn = this.transform.Find("RightInfo").Find("Condition").Find("UpDisable").gameObject;
        _upLabel = this.transform.Find("RightInfo").Find("Condition").Find("NextLabel").GetComponent<UILabel>();
        
        _downBtn = this.transform.Find("RightInfo").Find("Condition").Find("Down").gameObject;
        _downDisableBtn = this.transform.Find("RightInfo").Find("Condition").Find("DownDisable").gameObject;
        _downLabel = this.transform.Find("RightInfo").Find("Condition").Find("BeforeLabel").GetComponent<UILabel>();

        _noBattle = this.transform.Find("NoBattle").gameObject;

        _prefabSpine = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
        _spineTarget = this.transform.Find("Background").GetComponent<UISprite>();
        UpdateData();
    }

    private void UpdateData()
    {
        if (0 == _list.Count)
        {
            _upBtn.SetActive(false);
            _upDisableBtn.SetActive(true);
            _upLabel.color = Color.gray;

            _downBtn.SetActive(false);
            _downDisableBtn.SetActive(false);
            _downLabel.color = Color.gray;
        }
        else
        {
            // Up is live while a later record exists. With 3 records, _index 0 or 1 enables it,
            // and _index 2 shows the disabled button and a gray label.
            bool isEnabled = _index < (_list.Count - 1) ? true : false;
            _upBtn.SetActive(isEnabled);
            _upDisableBtn.SetActive(!isEnabled);
            _upLabel.color = isEnabled ? Color.white : Color.gray;

            // Down is live for any _index above 0, so the first record greys it out.
            isEnabled = _index > 0 ? true : false;
            _downBtn.SetActive(isEnabled);
            _downDisableBtn.SetActive(!isEnabled);
            _downLabel.color = isEnabled ? Color.white : Color.gray;
        }

        // Both panels read _list[_index], so the index must be final before these calls.
        UpdateAttackData();
        UpdateBossData();
    }

    private void UpdateAttackData()
    {
        // With no records the NoBattle cover is shown and the left grid is left as it was.
        _noBattle.gameObject.SetActive(_list.Count == 0);
        if (0 == _list.Count)
            return;

        GetGuildNewBossBattleRecordPramOutPutData data = _list[_index];
        Transform LeftInfo = base.transform.Find("LeftInfo");
        UIGrid grid = LeftInfo.Find("Grid").GetComponent<UIGrid>();
        // Old rows are removed first because every page change rebuilds the grid from scratch.
        Util.RemoveChild(grid.transform, true);

        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_BattleResult_DamageMeter_L");
        GameObject target = null;
        string spineFolder = string.Empty;
        string spineData = string.Empty;
        UISlider slider = null;
        UILabel label = null;

        // The record holds five fixed slots, and each becomes one RecordData so the rows and the
        // shared maximum can be worked over a list.
        _recordDataList.Clear();
        AddRecordData(data._char1, data._char1Atk, data._char1Dam, data._char1Heal);
        AddRecordData(data._char2, data._char2Atk, data._char2Dam, data._char2Heal);
        AddRecordData(data._char3, data._char3Atk, data._char3Dam, data._char3Heal);
        AddRecordData(data._char4, data._char4Atk, data._char4Dam, data._char4Heal);
        AddRecordData(data._char5, data._char5Atk, data._char5Dam, data._char5Heal);

        // One maximum across all three stats of all slots keeps the bars comparable between rows
        // and columns.
        int maxValue = CalcRecordMaxValue();
        foreach (var item in _recordDataList)
        {
            // An id of 0 marks an empty slot and gets no row, though its values still took part in
            // the maximum.
            if (0 == item._char)
                continue;

            target = NGUITools.AddChild(grid.gameObject, prefab);
            target.name = item._char.ToString();
            // A positive id is looked up as a character. A negative id is a monster whose table id
            // is its absolute value, e.g. -1203 reads monster 1203.
            bool isNormalChar = item._char > 0 ? true : false;
            if (isNormalChar)
            {
                DesignCharacter dc = TableManager.Instance.GetDesignCharacter(item._char);
                spineFolder = dc._spineFolder;
                spineData = dc._spineData;
            }
            else
            {
                DesignMonster dm = TableManager.Instance.GetMonster(Math.Abs(item._char));
                spineFolder = dm._spineFolder;
                spineData = dm._spineData;
            }

            ObjectSpine os = NGUITools.AddChild(target.transform.Find("SpinePosition").gameObject, _prefabSpine).GetComponent<ObjectSpine>();
            // Flipped horizontally, unlike the boss spine on the right, which is not flipped.
            os.SetFlipX(true);
            os.Init(spineFolder, spineData, ObjectSpine.Animation.idle, _spineTarget);
            os.SetRenderQValue(3);

            slider = target.transform.Find("Slider1").GetComponent<UISlider>();
            // Bar fill is the share of the maximum: attack 2500 against a maximum of 5000 gives
            // 0.5, and the maximum itself fills the bar to 1.
            slider.value = item._charAtk / (float)maxValue;
            label = slider.transform.Find("Thumb").Find("Label").GetComponent<UILabel>();
            // N0 prints whole numbers with group separators of the current culture, e.g. 12345 as
            // 12,345.
            label.text = string.Format("{0:N0}", item._charAtk);

            slider = target.transform.Find("Slider2").GetComponent<UISlider>();
            slider.value = item._charDam / (float)maxValue;
            label = slider.transform.Find("Thumb").Find("Label").GetComponent<UILabel>();
            label.text = string.Format("{0:N0}", item._charDam);

            slider = target.transform.Find("Slider3").GetComponent<UISlider>();
            slider.value = item._charHeal / (float)maxValue;
            label = slider.transform.Find("Thumb").Find("Label").GetComponent<UILabel>();
            label.text = string.Format("{0:N0}", item._charHeal);
        }

        // Lays out the rows just added under the grid.
        grid.Reposition();
    }

    private void UpdateBossData()
    {
        // Stays null for an empty list, and each label below then falls back to 0.
        GetGuildNewBossBattleRecordPramOutPutData data = null;
        if (_list.Count > 0)
            data = _list[_index];

        Transform RightInfo = base.transform.Find("RightInfo");
        UILabel label = null;

        // 보스 스파인
        Transform spinePosition = RightInfo.Find("SpinePosition");
        // Cleared on every redraw so only the current record's boss spine remains.
        Util.RemoveChild(spinePosition, true);
        if (data != null)
        {
            ObjectSpine os = NGUITools.AddChild(spinePosition.gameObject, _prefabSpine).GetComponent<ObjectSpine>();
            DesignMonster dm = TableManager.Instance.GetMonster(data._boss);
            os.Init(dm._spineFolder, dm._spineData, ObjectSpine.Animation.idle, _spineTarget);
            os.SetRenderQValue(3);
        }

        label = RightInfo.Find("BossLv").GetComponent<UILabel>();
        label.text = data == null ? "0" : data._lv.ToString();

        label = RightInfo.Find("BottomTxt").Find("DealLabel").GetComponent<UILabel>();
        // All four bottom values go through the same string table entry 54118 as their format.
        label.text = string.Format(TableManager.String(54118), data == null ? 0 : data._bossAtk);
        
        label = RightInfo.Find("BottomTxt").Find("DamageLabel").GetComponent<UILabel>();
        label.text = string.Format(TableManager.String(54118), data == null ? 0 : data._bossDam);

        // 치유량
        label = RightInfo.Find("BottomTxt").Find("HealLabel").GetComponent<UILabel>();
        label.text = string.Format(TableManager.String(54118), data == null ? 0 : data._bossHeal);

        int point = data == null ? 0 : data._attackPoint;
        label = RightInfo.Find("BottomTxt").Find("Point").GetComponent<UILabel>();
        label.text = string.Format(TableManager.String(54118), point);
    }

    /// <summary>
    /// Scratch list that UpdateAttackData refills on each redraw, holding only the current record's
    /// slots.
    /// </summary>
    private List<RecordData> _recordDataList = new List<RecordData>();
    /// <summary>
    /// One party slot: its id (0 empty, positive character, negative monster) and its attack,
    /// damage and heal totals.
    /// </summary>
    public class RecordData
    {
        public int _char = 0;
        public int _charAtk = 0;
        public int _charDam = 0;
        public int _charHeal = 0;
    }
    private void AddRecordData(int charID, int charAtk, int charDam, int charHeal)
    {
        RecordData data = new RecordData();
        data._char = charID;
        data._charAtk = charAtk;
        data._charDam = charDam;
        data._charHeal = charHeal;

        _recordDataList.Add(data);
    }
    /// <summary>
    /// Returns the largest attack, damage or heal value among the slots and never less than 1, so
    /// the bar division in UpdateAttackData never divides by zero. For values 800, 0 and 3000 it
    /// returns 3000, and for all zeros it returns 1.
    /// </summary>
    private int CalcRecordMaxValue()
    {
        int returnValue = 1;
        foreach (var item in _recordDataList)
        {
            if (returnValue <= item._charAtk)
                returnValue = item._charAtk;

            if (returnValue <= item._charDam)
                returnValue = item._charDam;

            if (returnValue <= item._charHeal)
                returnValue = item._charHeal;
        }

        return returnValue;
    }

    /// <summary>
    /// Routes taps by button object name: Close closes the popup, and Up and Down page through the
    /// records.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if(btn.transform.name.Equals("Close"))
        {
            // 닫기
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
            return;
        }

        if (btn.transform.name.Equals("Up"))
        {
            // Ignored on the last record, so _index never passes Count - 1. An empty list also
            // stops here, since 0 + 1 >= 0.
            if (_index + 1 >= _list.Count)   // 마지막
                return;

            _index++;
            UpdateData();

            return;
        }

        if (btn.transform.name.Equals("Down"))
        {
            // Ignored on the first record, so _index never goes negative.
            if (0 == _index)   // 처음
                return;

            _index--;
            UpdateData();
            return;
        }
    }
}
