/*
 * Lets the player choose how many production runs to attend, between 1 and the runs left, and
 * sends the attend request. The count is changed with a slider or Minus and Plus buttons. The
 * slider maps its value to a count and the buttons map the count back to a value, with
 * _sliderChangeLock keeping those writes from feeding back into ChangeCountSlider. Each change
 * refreshes the label and the multiple-consume display, and OK checks materials before sending.
 */
using UnityEngine;

public class PopupSanctumJoin : PopupBase
{
    int _curCount;
    /// <summary>
    /// Runs still available to this user: total runs minus runs done minus the user's queued count.
    /// </summary>
    int _maxPlayCount;
    UILabel _count;
    UISlider _countSlider;
    /// <summary>
    /// Set while code writes the slider value, because setting it can raise onChange and recompute
    /// the count from the slider.
    /// </summary>
    bool _sliderChangeLock = false;
    long _sanctumIdx;

    NewEssenceData _newEssenceData = null;
    DesignNewEssenceProduction _designNewEssenceProduction = null;

    CheckConsumeSanctumAttend _checkConsumeSanctumAttend;

    public void InitPopupWithNewEssence(long sanctumIdx)
    {
        _sanctumIdx = sanctumIdx;

        _newEssenceData = Global.Instance.GetInventory().GetNewEssence(_sanctumIdx);
        if (null == _newEssenceData) {
            return;
        }

        _designNewEssenceProduction = TableManager.Instance.getNewEssenceProduction(_newEssenceData._essenceId);

        NewEssenceUser user = _newEssenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
        if (null == user) {
            // Without the current user's entry the slider and label stay uninitialized.
            return;
        }

        _curCount = 1;
        _maxPlayCount = _designNewEssenceProduction._makeCount - _newEssenceData._makeCount - user._remainCount;

        // resource
        _checkConsumeSanctumAttend = transform.Find("Resource").Find("ItemIconPosition").GetComponentInChildren<CheckConsumeSanctumAttend>();
        _checkConsumeSanctumAttend.init(_newEssenceData._materialItemType, _newEssenceData._materialItemValue, this);

        _count = transform.Find("Count").Find("Label").GetComponent<UILabel>();
        _countSlider = transform.Find("Count").Find("Slider").GetComponent<UISlider>();
        _countSlider.value = _curCount / _maxPlayCount;
        _countSlider.numberOfSteps = _maxPlayCount;
        // Handlers are cleared before adding one, so a repeated init does not register
        // ChangeCountSlider twice.
        _countSlider.onChange.Clear();

        EventDelegate changeCount = new EventDelegate();
        changeCount.Set(this, "ChangeCountSlider");
        _countSlider.onChange.Add(changeCount);

        UpdateCount();
    }

    void ChangeCountSlider()
    {
        if (_sliderChangeLock) {
            return;
        }

        NewEssenceUser user = _newEssenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
        if (null == user) {
            return;
        }

        int _makeCount = _designNewEssenceProduction._makeCount;
        // Maps slider value to a count: with 5 runs left, 0.5 gives 3, and 1.0 gives 6, which is
        // clamped to 5.
        _curCount = (int)(_maxPlayCount * _countSlider.value) + 1;
        _curCount = Mathf.Max(1, _curCount);
        _curCount = Mathf.Min(_curCount, _makeCount - _newEssenceData._makeCount - user._remainCount);
        UpdateCount();

        CheckConsume.refreshMultipleConsume(_curCount);
    }

    public void UpdateSlider()
    {
        // The data is refreshed first, so the user entry and its _remainCount come from the
        // current data.
        _newEssenceData = Global.Instance.GetInventory().GetNewEssence(_sanctumIdx);

        // _designNewEssenceProduction from the first init is reused, so only the inventory data is
        // re-read.
        NewEssenceUser user = _newEssenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
        if (null == user) {
            return;
        }

        int _makeCount = _designNewEssenceProduction._makeCount;

        _curCount = 1;
        _maxPlayCount = _makeCount - _newEssenceData._makeCount - user._remainCount;
        // With no runs left the popup closes itself.
        if (0 >= _maxPlayCount) {
            PopupManager.Instance.Close(gameObject);
            return;
        }
        _countSlider.value = _curCount / _maxPlayCount;
        _countSlider.numberOfSteps = _maxPlayCount;
    }

    public void UpdateCount()
    {
        _count.text = string.Format(TableManager.String(54409), _curCount);
    }

    public void UpdateCount(int count)
    {
        _sliderChangeLock = true;
        _curCount = count;
        // Uses the inverse mapping, where count 1 gives 0 and _maxPlayCount gives 1. When
        // _maxPlayCount is 1 the slider stays at its start.
        _countSlider.value = _maxPlayCount > 1 ? (_curCount - 1) / (float)(_maxPlayCount - 1) : 0f;
        _sliderChangeLock = false;
        UpdateCount();

        CheckConsume.refreshMultipleConsume(_curCount);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close")) {
            PopupManager.Instance.Close(gameObject);
        }
        else if (btn.gameObject.name.Equals("Minus")) {
            _sliderChangeLock = true;
            _curCount--;
            // The count never goes below 1.
            _curCount = Mathf.Max(1, _curCount);
            _countSlider.value = _maxPlayCount > 1 ? (_curCount - 1) / (float)(_maxPlayCount - 1) : 0f;
            _sliderChangeLock = false;
            UpdateCount();

            CheckConsume.refreshMultipleConsume(_curCount);
        }
        else if (btn.gameObject.name.Equals("Plus")) {
            _sliderChangeLock = true;
            NewEssenceUser user = _newEssenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
            if (null == user) {
                return;
            }

            _curCount++;
            int _makeCount = _designNewEssenceProduction._makeCount;
            // The count is capped at the runs left, computed from the current data.
            _curCount = Mathf.Min(_curCount, _makeCount - _newEssenceData._makeCount - user._remainCount);
            _countSlider.value = _maxPlayCount > 1 ? (_curCount - 1) / (float)(_maxPlayCount - 1) : 0f;
            _sliderChangeLock = false;
            UpdateCount();

            CheckConsume.refreshMultipleConsume(_curCount);
        }
        else if (btn.gameObject.name.Equals("OK")) {
            // Materials for the chosen count are checked first; a shortfall shows a message and
            // sends nothing.
            CheckConsume.eResult eResult = _checkConsumeSanctumAttend.check(_curCount);
            if (CheckConsume.eResult.result_Completed != eResult) {
                InstanceMsg.Instance.AddMsg(TableManager.String(53503), InstanceMsg.Position.Center);
                return;
            }

            var req = WebConnector.Instance.Add<WWWAttendNewEssence>();
            req._inputParam._worldId = Global.Instance._GameData._otherWorldID;
            req._inputParam._newEssenceIdx = _newEssenceData._idx;
            req._inputParam._newEssenceId = _newEssenceData._essenceId;
            req._inputParam._attendCount = _curCount;
            req.Req();
        }
    }
}
