/*
 * Lets the player choose which item grades the auction search shows, with an "all" toggle kept in
 * step with the individual grades. The resulting flag array is returned to the auction popup on
 * OK. InitPopup loads the incoming flags, and UpdateList flips one flag, reconciles the all flag
 * and redraws every button.
 */
using UnityEngine;

public class PopupAuctionGrade : PopupBase
{
    public enum eGrade
    {
        all = 0,
        normal,
        high,
        special,
        rare,
        legend,
        immortal,
        myth,

        max,
    }

    UISprite[] _btnSprite = new UISprite[(int)eGrade.max];
    UIButton[] _btn = new UIButton[(int)eGrade.max];
    UILabel[] _btnLabel = new UILabel[(int)eGrade.max];
    /// <summary>
    /// One flag per eGrade value; index 0 is the all flag.
    /// </summary>
    bool[] _toggle = new bool[(int)eGrade.max];

    public PopupAuctionGrade()
    {
    }

    public void InitPopup(bool[] toggle)
    {
        for (int i = 0; i < (int)eGrade.max; i++)
        {
            _btnSprite[i] = transform.Find("Filter1").Find("Button" + (i + 1).ToString()).GetComponent<UISprite>();
            _btn[i] = _btnSprite[i].GetComponent<UIButton>();
            _btnLabel[i] = _btnSprite[i].transform.Find("StaticLabel").GetComponent<UILabel>();
            // Flags are stored inverted because UpdateList flips whatever it touches. The calls
            // below flip each flag back to its incoming value while drawing the buttons. The array
            // passed in needs at least eGrade.max entries.
            _toggle[i] = !toggle[i];
        }

        bool issAllSelect = true;
        for (int i = 0; i < (int)eGrade.max; i++)
        {
            if (toggle[i] == false)
            {
                issAllSelect = false;
                break;
            }
        }

        // When all is requested, its flag is set false first, so the single UpdateList call flips
        // it to true and turns on every grade.
        if (toggle[0] == true
            || issAllSelect == true)
        {
            _toggle[0] = false;
            UpdateList(eGrade.all);
        }
        else
        {
            for (int i = 1; i < (int)eGrade.max; i++)
            {
                UpdateList((eGrade)System.Enum.Parse(typeof(eGrade), i.ToString()));
            }
        }
    }

    /// <summary>
    /// 메시지.
    /// </summary>
    /// <param name="btn"></param>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close") == true)
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        else if (btn.gameObject.name.Equals("OK") == true)
        {
            GameObject obj = PopupManager.Instance.GetPopup(PopupManager.PopupType.Auction);
            if (null != obj)
            {
                PopupAuction auction = obj.GetComponent<PopupAuction>();
                auction.UpdateGrade(_toggle);
            }
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Substring(0, 6).Equals("Button") == true)
        {
            // For example, "Button3" gives 3, minus 1 is 2, which is high.
            string str = btn.gameObject.name.Substring(6);
            int nGrade = int.Parse(str);
            nGrade--;
            eGrade grade = (eGrade)System.Enum.Parse(typeof(eGrade), nGrade.ToString());
            UpdateList(grade);
        }
    }

    /// <summary>
    /// 리스트 갱신.
    /// </summary>
    /// <param name="grade"></param>
    public void UpdateList(eGrade grade)
    {
        if (grade == eGrade.all)
        {
            // Toggling all copies its new state to every grade, so it turns every grade on or
            // every grade off.
            _toggle[0] = !_toggle[0];
            for (int i = 1; i < (int)eGrade.max; i++)
                _toggle[i] = _toggle[0];
        }
        else 
        {
            _toggle[(int)grade] = !_toggle[(int)grade];
        }


        bool bToggleAllCheck = true;
        //전체가 체크된상태인지
        for (int i = 1; i < (int)eGrade.max; i++)
        {
            if (_toggle[i] == false)
            {
                bToggleAllCheck = false;
                break;
            }
        }


        // bSelect is true when any grade is off, the opposite of bToggleAllCheck.
        bool bSelect = false;
        for (int i = 1; i < (int)eGrade.max; i++)
        {
            if (_toggle[i] == false)
            {
                bSelect = true;
                break;
            }
        }

        // Keeps the all flag in step: it turns on once every grade is on and off as soon as one
        // grade is off. For example, with everything on, clicking rare clears rare and then all.
        if (_toggle[0] == false
            && bToggleAllCheck == true)
        {
            _toggle[0] = true;
        }
        else if (_toggle[0] == true
            && bSelect == true)
        {
            _toggle[0] = false;
        }

        // Buttons that are on are blue with a white label; buttons that are off are gray with a
        // lighter gray label.
        for (int i = 0; i < (int)eGrade.max; i++)
        {
            if (_toggle[i])
            {
                _btnSprite[i].spriteName = "bigbt01-blue";
                _btn[i].normalSprite = "bigbt01-blue";
                _btnLabel[i].color = new Color(1, 1, 1, 1);
            }
            else
            {
                _btnSprite[i].spriteName = "bigbt01-gray";
                _btn[i].normalSprite = "bigbt01-gray";
                _btnLabel[i].color = new Color(180.0f / 255.0f, 180.0f / 255.0f, 180.0f / 255.0f, 1);
            }
        }
    }
}
