using UnityEngine;

public class PopupLock : PopupBase 
{
    float _autoCloseTime = 0;

    public PopupLock() : base()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Zero or less means no auto-close; the popup then stays until closed elsewhere.
        if(_autoCloseTime > 0)
        {
            _autoCloseTime -= Time.deltaTime;

            // Closes on the frame the timer reaches zero or below; it is reset to 0 so ClosePopup runs
            // only once.
            if(_autoCloseTime <= 0)
            {
                _autoCloseTime = 0;
                ClosePopup();
            }
        }
    }

    public void InitPopup(float autoCloseTime = 0.2f)
    {
        _autoCloseTime = autoCloseTime;
    }

    void ClosePopup()
    {
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
    }
}
