/// <summary>
/// Constants of the battle skill rules.
/// </summary>
public static class SkillConsts
{
	/// <summary>
	/// Attack kind of a unit; a basic (physical) attack goes through the defence formula.
	/// </summary>
	public enum SKILL_ATTACK_TYPE
	{
		BASIC_ATTACK = 1,
	}

	/// <summary>
	/// Skill condition passed to GetSkill: ADD_NOT_EXIST takes only skills without a condition.
	/// </summary>
	public enum SKILL_ADD_INDEX
	{
		ADD_NOT_EXIST = 0,
	}
}
