/*
 * Builds a scrollable list of the active event buff groups. Each group gets a header with a
 * localized name, a remaining-time label and a grid of its buffs. InitPopup either sends a
 * WWWGetEventBuff request or draws at once from what the event buff manager already holds.
 * UpdateInfo does the drawing and clears the scroll view first, so it can be called again. Awake
 * loads the group prefab, so it must run before UpdateInfo.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Coroutine = System.Collections.IEnumerator;

public class PopupHotTimeList : PopupBase
{
    /// <summary>
    /// Group template loaded in Awake. Its "ListItem" child is the template that each buff row is
    /// cloned from.
    /// </summary>
    GameObject _prefabBuffGroup = null;
    UIScrollView _scrollView = null;

    public PopupHotTimeList()
    {

    }

    void Awake()
    {
        _prefabBuffGroup = ResManager.GetObject("Prefab/Object/", "Prefab_HotTimeListItem");
        _scrollView = this.transform.Find("ScrollView").GetComponent<UIScrollView>();
    }

    public void InitPopup()
    {
        // When the manager's check with 10 returns true, a request is sent and nothing is drawn
        // here. Otherwise the groups already held are drawn immediately.
        if(Global.Instance._eventBuffManager.CheckLastGettingTime(10))
        {
            WWWGetEventBuff api = WebConnector.Instance.Add<WWWGetEventBuff>();
            api.Req();
        }
        else
        {
            UpdateInfo();
        }
    }

    public void UpdateInfo()
    {
        // Removes everything from the previous draw, so repeated calls do not stack groups on top
        // of each other.
        Util.RemoveChild(_scrollView.transform, true);

        int yPos = 0;

        //EventBuffManager에서 현재 활성화 되어있는 Event를 가지고옴
        List<EventBuffGroup> EventBuffGroupList = Global.Instance._eventBuffManager.GetClientBuffGroupList(true);
        // With no active groups there is nothing to show, so the popup closes itself instead of
        // staying open and empty.
        if( EventBuffGroupList.Count < 1 )
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
            return;
        }

        //테이블 UI부른다
        for( int i = 0; i < EventBuffGroupList.Count; i++ )
        {
            EventBuffGroup eventBuffGroup = EventBuffGroupList[i];
            if( eventBuffGroup == null )
                continue;
            // Groups without buffs are skipped entirely and take up no vertical space.
            if(eventBuffGroup._clientBuffList.Count < 1)
                continue;

            GameObject groupObj = NGUITools.AddChild(_scrollView.gameObject, _prefabBuffGroup);
            groupObj.transform.localPosition += new Vector3( 0f, -yPos, 0f );

            UILabel name = groupObj.transform.Find("NameLabel").GetComponent<UILabel>();
            UILabel time = groupObj.transform.Find("TimeLabel").GetComponent<UILabel>();
            UISprite bg = groupObj.transform.Find("BG").GetComponent<UISprite>();
            UIGrid grid = groupObj.transform.Find("BuffGrid").GetComponent<UIGrid>();

            //이벤트 이름 초기화
            Option.Language language = Option.GetLanguage();
            switch( language )
            {
                case Option.Language.Korean:
                    name.text = eventBuffGroup._name;
                    break;
                case Option.Language.Japanese:
                    name.text = eventBuffGroup._name_jpn;
                    break;
                case Option.Language.English:
                    name.text = eventBuffGroup._name_eng;
                    break;
                case Option.Language.Chinese:
                    name.text = eventBuffGroup._name_chn;
                    break;
                default:
                    name.text = eventBuffGroup._name;
                    break;
            }

            // The current UTC time is moved forward nine hours and compared with _endTime. Each
            // branch truncates to the largest whole unit: 1 day 20 hours left shows 1 day, and 59
            // minutes shows 59 minutes. Under one minute, including an end time already past that
            // makes left negative, shows string 100507 with no number.
            System.DateTime now = System.DateTime.UtcNow.AddHours( 9 );
            TimeSpan left = eventBuffGroup._endTime - now;
            if( left.TotalDays >= 1 )
                time.text = string.Format( TableManager.String( 100504 ), (int)Math.Truncate( left.TotalDays ) );
            else if( left.TotalHours >= 1 )
                time.text = string.Format( TableManager.String( 100505 ), (int)Math.Truncate( left.TotalHours ) );
            else if( left.TotalMinutes >= 1 )
                time.text = string.Format( TableManager.String( 100506 ), (int)Math.Truncate( left.TotalMinutes ) );
            else
                time.text = string.Format( TableManager.String( 100507 ) );

            //ListItem
            GameObject listObj = groupObj.transform.Find("ListItem").gameObject;

            int itemCount = 0;

            //order 값 순으로 정렬한다
            eventBuffGroup._clientBuffList.Sort(delegate (EventBuff a, EventBuff b)
            {
                return b._orderNumber.CompareTo(a._orderNumber);
            });

            for( int j = 0; j < eventBuffGroup._clientBuffList.Count; j++ )
            {
                EventBuff list = eventBuffGroup._clientBuffList[j];
                if( list == null )
                    continue;

                // Counts only non-null buffs, and only this count sizes the background below.
                itemCount++;
                

                GameObject obj = NGUITools.AddChild(grid.gameObject, listObj);
                UISprite icon = obj.transform.Find("Icon").GetComponent<UISprite>();
                UILabel buffName = obj.transform.Find( "BuffLabel" ).GetComponent<UILabel>();
                
                //Icon의 스프라이트명과 리스트의 타입이랑 매칭되어있어서, 대응되게 초기화한다
                icon.spriteName = ((int)list._type).ToString();

                switch( language )
                {
                    case Option.Language.Korean:
                        buffName.text = list._name;
                        break;
                    case Option.Language.Japanese:
                        buffName.text = list._name_jpn;
                        break;
                    case Option.Language.English:
                        buffName.text = list._name_eng;
                        break;
                    case Option.Language.Chinese:
                        buffName.text = list._name_chn;
                        break;
                    default:
                        buffName.text = list._name;
                        break;
                }

                // Each clone is switched on explicitly, so it shows even when the template row
                // inside the group prefab is hidden.
                obj.gameObject.SetActive(true);
            }


            // A group with 3 buffs gets a 150-high background and moves yPos on by 230, so the
            // next group starts 230 lower. A group whose buffs are all null still gets a header,
            // but its background has zero height.
            bg.height = 50 * itemCount;
           
           
            yPos += bg.height + 80;
            
            grid.Reposition();
        }

        // Runs only after every group is placed, so the view starts at the top of the new content.
        _scrollView.ResetPosition();
    }

    public override void Message( UIButton btn )
    {
        if( btn.gameObject.name.Equals( "No" ) || btn.gameObject.name.Equals( "Close" ) )
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
    }
}
