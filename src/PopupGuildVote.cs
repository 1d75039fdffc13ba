/*
 * Shows a guild master change vote: who proposed it, time left and vote counts, with one of two
 * button sets depending on whether the player has voted. Yes and No each send a vote request with
 * the clicked button attached, while OK and Close close the popup.
 */
using UnityEngine;

public class PopupGuildVote : PopupBase {

	bool _isVote = false;

	GetGuildVotePramOutPutData _voteData = new GetGuildVotePramOutPutData();

	public void InitPopup(GetGuildVotePramOutPutData voteData, bool isVote) {
		_voteData = voteData;
		_isVote = isVote;

		// AfterButton is shown once the player has voted, BeforeButton otherwise.
		if(_isVote) {
			transform.Find("Background").Find("BeforeButton").gameObject.SetActive(false);
			transform.Find("Background").Find("AfterButton").gameObject.SetActive(true);
		} else {
			transform.Find("Background").Find("BeforeButton").gameObject.SetActive(true);
			transform.Find("Background").Find("AfterButton").gameObject.SetActive(false);
		}
		
		UILabel _msgLabel = transform.Find("Msg").GetComponent<UILabel>();

		int _votingTime = int.Parse(TableManager.GameConfig("GUILD_VOTETIME"));
		// The current time is taken as UTC plus nine hours and compared with the proposer time
		// plus GUILD_VOTETIME seconds.
		System.DateTime _jpTime = System.DateTime.UtcNow.AddHours(9.0);
		System.TimeSpan ts = _voteData._proposerTime.AddSeconds(_votingTime) - _jpTime;
		string strOwnerTime = string.Empty;

		// From 60 minutes up, the remaining time rounds down to whole hours, and from 60 seconds
		// up to whole minutes. Below that, including when time has run out, it reads 1 minute; for
		// example, 90 minutes shows 1 hour and 30 seconds shows 1.
		if(60.0f <= ts.TotalMinutes) {
			strOwnerTime = string.Format(TableManager.String(62007), (int)ts.TotalHours);
		} else if(60.0f <= ts.TotalSeconds) {
			strOwnerTime = string.Format(TableManager.String(62008), (int)ts.TotalMinutes);
		} else {
			strOwnerTime = string.Format(TableManager.String(62008), 1);
		}
		string _msg = string.Empty;
		_msg += string.Format(TableManager.String(60557), _voteData._ownerUserName, _voteData._proposerUserName);
		_msg += "\n";
		_msg += string.Format(TableManager.String(60558));
		_msg += " ";
		_msg += string.Format(strOwnerTime);
		_msg += " ";
		_msg += string.Format(TableManager.String(60559), _voteData._voteCount, _voteData._memberCount);
		_msg += "\n";
		_msg += string.Format(TableManager.String(60560), _voteData._agreeCount, _voteData._agreeLimit);
		
		_msgLabel.text = _msg;
	}

	public override void Message(UIButton btn) {
        if (btn.gameObject.name.Equals("OK") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);

        }
		else if(btn.gameObject.name.Equals("Yes"))
		{
			WWWGuildVote _www = WebConnector.Instance.Add<WWWGuildVote>();
			_www._inputParam._type = (int)GuildVoteParamInput.eType.guildMasterChange;
			_www._inputParam._isAgree = true;
			_www._reqButton = btn;
			_www.Req();
		}
		
		// This is a separate if rather than an else-if, so No sends a disagree vote instead of
		// closing.
		if(btn.gameObject.name.Equals("No"))
		{
			WWWGuildVote _www = WebConnector.Instance.Add<WWWGuildVote>();
			_www._inputParam._type = (int)GuildVoteParamInput.eType.guildMasterChange;
			_www._inputParam._isAgree = false;
			_www._reqButton = btn;
            _www.Req();
		}
	}
}
