/*
 * Base behaviour for one event page inside the event-list popup. Subclasses override AttachPrefab
 * and init. SetEventObj stores the object, index and current language before it calls init, so
 * init can rely on them. On shows the page and marks its event read, and GetCompEvent finds a page
 * through the open popup.
 */
using UnityEngine;


public class CompEvent : MonoBehaviour {
    protected int _eventIdx = 0;
    protected GameObject _eventObj;
    protected Option.Language _language;


    public virtual void AttachPrefab(int eventIdx)
    {
    }

    protected void SetEventObj( GameObject eventObj, int eventIdx)
    {
        _eventObj = eventObj;
        _eventIdx = eventIdx;
        _language = Option.GetLanguage();

        init();
    }

    /// <summary>
    /// The event manager is queried on every access, so the result follows the current index and
    /// may be null.
    /// </summary>
    public EventList _eventList
    {
        get
        {
            return Global.Instance._eventManager.GetEvent(_eventIdx);
        }
    }

    protected virtual void init()
    {

    }

    public virtual void On()
    {
        gameObject.SetActive(true);

        if (_eventList != null)
            _eventList.SetRead();
    }

    public virtual void Off()
    {
        gameObject.SetActive(false);
    }

    public virtual void ClosePopup()
    {
        PopupManager.Instance.Close(PopupManager.PopupType.EventList, Define.PopupAnimation.Close);
    }

    public static CompEvent GetCompEvent(int eventIdx)
    {
        CompEvent eventObj = null;
        PopupEventList popup = PopupManager.Instance.GetPopupScript<PopupEventList>(PopupManager.PopupType.EventList);
        if( null != popup )
        {
            eventObj = popup.GetCompEvent(eventIdx);
        }

        return eventObj;
    }
}
