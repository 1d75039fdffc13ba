using System.Collections.Generic;

/// <summary>
/// 스킬 이펙트 테이블
/// </summary>
public class DesignSkillEffect
{
	/// <summary>
	/// Bullet is 10, leaving a gap after the screen positions. The value comes from the table.
	/// </summary>
	public enum Position
	{
		Self = 0,		// 대상의 중앙에 생성 
		Screen,			// 게임화면
		Screen_Self,	// 게임화면(대상에게서 나옴)
		Bullet = 10,	// 투사체
	}

	/// <summary>
	/// The values are implicit, from 0 to 3, so reordering changes what stored rows mean.
	/// </summary>
	public enum EffectTimming
	{
		SkillUse,	// 스킬 사용시
		Attack,		// 공격시
		Time,		// 시간이 되면
		Resist,		// 레지스트
	}

	// _colorEffect: tint of the hit unit, in the order of the bleed, poison, frame and darkness effects.
	public enum ColorEffectType
	{
		Red = 1,
		Poison = 2,
		Ice = 3,
		Darkness = 4,
	}

	// First value of an eSkillEffectX fight function record: what the record changes on the spine.
	public enum SpineValueType
	{
		RunTimeScale = 1,
	}

	/// <summary>
	/// 인덱스
	/// </summary>
	public int _id;
	/// <summary>
	/// 이펙트가 있는 폴더
	/// </summary>
	public string _effectFolder;
	/// <summary>
	/// 이펙트 파일명
	/// </summary>
	public string _effectName;
	/// <summary>
	/// 이펙트가 화면에 표시될 시기
	/// </summary>
	public EffectTimming _effectTimming;
	/// <summary>
	/// 이펙트 위치
	/// </summary>
	public Position _position;
	/// <summary>
	/// 이펙트 색상 번호
	/// </summary>
	public int _colorEffect;
	/// <summary>
	/// 몬스터랑 보스 크기에 비례해서 Scale를 키워준다.
	/// </summary>
	public bool _isScale;
	/// <summary>
	/// 사운드 폴더
	/// </summary>
	public string _soundFolder;
	/// <summary>
	/// 사운드 파일명
	/// </summary>
	public string _soundName;
	/// <summary>
	/// 대상에게 적용되어 있으면 이펙트가 표시되지 않는 스킬 이펙트 인덱스 목록
	/// </summary>
	public List<int> _ignoreOtherEffect = new List<int>();
}
