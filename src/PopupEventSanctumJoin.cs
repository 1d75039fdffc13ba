/*
 * Lets the player choose how many attempts to join an event sanctum with, then sends the attend
 * request. InitPopupWithEventEssence reads the sanctum and its design row, computes the attempt
 * limit and wires the slider. The slider, the Minus and Plus buttons and UpdateCount(int) all
 * change _curCount and refresh the label and the material cost. OK checks the material cost for
 * that count before queueing the request. UpdateSlider recomputes the limit and closes the popup
 * when no attempts remain.
 */
using UnityEngine;

public class PopupEventSanctumJoin : PopupBase
{
    /// <summary>
    /// Chosen attempt count, kept between 1 and the remaining limit.
    /// </summary>
    private int _curCount = 1;
    /// <summary>
    /// Attempts left: the design total minus attempts made minus the user's pending ones.
    /// </summary>
    private int _maxPlayCount = 0;

    UILabel _count;
    UISlider _countSlider;
    /// <summary>
    /// Set while code itself moves the slider, so ChangeCountSlider ignores the resulting onChange.
    /// </summary>
    bool _sliderChangeLock = false;

    private long _sanctumIdx = 0;
    private NewEssenceData _newEssenceData;

    CheckConsumeSanctumAttend _checkConsumeSanctumAttend;
    private int _makeCount;

    private bool _isInviteSanctum = false;

    public void InitPopupWithEventEssence(long sanctumIdx)
    {
        _sanctumIdx = sanctumIdx;
        _newEssenceData = Global.Instance.GetInventory().GetEventEssence(_sanctumIdx);
        if (_newEssenceData == null)
        {
            return;
        }

        // Here Completed also counts as invite, unlike the character popup, which checks only
        // Occupied.
        _isInviteSanctum = _newEssenceData._essenceState == (int)ProtocolUtil.InviteEventEssenceState.Completed ||
                            _newEssenceData._essenceState == (int)ProtocolUtil.InviteEventEssenceState.Occupied;

        if (_isInviteSanctum)
        {
            DesignEventEssenceInvite inviteSanctum = TableManager.Instance.getEventEssenceInvite(_newEssenceData._essenceId);
            _makeCount = inviteSanctum._makeCount;
        }
        else
        {
            DesignEventEssenceProduction productionSanctum = TableManager.Instance.getEventEssenceProduction(_newEssenceData._essenceId);
            _makeCount = productionSanctum._makeCount;
        }

        NewEssenceUser user = _newEssenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
        if (user == null )
        {
            return;
        }
        _curCount = 1;
        // Example: a design total of 10, with 3 already made and 2 pending for this user, gives 5.
        _maxPlayCount = _makeCount - _newEssenceData._makeCount - user._remainCount;

        _checkConsumeSanctumAttend = transform.Find("Resource").Find("ItemIconPosition").GetComponentInChildren<CheckConsumeSanctumAttend>();
        _checkConsumeSanctumAttend.init(_newEssenceData._materialItemType, _newEssenceData._materialItemValue, this);

        _count = transform.Find("Count").Find("Label").GetComponent<UILabel>();

        _countSlider = transform.Find("Count").Find("Slider").GetComponent<UISlider>();
        // 일단 코스트는 1만 소모한다고 가정하자.
        _countSlider.value = _curCount / _maxPlayCount;
        _countSlider.numberOfSteps = _maxPlayCount;

        _countSlider.onChange.Clear();
        // Earlier handlers are cleared first, so initialising again does not register
        // ChangeCountSlider twice.
        EventDelegate del = new EventDelegate();
        del.Set(this, "ChangeCountSlider");
        _countSlider.onChange.Add(del);

        UpdateCount();
    }

    void ChangeCountSlider()
    {
        if (_sliderChangeLock)
        {
            return;
        }

        NewEssenceUser user = _newEssenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
        if (user == null)
        {
            return;
        }

        // Maps slider position to a count: limit 5 at value 0.5 gives 2 + 1 = 3, which is then
        // clamped between 1 and the remaining limit.
        _curCount = (int)(_maxPlayCount * _countSlider.value) + 1;
        _curCount = Mathf.Max(1, _curCount);
        _curCount = Mathf.Min(_curCount, _makeCount - _newEssenceData._makeCount - user._remainCount);
        
        UpdateCount();
        CheckConsume.refreshMultipleConsume(_curCount);
    }

    public void UpdateSlider()
    {
        // Refetches the sanctum data, then reads the user entry from the refetched data.
        _newEssenceData = Global.Instance.GetInventory().GetEventEssence(_sanctumIdx);

        NewEssenceUser user = _newEssenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
        if (user == null)
        {
            return;
        }

        _curCount = 1;

        _maxPlayCount = _makeCount - _newEssenceData._makeCount - user._remainCount;
        // With no attempts left the popup closes instead of updating the slider.
        if (0 >= _maxPlayCount)
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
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
        // Slider position = (count - 1) / (max - 1); with max 1 the slider stays at its start.
        _countSlider.value = _maxPlayCount > 1 ? (_curCount - 1) / (float)(_maxPlayCount - 1) : 0f;
        _sliderChangeLock = false;

        UpdateCount();
        CheckConsume.refreshMultipleConsume(_curCount);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Minus"))
        {
            // Minus never goes below 1, and the slider follows the same position mapping as
            // UpdateCount(int).
            _sliderChangeLock = true;
            _curCount--;
            _curCount = Mathf.Max(1, _curCount);
            _countSlider.value = _maxPlayCount > 1 ? (_curCount - 1) / (float)(_maxPlayCount - 1) : 0f;
            _sliderChangeLock = false;

            UpdateCount();
            CheckConsume.refreshMultipleConsume(_curCount);
        }
        else if (btn.gameObject.name.Equals("Plus"))
        {
            _sliderChangeLock = true;

            NewEssenceUser user = _newEssenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
            if (user == null)
            {
                return;
            }

            _curCount++;
            _curCount = Mathf.Min(_curCount, _makeCount - _newEssenceData._makeCount - user._remainCount);
            _countSlider.value = _maxPlayCount > 1 ? (_curCount - 1) / (float)(_maxPlayCount - 1) : 0f;
            _sliderChangeLock = false;

            UpdateCount();
            CheckConsume.refreshMultipleConsume(_curCount);
        }
        else if (btn.gameObject.name.Equals("OK"))
        {
            // The material check uses the chosen count; any result other than completed shows a
            // message and sends nothing.
            CheckConsume.eResult normal = _checkConsumeSanctumAttend.check(_curCount);
            if (normal != CheckConsume.eResult.result_Completed)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53503), InstanceMsg.Position.Center, 1.0f);
                return;
            }

            WWWAttendEventEssence www = WebConnector.Instance.Add<WWWAttendEventEssence>();
            www._inputParam._eventEssenceIdx = _newEssenceData._idx;
            www._inputParam._eventEssenceId = _newEssenceData._essenceId;
            www._inputParam._attendCount = _curCount;

            www.Req();
        }
    }
}
