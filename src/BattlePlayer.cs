/*
 * Holds one side of a battle: its identity and point totals, the battle objects it fields, its
 * extra skill ids and the reward it earns. initialize stores the passed values and drops extra
 * skills that are not valid for the battle type. It then calls objectsInitialize, which builds a
 * defender's objects from design tables and initializes and positions every object in the list.
 * Last, initialize records the starting HP total and decides whether the side can fight. After the
 * battle, getHonorPoint, the static getRankPoint and getExpeditionTicket fill _battleReward; they
 * read the opponent through _enemyPlayer, so initialize must have linked the two sides first.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// 전투 플레이어 데이터
/// </summary>
[System.Serializable]
public class BattlePlayer
{
	/// <summary>
	/// Public Variable Type 는 서버에서 직렬화 시켜주도록 한다
	/// </summary>

	/// <summary>
	/// 유저아이디
	/// </summary>
	public int _userId;
	
	/// <summary>
	/// 타이틀(기간제) 아이디. PVP 일때만 사용
	/// </summary>
	public int _titleId;
		
	/// <summary>
	/// 이름 
	/// </summary>
	public string _name;
	
	/// <summary>
	/// 합계 HP
	/// </summary>
	public decimal _totalMaxHp;

	/// <summary>
	/// 승리 여부
	/// 0: 패배, 1: 승리
	/// </summary>
	public byte _win;

	/// <summary>
	/// PVP
	/// </summary>
	public int _curHonorPoint;
	public int _maxHonorPoint;

	public int _curIndustryPoint;
	public int _maxIndustryPoint;

	/// <summary>
	/// initialize does not assign this; CalcBattleReward reads it for both sides when computing
	/// rank points.
	/// </summary>
	public int _curRankPoint;
	
	public byte _maxSlot;

	/// <summary>
	/// Non-Serialized 는 Server에서 별도로 보낼 필요가 없다.
	/// </summary>
	[NonSerialized]
	public BattlePlayer _enemyPlayer;

	/// <summary>
	/// instance of battle
	/// </summary>
	[NonSerialized]
	public Battle _battle;
	
	/// <summary>
	/// 전투 오브젝트 데이터
	/// </summary>
	[NonSerialized]
	public List<BattleObject>	_battleObjectList = new List<BattleObject>();

	/// <summary>
	/// Each side starts with its own empty reward, which getHonorPoint, getExpeditionTicket and the
	/// caller of getRankPoint write into.
	/// </summary>
	[NonSerialized]
	public BattleReward 		_battleReward = new BattleReward();
	
	/// <summary>
	/// Extra skill ids for this side. Entries present before initialize are filtered by battle type
	/// there. Ids that objectsInitialize appends for defenders are added after that filter and are
	/// not filtered.
	/// </summary>
	[NonSerialized]
	public List<int> _additionSkillList = new List<int>();
	
	public BattlePlayer()
	{
	}
		
	/// <summary>
	/// 초기화
	/// </summary>
	/// <returns></returns>
	public bool initialize(Battle.BattleType battleType, byte playerSlot, int player, string playerName, int HonorPoint, int maxHonorPoint, int industryPoint, int maxIndustryPoint,
	                       BattlePlayer enemyPlayer, long param1, long param2, long param3)
	{
		// _name must be stored before objectsInitialize runs, because the Battle_Occupy_Essence
		// defender branch compares it with "Essence".
		_name = playerName;
		
		_userId 	= player;
		_curHonorPoint = HonorPoint;
		_maxHonorPoint = maxHonorPoint;
		_curIndustryPoint = industryPoint;
		_maxIndustryPoint = maxIndustryPoint;

		// Set here so that the reward methods can later reach the opponent's points and objects.
		_enemyPlayer = enemyPlayer;

		// Buff Skill 체크
		List<int> newSkillList = new List<int>();
		
		// Keeps only skills whose level-1 design entry exists and accepts this battle type. For
		// example, ids [10, 20, 30], where 20 has no entry and 30 rejects the type, leave [10].
		// The kept ids go into a new list and replace the old contents afterwards, so no entry is
		// removed while the loop is still indexing.
		for (int i = 0; i < _additionSkillList.Count; i++)
		{
			int SkillIndex = _additionSkillList[i];

			DesignSkill skill = TableManager.Instance.GetLevel1Skill (SkillIndex);
			if (skill != null)
			{
				if (skill.IsValidBattleType ((byte)battleType))
				{
					newSkillList.Add (SkillIndex);
				}
			}
		}
		_additionSkillList.Clear ();
		_additionSkillList.AddRange (newSkillList);
		
		// 전투 오브젝트 초기화
		objectsInitialize(battleType, playerSlot, player, param1, param2);
		
		// Computed after objectsInitialize, so it covers the objects built and initialized there;
		// summons are excluded and negative HP counts as zero.
		_totalMaxHp = getTotalHp();

		// 이벤트자원 몬스터 처리
		if (battleType == Battle.BattleType.Battle_Expedition)
		{
			// An expedition defender receives only buff skills and no battle objects from
			// objectsInitialize, so it returns success before the emptiness checks below would
			// reject it.
			if (playerSlot == 2)
			{
				return true;
			}
		}
			
		// PVP and Occupy_Essence sides are exempt. For every other type, a side with no objects or
		// with a starting HP total below 1 makes initialize return false.
		if (battleType != Battle.BattleType.Battle_PVP	&&
			battleType != Battle.BattleType.Battle_Occupy_Essence)
		{
			if (_battleObjectList.Count < 1)
			{
				return false;
			}
				
			if (_totalMaxHp < 1)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// 진영별 전투 오브젝트 초기화
	/// </summary>
	private void objectsInitialize(Battle.BattleType battleType, byte playerSlot, int ownerId, long param1, long param2)
	{
		// 플레이어 구분
		if (playerSlot == 1)	// 1이면 공격
		{
			// Slot 1 never creates objects here. Its only work is rescaling objects already in
			// _battleObjectList for dimension-cube battles, so the caller must fill the list
			// before calling initialize.
			switch(battleType)
			{
			case Battle.BattleType.Battle_DimensionCube:
				// The config string is parsed as a decimal, and a parsed 0 is replaced by 1.0 so
				// objects are never scaled to zero. decimal.Parse throws on a non-numeric value.
				decimal enemyCubeSizeRatio = decimal.Parse(TableManager.Instance.GetGameConfig("DIMENSIONCUBESIZERATIO_USER"));
				if (enemyCubeSizeRatio == 0.0m) enemyCubeSizeRatio = 1.0m;
				
				for (int i = 0; i < _battleObjectList.Count; i++)
				{
					var bo = _battleObjectList[i];
					bo._data._sizeRatio = enemyCubeSizeRatio;
				}
				break;
			} 
		}
		else if (playerSlot == 2) // 2이면 수비
		{
			// Defender objects are built from design tables keyed by ownerId, whose meaning
			// depends on the battle type. Each branch returns early when its table row is missing,
			// and that return also skips the object initialization and positioning at the end of
			// this method.
			switch(battleType)
			{
				case Battle.BattleType.Battle_Catch_Monster:
				{
					DesignMonster designMonster = TableManager.Instance.GetMonster( ownerId );
					if(designMonster == null)
					{
						return;
					}
					
					// The monster's capture-battle skills become extra skills for this side.
					for( int i = 0; i < designMonster._captureBattleSkillList.Count; ++i )
					{
						_additionSkillList.Add( designMonster._captureBattleSkillList[i] );
					}
					
					// Main
					BattleObject bo_main = new BattleObject();
					
					Monster m_main = new Monster();
					// Enchant and skill levels are copied only when they are positive; otherwise
					// the new Monster keeps its defaults. The same skill level goes to all five
					// skill slots.
					if( 0 < designMonster._enchantLevel )
					{
						m_main._enchantLevel = designMonster._enchantLevel;
					}
					
					if( 0 < designMonster._skillLevel )
					{
						m_main._skill1EnchantLevel = designMonster._skillLevel;
						m_main._skill2EnchantLevel = designMonster._skillLevel;
						m_main._skill3EnchantLevel = designMonster._skillLevel;
						m_main._skill4EnchantLevel = designMonster._skillLevel;
						m_main._skill5EnchantLevel = designMonster._skillLevel;
					}
					
					bo_main._data = m_main;
					bo_main._data._designId = designMonster._index;
					
					_battleObjectList.Add( bo_main );
					
					// Friend
					for( int i = 0; i < designMonster._friendMonsterList.Count; ++i )
					{
						// Each friend uses its own design id but takes its enchant and skill
						// levels from the main monster's row, not from dm. Friend ids with no row
						// are skipped.
						int id = designMonster._friendMonsterList[i];
						
						DesignMonster dm = TableManager.Instance.GetMonster( id );
						if(dm == null)
						{
							continue;
						}
						
						BattleObject bo = new BattleObject();
						
						Monster m = new Monster();
						if( 0 < designMonster._enchantLevel )
						{
							m._enchantLevel = designMonster._enchantLevel;
						}
						
						if( 0 < designMonster._skillLevel )
						{
							m._skill1EnchantLevel = designMonster._skillLevel;
							m._skill2EnchantLevel = designMonster._skillLevel;
							m._skill3EnchantLevel = designMonster._skillLevel;
							m._skill4EnchantLevel = designMonster._skillLevel;
							m._skill5EnchantLevel = designMonster._skillLevel;
						}
						
						bo._data = m;
						bo._data._designId = dm._index;
						
						_battleObjectList.Add( bo );
					}
					break;
				}
				case Battle.BattleType.Battle_Occupy_Dungeon:
				{
					// PVE
					DesignDungeon designDungeon = TableManager.Instance.GetDungeon( ownerId );
					if(designDungeon == null)
					{
						return;
					}
					
					// Fills at most five defenders. Slot i uses list entry i when it exists and id
					// 0 otherwise, and a lookup that returns null leaves the slot empty, so a list
					// of 3 ids yields at most 3 objects.
					for( int i = 0; i < 5; ++i )
					{
						DesignMonster dm = null;
						dm = TableManager.Instance.GetMonster( designDungeon._defaultMonsterList.Count > i ? designDungeon._defaultMonsterList[i] : 0 );
						if(dm == null) continue;	//0개인 경우 있음
						BattleObject bo = new BattleObject();
						Monster m = new Monster();
						
						if( 0 < dm._enchantLevel )
						{
							m._enchantLevel = dm._enchantLevel;
						}
						
						if( 0 < dm._skillLevel )
						{
							m._skill1EnchantLevel = dm._skillLevel;
							m._skill2EnchantLevel = dm._skillLevel;
							m._skill3EnchantLevel = dm._skillLevel;
							m._skill4EnchantLevel = dm._skillLevel;
							m._skill5EnchantLevel = dm._skillLevel;
						}
						
						bo._data = m;
						bo._data._designId = dm._index;
						
						_battleObjectList.Add( bo );
					}
					break;
				}
				case Battle.BattleType.Battle_Occupy_EventEssence:
				{
					// Same five-slot build as the dungeon branch, but it reads the invite row's
					// defense monster list.
					DesignEventEssenceInvite designDungeon = TableManager.Instance.getEventEssenceInvite( ownerId );
					if(designDungeon == null)
					{
						return;
					}
					
					for( int i = 0; i < 5; ++i )
					{
						DesignMonster dm = null;
						dm = TableManager.Instance.GetMonster( designDungeon._defenseMonsterList.Count > i ? designDungeon._defenseMonsterList[i] : 0 );
						if(dm == null) continue;
						BattleObject bo = new BattleObject();
						Monster m = new Monster();
						
						if( 0 < dm._enchantLevel )
						{
							m._enchantLevel = dm._enchantLevel;
						}
						
						if( 0 < dm._skillLevel )
						{
							m._skill1EnchantLevel = dm._skillLevel;
							m._skill2EnchantLevel = dm._skillLevel;
							m._skill3EnchantLevel = dm._skillLevel;
							m._skill4EnchantLevel = dm._skillLevel;
							m._skill5EnchantLevel = dm._skillLevel;
						}
						
						bo._data = m;
						bo._data._designId = dm._index;
						
						_battleObjectList.Add( bo );
					}
					break;
				}
				case Battle.BattleType.Battle_Open_Region:
				{
					DesignWorld designWorld = TableManager.Instance.GetWorld( ownerId );
					if(designWorld == null)
					{
						return;
					}
					
					// The world's buff skills are appended as extra skills for this side.
					for (int ii = 0; ii < designWorld._buffSkillList.Count; ++ii)
					{
						_additionSkillList.Add (designWorld._buffSkillList[ii]);
					}
					
					// Five-slot build like the dungeon branch, but the defenders keep the Monster
					// defaults; no enchant or skill levels are copied.
					for(int i = 0; i < 5; ++i)
					{
						DesignMonster dm = null;

						if (i == 0) dm = TableManager.Instance.GetMonster( designWorld._defenseMonsterList.Count > 0 ? designWorld._defenseMonsterList[0] : 0 );
						else if (i == 1) dm = TableManager.Instance.GetMonster( designWorld._defenseMonsterList.Count > 1 ? designWorld._defenseMonsterList[1] : 0 );
						else if (i == 2) dm = TableManager.Instance.GetMonster( designWorld._defenseMonsterList.Count > 2 ? designWorld._defenseMonsterList[2] : 0 );
						else if (i == 3) dm = TableManager.Instance.GetMonster( designWorld._defenseMonsterList.Count > 3 ? designWorld._defenseMonsterList[3] : 0 );
						else if (i == 4) dm = TableManager.Instance.GetMonster( designWorld._defenseMonsterList.Count > 4 ? designWorld._defenseMonsterList[4] : 0 );
						if(dm == null) continue;
						BattleObject bo = new BattleObject();
						Monster m = new Monster();
						
						bo._data = m;
						bo._data._designId = dm._index;
						
						_battleObjectList.Add( bo );
					}
					break;
				}
				case Battle.BattleType.Battle_NewBossMonster:
				{
					DesignMonster designMonster = TableManager.Instance.GetMonster( ownerId );
					if(designMonster == null)
					{
						return;
					}
					
					// Builds a single defender from the monster row, with default levels.
					BattleObject bo = new BattleObject();
					
					Monster m = new Monster();
					
					bo._data = m;
					bo._data._designId = designMonster._index;
					
					_battleObjectList.Add( bo );
					
					break;
				}
				case Battle.BattleType.Battle_Expedition:
				{
					// 원정
					DesignDungeon designDungeon = TableManager.Instance.GetDungeon( ownerId );
					if(designDungeon == null)
					{
						return;
					}
					
					{
						// Expedition defenders receive only the dungeon's buff skills and no
						// battle objects, which is why initialize returns true for this case
						// early.
						for( int i = 0; i < designDungeon._buffSkillList.Count; ++i )
						{
							int skillIndex = designDungeon._buffSkillList[i];
							
							_additionSkillList.Add( skillIndex );
						}
						
						break;
					}
				}
				case Battle.BattleType.Battle_Occupy_Essence:
				{
					// Defenders are built only when this side's name is "Essence". Every entry of
					// the defense list is used, with no five-slot cap, and ids without a monster
					// row are skipped.
					if (_name.Equals("Essence"))
					{
						DesignEssenceProduction designEssenceProduction = TableManager.Instance.getEssenceProduction( ownerId );

						for(int i = 0; i < designEssenceProduction._defenseMonsterList.Count; ++i)
						{
							int monsterId = designEssenceProduction._defenseMonsterList[i];
							
							DesignMonster designMonster = TableManager.Instance.GetMonster( monsterId );
							if(designMonster == null)
							{
								continue;
							}
							
							BattleObject bo = new BattleObject();
							
							Monster m = new Monster();
							
							bo._data = m;
							bo._data._designId = designMonster._index;
							
							_battleObjectList.Add( bo );
						}
					}
					
					break;
				}
				case Battle.BattleType.Battle_DimensionTower:
				{
					DesignDimension designDungeon = TableManager.Instance.GetDimension( ownerId );
					if(designDungeon == null)
					{
						return;
					}

					// The dimension's defense skills are appended as a whole. The monster build
					// below follows the five-slot pattern and copies positive levels.
					if (0 < designDungeon._defenseSkillID.Count)
					{
						{
							_additionSkillList.AddRange(designDungeon._defenseSkillID);
						}
					}
					
					for(int i = 0; i < 5; ++i)
					{
						DesignMonster dm = null;

						if (i == 0) dm = TableManager.Instance.GetMonster( designDungeon._monsterList.Count > 0 ? designDungeon._monsterList[0] : 0 );
						else if (i == 1) dm = TableManager.Instance.GetMonster( designDungeon._monsterList.Count > 1 ? designDungeon._monsterList[1] : 0 );
						else if (i == 2) dm = TableManager.Instance.GetMonster( designDungeon._monsterList.Count > 2 ? designDungeon._monsterList[2] : 0 );
						else if (i == 3) dm = TableManager.Instance.GetMonster( designDungeon._monsterList.Count > 3 ? designDungeon._monsterList[3] : 0 );
						else if (i == 4) dm = TableManager.Instance.GetMonster( designDungeon._monsterList.Count > 4 ? designDungeon._monsterList[4] : 0 );
						if(dm == null) continue;
						BattleObject bo = new BattleObject();

						Monster m = new Monster();

						if( 0 < dm._enchantLevel )
						{
							m._enchantLevel = dm._enchantLevel;
						}
						
						if( 0 < dm._skillLevel )
						{
							m._skill1EnchantLevel = dm._skillLevel;
							m._skill2EnchantLevel = dm._skillLevel;
							m._skill3EnchantLevel = dm._skillLevel;
							m._skill4EnchantLevel = dm._skillLevel;
							m._skill5EnchantLevel = dm._skillLevel;
						}
						
						bo._data = m;
						bo._data._designId = dm._index;
						
						_battleObjectList.Add( bo );
					}

					break;
				}
				case Battle.BattleType.Battle_DimensionFragment:
				{
					DesignFragment designDungeon = TableManager.Instance.GetFragment( ownerId );
					if(designDungeon == null)
					{
						return;
					}
					
					// Same as the dimension-tower branch, but it reads the fragment row's defense
					// skills and monster list.
					if (0 < designDungeon._defenseSkillID.Count)
					{
						{
							_additionSkillList.AddRange(designDungeon._defenseSkillID);
						}
					}
					
					for(int i = 0; i < 5; ++i)
					{
						DesignMonster dm = null;
						
						if (i == 0) dm = TableManager.Instance.GetMonster( designDungeon._monsterList.Count > 0 ? designDungeon._monsterList[0] : 0 );
						else if (i == 1) dm = TableManager.Instance.GetMonster( designDungeon._monsterList.Count > 1 ? designDungeon._monsterList[1] : 0 );
						else if (i == 2) dm = TableManager.Instance.GetMonster( designDungeon._monsterList.Count > 2 ? designDungeon._monsterList[2] : 0 );
						else if (i == 3) dm = TableManager.Instance.GetMonster( designDungeon._monsterList.Count > 3 ? designDungeon._monsterList[3] : 0 );
						else if (i == 4) dm = TableManager.Instance.GetMonster( designDungeon._monsterList.Count > 4 ? designDungeon._monsterList[4] : 0 );
						if(dm == null) continue;
						BattleObject bo = new BattleObject();
						
						Monster m = new Monster();
						
						if( 0 < dm._enchantLevel )
						{
							m._enchantLevel = dm._enchantLevel;
						}
						
						if( 0 < dm._skillLevel )
						{
							m._skill1EnchantLevel = dm._skillLevel;
							m._skill2EnchantLevel = dm._skillLevel;
							m._skill3EnchantLevel = dm._skillLevel;
							m._skill4EnchantLevel = dm._skillLevel;
							m._skill5EnchantLevel = dm._skillLevel;
						}
						
						bo._data = m;
						bo._data._designId = dm._index;
						
						_battleObjectList.Add( bo );
					}
					break;
				}
				case Battle.BattleType.Battle_DimensionCube:
				{
					DesignMonster designMonster = null;
					// Looks up a regular cube first and falls back to an event cube row with the
					// same ownerId.
					DesignCube cube = TableManager.Instance.GetCube(ownerId);
					if (cube != null)
					{
						designMonster = TableManager.Instance.GetMonster( cube._monsterID );
					}
					else
					{
						DesignEventCube eventCube = TableManager.Instance.GetEventCube(ownerId);
						designMonster = TableManager.Instance.GetMonster( eventCube._monsterID );
					}
					
					if(designMonster == null)
					{
						return;
					}
					
					BattleObject bo = new BattleObject();
					
					Monster m = new Monster();
					
					bo._data = m;
					bo._data._designId = designMonster._index;

					// Defender cubes use the ENEMY size ratio, while slot 1 objects use the USER
					// ratio; a parsed 0 again becomes 1.0.
					decimal enemyCubeSizeRatio = decimal.Parse(TableManager.Instance.GetGameConfig("DIMENSIONCUBESIZERATIO_ENEMY"));
					if (enemyCubeSizeRatio == 0.0m) enemyCubeSizeRatio = 1.0m;

					m._sizeRatio = enemyCubeSizeRatio;
					
					_battleObjectList.Add( bo );
					
					break;
				}
				case Battle.BattleType.Battle_CoercionCancelOccupyDungeon:
				{
					// Built the same way as the Battle_Occupy_Dungeon branch, from the dungeon's
					// default monster list.
					DesignDungeon designDungeon = TableManager.Instance.GetDungeon( ownerId );
					if(designDungeon == null)
					{
						return;
					}
					
					for(int i = 0; i < 5; ++i)
					{
						DesignMonster dm = null;
						dm = TableManager.Instance.GetMonster( designDungeon._defaultMonsterList.Count > i ? designDungeon._defaultMonsterList[i] : 0 );
						if(dm == null) continue;	//0개인 경우 있음
						BattleObject bo = new BattleObject();
						Monster m = new Monster();
						
						if( 0 < dm._enchantLevel )
						{
							m._enchantLevel = dm._enchantLevel;
						}
						
						if( 0 < dm._skillLevel )
						{
							m._skill1EnchantLevel = dm._skillLevel;
							m._skill2EnchantLevel = dm._skillLevel;
							m._skill3EnchantLevel = dm._skillLevel;
							m._skill4EnchantLevel = dm._skillLevel;
							m._skill5EnchantLevel = dm._skillLevel;
						}
						
						bo._data = m;
						bo._data._designId = dm._index;
						
						_battleObjectList.Add( bo );
					}
					break;
				}
                case Battle.BattleType.Battle_Other_Open_Region:
                    {
                        DesignOtherWorldTile designOtherWorldTile = TableManager.Instance.getOtherWorldTile(ownerId);
                        if (designOtherWorldTile == null)
                        {
                            return;
                        }

                        for (int i = 0; i < 5; ++i)
                        {
                            DesignMonster designMonster = null;
                            if (i == 0) designMonster = TableManager.Instance.GetMonster(designOtherWorldTile._defenseMonsterList.Count > 0 ? designOtherWorldTile._defenseMonsterList[0] : 0);
                            else if (i == 1) designMonster = TableManager.Instance.GetMonster(designOtherWorldTile._defenseMonsterList.Count > 1 ? designOtherWorldTile._defenseMonsterList[1] : 0);
                            else if (i == 2) designMonster = TableManager.Instance.GetMonster(designOtherWorldTile._defenseMonsterList.Count > 2 ? designOtherWorldTile._defenseMonsterList[2] : 0);
                            else if (i == 3) designMonster = TableManager.Instance.GetMonster(designOtherWorldTile._defenseMonsterList.Count > 3 ? designOtherWorldTile._defenseMonsterList[3] : 0);
                            else if (i == 4) designMonster = TableManager.Instance.GetMonster(designOtherWorldTile._defenseMonsterList.Count > 4 ? designOtherWorldTile._defenseMonsterList[4] : 0);
                            if (designMonster == null) continue;
                            BattleObject bo = new BattleObject();
                            Monster m = new Monster();
                            // The enchant level is copied whatever its value, unlike the branches
                            // that copy only positive levels, and skill levels stay at the Monster
                            // defaults.
                            m._enchantLevel = designMonster._enchantLevel;
                            bo._data = m;
                            bo._data._designId = designMonster._index;
                            _battleObjectList.Add(bo);
                        }
                        break;
                    }
                // Fortress battles add no defender objects here, so the list holds only what the
                // caller placed in it before initialize.
                case Battle.BattleType.Battle_Other_Fortress:
                    {
                        break;
                    }
                case Battle.BattleType.Battle_Other_Fortress_Boss:
                    {
                        break;
                    }
			}
		}

		// size is read once. Every object is initialized with this side before the sort, so
		// BattleObjectSort.SortByStartPosition sees initialized objects. Positions are then
		// assigned in sorted order.
		int size = _battleObjectList.Count;
		byte bindex = 0;
		for (int ii = 0; ii < size; ++ii)
		{
			BattleObject bo = _battleObjectList[ii];
			
			bo.initialize(battleType, this);

			bindex++;
		}

		BattleObjectSort.SortByStartPosition (_battleObjectList);
		
		bindex = 0;
		for (int ii = 0; ii < size; ++ii)
		{
			BattleObject bo = _battleObjectList[ii];
			
			// bindex is the object's index in the sorted list. With 3 objects, the calls receive
			// indices 0, 1 and 2, each with size 3.
			bo.initializePosition(this, playerSlot, bindex, size);
			
			bindex++;
		}
	}

	/// <summary>
	/// 죽지 않은 유닛들의 총합체력바
	/// </summary>
	/// <returns>The total hp.</returns>
	public decimal getTotalHp()
	{
		// Sums the current HP of non-summon objects and counts negative HP as 0. For example,
		// objects at 100 and -20 plus a summon at 50 give 100. An empty list gives 0.
		decimal totalHp = 0;

		for (int i = 0; i < _battleObjectList.Count; ++i)
		{
			BattleObject bo = _battleObjectList[i];

			if (bo._isSummon) continue;
			
			totalHp += Math.Max (0.0m, bo._curHp);
		}
		
		return totalHp;
	}
	
	/// <summary>
	/// 죽은 캐릭터 수 체크
	/// </summary>
	/// <param name="time"></param>
	/// <returns>죽은 캐릭터의 수</returns>
	public byte checkDeathCount(decimal time)
	{
		// An object counts as dead only when its death time is positive and strictly before time;
		// a death time of 0 or less means it has not died. For example, death times 0, 3.5 and 7
		// checked at time 5 give a count of 1.
		byte count = 0;
		
		for (int i = 0; i < _battleObjectList.Count; ++i)
		{
			BattleObject bo = _battleObjectList[i];
			
			if (bo._deathTime < time &&
			    bo._deathTime > 0.0m)
			{
				count += 1;
			}
		}

		return count;
	}

	/// <summary>
	/// Returns true when any object whose data is not a Character has the given design id. When
	/// checkDeath is set, objects that died before time are skipped, using the same death test as
	/// checkDeathCount.
	/// </summary>
	public bool checkMonsterId(decimal time, int designId, bool checkDeath)
	{
		for (int i = 0; i < _battleObjectList.Count; ++i)
		{
			BattleObject bo = _battleObjectList[i];

			if (bo._data is Character) continue;
			
			if (checkDeath &&
			    bo._deathTime < time &&
			    bo._deathTime > 0.0m)
			{
				continue;
			}
			
			if (designId.Equals (bo._data._designId))
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Mirror of checkMonsterId: it skips objects whose data is a Monster and checks all the
	/// others.
	/// </summary>
	public bool checkCharacterId(decimal time, int designId, bool checkDeath)
	{
		for (int i = 0; i < _battleObjectList.Count; ++i)
		{
			BattleObject bo = _battleObjectList[i];
			
			if (bo._data is Monster) continue;

			if (checkDeath &&
			    bo._deathTime < time &&
			    bo._deathTime > 0.0m)
			{
				continue;
			}
			
			if (designId.Equals (bo._data._designId))
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Computes this side's honor change and industry reward into _battleReward. It uses two
	/// weights: this side's honor row index and an opponent weight chosen by battle type. If either
	/// weight is below 1, the method returns without changing the reward.
	/// </summary>
	public void getHonorPoint(Battle.BattleType battleType)
	{
		var win = (_win == 1);

		DesignHonor myHonor = TableManager.Instance.GetDesignHonorByPoint( _curHonorPoint );
		
		if(myHonor == null)
		{
			return;
		}
		
		// The weight is the index of the honor row for the current points, not the raw point
		// total.
		int myWeight = myHonor._index;
		int enemyWeight = 0;

		if (battleType == Battle.BattleType.Battle_PVP)
		{
			DesignHonor enemyHonor = TableManager.Instance.GetDesignHonorByPoint( _enemyPlayer._curHonorPoint );

			if(enemyHonor == null)
			{
				return;
			}

			enemyWeight = enemyHonor._index;
		}
		else if (battleType == Battle.BattleType.Battle_Catch_Monster)
		{
			// In a monster-capture battle, the enemy's _userId is the monster id, the same value
			// objectsInitialize used as ownerId. The weight is read only when the enemy fielded at
			// least one object.
			if (_enemyPlayer._battleObjectList.Count > 0)
			{
				DesignMonster designMonster = TableManager.Instance.GetMonster( _enemyPlayer._userId );
				enemyWeight = designMonster._honorLevel;
			}
		}
		else if (battleType == Battle.BattleType.Battle_Occupy_Dungeon ||
		         battleType == Battle.BattleType.Battle_Expedition ||
		         battleType == Battle.BattleType.Battle_CoercionCancelOccupyDungeon)
		{
			DesignDungeon designDungeon = TableManager.Instance.GetDungeon( _enemyPlayer._userId );
			if (designDungeon != null)
			{
				enemyWeight = designDungeon._honorLevel;
			}
		}
		else if (battleType == Battle.BattleType.Battle_Occupy_EventEssence)
		{
			DesignEventEssenceInvite designDungeon = TableManager.Instance.getEventEssenceInvite( _enemyPlayer._userId );
			if (designDungeon != null)
			{
				// The opponent weight is the highest honor level among up to five defense
				// monsters. Missing rows are skipped, and if no row is found the weight stays at
				// 0.
				for (int i =0; i<5; i++)
				{
					DesignMonster dm = null;
					if (i == 0) dm = TableManager.Instance.GetMonster( designDungeon._defenseMonsterList.Count > 0 ? designDungeon._defenseMonsterList[0] : 0 );
					else if (i == 1) dm = TableManager.Instance.GetMonster( designDungeon._defenseMonsterList.Count > 1 ? designDungeon._defenseMonsterList[1] : 0 );
					else if (i == 2) dm = TableManager.Instance.GetMonster( designDungeon._defenseMonsterList.Count > 2 ? designDungeon._defenseMonsterList[2] : 0 );
					else if (i == 3) dm = TableManager.Instance.GetMonster( designDungeon._defenseMonsterList.Count > 3 ? designDungeon._defenseMonsterList[3] : 0 );
					else if (i == 4) dm = TableManager.Instance.GetMonster( designDungeon._defenseMonsterList.Count > 4 ? designDungeon._defenseMonsterList[4] : 0 );
					if(dm == null) continue;
					
					enemyWeight = Math.Max (enemyWeight, dm._honorLevel);
				}
			}
		}
		else if (battleType == Battle.BattleType.Battle_Open_Region)
		{
			DesignWorld _designWorld = TableManager.Instance.GetWorld( _enemyPlayer._userId );
			if (_designWorld != null)
			{
				for (int i = 0; i < 5; ++i)
				{
					DesignMonster _designMonster = null;

					if (i == 0) _designMonster = TableManager.Instance.GetMonster( _designWorld._defenseMonsterList.Count > 0 ? _designWorld._defenseMonsterList[0] : 0 );
					else if (i == 1) _designMonster = TableManager.Instance.GetMonster( _designWorld._defenseMonsterList.Count > 1 ? _designWorld._defenseMonsterList[1] : 0 );
					else if (i == 2) _designMonster = TableManager.Instance.GetMonster( _designWorld._defenseMonsterList.Count > 2 ? _designWorld._defenseMonsterList[2] : 0 );
					else if (i == 3) _designMonster = TableManager.Instance.GetMonster( _designWorld._defenseMonsterList.Count > 3 ? _designWorld._defenseMonsterList[3] : 0 );
					else if (i == 4) _designMonster = TableManager.Instance.GetMonster( _designWorld._defenseMonsterList.Count > 4 ? _designWorld._defenseMonsterList[4] : 0 );
					if(_designMonster == null) continue;
					
					enemyWeight = Math.Max (enemyWeight, _designMonster._honorLevel);
				}
			}
		}
		else if (battleType == Battle.BattleType.Battle_NewBossMonster)
		{
		}
		else if (battleType == Battle.BattleType.Battle_DimensionTower)
		{
			DesignDimension _designDimension = TableManager.Instance.GetDimension( _enemyPlayer._userId );
			if (_designDimension != null)
			{
				DesignMonster _designMonster = null;
					
				// Only the first monster in the dimension list sets the weight.
				_designMonster = TableManager.Instance.GetMonster( _designDimension._monsterList.Count > 0 ? _designDimension._monsterList[0] : 0 );
					
				if (_designMonster != null)
				{
					enemyWeight = _designMonster._honorLevel;
				}
			}
		}
		else if (battleType == Battle.BattleType.Battle_DimensionFragment)
		{
			DesignFragment _designFragment = TableManager.Instance.GetFragment( _enemyPlayer._userId );
			if (_designFragment != null)
			{
				DesignMonster _designMonster = null;
				
				_designMonster = TableManager.Instance.GetMonster( _designFragment._monsterList.Count > 0 ? _designFragment._monsterList[0] : 0 );
				
				if (_designMonster != null)
				{
					enemyWeight = _designMonster._honorLevel;
				}
			}
		}
		else if (battleType == Battle.BattleType.Battle_DimensionCube)
		{
			DesignCube cube = TableManager.Instance.GetCube(_enemyPlayer._userId);
			if (cube != null)
			{
				DesignMonster _designMonster = null;
				
				_designMonster = TableManager.Instance.GetMonster( cube._monsterID );
				
				if (_designMonster != null)
				{
					enemyWeight = _designMonster._honorLevel;
				}
			}
			else
			{
				DesignEventCube eventCube = TableManager.Instance.GetEventCube(_enemyPlayer._userId);
				if (eventCube != null)
				{
					DesignMonster _designMonster = null;
					
					_designMonster = TableManager.Instance.GetMonster( eventCube._monsterID );
					
					if (_designMonster != null)
					{
						enemyWeight = _designMonster._honorLevel;
					}
				}
			}
		}
        else if (battleType == Battle.BattleType.Battle_Other_Open_Region)
        {
            DesignOtherWorldTile designOtherWorldTile = TableManager.Instance.getOtherWorldTile(_enemyPlayer._userId);
            if (designOtherWorldTile != null)
            {
                for (int ii = 0; ii < 5; ii++)
                {
                    DesignMonster monster = null;
                    if (ii == 0) monster = TableManager.Instance.GetMonster(designOtherWorldTile._defenseMonsterList.Count > 0 ? designOtherWorldTile._defenseMonsterList[0] : 0);
                    else if (ii == 1) monster = TableManager.Instance.GetMonster(designOtherWorldTile._defenseMonsterList.Count > 1 ? designOtherWorldTile._defenseMonsterList[1] : 0);
                    else if (ii == 2) monster = TableManager.Instance.GetMonster(designOtherWorldTile._defenseMonsterList.Count > 2 ? designOtherWorldTile._defenseMonsterList[2] : 0);
                    else if (ii == 3) monster = TableManager.Instance.GetMonster(designOtherWorldTile._defenseMonsterList.Count > 3 ? designOtherWorldTile._defenseMonsterList[3] : 0);
                    else if (ii == 4) monster = TableManager.Instance.GetMonster(designOtherWorldTile._defenseMonsterList.Count > 4 ? designOtherWorldTile._defenseMonsterList[4] : 0);
                    if (monster == null) continue;

                    enemyWeight = Math.Max(enemyWeight, monster._honorLevel);
                }
            }
        }
        else if (battleType == Battle.BattleType.Battle_Other_Fortress)
        {
            // Fortress weights come from the objects the enemy actually fielded: the highest honor
            // level among their design ids.
            for (var ii = 0; ii < _enemyPlayer._battleObjectList.Count; ++ii)
            {
                BattleObject bo = _enemyPlayer._battleObjectList[ii];
                DesignMonster designMonster = TableManager.Instance.GetMonster(bo._data._designId);
                if (designMonster == null)
                    continue;

                enemyWeight = Math.Max(enemyWeight, designMonster._honorLevel);
            }
        }
        else if (battleType == Battle.BattleType.Battle_Other_Fortress_Boss)
        {
            for (var ii = 0; ii < _enemyPlayer._battleObjectList.Count; ++ii)
            {
                BattleObject bo = _enemyPlayer._battleObjectList[ii];
                DesignMonster designMonster = TableManager.Instance.GetMonster(bo._data._designId);
                if (designMonster == null)
                    continue;

                enemyWeight = Math.Max(enemyWeight, designMonster._honorLevel);
            }
        }

		// For example, a new boss battle never sets enemyWeight, so it ends here and _battleReward
		// keeps whatever values it already held.
		if (myWeight < 1 || enemyWeight < 1)
		{
			return;
		}

		// PVP - 영예의 점수 획득
		_battleReward._getHonorPoint = TableManager.Instance.GetHonorPoint(battleType, win, myWeight, enemyWeight);

		// 변경된 영예의 점수에 따른 랭크
		DesignHonor resultHonor = TableManager.Instance.GetDesignHonorByPoint (_curHonorPoint + _battleReward._getHonorPoint);

		// 영예의 방패 체크
		int hornorShield = Convert.ToInt32(TableManager.Instance.GetGameConfig("RANKING_HONORSHIELD"));

		// Honor shield: when a loss would drop the rank index below the configured shield row, the
		// loss is capped at the points above that row. For example, 1050 points, a shield row at
		// 1000 and a -80 result give lastPoint 50, so the change becomes -50. If the points are
		// already at or below that row, lastPoint is 0 and the change becomes 0.
		if (resultHonor._index < hornorShield && _battleReward._getHonorPoint < 0)
		{
			DesignHonor shieldHonor = TableManager.Instance.GetDesignHonor (hornorShield);

			int lastPoint = Math.Max (0, (_curHonorPoint - shieldHonor._point));

			int absHonorPoint = Math.Abs (_battleReward._getHonorPoint);

			if (absHonorPoint > lastPoint)
			{
				_battleReward._getHonorPoint = -lastPoint;

				// Update Rank
				resultHonor = TableManager.Instance.GetDesignHonorByPoint(_curHonorPoint + _battleReward._getHonorPoint);
			}
		}

		// 음수 방지
		if (_curHonorPoint + _battleReward._getHonorPoint < 0)
		{
			// Clamps the result so the new total is at least 0; 30 points with a -50 change give a
			// change of -30.
			_battleReward._getHonorPoint = (-_curHonorPoint);
		}
		
		// Industry points are granted only when the new honor row's point threshold is higher than
		// the threshold of the row for _maxHonorPoint. The amount is the new row's
		// _getIndustryPoint.
		_battleReward._getIndustryPoint = 0;

		DesignHonor maxHonor = TableManager.Instance.GetDesignHonorByPoint (_maxHonorPoint);
		if (maxHonor != null && resultHonor != null && resultHonor._point > maxHonor._point)
		{
			_battleReward._getIndustryPoint = resultHonor._getIndustryPoint;
		}
	}

	/// <summary>
	/// 랭크 포인트 계산
	/// </summary>
	/// <param name="_result">전투 승리 여부</param>
	/// <param name="curRankPoint">PvP 관련. 현재 플레이어 랭크 포인트</param>
	/// <param name="curEnemyRankPoint">PvP 관련. 상대방 랭크 포인트</param>
	/// <param name="getRankPoint">랭크 포인트</param>
	public static void getRankPoint(byte _result, int curRankPoint, int curEnemyRankPoint, ref int getRankPoint)
	{
		// The ranking row is looked up with a floor of 1000, so players below 1000 use the 1000
		// row. The formula below uses the same floored rank point.
		DesignRankingMode rankingMode = TableManager.Instance.getRankByPoint (Math.Max(1000, curRankPoint));
		
		byte result = _result;
		
		// distance is the point gap in units of 200, and confidence is 1 / (1 + 2^distance), which
		// falls as the enemy's point rises. An enemy 200 points higher gives distance 1 and
		// confidence 1/3; an equal enemy gives 1/2.
		double distance = (curEnemyRankPoint - curRankPoint) / 200.0;
		double confidence = 1.0 / (1.0 + Math.Pow (2.0, distance));
		
		// A result of 0 gives no change, 1 uses the win formula and any other value uses the loss
		// formula.
		if (result == 0)
		{
			getRankPoint = 0;
		}
		else if (result == 1)
		{
			// Win: (10000 / (0.4 * curRankPoint)) scales the gain down as the player's own rank
			// point rises. Example: curRankPoint 1000, confidence 0.333, _winValue 1 gives 25 *
			// 0.667 = 16.67, truncated to 16. The rank point is floored at 1000 as in the row
			// lookup, so the divisor is never zero.
			getRankPoint = (int)(Math.Truncate((10000.0 / (0.4 * Math.Max(1000, curRankPoint))) * (1.0 - confidence) * rankingMode._winValue));
		}
		else
		{
			// (0 - confidence) makes the value negative. In the 1000-point case with confidence
			// 1/3 and _loseValue 1, 25 * -0.333 = -8.33, which truncates toward zero to -8.
			getRankPoint = (int)(Math.Truncate((10000.0 / (0.4 * Math.Max(1000, curRankPoint))) * (0.0 - confidence) * rankingMode._loseValue));
		}
	}

	/// <summary>
	/// 원정 승리 티켓 획득
	/// </summary>
	public void getExpeditionTicket()
	{
		byte result = _win;

		if (result == 1)
		{
			// The win and lose ticket counts come from game config and are clamped to at least 0.
			// Convert.ToInt32 throws on a non-numeric string.
			_battleReward._getExpeditionTicket = Math.Max(0, Convert.ToInt32(TableManager.Instance.GetGameConfig("RANKING_WINTICKET")));
		}
		else
		{
			_battleReward._getExpeditionTicket = Math.Max(0, Convert.ToInt32(TableManager.Instance.GetGameConfig("RANKING_LOSETICKET")));
		}
	}

	public void RemoveAdditionObject()
	{
		List<BattleObject> additionObjectList = null;

		// Iterates over a copy, so removing from _battleObjectList does not shift the entries
		// still to be visited. Null entries are skipped and stay in the list.
		additionObjectList = new List<BattleObject>(_battleObjectList);

		for (int ii = 0, max = additionObjectList.Count; ii < max; ++ii)
		{
			var bo = additionObjectList[ii];

			if (bo == null)
			{
				continue;
			}

			if (bo._isAdditionObject)
			{
				_battleObjectList.Remove(bo);
			}
		}
	}
}
