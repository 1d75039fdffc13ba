using UnityEngine;

/// <summary>
/// Device settings kept in PlayerPrefs. Each option is stored under its type name; options that
/// exist once per slot or per id use a name built from the type name (e.g. "BattleBossCharList_3_0").
/// </summary>
public static class Option
{
	public enum OptionType
	{
		LowQuality,
		ScreenSleep,
		FullScreen,
		Boys,
		PushPubUpdate,
		PushSearchWorldComplete,
		PushFullReport,
		Read_Permission,
		ServicesPolicy,
		MarketReview,
		GameServiceID,
		GuestID,
		LastLoginID,
		LastLoginType,
		BeginnerMission,
		BeginnerMissionUserID,
		BattleBoost,
		BattleSkip_BossMonster,
		BattleSkip_Fortress,
		BattleCharList,
		BattleMonList,
		BattleLastCharList,
		BattleLastMonList,
		BattleBaseCharList,
		BattleBaseMonList,
		BattleBaseLastSlot,
		BattleBossCharList,
		BattleBossMonList,
		BattleBossLastSlot,
		BattlePvpAttackCharList,
		BattlePvpAttackMonList,
		BattlePvpAttackLastSlot,
		BattleDimensionCharList,
		BattleDimensionMonList,
		BattleDimensionFragmentCharList,
		BattleDimensionFragmentMonList,
		BattleDemensionCubeCharList,
		BattleDemensionEventCubeCharList,
		BattleTestChar1List,
		BattleTestMon1List,
		BattleTestChar2List,
		BattleTestMon2List,
		DimensionFragment,
		DimensionEventCube_Play,
		AuctionMainType,
		AuctionType,
		AuctionSubType,
		AuctionGrade,
		AlchemyWarning,
		ExpeditionAgainWarning,
		ExpeditionQuickWarning,
		FriendsFilterOrder,
		FriendsFilterDesc,
		GreetingFilter,
		CheckGreetingIntimacy,
		CatchMonsterFilter,
		CheckCatchMonsterIntimacy,
		DungeonOccupyCancelFilter,
		SupplierOccupyCancelFilter,
		CheckDungeonOccupyCancelFortress,
		CheckDungeonOccupyCancelSpecial,
		CheckCampReport,
		GuildAgitEditorMode,
	}

	/// <summary>
	/// The first four, from Korean, are the ones the option popup offers, in this order. KO and
	/// Korea are other names of Korean.
	/// </summary>
	public enum Language
	{
		Unknown = -1,
		Korean = 0,
		English = 1,
		Japanese = 2,
		Chinese = 3,
		KO = Korean,
		Korea = Korean,
	}

	/// <summary>
	/// Counters the tutorials keep on the device.
	/// </summary>
	public enum TutorialData
	{
		ReportCount,
	}

	const string LANGUAGE_KEY = "Language";

	public static int GetOption(OptionType type, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(type.ToString(), defaultValue);
	}

	public static string GetOption(OptionType type, string defaultValue)
	{
		return PlayerPrefs.GetString(type.ToString(), defaultValue);
	}

	public static short GetOption(OptionType type, short defaultValue)
	{
		return GetOption(type.ToString(), defaultValue);
	}

	public static string GetOption(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static short GetOption(string key, short defaultValue)
	{
		return (short)PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetOption(OptionType type, int value)
	{
		PlayerPrefs.SetInt(type.ToString(), value);
		PlayerPrefs.Save();
	}

	public static void SetOption(OptionType type, string value)
	{
		SetOption(type.ToString(), value);
	}

	public static void SetOption(OptionType type, short value)
	{
		SetOption(type.ToString(), value);
	}

	public static void SetOption(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	public static void SetOption(string key, short value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// One toggle per auction grade, e.g. "AuctionGrade_3".
	/// </summary>
	public static int GetOptionAuctionGrade(OptionType type, int grade, int defaultValue)
	{
		return PlayerPrefs.GetInt(string.Format("{0}_{1}", type, grade), defaultValue);
	}

	public static void SetOptionAuctionGrade(OptionType type, int grade, int value)
	{
		PlayerPrefs.SetInt(string.Format("{0}_{1}", type, grade), value);
		PlayerPrefs.Save();
	}

	public static int GetTutorialData(TutorialData data)
	{
		return PlayerPrefs.GetInt(data.ToString(), 0);
	}

	/// <summary>
	/// Counts one more occurrence.
	/// </summary>
	public static void SetTutorialData(TutorialData data)
	{
		PlayerPrefs.SetInt(data.ToString(), GetTutorialData(data) + 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Unknown until a language has been chosen.
	/// </summary>
	public static Language GetLanguage()
	{
		return (Language)PlayerPrefs.GetInt(LANGUAGE_KEY, (int)Language.Unknown);
	}

	public static void SetLanguage(Language language)
	{
		PlayerPrefs.SetInt(LANGUAGE_KEY, (int)language);
		PlayerPrefs.Save();
	}
}
