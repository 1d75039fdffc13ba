// Stand-in for Unity's built-in components and art assets (UnityEngine): colliders, rigidbody,
// renderers, particles, Animation (clips of zero length: a one-shot ends at once, a looping clip plays
// until stopped), AudioSource, Camera,
// and blank textures, materials, shaders, sprites and clips, so nothing fails for want of art.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }
	public enum TextureFormat { Alpha8 = 1, RGBA32 = 4 }
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) { }
		/// <summary>Accepts any bytes; the image is not decoded.</summary>
		public bool LoadImage(byte[] data) { return data != null; }
	}
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
	public class Material : Object
	{
		public Shader shader { get; set; }
	}
	public class Sprite : Object { }
	public class AudioClip : Object { }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public class AnimationClip : Object
	{
		public WrapMode wrapMode { get; set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.position + Vector3.Scale(center, transform.lossyScale), Vector3.Scale(size, transform.lossyScale)); } }
	}
	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
	}
	public class Rigidbody : Component
	{
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public float angularDrag { get; set; } = 0.05f;
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material[] sharedMaterials { get; set; } = new Material[0];
	}
	public class ParticleSystemRenderer : Renderer
	{
		public float lengthScale { get; set; } = 2f;
		public float velocityScale { get; set; }
	}
	public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
	public class ParticleSystem : Component
	{
		MainModule _main = new MainModule();
		public MainModule main { get { return _main; } }
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }

		public struct MinMaxCurve
		{
			public float constant, constantMin, constantMax;
		}
		/// <summary>Unity's MainModule is a struct view on the system; here it is one shared record.</summary>
		public class MainModule
		{
			public ParticleSystemScalingMode scalingMode { get; set; }
			public MinMaxCurve startSpeed { get; set; }
		}
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
		string _playing;
		/// <summary>The default clip (set in the editor), playable under its own name.</summary>
		public AnimationClip clip { get; set; }
		/// <summary>Wrap mode for clips that leave theirs at Default.</summary>
		public WrapMode wrapMode { get; set; }
		/// <summary>Clips have no length here: a one-shot is over as soon as it starts, a looping clip plays until stopped.</summary>
		public bool isPlaying { get { return _playing != null; } }
		public bool IsPlaying(string name) { return _playing != null && _playing == name; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation)
		{
			AnimationClip c = GetClip(animation);
			if (c == null) return false;
			WrapMode mode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode;
			_playing = mode == WrapMode.Loop || mode == WrapMode.PingPong ? animation : null;
			return true;
		}
		public void Stop() { _playing = null; }
		public void AddClip(AnimationClip clip, string newName) { _clips[newName] = clip; }
		public AnimationClip GetClip(string name)
		{
			if (_clips.TryGetValue(name, out AnimationClip c)) return c;
			return clip != null && clip.name == name ? clip : null;
		}
	}

	public class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1f;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		/// <summary>A looping source plays until stopped; a clip has no length, so a one-shot is over at once.</summary>
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = loop; }
		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		/// <summary>The first camera of the running game; one is made when there is none.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineLoop.AllObjects())
				{
					Camera c = go.activeInHierarchy ? go.GetComponent<Camera>() : null;
					if (c != null) return c;
				}
				return new GameObject("Main Camera").AddComponent<Camera>();
			}
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}
}
