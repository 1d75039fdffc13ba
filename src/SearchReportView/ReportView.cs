using UnityEngine;

namespace SearchReportView
{
    /// <summary>
    /// One page of the search report popup: its tab (_tap, with "On"/"Off" looks) and its root.
    /// On shows the page and marks the tab chosen; Off the reverse; Refresh fills the page.
    /// </summary>
    public abstract class ReportView : MonoBehaviour
    {
        public string _name;
        public Transform _tap;
        protected Transform _root;
        protected PopupBase _parentForm;

        public virtual void Init(string name, Transform tap, Transform root, PopupBase parentForm)
        {
            _name = name;
            _tap = tap;
            _root = root;
            _parentForm = parentForm;
        }

        public abstract void Refresh();

        public void On()
        {
            SetState(true);
        }

        public void Off()
        {
            SetState(false);
        }

        void SetState(bool isOn)
        {
            _root.gameObject.SetActive(isOn);

            Transform on = _tap.Find("On");
            if (on != null)
                on.gameObject.SetActive(isOn);

            Transform off = _tap.Find("Off");
            if (off != null)
                off.gameObject.SetActive(!isOn);
        }
    }
}
