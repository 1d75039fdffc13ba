/*
 * A tab in the event list: it labels itself from localized event data, shows a "New" marker, and
 * on selection builds the matching CompEvent view under _viewForm, then turns it on and off. The
 * view is created only on first selection and reused afterwards.
 */
using UnityEngine;

public class CompEventTab : MonoBehaviour
{
    CompEvent _compEvent = null;

    EventList _eventData;

    public Transform _viewForm;

    Option.Language _language;
    
    public EventList GetEventData()
    {
        return _eventData;
    }

    public CompEvent GetCompEvent()
    {
        return _compEvent;
    }

    /// <summary>
    /// Renames this tab's GameObject to the event index, and AttachEventObj gives the view object
    /// the same name.
    /// </summary>
    public void initTab(EventList eventData)
    {
        _eventData = eventData;

        UILabel label = transform.Find("Label").GetComponent<UILabel>();
        name = string.Format("{0}", eventData._eventIdx);

        _language = Option.GetLanguage();
        if (_language == Option.Language.KO)
        {
            label.text = eventData._tabName;
        }
        else if (_language == Option.Language.Japanese)
        {
            label.text = eventData._tabNameJpn;
        }
        else if (_language == Option.Language.English)
        {
            label.text = eventData._tabNameEng;
        }
        else if (_language == Option.Language.Chinese)
        {
            label.text = eventData._tabNameChn;
        }
        else
        {
            label.text = eventData._tabName;
        }

        // Turns the two-character sequence backslash-n in table text into a real line break.
        label.text = label.text.Replace("\\n", "\n");

        SetNewMark();
        SetTabState(false);
    }

    public void SetNewMark()
    {
        Transform newMark = this.transform.Find("New");
        // The marker's state comes from the event manager, so calling this again after the manager
        // changes refreshes it.
        bool isNew = Global.Instance._eventManager.CheckNew(_eventData._eventIdx);

        newMark.gameObject.SetActive(isNew);
    }

    /// <summary>
    /// Marks the tab as selected or not; deselecting calls Off only when a view was already built.
    /// </summary>
    public void SetTabState(bool isState)
    {
        this.transform.Find("Select").gameObject.SetActive(isState);
        if (isState)
        {
            // Built lazily on first selection. An event type with no view returns null here, and
            // is then skipped.
            if (null == _compEvent)
            {
                _compEvent = AttachEventObj();
            }
            if (null != _compEvent)
                _compEvent.On();
        }
        else
        {
            if (null != _compEvent)
                _compEvent.Off();
        }
    }

    public CompEvent AttachEventObj()
    {
        CompEvent compEvent = null;
        if (_eventData == null)
        {
            return compEvent;
        }

        // The child object is created before the type check, and is removed again for types with
        // no view.
        GameObject instance = NGUITools.AddChild(_viewForm.gameObject);
        instance.name = string.Format("{0}", _eventData._eventIdx);

        // Both access types share one view class; mission, RandomBox and unlisted types leave
        // compEvent null.
        switch (_eventData._eventType)
        {
            case EventList.eventType.login:
                compEvent = instance.AddComponent<CompEventLogin>();
                break;
            case EventList.eventType.mission:
                break;
            case EventList.eventType.RandomBox:
                break;
            case EventList.eventType.honor:
                compEvent = instance.AddComponent<CompEventHonor>();
                break;
            case EventList.eventType.Banner:
                compEvent = instance.AddComponent<CompEventBanner>();
                break;
            case EventList.eventType.access:
            case EventList.eventType.accessKeep:
                compEvent = instance.AddComponent<CompEventAccess>();
                break;
        }
        if (null != compEvent)
        {
            // AttachPrefab runs only after the component has been added, and it can close the
            // popup itself when the event is missing.
            compEvent.AttachPrefab(_eventData._eventIdx);
        }
        else
        {
            Destroy(instance);
        }
        return compEvent;
    }
}
