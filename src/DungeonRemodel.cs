/*
 * Lays out the remodel tech tree for one dungeon type and reports which dungeon the player
 * focuses. SetDungeonType fills each PositionN slot from the table, draws lines to reachable
 * dungeons in the next row, marks the current dungeon, and renames each slot to its dungeon ID.
 * SelectDungeon, FocusDungeon and ResetDungeon find slots by that ID, so SetDungeonType has to run
 * first. Focusing scrolls to the slot and passes the ID to the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DungeonRemodel : MonoBehaviour {
    #region delegator
    public delegate void RemodelSelect(int dungeonID);
    #endregion
   
    public int _dungeonType = 0; //현제 던젼 타입
    private RemodelSelect _callback;

    // 현재 선택된 던젼
    public int _curDungeonId = 0;
    private bool _isInformation = false;

    public Transform _prevSelectedDungeon = null;

    void Awake()
    {
        // Every child button's click goes to SelectDungeon, which reads the dungeon ID from the
        // button's name.
        SceneDirector.BuildButtonMessage(this.gameObject, this, "SelectDungeon");
    }

    public void SetDungeonType(int curDungeonID, int dungeonType, RemodelSelect callback, bool isInformation)
    {
        _curDungeonId = curDungeonID;
        _dungeonType = dungeonType;
        _callback = callback;
        _isInformation = isInformation;

        DesignDungeonTechTree techTree = TableManager.Instance.GetDungeonTechTree(_dungeonType);
        techTree.Normalize();

        UIButton button = null;
        UISprite icon = null;

        Transform pivot = null;
        DesignDungeon designDungeon = null;

        foreach (KeyValuePair<int, int> pair in techTree._positionList)
        {
            pivot = this.transform.Find("Position" + pair.Key);
            button = pivot.GetComponent<UIButton>();
            icon = pivot.GetComponent<UISprite>();

            // A position value of 0 marks an empty slot, which is hidden.
            if (pair.Value == 0)
            {
                pivot.gameObject.SetActive(false);
                continue;
            }

            designDungeon = TableManager.Instance.GetDungeon(pair.Value);
            designDungeon.SetDungeonIcon(icon, null);

            // 다음 선이 이어져 있는 지 체크한다.
            if (pair.Key <= 12)
            {
                // Finds the last slot in this slot's row of three, then checks the next row.
                // Example: key 4 gives ((4 - 1) / 3 + 1) * 3 = 6, so slots 7, 8 and 9 are checked;
                // key 12 needs keys 13 to 15 to exist.
                int readyIndex = pair.Key;

                readyIndex--;
                readyIndex = readyIndex / 3;
                readyIndex++;
                readyIndex *= 3;


                foreach (int value in designDungeon._canRemodelingDungeonIdList)
                {
                    // A line is shown only when the next slot holds a dungeon this one can be
                    // remodelled into.
                    if(techTree._positionList[readyIndex+1] > 0)
                    {
                        if (value == techTree._positionList[readyIndex + 1])
                        {
                            pivot.transform.Find("Line" + (readyIndex + 1)).gameObject.SetActive(true);
                        }
                    }
                

                    if (techTree._positionList[readyIndex + 2] > 0)
                    {
                        if (value == techTree._positionList[readyIndex + 2])
                        {
                            pivot.transform.Find("Line" + (readyIndex + 2)).gameObject.SetActive(true);
                        }
                    }

                    if (techTree._positionList[readyIndex + 3] > 0)
                    {
                        if (value == techTree._positionList[readyIndex + 3])
                        {
                            pivot.transform.Find("Line" + (readyIndex + 3)).gameObject.SetActive(true);
                        }
                    }

                    
                }


                
            }
            
            // Later lookups, and the int.Parse in SelectDungeon, depend on the slot being renamed
            // to its dungeon ID.
            pivot.gameObject.name = pair.Value.ToString();
            if (designDungeon._index == _curDungeonId)
            {
                // Outside information mode, NowType marks the current dungeon. The highlighted
                // slot is stored so SelectDungeon can clear it later.
                if( _isInformation == false )
                    pivot.Find("NowType").gameObject.SetActive(true);
                _prevSelectedDungeon = button.transform;
                _prevSelectedDungeon.Find("Img").gameObject.SetActive(true);
            }
        }

        // The first focus, including the callback with the current ID, runs 0.2 seconds later
        // rather than during setup.
        Invoke("FirstFocus", 0.2f);
    }

    private void FirstFocus()
    {
        FocusDungeon(_curDungeonId);
    }

    public void SelectDungeon(UIButton btn)
    {
        // A null button means ID 0. No slot is found to scroll to, the callback still gets 0, and
        // the highlight is cleared.
        int dungeonID = (null == btn) ? 0 : int.Parse(btn.gameObject.name);
        FocusDungeon(dungeonID);

        if (null != _prevSelectedDungeon)
            _prevSelectedDungeon.Find("Img").gameObject.SetActive(false);

        if (null != btn)
        {
            _prevSelectedDungeon = btn.transform;
            _prevSelectedDungeon.Find("Img").gameObject.SetActive(true);
        }
        else
        {
            _prevSelectedDungeon = null;
        }
    }

    public void FocusDungeon(int dungeonID)
    {
        // 스코롤 뷰 이동
        Transform pivot = this.transform.Find(dungeonID.ToString());
        if( pivot != null )
        {
            UIScrollView scrollView = gameObject.GetComponentInParent<UIScrollView>();
            Util.MoveScrollView(scrollView, pivot, false, true);
        }

        // The callback runs even when no slot matched the ID.
        if( _callback != null )
            _callback(dungeonID);
    }

    public void ResetDungeon()
    {
        DesignDungeonTechTree techTree = TableManager.Instance.GetDungeonTechTree(_dungeonType);
        techTree.Normalize();

        Transform pivot = null;
        DesignDungeon designDungeon = null;

        foreach (KeyValuePair<int, int> pair in techTree._positionList)
        {
            // The slot is looked up by its renamed ID, and a value of 0 is skipped before the slot
            // is used.
            pivot = this.transform.Find(pair.Value.ToString());

            if (pair.Value == 0)
                continue;

            designDungeon = TableManager.Instance.GetDungeon(pair.Value);

            if ( _isInformation == false && designDungeon._index == _curDungeonId)
                pivot.Find("NowType").gameObject.SetActive(true);
            else
                pivot.Find("NowType").gameObject.SetActive(false);
        }
    }
}
