/*
 * Holds one scenario line: its group and tab, type, world and intimacy values, step, text
 * placement, how the character is shown (position, scale, spine and image names, skin, prefab),
 * screen and skip flags, reward, and a list of condition values.
 */
using System.Collections.Generic;

using UnityEngine;

public class DesignScenario
{
	/// <summary>
	/// None is 0, so a Type field left at its default reads as None.
	/// </summary>
	public enum Type
	{
		None = 0,
		MonsterDefense,
		MonsterBattle,
		ChangeIntimacy,
		WorldOpen,
		MonsterFind,
		DungeonFind,
	}

	public enum DescLocation
	{
		None	= 0,
		Top,	
		Center,
		Bottom,
	}

	// 캐릭터 출력 위치
	public enum CharacterPosition
	{
		/// <summary>
		/// Starts at 1, unlike the other enums here, so a default 0 matches no named position.
		/// </summary>
		Left	= 1,
		Right	= 2,
		Nothing = 3,
		BossRight = 4, 
		MonsterRight = 5, 	// 몬스터를 오른쪽에 등장
		MonsterLeft = 6,	// 몬스터를 왼쪽에 등장
	}

	public int _group;
	public int _tabGroupID;
	public int _tabGroupOrder;
	public int _tabName;
	public Type _type;
	public int _worldNumber;
	public int _intimacyValue;
	public int _step;
	public DescLocation _descLocation;
	public int _languageID;
	public CharacterPosition _characterPosition;
	public float _characterScale;
	public string _spineFolder;
	public string _spineData;
	public string _spineAnimation;
	public string _characterImage;
	public string _animation;
	public string _characterSkin;
	public string _prefab;
	public bool _isBackground;
	public bool _isTouchScreen;
	public bool _isSkip;
	public int _rewardID;
	public int _rewardValue;
	public int _name;
	public bool _openReplay;
	public List<int> _conditionList = new List<int>();
}
