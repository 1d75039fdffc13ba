using UnityEngine;
using Spine.Unity;

/// <summary>
/// A character or monster figure drawn with Spine (SpineData/Prefab_ObjectSpine: this component with
/// a SkeletonAnimation, a RenderQChanger and a TargetRenderQChanger). Looping states (idle, run,
/// victory) play until changed; an attack plays once and falls back to idle.
/// </summary>
public class ObjectSpine : MonoBehaviour
{
	/// <summary>
	/// The names are the Spine animation names. States before run can be replaced by running;
	/// from run on they are actions the caller lets finish.
	/// </summary>
	public enum Animation
	{
		idle,
		run,
		attack,
		victory,
	}

	/// <summary> Art is laid out in a box of this size at scale 1. </summary>
	const float BASE_SIZE = 100f;

	SkeletonAnimation _skeletonAnimation;
	Animation _curAnimation = Animation.idle;
	bool _isFlipX = false;
	bool _isDeathAutoDestroy = true;
	float _runTimeScale = 1f;
	Color _color = Color.white;
	Color _tintColor = Color.white;

	SkeletonAnimation Skeleton
	{
		get
		{
			if (_skeletonAnimation == null)
				_skeletonAnimation = GetComponent<SkeletonAnimation>();
			return _skeletonAnimation;
		}
	}

	/// <summary>
	/// Loads the skeleton data of folder/data and starts animation. A target widget makes the
	/// figure draw relative to it (SetRenderQValue sets the offset).
	/// </summary>
	public void Init(string folder, string data, Animation animation, UIWidget target = null)
	{
		LoadSkeleton(folder, data, string.Empty, target);
		ChangeAnimation(animation, true);
	}

	/// <summary>
	/// A figure that plays aniOnce in skinOnce once, then aniLoop in skinLoop for good (e.g. the
	/// character's entrance in its info popup). An empty name falls back to the loop.
	/// </summary>
	public void Init(string folder, string data, string aniOnce, string skinOnce, string aniLoop, string skinLoop, UIWidget target)
	{
		LoadSkeleton(folder, data, string.IsNullOrEmpty(aniOnce) ? skinLoop : skinOnce, target);

		Skeleton.state.Complete -= CompleteOnce;
		if (string.IsNullOrEmpty(aniOnce))
		{
			Skeleton.state.SetAnimation(0, aniLoop, true);
			return;
		}

		_loopAnimation = aniLoop;
		_loopSkin = skinLoop;
		Skeleton.state.SetAnimation(0, aniOnce, false);
		Skeleton.state.Complete += CompleteOnce;
	}

	string _loopAnimation;
	string _loopSkin;

	void CompleteOnce(Spine.TrackEntry trackEntry)
	{
		Skeleton.state.Complete -= CompleteOnce;
		ChangeSkin(_loopSkin);
		Skeleton.state.SetAnimation(0, _loopAnimation, true);
	}

	void LoadSkeleton(string folder, string data, string skin, UIWidget target)
	{
		Skeleton.skeletonDataAsset = ResManager.GetSkeletonDataAsset(folder, data);
		Skeleton.initialSkinName = skin;
		Skeleton.Initialize(true);
		Skeleton.state.Complete += CompleteAnimation;

		RenderQChanger changer = GetComponent<RenderQChanger>();
		if (changer != null)
			changer.InitRenderQueue();

		if (target != null)
		{
			TargetRenderQChanger targetChanger = GetComponent<TargetRenderQChanger>();
			if (targetChanger == null)
				targetChanger = gameObject.AddComponent<TargetRenderQChanger>();
			targetChanger.SetTarget(target, 0);
		}
	}

	void ChangeSkin(string skin)
	{
		if (Skeleton.initialSkinName == skin)
			return;

		Skeleton.initialSkinName = skin;
		Skeleton.Initialize(true);
		Skeleton.state.Complete += CompleteAnimation;
	}

