/*
 * Presents one battle participant on screen: it places the unit, keeps its HP bar current, plays
 * attack, hit and skill animations, spawns damage labels and effects, and slides the unit along x
 * over time. initialize must run first, because it stores the BattleObject, picks the HP slider
 * and creates the spine child and effect root that later methods use. Battle events arrive through
 * normalAttack, skill and move. move only adds pending move time, which movePosition then spends
 * once per tick. Timed buff effects are found by name and shared through a reference count between
 * CreateSkillEffect and RemoveSkillEffect. After death sets _isDeath, the HP, movement, label and
 * effect methods return early.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class BattleGameObject : MonoBehaviour
{
    public	BattleObject	_battleObj;
    /// <summary>
    /// The "Body/Shadow" sprite found in initialize. It serves as the depth reference for the spine
    /// and the render-queue target for self-positioned effects.
    /// </summary>
    public	UIWidget		_spineTarget;
    public	ObjectSpine		_objectSpine;
	/// <summary>
	/// Parent for hit, bullet, chain and self-positioned skill effects. It is placed at the same z
	/// as the spine so its children draw with the unit.
	/// </summary>
	GameObject				_effectRoot;

	public UISlider			_hpSlider;
	public UISprite			_bottomImage;
	public UISprite			_bottomJobMark;
	public UISprite			_bottomDeathMark;
	public UILabel			_bottomLevelLabel;
	public UILabel			_bottomNameLabel;

    /// <summary>
    /// Set only by death. Most presentation methods check it first so that a dead unit stops
    /// reacting.
    /// </summary>
    public	bool			_isDeath = false;
	/// <summary>
	/// Movement time still to be played out. move adds each move's end-minus-start time to it, and
	/// movePosition subtracts at most one tick's worth per call.
	/// </summary>
	public	decimal			_remainMoveValue;
	public	byte			_fightType;

	/// <summary>
	/// Base y for the unit, used when placing it and for both ends of a jump. initialize lowers it
	/// by 30 for a CubeBoss before the position is computed.
	/// </summary>
	public  float           _posY = 0f;
	public	int				_depth;

	/// <summary>
	/// Effect size taken from the character or monster design data. It multiplies self-positioned
	/// effects that are flagged for scaling.
	/// </summary>
	private float			_particleScale	=	1f;
	/// <summary>
	/// Chooses the death presentation. None plays the spine death, SummonDestroy hides the spine
	/// and plays a destroy effect, and any other value does neither.
	/// </summary>
	public	DesignSkill.TombType	_tombType	=	DesignSkill.TombType.None;

	// Use this for initialization
	public bool initialize(BattleObject battleObj, int slot, float posY, int depth, int maxObjectCount)
    {
		// With no data the GameObject is deactivated and false is returned, so the caller can skip
		// this slot.
		if (battleObj == null)
        {
            gameObject.SetActive(false);
			return false;
        }

		_spineTarget = transform.Find ("Body").Find ("Shadow").GetComponent<UISprite> ();

		// _posY and _depth must be set before the two helper calls below. initializePosition reads
		// _posY, and initializeGameObjectData derives the spine and effect z from _depth.
		_posY = posY;
		_depth = depth;
		decimal sizeRatio = battleObj._data._sizeRatio;
		// The whole unit is scaled uniformly in x and y by the data's size ratio. For example, 1.2
		// gives a scale of (1.2, 1.2, 1).
		transform.localScale = new Vector3 ((float)sizeRatio, (float)sizeRatio, 1f);

		if (battleObj._data is Monster)
		{
			DesignMonster designData = (battleObj._data as Monster).getDesignData();

			if (designData._isBoss != DesignMonster.BossType.None)
			{
				// Any boss replaces the caller's depth with a fixed 30. This raises the spine
				// sprite depth and pushes the spine and effect z to -60.
				_depth = 30;
			}

			if (designData._isBoss == DesignMonster.BossType.CubeBoss)
			{
				//버블보스
				_posY -= 30f;
			}
		}

		_spineTarget.depth = _depth;

		// The battle data goes first because it assigns _battleObj. initializeGameObjectData
		// returns immediately while _battleObj is null.
		initializeBattleData (battleObj, slot, maxObjectCount);
        initializeGameObjectData(slot);

		return true;
    }

    private void initializeGameObjectData(int slot)
    {
        if (_battleObj == null )
            return;


		// The GameObject is renamed to the data index. death later appends " Death" to this name.
		gameObject.name = _battleObj._data._idx.ToString();

		Transform hpTransform = transform.Find("HP");

        //hp
		if (_battleObj._isPlayer1)
		{
			// Player 1 uses the "Hp" slider filling right to left, and the other side uses
			// "EnemyHP" filling left to right. The two bars mirror each other.
			_hpSlider = hpTransform.Find ("Hp").GetComponent<UISlider> ();
			_hpSlider.fillDirection = UIProgressBar.FillDirection.RightToLeft;
		}
		else
		{
			_hpSlider = hpTransform.Find ("EnemyHP").GetComponent<UISlider> ();
			_hpSlider.fillDirection = UIProgressBar.FillDirection.LeftToRight;

		}
		_hpSlider.gameObject.SetActive (true);

		updateHp();

		// Data that is neither Character nor Monster leaves these empty and keeps the default
		// particle scale and fight type.
		string spineFolder = string.Empty;
		string spineData = string.Empty;

		//spine
		if (_battleObj._data is Character)
		{
			DesignCharacter designData = (_battleObj._data as Character).getDesignData();

			spineFolder = designData._spineFolder;
			spineData = designData._spineData;
            _particleScale = designData._effectSize;
			_fightType = designData._fightType;
		}	
		else if (_battleObj._data is Monster)
		{
			DesignMonster designData = (_battleObj._data as Monster).getDesignData();

			spineFolder = designData._spineFolder;
			spineData = designData._spineData;
            _particleScale = designData._effectSize;
			_fightType = designData._fightType;
		}

        // 스파인 및 반대편에서 공격할 수 있는 이펙트 관리용
		GameObject objectSpinePrefab = ResManager.GetObject ("SpineData/", "Prefab_ObjectSpine");
		// A spine prefab instance is created under "Body" for every unit. It is flipped on x for
		// player 1 and starts in the idle animation.
		GameObject objectSpineObj = NGUITools.AddChild (transform.Find ("Body").gameObject, objectSpinePrefab);
		_objectSpine = objectSpineObj.GetComponent<ObjectSpine> ();
		_objectSpine.SetFlipX(_battleObj._isPlayer1);
		_objectSpine.Init (spineFolder, spineData, ObjectSpine.Animation.idle,  _spineTarget);
		// Both the spine and the effect root sit at z = -_depth - 30. For example, depth 10 gives
		// z -40.
		_objectSpine.transform.localPosition = new Vector3 (0f, 0f, -_depth - 30f);
		_effectRoot = transform.Find ("EffectRoot").gameObject;
		_effectRoot.transform.localPosition = new Vector3 (0f, 0f, -_depth - 30f);
    }

	private void initializeBattleData(BattleObject battleObj, int slot, int maxObjectCount)
    {
        if(battleObj == null)
            return;

		_battleObj = battleObj;
		// _battleObj is stored before the position is set, because initializePosition reads
		// _isPlayer1 from it.
		_battleObj._curHp = battleObj._curHp;

		//pos
		initializePosition (slot, maxObjectCount);
    }

	void EventState(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
	}

    /// <summary>
    /// One call renders either side of a normal attack. isOwner true plays the attacker's animation
    /// and sound, and false plays the victim's damage label, hit effect and red flash. Negative
    /// damage is logged with a green tag instead of red.
    /// </summary>
    public void normalAttack(decimal time, bool isOwner, byte fightType, float attackDistance, bool isCritical, float damage = 0f )
    {
        if (isOwner)
        {
			string damageStr = damage >= 0 ? "[FF0000]"+damage.ToString () : "[66FF00]"+damage.ToString ();
			BattleScene._battleLog.setString (_battleObj._isPlayer1, string.Format("[{0}/{1}/{2}][NORMAL ATTACK] : [데미지] {3} {4}", _battleObj._isPlayer1 ? "P1" : "P2", _battleObj._data.getName (), _battleObj._slot, damageStr, isCritical == true ? "[크리티컬] " : string.Empty));

			_objectSpine.ChangeAnimation (ObjectSpine.Animation.attack, false);

            // fightType picks the attack sound. Type 3 also fires a bullet effect sized to
            // attackDistance. Types 1 and 2 only play a sound, and any other value plays none.
            if (fightType == 3)
            {
                CreateBulletAttackEffect(attackDistance, null);
				SoundManager.Instance.PlaySE (Sound.SE___Battle_AttackBow);
            }
            else if (fightType == 1)
            {
				SoundManager.Instance.PlaySE (Sound.SE___Battle_AttackTanker);
            }
			else if (fightType == 2)
			{
				SoundManager.Instance.PlaySE (Sound.SE___Battle_AttackMelee);
			}
        }
        else
        {
			string damageStr = damage >= 0 ? "[FF0000]"+damage.ToString () : "[66FF00]"+damage.ToString ();
			BattleScene._battleLog.setString (_battleObj._isPlayer1, string.Format("[{0}/{1}/{2}][NORMAL HIT] : [데미지] {3} {4}", _battleObj._isPlayer1 ? "P1" : "P2", _battleObj._data.getName (), _battleObj._slot, damageStr, isCritical == true ? "[크리티컬] " : string.Empty));

            // A negative damage here produces a heal-style label, because createDamageLabel treats
            // amounts below zero as healing.
            createDamageLabel(isCritical, damage);
			CreateHit ();
			_objectSpine.ChangeColor (Color.red, 0.2f);
			SoundManager.Instance.PlaySE (Sound.SE___Battle_Attacked);
        }
    }

	/// <summary>
	/// The skill and fight function are looked up first, and the method returns without any log or
	/// visuals if either lookup fails. The owner side handles animations and SkillUse effects, and
	/// the receiving side handles damage labels, Attack-timing effects and screen shake.
	/// </summary>
	public void skill( decimal time, bool isOwner, byte fightType, float attackDistance, int skillId, byte skillLevel, int fightFunctionID, bool isCritical, float damage = 0f)
	{
		DesignSkill designSkill = TableManager.Instance.GetSkill(skillId, skillLevel);
		if(designSkill == null)
			return;

		DesignFightFunction designFightFunction = TableManager.Instance.GetDesignFightFunction(fightFunctionID);
		if(designFightFunction == null)
			return;

		string skillName = TableManager.String (designSkill._name);

		if (isOwner)
		{
			string damageStr = damage >= 0 ? "[FF0000]"+damage.ToString () : "[66FF00]"+damage.ToString ();
			BattleScene._battleLog.setString (_battleObj._isPlayer1, string.Format("[{0}/{1}/{2}][SKILL OWNER] : [[FFFF00]{5}[-]/{6}] [데미지] {3} {4}", _battleObj._isPlayer1 ? "P1" : "P2", _battleObj._data.getName (), _battleObj._slot, damageStr, isCritical == true ? "[크리티컬] " : string.Empty, skillName, designFightFunction._index));

			//changeFeature
			if (designSkill._changeFeature.Length > 0)
			{
				_objectSpine.ChangeFeature (designSkill._changeFeature);
			}

			//changeFeatureAnimation
			if (designSkill._changeFeatureAnimation.Length > 0)
			{
				_objectSpine.ChangeFeatureAnimation (designSkill._changeFeatureAnimation);
			}

			//actionAnimation
			if (designSkill._actionAnimation.Length > 0)
			{
				_objectSpine.ChangeAnimation (Util.FindEnumValue<ObjectSpine.Animation> (designSkill._actionAnimation), false);
			}

			//스킬 특정 능력 아니면 스킬 참조한 곳 이펙에서 처리한다.
			if (designFightFunction._type == (int)BaseFightFunction.eBattleSkillType.eSkillEffectX)
			{
				for(int i = 0; i < designFightFunction._valueList.Count; i += 6)
				{
					int spineValue = (int)designFightFunction._valueList [i];
					float timeScale = designFightFunction._valueList [i + 4] / 100f;

					//런 - 속도
					if (spineValue == (int)DesignSkillEffect.SpineValueType.RunTimeScale)
					{
						_objectSpine.SetRunAnimationTimeScale(timeScale / 100);
					}

				}
			}
			else if (designFightFunction._type == (int)BaseFightFunction.eBattleSkillType.Vampire)
			{
				// For Vampire the owner shows the damage negated, so a positive drain appears as a
				// heal label on the caster.
				createDamageLabel (isCritical, -damage);
			}
			// Only effects whose timing is SkillUse are spawned here. attackDistance is passed
			// along so that Bullet-positioned effects span the gap to the target.
			CreateSkillEffect (DesignSkillEffect.EffectTimming.SkillUse, designFightFunction, null, attackDistance);
        }
        else
        {
			string damageStr = damage >= 0 ? "[FF0000]"+damage.ToString () : "[66FF00]"+damage.ToString ();
			BattleScene._battleLog.setString (_battleObj._isPlayer1, string.Format("[{0}/{1}/{2}][SKILL HIT] : [[FFFF00]{5}[-]/{6}] [데미지] {3} {4}", _battleObj._isPlayer1 ? "P1" : "P2", _battleObj._data.getName (), _battleObj._slot, damageStr, isCritical == true ? "[크리티컬] " : string.Empty, skillName, designFightFunction._index));

			if (designFightFunction._type == (int)BaseFightFunction.eBattleSkillType.eSkillEffectX)
			{
				for(int i = 0; i < designFightFunction._valueList.Count; i += 6)
				{
					int spineValue = (int)designFightFunction._valueList [i];
					float timeScale = designFightFunction._valueList [i + 4] / 100f;

					//런 - 속도
					if (spineValue == (int)DesignSkillEffect.SpineValueType.RunTimeScale)
					{
						_objectSpine.SetRunAnimationTimeScale(timeScale / 100);
					}
				}
			}
			else if (designFightFunction._type == (int)BaseFightFunction.eBattleSkillType.ConsecutiveAttack)
			{
				// ConsecutiveAttack splits the label into value[0] pieces. Each piece is offset by
				// value[2] when the list has more than two entries, and by 0.1 otherwise. For
				// example, damage 300 with a count of 3 shows three "100" labels.
				int reapeatCount = (int)designFightFunction._valueList[0];
				float repeatTerm = 0.1f;
				if (designFightFunction._valueList.Count > 2)
				{
					repeatTerm = designFightFunction._valueList[2];
				}

				createDamageLabel(isCritical, damage, reapeatCount, repeatTerm);
			}
			else
			{
				createDamageLabel (isCritical, damage);
			}

			//actionBuffLog
			DesignFightFunction designFightFunctionTmp = null; 
			// One log line is written per action buff id on this unit, each showing the buff's
			// fight function type.
			for (int i = 0; i < _battleObj._actionBuffList.Count; i++)
			{
				designFightFunctionTmp = TableManager.Instance.GetDesignFightFunction (_battleObj._actionBuffList[i]);

				damageStr = damage >= 0 ? "[FF0000]"+damage.ToString () : "[66FF00]"+damage.ToString ();
				BattleScene._battleLog.setString (_battleObj._isPlayer1, string.Format("[{0}/{1}/{2}][ACTION BUFF] : [[FFFF00]{5}[-]] [데미지] {3} {4}", _battleObj._isPlayer1 ? "P1" : "P2", _battleObj._data.getName (), _battleObj._slot, damageStr, isCritical == true ? "[크리티컬] " : string.Empty, (BaseFightFunction.eBattleSkillType)designFightFunctionTmp._type));
			}

			// The action buff list is passed along. CreateSkillEffect first plays Resist effects
			// for these buffs and skips any Attack effect that lists a buff's type in its ignore
			// list.
			CreateSkillEffect (DesignSkillEffect.EffectTimming.Attack, designFightFunction, _battleObj._actionBuffList);
			SkillHitShaking (designSkill);
        }
    }

    public void move(BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2 type, int val1, int val2, int val3, BattleObject battleObj, decimal time)
    {
        if(_isDeath)
            return;

        if (type == BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_JUMP)
        {
            // For a jump, val2 is hundredths of a second, so 50 gives a 0.5 s jump. val3 equal to
            // 1 selects the owner style of jump.
            moveJump( val1, (float) (val2 / 100f), val3, battleObj);
        }
        else
        {
            // The run animation is started only when the current animation's enum value is below
            // run. Animations ordered at or after run are left playing.
            if (_objectSpine.GetCurrentAnimation() < ObjectSpine.Animation.run)
                _objectSpine.ChangeAnimation(ObjectSpine.Animation.run, false);

            // Move time accumulates instead of replacing the old value. Several moves queued
            // before movePosition drains them add up.
            _remainMoveValue += battleObj._moveEndTime - battleObj._moveStartTime;
        }
    }

	public void updateHp()
    {
		if(_isDeath)
			return;

		// Zero or negative HP pins the bar at 0. Otherwise the bar shows cur/max as a fraction,
		// for example 750 of 1000 gives 0.75.
		if(_battleObj._curHp <= 0)
			_hpSlider.value = 0;
		else
		{
			decimal curHpRatio = _battleObj._curHp / (decimal)_battleObj._maxHp;
			_hpSlider.value = (float)curHpRatio;
		}
    }

	/// <summary>
	/// A negative amount means healing and uses the heal prefabs with a "+" prefix. divideCount
	/// labels are spawned, each showing amount / divideCount truncated to an int. The i-th label
	/// passes (i - 1) * divideTerm to PlaySequence, so with term 0.1 the offsets are 0, 0.1 and
	/// 0.2. A divideCount of 0 spawns nothing.
	/// </summary>
	public void createDamageLabel(bool isCritical, float amount, int divideCount = 1, float divideTerm = 0f)
    {
        if(_isDeath)
            return;

        // Amounts whose integer part is zero, from -0.99 to 0.99, produce no label.
        if ((int)amount == 0)
            return;

        BattleScene battleScene = SceneDirector.GetCurScene() as BattleScene;
        if (null == battleScene)
            return;

        for (int i = 1; i <= divideCount; i++)
        {
            GameObject labelObj = null;
            if (amount < 0)
            {
                if (isCritical)
                    labelObj = NGUITools.AddChild(gameObject, battleScene._prefabHealCriticalLabel);
                else
                    labelObj = NGUITools.AddChild(gameObject, battleScene._prefabHealLabel);
            }
            else
            {
                if (isCritical)
                    labelObj = NGUITools.AddChild(gameObject, battleScene._prefabCriticalLabel);
                else
                    labelObj = NGUITools.AddChild(gameObject, battleScene._prefabDamageLabel);
            }
    		labelObj.SetActive (true);
			// After creation under this unit, the label is moved under the scene's damage-label
			// parent. Its position is therefore kept relative to the shared label layer instead of
			// the unit.
			labelObj.transform.parent = battleScene._prefabDamageLabel.transform.parent;
			labelObj.name = "DamageLabel";

			UILabel damageLabela = labelObj.transform.Find("Label").GetComponent<UILabel>();
            if (amount < 0)
    			damageLabela.text = string.Format ("+{0}", (int)Math.Abs((amount / divideCount)));
			else
				damageLabela.text = string.Format ("{0}", (int)(amount / divideCount));

			AnimationSequence seq = labelObj.AddComponent<AnimationSequence> ();
            if (amount < 0)
                seq.PlaySequence(isCritical == true ? "Ani_FontCriticalHeal" : "Ani_FontHeal", (i - 1) * divideTerm);
            else
                seq.PlaySequence(isCritical == true ? "Ani_FontCritical" : "Ani_FontDamage", (i - 1) * divideTerm);
        }
    }

    /// <summary>
    /// Grays the bottom UI pieces that are assigned and hides the HP bar. It then sets _isDeath,
    /// which turns off later HP, label, movement and effect updates, and plays the death
    /// presentation chosen by _tombType. Calling it twice appends " Death" to the name twice.
    /// </summary>
    public void death()
    {
        if (_bottomDeathMark != null)
            _bottomDeathMark.alpha = 1F;
        if (_bottomImage != null)
            _bottomImage.color = Color.gray;
        if (_bottomJobMark != null)
            _bottomJobMark.color = Color.gray;
        if (_bottomLevelLabel != null)
            _bottomLevelLabel.color = Color.gray;
        if (_bottomNameLabel != null)
            _bottomNameLabel.color = Color.gray;

		if (_hpSlider != null)
			_hpSlider.gameObject.SetActive (false);
        _isDeath = true;
        gameObject.name = gameObject.name + " Death";

		if (_tombType == DesignSkill.TombType.None)
		{
	        _objectSpine.SetDeath(_battleObj._isPlayer1);

	        //cube boss
			if (_battleObj._data is Monster)
			{
				DesignMonster designData = (_battleObj._data as Monster).getDesignData();
				if (designData._isBoss != DesignMonster.BossType.None)
				{
					//버블보스
					_objectSpine.transform.localScale = new Vector3(3f, 3f, 1f);
				}
			}
		}
		else if (_tombType == DesignSkill.TombType.SummonDestroy)
		{
			SetSummonDestroy ();
		}

		// Persistent buff effects under the effect root are removed on death. Screen-level buff
		// effects are not touched here.
		HideAllSkillEffectRefEffect ();
    }

	public void SetSummonDestroy()
	{
		// Does nothing unless _tombType is SummonDestroy. The spine is hidden and the shadow
		// target faded to 0.1 alpha while a destroy effect plays under "Body".
		if (_tombType == DesignSkill.TombType.SummonDestroy)
		{
			_objectSpine.gameObject.SetActive (false);
			_spineTarget.alpha = 0.1f;

			GameObject fxDestroy = ResManager.GetObject ("FxData/", "Prefab_Fx_MonsterDestroy");
			GameObject fxObject = NGUITools.AddChild (transform.Find ("Body").gameObject, fxDestroy);

			AnimationSequence seq = fxObject.AddComponent<AnimationSequence> ();
			seq.PlaySequence ("FxDestroy");
		}
	}

    /// <summary>
    /// Called per tick with the elapsed time. It spends min(timeTerm, remaining) of the queued move
    /// time, and x changes by that time multiplied by _moveSpeed. For example, 0.25 remaining with
    /// ticks of 0.1 moves for 0.1, 0.1 and then 0.05.
    /// </summary>
    public void movePosition(decimal timeTerm)
    {
        if (_isDeath)
            return;

        // With nothing left to move, the unit returns to idle only when its current animation is
        // ordered before run.
        if (_remainMoveValue <= 0)
        {
			if (_objectSpine.GetCurrentAnimation() < ObjectSpine.Animation.run)
				_objectSpine.ChangeAnimation(ObjectSpine.Animation.idle, false);
            return;
        }

		decimal moveTime = 0;
        if (_remainMoveValue - timeTerm > 0)
        {
            moveTime = timeTerm;
        }
        else
        {
            moveTime = _remainMoveValue;
        }

		if (_objectSpine.GetCurrentAnimation() < ObjectSpine.Animation.run && _objectSpine.GetCurrentAnimation() != ObjectSpine.Animation.run)
			_objectSpine.ChangeAnimation(ObjectSpine.Animation.run, false);

        _remainMoveValue -= moveTime;

        Vector2 movePosition = new Vector2();
		movePosition.x = (float)(moveTime * _battleObj._moveSpeed);

		if (_battleObj._isPlayer1)
		{
			// The bound is checked before the step, so the last step can end past _posXMax. Player
			// 1 moves toward +x and the other side toward -x, down to _posXMin.
			if(transform.localPosition.x < Battle._posXMax)
			{
				transform.localPosition += new Vector3(movePosition.x, 0f, 0f);
			}
		}
		else
		{
			if(transform.localPosition.x > Battle._posXMin)
			{
				transform.localPosition -= new Vector3(movePosition.x, 0f, 0f);
			}
		}
    }

    private void moveJump(int amount, float jumpTime, int isOwner, BattleObject battleObj)
    {
		// The jump lands at the data's x and the base y, and starts at the current x with y forced
		// to _posY. The z of the landing point is 0.
		Vector3 resultPos = new Vector3 ((float)battleObj._pos.x, 0f, 0f);
		resultPos.y = _posY;

		Vector3 startPos = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
		startPos.y = _posY;

		//jump
        if (isOwner == 1)
        {
			// The owner case passes 0 and 0 as the last two TweenJump arguments. The other case
			// passes 20 and 1.
			TweenJump.Begin(gameObject, jumpTime, startPos, resultPos, 0f, 0);
        }
        else
        {
			TweenJump.Begin(gameObject, jumpTime, startPos, resultPos, 20f, 1);
        }
    }

	/// <summary>
	/// Spacing starts at 50 and shrinks by 10 for each object above 5, with a floor of 5. The count
	/// is treated as at least 5. For example, a count of 7 gives a gap of 30, so slot 2 sits at
	/// _posXMin + 150 for player 1 and at _posXMax - 150 for the other side. A count of 12 gives 50
	/// - 70, which is clamped to 5.
	/// </summary>
	public void initializePosition(int priority, int maxObjectCount)
    {
        int objPosGap = 50;
		objPosGap -= (10 * (Math.Max (5, maxObjectCount) - 5)); 
        objPosGap  = Math.Max (5, objPosGap);

        if(_battleObj._isPlayer1)
			transform.localPosition = new Vector3 (Battle._posXMin + (Math.Max (5, maxObjectCount) - priority) * objPosGap, _posY, 0);
        else
			transform.localPosition = new Vector3 (Battle._posXMax - (Math.Max (5, maxObjectCount) - priority) * objPosGap, _posY, 0);
    }

	public void HideAllSkillEffectRefEffect()
	{
		Transform trans = null;
		BattleSkillEffectRef battleRef = null;
		// Unity's Destroy takes effect at the end of the frame. childCount therefore stays the
		// same during the loop, and indexing by i stays valid while children are marked for
		// removal.
		for (int i = 0; i < _effectRoot.transform.childCount; i++)
		{
			trans = _effectRoot.transform.GetChild (i);
			if (trans == null)
			{
				continue;
			}

			battleRef = trans.GetComponent<BattleSkillEffectRef> ();
			if (battleRef != null)
			{
				GameObject.Destroy (trans.gameObject);
			}
		}
	}

	public void RemoveAllTargetEffect()
	{
		// Unlike HideAllSkillEffectRefEffect, this clears every child of the effect root, not just
		// the ref-counted buffs.
		Util.RemoveChild (_effectRoot.transform, false);
	}

    public void CreateHit()
    {
        if (_isDeath)
            return;


        GameObject hitObj = ResManager.GetObject("FxData/", "Prefab_Hit");
		GameObject obj = NGUITools.AddChild (_effectRoot, hitObj);
		obj.name = "Hit";

		// Each particle system, including inactive ones, is stopped and replayed so that the
		// prefab's effects start fresh.
		ParticleSystem[] paArray = obj.GetComponentsInChildren<ParticleSystem> (true);

		for (int i = 0; i < paArray.Length; i++)
		{
			paArray [i].Stop ();
			paArray [i].Play ();
		}

		AnimationSequence seq = obj.AddComponent<AnimationSequence> ();
		seq.PlaySequence ("FxDestroy");
    }

    private void CreateBulletAttackEffect(float distance, DesignSkillEffect designSkillEffect)
    {
        if (_isDeath)
            return;
        
        float dst = distance;
        // The bullet length is corrected for the unit's size ratio as distance + distance * (1 -
        // ratio). For example, 200 at ratio 1.5 gives 100, and at ratio 0.5 it gives 300.
        if(_battleObj._data._sizeRatio != 1.0m)
            dst += (float)((decimal)distance * (1.0m - _battleObj._data._sizeRatio));

        GameObject obj = null;
        if (designSkillEffect == null)
            obj = ResManager.GetObject("FxData/", "Prefab_Bullet");
        else
            obj = ResManager.GetObject(designSkillEffect._effectFolder, designSkillEffect._effectName);

		GameObject la = NGUITools.AddChild (_effectRoot, obj);

        UITexture la_texture_0 = la.transform.Find("Bullet").GetComponent<UITexture>();
        // Only the width of the "Bullet" texture is set to the corrected length. The height stays
        // as it is in the prefab.
        la_texture_0.SetDimensions((int)dst, la_texture_0.height);
        AnimationSequence seq = la_texture_0.gameObject.AddComponent<AnimationSequence>();

        if (_battleObj._isPlayer1)
        {
            // Player 1's bullet is mirrored on x, matching the spine flip for that side.
            la.transform.localScale = new Vector3(-1f, 1f, 1f);
            seq.PlaySequence("Bullet_player", this.EndBullet);
        }
        else
        {
            seq.PlaySequence("Bullet_enemy", this.EndBullet);
        }


        if (designSkillEffect == null)
        {
            // The default bullet always plays the bow sound. A designed bullet plays its own sound
            // only when one is named.
            SoundManager.Instance.PlayBattleSE("Sound/SE/", "Battle_AttackBow");
        }
        else
        {
            if (designSkillEffect._soundName.Length > 0)
            {
                SoundManager.Instance.PlayBattleSE(designSkillEffect._soundFolder, designSkillEffect._soundName);
            }
        }
    }

    public void CreateChainEffect(Transform form, float time)
    {
        if (_isDeath)
            return;

        GameObject fxObj = ResManager.GetObject("FxData/", "Prefab_Chain");
        GameObject obj = NGUITools.AddChild(_effectRoot, fxObj);
        obj.transform.localPosition = new Vector3(0f, 50f, 0);

        BattleChain chain = obj.GetComponent<BattleChain>();
        // The chain is built from the given transform to this unit, 50 units above the effect
        // root.
        chain.SetChain(form, transform, time);
    }

    private void EndBullet(GameObject obj)
    {
		// The animation sequence runs on the "Bullet" child, so its parent is the whole bullet
		// instance, and destroying the parent removes it.
		GameObject.Destroy (obj.transform.parent.gameObject);
    }

    /// <summary>
    /// Spawns the effects of one fight function that match the given timing. A Bullet position
    /// fires a bullet, a Time timing creates or reuses a named, ref-counted persistent buff, and
    /// other timings get a one-shot FxDestroy animation. Sound and color changes run even when no
    /// prefab loads.
    /// </summary>
    public void CreateSkillEffect(DesignSkillEffect.EffectTimming timming, DesignFightFunction designFightFunction, List<int> battleSkillTypeList  = null, float attackDistance = 0f )
    {
        if (_isDeath)
            return;

        if( designFightFunction == null)
            return;

        if (designFightFunction._skillEffectList.Count == 0)
            return;

        // For the passed buff list, each distinct fight function id first gets its Resist-timing
        // effects. The recursive call passes null, so the recursion goes only one level deep, and
        // equalCheckList stops duplicate ids from playing twice.
        if(battleSkillTypeList != null)
        {
            List<int> equalCheckList = new List<int>();
            DesignFightFunction designFightFunctionTmp = null;
            for(int i = 0; i < battleSkillTypeList.Count; i++)
            {
                int skillTypeTmp = battleSkillTypeList[i];
                if (equalCheckList.Contains(skillTypeTmp))
                    continue;

                designFightFunctionTmp = TableManager.Instance.GetDesignFightFunction(skillTypeTmp);
                if(designFightFunctionTmp == null)
                    continue;
                
                CreateSkillEffect(DesignSkillEffect.EffectTimming.Resist, designFightFunctionTmp, null);
				equalCheckList.Add(skillTypeTmp);
            }
        }

        DesignSkillEffect designSkillEffect = null;
        for (int i = 0; i < designFightFunction._skillEffectList.Count; i++)
        {
            int effectID = designFightFunction._skillEffectList[i];
            if(effectID == 0)
                continue;

            designSkillEffect = TableManager.Instance.getSkillEffect(effectID);
            if (designSkillEffect == null)
                continue;

            if (designSkillEffect._effectTimming != timming)
                continue;

            if (designSkillEffect._position == DesignSkillEffect.Position.Bullet)
            {
                // Bullet effects skip the ignore check, the sound step and the color step below.
                // CreateBulletAttackEffect plays their sound itself.
                CreateBulletAttackEffect(attackDistance, designSkillEffect);
                continue;
            }
            else
            {
                if (battleSkillTypeList != null && battleSkillTypeList.Count > 0)
                {
                    bool isIgnoreEffect = false;
                    DesignFightFunction designFightFunctionTmp = null;
                    for (int j = 0; j < battleSkillTypeList.Count; j++)
                    {
                        int skillTypeTmp = battleSkillTypeList[j];
                        designFightFunctionTmp = TableManager.Instance.GetDesignFightFunction(skillTypeTmp);

                        // An effect is dropped when any listed buff's fight function type appears
                        // in its _ignoreOtherEffect list.
                        if (designSkillEffect._ignoreOtherEffect.Contains(designFightFunctionTmp._type))
                        {
                            isIgnoreEffect = true;
                            break;
                        }
                    }
                    if (isIgnoreEffect)
                        continue;
                }
            }

            
			GameObject effectPrefabKey = null;
			if (designSkillEffect._effectName.Length > 0)
			{
                effectPrefabKey = ResManager.GetObject(designSkillEffect._effectFolder, designSkillEffect._effectName);
			}
			if (effectPrefabKey != null)
			{
				GameObject obj = null;
				// Time-timing effects are stored under their effect name plus "Buff" in the root
				// for their position. An existing instance is reused instead of spawning a second
				// copy.
				if (designSkillEffect._effectTimming == DesignSkillEffect.EffectTimming.Time)
				{
					Transform tr = null;
                    if (designSkillEffect._position == DesignSkillEffect.Position.Self)
						tr = _effectRoot.transform.Find (designSkillEffect._effectName+"Buff");
					else if (designSkillEffect._position == DesignSkillEffect.Position.Screen)
						tr = BattleScene._effectScreenRoot.transform.Find (designSkillEffect._effectName + "Buff");
					else if (designSkillEffect._position == DesignSkillEffect.Position.Screen_Self)
						tr = BattleScene._effectScreenSelfRoot.transform.Find (designSkillEffect._effectName + "Buff");

					if (tr != null)
					{
						obj = tr.gameObject;
					}
				}

				if (obj == null)
				{
				    if (designSkillEffect._position == DesignSkillEffect.Position.Self)
						obj = NGUITools.AddChild (_effectRoot,  effectPrefabKey);
                    else if (designSkillEffect._position == DesignSkillEffect.Position.Screen)
						obj = NGUITools.AddChild (BattleScene._effectScreenRoot,  effectPrefabKey);
                    else if (designSkillEffect._position == DesignSkillEffect.Position.Screen_Self)
                    {
						obj = NGUITools.AddChild (BattleScene._effectScreenSelfRoot,  effectPrefabKey);
						obj.transform.localPosition = new Vector3 (transform.localPosition.x, _effectRoot.transform.localPosition.y, _effectRoot.transform.localPosition.z);
                    }

					Log.Normal ("effect Add "+designSkillEffect._id+"  "+designSkillEffect._effectTimming.ToString());

					// Every RenderQChanger in the new effect gets a TargetRenderQChanger. Self
					// effects follow this unit's shadow sprite with 2, and screen effects follow
					// the scene's spine target with 20.
					RenderQChanger[] renderQArray = obj.GetComponentsInChildren<RenderQChanger> (true);
					TargetRenderQChanger renderQ = null;
					for (int z = 0; z < renderQArray.Length; z++)
					{
						RenderQChanger changer = renderQArray [z];
						renderQ = changer.gameObject.GetComponent<TargetRenderQChanger> ();
						if (renderQ == null) {
							renderQ = changer.gameObject.AddComponent<TargetRenderQChanger> ();
						}

						if (designSkillEffect._position == DesignSkillEffect.Position.Self)
						{
							renderQ.SetTarget (_spineTarget, 2);
						}
						else if (designSkillEffect._position == DesignSkillEffect.Position.Screen || designSkillEffect._position == DesignSkillEffect.Position.Screen_Self)
						{
							renderQ.SetTarget (BattleScene._spineTarget, 20);
						}
					}						
					

					obj.name = designSkillEffect._effectName;
					if (designSkillEffect._effectTimming == DesignSkillEffect.EffectTimming.Time)
					{
						// The name and the BattleSkillEffectRef are what later lookups,
						// HideAllSkillEffectRefEffect and RemoveSkillEffect rely on to find this
						// instance.
						obj.AddComponent<BattleSkillEffectRef> ();
						obj.name = designSkillEffect._effectName+"Buff";
					}
					if (designSkillEffect._position == DesignSkillEffect.Position.Self)
                    {
                        if (designSkillEffect._isScale)
                        {
                            // The scale is the unit's own scale multiplied by _particleScale. For
                            // example, a size ratio of 1.2 and an effect size of 1.5 give 1.8.
                            obj.transform.localScale =
                                new Vector3(transform.localScale.x * _particleScale,
                                    transform.localScale.y * _particleScale,
                                    transform.localScale.z * _particleScale);

                            ParticleScaling ps = obj.AddComponent<ParticleScaling>();
                            ps.SetScale(_particleScale);
                        }
                    }
                }

				if (!_battleObj._isPlayer1)
				{
					// The other side's effects are turned 180 degrees around y. This also applies
					// to reused persistent instances.
					obj.transform.localRotation = Quaternion.Euler (0f, 180f, 0f);
				}

				if (designSkillEffect._effectTimming == DesignSkillEffect.EffectTimming.Time)
				{				
					// Every application of a Time effect, new or reused, adds one reference.
					// RemoveSkillEffect removes one per call to keep the count paired.
					BattleSkillEffectRef skillRef = obj.GetComponent<BattleSkillEffectRef> ();
					if (skillRef != null)
						skillRef.AddRef ();
				}
				else
				{
					Animation anim = obj.GetComponent<Animation> ();
					if (anim == null)
					{
						anim = obj.AddComponent<Animation> ();
					}
					string animationName = "FxDestroy";
					// The shared FxDestroy clip is loaded and attached only if the effect's
					// Animation lacks it, so the sequence below can always play it.
					if (anim.GetClip (animationName) == null)
					{
						AnimationClip animationClip = ResManager.GetAnimationClip("Common/Animation/", animationName);
						anim.AddClip (animationClip, animationName);
					}
					
					AnimationSequence seq = obj.AddComponent<AnimationSequence> ();
					seq.PlaySequence (animationName);
				}
			}

			if (designSkillEffect._soundName.Length > 0)
			{
				SoundManager.Instance.PlayBattleSE (designSkillEffect._soundFolder, designSkillEffect._soundName);
			}

			// Red and Ice are short 0.2 s color flashes. Poison and Darkness are switched on and
			// stay on until RemoveSkillEffect switches them off.
			if (designSkillEffect._colorEffect == (int)DesignSkillEffect.ColorEffectType.Red)
			{
				_objectSpine.ChangeColor (Color.red, 0.2f);
			}
			else if (designSkillEffect._colorEffect == (int)DesignSkillEffect.ColorEffectType.Poison)
			{
				_objectSpine.SetPoison (true);
			}
			else if (designSkillEffect._colorEffect == (int)DesignSkillEffect.ColorEffectType.Ice)
			{
				_objectSpine.ChangeColor (Util.GetColor(107f, 227f, 255f), 0.2f);
			}
			else if (designSkillEffect._colorEffect == (int)DesignSkillEffect.ColorEffectType.Darkness)
			{
				_objectSpine.SetDarkness (true);
			}
        }
    }

	/// <summary>
	/// The counterpart of the Time branch of CreateSkillEffect. It finds each persistent effect by
	/// the same name, root and position, and drops one reference. It also clears poison or
	/// darkness, and it still runs after death.
	/// </summary>
	public void RemoveSkillEffect(DesignFightFunction designFightFunction)
	{
		if( designFightFunction == null)
			return;

		if (designFightFunction._skillEffectList.Count == 0)
			return;

		DesignSkillEffect designSkillEffect = null;
		for (int i = 0; i < designFightFunction._skillEffectList.Count; i++)
		{
			int effectID = designFightFunction._skillEffectList[i];
			if(effectID == 0)
				continue;

			designSkillEffect = TableManager.Instance.getSkillEffect(effectID);
			if (designSkillEffect == null)
				continue;

			if (designSkillEffect._effectTimming != DesignSkillEffect.EffectTimming.Time)
				continue;

			Transform tr = null;
			if (designSkillEffect._position == DesignSkillEffect.Position.Self)
				tr = _effectRoot.transform.Find (designSkillEffect._effectName+"Buff");
			else if (designSkillEffect._position == DesignSkillEffect.Position.Screen)
				tr = BattleScene._effectScreenRoot.transform.Find (designSkillEffect._effectName + "Buff");
			else if (designSkillEffect._position == DesignSkillEffect.Position.Screen_Self)
				tr = BattleScene._effectScreenSelfRoot.transform.Find (designSkillEffect._effectName + "Buff");

			if (tr != null)
			{
				BattleSkillEffectRef skillRef = tr.GetComponent<BattleSkillEffectRef> ();
				if (skillRef != null)
				{
					skillRef.RemoveRef ();
				}
			}

			if (designSkillEffect._colorEffect == (int)DesignSkillEffect.ColorEffectType.Poison)
			{
				_objectSpine.SetPoison (false);
			}
			else if (designSkillEffect._colorEffect == (int)DesignSkillEffect.ColorEffectType.Darkness)
			{
				_objectSpine.SetDarkness (false);
			}
		}
	}

	private void SkillHitShaking(DesignSkill designSkill)
	{
		if (BattleScene._shaking == null)
			return;

		if (designSkill._hitShaking == DesignSkill.HitShaking.None)
			return;

		if (designSkill._hitShaking == DesignSkill.HitShaking.Level_1)
		{
			// The three levels pass increasing value pairs to StartShaking. None, and a null
			// shaker, do nothing.
			BattleScene._shaking.StartShaking (0.2f, 2f);
		}
		else if (designSkill._hitShaking == DesignSkill.HitShaking.Level_2)
		{
			BattleScene._shaking.StartShaking (0.5f, 5f);
		}
		else if (designSkill._hitShaking == DesignSkill.HitShaking.Level_3)
		{
			BattleScene._shaking.StartShaking (1f, 10f);
		}
	}

	/// <summary>
	/// A character or monster data entry whose design id is 0 is treated as absent and cleared to
	/// null.
	/// </summary>
	public static void initDataBattleObject(BattleObject obj)
	{
		if (obj._characterData != null && obj._characterData._designId == 0)
			obj._characterData = null;

		if (obj._monsterData != null	&&	obj._monsterData._designId == 0)
			obj._monsterData = null;
	}

	public void setBattleObjectData(BattleObject data)
	{
		// Newer snapshots replace the stored data only when their _refCount is strictly greater.
		// For example, with a current count of 5, an incoming 5 is ignored and a 6 is taken and
		// the HP bar refreshed.
		if (_battleObj._refCount < data._refCount)
		{
			_battleObj = data;
			updateHp ();
		}
	}

	private void LogSkillEffect(DesignSkillEffect.EffectTimming timming, DesignFightFunction designFightFunction, DesignSkillEffect designSkillEffect, List<int> battleSkillTypeList, float attackDistance)
	{
		// Builds a single warning line with the timing, fight function index, effect id, slot, the
		// character or monster name and the effect name.
		string log = "CreateSkillEffect - ";
		log += "timming - " + timming.ToString () + "  ";
		log += "fightFuncionID - " + designFightFunction._index + "  ";
		log += "skillEffectID - " + designSkillEffect._id + "  ";
		log += "slot - " + _battleObj._slot;

		if (_battleObj._data is Character)
		{
			DesignCharacter designData = (_battleObj._data as Character).getDesignData();
			log += "  character " + TableManager.String (designData._name);
		}
		else if (_battleObj._data is Monster)
		{
			DesignMonster designData = (_battleObj._data as Monster).getDesignData();
			log += "  monster " + TableManager.String (designData._name);
		}
		log += "  effect - " + designSkillEffect._effectName;

		Log.Warning (log);
	}
}
