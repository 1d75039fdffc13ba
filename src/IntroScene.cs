/*
 * Plays the intro animation, which runs faster while a touch is held on it. When it ends, it logs
 * analytics and starts the intro tutorial, then plays a second animation and moves to the World
 * scene. The chain runs EnterScene, EndIntro, StartIntroTutorial (invoked 0.1s later),
 * EndTutorial, EndIntro2, each step started by the previous one's callback.
 */
using UnityEngine;

public class IntroScene : SceneBase
{
	/// <summary>
	/// Limits Update's speed-up to the time the first animation is playing.
	/// </summary>
	bool		_isIntroScenePlay = false;
	
	GameObject	_introScene = null;
	
	GameObject	_touching = null;
	
	public override void InitScene()
	{
		InitSceneStart();
		
		SceneDirector.BuildButtonMessage(_root, this, "Message");
		
		InitSceneEnd();
	}
	
	public override void EnterScene()
	{
		EnterSceneStart();
		
		SoundManager.Instance.PlayBGM(Sound.BGM___BG_Intro);
		
		GameObject	prefab = ResManager.GetObject("Intro/", "Prefab_IntroScene");
		_introScene = NGUITools.AddChild(_root, prefab);
		_introScene.name = "IntroScene";
		_touching = _introScene.transform.Find("Touching").gameObject;
		
		AnimationSequence	aniSeq = _introScene.AddComponent<AnimationSequence>();
		aniSeq.PlaySequence("Ani_Intro", EndIntro);
		
		_isIntroScenePlay = true;
		
		EnterSceneEnd();
	}
	
	void	Update()
	{
		if (_isIntroScenePlay == false)
			return;
		
		// Needs the first touch still down and the UI hit to be the object named "IntroScene",
		// which is the name EnterScene gives it.
		if (0 < Input.touchCount && TouchPhase.Ended != Input.GetTouch(0).phase && TouchPhase.Canceled != Input.GetTouch(0).phase &&
			null != UICamera.lastHit.collider && UICamera.lastHit.collider.gameObject.name.Equals("IntroScene"))
		{
			if (Application.isEditor)
				Time.timeScale = 8;
			else
				Time.timeScale = 7;
				
			if (_touching.activeInHierarchy == false)
				_touching.SetActive(true);
		}
		else
		{
			// Any frame without a qualifying touch resets normal speed, so speed only stays up
			// while the touch is held.
			Time.timeScale = 1;
			
			if (_touching.activeInHierarchy == true)
				_touching.SetActive(false);
		}
	}
	
	void EndIntro(GameObject obj)
	{
		AnalyticsIntegration.Instance.LogFirstTimeExperience("intro_complete");
		
		_isIntroScenePlay = false;
		
		_touching.SetActive(false);
		// Resets speed in case the animation ended while it was being held fast.
		Time.timeScale = 1;
		
		// Invoke calls the method by its string name, so renaming StartIntroTutorial breaks this
		// call without a compile error.
		Invoke("StartIntroTutorial", 0.1f);
	}
	
	void	StartIntroTutorial()
	{
		SoundManager.Instance.PlayBGM(Sound.BGM___BG_Lobby);
		Destroy(_introScene);
		Tutorial.CheckTutorial(DesignTutorial.Group.Intro, EndTutorial);
	}
	
	void	EndTutorial(DesignTutorial.Group group)
	{
		// Only the Intro group's completion moves on to the second animation.
		if (group == DesignTutorial.Group.Intro)
		{
			_root.transform.Find("BG").gameObject.SetActive(false);
			SoundManager.Instance.StopSound();
			
			GameObject	prefab = ResManager.GetObject("Intro2/", "Prefab_Popup_Intro2");
			
			GameObject			obj = NGUITools.AddChild(_root, prefab);
			AnimationSequence	seq = obj.AddComponent<AnimationSequence>();
			seq.PlaySequence("Ani_Intro2", EndIntro2);
		}
	}
	
	void	EndIntro2(GameObject obj)
	{
		SceneDirector.ChangeScene("World", SceneDirector.LoadingType.Normal);
	}
	
	void	ShowSkip()
	{
		_root.transform.Find("Skip").gameObject.SetActive(true);
	}
	
	void	Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Skip"))
		{
			
		}
	}
	
	public override void InitSceneStart()
	{
		base.InitSceneStart();
	}
	
	public override void InitSceneEnd()
	{
		base.InitSceneEnd();
	}
	
	public override void EnterSceneStart()
	{
		base.EnterSceneStart();
	}
	
	public override void EnterSceneEnd()
	{
		base.EnterSceneEnd();
	}
}
