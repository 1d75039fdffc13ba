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

	// DesignCharacterGacha._saleType: paid with gold, cash, or cash for ten draws.
	public enum CharacterGachaSaleTypeClassification
	{
		GOLD = 1,
		CASH = 2,
		TENCASH = 3,
	}

	// Gem item ids (200 + the gem's currency number): red, green, white.
	public enum ItemType
	{
		REDGEM = 201,
		GREENGEM = 202,
		WHITEGEM = 203,
	}

	// Skill slots shown on a character: the standard slots from 1 up to the special slot 5.
	public enum CharacterSkillSlot
	{
		STANDARD2 = 1,
		SPECIAL = 5,
	}

	// Gacha result _chanceUpState: above CHANCEUP the result is a chance-up pick.
	public enum ChanceUpState
	{
		CHANCEUP = 2,
	}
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
