/*
 * Lets the player type a name, checks it, and sends it in one of three requests: receiving a
 * storage entry under that name, using an item with it, or a plain rename. _storage takes
 * precedence over _item, and when neither is set a plain rename is sent. InitPopup hooks up the
 * input's submit and change handlers and shows the close button only when the user already has a
 * name, so a first-time player cannot close the popup with it. ChangeSuccess logs completion,
 * resets the event scheduler and loads the World scene.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;

public class PopupNameInput : PopupBase
{
    UIInput _input;
    public Storage _storage;
    public Item _item;

	public PopupNameInput()
	{
	}

    public void InitPopup()
    {
        _input = transform.Find("Input").GetComponent<UIInput>();
        // Eight characters matches the upper length bound that ChangeName enforces.
        _input.characterLimit = 8;

        // Clearing before adding keeps repeated InitPopup calls from registering the handler
        // twice.
        _input.onSubmit.Clear();
        EventDelegate evt = new EventDelegate(this, "OnSubmit");
        _input.onSubmit.Add(evt);

        _input.onChange.Clear();
        evt = new EventDelegate(this, "OnChange");
        _input.onChange.Add(evt);

        if (Global.Instance._GameData._userName.Length == 0)
        {
            AnalyticsIntegration.Instance.LogFirstTimeExperience("nick_try");
        }
        else
        {
            transform.Find("Close").gameObject.SetActive(true);
        }
    }

    public void OnChange()
    {
    }

    public void OnSubmit()
    {
        // Strips newline sequences from the label text and writes the result to both the label and
        // the input value so the two stay in sync.
        if (_input.label.text.Contains(Environment.NewLine))
        {
            string labelText = _input.label.text;
            labelText = labelText.Replace(Environment.NewLine, string.Empty);
            _input.label.text = labelText;
            _input.value = labelText;
        }
    }


    /// <summary>
    /// Checks run in order: prohibited words, then a length of 2 to 8, then no whitespace and a
    /// match against the INPUTFILTER config pattern. The first failure shows its message and stops;
    /// for example, "ab cd" passes the length check but fails on the space.
    /// </summary>
    public void ChangeName(string name, UIButton reqButton)
    {
        if (TableManager.Instance.CheckProhibitedWords(name))
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54863));
            return;
        }

        if ((name.Length < 2) || (name.Length > 8))
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54864));
            return;
        }
        
        string expression = TableManager.GameConfig("INPUTFILTER");
        if ( (Regex.IsMatch(name, @"[\s]") == true) || (Regex.IsMatch(name, expression) == false) )
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54865));
            return;
        }

        // Only the storage and rename requests are given the pressed button; the item request is
        // sent without one.
        if (_storage != null)
        {
            WWWRecvStorage rreq = WebConnector.Instance.Add<WWWRecvStorage>();
            rreq._inputParam._listData.Add(_storage);
            rreq._inputParam._userName = name;
            rreq._reqButton = reqButton;
            rreq.Req();
        }
        else if (_item != null)
        {
            WWWUseItem req = WebConnector.Instance.Add<WWWUseItem>();
            req._inputParam._count = 1;
            req._inputParam._useItem = _item;
            req._inputParam._userName = name;

            req.Req();
        }
        else
        {
            WWWChangeName req = WebConnector.Instance.Add<WWWChangeName>();
            req._inputParam._userName = name;
            req._reqButton = reqButton;
            req.Req();
        }

                     
    }

    public void ChangeSuccess()
    {
        AnalyticsIntegration.Instance.LogFirstTimeExperience("nick_complete");

        eventScheduler.Instance.Init();
        SceneDirector.ChangeScene("World", SceneDirector.LoadingType.Normal);
    }

	public override void Message (UIButton btn) 
    {
        if (btn.name.Equals("OK"))
        {
            // Sends the label's text, which OnSubmit keeps free of newlines.
            ChangeName(_input.label.text , btn);
        }
        else if (btn.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
	}
}
