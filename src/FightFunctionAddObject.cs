/*
 * Summons a monster taken from a design table into the battle, on the side of the player who owns
 * `_targetObject`. Its x position is worked out from the opposing side's nearest living front
 * edge. `action` reads the monster row through `GetSummonMonster` and gets its x from `GetPosX`.
 * It then builds a `BattleObject` wrapping a new `Monster`, appends it to that player's object
 * list and initializes it on a fresh slot. Finally it writes copies into `_format` and registers
 * the summon in the summoner's `_dicSummonList`. `isConditionCheck` reads that same dictionary
 * through `GetSummonCount` to cap live summons. The design value list is read as [0] monster id,
 * [1] offset from the summoner and [2] maximum live summons.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FightFunctionAddObject : BaseFightFunction {

	public FightFunctionAddObject() : base() {
	}

	public override bool init( BaseBattleSkill baseSkill, BattleObject battleObj, DesignFightFunction designFightFunction ) {
		return base.init( baseSkill, battleObj, designFightFunction );
	}

	public override bool action( decimal time ) {
		base.action( time );

		// When `_format` is null, nothing is summoned and nothing is registered; `false` is
		// returned.
		if ( _format == null ) {
			return false;
		}

        // 召喚するモンスター
        DesignMonster monsterTable = GetSummonMonster();

        // 召喚モンスターの生成座標
        decimal addObjPos = GetPosX(_battleObj, monsterTable);

        // クリティカル チェック
        bool isCritical = Battle.isCritical( time, _battleObj );
		// A critical roll only sets the flag in `_format._value2`; nothing else about the summon
		// changes.
		if ( isCritical == true ) {
			_format._value2 = 1;
		}

        // 召喚モンスター生成処理

        BattleObject battleObj = new BattleObject();
        Monster monster = new Monster();

        // テーブルのレベルを反映する
        if ( monsterTable._enchantLevel > 0 )
        {
			monster._enchantLevel = monsterTable._enchantLevel;
		}
        // One table skill level is copied to all five skill slots.
        if (monsterTable._skillLevel > 0)
		{
            monster._skill1EnchantLevel = monsterTable._skillLevel;
            monster._skill2EnchantLevel = monsterTable._skillLevel;
            monster._skill3EnchantLevel = monsterTable._skillLevel;
            monster._skill4EnchantLevel = monsterTable._skillLevel;
            monster._skill5EnchantLevel = monsterTable._skillLevel;
		}

        // モンスターID
		battleObj._data = monster;
        // The design id is the table row's `_index`.
        battleObj._data._designId = monsterTable._index;

        // モンスター生成
        _targetObject._player._battleObjectList.Add(battleObj);
        battleObj.initialize(_targetObject._player._battle._battleType, _targetObject._player);        
        // `_maxSlot` is incremented first, so the new slot number is passed as both the slot and
        // the new maximum (for example, 4 becomes 5 for both). The side argument is 1 or 2, taken
        // from `_isPlayer1`.
        battleObj.initializePosition( _targetObject._player, (_targetObject._isPlayer1 ? 1 : 2), ++_targetObject._player._maxSlot, _targetObject._player._maxSlot );
        // Replaces the x that `initializePosition` chose with the value from `GetPosX`; start and
        // end move times are both set to the current battle time.
        battleObj._pos.x = addObjPos;
        battleObj._isAdditionObject = true;
        battleObj._moveStartTime = _targetObject._player._battle._time;
        battleObj._moveEndTime = _targetObject._player._battle._time;

        // 召喚したモンスター
        _format._actionObject = BattleObject.Copy(_battleObj, 0);
        
        // 召喚されたモンスターリスト
        _format._objectList.Add(BattleObject.Copy(battleObj, 0));

        // 召喚回数を追加
        AddSummonCount(battleObj);
        
        return true;
	}
    
    // 召喚キー取得
    public long GetSummonIndex()
    {
        // Summons are grouped under the design function's `_index`, so each summon definition on
        // an object has its own list.
        return _designFightFunction._index;
    }

    // 召喚されているモンスター数を取得
    public int GetSummonCount(decimal time)
    {
        // 召喚されているモンスター数
        int summonCount = 0;
        long summonIndex = GetSummonIndex();
        System.Collections.Generic.List<BattleObject> battleObjList = null;
        if(_battleObj._dicSummonList.TryGetValue(summonIndex, out battleObjList))
        {
            for(int i = 0; i < battleObjList.Count; i++)
            {
                BattleObject battleObj = battleObjList[i];
                if( battleObj == null || battleObj.isDeath(time) == true )
                {
                    continue;
                }
                
                summonCount++;
            }
        }

        return summonCount;
    }

    // 召喚モンスターを召喚リストに追加
    public bool AddSummonCount(BattleObject addObj)
    {
        // 召喚しているモンスターリストを取得
        long summonIndex = GetSummonIndex();
        System.Collections.Generic.List<BattleObject> battleObjList = null;
        if (_battleObj._dicSummonList.TryGetValue(summonIndex, out battleObjList) == false)
        {
            // 存在しなければ作る
            battleObjList = new List<BattleObject>();
            _battleObj._dicSummonList.Add(summonIndex, battleObjList);
        }

        // 召喚しているモンスターリストに追加
        battleObjList.Add(addObj);

        return true;
    }
    
    /// <summary>
    /// Rejects the summon when the summoner's size is smaller than the monster's `_monsterSize`, or
    /// when live summons already reach `valueList[2]`. For example, with a maximum of 2 and 2
    /// living summons it returns `false`.
    /// </summary>
    public override bool isConditionCheck() 
    {
        // 配置サイズオーバーを確認
        if(_battleObj._data.getSize() < GetSummonMonster()._monsterSize)
        {
            return false;
        }

        // 召喚上限数の確認
        int maxSummonCount = (int)_designFightFunction._valueList[2];
        int summonCount = GetSummonCount(_battleObj._player._battle._time);
        if (maxSummonCount <= summonCount)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// `configPos` starts at the edge of the opponent's element 0, which requires that list to be
    /// non-empty. The loop then moves it to the nearest edge among living opponents: the smallest
    /// left edge when the summoner is player 1, the largest right edge otherwise. If every opponent
    /// is dead, the element-0 edge is kept.
    /// </summary>
    public decimal GetPosX(BattleObject pivotObj, DesignMonster designMonster)
    {
        decimal subToPivot = (decimal)_designFightFunction._valueList[1];

        // Both locals start at 0.0 and are overwritten before they are used.
        decimal addPos = new decimal(0, 0, 0, false, 1);

        // 配置している
        decimal configPos = new decimal(0, 0, 0, false, 1);

        // バトル時間
        decimal nowTime = pivotObj._player._battle._time;

        // 座標設定
        System.Collections.Generic.List<BattleObject> battleObjList = null;
        if (pivotObj._isPlayer1 == true)
        {
            battleObjList = pivotObj._player._battle._player2._battleObjectList;
            configPos = (pivotObj._player._battle._player2._battleObjectList[0]._pos.x - (pivotObj._player._battle._player2._battleObjectList[0]._data.getSize() / 2.0m));
        }
        else
        {
            battleObjList = pivotObj._player._battle._player1._battleObjectList;
            configPos = (pivotObj._player._battle._player1._battleObjectList[0]._pos.x + (pivotObj._player._battle._player1._battleObjectList[0]._data.getSize() / 2.0m));
        }

        // 配置済みのモンスターで先頭のモンスターと座標を計算をする
        for (int i = 0; i < battleObjList.Count; i++)
        {
            BattleObject battleObj = battleObjList[i];
            if( battleObj == null || battleObj.isDeath(nowTime) == true )
            {
                continue;
            }

            // プレイヤー1の場合は、左のモンスターを基準にする
            if (pivotObj._isPlayer1 == true)
            {
                // プレイヤー2の左端モンスターから最大配置幅
                configPos = System.Math.Min(configPos, 
                                            (battleObj._pos.x - (battleObj._data.getSize() / 2.0m)));
            }
            else
            {
                // プレイヤー1の右端モンスターから最大配置幅
                configPos = System.Math.Max(configPos,
                                            (battleObj._pos.x + (battleObj._data.getSize() / 2.0m)));
            }
        }
        
        // 一体も配置されなかった場合には、配置座標は更新されない
        // プレイヤー1の一番したのモンスターの座標値からx値分あける
        if(pivotObj._isPlayer1 == true)
        {
            // If the opponent's edge comes before the summoner's x plus offset plus half the
            // monster's size, the monster is placed 1.0 short of that edge; otherwise it is placed
            // at summoner x plus offset minus 1.0. Either result is clamped to at least `_posXMin`
            // plus half the size. Example: summoner x 10, offset 5, size 2, edge 14: since 14 <
            // 16, the result is max(min + 1, 14 − 1 − 1) = 12.
            if(configPos < pivotObj._pos.x + subToPivot + (designMonster._monsterSize / 2.0m))
            {
                addPos = System.Math.Max(Battle._posXMin + (designMonster._monsterSize / 2.0m), (configPos - (designMonster._monsterSize / 2.0m)) -(10 * 0.1m));
            }
            else
            {
                addPos = System.Math.Max(Battle._posXMin + (designMonster._monsterSize / 2.0m), (pivotObj._pos.x + subToPivot) - 10 * 0.1m);
            }
        }
        else
        {
            // Mirror case for player 2: the monster is placed 1.0 beyond the opponent's right
            // edge, or at summoner x minus offset plus 1.0, and clamped to at most `_posXMax`
            // minus half the size.
            if(configPos > pivotObj._pos.x - (subToPivot + (designMonster._monsterSize / 2.0m)))
            {
                addPos = System.Math.Min(Battle._posXMax - (designMonster._monsterSize / 2.0m), configPos + (designMonster._monsterSize / 2.0m) + (10 * 0.1m));
            }
            else
            {
                addPos = System.Math.Min(Battle._posXMax - (designMonster._monsterSize / 2.0m), (pivotObj._pos.x - subToPivot + (10 * 0.1m)));
            }
        }

        return addPos;
    }

    public DesignMonster GetSummonMonster()
    {
        // 召喚するモンスター取得
        int addObjId = (int)_designFightFunction._valueList[0];
        // Both `action` and `isConditionCheck` call this, so the monster row is fetched again on
        // each call.
        return TableManager.Instance.GetMonster(addObjId);
    }

}
