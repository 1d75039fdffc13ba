using UnityEngine;

/// <summary>
/// Base of every scene. The scene's component sits on the scene's root object; once the scene is
/// built, SceneDirector makes it the current scene and runs InitScene, then EnterScene.
/// </summary>
public class SceneBase : MonoBehaviour
{
	/// <summary>
	/// The scene's root object: menus, scene prefabs and the popup root are built under it.
	/// </summary>
	public GameObject _root;

	void Awake()
	{
		_root = gameObject;
	}

	/// <summary>
	/// Start runs after the scene's builder has finished, so the whole root is in place.
	/// </summary>
	void Start()
	{
		SceneDirector.Instance.StartScene(this);
	}

	/// <summary>
	/// Called by the engine when the application goes to the background.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
			PauseScene();
	}

	/// <summary> One-time set-up of the scene's objects. </summary>
	public virtual void InitScene()
	{
	}

	/// <summary> Runs after InitScene: shows the scene and starts its flow. </summary>
	public virtual void EnterScene()
	{
	}

	/// <summary> Runs on the current scene just before another scene is loaded. </summary>
	public virtual void ExitScene()
	{
		CancelInvoke();
	}

	/// <summary> The application went to the background. </summary>
	public virtual void PauseScene()
	{
	}

	/// <summary>
	/// The back key; true when the scene consumed it.
	/// </summary>
	public virtual bool AndroidBackButton()
	{
		return false;
	}

	public virtual void InitSceneStart()
	{
	}

	/// <summary> The buttons under the root get the scene's sound volume. </summary>
	public virtual void InitSceneEnd()
	{
		UpdateALLUIPlaySoundVolume(SoundManager.Instance.GetSEVolume());
	}

	public virtual void EnterSceneStart()
	{
	}

	/// <summary> The scene is shown: the loading screen of the change goes away. </summary>
	public virtual void EnterSceneEnd()
	{
		SceneDirector.Instance.EndChangeScene();
	}

	/// <summary>
	/// Sets the volume of every sound source under the scene root, inactive ones included.
	/// </summary>
	public void UpdateALLUIPlaySoundVolume(float volume)
	{
		AudioSource[] audios = _root.GetComponentsInChildren<AudioSource>(true);
		foreach (AudioSource audio in audios)
		{
			audio.volume = volume;
		}
	}
}
