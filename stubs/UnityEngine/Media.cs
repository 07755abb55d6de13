// Stand-in for Unity's rendering, sound, animation and effects: each keeps what it was told
// (colours, textures, clips, plays); nothing is drawn or heard. Not Unity; see README.md.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public Vector2 mainTextureOffset;

		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			_colors = new Dictionary<string, Color>(source._colors);
			mainTextureScale = source.mainTextureScale;
			mainTextureOffset = source.mainTextureOffset;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string property, Color value) { _colors[property] = value; }
		public Color GetColor(string property) { return _colors.TryGetValue(property, out Color c) ? c : default(Color); }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		Material _material;

		/// <summary>This renderer's own copy of its shared material, as in Unity.</summary>
		public Material material
		{
			get { return _material ?? (_material = sharedMaterial != null ? new Material(sharedMaterial) : new Material()); }
			set { _material = value; }
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		/// <summary>
		/// Stays true until Stop, whereas Unity clears it when the clip ends.
		/// </summary>
		public bool isPlaying { get; private set; }
		public readonly List<AudioClip> oneShots = new List<AudioClip>();

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
	}

	public class AudioListener : Behaviour { }

	public class AnimationState
	{
		public float speed = 1;
		public float time;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
		public bool isPlaying { get; private set; }

		/// <summary>
		/// An unknown name creates a new state here, whereas Unity returns null.
		/// </summary>
		public AnimationState this[string name] { get { return _states.TryGetValue(name, out AnimationState s) ? s : _states[name] = new AnimationState(); } }
		public void Play() { isPlaying = true; }
	}

	public class ParticleSystem : Component
	{
		public float duration = 1;
		public bool loop;
		public bool playOnAwake = true;
		public bool isPlaying { get; private set; }
		float _startTime;

		internal override void OnStart() { if (playOnAwake) Play(); }
		public void Play() { isPlaying = true; _startTime = Time.time; }
		public void Stop() { isPlaying = false; }
		/// <summary>A one-shot system stops being alive after its duration.</summary>
		public bool IsAlive() { return isPlaying && (loop || Time.time - _startTime < duration); }
	}

	public class Camera : Behaviour
	{
		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main { get { foreach (Camera c in Engine.Live<Camera>()) if (c.tag == "MainCamera") return c; return null; } }
	}

	public class Skybox : Behaviour
	{
		public Material material;
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public static class Handheld
	{
		/// <summary>Logs the movie it would play.</summary>
		public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Debug.Log("PlayFullScreenMovie " + path);
		}
	}
}