	/// <summary>
	/// An attack ends in idle; a death removes the figure unless SetDeathAutoDestroy(false).
	/// </summary>
	void CompleteAnimation(Spine.TrackEntry trackEntry)
	{
		if (trackEntry.Animation.Name.Equals(DEATH))
		{
			if (_isDeathAutoDestroy)
				Destroy(gameObject);
		}
		else if (_curAnimation == Animation.attack)
		{
			ChangeAnimation(Animation.idle, true);
		}
	}

	const string DEATH = "death";
	const string LOSE = "lose";

	/// <summary>
	/// Plays animation; the one already playing is restarted only when isForce is set.
	/// </summary>
	public void ChangeAnimation(Animation animation, bool isForce)
	{
		if (!isForce && _curAnimation == animation && Skeleton.AnimationName == animation.ToString())
			return;

		_curAnimation = animation;
		Skeleton.state.SetAnimation(0, animation.ToString(), animation != Animation.attack);
	}

	public Animation GetCurrentAnimation()
	{
		return _curAnimation;
	}

	public void SetRun()
	{
		ChangeAnimation(Animation.run, false);
	}

	public void SetWin()
	{
		ChangeAnimation(Animation.victory, false);
	}

	public void SetLose()
	{
		Skeleton.state.SetAnimation(0, LOSE, true);
	}

	/// <summary>
	/// Plays the death once, turned to face as isFlipX says.
	/// </summary>
	public void SetDeath(bool isFlipX)
	{
		SetFlipX(isFlipX);
		Skeleton.state.SetAnimation(0, DEATH, false);
	}

	public void SetDeathAutoDestroy(bool isAutoDestroy)
	{
		_isDeathAutoDestroy = isAutoDestroy;
	}

	/// <summary>
	/// A skill that changes the figure's look: skin is the skin to wear.
	/// </summary>
	public void ChangeFeature(string skin)
	{
		ChangeSkin(skin);
		Skeleton.state.SetAnimation(0, _curAnimation.ToString(), _curAnimation != Animation.attack);
	}

	/// <summary> Plays a skill's own animation once, then falls back to idle. </summary>
	public void ChangeFeatureAnimation(string animation)
	{
		_curAnimation = Animation.attack;
		Skeleton.state.SetAnimation(0, animation, false);
	}

	/// <summary> Speed of the run (1 is normal), e.g. raised by a haste effect. </summary>
	public void SetRunAnimationTimeScale(float timeScale)
	{
		_runTimeScale = timeScale;
	}

	/// <summary> Render queue offset from the target widget. </summary>
	public void SetRenderQValue(int value)
	{
		TargetRenderQChanger targetChanger = GetComponent<TargetRenderQChanger>();
		if (targetChanger != null)
			targetChanger.ChangeRenderQ(value);
	}

	public void SetFlipX(bool isFlipX)
	{
		_isFlipX = isFlipX;
		Vector3 scale = transform.localScale;
		scale.x = isFlipX ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
		transform.localScale = scale;
	}

	/// <summary> Fits the figure into a box of width x height. </summary>
	public void SetScale(float width, float height)
	{
		transform.localScale = new Vector3((_isFlipX ? -width : width) / BASE_SIZE, height / BASE_SIZE, 1f);
	}

	public void SetScale(float size)
	{
		SetScale(size, size);
	}

	public void SetScaleSquare(float size)
	{
		SetScale(size, size);
	}

	/// <summary> Tints the figure with color for duration seconds (e.g. red on a hit). </summary>
	public void ChangeColor(Color color, float duration)
	{
		_color = color;
		CancelInvoke("ResetColor");
		Invoke("ResetColor", duration);
	}

	void ResetColor()
	{
		_color = _tintColor;
	}

	/// <summary> A poisoned figure stays green until cured. </summary>
	public void SetPoison(bool isPoison)
	{
		_tintColor = isPoison ? Color.green : Color.white;
		_color = _tintColor;
	}

	/// <summary> A figure in darkness stays grey until it lifts. </summary>
	public void SetDarkness(bool isDarkness)
	{
		_tintColor = isDarkness ? Color.gray : Color.white;
		_color = _tintColor;
	}
}
