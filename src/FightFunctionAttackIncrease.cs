/*
 * Deals damage to every object in `_targetList`, with the amount growing from one target to the
 * next. Base damage is computed once against `_targetObject`, scaled by `valueList[1]` out of
 * 10000. Each target takes a static-damage pass on the current amount. After each hit the amount
 * grows by `valueList[0]` per 10000 of itself, rounded up. A critical roll is recorded in
 * `_format._value2`.
 */
using UnityEngine;
using System;

public class FightFunctionAttackIncrease : BaseFightFunction {
	public FightFunctionAttackIncrease() : base() {
	}

	public override bool init( BaseBattleSkill baseSkill, BattleObject battleObj, DesignFightFunction designFightFunction ) {
		return base.init( baseSkill, battleObj, designFightFunction );
	}

	public override bool action( decimal time ) {
		base.action( time );

		if ( _format == null ) {
			return false;
		}

		bool isCritical = Battle.isCritical( time, this._battleObj );
		if ( isCritical == true ) {
			_format._value2 = 1;
		}

		// With a single value, the scale defaults to 10000, that is 100%.
		decimal actionDamagePer = _designFightFunction._valueList.Count > 1 ? ( decimal )_designFightFunction._valueList[1] : 10000.0m;
		int damage = Battle.getDamage( _battleObj, _targetObject, isCritical, _baseSkill, getDesignFightFunction(), actionDamagePer / 10000.0m, _targetList.Count, 0m, true );
		for ( int i = 0; i < _targetList.Count; ++i ) {
			BattleObject battleObj = _targetList[i];
			int final = Battle.getStaticDamage( _battleObj, battleObj, isCritical, _baseSkill, getDesignFightFunction(), 1m, _targetList.Count, damage, false );

			battleObj.changeHp( -final, time );

			_format._objectList.Add( BattleObject.Copy( battleObj, final ) );

			// 次のターゲットへのダメージを増やす
			damage += ( int )Math.Ceiling( ( decimal )_designFightFunction._valueList[0] / 10000.0m * damage );
		}

		_format._actionObject = BattleObject.Copy( _battleObj, 0 );

		return true;
	}
}
