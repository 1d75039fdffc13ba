/*
 * Reply to the friends list call, plus the Friends record that the other friend replies reuse.
 * Friends, sent requests and received requests each come with a parallel leader-info list. Friends
 * keeps its times as strings and parses them on every property read.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;

// OutputParam
public class GetFriendsListParamOutput : WWWParamOutput
{
	public List<Friends>				_list			= new List<Friends>();
	public List<LeaderInfo>				_leaderList		= new List<LeaderInfo>();
	public List<Friends>				_reqlist		= new List<Friends>();
	public List<LeaderInfo>				_reqleaderList	= new List<LeaderInfo>();
	public List<Friends>				_recvlist		= new List<Friends>();
	public List<LeaderInfo>				_recvleaderList	= new List<LeaderInfo>();
}

[System.Serializable]
public class Friends
{
	public long			_idx;
	public int			_ownerUserId;	
	public int			_otherUserId;

	public string		_strCreateTime			= "2100-01-01 00:00:00";
	/// <summary>
	/// Parsed again on each access. A string that Convert.ToDateTime cannot read throws
	/// FormatException here, not during JSON load.
	/// </summary>
	public DateTime		_createTime				{ get { return   Convert.ToDateTime(_strCreateTime); } }

	public string		_strDeleteTime			= "2100-01-01 00:00:00";
	public DateTime		_deleteTime				{ get { return   Convert.ToDateTime(_strDeleteTime); } }

    public int          _titleId;
}
