/*
 * Keeps the on/off state of up to six toggle buttons under a root transform and mirrors it onto
 * child objects; slot 0 is an All button and slots 1 to 5 are the rest. Inititalize must run
 * first: it finds each slot's root child and that child's On and Off objects. UpdateState then
 * shows On for selected slots and Off for the others. Set(int, bool) applies a click in radio or
 * multi-select mode, and Set(byte) and Get convert the selection to and from a bit mask in which
 * 0x1 means All.
 */
using UnityEngine;

public class ButtonGroup {
    /// <summary>
    /// Child names come from these enum names after the first underscore: NAME_All finds All,
    /// NAME_3 finds 3, and TYPE_On finds On.
    /// </summary>
    private enum eName { NAME_All = 0, NAME_1, NAME_2, NAME_3, NAME_4, NAME_5, NAME_LAST };
    private enum eType { TYPE_On = 0, TYPE_Off, TYPE_MAX };
    private bool _initialize = false;
    private Transform _root = null;
    private int _count = (int)eName.NAME_LAST;
    private bool _isRadio = false;
    private bool _isDefaultAll = false;
    private bool _isOtherSetAll = false;
    /// <summary>
    /// Selected flag per slot. In multi-select mode, Set keeps index 0 (All) exclusive of the
    /// numbered slots.
    /// </summary>
    private bool[]       _setList = new bool[(int)eName.NAME_LAST];
    private GameObject[,] _objList = new GameObject[(int)eName.NAME_LAST, (int)eType.TYPE_MAX];

    /// <summary>
    /// Does nothing, silently, if already initialised, if root is null, if root has fewer than
    /// count children, or if count exceeds six. Starts with only All selected when isDefaultAll is
    /// set, otherwise with only slot 1.
    /// </summary>
    public void       Inititalize(Transform root, int count, bool isRadio, bool isDefaultAll, bool isOtherSetAll, bool isUpdateState = false) {
        if (true == _initialize)
            return;

        if (null == root)
            return;

        if (root.childCount < count)
            return;

        if ((int)eName.NAME_LAST < count)
            return;

        _root = root;
        _count = count;
        _isRadio = isRadio;
        _isDefaultAll = isDefaultAll;
        _isOtherSetAll = isOtherSetAll;

        Transform nameTransfrom = null;
        Transform typeTransfrom = null;
        for (int i = 0; i < _count; ++i) {
            if (_isDefaultAll)
                _setList[i] = (i == (int)eName.NAME_All);
            else
                _setList[i] = (i == (int)eName.NAME_1);

            _objList[i, (int)eType.TYPE_On] = null;
            _objList[i, (int)eType.TYPE_Off] = null;

            string name = ((eName)System.Enum.ToObject(typeof(eName), i)).ToString();
            string str = name.Substring(name.IndexOf('_') + 1);
            nameTransfrom = _root.Find(str);
            // A slot with no matching child keeps null On and Off objects, which UpdateState
            // skips.
            if (null == nameTransfrom)
                continue;

            name = eType.TYPE_On.ToString();
            str = name.Substring(name.IndexOf('_') + 1);
            typeTransfrom = nameTransfrom.Find(str);
            if (null != typeTransfrom)
                _objList[i, (int)eType.TYPE_On] = typeTransfrom.gameObject;

            name = eType.TYPE_Off.ToString();
            str = name.Substring(name.IndexOf('_') + 1);
            typeTransfrom = nameTransfrom.Find(str);
            if (null != typeTransfrom)
                _objList[i, (int)eType.TYPE_Off] = typeTransfrom.gameObject;
        }

        // Activates the root itself; slot states are applied only when isUpdateState is set or
        // UpdateState is called later.
        if (false == _root.gameObject.activeSelf)
            _root.gameObject.SetActive(true);

        _initialize = true;

        if (isUpdateState)
            UpdateState();
    }

    public void       UpdateState() {
        if (false == _initialize)
            return;

        for (int i = 0; i < _count; ++i) {
            if (null != _objList[i, (int)eType.TYPE_On])
                _objList[i, (int)eType.TYPE_On].SetActive(_setList[i]);

            if (null != _objList[i, (int)eType.TYPE_Off])
                _objList[i, (int)eType.TYPE_Off].SetActive(!_setList[i]);
        }
    }

    /// <summary>
    /// In radio mode the clicked slot becomes the only one selected and isOn is ignored. Otherwise
    /// a click on slot 1 or above clears All, and the selection falls back to All alone when no
    /// numbered slot remains on, when All itself is on, or, with _isOtherSetAll, when every
    /// numbered slot is on. For example, count 4 with slots 1 and 2 on and slot 3 clicked on
    /// collapses to All.
    /// </summary>
    public void       Set(int slot, bool isOn) {
        if (0 > slot || (int)eName.NAME_LAST <= slot)
            return;

        if (_isRadio) {
            for (int i = 0; i < _count; ++i)
                _setList[i] = (i == slot);
        } else {
            _setList[slot] = isOn;

            if (0 < slot)
                _setList[(int)eName.NAME_All] = false;

            bool isSelectNone = true; ;
            for (int i = (int)eName.NAME_1; i < _count; ++i) {
                if (_setList[i]) {
                    isSelectNone = false;
                    break;
                }
            }

            if (!isSelectNone && _isOtherSetAll) {
                isSelectNone = true;
                for (int i = (int)eName.NAME_1; i < _count; ++i) {
                    if (!_setList[i]) {
                        isSelectNone = false;
                        break;
                    }
                }
            }

            if (isSelectNone || _setList[(int)eName.NAME_All]) {
                for (int i = 0; i < _count; ++i)
                    _setList[i] = (i == (int)eName.NAME_All);
            }
        }

        UpdateState();
    }

    /// <summary>
    /// Mask 0x1 selects All only. Any other mask clears All and turns on each numbered slot i whose
    /// bit i + 1 is set, as Util.isBit counts bits; a mask of 0 leaves nothing selected.
    /// </summary>
    public void       Set(byte bySetList = 0x1, bool isUpdateState = true) {
        if (0x1 == bySetList) {
            for (int i = 0; i < _count; ++i)
                _setList[i] = (i == (int)eName.NAME_All);
        }
        else {
            _setList[(int)eName.NAME_All] = false;

            for (int i = (int)eName.NAME_1; i < _count; ++i)
                _setList[i] = Util.isBit(bySetList, i + 1);
        }

        if (isUpdateState)
            UpdateState();
    }

    /// <summary>
    /// Inverse of Set(byte): All alone gives 0x1; otherwise each selected slot i sets bit i + 1
    /// through Util.setBit, and nothing selected gives 0.
    /// </summary>
    public byte       Get() {
        byte bySetList = 0x0;

        if (_setList[(int)eName.NAME_All])
            bySetList = 0x1;
        else {
            for (int i = (int)eName.NAME_1; i < _count; ++i) {
                if (_setList[i])
                    bySetList = Util.setBit(bySetList, i + 1);
            }
        }

        return bySetList;
    }
}
