/// <summary>
/// Sound ids. The part before "___" names the kind (BGM, SE; SE_BGOff is an effect that silences
/// the music while it plays) and the part after is the clip's file name under Sound/BGM/ or
/// Sound/SE/.
/// </summary>
public enum Sound
{
	None,
	BGM___BG_Intro,
	BGM___BG_Lobby,
	BGM___BG_Battle,
	BGM___BG_20_Combat_epic_LOOP_BossBattle,
	BGM___BG_19_Combat_close_LOOP_Tower,
	BGM___BG_Barren_Boss_LOOP_Cube,
	BGM___BG_10_Pretty_Cave_FULL_Fragment,
	SE_BGOff___Battle_Win,
	SE_BGOff___Battle_Lose,
	SE___Battle_AttackBow,
	SE___Battle_AttackMelee,
	SE___Battle_AttackTanker,
	SE___Battle_Attacked,
	SE___Boss_Alarm,
	SE___QuickExpedition,
	SE___UI_PopupOpen,
	SE___UI_PopupClose,
	SE___UI_Report,
	SE___UI_Reward,
}
