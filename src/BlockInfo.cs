using UnityEngine;
using System;

public class Define
{
	public enum PopupAnimation
	{
		None,
		Open,
		Close,
		Max
	}
	/// <summary>
	/// 1280x720 is a 16:9 layout.
	/// </summary>
	public const int SCREEN_WIDTH = 1280;
	public const int SCREEN_HEIGHT = 720;
	public const int USER_NAME_LENGTH = 8;
	public const int USER_CODE_LENGTH = 8;
}

[System.Serializable]
public class BlockInfo
{
	public enum eType
	{
		/// <summary>
		/// First member, so an unset _type reads as NONE.
		/// </summary>
		NONE,

		SERVER_MAINTERNANCE,
		INVALID_CLIENT_FOCED_VERSION,
		INVALID_XML_VERSION,
		INVALID_CLIENT_MAJOR_VERSION,
		INVALID_CLIENT_MIDDLE_VERSION,
		INVALID_CLIENT_MINOR_VERSION,
		USER_BLOCK,
		USER_KICK,

		/// <summary>
		/// Count of entries, not a real block reason.
		/// </summary>
		SIZE
	};

	public eType _type;
	public string _reason;
	public string _dueDate;
}
